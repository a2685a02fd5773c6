// Stand-in for Revit's API: numbering schemas. Rebar is numbered per partition: bars of one partition that are alike
// (same bar type, shape and bar lengths) share a number, the numbers going 1, 2, ... in the order the bars were made.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Autodesk.Revit.DB.Structure
{
    public static class NumberingSchemaTypes
    {
        public static class StructuralNumberingSchemas
        {
            public static ElementId Rebar => new ElementId(-3000001L);
            public static ElementId FabricSheet => new ElementId(-3000002L);
            public static ElementId AreaReinforcement => new ElementId(-3000003L);
            public static ElementId PathReinforcement => new ElementId(-3000004L);
            public static ElementId RebarCoupler => new ElementId(-3000005L);
        }
    }

    public partial class NumberingSchema : Element
    {
        private static readonly char[] InvalidPartitionCharacters = { '\\', ':', '{', '}', '[', ']', '|', ';', '<', '>', '?', '`', '~' };

        private ElementId _schemaType;

        internal NumberingSchema(ElementId schemaType)
        {
            _schemaType = schemaType;
            Name = "Numbering Schema";
        }

        /// <summary>The document's numbering schema of the type (one per type and document).</summary>
        public static NumberingSchema GetNumberingSchema(Document document, ElementId schemaType)
        {
            if (document == null) throw new ArgumentNullException(nameof(document));
            if (schemaType == null) throw new ArgumentNullException(nameof(schemaType));
            var schema = document.Elements.OfType<NumberingSchema>().FirstOrDefault(s => s._schemaType == schemaType);
            return schema ?? document.Setup(() => document.AddElement(new NumberingSchema(schemaType)));
        }

        /// <summary>A partition name must not be empty nor hold any of the characters \ : { } [ ] | ; &lt; &gt; ? ` ~.</summary>
        public static bool IsValidPartitionName(string name, out string message)
        {
            if (string.IsNullOrWhiteSpace(name))
            {
                message = "The partition name is empty.";
                return false;
            }
            if (name.IndexOfAny(InvalidPartitionCharacters) >= 0)
            {
                message = "The partition name contains a character that is not allowed: \\ : { } [ ] | ; < > ? ` ~";
                return false;
            }
            message = string.Empty;
            return true;
        }

        /// <summary>The partitions the document's elements of this schema are in.</summary>
        public IList<string> GetNumberingSequences() =>
            Numbered(Document).Select(PartitionOf).Distinct().OrderBy(p => p, StringComparer.Ordinal).ToList();

        /// <summary>Moves the elements to the partition and renumbers.</summary>
        public void AssignElementsToSequence(ISet<ElementId> elementIds, string partitionName)
        {
            if (elementIds == null) throw new ArgumentNullException(nameof(elementIds));
            if (!IsValidPartitionName(partitionName, out var message)) throw new ArgumentException(message, nameof(partitionName));
            Document.EnsureModifiable();
            var elements = elementIds.Select(id => Document.GetElement(id)).ToList();
            if (elements.Any(e => !(e is Rebar)))
                throw new ArgumentException("Some of the elements are not numbered by this schema.", nameof(elementIds));
            foreach (var element in elements)
                element.SetParameterValueInternal(BuiltInParameter.NUMBER_PARTITION_PARAM, partitionName);
            Renumber(Document);
        }

        private IEnumerable<Element> Numbered(Document document) =>
            _schemaType == NumberingSchemaTypes.StructuralNumberingSchemas.Rebar
                ? document.Elements.OfType<Rebar>().Cast<Element>()
                : Enumerable.Empty<Element>();

        private static string PartitionOf(Element element) =>
            element.get_Parameter(BuiltInParameter.NUMBER_PARTITION_PARAM)?.AsString() ?? string.Empty;

        /// <summary>Gives every bar of the document its number within its partition.</summary>
        internal static void Renumber(Document document)
        {
            foreach (var partition in document.Elements.OfType<Rebar>().GroupBy(PartitionOf))
            {
                var numbers = new Dictionary<string, int>();
                foreach (var rebar in partition.OrderBy(r => r.Id.Value))
                {
                    var key = rebar.GetTypeId() + "|" + rebar.GetShapeId() + "|"
                              + string.Join(",", rebar.GetCenterlineCurves(false, true, true, MultiplanarOption.IncludeOnlyPlanarCurves, 0)
                                  .Select(c => Math.Round(c.Length, 4).ToString(CultureInfo.InvariantCulture)));
                    if (!numbers.TryGetValue(key, out var number))
                    {
                        number = numbers.Count + 1;
                        numbers.Add(key, number);
                    }
                    rebar.SetParameterValueInternal(BuiltInParameter.REBAR_NUMBER, number.ToString(CultureInfo.InvariantCulture));
                }
            }
        }
    }
}
