namespace SolleRen.Revit.ReinforcementTools.Enums;

/// <summary>
/// Direction of the major bars of a layer or a fabric sheet.
/// </summary>
public enum MajorRebar
{
    Vertical,
    Horizontal
}
