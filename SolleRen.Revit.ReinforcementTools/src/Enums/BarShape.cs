namespace SolleRen.Revit.ReinforcementTools.Enums;

/// <summary>
/// Shape of a bar as configured.
/// </summary>
public enum BarShape
{
    Straight,
    Straight90,
    IShape,
    IShape90,
    LShape,
    LShapeCW,
    LShapeCCW,
    UShape,
    UShape90,
    UShapeInverted,
    USShape,
    OShape,
    OShape45,
    AllClosedShape,
    Welded,
    Type1,
    Type2
}
