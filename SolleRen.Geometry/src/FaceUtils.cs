using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using SolleRen.Geometry.DataClasses;

namespace SolleRen.Geometry
{
    /// <summary>
    /// Faces of elements and solids, picked by the way they face, and what a face is made of.
    /// </summary>
    public static partial class FaceUtils
    {
        /// <summary>
        /// The largest face of the element whose normal is direction.
        /// </summary>
        public static Face GetBiggestFaceByDirection(Element element, XYZ direction)
        {
            return FindFacesByDirection(direction, Transform.Identity, GetFacesAll(element), true)
                .OrderByDescending(x => x.Area).FirstOrDefault();
        }

        /// <summary>
        /// The largest face of the element whose normal points to the side of direction.
        /// </summary>
        public static Face GetBiggestFaceByPointingToSide(Element element, XYZ direction)
        {
            return FindFacesByDirection(direction, Transform.Identity, GetFacesAll(element), false)
                .OrderByDescending(x => x.Area).FirstOrDefault();
        }

        /// <summary>
        /// The first face that faces direction once the transform is applied; null when none does.
        /// </summary>
        public static Face GetFace(this List<Face> faces, Transform transform, XYZ direction, bool exactDirection = true)
        {
            return FindFacesByDirection(direction, transform, faces, exactDirection).FirstOrDefault();
        }

        /// <summary>
        /// The faces whose normal, once the transform is applied, is direction (exactDirection) or
        /// merely points to its side.
        /// </summary>
        public static List<Face> FindFacesByDirection(XYZ direction, Transform transform, List<Face> faces, bool exactDirection)
        {
            return faces.Where(face =>
            {
                var normal = transform.OfVector(GetNormal(face));
                return exactDirection ? normal.IsVectorsEqual(direction) : normal.IsVectorPointingToSide(direction);
            }).ToList();
        }

        /// <summary>
        /// The point of the face at the middle of its UV box.
        /// </summary>
        public static XYZ GetFaceCenter(this Face face)
        {
            return face.Evaluate(GetCenterUV(face));
        }

        /// <summary>
        /// The outward normal; of a curved face, the one at the middle of its UV box.
        /// </summary>
        public static XYZ GetNormal(this Face face)
        {
            return face is PlanarFace planarFace ? planarFace.FaceNormal : face.ComputeNormal(GetCenterUV(face));
        }

        public static List<CurveLoop> GetLoops(this Face face)
        {
            return face.GetEdgesAsCurveLoops().ToList();
        }

        public static List<Curve> GetEdgesAsCurves(this Face face)
        {
            return face.GetEdgesAsCurveLoops().SelectMany(x => x).ToList();
        }

        /// <summary>
        /// The face's own origin, in the coordinates the face is given in.
        /// </summary>
        public static XYZ GetNotTransformedOrigin(this Face face)
        {
            return face is PlanarFace planarFace ? planarFace.Origin : face.Evaluate(face.GetBoundingBox().Min);
        }

        /// <summary>
        /// Every face of the element's solids, in model coordinates.
        /// </summary>
        public static List<Face> GetFacesAll(this Element element)
        {
            return SolidUtilities.GetSolids(element, false).SelectMany(x => x.Faces.Cast<Face>()).ToList();
        }

        /// <summary>
        /// Every face of the element's solids with the transform that places it in the model: with
        /// fromSymbolGeometry the faces of a family instance are its symbol's faces with the
        /// instance transform, otherwise they are already placed (identity).
        /// </summary>
        public static List<FaceWithTransform> GetFacesAndTransformAll(this Element element, bool fromSymbolGeometry)
        {
            var result = new List<FaceWithTransform>();
            var geometry = element.get_Geometry(new Options());
            if (geometry == null) return result;
            foreach (var geometryObject in geometry)
            {
                if (geometryObject is Solid solid)
                {
                    result.AddRange(solid.Faces.Cast<Face>().Select(x => new FaceWithTransform(x, Transform.Identity)));
                }
                else if (geometryObject is GeometryInstance instance)
                {
                    var instanceGeometry = fromSymbolGeometry ? instance.SymbolGeometry : instance.GetInstanceGeometry();
                    var transform = fromSymbolGeometry ? instance.Transform : Transform.Identity;
                    result.AddRange(instanceGeometry.OfType<Solid>().SelectMany(x => x.Faces.Cast<Face>())
                        .Select(x => new FaceWithTransform(x, transform)));
                }
            }
            return result;
        }

        private static UV GetCenterUV(Face face)
        {
            var box = face.GetBoundingBox();
            return new UV((box.Min.U + box.Max.U) / 2, (box.Min.V + box.Max.V) / 2);
        }
    }
}
