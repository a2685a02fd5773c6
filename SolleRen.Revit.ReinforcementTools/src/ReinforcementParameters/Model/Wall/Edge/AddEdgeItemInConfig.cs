/*
 * Additional edge bar item. On top of EdgeItemInConfig it adds a bar shape (straight by default),
 * a wall edge (bottom by default) and a start cover.
 */
using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Utilities.AppDomainUtils;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Edge
{
    public class AddEdgeItemInConfig : EdgeItemInConfig
    {
        public BarShape BarShape = BarShape.Straight;
        public PositionName WallEdge = PositionName.Bottom;
        public double StartCover = 0.09842519685039369;
    }
}
