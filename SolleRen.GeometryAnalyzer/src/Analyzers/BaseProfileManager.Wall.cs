using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace SolleRen.GeometryAnalyzer.Analyzers
{
    public static partial class BaseProfileManager
    {
        /// <summary>
        /// The holes of the face: every edge loop but the outer one (the one that spans the most), each as its
        /// curves in the order and direction of the loop.
        /// </summary>
        public static List<List<Curve>> CalculateInnerLoopsFromFace(Face face)
        {
            var loops = face.GetEdgesAsCurveLoops().ToList();
            var outerLoop = loops.OrderByDescending(GetLoopSpan).FirstOrDefault();
            return loops.Where(x => x != outerLoop).Select(x => x.ToList()).ToList();
        }

        /// <summary>
        /// Sorts the curves of a closed profile by the side of the profile they lie on, judged by the direction of
        /// each curve's chord. In a counterclockwise profile (seen with leftToRight × bottomToTop toward you) the
        /// bottom runs along leftToRight, the right side along bottomToTop, the top and the left side against them;
        /// a clockwise profile swaps bottom with top and left with right. The curves are taken from the start of
        /// the bottom side on, so each side keeps the order of the profile.
        /// </summary>
        public static ProfileCurveModel GetProfileCurveModel(CurveArray curveArray, XYZ leftToRight, XYZ bottomToTop, bool clockwise)
        {
            var curves = new List<Curve>();
            foreach (Curve curve in curveArray)
            {
                curves.Add(curve);
            }

            var sides = curves.Select(x => GetSide(x, leftToRight, bottomToTop, clockwise)).ToList();
            int start = Enumerable.Range(0, curves.Count)
                .FirstOrDefault(i => sides[i] == ProfileSide.Bottom && sides[(i + curves.Count - 1) % curves.Count] != ProfileSide.Bottom);

            var model = new ProfileCurveModel();
            for (int j = 0; j < curves.Count; j++)
            {
                int i = (start + j) % curves.Count;
                model.AllCurves.Add(curves[i]);
                switch (sides[i])
                {
                    case ProfileSide.Bottom: model.BottomCurves.Add(curves[i]); break;
                    case ProfileSide.Top: model.TopCurves.Add(curves[i]); break;
                    case ProfileSide.Left: model.LeftSideCurves.Add(curves[i]); break;
                    default: model.RightSideCurves.Add(curves[i]); break;
                }
            }
            return model;
        }

        /// <summary>
        /// The inserts (doors, windows, openings, embedded walls) of a host object; none for other elements.
        /// </summary>
        public static List<ElementId> GetHostObjectInserts(this Element element, bool includeOpenings)
        {
            return (element as HostObject)?.FindInserts(includeOpenings, false, true, false).ToList() ?? new List<ElementId>();
        }

        private enum ProfileSide
        {
            Bottom,
            Right,
            Top,
            Left
        }

        private static ProfileSide GetSide(Curve curve, XYZ leftToRight, XYZ bottomToTop, bool clockwise)
        {
            var chord = curve.GetEndPoint(1) - curve.GetEndPoint(0);
            double along = chord.DotProduct(leftToRight);
            double up = chord.DotProduct(bottomToTop);
            if (clockwise)
            {
                along = -along;
                up = -up;
            }
            if (Math.Abs(along) >= Math.Abs(up))
            {
                return along > 0 ? ProfileSide.Bottom : ProfileSide.Top;
            }
            return up > 0 ? ProfileSide.Right : ProfileSide.Left;
        }
    }
}
