namespace SolleRen.Revit.ReinforcementTools.Enums;

/// <summary>
/// Reference a layout is measured from.
/// </summary>
public enum LayoutReference
{
    DoorEdge
}
