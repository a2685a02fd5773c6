namespace SolleRen.Revit.ReinforcementTools.Enums;

/// <summary>
/// How the distances of a bar layout are taken.
/// </summary>
public enum DistanceOption
{
    DistanceEqual,
    DistanceBoth,
    DistanceLast,
    FromSecondEdge
}
