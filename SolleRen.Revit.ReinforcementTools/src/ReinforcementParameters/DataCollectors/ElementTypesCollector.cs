/*
 * Builds selectable lists of corbel family types for three Revit categories, and a list of wall
 * sweeps. GetCorbelTypes fills the three static corbel lists by running the same category query
 * once per category. Each list begins with the NoTypeValue placeholder, followed by the matching
 * family symbols sorted by display name. The lists are shared static state: they stay null until
 * GetCorbelTypes runs, and every later call replaces them.
 */
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.DB.Structure.StructuralSections;
using Autodesk.Revit.DB;
using System.Collections.Generic;
using System;
using System.Linq;
using SolleRen.Common.Model;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.DataCollectors
{
    public class ElementTypesCollector
    {
        /// <summary>
        /// Placeholder placed at the head of every corbel list, so a list is never empty even when
        /// no type matches or the query fails.
        /// </summary>
        public static readonly DisplayModel NoTypeValue = new DisplayModel { Id = "-1", Name = Ac.Mui.Localization.GetString("labelSelectFromList", "Select from list") };
        public static List<DisplayModel> ModelConnectCorbelTypes { get; set; } //for ConnectCorbel
        public static List<DisplayModel> ModelFramingCorbelTypes { get; set; } //for FramingCorbel
        public static List<DisplayModel> ModelGenericCorbelTypes { get; set; } //for GenericCorbel

        public static void GetCorbelTypes(Document doc)
        {
            ModelConnectCorbelTypes = GetCorbelTypesByCategory(doc, BuiltInCategory.OST_StructConnections);
            ModelFramingCorbelTypes = GetCorbelTypesByCategory(doc, BuiltInCategory.OST_StructuralFraming);
            ModelGenericCorbelTypes = GetCorbelTypesByCategory(doc, BuiltInCategory.OST_GenericModel);
        }

        /// <summary>
        /// Keeps only family symbols whose family material parameter equals PrecastConcrete.
        /// Generic models must also be able to host rebar, while the other categories must also
        /// have a Concrete or PrecastConcrete family material type.
        /// </summary>
        private static List<DisplayModel> GetCorbelTypesByCategory(Document doc, BuiltInCategory category)
        {
            var modelCorbelTypes = new List<DisplayModel>
            {
                NoTypeValue
            };

            // The query is lazy, so the filters only run at ToList. If any exception is thrown
            // there, it is swallowed before AddRange, and the caller gets a list holding only
            // NoTypeValue.
            try
            {
                IEnumerable<Element> corbelTypesElement = new FilteredElementCollector(doc)
                    .OfCategory(category)
                    .WhereElementIsElementType()
                    .Where(x => x is FamilySymbol && (x as FamilySymbol).Family.get_Parameter(BuiltInParameter.FAMILY_STRUCT_MATERIAL_TYPE).AsInteger() == (int)StructuralMaterialType.PrecastConcrete);

                if (category == BuiltInCategory.OST_GenericModel)
                {
                    corbelTypesElement = corbelTypesElement.Where(x => x is FamilySymbol && (x as FamilySymbol).Family.get_Parameter(BuiltInParameter.FAMILY_CAN_HOST_REBAR).AsInteger() == 1);
                }
                else
                {
                    corbelTypesElement = corbelTypesElement.Where(x => x is FamilySymbol && ((x as FamilySymbol).Family.StructuralMaterialType == StructuralMaterialType.Concrete || (x as FamilySymbol).Family.StructuralMaterialType == StructuralMaterialType.PrecastConcrete));
                }

                // Each display name is the family name and the type name joined by a newline, for
                // example "Corbel\nC300". Sorting on this string groups the types by family first.
                var corbelTypes = corbelTypesElement.Select(corbelType => new DisplayModel
                {
                    Id = corbelType.UniqueId,
                    Name = $"{(corbelType as FamilySymbol).FamilyName}\n{corbelType.Name}"
                })
                    .OrderBy(x => x.Name).ToList();

                modelCorbelTypes.AddRange(corbelTypes);
            }
            catch (Exception)
            {
            }

            return modelCorbelTypes;
        }

        /// <summary>
        /// OfClass already limits the results to wall sweeps; the check and cast here only give the
        /// list its typed element.
        /// </summary>
        public static List<WallSweep> GetWallSweeps(Document doc)
        {
            return new FilteredElementCollector(doc)
                .OfClass(typeof(WallSweep))
                .Where(wallSweep => wallSweep is WallSweep)
                .Select(wallSweep => wallSweep as WallSweep)
                .ToList();
        }
    }
}
