namespace SolleRen.Revit.ReinforcementTools.Enums;

/// <summary>
/// Layout rule of a bar row, named after Revit's rebar layout rules.
/// </summary>
public enum BarLayoutRule
{
    Single,
    FixedNumber,
    MaximumSpacing,
    NumberWithSpacing,
    MinimumClearSpacing
}
