using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace SolleRen.ElementUtils
{
    public static partial class DocumentUtils
    {
        /// <summary>
        /// Deletes the elements from the document; null entries and elements already gone are skipped.
        /// </summary>
        public static void Delete<T>(List<T> elements, Document doc) where T : Element
        {
            var ids = elements.Where(x => x != null && x.IsValidObject).Select(x => x.Id).ToList();
            if (ids.Count > 0)
            {
                doc.Delete(ids);
            }
        }
    }
}
