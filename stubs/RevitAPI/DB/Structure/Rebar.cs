// Stand-in for Revit's API: shape-driven rebar. A bar keeps the curves it was made from (its first bar's centerline),
// its type, hooks, host, shape and plane normal, and its layout: the bars of a set are copies of the first one moved
// by the spacing along the normal (or against it), over the array length.
// Not modelled: hook geometry and bend radii (GetCenterlineCurves always returns the centerline as given, which is
// what suppressHooks and suppressBendRadius ask for), and the candidate constraints of a handle (none are offered).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Autodesk.Revit.DB.Structure
{
    public partial class Rebar : Element
    {
        /// <summary>Distance under which two points are one (Revit's vertex tolerance, feet).</summary>
        internal const double VertexTolerance = 0.0005;

        private RebarStyle _style;
        private ElementId _hostId;
        private ElementId _shapeId;
        private ElementId _startHookTypeId;
        private ElementId _endHookTypeId;
        private RebarHookOrientation _startHookOrientation;
        private RebarHookOrientation _endHookOrientation;
        private XYZ _normal;
        private List<Curve> _curves;
        private RebarLayoutRule _layoutRule = RebarLayoutRule.Single;
        private int _numberOfBarPositions = 1;
        private double _spacing;
        private double _maxSpacing;
        private double _arrayLength;
        private bool _barsOnNormalSide = true;
        private bool _includeFirstBar = true;
        private bool _includeLastBar = true;
        private HashSet<ElementId> _solidViewIds = new HashSet<ElementId>();

        private Rebar() { }

        public static Rebar CreateFromCurves(Document doc, RebarStyle style, RebarBarType barType, RebarHookType startHook,
            RebarHookType endHook, Element host, XYZ norm, IList<Curve> curves, RebarHookOrientation startHookOrient,
            RebarHookOrientation endHookOrient, bool useExistingShapeIfPossible, bool createNewShape) =>
            CreateFromCurves(doc, style, barType, startHook, endHook, host, norm, curves, startHookOrient, endHookOrient,
                0.0, 0.0, ElementId.InvalidElementId, ElementId.InvalidElementId, useExistingShapeIfPossible, createNewShape);

        /// <summary>
        /// Makes a single bar along the curves (a connected chain in a plane perpendicular to norm) in the host, with the
        /// shape of the same form if one exists and useExistingShapeIfPossible, else a new shape if createNewShape.
        /// </summary>
        public static Rebar CreateFromCurves(Document doc, RebarStyle style, RebarBarType barType, RebarHookType startHook,
            RebarHookType endHook, Element host, XYZ norm, IList<Curve> curves, RebarHookOrientation startHookOrient,
            RebarHookOrientation endHookOrient, double rotationAngleOfStartHook, double rotationAngleOfEndHook,
            ElementId endTreatmentTypeIdAtStart, ElementId endTreatmentTypeIdAtEnd, bool useExistingShapeIfPossible,
            bool createNewShape)
        {
            if (doc == null) throw new ArgumentNullException(nameof(doc));
            if (barType == null) throw new ArgumentNullException(nameof(barType));
            if (host == null) throw new ArgumentNullException(nameof(host));
            if (norm == null) throw new ArgumentNullException(nameof(norm));
            if (curves == null) throw new ArgumentNullException(nameof(curves));
            doc.EnsureModifiable();
            if (barType.Document != doc || host.Document != doc) throw new ArgumentException("The bar type and the host must be in the document.");
            if (!RebarHostData.IsValidHost(host)) throw new ArgumentException("The element is not a valid rebar host.", nameof(host));
            if (!useExistingShapeIfPossible && !createNewShape)
                throw new ArgumentException("Neither an existing nor a new shape may be used.", nameof(createNewShape));
            if (startHook != null && startHook.Document != doc || endHook != null && endHook.Document != doc)
                throw new ArgumentException("The hook types must be in the document.");
            CheckCurves(curves, norm);

            var normal = norm.Normalize();
            var signature = ShapeSignature(style, startHook, endHook, startHookOrient, endHookOrient, curves, normal);
            var shape = useExistingShapeIfPossible
                ? doc.Elements.OfType<RebarShape>().FirstOrDefault(s => s.Signature == signature)
                : null;
            if (shape == null)
            {
                if (!createNewShape) throw new ArgumentException("No rebar shape of this form is loaded.", nameof(useExistingShapeIfPossible));
                var number = doc.Elements.OfType<RebarShape>().Count() + 1;
                shape = doc.AddElement(new RebarShape("Rebar Shape " + number.ToString(CultureInfo.InvariantCulture), style, signature));
            }

            var rebar = new Rebar
            {
                _style = style,
                _hostId = host.Id,
                _shapeId = shape.Id,
                _startHookTypeId = startHook?.Id ?? ElementId.InvalidElementId,
                _endHookTypeId = endHook?.Id ?? ElementId.InvalidElementId,
                _startHookOrientation = startHookOrient,
                _endHookOrientation = endHookOrient,
                _normal = normal,
                _curves = curves.ToList(),
            };
            rebar.BuiltInCategoryOfElement = BuiltInCategory.OST_Rebar;
            rebar.SetTypeIdInternal(barType.Id);
            rebar.DefineParameter(BuiltInParameter.NUMBER_PARTITION_PARAM, StorageType.String, string.Empty);
            rebar.DefineParameter(BuiltInParameter.REBAR_ELEM_MARK, StorageType.String, string.Empty);
            rebar.DefineParameter(BuiltInParameter.ALL_MODEL_MARK, StorageType.String, string.Empty);
            rebar.DefineParameter(BuiltInParameter.REBAR_NUMBER, StorageType.String, string.Empty, true);
            rebar.DefineParameter(BuiltInParameter.REBAR_SHAPE, StorageType.ElementId, shape.Id, true);
            rebar.DefineParameter(BuiltInParameter.REBAR_ELEM_HOOK_START_TYPE, StorageType.ElementId, rebar._startHookTypeId, true);
            rebar.DefineParameter(BuiltInParameter.REBAR_ELEM_HOOK_END_TYPE, StorageType.ElementId, rebar._endHookTypeId, true);
            rebar.DefineParameter(BuiltInParameter.REBAR_BAR_DIAMETER, StorageType.Double, barType.BarModelDiameter, true);
            doc.AddElement(rebar);
            rebar.UpdateLayoutParameters();
            NumberingSchema.Renumber(doc);
            return rebar;
        }

        #region Properties of the bar

        public ElementId GetHostId() => _hostId;

        public ElementId GetShapeId() => _shapeId;

        public IList<ElementId> GetAllRebarShapeIds() => new List<ElementId> { _shapeId };

        /// <summary>The hook type at the start (end 0) or the end (end 1) of the bar; invalid when there is no hook.</summary>
        public ElementId GetHookTypeId(int end) => CheckEnd(end) == 0 ? _startHookTypeId : _endHookTypeId;

        public RebarHookOrientation GetHookOrientation(int end) => CheckEnd(end) == 0 ? _startHookOrientation : _endHookOrientation;

        /// <summary>Stand-in: the style the bar was made with.</summary>
        internal RebarStyle Style => _style;

        #endregion

        #region Layout

        public RebarLayoutRule LayoutRule => _layoutRule;

        /// <summary>The number of bar positions of the set (1 for a single bar).</summary>
        public int NumberOfBarPositions => _numberOfBarPositions;

        /// <summary>The number of bars: the positions without the first and last ones when those are left out.</summary>
        public int Quantity => Math.Max(0, _numberOfBarPositions - (_includeFirstBar ? 0 : 1) - (_includeLastBar ? 0 : 1));

        /// <summary>
        /// The spacing of the set: the maximum spacing asked for (MaximumSpacing), the spacing given (NumberWithSpacing),
        /// the resulting spacing (FixedNumber); 0 for a single bar.
        /// </summary>
        public double MaxSpacing => _layoutRule == RebarLayoutRule.Single ? 0.0 : _maxSpacing;

        public double ArrayLength => _arrayLength;

        /// <summary>The length of one bar (its centerline).</summary>
        public double BarLength => _curves.Sum(c => c.Length);

        public double TotalLength => BarLength * Quantity;

        /// <summary>Where bar position i lies relative to the first bar.</summary>
        public Transform GetBarPositionTransform(int barPositionIndex)
        {
            if (barPositionIndex < 0 || barPositionIndex >= _numberOfBarPositions)
                throw new ArgumentOutOfRangeException(nameof(barPositionIndex));
            return Transform.CreateTranslation(_normal * ((_barsOnNormalSide ? 1 : -1) * _spacing * barPositionIndex));
        }

        /// <summary>The centerline of the bar at the position (hooks and bend radii are not modelled: see the file's comment).</summary>
        public IList<Curve> GetCenterlineCurves(bool adjustForSelfIntersection, bool suppressHooks, bool suppressBendRadius,
            MultiplanarOption multiplanarOption, int barPositionIndex)
        {
            var transform = GetBarPositionTransform(barPositionIndex);
            return barPositionIndex == 0 ? _curves.ToList() : _curves.Select(c => c.CreateTransformed(transform)).ToList();
        }

        public RebarShapeDrivenAccessor GetShapeDrivenAccessor() => new RebarShapeDrivenAccessor(this);

        internal XYZ Normal => _normal;

        internal void SetLayout(RebarLayoutRule rule, int numberOfBarPositions, double spacing, double maxSpacing, double arrayLength,
            bool barsOnNormalSide, bool includeFirstBar, bool includeLastBar)
        {
            Document?.EnsureModifiable();
            _layoutRule = rule;
            _numberOfBarPositions = numberOfBarPositions;
            _spacing = spacing;
            _maxSpacing = maxSpacing;
            _arrayLength = arrayLength;
            _barsOnNormalSide = barsOnNormalSide;
            _includeFirstBar = includeFirstBar;
            _includeLastBar = includeLastBar;
            UpdateLayoutParameters();
            if (Document != null) NumberingSchema.Renumber(Document);
        }

        private void UpdateLayoutParameters()
        {
            SetParameterValueInternal(BuiltInParameter.REBAR_ELEM_LAYOUT_RULE, (int)_layoutRule);
            SetParameterValueInternal(BuiltInParameter.REBAR_ELEM_QUANTITY_OF_BARS, Quantity);
            SetParameterValueInternal(BuiltInParameter.REBAR_ELEM_BAR_SPACING, _spacing);
            SetParameterValueInternal(BuiltInParameter.REBAR_ELEM_LENGTH, BarLength);
            SetParameterValueInternal(BuiltInParameter.REBAR_ELEM_TOTAL_LENGTH, TotalLength);
        }

        #endregion

        #region Views and constraints

        public void SetUnobscuredInView(View view, bool unobscured)
        {
            if (view == null) throw new ArgumentNullException(nameof(view));
            Document?.EnsureModifiable();
        }

        public void SetSolidInView(View3D view, bool solid)
        {
            if (view == null) throw new ArgumentNullException(nameof(view));
            Document?.EnsureModifiable();
            if (solid) _solidViewIds.Add(view.Id);
            else _solidViewIds.Remove(view.Id);
        }

        public bool IsSolidInView(View3D view) => view != null && _solidViewIds.Contains(view.Id);

        public bool ConstraintsCanBeEdited() => true;

        public RebarConstraintsManager GetRebarConstraintsManager() => new RebarConstraintsManager(this);

        internal int SegmentCount => _curves.Count;

        #endregion

        internal override IEnumerable<ElementId> GetOwnerIds()
        {
            yield return _hostId;
            yield return GetTypeId();
            yield return _shapeId;
        }

        private static int CheckEnd(int end)
        {
            if (end != 0 && end != 1) throw new ArgumentOutOfRangeException(nameof(end), "The end is 0 (start) or 1 (end).");
            return end;
        }

        /// <summary>Throws unless the curves are a connected chain lying in a plane perpendicular to the normal.</summary>
        private static void CheckCurves(IList<Curve> curves, XYZ norm)
        {
            if (curves.Count == 0) throw new ArgumentException("There are no curves.", nameof(curves));
            if (curves.Any(c => c == null || !c.IsBound)) throw new ArgumentException("Every curve must be a bound curve.", nameof(curves));
            if (norm.IsZeroLength()) throw new ArgumentException("The normal is a zero vector.", nameof(norm));
            var normal = norm.Normalize();
            for (var i = 1; i < curves.Count; i++)
            {
                if (curves[i - 1].GetEndPoint(1).DistanceTo(curves[i].GetEndPoint(0)) > VertexTolerance)
                    throw new ArgumentException("The curves are not connected end to start.", nameof(curves));
            }
            var origin = curves[0].GetEndPoint(0);
            foreach (var curve in curves)
            {
                foreach (var point in curve.Tessellate())
                {
                    if (Math.Abs((point - origin).DotProduct(normal)) > VertexTolerance)
                        throw new ArgumentException("The curves do not lie in a plane perpendicular to the normal.", nameof(curves));
                }
            }
        }

        /// <summary>The form of a bar: style, hooks, and each segment's kind with the turn from the one before (degrees).</summary>
        private static string ShapeSignature(RebarStyle style, RebarHookType startHook, RebarHookType endHook,
            RebarHookOrientation startOrientation, RebarHookOrientation endOrientation, IList<Curve> curves, XYZ normal)
        {
            var parts = new List<string>
            {
                style.ToString(),
                (startHook?.Name ?? "-") + "/" + (startHook == null ? "" : startOrientation.ToString()),
                (endHook?.Name ?? "-") + "/" + (endHook == null ? "" : endOrientation.ToString()),
            };
            var closed = curves[curves.Count - 1].GetEndPoint(1).DistanceTo(curves[0].GetEndPoint(0)) <= VertexTolerance;
            parts.Add(closed ? "closed" : "open");
            for (var i = 0; i < curves.Count; i++)
            {
                var curve = curves[i];
                var kind = curve is Arc arc
                    ? "A" + Math.Round(arc.Length / arc.Radius * 180 / Math.PI).ToString(CultureInfo.InvariantCulture)
                    : "L";
                var turn = i == 0 ? "" : Math.Round(Turn(curves[i - 1], curve, normal)).ToString(CultureInfo.InvariantCulture);
                parts.Add(kind + turn);
            }
            return string.Join("|", parts);
        }

        private static double Turn(Curve previous, Curve next, XYZ normal)
        {
            var before = previous.ComputeDerivatives(1.0, true).BasisX.Normalize();
            var after = next.ComputeDerivatives(0.0, true).BasisX.Normalize();
            return Math.Atan2(before.CrossProduct(after).DotProduct(normal), before.DotProduct(after)) * 180 / Math.PI;
        }
    }

    /// <summary>Sets the layout of a shape-driven bar (the positions of the bars of its set).</summary>
    public partial class RebarShapeDrivenAccessor : APIObject
    {
        private readonly Rebar _rebar;

        internal RebarShapeDrivenAccessor(Rebar rebar) { _rebar = rebar; }

        public XYZ Normal => _rebar.Normal;

        /// <summary>numberOfBarPositions bars spread evenly over arrayLength.</summary>
        public void SetLayoutAsFixedNumber(int numberOfBarPositions, double arrayLength, bool barsOnNormalSide, bool includeFirstBar, bool includeLastBar)
        {
            if (numberOfBarPositions < 1) throw new ArgumentOutOfRangeException(nameof(numberOfBarPositions));
            if (arrayLength < 0) throw new ArgumentOutOfRangeException(nameof(arrayLength));
            var spacing = numberOfBarPositions > 1 ? arrayLength / (numberOfBarPositions - 1) : 0.0;
            _rebar.SetLayout(RebarLayoutRule.FixedNumber, numberOfBarPositions, spacing, spacing, numberOfBarPositions > 1 ? arrayLength : 0.0,
                barsOnNormalSide, includeFirstBar, includeLastBar);
        }

        /// <summary>As few bars as keep the spacing at most spacing, spread evenly over arrayLength.</summary>
        public void SetLayoutAsMaximumSpacing(double spacing, double arrayLength, bool barsOnNormalSide, bool includeFirstBar, bool includeLastBar)
        {
            if (spacing <= 0) throw new ArgumentOutOfRangeException(nameof(spacing));
            if (arrayLength < 0) throw new ArgumentOutOfRangeException(nameof(arrayLength));
            var spaces = (int)Math.Ceiling(arrayLength / spacing - 1.0e-9);
            var actual = spaces > 0 ? arrayLength / spaces : 0.0;
            _rebar.SetLayout(RebarLayoutRule.MaximumSpacing, spaces + 1, actual, spacing, arrayLength, barsOnNormalSide, includeFirstBar, includeLastBar);
        }

        /// <summary>numberOfBarPositions bars at the spacing.</summary>
        public void SetLayoutAsNumberWithSpacing(int numberOfBarPositions, double spacing, bool barsOnNormalSide, bool includeFirstBar, bool includeLastBar)
        {
            if (numberOfBarPositions < 1) throw new ArgumentOutOfRangeException(nameof(numberOfBarPositions));
            if (spacing <= 0) throw new ArgumentOutOfRangeException(nameof(spacing));
            _rebar.SetLayout(RebarLayoutRule.NumberWithSpacing, numberOfBarPositions, spacing, spacing, spacing * (numberOfBarPositions - 1),
                barsOnNormalSide, includeFirstBar, includeLastBar);
        }
    }

    /// <summary>The handles of a bar that can be constrained, and what they are constrained to.</summary>
    public partial class RebarConstraintsManager : APIObject
    {
        private readonly Rebar _rebar;

        internal RebarConstraintsManager(Rebar rebar) { _rebar = rebar; }

        /// <summary>The bar's plane, each of its segments (edges), and the extent of the set when it has several bars.</summary>
        public IList<RebarConstrainedHandle> GetAllHandles()
        {
            var handles = new List<RebarConstrainedHandle> { new RebarConstrainedHandle(RebarHandleType.RebarPlane) };
            for (var i = 0; i < _rebar.SegmentCount; i++) handles.Add(new RebarConstrainedHandle(RebarHandleType.Edge));
            if (_rebar.NumberOfBarPositions > 1) handles.Add(new RebarConstrainedHandle(RebarHandleType.OutOfPlaneExtent));
            return handles;
        }

        /// <summary>The stand-in offers no candidates (it does not compute the host faces a handle could snap to).</summary>
        public IList<RebarConstraint> GetConstraintCandidatesForHandle(RebarConstrainedHandle handle, ElementId hostId)
        {
            if (handle == null) throw new ArgumentNullException(nameof(handle));
            return new List<RebarConstraint>();
        }

        public void SetPreferredConstraint(RebarConstraint constraint)
        {
            if (constraint == null) throw new ArgumentNullException(nameof(constraint));
            _rebar.Document?.EnsureModifiable();
        }
    }

    public partial class RebarConstrainedHandle : APIObject
    {
        private readonly RebarHandleType _handleType;

        internal RebarConstrainedHandle(RebarHandleType handleType)
        {
            _handleType = handleType;
        }

        public RebarHandleType GetHandleType() => _handleType;

        public bool IsValid() => true;
    }

    public partial class RebarConstraint : APIObject
    {
        private readonly RebarConstraintType _constraintType;
        private readonly double _distanceToTargetHostFace;

        internal RebarConstraint(RebarConstraintType constraintType, double distanceToTargetHostFace)
        {
            _constraintType = constraintType;
            _distanceToTargetHostFace = distanceToTargetHostFace;
        }

        public RebarConstraintType GetConstraintType() => _constraintType;

        public double GetDistanceToTargetHostFace() => _distanceToTargetHostFace;

        public bool IsValid() => true;
    }
}
