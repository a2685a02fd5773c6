// Stand-in for Revit's API: shared computations of the geometry classes (planes of loops, areas, point-in-region tests, extremes).
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    internal static class GeometryKernel
    {
        /// <summary>The largest distance (ft) between an arc and the chords that stand for it in polyhedral computations.</summary>
        internal const double ArcSagitta = 1.0e-4;

        private const double PlanarityTolerance = 1.0e-6;

        /// <summary>An X axis for a plane of normal n: the arbitrary-axis rule (world X for horizontal planes facing up).</summary>
        public static XYZ ArbitraryXAxis(XYZ n)
        {
            var axis = Math.Abs(n.X) < 1.0 / 64 && Math.Abs(n.Y) < 1.0 / 64 ? XYZ.BasisY.CrossProduct(n) : XYZ.BasisZ.CrossProduct(n);
            return axis.Normalize();
        }

        /// <summary>The number of chords for an arc: within ArcSagitta of it, at least one per 45 degrees, at most one per degree.</summary>
        public static int ArcSegmentCount(double radius, double sweep)
        {
            var step = radius <= ArcSagitta ? Math.PI / 4 : 2 * Math.Acos(1 - ArcSagitta / radius);
            step = Math.Min(Math.PI / 4, Math.Max(Math.PI / 180, step));
            return Math.Max(1, (int)Math.Ceiling(Math.Abs(sweep) / step - 1.0e-9));
        }

        /// <summary>The vertices of a loop: the start of each curve, arcs split into chords.</summary>
        public static List<XYZ> LoopPoints(IEnumerable<Curve> loop)
        {
            var points = new List<XYZ>();
            foreach (var curve in loop)
            {
                var pts = curve.Tessellate();
                for (var i = 0; i < pts.Count - 1; i++) points.Add(pts[i]);
            }
            return points;
        }

        /// <summary>Newell's vector of the closed polygon: along the normal that makes it counterclockwise, twice its area long.</summary>
        public static XYZ NewellNormal(IList<XYZ> pts)
        {
            double x = 0, y = 0, z = 0;
            for (var i = 0; i < pts.Count; i++)
            {
                var a = pts[i];
                var b = pts[(i + 1) % pts.Count];
                x += (a.Y - b.Y) * (a.Z + b.Z);
                y += (a.Z - b.Z) * (a.X + b.X);
                z += (a.X - b.X) * (a.Y + b.Y);
            }
            return new XYZ(x, y, z);
        }

        public static XYZ NewellNormal(IEnumerable<Curve> loop) => NewellNormal(LoopPoints(loop));

        /// <summary>The unit normal of the plane holding every curve (right-hand rule about the chain), or null when there is no single plane.</summary>
        public static XYZ LoopPlaneNormal(IList<Curve> curves)
        {
            if (curves.Count == 0) return null;
            var n = NewellNormal(curves);
            if (n.GetLength() < 1.0e-12)
            {
                var arc = curves.OfType<Arc>().FirstOrDefault();
                if (arc != null) n = arc.Normal;
                else
                {
                    var lines = curves.OfType<Line>().ToList();
                    n = lines.SelectMany(a => lines.Select(b => a.Direction.CrossProduct(b.Direction)))
                        .FirstOrDefault(v => v.GetLength() > 1.0e-9);
                    if (n == null) return null;
                }
            }
            n = n.Normalize();
            var origin = curves[0].GetEndPoint(0);
            foreach (var curve in curves)
            {
                if (curve.Tessellate().Any(p => Math.Abs((p - origin).DotProduct(n)) > PlanarityTolerance)) return null;
                if (curve is Arc a && a.Normal.CrossProduct(n).GetLength() > PlanarityTolerance) return null;
            }
            return n;
        }

        public static List<Curve> ReversedLoop(List<Curve> loop) => loop.Select(c => c.CreateReversed()).Reverse().ToList();

        /// <summary>The area of a planar loop about the unit normal n: positive when counterclockwise; arcs count exactly.</summary>
        public static double SignedArea(IList<Curve> loop, XYZ n) => AreaAndMoment(loop, n, out _);

        /// <summary>The signed area of a planar loop about n, and its first moment (area times centroid).</summary>
        public static double AreaAndMoment(IList<Curve> loop, XYZ n, out XYZ moment)
        {
            var area = 0.0;
            moment = XYZ.Zero;
            if (loop.Count == 0) return 0.0;
            var o = loop[0].GetEndPoint(0);
            var pts = loop.Select(c => c.GetEndPoint(0)).ToList();
            // The polygon of the curve ends, as a fan of triangles from o.
            for (var i = 1; i < pts.Count - 1; i++)
            {
                var a = n.DotProduct((pts[i] - o).CrossProduct(pts[i + 1] - o)) / 2;
                area += a;
                moment += (o + pts[i] + pts[i + 1]) * (a / 3);
            }
            // Each arc adds (or, turning the other way, removes) the circular segment between it and its chord.
            foreach (var arc in loop.OfType<Arc>())
            {
                var theta = arc.GetEndParameter(1) - arc.GetEndParameter(0);
                var seg = arc.Radius * arc.Radius / 2 * (theta - Math.Sin(theta));
                if (seg <= 0) continue;
                var sign = arc.Normal.DotProduct(n) > 0 ? 1.0 : -1.0;
                var mid = arc.Evaluate(0.5, true);
                var centroid = arc.Center + (mid - arc.Center).Normalize()
                    * (4 * arc.Radius * Math.Pow(Math.Sin(theta / 2), 3) / (3 * (theta - Math.Sin(theta))));
                area += sign * seg;
                moment += centroid * (sign * seg);
            }
            return area;
        }

        /// <summary>The even-odd (crossing number) test of a UV point against a closed polygon.</summary>
        public static bool InsidePolygon(UV p, IList<UV> pts)
        {
            var inside = false;
            for (int i = 0, j = pts.Count - 1; i < pts.Count; j = i++)
            {
                var a = pts[i];
                var b = pts[j];
                if ((a.V > p.V) != (b.V > p.V) && p.U < (b.U - a.U) * (p.V - a.V) / (b.V - a.V) + a.U)
                    inside = !inside;
            }
            return inside;
        }

        /// <summary>Whether a point of the arc's plane lies between the arc and its chord.</summary>
        public static bool InsideCircularSegment(XYZ p, Arc arc)
        {
            if (p.DistanceTo(arc.Center) >= arc.Radius) return false;
            var a = arc.GetEndPoint(0);
            var b = arc.GetEndPoint(1);
            var chordMid = (a + b) / 2;
            if (a.DistanceTo(b) < 1.0e-12) return true;
            var chord = (b - a).Normalize();
            var towardsArc = arc.Evaluate(0.5, true) - chordMid;
            towardsArc -= chord * towardsArc.DotProduct(chord);
            var offset = p - chordMid;
            return offset.DotProduct(towardsArc) > 0;
        }

        /// <summary>The points of the curve where it may reach its extremes along the given directions (its ends, and the turning points of an arc).</summary>
        public static IEnumerable<XYZ> ExtremeCandidates(Curve curve, params XYZ[] directions)
        {
            yield return curve.GetEndPoint(0);
            yield return curve.GetEndPoint(1);
            if (!(curve is Arc arc)) yield break;
            foreach (var d in directions)
            {
                var phi = Math.Atan2(arc.YDirection.DotProduct(d), arc.XDirection.DotProduct(d));
                foreach (var angle in new[] { phi, phi + Math.PI })
                {
                    var t = arc.NormalizeAngle(angle);
                    if (arc.IsInside(t)) yield return arc.PointAt(t);
                }
            }
        }

        /// <summary>The raw parameters where the curve meets the plane n.x = d.</summary>
        public static IEnumerable<double> PlaneCrossings(Curve curve, XYZ n, double d)
        {
            if (curve is Line line)
            {
                var dn = n.DotProduct(line.Direction);
                if (Math.Abs(dn) > 1.0e-12) yield return (d - n.DotProduct(line.PointAt(0))) / dn;
                yield break;
            }
            if (curve is Arc arc)
            {
                var p = arc.Radius * n.DotProduct(arc.XDirection);
                var q = arc.Radius * n.DotProduct(arc.YDirection);
                var r = d - n.DotProduct(arc.Center);
                var k = Math.Sqrt(p * p + q * q);
                if (k < 1.0e-12 || Math.Abs(r / k) > 1) yield break;
                var phi = Math.Atan2(q, p);
                var alpha = Math.Acos(r / k);
                yield return arc.NormalizeAngle(phi + alpha);
                yield return arc.NormalizeAngle(phi - alpha);
            }
        }

        public static BoundingBoxXYZ BoundingBoxOf(GeometryObject geometry)
        {
            switch (geometry)
            {
                case Solid solid: return solid.Volume > 0 ? solid.GetBoundingBox() : null;
                case Curve curve when curve.IsBound: return BoxOf(ExtremeCandidates(curve, XYZ.BasisX, XYZ.BasisY, XYZ.BasisZ));
                case GeometryInstance instance: return instance.GetInstanceGeometry().GetBoundingBox();
                case GeometryElement element: return element.GetBoundingBox();
                default: return null;
            }
        }

        public static BoundingBoxXYZ BoxOf(IEnumerable<XYZ> points)
        {
            var list = points.ToList();
            if (list.Count == 0) return null;
            return new BoundingBoxXYZ
            {
                Min = new XYZ(list.Min(p => p.X), list.Min(p => p.Y), list.Min(p => p.Z)),
                Max = new XYZ(list.Max(p => p.X), list.Max(p => p.Y), list.Max(p => p.Z)),
            };
        }
    }
}
