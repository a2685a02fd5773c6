// Stand-in for Revit's API: references to elements and to geometry (faces, edges) of elements.
// The stand-in makes references to whole elements only.
using System;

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

        public ElementId ElementId { get; }
        public ElementId LinkedElementId => ElementId.InvalidElementId;
        public ElementReferenceType ElementReferenceType { get; }

        /// <summary>The point picked on the element (null when the reference was not picked at a point).</summary>
        public XYZ GlobalPoint { get; }

        public UV UVPoint => null;

        /// <summary>Stand-in: the geometry the reference points at (null for a reference to the whole element).</summary>
        internal GeometryObject GeometryObject { get; }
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
