using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;

namespace SolleRen.ElementUtils
{
    public static partial class SelectionUtils
    {
        /// <summary>
        /// The selected elements that the filter lets through; when there are none, the user picks elements
        /// through the filter. A cancelled pick gives null.
        /// </summary>
        public static List<Element> GetElementsFromSelectionOrPrompt(Document doc, ISelectionFilter filter)
        {
            var uiDoc = new UIDocument(doc);
            var selected = GetElementsFromSelection(uiDoc).Where(filter.AllowElement).ToList();
            if (selected.Count != 0)
            {
                return selected;
            }
            try
            {
                return uiDoc.Selection.PickObjects(ObjectType.Element, filter)
                    .Select(x => doc.GetElement(x))
                    .Where(x => x != null)
                    .ToList();
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
                return null;
            }
        }
    }
}
