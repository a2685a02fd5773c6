using Autodesk.Revit.DB;

namespace SolleRen.Geometry
{
    public static partial class ProjectionUtils
    {
        /// <summary>
        /// The point of the curve nearest to point; a bound curve gives at most its end points.
        /// </summary>
        public static XYZ GetPointProjected(Curve curve, XYZ point)
        {
            if (curve is Line line)
            {
                var direction = line.Direction;
                var parameter = (point - line.Origin).DotProduct(direction);
                if (line.IsBound)
                {
                    parameter = System.Math.Max(0, System.Math.Min(line.Length, parameter));
                }
                return line.Origin + direction * parameter;
            }
            return curve.Project(point).XYZPoint;
        }

        /// <summary>
        /// The foot of the perpendicular from point to the plane.
        /// </summary>
        public static XYZ PointProjectionOnPlane(Plane plane, XYZ point)
        {
            var normal = plane.Normal.Normalize();
            return point - normal * (point - plane.Origin).DotProduct(normal);
        }
    }
}
