// Stand-in for the Clipper polygon library (Angus Johnson's Clipper, version 6 interface) that the
// geometry analyzer ships as SolleRen.GeometryAnalyzer.ClipperLib. Only the members the add-in calls;
// the clipping itself is done by the Clipper2 package (Clipper2Lib).
using System.Collections.Generic;
using Clipper2Lib;

namespace SolleRen.GeometryAnalyzer.ClipperLib
{
    public enum ClipType { ctIntersection, ctUnion, ctDifference, ctXor }

    public enum PolyType { ptSubject, ptClip }

    public enum PolyFillType { pftEvenOdd, pftNonZero, pftPositive, pftNegative }

    /// <summary>
    /// A polygon vertex in integer coordinates; coordinates given as doubles are truncated.
    /// </summary>
    public struct IntPoint
    {
        public long X;
        public long Y;

        public IntPoint(long x, long y)
        {
            X = x;
            Y = y;
        }

        public IntPoint(double x, double y)
        {
            X = (long)x;
            Y = (long)y;
        }
    }

    /// <summary>
    /// Boolean operations on closed polygons: subject and clip paths are added, then Execute fills
    /// the solution with the resulting polygons (outer ones with positive area), with collinear
    /// vertices removed.
    /// </summary>
    public class Clipper
    {
        private readonly Clipper64 _clipper = new Clipper64 { PreserveCollinear = false };

        public bool AddPath(List<IntPoint> pg, PolyType polyType, bool Closed)
        {
            if (pg.Count < (Closed ? 3 : 2)) return false;
            var path = new Path64(pg.Count);
            foreach (var point in pg)
            {
                path.Add(new Point64(point.X, point.Y));
            }
            if (polyType == PolyType.ptClip) _clipper.AddClip(path);
            else if (Closed) _clipper.AddSubject(path);
            else _clipper.AddOpenSubject(path);
            return true;
        }

        public bool Execute(ClipType clipType, List<List<IntPoint>> solution, PolyFillType FillType = PolyFillType.pftEvenOdd)
        {
            var result = new Paths64();
            var succeeded = _clipper.Execute(ToClipType(clipType), ToFillRule(FillType), result);
            solution.Clear();
            foreach (var path in result)
            {
                var polygon = new List<IntPoint>(path.Count);
                foreach (var point in path)
                {
                    polygon.Add(new IntPoint(point.X, point.Y));
                }
                solution.Add(polygon);
            }
            return succeeded;
        }

        private static Clipper2Lib.ClipType ToClipType(ClipType clipType)
        {
            switch (clipType)
            {
                case ClipType.ctIntersection: return Clipper2Lib.ClipType.Intersection;
                case ClipType.ctUnion: return Clipper2Lib.ClipType.Union;
                case ClipType.ctDifference: return Clipper2Lib.ClipType.Difference;
                default: return Clipper2Lib.ClipType.Xor;
            }
        }

        private static FillRule ToFillRule(PolyFillType fillType)
        {
            switch (fillType)
            {
                case PolyFillType.pftEvenOdd: return FillRule.EvenOdd;
                case PolyFillType.pftNonZero: return FillRule.NonZero;
                case PolyFillType.pftPositive: return FillRule.Positive;
                default: return FillRule.Negative;
            }
        }
    }
}
