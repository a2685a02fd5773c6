// Stand-in for Revit's API: categories (one Category object per built-in category and document).
using System;

namespace Autodesk.Revit.DB
{
    public enum CategoryType
    {
        Invalid = 0,
        Model = 1,
        Annotation = 2,
        Internal = 3,
        AnalyticalModel = 4,
    }

    public partial class Category : APIObject
    {
        internal Category(Document document, BuiltInCategory builtInCategory)
        {
            Document = document;
            BuiltInCategory = builtInCategory;
            Id = new ElementId(builtInCategory);
            Name = BuiltInCategoryNames.Get(builtInCategory);
        }

        internal Document Document { get; }
        public ElementId Id { get; }
        public string Name { get; set; }
        public BuiltInCategory BuiltInCategory { get; }
        public CategoryType CategoryType => BuiltInCategory == BuiltInCategory.OST_Views ? CategoryType.Internal : CategoryType.Model;
        public Category Parent => null;

        public static Category GetCategory(Document document, BuiltInCategory categoryId)
        {
            if (document == null) throw new ArgumentNullException(nameof(document));
            return categoryId == BuiltInCategory.INVALID ? null : document.GetCategoryObject(categoryId);
        }

        public static Category GetCategory(Document document, ElementId categoryId)
        {
            if (categoryId == null) throw new ArgumentNullException(nameof(categoryId));
            return Enum.IsDefined(typeof(BuiltInCategory), (int)categoryId.Value)
                ? GetCategory(document, (BuiltInCategory)(int)categoryId.Value)
                : null;
        }

        public override bool Equals(object obj) => obj is Category other && other.Id == Id;
        public override int GetHashCode() => Id.GetHashCode();
    }
}
