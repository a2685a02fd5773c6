/*
 * Edge bar item that also names a wall edge (bottom by default) and an extension choice.
 */
using SolleRen.Revit.ReinforcementTools.Enums;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Edge
{
    public class ExtendEdgeItemInConfig : EdgeItemInConfig
    {
        public PositionName WallEdge = PositionName.Bottom;
        public ExtensionName Extension;
    }
}
