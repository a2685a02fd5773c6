/*
 * Stirrup settings for a wall: opening switches and per-side settings, single item lists for
 * openings, doors and windows, and perimeter settings. Every member is created on construction, so
 * none starts null.
 */
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Common;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.UStirrup
{
    public class WallUStirrupReinforcementConfiguration
    {
        public OpeningUStirrupSettings OpeningUStirrupSettings = new OpeningUStirrupSettings();
        public SingleSideSettings<UStirrupItemInConfig> OpeningSettings = new SingleSideSettings<UStirrupItemInConfig>();
        public SingleSideSettings<UStirrupItemInConfig> DoorSettings = new SingleSideSettings<UStirrupItemInConfig>();
        public SingleSideSettings<UStirrupItemInConfig> WindowSettings = new SingleSideSettings<UStirrupItemInConfig>();
        public PerimeterUStirrupSettings PerimeterUStirrupSettings = new PerimeterUStirrupSettings();
    }
}
