namespace SolleRen.Revit.ReinforcementTools.Enums;

/// <summary>
/// Criterion by which rebars are picked for select, hide and isolate.
/// </summary>
public enum RebarSelectBy
{
    ByType,
    ByShape,
    ByRebarNumber,
    Stirrups,
    Standard,
    VerticalBars,
    HorizontalBars,
    SingleRebar,
    RebarSets,
    ByHost,
    AreaReinforcement,
    PathReinforcement,
    FabricAreaSheets
}
