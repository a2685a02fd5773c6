/*
 * The NotAsTop and NotAsLeft flags on their own, without the per-side lists that
 * MultipleSidesSettings pairs them with.
 */
namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Edge
{
    public class WallEdgeReinforcementDifferentFromAnotherSide
    {
        public bool NotAsTop;
        public bool NotAsLeft;
    }
}
