/*
 * Edge bar settings for a wall. Openings have a per-side form of four EdgeItemInConfig lists.
 * Doors, windows, perimeter and additional bars each keep one list of their own item type.
 */
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Common;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Edge
{
    public class WallEdgeReinforcementConfiguration
    {
        public MultipleSidesSettings<EdgeItemInConfig> OpeningSettings = new MultipleSidesSettings<EdgeItemInConfig>();

        /// <summary>
        /// OpeningsSettings, with the extra s, is a separate field from OpeningSettings above. The
        /// two hold different item types.
        /// </summary>
        public SingleSideSettings<ExtendEdgeItemInConfig> OpeningsSettings = new SingleSideSettings<ExtendEdgeItemInConfig>();
        public SingleSideSettings<ExtendEdgeItemInConfig> DoorSettings = new SingleSideSettings<ExtendEdgeItemInConfig>();
        public SingleSideSettings<ExtendEdgeItemInConfig> WindowSettings = new SingleSideSettings<ExtendEdgeItemInConfig>();
        public SingleSideSettings<EdgeItemInConfig> PerimeterSettings = new SingleSideSettings<EdgeItemInConfig>();
        public SingleSideSettings<AddEdgeItemInConfig> AdditionalSettings = new SingleSideSettings<AddEdgeItemInConfig>();
    }
}
