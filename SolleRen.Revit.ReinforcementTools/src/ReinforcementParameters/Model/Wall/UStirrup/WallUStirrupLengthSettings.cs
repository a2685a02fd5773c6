/*
 * Length settings for U stirrups: the A segment length, step, and a distance from the edge.
 * DistOption is left at its default enum value.
 */
using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Utilities.AppDomainUtils;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.UStirrup
{
    public class WallUStirrupLengthSettings
    {
        public double ASegmentLength = 1.2992125984251968;
        public double Step = 1.3123359580052494;

        public DistanceOption DistOption;
        public double DistanceFromEdge = 0.16404199475065617;
    }
}
