using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using SolleRen.Utilities;

namespace SolleRen.Geometry
{
    /// <summary>
    /// Curves: made from points, lengthened, measured and compared.
    /// </summary>
    public static partial class CurveUtils
    {
        public static XYZ GetEndPoint(Curve curve, int index)
        {
            return curve.GetEndPoint(index);
        }

        /// <summary>
        /// The curve lengthened by startExtension before its start and by endExtension after its
        /// end; negative values shorten it. A line stays on its line, an arc on its circle. No curve
        /// (null) gives null: the column stirrups lengthen the curves of a second loop that a
        /// rectangle does not have, and drop the loop afterwards.
        /// </summary>
        public static Curve LenthenCurve(this Curve curve, double startExtension, double endExtension)
        {
            if (curve == null)
            {
                return null;
            }
            if (curve is Arc)
            {
                return LenthenCurveArc(curve, startExtension, endExtension);
            }
            var start = curve.GetEndPoint(0);
            var end = curve.GetEndPoint(1);
            var direction = (end - start).Normalize();
            return Line.CreateBound(start - direction * startExtension, end + direction * endExtension);
        }

        /// <summary>
        /// The arc lengthened along its circle by the given arc lengths before its start and after
        /// its end; negative values shorten it. Other curves are lengthened as LenthenCurve does.
        /// </summary>
        public static Curve LenthenCurveArc(this Curve curve, double startExtension, double endExtension)
        {
            if (!(curve is Arc arc))
            {
                return LenthenCurve(curve, startExtension, endExtension);
            }
            var startRotation = Transform.CreateRotationAtPoint(arc.Normal, -startExtension / arc.Radius, arc.Center);
            var endRotation = Transform.CreateRotationAtPoint(arc.Normal, endExtension / arc.Radius, arc.Center);
            var midRotation = Transform.CreateRotationAtPoint(arc.Normal, (endExtension - startExtension) / (2 * arc.Radius), arc.Center);
            return Arc.Create(startRotation.OfPoint(arc.GetEndPoint(0)), endRotation.OfPoint(arc.GetEndPoint(1)),
                midRotation.OfPoint(GetMiddlePointOfCurve(arc)));
        }

        public static bool IsLengthOfCurvesEqual(this Curve curve1, Curve curve2)
        {
            return curve1.Length.IsDoublesEqual(curve2.Length);
        }

        /// <summary>
        /// A line of the given length starting at point and running along direction.
        /// </summary>
        public static Curve GetCurveFromPointByDirection(this XYZ point, double length, XYZ direction)
        {
            return Line.CreateBound(point, point.OffsetPoint(length, direction));
        }

        /// <summary>
        /// A line of the given length along direction with point at its middle.
        /// </summary>
        public static Curve GetCurveFromMidPointByDirection(this XYZ point, double length, XYZ direction)
        {
            return Line.CreateBound(point.OffsetPoint(length / 2, direction.Negate()), point.OffsetPoint(length / 2, direction));
        }

        /// <summary>
        /// The distance between two parallel lines: from the start of the second to the first one
        /// taken as endless.
        /// </summary>
        public static double GetDistanceBetweenParallelLines(this Curve curve1, Curve curve2)
        {
            var point = curve2.GetEndPoint(0);
            return point.DistanceTo(ProjectionUtils.GetPointProjected(Line.CreateUnbound(curve1.GetEndPoint(0), curve1.GetEndPoint(1) - curve1.GetEndPoint(0)), point));
        }

        /// <summary>
        /// The unit vector across two parallel lines, from the first to the second.
        /// </summary>
        public static XYZ GetTranslateVectorBetweenParallelLines(Curve curve1, Curve curve2)
        {
            var point = curve2.GetEndPoint(0);
            return (point - ProjectionUtils.GetPointProjected(Line.CreateUnbound(curve1.GetEndPoint(0), curve1.GetEndPoint(1) - curve1.GetEndPoint(0)), point)).Normalize();
        }

        public static XYZ GetMiddlePointOfCurve(this Curve curve)
        {
            if (curve is Line)
            {
                return (curve.GetEndPoint(0) + curve.GetEndPoint(1)) / 2;
            }
            return curve.Evaluate(0.5, true);
        }

        /// <summary>
        /// An arc of the circle around the plane's origin, from startAngle to endAngle measured from
        /// the plane's X axis towards its Y axis.
        /// </summary>
        public static Arc NewArc(Plane plane, double radius, double startAngle, double endAngle)
        {
            return Arc.Create(plane, radius, startAngle, endAngle);
        }

        public static bool IsHorizontal(this Curve curve)
        {
            return curve.GetEndPoint(0).Z.IsDoublesEqual(curve.GetEndPoint(1).Z);
        }

        /// <summary>
        /// The loop offset by distance in its plane (the sign picks the side, as CurveLoop.CreateViaOffset
        /// does); when the offset cannot be made, the loop itself.
        /// </summary>
        public static CurveLoop GetCurveLoopOffset(this CurveLoop curveLoop, double distance, XYZ normal)
        {
            try
            {
                return CurveLoop.CreateViaOffset(curveLoop, distance, normal);
            }
            catch (Exception)
            {
                return curveLoop;
            }
        }

        public static CurveArray GetCurveArray(this IEnumerable<Curve> curves)
        {
            var curveArray = new CurveArray();
            foreach (var curve in curves)
            {
                curveArray.Append(curve);
            }
            return curveArray;
        }

        /// <summary>
        /// True when every curve ends where the next one starts and the last ends at the start of the first.
        /// </summary>
        public static bool IsClosedLoop(this IEnumerable<Curve> curves)
        {
            var list = curves.ToList();
            if (list.Count == 0) return false;
            for (var i = 0; i < list.Count; i++)
            {
                if (!list[i].GetEndPoint(1).IsTwoPointsEqual(list[(i + 1) % list.Count].GetEndPoint(0))) return false;
            }
            return true;
        }

        /// <summary>
        /// Same end points (in either order) and same length.
        /// </summary>
        public static bool IsCurvesEqualAnyDirection(this Curve curve1, Curve curve2)
        {
            return IsLengthOfCurvesEqual(curve1, curve2) && AreEqualInAnyDirection(curve1, curve2, DoubleUtilities.Tolerance);
        }

        /// <summary>
        /// True when the curve equals one of the curves, in either direction.
        /// </summary>
        public static bool IsCurvesEqualAnyDirection(this Curve curve, List<Curve> curves)
        {
            return curves.Exists(x => IsCurvesEqualAnyDirection(curve, x));
        }

        /// <summary>
        /// True when the curves have the same end points, in either order, to within tolerance.
        /// </summary>
        public static bool AreEqualInAnyDirection(this Curve curve1, Curve curve2, double tolerance)
        {
            var start1 = curve1.GetEndPoint(0);
            var end1 = curve1.GetEndPoint(1);
            var start2 = curve2.GetEndPoint(0);
            var end2 = curve2.GetEndPoint(1);
            return (start1.DistanceTo(start2) <= tolerance && end1.DistanceTo(end2) <= tolerance)
                || (start1.DistanceTo(end2) <= tolerance && end1.DistanceTo(start2) <= tolerance);
        }

        /// <summary>
        /// True when the second line goes on where the first ends, in the same direction, so that
        /// the two make one straight line.
        /// </summary>
        public static bool IsLinesConnected(this Line line1, Line line2)
        {
            return line1.GetEndPoint(1).IsTwoPointsEqual(line2.GetEndPoint(0)) && line1.Direction.IsVectorsEqual(line2.Direction);
        }

        public static bool IsPointOnCurve(this Curve curve, XYZ point)
        {
            return ProjectionUtils.GetPointProjected(curve, point).IsTwoPointsEqual(point);
        }

        /// <summary>
        /// The end point the two curves share; null when they share none.
        /// </summary>
        public static XYZ GetConnectionPoint(this Curve curve1, Curve curve2)
        {
            for (var i = 0; i < 2; i++)
            {
                for (var j = 0; j < 2; j++)
                {
                    if (curve1.GetEndPoint(i).IsTwoPointsEqual(curve2.GetEndPoint(j))) return curve1.GetEndPoint(i);
                }
            }
            return null;
        }

        public static bool AreConnected(this Curve curve1, Curve curve2)
        {
            return GetConnectionPoint(curve1, curve2) != null;
        }

        /// <summary>
        /// The points where the curve meets the face.
        /// </summary>
        public static List<XYZ> GetIntersections(this Curve curve, Face face)
        {
            var points = new List<XYZ>();
            if (face.Intersect(curve, out var results) == SetComparisonResult.Overlap && results != null)
            {
                foreach (IntersectionResult result in results)
                {
                    points.Add(result.XYZPoint);
                }
            }
            return points;
        }

        /// <summary>
        /// The first point where the two curves meet; null when they do not.
        /// </summary>
        public static XYZ GetIntersectPointFirst(this Curve curve1, Curve curve2)
        {
            return IntersectionUtils.GetCurvesIntersectionPoint(curve1, curve2);
        }
    }
}
