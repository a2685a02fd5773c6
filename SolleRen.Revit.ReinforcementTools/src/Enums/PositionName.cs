namespace SolleRen.Revit.ReinforcementTools.Enums;

/// <summary>
/// A side, corner or end of a section, curve or opening.
/// </summary>
public enum PositionName
{
    Undefined,
    Top,
    Bottom,
    Left,
    Right,
    Start,
    End,
    Arc,
    TopLeft,
    TopRight,
    BottomLeft,
    BottomRight,
    LeftTop,
    LeftBottom,
    RightTop,
    RightBottom,
    EndPointLeft,
    EndPointRight,
    TopAndBottom,
    StartAndEnd,
    LeftAndRight
}
