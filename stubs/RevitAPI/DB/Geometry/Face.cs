// Stand-in for Revit's API: Face (bounded by loops of edges), PlanarFace, CylindricalFace, Edge and their collections.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public abstract partial class Face : GeometryObject
    {
        private const double InsideTolerance = 1.0e-7;

        /// <summary>The boundary: the outer loop first, each loop counterclockwise about the outward normal (holes clockwise).</summary>
        internal List<List<Curve>> Loops;

        public abstract double Area { get; }

        public abstract XYZ Evaluate(UV @params);

        /// <summary>The outward unit normal at a point given by its UV parameters.</summary>
        public abstract XYZ ComputeNormal(UV point);

        /// <summary>Origin: the point; BasisX, BasisY: the derivatives along U and V; BasisZ: the normal.</summary>
        public abstract Transform ComputeDerivatives(UV point);

        /// <summary>The UV parameters of the point of the face's surface closest to point.</summary>
        internal abstract UV ToUV(XYZ point);

        internal abstract Face TransformedCopy(Transform transform);

        public abstract Surface GetSurface();

        /// <summary>The closest point of the face, or null when the closest point of its surface lies outside the face.</summary>
        public IntersectionResult Project(XYZ point)
        {
            var uv = ToUV(point);
            if (!IsInside(uv)) return null;
            var p = Evaluate(uv);
            return new IntersectionResult { XYZPoint = p, UVPoint = uv, Distance = p.DistanceTo(point) };
        }

        /// <summary>Whether the UV point lies inside the face or on its boundary.</summary>
        public bool IsInside(UV point)
        {
            var p = Evaluate(point);
            foreach (var loop in Loops)
                foreach (var curve in loop)
                    if (curve.Distance(p) <= InsideTolerance) return true;
            return InsideByCrossings(point);
        }

        public bool IsInside(UV point, out IntersectionResult result)
        {
            result = null;
            if (!IsInside(point)) return false;
            result = new IntersectionResult { XYZPoint = Evaluate(point), UVPoint = point };
            return true;
        }

        /// <summary>Whether a UV point lies inside the face (away from its boundary).</summary>
        internal abstract bool InsideByCrossings(UV point);

        /// <summary>The directions along which the UV parameters run straight (where arcs reach their UV extremes).</summary>
        internal virtual XYZ[] BoxDirections => new XYZ[0];

        public BoundingBoxUV GetBoundingBox()
        {
            double minU = double.MaxValue, minV = double.MaxValue, maxU = double.MinValue, maxV = double.MinValue;
            foreach (var loop in Loops)
                foreach (var curve in loop)
                    foreach (var p in GeometryKernel.ExtremeCandidates(curve, BoxDirections))
                    {
                        var uv = ToUV(p);
                        minU = Math.Min(minU, uv.U);
                        minV = Math.Min(minV, uv.V);
                        maxU = Math.Max(maxU, uv.U);
                        maxV = Math.Max(maxV, uv.V);
                    }
            return new BoundingBoxUV(minU, minV, maxU, maxV);
        }

        public IList<CurveLoop> GetEdgesAsCurveLoops() => Loops.Select(l => CurveLoop.Create(l.Select(c => c.Clone()).ToList())).ToList();

        public SetComparisonResult Intersect(Curve curve) => Intersect(curve, out _);

        /// <summary>The points where curve crosses the face (Overlap), Subset when the curve lies in the face, else Disjoint.</summary>
        public SetComparisonResult Intersect(Curve curve, out IntersectionResultArray results)
        {
            results = new IntersectionResultArray();
            if (curve.IsBound && curve.Tessellate().All(p => Project(p)?.Distance <= InsideTolerance))
                return SetComparisonResult.Subset;
            var found = new List<IntersectionResult>();
            foreach (var t in CrossingParameters(curve))
            {
                var p = curve.PointAt(t);
                var hit = Project(p);
                if (hit == null || hit.Distance > InsideTolerance) continue;
                if (found.Any(r => r.XYZPoint.DistanceTo(p) <= InsideTolerance)) continue;
                found.Add(new IntersectionResult { XYZPoint = p, UVPoint = hit.UVPoint, Parameter = t, Distance = 0.0 });
            }
            foreach (var r in found) results.Append(r);
            return results.Size > 0 ? SetComparisonResult.Overlap : SetComparisonResult.Disjoint;
        }

        /// <summary>Parameters of curve where it may meet the face's surface.</summary>
        internal abstract IEnumerable<double> CrossingParameters(Curve curve);
    }

    public partial class PlanarFace : Face
    {
        internal PlanarFace(List<List<Curve>> loops, XYZ origin, XYZ xVector, XYZ yVector)
        {
            Loops = loops;
            Origin = origin;
            XVector = xVector;
            YVector = yVector;
            FaceNormal = xVector.CrossProduct(yVector).Normalize();
        }

        public XYZ Origin { get; }
        public XYZ XVector { get; }
        public XYZ YVector { get; }
        public XYZ FaceNormal { get; }

        public override double Area => Loops.Sum(l => GeometryKernel.SignedArea(l, FaceNormal));

        public override XYZ Evaluate(UV @params) => Origin + XVector * @params.U + YVector * @params.V;

        public override XYZ ComputeNormal(UV point) => FaceNormal;

        internal override XYZ[] BoxDirections => new[] { XVector, YVector };

        public override Transform ComputeDerivatives(UV point)
        {
            var t = Transform.Identity;
            t.Origin = Evaluate(point);
            t.BasisX = XVector;
            t.BasisY = YVector;
            t.BasisZ = FaceNormal;
            return t;
        }

        internal override UV ToUV(XYZ point)
        {
            var v = point - Origin;
            return new UV(v.DotProduct(XVector), v.DotProduct(YVector));
        }

        internal override bool InsideByCrossings(UV point)
        {
            var inside = false;
            foreach (var loop in Loops)
            {
                inside ^= GeometryKernel.InsidePolygon(point, loop.Select(c => ToUV(c.GetEndPoint(0))).ToList());
                foreach (var arc in loop.OfType<Arc>())
                    inside ^= GeometryKernel.InsideCircularSegment(Evaluate(point), arc);
            }
            return inside;
        }

        internal override Face TransformedCopy(Transform transform)
        {
            var x = transform.OfVector(XVector).Normalize();
            var n = transform.OfVector(FaceNormal);
            var loops = Loops.Select(l => l.Select(c => c.CreateTransformed(transform)).ToList()).ToList();
            if (transform.HasReflection) loops = loops.Select(GeometryKernel.ReversedLoop).ToList();
            // A reflection turns the loops; the normal stays outward by following the transformed outward vector.
            n = (n - x * n.DotProduct(x)).Normalize();
            return new PlanarFace(loops, transform.OfPoint(Origin), x, n.CrossProduct(x));
        }

        public override Surface GetSurface() => Plane.CreateByOriginAndBasis(Origin, XVector, YVector);

        internal override IEnumerable<double> CrossingParameters(Curve curve) =>
            GeometryKernel.PlaneCrossings(curve, FaceNormal, FaceNormal.DotProduct(Origin));
    }

    /// <summary>The side face swept by an arc along a direction normal to its plane: U is the arc's angle, V the distance along Axis.</summary>
    public partial class CylindricalFace : Face
    {
        private readonly Arc _arc;
        private readonly double _height;
        private readonly double _side;

        internal CylindricalFace(Arc baseArc, XYZ axis, double height, List<List<Curve>> loops)
        {
            _arc = baseArc;
            Axis = axis;
            _height = height;
            Loops = loops;
            _side = baseArc.Normal.DotProduct(axis) > 0 ? 1.0 : -1.0;
        }

        public XYZ Axis { get; }
        public XYZ Origin => _arc.Center;

        public override double Area => _arc.Length * _height;

        public override XYZ Evaluate(UV @params) => _arc.PointAt(@params.U) + Axis * @params.V;

        public override XYZ ComputeNormal(UV point) => (_arc.XDirection * Math.Cos(point.U) + _arc.YDirection * Math.Sin(point.U)) * _side;

        public override Transform ComputeDerivatives(UV point)
        {
            var t = Transform.Identity;
            t.Origin = Evaluate(point);
            t.BasisX = _arc.DerivativeAt(point.U, 1);
            t.BasisY = Axis;
            t.BasisZ = ComputeNormal(point);
            return t;
        }

        internal override UV ToUV(XYZ point)
        {
            var v = (point - _arc.Center).DotProduct(Axis);
            return new UV(_arc.ClosestParameterUnbound(point - Axis * v), v);
        }

        internal override bool InsideByCrossings(UV point) =>
            point.U >= _arc.StartParameter - 1.0e-9 && point.U <= _arc.EndParameter + 1.0e-9 && point.V >= -1.0e-9 && point.V <= _height + 1.0e-9;

        internal override Face TransformedCopy(Transform transform)
        {
            var loops = Loops.Select(l => l.Select(c => c.CreateTransformed(transform)).ToList()).ToList();
            if (transform.HasReflection) loops = loops.Select(GeometryKernel.ReversedLoop).ToList();
            var axis = transform.OfVector(Axis);
            var scale = axis.GetLength();
            var arc = (Arc)_arc.CreateTransformed(transform);
            // The outward side depends on the arc turning about the axis; a reflection turns the arc, so it is reversed to keep the side.
            if (transform.HasReflection) arc = (Arc)arc.CreateReversed();
            return new CylindricalFace(arc, axis / scale, _height * scale, loops);
        }

        public override Surface GetSurface() => Plane.CreateByNormalAndOrigin(Axis, _arc.Center);

        internal override IEnumerable<double> CrossingParameters(Curve curve)
        {
            if (!(curve is Line line)) return curve.IsBound ? curve.Tessellate().Select(curve.ClosestParameter) : Enumerable.Empty<double>();
            // |w + t d|^2 = r^2 for the parts normal to the axis.
            var o = line.PointAt(0) - _arc.Center;
            var w = o - Axis * o.DotProduct(Axis);
            var d = line.Direction - Axis * line.Direction.DotProduct(Axis);
            var a = d.DotProduct(d);
            var b = 2 * w.DotProduct(d);
            var c = w.DotProduct(w) - _arc.Radius * _arc.Radius;
            var disc = b * b - 4 * a * c;
            if (a < 1.0e-18 || disc < 0) return Enumerable.Empty<double>();
            var root = Math.Sqrt(disc);
            return new[] { (-b - root) / (2 * a), (-b + root) / (2 * a) };
        }
    }

    public partial class Edge : GeometryObject
    {
        private readonly Curve _curve;
        private Face _face0;
        private Face _face1;

        internal Edge(Curve curve, Face face0)
        {
            _curve = curve;
            _face0 = face0;
        }

        internal void SetSecondFace(Face face) => _face1 = face;

        internal Curve Curve => _curve;

        public Curve AsCurve() => _curve.Clone();

        public Face GetFace(int index) => index == 0 ? _face0 : index == 1 ? _face1 : throw new ArgumentOutOfRangeException(nameof(index));

        public double ApproximateLength => _curve.Length;

        public XYZ Evaluate(double param) => _curve.Evaluate(param, true);

        public IList<XYZ> Tessellate() => _curve.Tessellate();
    }

    public partial class FaceArray : APIObject, IEnumerable
    {
        private readonly List<Face> _items = new List<Face>();

        public FaceArray() { }

        public int Size => _items.Count;
        public bool IsEmpty => _items.Count == 0;
        [System.Runtime.CompilerServices.IndexerName("Element")]
        public Face this[int index] => _items[index];
        public Face get_Item(int index) => _items[index];
        public void Append(Face item) => _items.Add(item);
        public void Clear() => _items.Clear();

        public IEnumerator GetEnumerator() => _items.GetEnumerator();
    }

    public partial class EdgeArray : APIObject, IEnumerable
    {
        private readonly List<Edge> _items = new List<Edge>();

        public EdgeArray() { }

        public int Size => _items.Count;
        public bool IsEmpty => _items.Count == 0;
        [System.Runtime.CompilerServices.IndexerName("Element")]
        public Edge this[int index] => _items[index];
        public Edge get_Item(int index) => _items[index];
        public void Append(Edge item) => _items.Add(item);
        public void Clear() => _items.Clear();

        public IEnumerator GetEnumerator() => _items.GetEnumerator();
    }
}
