using Autodesk.Revit.DB;

namespace SolleRen.Geometry
{
    public static partial class LineUtils
    {
        public static Curve NewLineBound(this XYZ startPoint, XYZ endPoint)
        {
            return Line.CreateBound(startPoint, endPoint);
        }

        /// <summary>
        /// A bound line between the points, or an unbound line through startPoint towards endPoint.
        /// </summary>
        public static Curve NewLine(this XYZ startPoint, XYZ endPoint, bool bound = true)
        {
            return bound
                ? Line.CreateBound(startPoint, endPoint)
                : Line.CreateUnbound(startPoint, (endPoint - startPoint).Normalize());
        }

        /// <summary>
        /// Lines with the same end points, in either order.
        /// </summary>
        public static bool AreLinesEqual(Line line1, Line line2)
        {
            return CurveUtils.IsCurvesEqualAnyDirection(line1, line2);
        }
    }
}
