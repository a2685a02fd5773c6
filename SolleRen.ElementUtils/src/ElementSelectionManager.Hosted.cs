using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace SolleRen.ElementUtils
{
    public static partial class ElementSelectionManager
    {
        /// <summary>
        /// The family instances hosted by the element (doors and windows of a wall, corbels and
        /// connections of a column).
        /// </summary>
        public static List<Element> GetHostedElements(Element host)
        {
            return new FilteredElementCollector(host.Document).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>()
                .Where(x => x.Host != null && x.Host.Id == host.Id).Cast<Element>().ToList();
        }
    }
}
