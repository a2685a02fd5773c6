namespace SolleRen.Revit.ReinforcementTools.Enums;

/// <summary>
/// End of a curve.
/// </summary>
public enum CurvePartName
{
    Start,
    End
}
