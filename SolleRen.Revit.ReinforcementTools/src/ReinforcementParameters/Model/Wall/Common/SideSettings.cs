/*
 * Wraps one list of T items, which starts empty rather than null.
 */
using System.Collections.Generic;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Common
{
    public class SideSettings<T>
    {
        public List<T> Items = new List<T>();
    }
}
