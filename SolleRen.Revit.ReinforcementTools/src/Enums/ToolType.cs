namespace SolleRen.Revit.ReinforcementTools.Enums;

/// <summary>
/// The reinforcement tool that is running.
/// </summary>
public enum ToolType
{
    ColumnReinforcement,
    BeamReinforcement,
    WallReinforcement
}
