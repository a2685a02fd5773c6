// Stand-in for Revit's API: the enumerations of the geometry classes.
namespace Autodesk.Revit.DB
{
    public enum BooleanOperationsType
    {
        Union = 0,
        Difference = 1,
        Intersect = 2,
    }

    /// <summary>The result of comparing two curves (or a curve and a face) as sets of points.</summary>
    public enum SetComparisonResult
    {
        LeftEmpty = 2,
        RightEmpty = 4,
        BothEmpty = 6,
        Disjoint = 8,
        Overlap = 16,
        Subset = 32,
        Superset = 64,
        Equal = 96,
    }

    public enum SolidCurveIntersectionMode
    {
        CurveSegmentsInside = 0,
        CurveSegmentsOutside = 1,
    }

    public enum ViewDetailLevel
    {
        Undefined = 0,
        Coarse = 1,
        Medium = 2,
        Fine = 3,
    }
}
