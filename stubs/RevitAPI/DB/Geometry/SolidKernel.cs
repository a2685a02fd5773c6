// Stand-in for Revit's API: the insides of Solid. A solid is kept as an exact extrusion (profile loops of lines and arcs,
// direction, distance) while the operations allow it, and always as interior-disjoint convex polyhedral cells (arcs as
// chords within GeometryKernel.ArcSagitta), on which cuts, booleans and curve intersections are computed exactly.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.Exceptions;
using Clipper2Lib;

namespace Autodesk.Revit.DB
{
    /// <summary>A convex planar polygon of a cell, counterclockwise about its outward normal.</summary>
    internal sealed class Facet
    {
        public Facet(List<XYZ> points, XYZ normal)
        {
            Points = points;
            Normal = normal;
            Offset = normal.DotProduct(points[0]);
        }

        public List<XYZ> Points { get; }
        public XYZ Normal { get; }
        public double Offset { get; }

        public double Area => GeometryKernel.NewellNormal(Points).DotProduct(Normal) / 2;
    }

    /// <summary>A convex polyhedron given by its facets.</summary>
    internal sealed class Cell
    {
        private const double Eps = 1.0e-9;
        private double? _volume;
        private XYZ _centroid;

        public Cell(List<Facet> facets)
        {
            Facets = facets;
            var pts = facets.SelectMany(f => f.Points).ToList();
            Min = new XYZ(pts.Min(p => p.X), pts.Min(p => p.Y), pts.Min(p => p.Z));
            Max = new XYZ(pts.Max(p => p.X), pts.Max(p => p.Y), pts.Max(p => p.Z));
        }

        public List<Facet> Facets { get; }
        public XYZ Min { get; }
        public XYZ Max { get; }

        /// <summary>The prism over a convex polygon (counterclockwise about the plane normal that vector leaves to).</summary>
        public static Cell Prism(List<XYZ> bottom, XYZ vector)
        {
            var n = GeometryKernel.NewellNormal(bottom).Normalize();
            if (n.DotProduct(vector) < 0)
            {
                bottom = Enumerable.Reverse(bottom).ToList();
                n = -n;
            }
            var facets = new List<Facet>
            {
                new Facet(Enumerable.Reverse(bottom).ToList(), -n),
                new Facet(bottom.Select(p => p + vector).ToList(), n),
            };
            for (var i = 0; i < bottom.Count; i++)
            {
                var a = bottom[i];
                var b = bottom[(i + 1) % bottom.Count];
                facets.Add(new Facet(new List<XYZ> { a, b, b + vector, a + vector }, (b - a).CrossProduct(vector).Normalize()));
            }
            return new Cell(facets);
        }

        public bool Overlaps(Cell other) =>
            Min.X <= other.Max.X + Eps && other.Min.X <= Max.X + Eps && Min.Y <= other.Max.Y + Eps
            && other.Min.Y <= Max.Y + Eps && Min.Z <= other.Max.Z + Eps && other.Min.Z <= Max.Z + Eps;

        public bool Contains(XYZ p) => Facets.All(f => f.Normal.DotProduct(p) - f.Offset <= Eps);

        public double Volume
        {
            get
            {
                if (_volume == null) ComputeMassProperties();
                return _volume.Value;
            }
        }

        public XYZ Centroid
        {
            get
            {
                if (_volume == null) ComputeMassProperties();
                return _centroid;
            }
        }

        private void ComputeMassProperties()
        {
            var pts = Facets.SelectMany(f => f.Points).ToList();
            var c0 = pts.Aggregate(XYZ.Zero, (s, p) => s + p) / pts.Count;
            var volume = 0.0;
            var moment = XYZ.Zero;
            foreach (var f in Facets)
                for (var i = 1; i < f.Points.Count - 1; i++)
                {
                    var a = f.Points[0] - c0;
                    var b = f.Points[i] - c0;
                    var c = f.Points[i + 1] - c0;
                    var v = a.DotProduct(b.CrossProduct(c)) / 6;
                    volume += v;
                    moment += (f.Points[0] + f.Points[i] + f.Points[i + 1] + c0) * (v / 4);
                }
            _volume = volume;
            _centroid = Math.Abs(volume) > 0 ? moment / volume : c0;
        }

        /// <summary>The part of the cell where m.x >= c: this cell when all of it is there, null when none (or no volume) is.</summary>
        public Cell Clip(XYZ m, double c)
        {
            var dists = Facets.SelectMany(f => f.Points).Select(p => m.DotProduct(p) - c).ToList();
            if (dists.All(d => d >= -Eps)) return this;
            if (dists.All(d => d <= Eps)) return null;
            var facets = new List<Facet>();
            var capPoints = new List<XYZ>();
            var capExists = false;
            foreach (var f in Facets)
            {
                var d = f.Points.Select(p => m.DotProduct(p) - c).ToList();
                if (d.All(x => Math.Abs(x) <= Eps))
                {
                    // A facet lying in the plane stays only if it faces away from the kept side; it is then the cap itself.
                    if (f.Normal.DotProduct(m) < 0)
                    {
                        facets.Add(f);
                        capExists = true;
                    }
                    continue;
                }
                var kept = new List<XYZ>();
                for (var i = 0; i < f.Points.Count; i++)
                {
                    var a = f.Points[i];
                    var b = f.Points[(i + 1) % f.Points.Count];
                    var da = d[i];
                    var db = d[(i + 1) % f.Points.Count];
                    if (da >= -Eps) kept.Add(a);
                    if (Math.Abs(da) <= Eps) capPoints.Add(a);
                    if ((da > Eps && db < -Eps) || (da < -Eps && db > Eps))
                    {
                        var ip = a + (b - a) * (da / (da - db));
                        kept.Add(ip);
                        capPoints.Add(ip);
                    }
                }
                kept = Distinct(kept, true);
                if (kept.Count >= 3 && GeometryKernel.NewellNormal(kept).GetLength() > 1.0e-14) facets.Add(new Facet(kept, f.Normal));
            }
            if (!capExists)
            {
                var cap = Distinct(capPoints, false);
                if (cap.Count >= 3)
                {
                    var n = -m;
                    var x = GeometryKernel.ArbitraryXAxis(n);
                    var y = n.CrossProduct(x);
                    var g = cap.Aggregate(XYZ.Zero, (s, p) => s + p) / cap.Count;
                    cap = cap.OrderBy(p => Math.Atan2((p - g).DotProduct(y), (p - g).DotProduct(x))).ToList();
                    if (GeometryKernel.NewellNormal(cap).GetLength() > 1.0e-14) facets.Add(new Facet(cap, n));
                }
            }
            if (facets.Count < 4) return null;
            var cell = new Cell(facets);
            return cell.Volume > 1.0e-12 ? cell : null;
        }

        public Cell Transformed(Transform transform) =>
            new Cell(Facets.Select(f =>
            {
                var pts = f.Points.Select(transform.OfPoint).ToList();
                if (transform.HasReflection) pts.Reverse();
                return new Facet(pts, GeometryKernel.NewellNormal(pts).Normalize());
            }).ToList());

        private static List<XYZ> Distinct(List<XYZ> points, bool cyclicNeighboursOnly)
        {
            var result = new List<XYZ>();
            foreach (var p in points)
            {
                if (cyclicNeighboursOnly ? result.Count > 0 && result[result.Count - 1].DistanceTo(p) <= Eps : result.Any(q => q.DistanceTo(p) <= Eps))
                    continue;
                result.Add(p);
            }
            if (cyclicNeighboursOnly && result.Count > 1 && result[0].DistanceTo(result[result.Count - 1]) <= Eps) result.RemoveAt(result.Count - 1);
            return result;
        }
    }

    /// <summary>An exact extrusion: planar profile loops (outer ones counterclockwise about PlaneNormal, holes clockwise) moved along Direction by Distance.</summary>
    internal sealed class Extrusion
    {
        private List<Cell> _cells;

        private Extrusion() { }

        public List<List<Curve>> Loops { get; private set; }
        public List<int> Depths { get; private set; }
        public XYZ PlaneNormal { get; private set; }
        public XYZ Direction { get; private set; }
        public double Distance { get; private set; }
        public XYZ CapX { get; private set; }
        public XYZ Vector => Direction * Distance;

        public static Extrusion Create(IList<List<Curve>> loops, XYZ direction, double distance, XYZ capX)
        {
            if (loops.Count == 0) throw new ArgumentsInconsistentException("There are no profile loops.");
            if (distance <= 0) throw new ArgumentsInconsistentException("The extrusion distance must be positive.");
            var dir = direction.Normalize();
            if (dir.IsZeroLength()) throw new ArgumentsInconsistentException("The extrusion direction is a zero-length vector.");
            foreach (var loop in loops)
            {
                if (loop.Count == 0 || loop[loop.Count - 1].GetEndPoint(1).DistanceTo(loop[0].GetEndPoint(0)) > CurveLoop.VertexTolerance)
                    throw new ArgumentsInconsistentException("A profile loop is not closed.");
            }
            var n = GeometryKernel.LoopPlaneNormal(loops[0]) ?? throw new ArgumentsInconsistentException("A profile loop is not planar.");
            if (n.DotProduct(dir) < 0) n = -n;
            if (n.DotProduct(dir) < 1.0e-9) throw new ArgumentsInconsistentException("The extrusion direction lies in the plane of the profile.");
            var origin = loops[0][0].GetEndPoint(0);
            foreach (var loop in loops)
                foreach (var curve in loop)
                    if (curve.Tessellate().Any(p => Math.Abs((p - origin).DotProduct(n)) > 1.0e-6))
                        throw new ArgumentsInconsistentException("The profile loops are not coplanar.");
            var x = capX == null ? GeometryKernel.ArbitraryXAxis(n) : (capX - n * capX.DotProduct(n)).Normalize();
            var oblique = n.DotProduct(dir) < 1 - 1.0e-9;
            var work = loops.Select(l => oblique ? l.SelectMany(Chords).ToList() : l.ToList()).ToList();
            // Nesting decides the winding: even depth is an outer loop, odd depth a hole.
            var polygons = work.Select(l => ToPlane(GeometryKernel.LoopPoints(l), origin, x, n.CrossProduct(x))).ToList();
            var depths = new List<int>();
            for (var i = 0; i < work.Count; i++)
            {
                var probe = Probe(work[i], origin, x, n.CrossProduct(x));
                depths.Add(Enumerable.Range(0, work.Count).Count(j => j != i && GeometryKernel.InsidePolygon(probe, polygons[j])));
            }
            for (var i = 0; i < work.Count; i++)
            {
                var ccw = GeometryKernel.SignedArea(work[i], n) > 0;
                if (ccw != (depths[i] % 2 == 0)) work[i] = GeometryKernel.ReversedLoop(work[i]);
            }
            return new Extrusion { Loops = work, Depths = depths, PlaneNormal = n, Direction = dir, Distance = distance, CapX = x };
        }

        private static IEnumerable<Curve> Chords(Curve curve)
        {
            if (curve is Line) return new[] { curve };
            var pts = curve.Tessellate();
            return Enumerable.Range(0, pts.Count - 1).Select(i => (Curve)Line.Between(pts[i], pts[i + 1]));
        }

        private static List<UV> ToPlane(IEnumerable<XYZ> pts, XYZ origin, XYZ x, XYZ y) =>
            pts.Select(p => new UV((p - origin).DotProduct(x), (p - origin).DotProduct(y))).ToList();

        /// <summary>A point just inside the loop's boundary run, away from its vertices, to test the nesting with.</summary>
        private static UV Probe(List<Curve> loop, XYZ origin, XYZ x, XYZ y)
        {
            var p = loop[0].Evaluate(0.5, true);
            return new UV((p - origin).DotProduct(x), (p - origin).DotProduct(y));
        }

        public Extrusion Transformed(Transform transform)
        {
            var d = transform.OfVector(Vector);
            return Create(Loops.Select(l => l.Select(c => c.CreateTransformed(transform)).ToList()).ToList(), d, d.GetLength(), transform.OfVector(CapX));
        }

        /// <summary>The same section moved by start along the direction, extruded by distance.</summary>
        public Extrusion Slice(double start, double distance)
        {
            var move = Transform.CreateTranslation(Direction * start);
            return new Extrusion
            {
                Loops = Loops.Select(l => l.Select(c => c.CreateTransformed(move)).ToList()).ToList(),
                Depths = Depths, PlaneNormal = PlaneNormal, Direction = Direction, Distance = distance, CapX = CapX,
            };
        }

        public double Volume => Loops.Sum(l => GeometryKernel.SignedArea(l, PlaneNormal)) * Distance * Direction.DotProduct(PlaneNormal);

        public XYZ Centroid
        {
            get
            {
                var area = 0.0;
                var moment = XYZ.Zero;
                foreach (var loop in Loops)
                {
                    area += GeometryKernel.AreaAndMoment(loop, PlaneNormal, out var m);
                    moment += m;
                }
                return moment / area + Vector / 2;
            }
        }

        public List<Face> BuildFaces()
        {
            var faces = new List<Face>();
            var origin = Loops[0][0].GetEndPoint(0);
            var y = PlaneNormal.CrossProduct(CapX);
            var polygons = Loops.Select(l => ToPlane(GeometryKernel.LoopPoints(l), origin, CapX, y)).ToList();
            var up = Transform.CreateTranslation(Vector);
            for (var i = 0; i < Loops.Count; i++)
            {
                if (Depths[i] % 2 != 0) continue;
                var group = new List<List<Curve>> { Loops[i] };
                for (var j = 0; j < Loops.Count; j++)
                    if (Depths[j] == Depths[i] + 1 && GeometryKernel.InsidePolygon(Probe(Loops[j], origin, CapX, y), polygons[i]))
                        group.Add(Loops[j]);
                var start = Loops[i][0].GetEndPoint(0);
                faces.Add(new PlanarFace(group.Select(GeometryKernel.ReversedLoop).ToList(), start, CapX, (-PlaneNormal).CrossProduct(CapX)));
                faces.Add(new PlanarFace(group.Select(l => l.Select(c => c.CreateTransformed(up)).ToList()).ToList(), up.OfPoint(start), CapX, y));
            }
            foreach (var loop in Loops)
                foreach (var curve in loop)
                {
                    var a = curve.GetEndPoint(0);
                    var b = curve.GetEndPoint(1);
                    var sides = new List<Curve>
                    {
                        curve, Line.Between(b, up.OfPoint(b)), curve.CreateTransformed(up).CreateReversed(), Line.Between(up.OfPoint(a), a),
                    };
                    if (curve is Line line)
                    {
                        var normal = line.Direction.CrossProduct(Direction).Normalize();
                        faces.Add(new PlanarFace(new List<List<Curve>> { sides }, a, line.Direction, normal.CrossProduct(line.Direction)));
                    }
                    else
                        faces.Add(new CylindricalFace((Arc)curve, Direction, Distance, new List<List<Curve>> { sides }));
                }
            return faces;
        }

        public List<Cell> Cells
        {
            get
            {
                if (_cells != null) return _cells;
                var origin = Loops[0][0].GetEndPoint(0);
                var y = PlaneNormal.CrossProduct(CapX);
                var polygons = Loops.Select(l => ToPlane(GeometryKernel.LoopPoints(l), origin, CapX, y)).ToList();
                _cells = ConvexDecomposition.Pieces(polygons)
                    .Select(piece => Cell.Prism(piece.Select(p => origin + CapX * p.U + y * p.V).ToList(), Vector))
                    .ToList();
                return _cells;
            }
        }
    }

    /// <summary>Splits a planar region (even-odd over its loops) into convex pieces: vertical slabs between vertices, trapezoids within.</summary>
    internal static class ConvexDecomposition
    {
        public static List<List<UV>> Pieces(List<List<UV>> loops)
        {
            if (loops.Count == 1 && IsConvex(loops[0])) return new List<List<UV>> { loops[0] };
            var xs = new List<double>();
            foreach (var u in loops.SelectMany(l => l).Select(p => p.U).OrderBy(u => u))
                if (xs.Count == 0 || u - xs[xs.Count - 1] > 1.0e-9) xs.Add(u);
            var edges = loops.SelectMany(l => l.Select((p, i) => (a: p, b: l[(i + 1) % l.Count])))
                .Where(e => Math.Abs(e.a.U - e.b.U) > 1.0e-12).ToList();
            var pieces = new List<List<UV>>();
            for (var k = 0; k < xs.Count - 1; k++)
            {
                var x0 = xs[k];
                var x1 = xs[k + 1];
                var xm = (x0 + x1) / 2;
                var crossing = edges.Where(e => Math.Min(e.a.U, e.b.U) <= xm && Math.Max(e.a.U, e.b.U) >= xm)
                    .OrderBy(e => At(e, xm)).ToList();
                for (var i = 0; i + 1 < crossing.Count; i += 2)
                {
                    var lower = crossing[i];
                    var upper = crossing[i + 1];
                    var quad = new List<UV> { new UV(x0, At(lower, x0)), new UV(x1, At(lower, x1)), new UV(x1, At(upper, x1)), new UV(x0, At(upper, x0)) };
                    var piece = new List<UV>();
                    foreach (var p in quad)
                        if (piece.Count == 0 || piece[piece.Count - 1].DistanceTo(p) > 1.0e-12) piece.Add(p);
                    if (piece.Count > 1 && piece[0].DistanceTo(piece[piece.Count - 1]) <= 1.0e-12) piece.RemoveAt(piece.Count - 1);
                    if (piece.Count >= 3) pieces.Add(piece);
                }
            }
            return pieces;
        }

        private static double At((UV a, UV b) e, double x) => e.a.V + (e.b.V - e.a.V) * (x - e.a.U) / (e.b.U - e.a.U);

        private static bool IsConvex(List<UV> pts)
        {
            var sign = 0;
            for (var i = 0; i < pts.Count; i++)
            {
                var a = pts[i];
                var b = pts[(i + 1) % pts.Count];
                var c = pts[(i + 2) % pts.Count];
                var cross = (b - a).CrossProduct(c - b);
                if (Math.Abs(cross) < 1.0e-14) continue;
                var s = Math.Sign(cross);
                if (sign != 0 && s != sign) return false;
                sign = s;
            }
            return sign != 0;
        }
    }

    /// <summary>The boundary faces of a union of cells: per plane, the facets facing one way less those facing back (2D booleans by Clipper2).</summary>
    internal static class CellFaceBuilder
    {
        private const int Precision = 8;

        private sealed class PlaneGroup
        {
            public XYZ Normal;
            public double Offset;
            public readonly List<List<XYZ>> Positive = new List<List<XYZ>>();
            public readonly List<List<XYZ>> Negative = new List<List<XYZ>>();
        }

        public static List<Face> Build(List<Cell> cells)
        {
            var groups = new List<PlaneGroup>();
            foreach (var f in cells.SelectMany(c => c.Facets))
            {
                var group = groups.FirstOrDefault(g => Math.Abs(Math.Abs(g.Normal.DotProduct(f.Normal)) - 1) < 1.0e-9
                    && Math.Abs(f.Offset * Math.Sign(g.Normal.DotProduct(f.Normal)) - g.Offset) < 1.0e-7);
                if (group == null)
                {
                    group = new PlaneGroup { Normal = f.Normal, Offset = f.Offset };
                    groups.Add(group);
                }
                (group.Normal.DotProduct(f.Normal) > 0 ? group.Positive : group.Negative).Add(f.Points);
            }
            var faces = new List<Face>();
            foreach (var g in groups)
            {
                var x = GeometryKernel.ArbitraryXAxis(g.Normal);
                var y = g.Normal.CrossProduct(x);
                var origin = g.Normal * g.Offset;
                var vertices = g.Positive.Concat(g.Negative).SelectMany(p => p).ToList();
                var pos = ToPaths(g.Positive, origin, x, y);
                var neg = ToPaths(g.Negative, origin, x, y);
                AddFaces(faces, Difference(pos, neg), origin, x, y, vertices, false);
                AddFaces(faces, Difference(neg, pos), origin, x, y, vertices, true);
            }
            return faces;
        }

        private static PathsD ToPaths(List<List<XYZ>> polygons, XYZ origin, XYZ x, XYZ y)
        {
            var paths = new PathsD();
            foreach (var polygon in polygons)
            {
                var path = new PathD();
                foreach (var p in polygon) path.Add(new PointD((p - origin).DotProduct(x), (p - origin).DotProduct(y)));
                paths.Add(path);
            }
            return paths;
        }

        private static PolyTreeD Difference(PathsD subject, PathsD clip)
        {
            var clipper = new ClipperD(Precision) { PreserveCollinear = false };
            clipper.AddSubject(subject);
            clipper.AddClip(clip);
            var tree = new PolyTreeD();
            clipper.Execute(ClipType.Difference, FillRule.NonZero, tree);
            return tree;
        }

        private static void AddFaces(List<Face> faces, PolyPathD node, XYZ origin, XYZ x, XYZ y, List<XYZ> vertices, bool flipped)
        {
            for (var i = 0; i < node.Count; i++)
            {
                var outer = node[i];
                var loops = new List<List<Curve>>();
                var outerLoop = ToLoop(outer.Polygon, true, flipped, origin, x, y, vertices);
                if (outerLoop != null)
                {
                    loops.Add(outerLoop);
                    for (var j = 0; j < outer.Count; j++)
                    {
                        var hole = ToLoop(outer[j].Polygon, false, flipped, origin, x, y, vertices);
                        if (hole != null) loops.Add(hole);
                    }
                    var n = flipped ? -x.CrossProduct(y) : x.CrossProduct(y);
                    var face = new PlanarFace(loops, outerLoop[0].GetEndPoint(0), x, n.CrossProduct(x));
                    if (face.Area > 1.0e-10) faces.Add(face);
                }
                for (var j = 0; j < outer.Count; j++) AddFaces(faces, outer[j], origin, x, y, vertices, flipped);
            }
        }

        private static List<Curve> ToLoop(PathD path, bool isOuter, bool flipped, XYZ origin, XYZ x, XYZ y, List<XYZ> vertices)
        {
            var pts = new List<XYZ>();
            foreach (var p in path)
            {
                var q = origin + x * p.x + y * p.y;
                // Points that stand for original vertices take their exact coordinates back from the rounding of the 2D booleans.
                var exact = vertices.FirstOrDefault(v => v.DistanceTo(q) < 1.0e-6);
                q = exact ?? q;
                if (pts.Count == 0 || pts[pts.Count - 1].DistanceTo(q) > 1.0e-9) pts.Add(q);
            }
            if (pts.Count > 1 && pts[0].DistanceTo(pts[pts.Count - 1]) <= 1.0e-9) pts.RemoveAt(pts.Count - 1);
            if (pts.Count < 3) return null;
            var ccwInPlane = GeometryKernel.NewellNormal(pts).DotProduct(x.CrossProduct(y)) > 0;
            // Outer loops run counterclockwise about the face's normal, holes clockwise.
            if (ccwInPlane != (isOuter != flipped)) pts.Reverse();
            return pts.Select((p, i) => (Curve)Line.Between(p, pts[(i + 1) % pts.Count])).ToList();
        }
    }
}
