/*
 * Holds a mid-point Z value, a PositionName and horizontal, vertical and side offsets as settable
 * properties, with no logic.
 */
using SolleRen.Revit.ReinforcementTools.Enums;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementCreator.CommonTools;

public class ColumnCheckPoint
{
    public double MidPtZ { get; set; }
    public PositionName Pos { get; set; }
    public double HorOffset { get; set; }
    public double VerOffset { get; set; }
    public double SideOffset { get; set; }
}
