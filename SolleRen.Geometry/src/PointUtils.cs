using System;
using Autodesk.Revit.DB;
using SolleRen.Utilities;

namespace SolleRen.Geometry
{
    /// <summary>
    /// Points: offsets, distances and comparisons.
    /// </summary>
    public static partial class PointUtils
    {
        /// <summary>
        /// The point moved by distance along direction (the direction need not be of unit length).
        /// </summary>
        public static XYZ OffsetPoint(this XYZ point, double distance, XYZ direction)
        {
            return point + direction.Normalize() * distance;
        }

        /// <summary>
        /// Distance between two points, or defaultValue when either point is missing.
        /// </summary>
        public static double GetDistance(this XYZ point1, XYZ point2, double defaultValue = 0)
        {
            if (point1 == null || point2 == null) return defaultValue;
            return point1.DistanceTo(point2);
        }

        /// <summary>
        /// Distance from point1 to point2, negative when point2 lies behind point1 against direction.
        /// </summary>
        public static double GetDistanceWithSign(XYZ point1, XYZ point2, XYZ direction)
        {
            var distance = point1.DistanceTo(point2);
            return (point2 - point1).DotProduct(direction) < 0 ? -distance : distance;
        }

        public static XYZ GetMiddlePoint(this XYZ point1, XYZ point2)
        {
            return (point1 + point2) / 2;
        }

        public static bool IsTwoPointsEqual(this XYZ point1, XYZ point2)
        {
            return point1.DistanceTo(point2).IsZero();
        }

        /// <summary>
        /// Distance between the two points seen in plan (Z ignored).
        /// </summary>
        public static double Get2DDistance(this XYZ point1, XYZ point2)
        {
            var dx = point2.X - point1.X;
            var dy = point2.Y - point1.Y;
            return Math.Sqrt(dx * dx + dy * dy);
        }
    }
}
