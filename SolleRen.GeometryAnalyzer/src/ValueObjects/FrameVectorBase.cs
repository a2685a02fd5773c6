using Autodesk.Revit.DB;

namespace SolleRen.GeometryAnalyzer.ValueObjects
{
    /// <summary>
    /// The directions of a host seen from its exterior side: Normal points out of that side, BottomToTop up the
    /// face and LeftToRight across it, so LeftToRight × BottomToTop = Normal. A wall's normal is its orientation;
    /// any other host is seen from above.
    /// </summary>
    public class FrameVectorBase
    {
        public XYZ Normal { get; }
        public XYZ BottomToTop { get; }
        public XYZ LeftToRight { get; }

        public FrameVectorBase(Element hostObject)
        {
            if (hostObject is Wall wall)
            {
                Normal = wall.Orientation.Normalize();
                BottomToTop = XYZ.BasisZ;
                LeftToRight = BottomToTop.CrossProduct(Normal).Normalize();
            }
            else
            {
                Normal = XYZ.BasisZ;
                BottomToTop = XYZ.BasisY;
                LeftToRight = XYZ.BasisX;
            }
        }
    }
}
