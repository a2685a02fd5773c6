/*
 * Bundles what is needed to create rebar on one host: the host element, the bar style and type,
 * start and end hooks with their orientations and rotations, and the curve geometry at one of
 * three nesting depths. Each public constructor takes one curve shape and stores it in the
 * matching property. The other two curve properties stay null, so consumers must check which one
 * is set. All public constructors delegate to the private one, which resolves the host and assigns
 * the shared settings.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.DB;
using SolleRen.ElementUtils;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementCreator.CommonTools
{
    public class RebarCreatorData
    {
        /// <summary>
        /// Get-only, so it is fixed at construction; when a Part is passed in, this holds the
        /// GetParentHostObject result instead of the Part.
        /// </summary>
        public Element Host { get; }
        public List<Curve> Curve { get; set; }
        public List<List<Curve>> Curves { get; set; }
        public List<List<List<Curve>>> CurvesList { get; set; }
        public Autodesk.Revit.DB.Structure.RebarStyle RebarStyle { get; set; }
        public Autodesk.Revit.DB.Structure.RebarBarType RebarBarType { get; set; }
        public Autodesk.Revit.DB.Structure.RebarHookType StartHook { get; set; }
        public Autodesk.Revit.DB.Structure.RebarHookType EndHook { get; set; }
        public double HookRotationAtStart { get; set; }
        public double HookRotationAtEnd { get; set; }
        /// <summary>
        /// These Left initializers are always overwritten, because every constructor path passes
        /// both orientations to the private constructor.
        /// </summary>
        public Autodesk.Revit.DB.Structure.RebarHookOrientation StartHookOrientation { get; set; } = RebarHookOrientation.Left;
        public Autodesk.Revit.DB.Structure.RebarHookOrientation EndHookOrientation { get; set; } = RebarHookOrientation.Left;

        /// <summary>
        /// Shared setup reached only through the public constructors; it sets no curve property,
        /// and both hook rotations default to 0 when omitted.
        /// </summary>
        private RebarCreatorData(Autodesk.Revit.DB.Element host,
                                RebarStyle rebarStyle,
                                RebarBarType rebarBarType,
                                RebarHookType startHook,
                                RebarHookType endHook,
                                RebarHookOrientation startHookOrientation,
                                RebarHookOrientation endHookOrientation,
                                double hookRotationAtStart = 0,
                                double hookRotationAtEnd = 0)
        {
            // A Part is swapped for the element returned by GetParentHostObject, so callers may
            // pass either a Part or its host; any other element is kept as is.
            Host = host is Part ? host.GetParentHostObject() : host;
            RebarStyle = rebarStyle;
            RebarBarType = rebarBarType;
            StartHook = startHook;
            EndHook = endHook;
            StartHookOrientation = startHookOrientation;
            EndHookOrientation = endHookOrientation;
            HookRotationAtStart = hookRotationAtStart;
            HookRotationAtEnd = hookRotationAtEnd;
        }

        /// <summary>
        /// Flat-list variant: only Curve is assigned, while Curves and CurvesList stay null.
        /// </summary>
        public RebarCreatorData(Element host,
                                List<Curve> curve,
                                RebarStyle rebarStyle,
                                RebarBarType rebarBarType,
                                RebarHookType startHook,
                                RebarHookType endHook,
                                RebarHookOrientation startHookOrientation,
                                RebarHookOrientation endHookOrientation,
                                double hookRotationAtStart = 0,
                                double hookRotationAtEnd = 0) : this(host, rebarStyle, rebarBarType, startHook, endHook, startHookOrientation, endHookOrientation, hookRotationAtStart, hookRotationAtEnd)
        {
            Curve = curve;
        }

        /// <summary>
        /// Two-level variant for the List&lt;List&lt;Curve&gt;&gt; shape that ListCombinator's
        /// methods return; only Curves is assigned, while Curve and CurvesList stay null.
        /// </summary>
        public RebarCreatorData(Element host,
                                List<List<Curve>> curves,
                                RebarStyle rebarStyle,
                                RebarBarType rebarBarType,
                                RebarHookType startHook,
                                RebarHookType endHook,
                                RebarHookOrientation startHookOrientation,
                                RebarHookOrientation endHookOrientation,
                                double hookRotationAtStart = 0,
                                double hookRotationAtEnd = 0) : this(host, rebarStyle, rebarBarType, startHook, endHook, startHookOrientation, endHookOrientation, hookRotationAtStart, hookRotationAtEnd)
        {
            Curves = curves;
        }

        /// <summary>
        /// Three-level variant: only CurvesList is assigned.
        /// ListCombinator.GetOpenCurvesToSingleList can flatten this shape into the two-level form
        /// used by Curves.
        /// </summary>
        public RebarCreatorData(Element host,
                                List<List<List<Curve>>> curvesList,
                                RebarStyle rebarStyle,
                                RebarBarType rebarBarType,
                                RebarHookType startHook,
                                RebarHookType endHook,
                                RebarHookOrientation startHookOrientation,
                                RebarHookOrientation endHookOrientation,
                                double hookRotationAtStart = 0,
                                double hookRotationAtEnd = 0) : this(host, rebarStyle, rebarBarType, startHook, endHook, startHookOrientation, endHookOrientation, hookRotationAtStart,
                                    hookRotationAtEnd)
        {
            CurvesList = curvesList;
        }

        
    }
}
