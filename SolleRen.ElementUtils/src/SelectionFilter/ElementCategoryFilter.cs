using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;

namespace SolleRen.ElementUtils.SelectionFilter
{
    /// <summary>
    /// A pick filter that lets through elements of the given categories.
    /// </summary>
    public class ElementCategoryFilter : ISelectionFilter
    {
        private readonly BuiltInCategory[] _categories;

        public ElementCategoryFilter(BuiltInCategory[] categories)
        {
            _categories = categories;
        }

        public bool AllowElement(Element elem)
        {
            return _categories.Any(x => elem.IsElementOfCategory(x));
        }

        public bool AllowReference(Reference reference, XYZ position)
        {
            return false;
        }
    }
}
