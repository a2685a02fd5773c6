/*
 * Four per-side item lists (top, bottom, left, right) plus the NotAsTop and NotAsLeft flags. Each
 * side object is created on construction, so none starts null.
 */
namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Common
{
    public class MultipleSidesSettings<T>
    {
        public bool NotAsTop;
        public bool NotAsLeft;

        public SideSettings<T> TopSettings = new SideSettings<T>();

        public SideSettings<T> BottomSettings = new SideSettings<T>();

        public SideSettings<T> LeftSettings = new SideSettings<T>();

        public SideSettings<T> RightSettings = new SideSettings<T>();

    }
}
