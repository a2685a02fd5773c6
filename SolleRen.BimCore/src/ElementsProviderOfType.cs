/*
 * Adapts a type fixed at construction into a value provider that returns, for any Revit document,
 * the element list CollectorUtils builds for that type.
 */
using Autodesk.Revit.DB;

using SolleRen.Common.ValueProviders.Interfaces;
using SolleRen.ElementUtils;

using System;
using System.Collections.Generic;

namespace SolleRen.BimCore.Services.ElementProviders
{
    public class ElementsProviderOfType : IValueProvider<Document, List<Element>>
    {
        Type _type;

        public ElementsProviderOfType(Type type)
        {
            _type = type;
        }

        /// <summary>
        /// Collects anew on each call; this class caches nothing between documents.
        /// </summary>
        public List<Element> Provide(Document doc)
            => CollectorUtils.GetElementsOfCategoryClass(doc, _type);
    }
}
