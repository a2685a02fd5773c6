// Stand-in for Revit's API: parts, which split a wall into one element per layer of its compound structure.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public partial class LinkElementId : APIObject
    {
        public LinkElementId(ElementId hostElementId)
        {
            HostElementId = hostElementId ?? ElementId.InvalidElementId;
        }

        public ElementId HostElementId { get; }

        public ElementId LinkedElementId => ElementId.InvalidElementId;
    }

    public partial class Part : Element
    {
        private ElementId _sourceId;
        private int _layerIndex;
        private Solid _solid;

        internal Part(ElementId sourceId, int layerIndex, Solid solid)
        {
            _sourceId = sourceId;
            _layerIndex = layerIndex;
            _solid = solid;
            BuiltInCategoryOfElement = BuiltInCategory.OST_Parts;
        }

        /// <summary>Stand-in: the element the part was made from.</summary>
        internal ElementId SourceId => _sourceId;

        public ICollection<LinkElementId> GetSourceElementIds() => new List<LinkElementId> { new LinkElementId(_sourceId) };

        internal override bool CanHostRebar => true;

        internal override IEnumerable<ElementId> GetOwnerIds()
        {
            yield return _sourceId;
        }

        internal override GeometryElement BuildGeometry(Options options) =>
            new GeometryElement(_solid == null ? new List<GeometryObject>() : new List<GeometryObject> { SolidUtils.Clone(_solid) });
    }

    public static partial class PartUtils
    {
        /// <summary>True when every element is a wall with layers that has no parts yet.</summary>
        public static bool AreElementsValidForCreateParts(Document document, ICollection<ElementId> elementIds)
        {
            return elementIds != null && elementIds.Count != 0 && elementIds.All(id =>
                document.GetElement(id) is Wall wall
                && wall.WallType?.GetCompoundStructure()?.LayerCount > 0
                && !HasAssociatedParts(document, id));
        }

        /// <summary>Makes one part per layer of each wall, holding that layer's slab of the wall.</summary>
        public static void CreateParts(Document document, ICollection<ElementId> elementIds)
        {
            if (!AreElementsValidForCreateParts(document, elementIds))
                throw new ArgumentException("Parts cannot be made from these elements.", nameof(elementIds));
            foreach (var id in elementIds)
            {
                var wall = (Wall)document.GetElement(id);
                var layers = wall.WallType.GetCompoundStructure().GetLayers();
                double offset = wall.Width / 2;
                for (int i = 0; i < layers.Count; i++)
                {
                    var slab = wall.CreateSlab(offset, offset - layers[i].Width);
                    offset -= layers[i].Width;
                    if (slab != null) document.AddElement(new Part(id, i, slab));
                }
            }
        }

        public static bool HasAssociatedParts(Document document, ElementId elementId) =>
            document.Elements.OfType<Part>().Any(p => p.SourceId == elementId);

        /// <summary>The parts made from the element (parts are never split further here, so the flags change nothing).</summary>
        public static ICollection<ElementId> GetAssociatedParts(Document document, ElementId elementId, bool includePartsWithAssociatedParts, bool includeAllChildren) =>
            document.Elements.OfType<Part>().Where(p => p.SourceId == elementId).Select(p => p.Id).ToList();
    }
}
