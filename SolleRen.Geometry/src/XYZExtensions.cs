using Autodesk.Revit.DB;

namespace SolleRen.Geometry
{
    /// <summary>
    /// Extension forms of the VectorUtils methods that are plain static there.
    /// </summary>
    public static partial class XYZExtensions
    {
        public static bool IsVectorsEqualAnySide(this XYZ vector1, XYZ vector2)
        {
            return VectorUtils.IsVectorsEqualAnySide(vector1, vector2);
        }
    }
}
