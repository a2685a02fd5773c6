/*
 * Cover settings for main bars: a distance option (DistanceBoth by default), two end offsets with
 * equal defaults, and a distance from the edge.
 */
using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Utilities.AppDomainUtils;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Main
{
    public class WallMainBarCoverSettings
    {
        public DistanceOption DistOption = DistanceOption.DistanceBoth;
        public double EndOffset1 = 0.049212598425196846;
        public double EndOffset2 = 0.049212598425196846;
        public double DistanceFromEdge = 0.4921259842519685;
    }
}
