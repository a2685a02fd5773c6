using Autodesk.Revit.DB;

namespace SolleRen.Geometry.Extensions
{
    public static partial class LineExtensions
    {
        /// <summary>
        /// The line moved across its own direction so that it runs through point; a new line, the
        /// given one is left as it is.
        /// </summary>
        public static Line MoveTo(this Line line, XYZ point)
        {
            var origin = line.IsBound ? line.GetEndPoint(0) : line.Origin;
            var direction = line.Direction;
            var foot = origin + direction * (point - origin).DotProduct(direction);
            return line.CreateTransformed(Transform.CreateTranslation(point - foot)) as Line;
        }
    }
}
