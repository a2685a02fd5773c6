using System;
using Autodesk.Revit.DB;
using SolleRen.Utilities;

namespace SolleRen.Geometry
{
    /// <summary>
    /// Directions: of curves and between points, and how two directions relate.
    /// </summary>
    public static partial class VectorUtils
    {
        /// <summary>
        /// Unit vector from the start of the curve to its end.
        /// </summary>
        public static XYZ GetVectorOfCurve(this Curve curve)
        {
            return GetVector(curve.GetEndPoint(0), curve.GetEndPoint(1));
        }

        /// <summary>
        /// Unit vector from one point to the other.
        /// </summary>
        public static XYZ GetVector(this XYZ fromPoint, XYZ toPoint)
        {
            return (toPoint - fromPoint).Normalize();
        }

        /// <summary>
        /// True when the vector points into the half-space of side, that is when the cosine of the
        /// angle between them is above tolerance (0: anything less than a right angle).
        /// </summary>
        public static bool IsVectorPointingToSide(this XYZ vector, XYZ side, double tolerance = 0)
        {
            return !vector.Normalize().DotProduct(side.Normalize()).IsLessOrEqual(tolerance);
        }

        public static bool IsVectorsEqual(this XYZ vector1, XYZ vector2)
        {
            return vector1.Normalize().IsTwoPointsEqual(vector2.Normalize());
        }

        /// <summary>
        /// Same direction or opposite directions. A plain static method, as callers import this class
        /// with using static; XYZExtensions gives the extension form.
        /// </summary>
        public static bool IsVectorsEqualAnySide(XYZ vector1, XYZ vector2)
        {
            return IsVectorsEqual(vector1, vector2) || IsVectorsEqual(vector1, vector2.Negate());
        }

        public static bool IsHorizontal(this XYZ vector)
        {
            return vector.Normalize().Z.IsZero();
        }

        public static bool IsVertical(this XYZ vector)
        {
            var direction = vector.Normalize();
            return direction.X.IsZero() && direction.Y.IsZero();
        }
    }
}
