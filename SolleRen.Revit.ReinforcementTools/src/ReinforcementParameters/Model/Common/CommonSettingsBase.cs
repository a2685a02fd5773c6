/*
 * Holds the view, insert and partition settings shared by bar configs; the flags start off.
 */
namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Common;

public class CommonSettingsBase
{
    public bool IsSolidInView = false;
    public bool IsUnobscured = false;
    public bool RemoveInserts = false;
    public string Partition;
}
