/*
 * Builds the curve loops of additional stirrups for a Revit column or beam, either closed four-leg
 * O shapes or open three-leg U shapes, and lays copies of them out in zones along a layout
 * direction. GetPrimaryCurves derives the first leg from the bar-shape face, the layout faces,
 * cover and bar diameter. GetOShape or GetUShape grows that leg into one stirrup, and
 * GetMultipleStirrupCurves turns the layout type, the L1–L3 values and the steps into zones of
 * offset copies. GetMultipleStirrupCurvesBySolid trims them against the element solid, and the
 * public GetStirrupMultipleCurvesGrouped regroups the result. LayoutDirection, _faceNormal,
 * _solidFromFace and _layoutLength are written while the first leg is built and are read by every
 * later step, so that call must come first; the public entry point keeps this order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SolleRen.Geometry;
using SolleRen.Revit.ReinforcementTools.ReinforcementCreator.DataCollectors;
using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Revit.ReinforcementTools.ReinforcementCreator.CommonTools;
using SolleRen.Utilities;
using Autodesk.Revit.DB;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Additional;
using Autodesk.Revit.DB.Structure;
using SolleRen.Revit.ReinforcementTools.Services;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementCreator.AdditionalTools
{
    /// <summary>
    /// Holds one stirrup configuration and the element's geometry; the constructor only copies
    /// values, and all geometry work happens when GetStirrupMultipleCurvesGrouped is called.
    /// </summary>
    public class AdditionalStirrupCurvesCreator
    {
        /// <summary>
        /// Used to look up the location curve and the solids when neither data collector supplied
        /// them.
        /// </summary>
        private readonly Element _element;
        private readonly ColumnDataCollector _columnData;
        private readonly BeamDataCollector _beamData;
        /// <summary>
        /// Only the first face is read; its normal and edges fix the plane of the stirrup and the
        /// prism that clips it.
        /// </summary>
        private readonly List<Face> _barShapeFaces;
        /// <summary>
        /// The count of these faces (two, one, or any other) selects how the layout line is built
        /// in GetLayoutCurveAndDirection.
        /// </summary>
        private readonly List<Face> _layoutFaces;
        private readonly BarLayoutType _layoutType;
        private readonly BarShape _barShape;
        /// <summary>
        /// Concrete cover: added twice to the clipping prism's depth, and removed from leg ends
        /// wherever clipping or cutting shortened a leg.
        /// </summary>
        private readonly double _cover;
        /// <summary>
        /// Depth of the stirrup measured along the negated face normal; the side legs are this
        /// value minus one bar diameter.
        /// </summary>
        private readonly double _length;
        /// <summary>
        /// _l1 to _l3 change meaning with the layout type: zone fractions of the layout length for
        /// ThreeSteps, side fractions for the default layout, and switches or a bar count for
        /// OneBar.
        /// </summary>
        private readonly double _l1;
        private readonly double _l2;
        private readonly double _l3;
        /// <summary>
        /// Spacing between copies in the first, middle and last zones; a zero step yields a single
        /// stirrup in that zone.
        /// </summary>
        private readonly double _step1;
        private readonly double _step2;
        private readonly double _step3;
        /// <summary>
        /// Distances from the layout start and end to the first and last stirrup.
        /// </summary>
        private readonly double _startOffset;
        private readonly double _endOffset;
        /// <summary>
        /// Only read by the default layout when _l2 is 1 and the step does not divide the free
        /// length evenly.
        /// </summary>
        private readonly bool _centered;
        /// <summary>
        /// A Round section skips cutting by the element solid.
        /// </summary>
        private SectionShape _sectionType;
        /// <summary>
        /// Length along the layout line; replaced by the clipped layout line's length whenever the
        /// clip in GetPrimaryCurves finds segments.
        /// </summary>
        private double _layoutLength;
        /// <summary>
        /// Filled lazily with the element's largest solid when no collector provided one.
        /// </summary>
        private Solid _instanceSolid;
        private Curve _locCurve;
        /// <summary>
        /// Zero when no bar type was passed, which removes every diameter correction from the
        /// geometry.
        /// </summary>
        private readonly double _barDiam;
        /// <summary>
        /// Written by GetLayoutCurveAndDirection; every copy and zone offset moves along this
        /// vector or its negation.
        /// </summary>
        public XYZ LayoutDirection { get; set; }
        /// <summary>
        /// Normal of the bar-shape face at the shared sample point; the stirrup grows along its
        /// negation, into the element.
        /// </summary>
        private XYZ _faceNormal;
        /// <summary>
        /// When true, any stirrup with a leg shortened by the element solid is dropped instead of
        /// trimmed, because the break leaves it with fewer legs than it needs.
        /// </summary>
        private bool _deleteNotFit;
        /// <summary>
        /// Prism extruded from the bar-shape face; it clips the layout line and the first leg.
        /// </summary>
        private Solid _solidFromFace;

        /// <summary>
        /// Collectors are optional; if a column collector is given it wins over a beam collector. A
        /// layoutLength of zero makes a single layout face fall through to the longest-edge layout.
        /// </summary>
        public AdditionalStirrupCurvesCreator(Element element,
            AdditionalStirrupItemInConfig rebarConfig, RebarBarType rebarType, List<Face> barShapeFaces, List<Face> layoutFaces,
            ColumnDataCollector columnData = null, BeamDataCollector beamData = null, double layoutLength=0)
        {
            _element = element;
            _columnData = columnData;
            _beamData = beamData;
            _barShapeFaces = barShapeFaces;
            _layoutFaces = layoutFaces;
            _layoutType = rebarConfig.LayoutType;
            _barShape = rebarConfig.BarShape;
            _length = rebarConfig.Length;
            _l1 = rebarConfig.L1;
            _l2 = rebarConfig.L2;
            _l3 = rebarConfig.L3;
            _step1 = rebarConfig.StepL1;
            _step2 = rebarConfig.StepL2;
            _step3 = rebarConfig.StepL3;
            _startOffset = rebarConfig.StartOffset;
            _endOffset = rebarConfig.EndOffset;
            _centered = rebarConfig.Centered;
            _layoutLength = layoutLength;
            // Null-conditional fallback: a missing bar type gives a diameter of zero.
            _barDiam = rebarType?.BarModelDiameter ?? 0;
            _cover = rebarConfig.Cover;
            // With neither collector, the section type keeps its default value, and the solid and
            // location curve are fetched from the element later.
            if (columnData!=null)
                   {
                _sectionType = _columnData.SectionType;
                _instanceSolid = _columnData.InstanceSolid;
                   _locCurve = _columnData.GetLocationCurve();
                   }
            else if (beamData!=null)
            {
                _sectionType = _beamData.BeamType;
                _instanceSolid = _beamData.InstanceSolid;
                _locCurve = _beamData.GetLocationCurve();
            }
        }

        /// <summary>
        /// Returns the first straight leg and the layout line. The layout line comes from
        /// GetLayoutCurveAndDirection and is clipped to the face prism. The leg passes through the
        /// start of the layout line, perpendicular to both the face normal and LayoutDirection, and
        /// is clipped to the same prism, minus cover at each end.
        /// </summary>
        private (Curve primaryCurve, Curve layoutCurve) GetPrimaryCurves()
        {
            if (_locCurve == null)
                _locCurve = LocationUtils.GetLocationCurveCurve(_element);
           
            // One sample parameter is reused for every normal and face point this class computes.
            var uV = new UV(0.1, 0.1);
            var barShapeFace = _barShapeFaces.First();
            _faceNormal = barShapeFace.ComputeNormal(uV);
          
            var edges = barShapeFace.GetEdgesAsCurves();
            // Depth of the prism: the stirrup depth plus cover on both sides plus one diameter.
            // For example, depth 0.5, cover 0.1 and diameter 0.04 give 0.74.
            _solidFromFace = SolidUtilities.GetInflatedSolid(edges, _faceNormal.Negate(),  _length  + 2 * _cover + _barDiam);
            // The start point is the first vertex of the first edge, moved one bar diameter toward
            // the face centre so that it lies inside the face rather than on its corner.
            var startPtOnShapeFace = edges[0].GetEndPoint(0);
            var midPt = barShapeFace.GetFaceCenter();
            startPtOnShapeFace = startPtOnShapeFace.OffsetPoint(_barDiam, startPtOnShapeFace.GetVector(midPt));
            Curve layoutCurve, primaryCurve;
            try
            {
                layoutCurve = GetLayoutCurveAndDirection(uV, startPtOnShapeFace, barShapeFace, edges);
                // The prism may cut the line into several pieces. They are merged into one line
                // from the first piece's start to the last piece's end, and its length becomes the
                // layout length.
                SolidCurveIntersection solKomKur = _solidFromFace.IntersectWithCurve(layoutCurve, null);
                var newCurves = new List<Curve>();
                foreach (Curve item in solKomKur)
                {
                    newCurves.Add(item);
                }
                if (newCurves.Count != 0)
                {
                    layoutCurve = Line.CreateBound(newCurves.First().GetEndPoint(0), newCurves.Last().GetEndPoint(1));
                    _layoutLength = layoutCurve.Length;
                }
                // The leg direction is normal × layout direction, which is perpendicular to both.
                var point = layoutCurve.GetEndPoint(0);
                var direction = _faceNormal.CrossProduct(LayoutDirection);
                var distance = _length > _layoutLength ?_length: _layoutLength;
                primaryCurve = CurveUtils.GetCurveFromMidPointByDirection(point, 3*distance, direction);
                SolidCurveIntersection solKom = _solidFromFace.IntersectWithCurve(primaryCurve, null);
                var newCurves1 = new List<Curve>();
                foreach (Curve item in solKom)
                {
                    newCurves1.Add(item);
                }
                // If the prism does not intersect the line, the long unclipped line is kept and no
                // cover is removed.
                if (newCurves1.Any())
                {
                    primaryCurve = Line.CreateBound(newCurves1.First().GetEndPoint(0), newCurves1.Last().GetEndPoint(1));
                    // Negative amounts shorten the line, here by one cover at each end.
                    primaryCurve = primaryCurve.LenthenCurve(-_cover, -_cover);
                }
            }
            catch
            {
                // Any exception during construction is counted as a warning and reported as a null
                // pair, which callers check for.
                MessageGenerator.WarningCount++;
                return (null, null);
            }
            return (primaryCurve, layoutCurve);
        }

        /// <summary>
        /// Builds a closed four-leg loop in the order top, down-leg at the top's end, bottom, and
        /// closing leg. The loop is continuous: each leg ends where the next begins, and the
        /// closing leg returns to the start of the top leg.
        /// </summary>
        private List<Curve> GetOShape()
        {
            (Curve primaryCurve, Curve layoutCurve) = GetPrimaryCurves();
            if (primaryCurve == null)
            {
                // A list holding null rather than an empty list, so that GetMultipleStirrupCurves
                // detects the failure through Contains(null).
                return new List<Curve> { null };
            }
            // Pulling both ends in by half a diameter puts the corners on bar centrelines. The
            // side legs are depth minus one diameter, for example 0.5 − 0.04 = 0.46.
            primaryCurve = primaryCurve.LenthenCurve(-_barDiam/2, -_barDiam/2);
            Curve secondCurve = primaryCurve.GetEndPoint(1).GetCurveFromPointByDirection(_length - _barDiam,_faceNormal.Negate());
            // The bottom leg is the top leg shifted down by the side-leg length and reversed, so
            // it runs from below the top's end back to below its start.
            Curve fourthCurve = CurveShapeGenerator.OffsetCurveByDirection(primaryCurve, _faceNormal.Negate(), _length - _barDiam).CreateReversed();
            Curve thirdCurve = Line.CreateBound(fourthCurve.GetEndPoint(1), primaryCurve.GetEndPoint(0));

            // The top leg is extended at its start and the closing leg at its end by half a
            // diameter each, so the two ends overlap at the closing corner.
            primaryCurve = primaryCurve.LenthenCurve(_barDiam/2, 0);
            thirdCurve = thirdCurve.LenthenCurve(0, _barDiam/2);
            return new List<Curve> { primaryCurve, secondCurve, fourthCurve, thirdCurve };
        }
        
        /// <summary>
        /// Builds an open three-leg U: a leg rising to the start of the top leg, the top leg, and a
        /// leg descending from its end. The open side faces along the negated face normal.
        /// </summary>
        private List<Curve> GetUShape()
        {
            (Curve primaryCurve, Curve layoutCurve) = GetPrimaryCurves();
            if (primaryCurve == null)
            {
                return new List<Curve> { null };
            }
            primaryCurve = primaryCurve.LenthenCurve(-_barDiam / 2, -_barDiam / 2);
            Curve secondCurve = primaryCurve.GetEndPoint(1).GetCurveFromPointByDirection(_length - _barDiam, _faceNormal.Negate());
            Curve thirdCurve = primaryCurve.GetEndPoint(0).GetCurveFromPointByDirection(_length - _barDiam, _faceNormal.Negate()).CreateReversed();

            return new List<Curve> { thirdCurve, primaryCurve,  secondCurve};
        }
        /// <summary>
        /// Returns one entry per zone and shape, each a list of stirrups (each stirrup a list of
        /// curves), plus a direction flag per zone. First it fills parallel lists holding each
        /// zone's first offset, count, step and direction; then it offsets the base shape and
        /// repeats it by the step.
        /// </summary>
        private (List<List<List<Curve>>> stirrups, List<bool> areStirrupsForward) GetMultipleStirrupCurves()
        {
            var shapes = new List<List<Curve>>();
            // Shapes other than O and U leave the list empty, so the result contains no stirrups.
            switch (_barShape)
            {

                case BarShape.OShape:
                    shapes = new List<List<Curve>>() { GetOShape() };
                    break;
                case BarShape.UShape:
                    shapes = new List<List<Curve>>() { GetUShape() };
                    break;
               
            }
            // A failed shape yields empty results instead of partial geometry.
            if (shapes.Exists(x => x == null || x.Contains(null)))
                return (new List<List<List<Curve>>>(), new List<bool>());
            var offsetList = new List<double>();
            var countList = new List<int>();
            var stepList = new List<double>();
            var dirList = new List<bool>();
            var direction = LayoutDirection;
            // OneBar: if _l1 is 1, the stirrup starts at the start offset and steps forward.
            // Otherwise the base shape is first moved by the layout length, the end offset is
            // used, and copies step backward.
            if (_layoutType == BarLayoutType.OneBar)
            {
                // one bar
                if (_l1 == 1)
                {
                    offsetList.Add(_startOffset);
                    dirList.Add(true);
                }
                else
                {
                    foreach (var shape in shapes)
                    {
                        if (shapes.Count > 1)
                            for (int i = 0; i < shape.Count; i++)
                            {
                                shape[i] = CurveShapeGenerator.OffsetCurveByDirection(shape[i],
                                    direction,
                                    _layoutLength - shapes.Count * _barDiam);
                            }
                        else
                        {
                            for (int i = 0; i < shape.Count; i++)
                            {
                                shape[i] = CurveShapeGenerator.OffsetCurveByDirection(shape[i],
                                    direction,
                                    _layoutLength);
                            }
                        }
                    }

                    offsetList.Add(_endOffset);
                    dirList.Add(false);
                }
                // The count is _l2 (or 1 when _l2 is 0), capped by the number of steps that fit.
                // For example, layout 3, offsets 0.1 each and step 0.2 give 2.8 / 0.2 = 14, so _l2
                // = 20 yields 14 copies. A zero step caps the count at 1.
                var restLen = _layoutLength - _startOffset - _endOffset;
                var t = _step2 != 0 ? Math.Ceiling(restLen / _step2) : 1;
                var nr2 = _l2 != 0 ? _l2 : 1;
                nr2 = nr2 <= t ? nr2 : t;
                countList.Add(ConvertDoubleToInt32(nr2));
                stepList.Add(_step2);
            }
            else if (_layoutType == BarLayoutType.ThreeSteps)
            {
                // Zone lengths for ThreeSteps: the first and last zones lose their offsets, and
                // the middle zone is a plain fraction of the layout length.
                var layoutLen = _layoutLength - _startOffset - _endOffset;
                var layoutLen1 = _layoutLength * _l1 - _startOffset;
                var layoutLen2 = _layoutLength * _l2;
                var layoutLen3 = _layoutLength * _l3 - _endOffset;
                // All three zones present. Zone 1 and zone 3 use whole steps rounded up. Rounding
                // to 4 decimals before Ceiling keeps floating noise such as 7.00000001 from adding
                // a step. The middle zone fills what remains and is centred in it.
                if (_l1 != 0 && _l2 != 0 && _l3 != 0)
                {
                    var nr11 = Math.Ceiling(Math.Round(layoutLen1 / _step1, 4));
                    var nr33 = Math.Ceiling(Math.Round(layoutLen3 / _step3, 4));
                    var restStepL1 = _step1 != 0 ? _step1 * nr11 : layoutLen1;
                    var restStepL3 = _step3 != 0 ? _step3 * nr33 : layoutLen3;
                    var restStepL2 = _layoutLength - (_step1 != 0 ? restStepL1 + _startOffset : restStepL1) - (_step3 != 0 ? restStepL3 + _endOffset : restStepL3);
                    var nr22 = Math.Round(restStepL2 / _step2, 4);

                    // Each end zone gets one more bar than steps, so a bar sits at both ends of
                    // its run.
                    int nr1 = _step1 != 0 ? ConvertDoubleToInt32(nr11)+1 :1;
                    // When the middle quotient is whole, one bar is removed so no bar lands on a
                    // neighbouring zone's end bar. Otherwise the value is rounded to nearest with
                    // ties to even, so 7.5 gives 8.
                    int nr2 = _step2 != 0 ? Math.Ceiling(nr22) == nr22 ? 
                        ConvertDoubleToInt32(nr22) - 1 
                        : 
                        ConvertDoubleToInt32(nr22) : 1;
                    int nr3 = _step3 != 0 ? ConvertDoubleToInt32(nr33)+1 : 1;
                    var l = _step2 != 0 ? _step2 * (nr2 - 1) : restStepL2;
                    var l2 = restStepL2 - l;
                    // Drops one more middle bar when the leftover gap is too tight. Example:
                    // layout 3, fractions 0.25/0.5/0.25, offsets 0.05, steps 0.1/0.2/0.1. The end
                    // zones hold 8 bars over 0.7 each and the middle has 1.5. Eight middle bars
                    // leave a gap of 0.1, so the count becomes 7 spanning 1.2, and the first
                    // middle bar sits at 0.05 + 0.7 + 0.15 = 0.9.
                    if (l2 / 2 < _step1 || l2 / 2 < _step3)
                    {
                        if (l2 <= _step2)
                        {
                            nr2--;
                            l = _step2 * (nr2 - 1);
                        }
                    }
                    var length = _startOffset;
                    var length2 = _startOffset + restStepL1 + (restStepL2 - l) / 2;
                    if (shapes.Count > 1)
                    {
                        length2 = _startOffset + restStepL1 + (restStepL2 - l) / 2- (shapes.Count/2)*_barDiam;
                    }
                    // The last zone starts from the layout end minus the end offset and runs
                    // backward (direction flag false).
                    var length3 = shapes.Count == 1 ? (_layoutLength - _endOffset) : (_layoutLength - _endOffset - shapes.Count * _barDiam);

                    if (nr1 > 0)
                    {
                        countList.Add(nr1);
                        offsetList.Add(length);
                        dirList.Add(true);
                        stepList.Add(_step1);

                    }

                    if (nr2 > 0)
                    {
                        countList.Add(nr2);
                        offsetList.Add(length2);
                        dirList.Add(true);
                        stepList.Add(_step2);
                    }

                    if (nr3 > 0)
                    {
                        countList.Add(nr3);
                        offsetList.Add(length3);
                        dirList.Add(false);
                        stepList.Add(_step3);
                    }

                }
                else if (_l1 == 1)
                {
                    if (shapes.Count != 1 )
                    {
                        layoutLen1 = (layoutLen - shapes.Count*_barDiam)*_l1;
                    }
                    // An uneven division produces two zones: the stepped run, and a single end bar
                    // with step 0.
                    if (Math.Ceiling(Math.Round(layoutLen1 / _step1, 4)) != Math.Round(layoutLen1 / _step1, 4))
                    {
                        var nr11 = Math.Ceiling(Math.Round(layoutLen1 / _step1, 4));
                        int nr1 = _step1 != 0 ? ConvertDoubleToInt32(nr11) : 1;
                        int nr2 = 1;
                        var length1 = _startOffset;
                        var length2 = shapes.Count == 1 ? (_layoutLength - _endOffset) : (_layoutLength - _endOffset - shapes.Count * _barDiam);

                        countList.Add(nr1);
                        countList.Add(nr2);
                        offsetList.Add(length1);
                        offsetList.Add(length2);
                        dirList.Add(true);
                        dirList.Add(false);
                        stepList.Add(_step1);
                        stepList.Add(0);
                    }
                    else
                    {
                        var nr11 = Math.Ceiling(Math.Round(layoutLen1 / _step1, 4));
                        int nr1 = _step1 != 0 ? ConvertDoubleToInt32(nr11) + 1 : 1;
                        var length1 = _startOffset;
                        countList.Add(nr1);
                        offsetList.Add(length1);
                        dirList.Add(true);
                        stepList.Add(_step1);
                    }
                }
                else if (_l2 == 1)
                {
                    if (shapes.Count != 1)
                    {
                        layoutLen2 = (layoutLen - shapes.Count * _barDiam) * _l2;
                    }
                    if (Math.Ceiling(Math.Round(layoutLen2 / _step2, 4)) != Math.Round(layoutLen2 / _step2, 4))
                    {
                        var nr22 = Math.Ceiling(Math.Round(layoutLen2 / _step2, 4));
                        int nr2 = _step2 != 0 ? ConvertDoubleToInt32(nr22) : 1;
                        int nr1 = 1;
                        var length1 = _startOffset;
                        var length2 = shapes.Count == 1 ? (_layoutLength - _endOffset) : (_layoutLength - _endOffset - shapes.Count * _barDiam);

                        countList.Add(nr2);
                        countList.Add(nr1);
                        offsetList.Add(length1);
                        offsetList.Add(length2);
                        dirList.Add(true);
                        dirList.Add(false);
                        stepList.Add(_step2);
                        stepList.Add(0);
                    }
                    else
                    {
                        var nr22 = Math.Ceiling(Math.Round(layoutLen2 / _step2, 4));
                        int nr2 = _step2 != 0 ? ConvertDoubleToInt32(nr22) + 1 : 1;
                        var length1 = _startOffset;
                        countList.Add(nr2);
                        offsetList.Add(length1);
                        dirList.Add(true);
                        stepList.Add(_step2);
                    }
                }
                else if (_l3 == 1)
                {
                    if (shapes.Count != 1)
                    {
                        layoutLen3 = (layoutLen - shapes.Count * _barDiam) * _l3;
                    }
                    if (Math.Ceiling(Math.Round(layoutLen3 / _step3, 4)) != Math.Round(layoutLen3 / _step3, 4))
                    {
                        var nr33 = Math.Ceiling(Math.Round(layoutLen3 / _step3, 4));
                        int nr1 = _step3 != 0 ? ConvertDoubleToInt32(nr33) : 1;
                        int nr2 = 1;
                        var length1 = _startOffset;
                        var length2 = shapes.Count == 1 ? (_layoutLength - _endOffset) : (_layoutLength - _endOffset - shapes.Count * _barDiam);
                        
                        countList.Add(nr1);
                        countList.Add(nr2);
                        offsetList.Add(length1);
                        offsetList.Add(length2);
                        dirList.Add(true);
                        dirList.Add(false);
                        stepList.Add(_step3);
                        stepList.Add(0);
                    }
                    else
                    {
                        var nr33 = Math.Ceiling(Math.Round(layoutLen3 / _step3, 4));
                        int nr1 = _step3 != 0 ? ConvertDoubleToInt32(nr33) + 1 : 1;
                        var length1 = _startOffset;
                        countList.Add(nr1);
                        offsetList.Add(length1);
                        dirList.Add(true);
                        stepList.Add(_step3);
                    }
                }
                else if (_l1 == 0)
                {
                    var nr22 = Math.Ceiling(Math.Round((layoutLen2 - _startOffset) / _step2, 4));
                    var realLen2 = _step2 != 0 ? _step2 * nr22 : layoutLen2;
                    var nr33 = Math.Ceiling(Math.Round((_layoutLength - realLen2 - _endOffset) / _step3, 4));
                    int nr2 = _step2 != 0 ? _step2 >= _step3 ? ConvertDoubleToInt32(nr22) : ConvertDoubleToInt32(nr22)+1 : 1;
                    int nr3 = _step3 != 0 ? _step2 >= _step3 ? ConvertDoubleToInt32(nr33) + 1 : ConvertDoubleToInt32(nr33) : 1;
                    var length1 = _startOffset;
                    var length2 = shapes.Count == 1? (_layoutLength - _endOffset) : (_layoutLength - _endOffset - shapes.Count * _barDiam);
                    countList.Add(nr2);
                    countList.Add(nr3);
                    offsetList.Add(length1);
                    offsetList.Add(length2);
                    dirList.Add(true);
                    dirList.Add(false);
                    stepList.Add(_step2);
                    stepList.Add(_step3);
                }
                else if (_l2 == 0)
                {
                    var nr11 = Math.Ceiling(Math.Round(layoutLen1 / _step1, 4));
                    var realLen1 = _step1 != 0 ? _step1 * nr11 : layoutLen1;
                    var nr33 = Math.Ceiling(Math.Round((_layoutLength - realLen1 - _endOffset) / _step3, 4));
                    int nr1 = _step1 != 0 ? _step1 >= _step3 ? ConvertDoubleToInt32(nr11) : ConvertDoubleToInt32(nr11)+1 : 1;
                    int nr3 = _step3 != 0 ? _step1 >= _step3 ? ConvertDoubleToInt32(nr33) + 1 : ConvertDoubleToInt32(nr33) : 1;
                    var length1 = _startOffset;
                    var length2 = shapes.Count == 1 ? (_layoutLength - _endOffset) : (_layoutLength - _endOffset - shapes.Count * _barDiam);
                    countList.Add(nr1);
                    countList.Add(nr3);
                    offsetList.Add(length1);
                    offsetList.Add(length2);
                    dirList.Add(true);
                    dirList.Add(false);
                    stepList.Add(_step1);
                    stepList.Add(_step3);
                }
                else
                {
                    var nr11 = Math.Ceiling(Math.Round(layoutLen1 / _step1, 4));
                    var realLen1 = _step1 != 0 ? _step1 * nr11 : layoutLen1;
                    var nr22 = Math.Ceiling(Math.Round((_layoutLength - realLen1 - _endOffset) / _step2, 4));
                    int nr1 = _step1 != 0 ? _step1 >= _step2 ? ConvertDoubleToInt32(nr11) : ConvertDoubleToInt32(nr11)+1: 1;
                    int nr2 = _step2 != 0 ? _step1 >= _step2 ? ConvertDoubleToInt32(nr22) + 1 : ConvertDoubleToInt32(nr22)  : 1;
                    var length1 = _startOffset;
                    var length2 = shapes.Count == 1 ? (_layoutLength - _endOffset) : (_layoutLength - _endOffset - shapes.Count * _barDiam);
                    countList.Add(nr1);
                    countList.Add(nr2);
                    offsetList.Add(length1);
                    offsetList.Add(length2);
                    dirList.Add(true);
                    dirList.Add(false);
                    stepList.Add(_step1);
                    stepList.Add(_step2);
                }
            }
            else
            {
                // Default layout: each side offset is the larger of the configured offset and its
                // fraction of the layout length, and the middle uses the middle step.
                var startOffset = _startOffset >= _layoutLength * _l1 ? _startOffset : _layoutLength * _l1;
                var endOffset = _endOffset >= _layoutLength * _l3 ? _endOffset : _layoutLength * _l3;
                var rest = _layoutLength - startOffset - endOffset;
                if (_l2 == 1 && Math.Ceiling(Math.Round(rest / _step2, 4)) != Math.Round(rest / _step2, 4))
                {
                    var nr22 = Math.Ceiling(Math.Round(rest / _step2, 4));
                    // Centred: the bars are spread evenly in the free length. For example, rest
                    // 2.9 and step 0.2 give 14.5, so 15 bars span 2.8 and the first sits 0.05 past
                    // the start offset.
                    if (_centered)
                    {
                        var nr2 = ConvertDoubleToInt32(nr22);
                        var step2 = (nr22 - 1) * _step2;
                        var length2 = startOffset + (rest - step2)/2;
                        offsetList.Add(length2);
                        countList.Add(nr2);
                        dirList.Add(true);
                        stepList.Add(_step2);
                    }
                    else
                    {
                        // Not centred: the stepped run starts at the start offset, and one extra
                        // bar sits at the end with step 0.
                        int nr2 = ConvertDoubleToInt32(nr22); int nr1 = 1;
                        var length1 = startOffset;
                        var length2 = shapes.Count == 1 ? (_layoutLength - endOffset) : (_layoutLength - _endOffset - shapes.Count * _barDiam);
                        countList.Add(nr2);
                        countList.Add(nr1);
                        offsetList.Add(length1);
                        offsetList.Add(length2);
                        dirList.Add(true);
                        dirList.Add(false);
                        stepList.Add(_step2);
                        stepList.Add(0);
                    }
                }
                else
                {
                    var nr22 = Math.Ceiling(Math.Round(rest / _step2, 4));
                    // An even division gets one more bar so both ends are covered. For example,
                    // rest 2.8 and step 0.2 give 14 steps and 15 bars.
                    var nr2 = nr22 == Math.Round(rest / _step2, 4) ? ConvertDoubleToInt32(nr22)+1 : ConvertDoubleToInt32(nr22);
                    offsetList.Add(startOffset);
                    countList.Add(nr2);
                    dirList.Add(true);
                    stepList.Add(_step2);
                }

            }

            var stirrups = new List<List<List<Curve>>>();
            var stirrups1 = new List<List<List<Curve>>>();
            foreach (var shape in shapes)
            {
                var newStirrup = new List<List<Curve>>();
                for (int j = 0; j < offsetList.Count; j++)
                {
                    var newSubList = new List<Curve>();
                    for (int k = 0; k < shape.Count; k++)
                    {
                    
                        Curve newCurve;
                        if (_layoutType == BarLayoutType.OneBar && _l3 == 1)
                        {
                            // In OneBar with _l3 equal to 1, the first offset goes against the
                            // layout direction.
                            newCurve = CurveShapeGenerator.OffsetCurveByDirection(shape[k], direction.Negate(), offsetList[j]);
                        }
                        else
                        {
                            newCurve = CurveShapeGenerator.OffsetCurveByDirection(shape[k], direction, offsetList[j]);
                        }
                     
                        newSubList.Add(newCurve);
                    }

                    // Zones with a count of zero are skipped, except in OneBar with a nonzero _l2.
                    if ((countList.Count !=0 && countList[j] > 0)|| (_layoutType == BarLayoutType.OneBar && _l2 != 0))
                        newStirrup.Add(newSubList);

                }
                stirrups.Add(newStirrup);
                for (int j = 0; j < newStirrup.Count; j++)
                {
                    var curvesGroup = new List<List<Curve>>();
                    var curves = newStirrup[j];
                    curvesGroup.Add(curves);
                    // The running direction is reassigned, so a false flag flips it, and it stays
                    // flipped for later zones until another false flag flips it back.
                    direction = dirList[j] ? direction : direction.Negate();
                    // Each of the count − 1 copies is offset one step from the previous copy. With
                    // a zero step no copies are added, and the zone keeps only its first stirrup.
                    for (int i = 0; i < countList[j] - 1; i++)
                    {
                        if (stepList[j] != 0)
                        {
                            curves =CurveShapeGenerator.GetCurvesOffsetByDirection(curves, stepList[j], direction);
                            curvesGroup.Add(curves);
                        }
                    }
                    
                    // Zones built backward are reversed so their stirrups read in order along the
                    // layout direction.
                    if (!dirList[j])
                        curvesGroup.Reverse();
                    stirrups1.Add(curvesGroup);
                 
                }
            }
           

            return (stirrups1, dirList);
        }

        /// <summary>
        /// Cuts the laid-out stirrups by the element solid, except for round sections, which are
        /// returned unchanged.
        /// </summary>
        private (List<List<List<Curve>>> stirrups, List<bool> areStirrupsForward) GetMultipleStirrupCurvesBySolid()
        {
            (List<List<List<Curve>>> stirrups, List<bool> areStirrupsForward) = GetMultipleStirrupCurves();
            
            if (_sectionType == SectionShape.Round)
                return (stirrups, areStirrupsForward);

            var originalCurves = stirrups;
            if (_instanceSolid == null)
            {
                var solids = SolidUtilities.GetSolids(_element,false);
                // OrderBy places null volumes first, so LastOrDefault picks the largest-volume
                // solid, or null when there are no solids.
                _instanceSolid = solids.OrderBy(x => x?.Volume).LastOrDefault();
            }

            var newStirrups = GetCutCurves(originalCurves, _instanceSolid);
            return (newStirrups, areStirrupsForward);
        }
        /// <summary>
        /// Public entry point: it runs the whole build and cut, then regroups the stirrups first by
        /// curve length and then by distance with tolerance 0. It also pads the direction flags to
        /// match the new group count.
        /// </summary>
        public (List<List<List<Curve>>> stirrups, List<bool> areStirupsForward) GetStirrupMultipleCurvesGrouped()
        {
            (List<List<List<Curve>>> stirrups, List<bool> areStirupsForward) = GetMultipleStirrupCurvesBySolid();
            var groupedStirrups = CurveShapeGenerator.GetCurvesGroupByDistance(CurveShapeGenerator.GetCurvesGroupByLength(stirrups), 0);
            var count = areStirupsForward.Count;
            // Extra groups get copies of the first flag, inserted before the last flag. For
            // example, flags [true, false] with 3 groups become [true, true, false].
            if (groupedStirrups.Count > count)
            {
                for (int i = 0; i < groupedStirrups.Count-count; i++)
                {
                    var newValue = areStirupsForward[0];
                    areStirupsForward.Insert(count-1, newValue);
                }
            }
            return (stirrups: groupedStirrups, areStirupsForward: areStirupsForward);

        }

        /// <summary>
        /// Convert.ToInt32 rounds to nearest with ties to even (6.5 → 6, 7.5 → 8). NaN, infinity or
        /// out-of-range values, such as a quotient by a zero step, throw OverflowException and map
        /// to 0.
        /// </summary>
        private int ConvertDoubleToInt32(double nr)
        {
            try
            {
                return Convert.ToInt32(nr);
            }
            catch (OverflowException)
            {
   
              return 0;
            }
           
        }
        /// <summary>
        /// Cuts every leg of every stirrup by the solid and keeps the segment that matches the
        /// leg's position. Legs that were shortened lose cover plus half a diameter, and later legs
        /// of the same stirrup are shifted or shortened in place so the shape stays connected.
        /// Because of this, the input lists are modified. A stirrup is kept only if it still has
        /// all its legs, and zones with no stirrups left are dropped.
        /// </summary>
        private List<List<List<Curve>>> GetCutCurves(List<List<List<Curve>>> originalCurves, Solid cutSolid)
        {
            var newCurves = new List<List<List<Curve>>>();
            foreach (var curves in originalCurves)
            {
                var newStirrLayout = new List<List<Curve>>();
                foreach (var stirrup in curves)
                {
                    var cutCurves = new List<Curve>();
                    for (int i = 0; i < stirrup.Count; i++)
                    {
                           // L and straight shapes cut only their first leg, keeping the last
                           // piece, trimmed by cover at its start if it was shortened; other legs
                           // pass through unchanged.
                           if (_barShape == BarShape.LShape||_barShape == BarShape.Straight)
                    {
                        if (i == 0)
                        {
                            var newCrvs = CurveShapeGenerator.GetCutCurvesBySolid(stirrup[i], cutSolid);
                            // A leg that lies wholly outside the solid is skipped; unless it is
                            // rebuilt later, the stirrup ends up short and is dropped.
                            if (newCrvs.Count == 0)
                                continue;
                            var newCrv = newCrvs.Last();
                            if (!stirrup[i].IsLengthOfCurvesEqual(newCrv))
                            {
                                if (_deleteNotFit)
                                    break;
                                newCrv = newCrv.LenthenCurve(-_cover, 0);
                            
                            }
                            cutCurves.Add(newCrv);
                        }
                        else
                        {
                            cutCurves.Add(stirrup[i]);
                        }
                    }
                    else if (_barShape == BarShape.UShape)
                    {
                        // U order is rising leg, top, descending leg.
                        var newCrvs= CurveShapeGenerator.GetCutCurvesBySolid(stirrup[i], cutSolid);
                        if (newCrvs.Count == 0)
                            continue;
                        Curve newCrv;
                        if (i == 0)
                        {
                            // The rising leg keeps the piece nearest the top. If its end at the
                            // top moved, the leg is left out here, and the last-leg step can
                            // rebuild it.
                            newCrv = newCrvs.Last();
                            if (!stirrup[i].IsLengthOfCurvesEqual(newCrv))
                            {
                                if (_deleteNotFit)
                                    break;
                                newCrv = newCrv.LenthenCurve(-_cover, 0);
                            }

                            if (!stirrup[i].GetEndPoint(1).IsTwoPointsEqual(newCrv.GetEndPoint(1)))
                                newCrv = null;
                          
                        }
                        else if (i == stirrup.Count - 1)
                        {
                            // For the descending leg, a moved start means it no longer meets the
                            // top, so the stirrup is abandoned; only a moved far end is trimmed by
                            // cover.
                            newCrv = newCrvs.First();
                            if (!stirrup[i].IsLengthOfCurvesEqual(newCrv))
                            {
                                if (_deleteNotFit || !stirrup[i].GetEndPoint(0).IsTwoPointsEqual(newCrv.GetEndPoint(0)))
                                    break;
                                if (!stirrup[i].GetEndPoint(1).IsTwoPointsEqual(newCrv.GetEndPoint(1)))
                                    newCrv = newCrv.LenthenCurve(0, -_cover);
                          
                            }

                            // If the rising leg was lost, it is rebuilt as a mirror of the
                            // descending leg: the same length, ending at the start of the top leg.
                            if (cutCurves.Count == 1)
                            {
                                var point =  cutCurves[0].GetEndPoint(0);
                                var vector = stirrup[0].GetVectorOfCurve();
                                var firstLine = point.OffsetPoint(newCrv.Length, vector.Negate())
                                    .GetCurveFromPointByDirection(newCrv.Length, vector);
                                cutCurves.Insert(0,firstLine);
                            }
                        }
                        else
                        {
                            // Top leg with the rising leg kept: if its end was cut, the descending
                            // leg is moved back by the gap so it starts at the new end.
                            if (cutCurves.Count == 1)
                            {
                                newCrv = newCrvs.First();
                                if (!stirrup[i].IsLengthOfCurvesEqual(newCrv))
                                {
                                    if (_deleteNotFit)
                                        break;
                                    newCrv = newCrv.LenthenCurve(0, -_cover - _barDiam / 2);
                                    var nr = stirrup[2].GetEndPoint(0).GetDistance(newCrv.GetEndPoint(1));
                                    stirrup[2] = CurveShapeGenerator.OffsetCurveByDirection(stirrup[2], newCrv.GetVectorOfCurve().Negate(), nr);
                                }
                            }
                            else
                            {
                                // Top leg without the rising leg: whichever end moved is trimmed,
                                // and a moved end again shifts the descending leg.
                                newCrv = newCrvs.Last();
                                if (!stirrup[1].IsLengthOfCurvesEqual(newCrv))
                                {
                                    if (_deleteNotFit)
                                        break;
                                    if (!stirrup[i].GetEndPoint(0).IsTwoPointsEqual(newCrv.GetEndPoint(0)))
                                        newCrv = newCrv.LenthenCurve(-_cover - _barDiam / 2, 0);
                                    if (!stirrup[i].GetEndPoint(1).IsTwoPointsEqual(newCrv.GetEndPoint(1)))
                                    {
                                        newCrv = newCrv.LenthenCurve(0, -_cover - _barDiam / 2);
                                        var nr = stirrup[2].GetEndPoint(0).GetDistance(newCrv.GetEndPoint(1));
                                        stirrup[2] = CurveShapeGenerator.OffsetCurveByDirection(stirrup[2], newCrv.GetVectorOfCurve().Negate(), nr);
                                    }
                                }
                            }
                        }
                        if (newCrv != null)
                            cutCurves.Add(newCrv);
                    }
                    else if (_barShape == BarShape.OShape)
                    {
                        // O order is top, down-leg, bottom (reversed) and closing leg.
                        var newCrvs = CurveShapeGenerator.GetCutCurvesBySolid(stirrup[i], cutSolid);
                        if (newCrvs.Count == 0) continue;
                        Curve newCrv;
                        if (i == 0)
                        {
                            newCrv = newCrvs.Last();
                            if (!stirrup[i].IsLengthOfCurvesEqual(newCrv))
                            {
                                if (_deleteNotFit)
                                    break;
                                // The top's start moved: the closing leg is shifted in by the gap,
                                // and the bottom is shortened at its end by the same gap.
                                if (!stirrup[i].GetEndPoint(0).IsTwoPointsEqual(newCrv.GetEndPoint(0)))
                                {
                                    newCrv = newCrv.LenthenCurve(-_cover - _barDiam / 2, 0);
                                    var nr = stirrup[3].GetEndPoint(1).GetDistance(newCrv.GetEndPoint(0));
                                    stirrup[3] = CurveShapeGenerator.OffsetCurveByDirection(stirrup[3], newCrv.GetVectorOfCurve(), nr);
                                    stirrup[2] = stirrup[2].LenthenCurve(0, -nr);
                                }
                                // The top's end moved: the down-leg is shifted back by the gap,
                                // and the bottom is shortened at its start.
                                if (!stirrup[i].GetEndPoint(1).IsTwoPointsEqual(newCrv.GetEndPoint(1)))
                                {
                                    newCrv = newCrv.LenthenCurve(0, -_cover - _barDiam / 2);
                                    var nr = stirrup[1].GetEndPoint(0).GetDistance(newCrv.GetEndPoint(1));
                                    stirrup[1] = CurveShapeGenerator.OffsetCurveByDirection(stirrup[1], newCrv.GetVectorOfCurve().Negate(), nr);
                                    stirrup[2] = stirrup[2].LenthenCurve(-nr,0);
                                }
                            }
                        }
                        else if (i == 1)
                        {
                            // Down-leg with the top kept: if its lower end was cut, the bottom is
                            // raised by the gap and the closing leg is shortened at its start.
                            if (cutCurves.Count == 1)
                            {
                                newCrv = newCrvs.First();
                                if (!stirrup[i].IsLengthOfCurvesEqual(newCrv))
                                {
                                    if (_deleteNotFit)
                                        break;
                                    newCrv = newCrv.LenthenCurve(0, -_cover - _barDiam / 2);
                                    var nr = stirrup[2].GetEndPoint(0).GetDistance(newCrv.GetEndPoint(1));
                                    stirrup[2] = CurveShapeGenerator.OffsetCurveByDirection(stirrup[2], newCrv.GetVectorOfCurve().Negate(), nr);
                                    stirrup[3] = stirrup[3].LenthenCurve(-nr, 0);
                                }
                            }
                            else
                            {
                                newCrv = newCrvs.Last();
                                if (!stirrup[i].IsLengthOfCurvesEqual(newCrv))
                                {
                                    if (_deleteNotFit)
                                        break;
                                    if (!stirrup[i].GetEndPoint(0).IsTwoPointsEqual(newCrv.GetEndPoint(0)))
                                        newCrv = newCrv.LenthenCurve(-_cover-_barDiam/2, 0);
                                    if (!stirrup[i].GetEndPoint(1).IsTwoPointsEqual(newCrv.GetEndPoint(1)))
                                    {
                                        newCrv = newCrv.LenthenCurve(0, -_cover - _barDiam / 2);
                                        var nr = stirrup[2].GetEndPoint(0).GetDistance(newCrv.GetEndPoint(1));
                                        stirrup[2] = CurveShapeGenerator.OffsetCurveByDirection(stirrup[2],newCrv.GetVectorOfCurve().Negate() , nr);
                                        stirrup[3] = stirrup[3].LenthenCurve(-nr, 0);
                                    }
                                }

                            }
                        }
                        else if (i == 2)
                        {
                            // Bottom leg: with two legs kept, only its end is trimmed. With one
                            // leg kept, a moved start abandons the stirrup, and a moved end shifts
                            // the closing leg. Any other count abandons it.
                            if (cutCurves.Count == 2)
                            {
                                newCrv = newCrvs.First();
                                if (!stirrup[i].IsLengthOfCurvesEqual(newCrv))
                                {
                                    if (_deleteNotFit)
                                        break;
                                    newCrv = newCrv.LenthenCurve(0, -_cover - _barDiam / 2);

                                }
                            }
                            else if (cutCurves.Count == 1)
                            {
                                newCrv = newCrvs.First();
                                if (!stirrup[i].IsLengthOfCurvesEqual(newCrv))
                                {
                                    if (_deleteNotFit || !stirrup[i].GetEndPoint(0).IsTwoPointsEqual(newCrv.GetEndPoint(0)))
                                        break;
                                    if (!stirrup[i].GetEndPoint(1).IsTwoPointsEqual(newCrv.GetEndPoint(1)))
                                    {
                                        newCrv = newCrv.LenthenCurve(0, -_cover - _barDiam / 2);
                                        var nr = stirrup[3].GetEndPoint(0).GetDistance(newCrv.GetEndPoint(1));
                                        stirrup[3] = CurveShapeGenerator.OffsetCurveByDirection(stirrup[3], newCrv.GetVectorOfCurve().Negate(), nr);
                                    }
                                }
                            }
                            else
                            {
                                break;
                            }


                        }
                        else
                        {
                            // The closing leg needs the other three legs kept.
                            if (cutCurves.Count != 3)
                                break;
                            newCrv = newCrvs.Last();
                            if (!stirrup[i].IsLengthOfCurvesEqual(newCrv))
                            {
                                if (_deleteNotFit)
                                    break;
                                if (!stirrup[i].GetEndPoint(0).IsTwoPointsEqual(newCrv.GetEndPoint(0)))
                                   
                                {
                                    newCrv = newCrv.LenthenCurve(-_cover - _barDiam / 2, 0);
                                       // If the trimmed closing leg and the down-leg no longer
                                       // match in length, the down-leg is resized to the closing
                                       // leg's length minus half a diameter, and the bottom is
                                       // replaced by a straight line joining the two.
                                       if (!(newCrv.Length - _barDiam / 2).IsDoublesEqual(cutCurves[1].Length))
                                   {
                                    cutCurves[1]=cutCurves[1].LenthenCurve(0,-cutCurves[1].Length+ newCrv.Length - _barDiam / 2);
                                    var lineForSecondBarCrv = Line.CreateBound(cutCurves[1].GetEndPoint(1),
                                        newCrv.GetEndPoint(0));
                                    cutCurves.RemoveAt(2);
                                    cutCurves.Add(lineForSecondBarCrv);
                                   }
                                }
                            }
                        }

                        if(newCrv != null)
                            cutCurves.Add(newCrv);
                    }
                    }
                  

                    // Only complete stirrups are kept.
                    if (stirrup.Count == cutCurves.Count)
                        newStirrLayout.Add(cutCurves);

                }
                if (newStirrLayout.Count!=0)
                    newCurves.Add(newStirrLayout);

            }
            return newCurves;
        }
        /// <summary>
        /// Sets LayoutDirection and returns the layout line, moved into the element by cover plus
        /// half a diameter. Two faces give a line between the start point's projections onto each
        /// face plane. One face with a nonzero layout length gives a line of that length leaving
        /// the face. Otherwise the line follows the longest edge of the bar-shape face.
        /// </summary>
        private Curve GetLayoutCurveAndDirection(UV uV, XYZ startPtOnShapeFace, Face barShapeFace, List<Curve> faceEdges)
        {
            Curve layoutCurve;
            if (_layoutFaces.Count == 2)
            {
                var plane1 = Plane.CreateByNormalAndOrigin(_layoutFaces[0].ComputeNormal(uV), _layoutFaces[0].Evaluate(uV));
                var plane2 = Plane.CreateByNormalAndOrigin(_layoutFaces[1].ComputeNormal(uV), _layoutFaces[1].Evaluate(uV));
                var point1 = ProjectionUtils.PointProjectionOnPlane(plane1, startPtOnShapeFace);
                var point2 = ProjectionUtils.PointProjectionOnPlane(plane2, startPtOnShapeFace);
                layoutCurve = Line.CreateBound(point1, point2);
                LayoutDirection = VectorUtils.GetVectorOfCurve(layoutCurve);

            }
            else if (_layoutFaces.Count == 1 && !_layoutLength.IsZero())
            {
                var faceNormalLayout = _layoutFaces[0].ComputeNormal(uV);
                var evaluation = _layoutFaces[0].Evaluate(uV);
                // The face normal is negated unless the helper reports it pointing along the
                // vector from the face point to the start point, so the layout leaves the face
                // toward the start point.
                if (!VectorUtils.IsVectorPointingToSide(faceNormalLayout,evaluation.GetVector(startPtOnShapeFace), 0))
                    faceNormalLayout = faceNormalLayout.Negate();
                var planeLayout = Plane.CreateByNormalAndOrigin(faceNormalLayout, evaluation);
                var pointStart = ProjectionUtils.PointProjectionOnPlane(planeLayout, startPtOnShapeFace);
                layoutCurve = pointStart.GetCurveFromPointByDirection(_layoutLength, planeLayout.Normal);
                LayoutDirection = VectorUtils.GetVectorOfCurve(layoutCurve);
            }
            else
            {
                // The bar-shape face is read as a PlanarFace here. Of its X and Y axes, the one
                // parallel to the longest edge becomes the layout direction.
                var vecX = (barShapeFace as PlanarFace).XVector;
                var vecY = (barShapeFace as PlanarFace).YVector;
                var lineForMax = faceEdges.OrderBy(x=>x.Length).Last();
                if (VectorUtils.IsVectorsEqualAnySide(vecX, VectorUtils.GetVectorOfCurve(lineForMax)))
                    LayoutDirection = vecX;
                else
                    LayoutDirection = vecY;
                var height = faceEdges.Max(x => x.Length);
                // The line is three times the longest edge, centred on the start point, so the
                // later prism clip in GetPrimaryCurves trims it to the face's extent.
                layoutCurve = CurveUtils.GetCurveFromMidPointByDirection(startPtOnShapeFace, 3 * height,LayoutDirection);
            }


            // Shifting along the negated normal by cover plus half a diameter puts the layout line
            // on the bar centreline inside the element.
            layoutCurve = CurveShapeGenerator.OffsetCurveByDirection(layoutCurve, _faceNormal.Negate(), _cover + _barDiam / 2);
            return layoutCurve;
        }
    }
}
