// Stand-in for Revit's API: Solid, its intersection with curves, BooleanOperationsUtils, GeometryCreationUtilities and SolidUtils.
// Round profiles are exact in faces, volume and centroid of extrusions; cuts across them, booleans and curve intersections
// use chords within 1e-4 ft of the arcs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.Exceptions;

namespace Autodesk.Revit.DB
{
    public partial class Solid : GeometryObject
    {
        private Extrusion _extrusion;
        private List<Cell> _cells;
        private List<Face> _faces;
        private List<Edge> _edges;

        internal Solid(Extrusion extrusion)
        {
            _extrusion = extrusion;
        }

        internal Solid(List<Cell> cells)
        {
            _cells = cells;
        }

        internal Extrusion Extrusion => _extrusion;

        internal List<Cell> Cells => _cells ?? (_cells = _extrusion?.Cells ?? new List<Cell>());

        internal List<Face> FaceList
        {
            get
            {
                if (_faces != null) return _faces;
                _faces = _extrusion != null ? _extrusion.BuildFaces() : CellFaceBuilder.Build(Cells);
                return _faces;
            }
        }

        public FaceArray Faces
        {
            get
            {
                var array = new FaceArray();
                foreach (var face in FaceList) array.Append(face);
                return array;
            }
        }

        public EdgeArray Edges
        {
            get
            {
                BuildEdges();
                var array = new EdgeArray();
                foreach (var edge in _edges) array.Append(edge);
                return array;
            }
        }

        public double Volume => _extrusion != null ? _extrusion.Volume : Cells.Sum(c => c.Volume);

        public XYZ ComputeCentroid()
        {
            if (_extrusion != null) return _extrusion.Centroid;
            var volume = Volume;
            if (volume <= 0) throw new InvalidOperationException("The solid is empty.");
            return Cells.Aggregate(XYZ.Zero, (s, c) => s + c.Centroid * c.Volume) / volume;
        }

        public BoundingBoxXYZ GetBoundingBox() =>
            GeometryKernel.BoxOf(FaceList.SelectMany(f => f.Loops.SelectMany(l => l))
                .SelectMany(c => GeometryKernel.ExtremeCandidates(c, XYZ.BasisX, XYZ.BasisY, XYZ.BasisZ)))
            ?? new BoundingBoxXYZ();

        /// <summary>The pieces of curve inside the solid (or outside, as the options ask), in order along the curve.</summary>
        public SolidCurveIntersection IntersectWithCurve(Curve curve, SolidCurveIntersectionOptions options)
        {
            var inside = (options?.ResultType ?? SolidCurveIntersectionMode.CurveSegmentsInside) == SolidCurveIntersectionMode.CurveSegmentsInside;
            var breaks = new List<double>();
            foreach (var cell in Cells)
                foreach (var facet in cell.Facets)
                    breaks.AddRange(GeometryKernel.PlaneCrossings(curve, facet.Normal, facet.Offset));
            double start, end;
            if (curve.IsBound)
            {
                start = curve.GetEndParameter(0);
                end = curve.GetEndParameter(1);
            }
            else if (curve is Arc arc)
            {
                start = arc.StartParameter;
                end = start + 2 * Math.PI;
            }
            else
            {
                if (breaks.Count == 0) return new SolidCurveIntersection(new List<Curve>(), inside);
                start = breaks.Min() - 1;
                end = breaks.Max() + 1;
            }
            var ts = breaks.Where(t => t > start && t < end).Concat(new[] { start, end }).OrderBy(t => t).ToList();
            var pieces = new List<(double a, double b)>();
            for (var i = 0; i + 1 < ts.Count; i++)
            {
                if (ts[i + 1] - ts[i] < 1.0e-12) continue;
                var mid = curve.PointAt((ts[i] + ts[i + 1]) / 2);
                if (Cells.Any(c => c.Contains(mid)) != inside) continue;
                if (pieces.Count > 0 && Math.Abs(pieces[pieces.Count - 1].b - ts[i]) < 1.0e-12)
                    pieces[pieces.Count - 1] = (pieces[pieces.Count - 1].a, ts[i + 1]);
                else
                    pieces.Add((ts[i], ts[i + 1]));
            }
            var segments = new List<Curve>();
            foreach (var (a, b) in pieces)
            {
                var segment = curve.Clone();
                segment.StartParameter = a;
                segment.EndParameter = b;
                segment.Bound = true;
                if (segment.Length > 1.0e-9) segments.Add(segment);
            }
            return new SolidCurveIntersection(segments, inside);
        }

        /// <summary>The edges shared by the faces: each edge once, with the faces on its two sides.</summary>
        internal void BuildEdges()
        {
            if (_edges != null) return;
            var edges = new List<Edge>();
            foreach (var face in FaceList)
            {
                foreach (var loop in face.Loops)
                {
                    foreach (var curve in loop)
                    {
                        var a = curve.GetEndPoint(0);
                        var b = curve.GetEndPoint(1);
                        var m = curve.Evaluate(0.5, true);
                        var match = edges.FirstOrDefault(e => e.GetFace(1) == null && e.GetFace(0) != face
                            && e.Curve.GetEndPoint(1).DistanceTo(a) < 1.0e-7 && e.Curve.GetEndPoint(0).DistanceTo(b) < 1.0e-7
                            && e.Curve.Evaluate(0.5, true).DistanceTo(m) < 1.0e-7);
                        if (match != null) match.SetSecondFace(face);
                        else edges.Add(new Edge(curve, face));
                    }
                }
            }
            _edges = edges;
        }

        internal Solid Transformed(Transform transform) =>
            _extrusion != null ? new Solid(_extrusion.Transformed(transform)) : new Solid(Cells.Select(c => c.Transformed(transform)).ToList());

        internal override GeometryObject TransformedBy(Transform transform) => Transformed(transform);
    }

    public partial class SolidCurveIntersectionOptions : APIObject
    {
        public SolidCurveIntersectionOptions() { }

        public SolidCurveIntersectionMode ResultType { get; set; } = SolidCurveIntersectionMode.CurveSegmentsInside;
    }

    public partial class SolidCurveIntersection : APIObject, IEnumerable<Curve>
    {
        private readonly List<Curve> _segments;

        internal SolidCurveIntersection(List<Curve> segments, bool inside)
        {
            _segments = segments;
            ResultType = inside ? SolidCurveIntersectionMode.CurveSegmentsInside : SolidCurveIntersectionMode.CurveSegmentsOutside;
        }

        public SolidCurveIntersectionMode ResultType { get; }

        public int SegmentCount => _segments.Count;

        public IEnumerator<Curve> GetEnumerator() => _segments.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public static partial class BooleanOperationsUtils
    {
        /// <summary>The part of the solid on the side of the plane its normal points to; null when nothing of it is there.</summary>
        public static Solid CutWithHalfSpace(Solid solid, Plane plane)
        {
            var m = plane.Normal;
            var ext = solid.Extrusion;
            if (ext != null && m.CrossProduct(ext.PlaneNormal).GetLength() < 1.0e-9)
            {
                // A cut parallel to the profile keeps an extrusion: the signed distance changes linearly along the direction.
                var f0 = m.DotProduct(ext.Loops[0][0].GetEndPoint(0) - plane.Origin);
                var k = m.DotProduct(ext.Direction);
                var s = -f0 / k;
                var s0 = k > 0 ? Math.Max(0.0, s) : 0.0;
                var s1 = k > 0 ? ext.Distance : Math.Min(ext.Distance, s);
                if (s1 - s0 <= 1.0e-9) return null;
                if (s0 <= 1.0e-12 && s1 >= ext.Distance - 1.0e-12) return new Solid(ext);
                return new Solid(ext.Slice(s0, s1 - s0));
            }
            var cells = solid.Cells.Select(c => c.Clip(m, m.DotProduct(plane.Origin))).Where(c => c != null).ToList();
            return cells.Count == 0 ? null : new Solid(cells);
        }

        public static Solid ExecuteBooleanOperation(Solid solid1, Solid solid2, BooleanOperationsType booleanType)
        {
            if (solid1 == null || solid2 == null) throw new ArgumentNullException(solid1 == null ? nameof(solid1) : nameof(solid2));
            switch (booleanType)
            {
                case BooleanOperationsType.Intersect:
                    return new Solid(solid1.Cells.SelectMany(a => solid2.Cells.Where(a.Overlaps).Select(b => Intersect(a, b)))
                        .Where(c => c != null).ToList());
                case BooleanOperationsType.Difference:
                    return new Solid(Subtract(solid1.Cells, solid2.Cells));
                case BooleanOperationsType.Union:
                    return new Solid(solid1.Cells.Concat(Subtract(solid2.Cells, solid1.Cells)).ToList());
                default:
                    throw new ArgumentOutOfRangeException(nameof(booleanType));
            }
        }

        private static Cell Intersect(Cell a, Cell b)
        {
            var result = a;
            foreach (var f in b.Facets)
            {
                result = result.Clip(-f.Normal, -f.Offset);
                if (result == null) break;
            }
            return result;
        }

        /// <summary>The cells of a less the cells of b, as interior-disjoint convex cells.</summary>
        private static List<Cell> Subtract(List<Cell> a, List<Cell> b)
        {
            var pieces = a.ToList();
            foreach (var cut in b)
            {
                var next = new List<Cell>();
                foreach (var piece in pieces)
                {
                    if (!piece.Overlaps(cut))
                    {
                        next.Add(piece);
                        continue;
                    }
                    // Outside facet i of cut but inside facets 0..i-1: disjoint convex parts that together are piece less cut.
                    var rest = piece;
                    foreach (var f in cut.Facets)
                    {
                        var outside = rest.Clip(f.Normal, f.Offset);
                        if (outside != null) next.Add(outside);
                        rest = rest.Clip(-f.Normal, -f.Offset);
                        if (rest == null) break;
                    }
                }
                pieces = next;
            }
            return pieces;
        }
    }

    public static partial class GeometryCreationUtilities
    {
        /// <summary>The solid swept by closed planar coplanar loops moved along extrusionDir by extrusionDist (loops nest: outer, hole, island...).</summary>
        public static Solid CreateExtrusionGeometry(IList<CurveLoop> profileLoops, XYZ extrusionDir, double extrusionDist)
        {
            if (profileLoops == null || profileLoops.Count == 0) throw new ArgumentsInconsistentException("There are no profile loops.");
            return new Solid(Extrusion.Create(profileLoops.Select(l => l.ToList()).ToList(), extrusionDir, extrusionDist, null));
        }
    }

    public static partial class SolidUtils
    {
        public static Solid CreateTransformed(Solid solid, Transform transform) => solid.Transformed(transform);

        public static Solid Clone(Solid solid) => solid.Transformed(Transform.Identity);
    }
}
