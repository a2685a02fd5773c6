using Autodesk.Revit.DB;

namespace SolleRen.Geometry
{
    public static partial class LocationUtils
    {
        /// <summary>
        /// The curve of an element placed by a line or arc (walls, beams, slanted columns); null otherwise.
        /// </summary>
        public static Curve GetLocationCurveCurve(this Element element)
        {
            return (element.Location as LocationCurve)?.Curve;
        }

        /// <summary>
        /// The point of an element placed by a point (columns, most families); null otherwise.
        /// </summary>
        public static XYZ GetLocationPointPoint(this Element element)
        {
            return (element.Location as LocationPoint)?.Point;
        }
    }
}
