using Autodesk.Revit.DB;

namespace SolleRen.Geometry.DataClasses
{
    /// <summary>
    /// A face as its geometry gives it, with the transform that places it in the model.
    /// </summary>
    public class FaceWithTransform
    {
        public Face Face { get; }
        public Transform Transform { get; }

        public FaceWithTransform(Face face, Transform transform)
        {
            Face = face;
            Transform = transform;
        }

        public XYZ GetNotTransformedOrigin()
        {
            return Face.GetNotTransformedOrigin();
        }

        /// <summary>
        /// The face's origin placed in the model.
        /// </summary>
        public XYZ GetOrigin()
        {
            return Transform.OfPoint(GetNotTransformedOrigin());
        }
    }
}
