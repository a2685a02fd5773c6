using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using SolleRen.Common.Model;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.DataCollectors;
using SolleRen.Revit.ReinforcementTools.Services;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters;

/// <summary>
/// The choices the configurations offer (bar types, hooks, couplers, covers, fabric and corbel
/// types), read from the document of the running command through the collectors. Each list
/// starts with the collector's placeholder entry (Id "-1") where the collector adds one.
/// </summary>
public class OptionProvider
{
    private readonly DisplayModel _corbelCategory;

    public OptionProvider()
    {
    }

    /// <summary>
    /// corbelCategory.Id names the category of the corbel types: OST_StructConnections,
    /// OST_StructuralFraming or OST_GenericModel.
    /// </summary>
    public OptionProvider(DisplayModel corbelCategory)
    {
        _corbelCategory = corbelCategory;
    }

    private static Document Doc => GlobalToolHelper.DocContainer?.Document;

    public List<DisplayModel> RebarBarTypes => GetRebarBarTypes();
    public List<DisplayModel> RebarStandardHookTypes => GetStandardHookTypes();
    public List<DisplayModel> RebarStirrupHookTypes => GetStirrupTieHookTypes();
    public List<DisplayModel> RebarCouplers => RebarBarCollector.GetRebarCouplers(Doc);
    public List<DisplayModel> RebarCovers => RebarBarCollector.GetRebarCovers(Doc);
    public List<DisplayModel> RebarEndTreatments => RebarBarCollector.GetRebarEndTreatments(Doc);
    public List<DisplayModel> FabricSheetTypes => RebarBarCollector.GetFabricSheetTypes(Doc);
    public List<DisplayModel> FabricAreaTypes => RebarBarCollector.GetFabricAreaTypes(Doc);

    public List<DisplayModel> CorbelTypes
    {
        get
        {
            ElementTypesCollector.GetCorbelTypes(Doc);
            switch (_corbelCategory?.Id)
            {
                case nameof(BuiltInCategory.OST_StructuralFraming):
                    return ElementTypesCollector.ModelFramingCorbelTypes;
                case nameof(BuiltInCategory.OST_GenericModel):
                    return ElementTypesCollector.ModelGenericCorbelTypes;
                default:
                    return ElementTypesCollector.ModelConnectCorbelTypes;
            }
        }
    }

    public static List<DisplayModel> GetRebarBarTypes()
    {
        return RebarBarCollector.GetRebarBarTypes(Doc);
    }

    public static List<DisplayModel> GetStandardHookTypes()
    {
        return RebarBarCollector.GetRebarStandardHookTypes(Doc);
    }

    public static List<DisplayModel> GetStirrupTieHookTypes()
    {
        return RebarBarCollector.GetRebarStirrupTieHookTypes(Doc);
    }

    /// <summary>
    /// True when the document holds at least one rebar shape.
    /// </summary>
    public static bool IsRebarShapeFamilyLoaded(Document doc)
    {
        return new FilteredElementCollector(doc)
            .OfClass(typeof(RebarShape))
            .Any();
    }

    /// <summary>
    /// True when the document holds a family type of the category whose family is of concrete or
    /// precast concrete material.
    /// </summary>
    public static bool IsConcreteStructuralFamilyLoaded(Document doc, BuiltInCategory category)
    {
        return new FilteredElementCollector(doc)
            .OfCategory(category)
            .WhereElementIsElementType()
            .OfType<FamilySymbol>()
            .Any(x => x.Family.StructuralMaterialType == StructuralMaterialType.Concrete
                      || x.Family.StructuralMaterialType == StructuralMaterialType.PrecastConcrete);
    }
}
