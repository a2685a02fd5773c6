using System.Linq;
using Autodesk.Revit.DB;

namespace SolleRen.Geometry
{
    public static partial class BoundingBoxUtils
    {
        /// <summary>
        /// The axis-aligned box around the points.
        /// </summary>
        public static Outline GetOutlineFromPoints(XYZ[] points)
        {
            var min = new XYZ(points.Min(x => x.X), points.Min(x => x.Y), points.Min(x => x.Z));
            var max = new XYZ(points.Max(x => x.X), points.Max(x => x.Y), points.Max(x => x.Z));
            return new Outline(min, max);
        }
    }

    /// <summary>
    /// Imported with using static by the column corbel tool.
    /// </summary>
    public static partial class BBoxUtils
    {
    }

    /// <summary>
    /// Imported with using static by the column corbel tool.
    /// </summary>
    public static partial class GeometryUtils
    {
    }
}
