using System;
using Autodesk.Revit.DB;

namespace SolleRen.Geometry
{
    public static partial class AngleUtils
    {
        /// <summary>
        /// The inner angle at the joint of two consecutive curves (the end of curve1 meets the start
        /// of curve2): π for curves running on in one line, π/2 for a square corner.
        /// </summary>
        public static double CurveAngle(Curve curve1, Curve curve2)
        {
            return curve1.GetVectorOfCurve().Negate().AngleTo(curve2.GetVectorOfCurve());
        }

        /// <summary>
        /// The angle between two vectors, 0 to π.
        /// </summary>
        public static double GetAngle(XYZ vector1, XYZ vector2)
        {
            return vector1.AngleTo(vector2);
        }

        /// <summary>
        /// The smallest angle (0 to π/2) between the vector and the axis line, taken as an angle
        /// around the Z axis: positive when the vector lies counterclockwise of the axis (or of the
        /// axis reversed), so that rotating the vector by minus this angle lays it on the axis line.
        /// </summary>
        public static double GetMinSlopeWithSign(XYZ vector, XYZ axis)
        {
            var reference = vector.DotProduct(axis) < 0 ? axis.Negate() : axis;
            var angle = reference.AngleTo(vector);
            return reference.CrossProduct(vector).Z < 0 ? -angle : angle;
        }
    }
}
