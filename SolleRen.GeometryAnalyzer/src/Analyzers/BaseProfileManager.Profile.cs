using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace SolleRen.GeometryAnalyzer.Analyzers
{
    public static partial class BaseProfileManager
    {
        /// <summary>
        /// The outer boundary of the face as its curves, wound clockwise about the face's normal:
        /// the face's edge loop (counterclockwise about the normal) reversed. The section collectors
        /// read flange and web sizes by edge index and tell L sections apart on a clockwise loop, as
        /// the column instance section is turned by GetClockwiseLoopByPlanView. The outer loop is
        /// the one that spans the most, as it holds every hole.
        /// </summary>
        public static CurveArray CalculateProfileFromFace(Face face)
        {
            var outerLoop = face.GetEdgesAsCurveLoops().OrderByDescending(GetLoopSpan).First();
            outerLoop.Flip();
            var profile = new CurveArray();
            foreach (var curve in outerLoop)
            {
                profile.Append(curve);
            }
            return profile;
        }

        /// <summary>
        /// The diagonal of the box around the loop's end and middle points.
        /// </summary>
        private static double GetLoopSpan(CurveLoop loop)
        {
            var points = new List<XYZ>();
            foreach (var curve in loop)
            {
                points.Add(curve.GetEndPoint(0));
                points.Add(curve.Evaluate(0.5, true));
            }
            var min = new XYZ(points.Min(x => x.X), points.Min(x => x.Y), points.Min(x => x.Z));
            var max = new XYZ(points.Max(x => x.X), points.Max(x => x.Y), points.Max(x => x.Z));
            return min.DistanceTo(max);
        }
    }
}
