namespace SolleRen.Revit.ReinforcementTools.Enums;

/// <summary>
/// Action on the rebars picked by the select, hide and isolate window.
/// </summary>
public enum RebarAction
{
    Select,
    Hide,
    Isolate
}
