using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace SolleRen.ElementUtils
{
    public static partial class CollectorUtils
    {
        public static Element GetElement(Document doc, ElementId id)
        {
            return doc.GetElement(id);
        }

        /// <summary>
        /// The elements of the document that are of the given class (types and instances alike).
        /// </summary>
        public static List<Element> GetElementsOfCategoryClass(Document doc, Type type)
        {
            return new FilteredElementCollector(doc).OfClass(type).ToElements().ToList();
        }
    }
}
