namespace SolleRen.Revit.ReinforcementTools.Enums;

/// <summary>
/// Section of a column or beam as the data collectors recognise it; Undefined when no known shape matches.
/// </summary>
public enum SectionShape
{
    Undefined,
    None,
    Unspecified,
    Rect,
    RectCutTop,
    RectCutBot,
    Round,
    LLeft,
    LRight,
    LLeft180,
    LRight180,
    TSym,
    TNonSym,
    TInvertSym,
    TInvertNonSym,
    TSym90,
    TNonSym90,
    TInvertSym90,
    TInvertNonSym90
}
