using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace SolleRen.ElementUtils
{
    /// <summary>
    /// The elements the user has selected in Revit.
    /// </summary>
    public static partial class SelectionUtils
    {
        /// <summary>
        /// The elements of the current selection, in selection order; ids that no longer name an
        /// element are left out. An empty selection gives an empty list.
        /// </summary>
        public static IList<Element> GetElementsFromSelection(UIDocument uiDoc)
        {
            var document = uiDoc.Document;
            return uiDoc.Selection.GetElementIds()
                .Select(id => document.GetElement(id))
                .Where(element => element != null)
                .ToList();
        }
    }
}
