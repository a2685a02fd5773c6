namespace SolleRen.Revit.ReinforcementTools.Enums;

/// <summary>
/// Direction in which an edge bar is extended.
/// </summary>
public enum ExtensionName
{
    Extension,
    ToTop,
    ToBottom,
    ToLeft,
    ToRight,
    TopToBottom,
    LeftToRight
}
