namespace SolleRen.Revit.ReinforcementTools.Enums;

/// <summary>
/// Side of a wall layer.
/// </summary>
public enum LayerSideName
{
    Default,
    External,
    Internal,
    Center,
    Exterior,
    Interior
}
