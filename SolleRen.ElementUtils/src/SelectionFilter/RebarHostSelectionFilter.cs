using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI.Selection;

namespace SolleRen.ElementUtils.SelectionFilter
{
    /// <summary>
    /// A pick filter that lets through elements that can host bars.
    /// </summary>
    public class RebarHostSelectionFilter : ISelectionFilter
    {
        public bool AllowElement(Element elem)
        {
            return RebarHostData.IsValidHost(elem);
        }

        public bool AllowReference(Reference reference, XYZ position)
        {
            return false;
        }
    }
}
