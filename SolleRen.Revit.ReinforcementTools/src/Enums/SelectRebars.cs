namespace SolleRen.Revit.ReinforcementTools.Enums;

/// <summary>
/// Where rebars are gathered from for select, hide and isolate.
/// </summary>
public enum SelectRebars
{
    InView,
    BySelectedHosts,
    SelectedRebars
}
