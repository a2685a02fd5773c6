/*
 * Wall connection settings. L connections keep four lists through MultipleLConnectionSettings, and
 * T connections keep a single list. Both hold LConnectionItemInConfig items.
 */
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Common;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Connections
{
    public class WallConnectionsConfiguration
    {
        public MultipleLConnectionSettings<LConnectionItemInConfig> LConnectionSettings = new MultipleLConnectionSettings<LConnectionItemInConfig>();
        public SingleSideSettings<LConnectionItemInConfig> TConnectionSettings = new SingleSideSettings<LConnectionItemInConfig>();
    }
}
