namespace SolleRen.Revit.ReinforcementTools.Enums;

/// <summary>
/// Vertical reference of a bar in a section.
/// </summary>
public enum VerticalPosition
{
    None,
    Default,
    Undefined,
    Center,
    Bottom,
    BottomCover,
    TopCover,
    SeatTopCover,
    TopStirrup,
    BottomStirrup,
    SeatTopStirrup
}
