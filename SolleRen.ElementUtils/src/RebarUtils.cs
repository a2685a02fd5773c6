using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;

namespace SolleRen.ElementUtils
{
    /// <summary>
    /// Which way a bar runs: Vertical when its longest centerline segment is steeper than 45°.
    /// </summary>
    public enum RebarOrientation
    {
        Vertical,
        Horizontal
    }

    public static partial class RebarUtils
    {
        /// <summary>
        /// The bars hosted by any of the elements, each once.
        /// </summary>
        public static List<Rebar> GetRebarsInElementHost(Document doc, List<Element> hosts)
        {
            return hosts.Select(RebarHostData.GetRebarHostData).Where(x => x != null)
                .SelectMany(x => x.GetRebarsInHost()).GroupBy(x => x.Id).Select(x => x.First()).ToList();
        }

        /// <summary>
        /// The bars of the document that carry the same rebar number as the given bar, the bar itself included.
        /// </summary>
        public static List<Element> GetRebarNumber(Document doc, Rebar rebar)
        {
            var number = rebar.get_Parameter(BuiltInParameter.REBAR_NUMBER)?.AsString();
            return new FilteredElementCollector(doc).OfClass(typeof(Rebar)).ToElements()
                .Where(x => x.get_Parameter(BuiltInParameter.REBAR_NUMBER)?.AsString() == number).ToList();
        }

        public static RebarOrientation GetRebarOrientation(this Rebar rebar)
        {
            var longest = rebar.GetCenterlineCurves(false, true, true, MultiplanarOption.IncludeOnlyPlanarCurves, 0)
                .OrderByDescending(x => x.Length).First();
            var direction = (longest.GetEndPoint(1) - longest.GetEndPoint(0)).Normalize();
            return Math.Abs(direction.Z) > Math.Sqrt(0.5) ? RebarOrientation.Vertical : RebarOrientation.Horizontal;
        }
    }
}
