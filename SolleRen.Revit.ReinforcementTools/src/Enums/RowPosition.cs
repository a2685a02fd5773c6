namespace SolleRen.Revit.ReinforcementTools.Enums;

/// <summary>
/// Row of main bars in a section.
/// </summary>
public enum RowPosition
{
    None,
    Undefined,
    Unspecified,
    NotPrinted,
    Top1,
    Top2,
    Top3,
    SeatTop1,
    SeatTop2,
    SeatTop3,
    Bot1,
    Bot2,
    Bot3,
    Bottom,
    Middle,
    Center,
    Center2,
    Center3,
    Center4,
    Perimetro,
    Bar1,
    Bar2,
    Bar3,
    Bar4,
    Bar5,
    Bar6,
    Bar7,
    Bar8,
    BotProtrusion,
    TopProtrusion
}
