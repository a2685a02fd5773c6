using Autodesk.Revit.DB;

namespace SolleRen.Geometry
{
    /// <summary>
    /// Where two curves meet, as Revit's Curve.Intersect finds it.
    /// </summary>
    public static partial class IntersectionUtils
    {
        /// <summary>
        /// The first point where the two curves meet, or defaultPoint when they do not.
        /// </summary>
        public static XYZ GetCurvesIntersectionPoint(this Curve curve1, Curve curve2, XYZ defaultPoint = null)
        {
            return curve1.Intersect(curve2, out var results) == SetComparisonResult.Overlap ? results.get_Item(0).XYZPoint : defaultPoint;
        }

        /// <summary>
        /// True when the curves cross, touch or overlap. With excludeEndPoints a meeting at an end
        /// point of either curve does not count.
        /// </summary>
        public static bool IsCurvesIntersectingInAnyWay(Curve curve1, Curve curve2, bool excludeEndPoints)
        {
            var comparison = curve1.Intersect(curve2, out var results);
            if (comparison != SetComparisonResult.Overlap) return comparison != SetComparisonResult.Disjoint;
            foreach (IntersectionResult result in results)
            {
                if (!excludeEndPoints || !(IsEndPoint(curve1, result.XYZPoint) || IsEndPoint(curve2, result.XYZPoint))) return true;
            }
            return false;
        }

        private static bool IsEndPoint(Curve curve, XYZ point)
        {
            return curve.IsBound && (curve.GetEndPoint(0).IsTwoPointsEqual(point) || curve.GetEndPoint(1).IsTwoPointsEqual(point));
        }
    }
}
