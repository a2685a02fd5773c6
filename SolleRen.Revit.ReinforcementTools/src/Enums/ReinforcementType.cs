namespace SolleRen.Revit.ReinforcementTools.Enums;

/// <summary>
/// Kind of opening reinforcement.
/// </summary>
public enum ReinforcementType
{
    Edge,
    UStirrup
}
