/*
 * Diagonal bar item. It adds a search distance range to BarItemInConfigBase; the minimum starts at
 * zero. It also adds a bar length and the wall edge to use, which defaults to the top edge.
 */
using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Common;
using SolleRen.Utilities.AppDomainUtils;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Diagonal
{
    public class DiagItemInConfig : BarItemInConfigBase
    {
        public double MinSearchDist;
        public double MaxSearchDist = 6.561679795;
        public double BarLength = 1.968503937007874;
        public PositionName WallEdge = PositionName.Top;
    }
}
