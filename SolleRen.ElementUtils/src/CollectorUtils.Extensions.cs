using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace SolleRen.ElementUtils
{
    public static partial class CollectorUtils
    {
        /// <summary>The element types of the document in the category.</summary>
        public static List<ElementType> GetElementTypesOfCategory(this Document doc, BuiltInCategory category)
        {
            return new FilteredElementCollector(doc).OfCategory(category).WhereElementIsElementType().Cast<ElementType>().ToList();
        }

        /// <summary>The element types of the document that are of any of the classes.</summary>
        public static List<Element> GetElementTypesOfClass(this Document doc, IEnumerable<Type> types)
        {
            return types.SelectMany(t => new FilteredElementCollector(doc).OfClass(t).WhereElementIsElementType().ToElements()).ToList();
        }

        /// <summary>The elements of the document of the class T.</summary>
        public static List<T> GetElementsOfClass<T>(this Document doc) where T : Element
        {
            return new FilteredElementCollector(doc).OfClass(typeof(T)).Cast<T>().ToList();
        }
    }
}
