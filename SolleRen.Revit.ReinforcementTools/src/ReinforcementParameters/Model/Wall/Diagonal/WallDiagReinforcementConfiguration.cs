/*
 * Diagonal bar settings for a wall, in four separate single-list groups: openings, perimeter,
 * doors and windows. Each holds DiagItemInConfig items and starts as an empty list.
 */
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Common;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Diagonal
{
    public class WallDiagReinforcementConfiguration
    {
        public SingleSideSettings<DiagItemInConfig> OpeningSettings = new SingleSideSettings<DiagItemInConfig>();
        public SingleSideSettings<DiagItemInConfig> PerimeterSettings = new SingleSideSettings<DiagItemInConfig>();
        public SingleSideSettings<DiagItemInConfig> DoorSettings = new SingleSideSettings<DiagItemInConfig>();
        public SingleSideSettings<DiagItemInConfig> WindowSettings = new SingleSideSettings<DiagItemInConfig>();
    }
}
