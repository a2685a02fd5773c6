namespace SolleRen.Revit.ReinforcementTools.Enums;

/// <summary>
/// Horizontal reference from which a bar is placed in a section.
/// </summary>
public enum HorizontalPosition
{
    FromLeft,
    FromRight,
    FromCenter,
    FromLeftByTop,
    FromLeftByWidth
}
