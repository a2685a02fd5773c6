namespace SolleRen.Revit.ReinforcementTools.Enums;

/// <summary>
/// Kind of wall joint that connection bars are made for.
/// </summary>
public enum WallConnectionType
{
    LInner,
    LOuter,
    BInner,
    BOuter,
    TConnection,
    TEndConnection
}
