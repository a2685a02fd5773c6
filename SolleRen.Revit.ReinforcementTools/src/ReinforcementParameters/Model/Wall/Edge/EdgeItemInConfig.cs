/*
 * Edge bar item. It extends BarItemInConfigBase with a search distance range whose minimum starts
 * at zero, an anchorage length and an L-shape leg length.
 */
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Common;
using SolleRen.Utilities.AppDomainUtils;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Edge
{
    public class EdgeItemInConfig : BarItemInConfigBase
    {
        public double MinSearchDist;
        public double MaxSearchDist = 6.561679795;
        public double AnchorageLength = 1.968503937007874;
        public double LShapeLegLength = 1.9553805774278215;
    }
}
