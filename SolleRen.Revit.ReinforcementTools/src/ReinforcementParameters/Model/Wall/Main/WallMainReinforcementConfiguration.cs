/*
 * Main bar settings for a wall, split into an external layer and an internal layer. Each is a
 * separate LayerMainBarSettings with the same defaults.
 */
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Main;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Main
{
    public class WallMainReinforcementConfiguration
    {
        public LayerMainBarSettings ExternalLayerMainBarSettings = new LayerMainBarSettings();
        public LayerMainBarSettings InternalLayerMainBarSettings = new LayerMainBarSettings();
    }
}
