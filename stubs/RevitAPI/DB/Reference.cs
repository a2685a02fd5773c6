// Stand-in for Revit's API: references to elements and to geometry (faces, edges) of elements.
// The stand-in's reference to a piece of geometry carries that geometry object itself.
using System;
using System.Globalization;

namespace Autodesk.Revit.DB
{
    public enum ElementReferenceType
    {
        REFERENCE_TYPE_NONE = 0,
        REFERENCE_TYPE_LINEAR = 1,
        REFERENCE_TYPE_SURFACE = 2,
        REFERENCE_TYPE_FOREIGN = 3,
        REFERENCE_TYPE_INSTANCE = 4,
        REFERENCE_TYPE_CUT_EDGE = 5,
        REFERENCE_TYPE_MESH = 6,
        REFERENCE_TYPE_SUBELEMENT = 7,
    }

    public partial class Reference : APIObject
    {
        /// <summary>A reference to the whole element.</summary>
        public Reference(Element element)
        {
            if (element == null) throw new ArgumentNullException(nameof(element));
            ElementId = element.Id;
            ElementReferenceType = ElementReferenceType.REFERENCE_TYPE_NONE;
        }

        /// <summary>Stand-in: a reference to a face or edge of the element, picked at a point.</summary>
        internal Reference(Element element, GeometryObject geometryObject, XYZ globalPoint) : this(element)
        {
            GeometryObject = geometryObject;
            GlobalPoint = globalPoint;
            ElementReferenceType = geometryObject is Face ? ElementReferenceType.REFERENCE_TYPE_SURFACE
                : geometryObject is Edge || geometryObject is Curve ? ElementReferenceType.REFERENCE_TYPE_LINEAR
                : ElementReferenceType.REFERENCE_TYPE_NONE;
        }

        public ElementId ElementId { get; }
        public ElementId LinkedElementId => ElementId.InvalidElementId;
        public ElementReferenceType ElementReferenceType { get; }

        /// <summary>The point picked on the element (null when the reference was not picked at a point).</summary>
        public XYZ GlobalPoint { get; }

        public UV UVPoint => null;

        /// <summary>Stand-in: the geometry the reference points at (null for a reference to the whole element).</summary>
        internal GeometryObject GeometryObject { get; }

        public string ConvertToStableRepresentation(Document document)
        {
            var element = document.GetElement(ElementId);
            return element == null ? ElementId.ToString() : element.UniqueId;
        }

        public static Reference ParseFromStableRepresentation(Document document, string representation)
        {
            var element = document.GetElement(representation);
            if (element == null && long.TryParse(representation, NumberStyles.Integer, CultureInfo.InvariantCulture, out var id))
                element = document.GetElement(new ElementId(id));
            if (element == null) throw new ArgumentException("The representation does not name an element of the document.", nameof(representation));
            return new Reference(element);
        }
    }

    public partial class Document
    {
        public Element GetElement(Reference reference)
        {
            if (reference == null) throw new ArgumentNullException(nameof(reference));
            return GetElement(reference.ElementId);
        }
    }
}
