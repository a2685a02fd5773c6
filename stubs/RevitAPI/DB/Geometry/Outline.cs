// Stand-in for Revit's API: Outline, an axis-aligned box given by its two extreme corners.
namespace Autodesk.Revit.DB
{
    public partial class Outline : APIObject
    {
        public Outline(XYZ minimumPoint, XYZ maximumPoint)
        {
            MinimumPoint = minimumPoint;
            MaximumPoint = maximumPoint;
        }

        public XYZ MinimumPoint { get; set; }
        public XYZ MaximumPoint { get; set; }

        public double GetDiagonalLength()
        {
            return MinimumPoint.DistanceTo(MaximumPoint);
        }
    }
}
