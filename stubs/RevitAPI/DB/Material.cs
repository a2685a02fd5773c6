// Stand-in for Revit's API: materials (named elements that layers and elements are made of).
namespace Autodesk.Revit.DB
{
    public partial class Material : Element
    {
        internal Material(string name)
        {
            Name = name;
            BuiltInCategoryOfElement = BuiltInCategory.OST_Materials;
        }

        /// <summary>Adds a new material of that name to the document (needs an open transaction).</summary>
        public static ElementId Create(Document document, string name)
        {
            return document.AddElement(new Material(name)).Id;
        }
    }
}
