// Stand-in for Revit's API: GeometryObject, GeometryElement (an element's geometry), GeometryInstance (a symbol's geometry placed by a transform) and Options.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public partial class GeometryObject : APIObject
    {
        /// <summary>A copy of this object moved by transform.</summary>
        internal virtual GeometryObject TransformedBy(Transform transform) =>
            throw new NotSupportedException(GetType().Name + " cannot be transformed.");
    }

    public abstract partial class Curve
    {
        internal override GeometryObject TransformedBy(Transform transform) => CreateTransformed(transform);
    }

    public partial class GeometryElement : GeometryObject, IEnumerable<GeometryObject>
    {
        private readonly List<GeometryObject> _objects;

        /// <summary>Stand-in: how the host builds geometry (Revit's GeometryElement has no public constructor).</summary>
        public GeometryElement(IEnumerable<GeometryObject> objects)
        {
            _objects = objects.ToList();
        }

        public GeometryElement GetTransformed(Transform transform) =>
            new GeometryElement(_objects.Select(o => o.TransformedBy(transform)));

        internal override GeometryObject TransformedBy(Transform transform) => GetTransformed(transform);

        public BoundingBoxXYZ GetBoundingBox()
        {
            var boxes = _objects.Select(GeometryKernel.BoundingBoxOf).Where(b => b != null).ToList();
            if (boxes.Count == 0) return null;
            return new BoundingBoxXYZ
            {
                Min = new XYZ(boxes.Min(b => b.Min.X), boxes.Min(b => b.Min.Y), boxes.Min(b => b.Min.Z)),
                Max = new XYZ(boxes.Max(b => b.Max.X), boxes.Max(b => b.Max.Y), boxes.Max(b => b.Max.Z)),
            };
        }

        public IEnumerator<GeometryObject> GetEnumerator() => _objects.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public partial class GeometryInstance : GeometryObject
    {
        private readonly GeometryElement _symbolGeometry;
        private readonly Transform _transform;
        private readonly Document _document;
        private readonly ElementId _symbolId;

        /// <summary>Stand-in: how the host builds geometry. symbolGeometry is in the symbol's coordinates, transform places it.</summary>
        public GeometryInstance(GeometryElement symbolGeometry, Transform transform)
            : this(symbolGeometry, transform, null, ElementId.InvalidElementId)
        {
        }

        /// <summary>Stand-in: how the host builds geometry, also naming the document and the symbol the geometry comes from.</summary>
        public GeometryInstance(GeometryElement symbolGeometry, Transform transform, Document document, ElementId symbolId)
        {
            _symbolGeometry = symbolGeometry;
            _transform = new Transform(transform);
            _document = document;
            _symbolId = symbolId ?? ElementId.InvalidElementId;
        }

        public Transform Transform => new Transform(_transform);

        public GeometryElement SymbolGeometry => _symbolGeometry;

        public GeometryElement GetSymbolGeometry() => _symbolGeometry;

        public GeometryElement GetSymbolGeometry(Transform transform) => _symbolGeometry.GetTransformed(transform);

        public GeometryElement GetInstanceGeometry() => _symbolGeometry.GetTransformed(_transform);

        public GeometryElement GetInstanceGeometry(Transform transform) => _symbolGeometry.GetTransformed(transform.Multiply(_transform));

        public Document GetDocument() => _document;

        public SymbolGeometryId GetSymbolGeometryId() => new SymbolGeometryId(_symbolId);

        internal override GeometryObject TransformedBy(Transform transform) =>
            new GeometryInstance(_symbolGeometry, transform.Multiply(_transform), _document, _symbolId);
    }

    public partial class SymbolGeometryId
    {
        internal SymbolGeometryId(ElementId symbolId)
        {
            SymbolId = symbolId;
        }

        public ElementId SymbolId { get; }
    }

    public partial class Options : APIObject
    {
        public Options() { }

        public ViewDetailLevel DetailLevel { get; set; } = ViewDetailLevel.Undefined;
    }
}
