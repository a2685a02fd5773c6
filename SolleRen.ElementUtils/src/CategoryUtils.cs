using Autodesk.Revit.DB;

namespace SolleRen.ElementUtils
{
    public static partial class CategoryUtils
    {
        public static bool IsElementOfCategory(Element element, BuiltInCategory category)
        {
            return element?.Category != null && element.Category.Id.Value == (long)category;
        }
    }
}
