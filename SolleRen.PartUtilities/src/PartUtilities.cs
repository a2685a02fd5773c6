using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace SolleRen.PartUtilities
{
    /// <summary>
    /// Sizes of a part read from its solid: the thickness is measured along the normal of the part's biggest planar
    /// face, the length across that face, square to the vertical.
    /// </summary>
    public static class PartUtilities
    {
        public static double GetPartThickness(Part part)
        {
            var normal = GetBiggestFaceNormal(part);
            return normal == null ? 0 : GetExtent(part, normal);
        }

        public static double GetPartLength(Part part)
        {
            var normal = GetBiggestFaceNormal(part);
            if (normal == null) return 0;
            var across = XYZ.BasisZ.CrossProduct(normal);
            return across.IsZeroLength() ? GetExtent(part, XYZ.BasisX) : GetExtent(part, across.Normalize());
        }

        private static XYZ GetBiggestFaceNormal(Part part)
        {
            var face = GetSolid(part)?.Faces.OfType<PlanarFace>().OrderBy(x => x.Area).LastOrDefault();
            return face?.FaceNormal;
        }

        /// <summary>
        /// The spread of the solid's edge end points along the direction.
        /// </summary>
        private static double GetExtent(Part part, XYZ direction)
        {
            var values = new List<double>();
            foreach (Edge edge in GetSolid(part).Edges)
            {
                var curve = edge.AsCurve();
                values.Add(curve.GetEndPoint(0).DotProduct(direction));
                values.Add(curve.GetEndPoint(1).DotProduct(direction));
            }
            return values.Count == 0 ? 0 : values.Max() - values.Min();
        }

        private static Solid GetSolid(Part part)
        {
            var geometry = part?.get_Geometry(new Options());
            if (geometry == null) return null;
            return geometry.OfType<Solid>().Where(x => x.Volume > 0).OrderBy(x => x.Volume).LastOrDefault();
        }
    }
}
