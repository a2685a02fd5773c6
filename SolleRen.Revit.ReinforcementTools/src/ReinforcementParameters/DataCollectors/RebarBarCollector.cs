/*
 * Each Get method queries one kind of reinforcement-related element or setting from the document
 * and maps the items to DisplayModel entries, using UniqueId as Id and the element name as Name.
 * Most methods prepend a placeholder entry, store the list in the matching static property and
 * return that same list. The static properties are shared state: they stay null until their method
 * runs, and each call replaces them. GetRebarPartitions returns plain strings with no placeholder.
 * GetFabricAreaTypes adds no placeholder, and it can create a new type in the document when none
 * exists.
 */
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.DB;
using System.Collections.Generic;
using System.Linq;
using SolleRen.Common.Model;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.DataCollectors
{
    public class RebarBarCollector
    {
        /// <summary>
        /// All four placeholders share Id "-1" and differ only in their localized label. Each list
        /// gets at most one of them, always at index 0.
        /// </summary>
        public static readonly DisplayModel NoHookValue = new DisplayModel { Id = "-1", Name = Ac.Mui.Localization.GetString("labelNoHook", "No Hook") };
        public static readonly DisplayModel NoBarTypeValue = new DisplayModel { Id = "-1", Name = Ac.Mui.Localization.GetString("labelSelectFromList", "Select from list") };
        public static readonly DisplayModel NoCouplerValue = new DisplayModel { Id = "-1", Name = Ac.Mui.Localization.GetString("labelNoCoupler", "No Coupler") };
        public static readonly DisplayModel NoneValue = new DisplayModel { Id = "-1", Name = Ac.Mui.Localization.GetString("labelNone", "None") };
        public static List<DisplayModel> ModelRebarBarTypes { get; set; } //for rebar Diameter
        public static List<DisplayModel> ModelRebarStandardHookTypes { get; set; } //for rebar Style -> General / Standard 
        public static List<DisplayModel> ModelRebarStirrupTieHookTypes { get; set; } //for rebar Style -> Stirrup / Tie
        public static List<DisplayModel> ModelRebarCouplers { get; set; } //for rebar

        /// <summary>
        /// Holds the partition names from the rebar numbering schema as plain strings, not as
        /// DisplayModel entries.
        /// </summary>
        public static List<string> RebarPartitions { get; set; }
        public static List<DisplayModel> ModelFabricSheetTypes { get; set; }
        public static List<DisplayModel> ModelFabricAreaTypes { get; set; }
        public static List<DisplayModel> ModelRebarCovers { get; set; }
        public static List<DisplayModel> ModelRebarEndTreatments { get; set; }

        public static List<DisplayModel> GetRebarBarTypes(Document doc)
        {

            var collector = new FilteredElementCollector(doc);
            collector.OfClass(typeof(RebarBarType));

            var listBarTypes = new List<DisplayModel>();
            listBarTypes.Add(NoBarTypeValue);

            // The sort key looks each entry up again through its UniqueId to read
            // BarModelDiameter. Bars are therefore ordered by size rather than by name; for
            // example, a type named "8" with a smaller diameter comes before one named "10", even
            // though "10" would sort first alphabetically.
            var lstResult = collector.Select(rebarBarType => new DisplayModel
            {
                Id = rebarBarType.UniqueId,
                Name = rebarBarType.Name
            })
            .OrderBy(x => ((doc.GetElement(x.Id) as RebarBarType)).BarModelDiameter)
            .ToList();

            listBarTypes.AddRange(lstResult);

            ModelRebarBarTypes = listBarTypes;

            return listBarTypes;
        }

        /// <summary>
        /// Keeps only hook types whose Style is Standard, listed in collector order without
        /// sorting. The next method does the same for StirrupTie, so the two lists share no hook
        /// types except the NoHookValue placeholder.
        /// </summary>
        public static List<DisplayModel> GetRebarStandardHookTypes(Document doc)
        {
            var collector = new FilteredElementCollector(doc)
                .OfClass(typeof(RebarHookType));

            var listHookTypes = new List<DisplayModel>();
            listHookTypes.Add(NoHookValue);

            var lstResult = collector
                .Where(rebarHookType => (rebarHookType as RebarHookType).Style == RebarStyle.Standard)
                .Select(rebarHookType => new DisplayModel
                {
                    Id = rebarHookType.UniqueId,
                    Name = rebarHookType.Name
                })
                .ToList();

            listHookTypes.AddRange(lstResult);

            ModelRebarStandardHookTypes = listHookTypes;

            return listHookTypes;

        }

        public static List<DisplayModel> GetRebarStirrupTieHookTypes(Document doc)
        {
            var collector = new FilteredElementCollector(doc)
                .OfClass(typeof(RebarHookType));

            var listHookTypes = new List<DisplayModel>();
            listHookTypes.Add(NoHookValue);

            var lstResult = collector
                .Where(rebarHookType => (rebarHookType as RebarHookType).Style == RebarStyle.StirrupTie)
                .Select(rebarHookType => new DisplayModel
                {
                    Id = rebarHookType.UniqueId,
                    Name = rebarHookType.Name
                })
                .ToList();

            listHookTypes.AddRange(lstResult);

            ModelRebarStirrupTieHookTypes = listHookTypes;

            return listHookTypes;

        }

        /// <summary>
        /// Couplers are collected by category as element types rather than by class, then sorted
        /// alphabetically by name.
        /// </summary>
        public static List<DisplayModel> GetRebarCouplers(Document doc)
        {
            var collector = new FilteredElementCollector(doc)
                .OfCategory(BuiltInCategory.OST_Coupler)
                .WhereElementIsElementType();

            var listRebarCouplers = new List<DisplayModel>();
            listRebarCouplers.Add(NoCouplerValue);

            var lstResult = collector.Select(coupler => new DisplayModel
            {
                Id = coupler.UniqueId,
                Name = coupler.Name
            })
                            .OrderBy(x => x.Name)
                            .ToList();
            listRebarCouplers.AddRange(lstResult);

            ModelRebarCouplers = listRebarCouplers;

            return listRebarCouplers;
        }

        /// <summary>
        /// Reads the partition sequences of the document's rebar numbering schema. The result has
        /// no placeholder, so it is empty when the schema has no usable names.
        /// </summary>
        public static List<string> GetRebarPartitions(Document doc)
        {
            var lstResult =
                    NumberingSchema.GetNumberingSchema(doc, NumberingSchemaTypes.StructuralNumberingSchemas.Rebar)
                    .GetNumberingSequences()
                    .ToList();

            // The loop runs backwards so that RemoveAt does not shift entries that have not been
            // checked yet. For example, ["A", "", " ", "B"] becomes ["A", "B"], because
            // whitespace-only names are dropped too.
            for (int i = lstResult.Count - 1; i >= 0; i--)
            {
                if (string.IsNullOrWhiteSpace(lstResult[i]))
                {
                    lstResult.RemoveAt(i);
                }
            }

            RebarPartitions = lstResult;

            return lstResult;
        }

        public static List<DisplayModel> GetFabricSheetTypes(Document doc)
        {
            // Uses NoBarTypeValue as its placeholder. The sort key fetches each element again and
            // reads its Name, which gives the same order as sorting on the stored Name directly.
            var collector = new FilteredElementCollector(doc).OfClass(typeof(FabricSheetType));

            var listBarTypes = new List<DisplayModel>();
            listBarTypes.Add(NoBarTypeValue);

            var lstResult = collector.Select(fabricSheetType => new DisplayModel
            {
                Id = fabricSheetType.UniqueId,
                Name = fabricSheetType.Name
            })
            .OrderBy(x => (doc.GetElement(x.Id) as FabricSheetType)?.Name)
            .ToList();

            listBarTypes.AddRange(lstResult);

            ModelFabricSheetTypes = listBarTypes;

            return listBarTypes;
        }

        /// <summary>
        /// Unlike the other lists, this one has no placeholder. When the document contains no
        /// FabricAreaType, a default one is created inside a new transaction. The call therefore
        /// modifies the document and must run where a new transaction can be started. The returned
        /// list then always contains at least one real type.
        /// </summary>
        public static List<DisplayModel> GetFabricAreaTypes(Document doc)
        {
            var collector = new FilteredElementCollector(doc).OfClass(typeof(FabricAreaType));

            var listBarTypes = new List<DisplayModel>();

            var lstResult = collector.Select(fabricAreaType => new DisplayModel
            {
                Id = fabricAreaType.UniqueId,
                Name = fabricAreaType.Name
            })
            .OrderBy(x => (doc.GetElement(x.Id) as FabricAreaType)?.Name)
            .ToList();

            if (!lstResult.Any())
            {
                // Create default area type
                using (Transaction t = new Transaction(doc, "createDefaultAreaType"))
                {
                    t.Start();
                    // CreateDefaultFabricAreaType returns an element id, which is resolved to the
                    // element to read its UniqueId and name. The entry is added before Commit,
                    // inside the transaction.
                    var defaultAreaType = doc.GetElement(FabricAreaType.CreateDefaultFabricAreaType(doc));
                    lstResult.Add(new DisplayModel { Id = defaultAreaType.UniqueId, Name = defaultAreaType.Name });
                    t.Commit();
                }
            }

            listBarTypes.AddRange(lstResult);

            ModelFabricAreaTypes = listBarTypes;

            return listBarTypes;
        }

        public static List<DisplayModel> GetRebarCovers(Document doc)
        {
            // Rebar cover types use NoBarTypeValue as their placeholder and are listed in
            // collector order without sorting.
            var collector = new FilteredElementCollector(doc)
                .OfClass(typeof(RebarCoverType));

            var listRebarCover = new List<DisplayModel>();
            listRebarCover.Add(NoBarTypeValue);

            var lstResult = collector.Select(rebarCover => new DisplayModel
            {
                Id = rebarCover.UniqueId,
                Name = rebarCover.Name
            })
            .ToList();

            listRebarCover.AddRange(lstResult);

            ModelRebarCovers = listRebarCover; ;

            return listRebarCover;
        }

        public static List<DisplayModel> GetRebarEndTreatments(Document doc)
        {
            // End treatment types are listed in collector order behind the NoneValue placeholder.
            var collector = new FilteredElementCollector(doc)
                .OfClass(typeof(EndTreatmentType));

            var listRebarEnd = new List<DisplayModel>();
            listRebarEnd.Add(NoneValue);

            var lstResult = collector.Select(rebarCover => new DisplayModel
            {
                Id = rebarCover.UniqueId,
                Name = rebarCover.Name
            })
            .ToList();

            listRebarEnd.AddRange(lstResult);

            ModelRebarEndTreatments = listRebarEnd;

            return listRebarEnd;
        }
    }
}
