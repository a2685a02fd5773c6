/*
 * Fabric sheet settings for a wall: one list of area sheet items, created empty.
 */
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Common;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.FabricSheet
{
    public class WallFabricSheetReinfConfiguration
    {
        public SingleSideSettings<FabricSheetItemInConfig> AreaFabricSheetSettings = new SingleSideSettings<FabricSheetItemInConfig>();
    }
}
