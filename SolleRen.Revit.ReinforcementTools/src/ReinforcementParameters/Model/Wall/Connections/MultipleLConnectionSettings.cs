/*
 * Four item lists for an L connection: outer and inner groups, each with an L list and a B list.
 * All start as empty SideSettings.
 */
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Common;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Connections
{
    public class MultipleLConnectionSettings<T>
    {
        public SideSettings<T> LOuter = new SideSettings<T>();
        public SideSettings<T> BOuter = new SideSettings<T>();
        public SideSettings<T> LInner = new SideSettings<T>();
        public SideSettings<T> BInner = new SideSettings<T>();
    }
}
