/*
 * Holds one SideSettings list, for items that are not split by side.
 */
namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Common
{
    public class SingleSideSettings<T>
    {
        public SideSettings<T> SideSettings = new SideSettings<T>();
    }
}
