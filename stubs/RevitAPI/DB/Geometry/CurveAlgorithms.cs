// Stand-in for Revit's API: the computations behind Curve.Intersect, Curve.CreateOffset and CurveLoop.CreateViaOffset (lines and arcs).
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.Exceptions;

namespace Autodesk.Revit.DB
{
    internal static class CurveIntersector
    {
        private const double Tol = Curve.PointTolerance;

        /// <summary>The points where the curves meet (an end of one lying on the other included), in order along a.</summary>
        public static SetComparisonResult Intersect(Curve a, Curve b, out IntersectionResultArray results)
        {
            results = new IntersectionResultArray();
            if (Coincident(a, b))
            {
                var comparison = CompareCoincident(a, b, out var touching);
                if (comparison != SetComparisonResult.Overlap) return comparison;
                foreach (var p in touching) AddResult(results, a, b, p);
                return results.Size > 0 ? SetComparisonResult.Overlap : SetComparisonResult.Disjoint;
            }
            foreach (var p in Candidates(a, b).Concat(Ends(a)).Concat(Ends(b)).OrderBy(a.ClosestParameter))
            {
                if (a.Distance(p) > Tol || b.Distance(p) > Tol) continue;
                AddResult(results, a, b, p);
            }
            return results.Size > 0 ? SetComparisonResult.Overlap : SetComparisonResult.Disjoint;
        }

        private static IEnumerable<XYZ> Ends(Curve c) => c.IsBound ? new[] { c.GetEndPoint(0), c.GetEndPoint(1) } : new XYZ[0];

        private static void AddResult(IntersectionResultArray results, Curve a, Curve b, XYZ p)
        {
            for (var i = 0; i < results.Size; i++)
                if (results.get_Item(i).XYZPoint.DistanceTo(p) <= Tol) return;
            var pa = a.ClosestParameter(p);
            var pb = b.ClosestParameter(p);
            results.Append(new IntersectionResult { XYZPoint = a.PointAt(pa), Parameter = pa, UVPoint = new UV(pa, pb), Distance = 0.0 });
        }

        /// <summary>Whether the two curves lie on one line or one circle.</summary>
        private static bool Coincident(Curve a, Curve b)
        {
            if (a is Line la && b is Line lb)
                return la.Direction.CrossProduct(lb.Direction).GetLength() < 1.0e-9
                    && DistanceToUnbound(la, lb.PointAt(lb.StartParameter)) <= Tol;
            if (a is Arc aa && b is Arc ab)
                return aa.Center.DistanceTo(ab.Center) <= Tol && Math.Abs(aa.Radius - ab.Radius) <= Tol
                    && aa.Normal.CrossProduct(ab.Normal).GetLength() < 1.0e-9;
            return false;
        }

        private static double DistanceToUnbound(Curve c, XYZ p) => c.PointAt(c.ClosestParameterUnbound(p)).DistanceTo(p);

        private static SetComparisonResult CompareCoincident(Curve a, Curve b, out List<XYZ> touching)
        {
            touching = new List<XYZ>();
            if (!a.IsBound && !b.IsBound) return SetComparisonResult.Equal;
            if (!a.IsBound) return SetComparisonResult.Superset;
            if (!b.IsBound) return SetComparisonResult.Subset;
            var aInB = Samples(a).All(p => b.Distance(p) <= Tol);
            var bInA = Samples(b).All(p => a.Distance(p) <= Tol);
            if (aInB && bInA) return SetComparisonResult.Equal;
            if (aInB) return SetComparisonResult.Subset;
            if (bInA) return SetComparisonResult.Superset;
            foreach (var p in new[] { a.GetEndPoint(0), a.GetEndPoint(1) })
                if (b.Distance(p) <= Tol) touching.Add(p);
            foreach (var p in new[] { b.GetEndPoint(0), b.GetEndPoint(1) })
                if (a.Distance(p) <= Tol) touching.Add(p);
            return SetComparisonResult.Overlap;
        }

        private static IEnumerable<XYZ> Samples(Curve c)
        {
            for (var i = 0; i <= 4; i++) yield return c.Evaluate(i / 4.0, true);
        }

        /// <summary>The points where the unbound carriers of the two curves meet.</summary>
        private static IEnumerable<XYZ> Candidates(Curve a, Curve b)
        {
            if (a is Line la && b is Line lb) return LineLine(la, lb);
            if (a is Line l1 && b is Arc c1) return LineCircle(l1, c1);
            if (a is Arc c2 && b is Line l2) return LineCircle(l2, c2);
            if (a is Arc ca && b is Arc cb) return CircleCircle(ca, cb);
            return Enumerable.Empty<XYZ>();
        }

        private static IEnumerable<XYZ> LineLine(Line a, Line b)
        {
            var p = a.PointAt(0);
            var q = b.PointAt(0);
            var d1 = a.Direction;
            var d2 = b.Direction;
            var n = d1.CrossProduct(d2);
            var nn = n.DotProduct(n);
            if (nn < 1.0e-18) yield break;
            var w = q - p;
            var t = w.CrossProduct(d2).DotProduct(n) / nn;
            var s = w.CrossProduct(d1).DotProduct(n) / nn;
            var pa = a.PointAt(t);
            if (pa.DistanceTo(b.PointAt(s)) <= Tol) yield return pa;
        }

        private static IEnumerable<XYZ> LineCircle(Line line, Arc arc)
        {
            var n = arc.Normal;
            var o = line.PointAt(0);
            var d = line.Direction;
            var dn = d.DotProduct(n);
            if (Math.Abs(dn) > 1.0e-9)
            {
                yield return o + d * ((arc.Center - o).DotProduct(n) / dn);
                yield break;
            }
            if (Math.Abs((o - arc.Center).DotProduct(n)) > Tol) yield break;
            var foot = o + d * (arc.Center - o).DotProduct(d);
            var h = foot.DistanceTo(arc.Center);
            if (h > arc.Radius + Tol) yield break;
            var w = Math.Sqrt(Math.Max(0.0, arc.Radius * arc.Radius - h * h));
            yield return foot + d * w;
            if (w > Tol) yield return foot - d * w;
        }

        private static IEnumerable<XYZ> CircleCircle(Arc a, Arc b)
        {
            var nb = b.Normal;
            if (a.Normal.CrossProduct(nb).GetLength() > 1.0e-9)
            {
                // Where circle a crosses the plane of b: P cos + Q sin = -R.
                var p = a.Radius * nb.DotProduct(a.XDirection);
                var q = a.Radius * nb.DotProduct(a.YDirection);
                var r = nb.DotProduct(a.Center - b.Center);
                var k = Math.Sqrt(p * p + q * q);
                if (k < 1.0e-12 || Math.Abs(r / k) > 1 + 1.0e-12) yield break;
                var phi = Math.Atan2(q, p);
                var alpha = Math.Acos(Math.Max(-1, Math.Min(1, -r / k)));
                yield return a.PointAt(phi + alpha);
                yield return a.PointAt(phi - alpha);
                yield break;
            }
            if (Math.Abs(nb.DotProduct(a.Center - b.Center)) > Tol) yield break;
            var between = b.Center - a.Center;
            var dist = between.GetLength();
            if (dist < Tol || dist > a.Radius + b.Radius + Tol || dist < Math.Abs(a.Radius - b.Radius) - Tol) yield break;
            var u = between / dist;
            var along = (dist * dist + a.Radius * a.Radius - b.Radius * b.Radius) / (2 * dist);
            var h = Math.Sqrt(Math.Max(0.0, a.Radius * a.Radius - along * along));
            var mid = a.Center + u * along;
            var side = nb.CrossProduct(u);
            yield return mid + side * h;
            if (h > Tol) yield return mid - side * h;
        }
    }

    internal static class CurveOffsetter
    {
        public static Curve Offset(Curve curve, double distance, XYZ referenceVector)
        {
            var n = referenceVector.Normalize();
            if (curve is Line line)
            {
                var side = line.Direction.CrossProduct(n);
                if (side.GetLength() < 1.0e-9) throw new ArgumentsInconsistentException("The line is parallel to the reference vector.");
                return curve.CreateTransformed(Transform.CreateTranslation(side.Normalize() * distance));
            }
            if (curve is Arc arc)
            {
                if (arc.Normal.CrossProduct(n).GetLength() > 1.0e-9)
                    throw new ArgumentsInconsistentException("The arc does not lie in a plane normal to the reference vector.");
                var radius = arc.Radius + (arc.Normal.DotProduct(n) > 0 ? distance : -distance);
                if (radius <= Curve.PointTolerance) throw new ArgumentsInconsistentException("The offset arc would have no radius.");
                return new Arc(arc.Center, radius, arc.XDirection, arc.YDirection, arc.StartParameter, arc.EndParameter, arc.IsBound);
            }
            throw new ArgumentsInconsistentException("Only lines and arcs can be offset.");
        }

        /// <summary>Offsets each curve of a contiguous chain and joins neighbours at the meeting points of their offsets.</summary>
        public static List<Curve> OffsetChain(IList<Curve> curves, IList<double> distances, XYZ normal, bool closed)
        {
            var count = curves.Count;
            var offsets = new List<Curve>();
            for (var i = 0; i < count; i++) offsets.Add(Offset(curves[i], distances[i], normal));
            var starts = offsets.Select(c => c.GetEndPoint(0)).ToArray();
            var ends = offsets.Select(c => c.GetEndPoint(1)).ToArray();
            for (var i = 0; i < (closed ? count : count - 1); i++)
            {
                var j = (i + 1) % count;
                var joint = Joint(offsets[i], offsets[j], curves[i].GetEndPoint(1));
                ends[i] = joint;
                starts[j] = joint;
            }
            var result = new List<Curve>();
            for (var i = 0; i < count; i++) result.Add(Trim(curves[i], offsets[i], starts[i], ends[i]));
            return result;
        }

        private static XYZ Joint(Curve first, Curve second, XYZ corner)
        {
            var end = first.GetEndPoint(1);
            var start = second.GetEndPoint(0);
            if (end.DistanceTo(start) <= Curve.PointTolerance) return end;
            var a = first.Clone();
            var b = second.Clone();
            if (a is Line) a.MakeUnbound();
            if (b is Line) b.MakeUnbound();
            if (a is Arc) a = new Arc(((Arc)a).Center, ((Arc)a).Radius, ((Arc)a).XDirection, ((Arc)a).YDirection, 0, 2 * Math.PI, false);
            if (b is Arc) b = new Arc(((Arc)b).Center, ((Arc)b).Radius, ((Arc)b).XDirection, ((Arc)b).YDirection, 0, 2 * Math.PI, false);
            if (a.Intersect(b, out var results) != SetComparisonResult.Overlap)
                throw new ArgumentsInconsistentException("The offset curves do not meet.");
            var near = (end + start) / 2;
            XYZ best = null;
            for (var k = 0; k < results.Size; k++)
            {
                var p = results.get_Item(k).XYZPoint;
                if (best == null || p.DistanceTo(near) < best.DistanceTo(near)) best = p;
            }
            return best;
        }

        private static Curve Trim(Curve original, Curve offset, XYZ start, XYZ end)
        {
            if (offset is Line)
            {
                var line = Line.CreateBound(start, end);
                if (line.Direction.DotProduct(((Line)original).Direction) < 0)
                    throw new ArgumentsInconsistentException("The offset makes the loop intersect itself.");
                return line;
            }
            var arc = (Arc)offset;
            var x = (start - arc.Center).Normalize();
            var y = arc.Normal.CrossProduct(x);
            var sweep = (start - arc.Center).AngleOnPlaneTo(end - arc.Center, arc.Normal);
            var originalSweep = original.GetEndParameter(1) - original.GetEndParameter(0);
            if (sweep < 1.0e-9) sweep = originalSweep > Math.PI ? 2 * Math.PI : 0.0;
            if (Math.Abs(sweep - originalSweep) > Math.PI || arc.Radius * sweep < Curve.ShortCurveTolerance)
                throw new ArgumentsInconsistentException("The offset makes the loop intersect itself.");
            return new Arc(arc.Center, arc.Radius, x, y, 0.0, sweep, true);
        }
    }
}
