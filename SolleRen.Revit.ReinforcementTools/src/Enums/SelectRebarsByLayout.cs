namespace SolleRen.Revit.ReinforcementTools.Enums;

/// <summary>
/// Rebar layout filter: single bars or sets.
/// </summary>
public enum SelectRebarsByLayout
{
    Single,
    Other
}
