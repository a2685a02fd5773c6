using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using SolleRen.Utilities;

namespace SolleRen.Geometry
{
    /// <summary>
    /// Where two curves meet. Two lines are solved exactly; a pair with an arc is found on a fine
    /// polyline of both curves and then settled on the curves themselves.
    /// </summary>
    public static partial class IntersectionUtils
    {
        private const int Segments = 64;

        /// <summary>
        /// The first point where the two curves meet, or defaultPoint when they do not.
        /// </summary>
        public static XYZ GetCurvesIntersectionPoint(this Curve curve1, Curve curve2, XYZ defaultPoint = null)
        {
            var points = GetIntersectionPoints(curve1, curve2);
            return points.Count > 0 ? points[0] : defaultPoint;
        }

        /// <summary>
        /// True when the curves cross, touch or overlap. With excludeEndPoints a meeting at an end
        /// point of either curve does not count.
        /// </summary>
        public static bool IsCurvesIntersectingInAnyWay(Curve curve1, Curve curve2, bool excludeEndPoints)
        {
            if (curve1 is Line line1 && curve2 is Line line2 && IsOverlapping(line1, line2)) return true;
            foreach (var point in GetIntersectionPoints(curve1, curve2))
            {
                if (!excludeEndPoints || !(IsEndPoint(curve1, point) || IsEndPoint(curve2, point))) return true;
            }
            return false;
        }

        private static List<XYZ> GetIntersectionPoints(Curve curve1, Curve curve2)
        {
            if (curve1 is Line line1 && curve2 is Line line2)
            {
                var point = GetLinesIntersectionPoint(line1, line2);
                return point == null ? new List<XYZ>() : new List<XYZ> { point };
            }

            var points = new List<XYZ>();
            var polyline1 = GetPolyline(curve1);
            var polyline2 = GetPolyline(curve2);
            var tolerance = Math.Max(GetChordTolerance(curve1), GetChordTolerance(curve2));
            for (var i = 0; i < polyline1.Count - 1; i++)
            {
                for (var j = 0; j < polyline2.Count - 1; j++)
                {
                    var closest = GetClosestPoints(polyline1[i], polyline1[i + 1], polyline2[j], polyline2[j + 1], true);
                    if (closest == null || closest.Item1.DistanceTo(closest.Item2) > tolerance) continue;
                    var point = Settle(curve1, curve2, (closest.Item1 + closest.Item2) / 2);
                    if (point != null && !points.Exists(x => x.IsTwoPointsEqual(point))) points.Add(point);
                }
            }
            return points;
        }

        private static XYZ GetLinesIntersectionPoint(Line line1, Line line2)
        {
            var closest = GetClosestPoints(line1.Origin, line1.Origin + line1.Direction, line2.Origin, line2.Origin + line2.Direction, false);
            if (closest == null || !closest.Item1.IsTwoPointsEqual(closest.Item2)) return null;
            var point = closest.Item1;
            if (line1.IsBound && !line1.IsPointOnCurve(point)) return null;
            if (line2.IsBound && !line2.IsPointOnCurve(point)) return null;
            return point;
        }

        private static bool IsOverlapping(Line line1, Line line2)
        {
            var carrier = Line.CreateUnbound(line1.Origin, line1.Direction);
            if (!line1.Direction.IsVectorsEqualAnySide(line2.Direction) || !carrier.IsPointOnCurve(line2.Origin)) return false;
            if (!line1.IsBound || !line2.IsBound) return true;
            return line1.IsPointOnCurve(line2.GetEndPoint(0)) || line1.IsPointOnCurve(line2.GetEndPoint(1))
                || line2.IsPointOnCurve(line1.GetEndPoint(0)) || line2.IsPointOnCurve(line1.GetEndPoint(1));
        }

        private static bool IsEndPoint(Curve curve, XYZ point)
        {
            return curve.IsBound && (curve.GetEndPoint(0).IsTwoPointsEqual(point) || curve.GetEndPoint(1).IsTwoPointsEqual(point));
        }

        /// <summary>
        /// The nearest points of two lines through a0-a1 and b0-b1 (of the two segments when
        /// segments is set); null for parallel lines.
        /// </summary>
        private static Tuple<XYZ, XYZ> GetClosestPoints(XYZ a0, XYZ a1, XYZ b0, XYZ b1, bool segments)
        {
            var u = a1 - a0;
            var v = b1 - b0;
            var w = a0 - b0;
            var a = u.DotProduct(u);
            var b = u.DotProduct(v);
            var c = v.DotProduct(v);
            var d = u.DotProduct(w);
            var e = v.DotProduct(w);
            var denominator = a * c - b * b;
            if (Math.Abs(denominator) < 1e-12 * a * c) return null;
            var s = (b * e - c * d) / denominator;
            var t = (a * e - b * d) / denominator;
            if (segments)
            {
                s = Math.Max(0, Math.Min(1, s));
                t = Math.Max(0, Math.Min(1, (b * s + e) / c));
                s = Math.Max(0, Math.Min(1, (b * t - d) / a));
            }
            return Tuple.Create(a0 + u * s, b0 + v * t);
        }

        private static List<XYZ> GetPolyline(Curve curve)
        {
            var points = new List<XYZ>();
            if (curve is Line)
            {
                points.Add(curve.GetEndPoint(0));
                points.Add(curve.GetEndPoint(1));
                return points;
            }
            for (var i = 0; i <= Segments; i++)
            {
                points.Add(curve.Evaluate((double)i / Segments, true));
            }
            return points;
        }

        /// <summary>
        /// How far a chord of the polyline can stray from the curve.
        /// </summary>
        private static double GetChordTolerance(Curve curve)
        {
            if (curve is Line) return DoubleUtilities.Tolerance;
            var chord = curve.Length / Segments;
            return chord * chord / 4 + DoubleUtilities.Tolerance;
        }

        /// <summary>
        /// Moves a point found near both curves onto both by projecting it on one and then the other;
        /// null when it does not settle on a common point.
        /// </summary>
        private static XYZ Settle(Curve curve1, Curve curve2, XYZ point)
        {
            for (var i = 0; i < 50; i++)
            {
                var onFirst = ProjectionUtils.GetPointProjected(curve1, point);
                var onSecond = ProjectionUtils.GetPointProjected(curve2, onFirst);
                point = (onFirst + onSecond) / 2;
                if (onFirst.DistanceTo(onSecond) < 1e-10) break;
            }
            return ProjectionUtils.GetPointProjected(curve1, point).IsTwoPointsEqual(point)
                && ProjectionUtils.GetPointProjected(curve2, point).IsTwoPointsEqual(point) ? point : null;
        }
    }
}
