using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace SolleRen.GeometryAnalyzer.Analyzers
{
    /// <summary>
    /// The curves of a closed profile, all of them and sorted by the side they lie on (see
    /// BaseProfileManager.GetProfileCurveModel).
    /// </summary>
    public class ProfileCurveModel
    {
        public List<Curve> AllCurves { get; } = new List<Curve>();
        public List<Curve> BottomCurves { get; } = new List<Curve>();
        public List<Curve> TopCurves { get; } = new List<Curve>();
        public List<Curve> LeftSideCurves { get; } = new List<Curve>();
        public List<Curve> RightSideCurves { get; } = new List<Curve>();
    }
}
