/*
 * Computes grouped stirrup centerline curves for a beam from its section data, covers, bar types,
 * main-bar positions and a stirrup configuration. The public method runs the solid pass, which
 * runs the layout pass: a builder chosen by bar shape and row position draws one or two section
 * outlines at the beam start, and copies are offset along the handle direction in zones set by the
 * layout type. Copies whose length changes when cut by the beam solid are rebuilt from the section
 * at their own position. Builders share mutable fields (corners, start point, short length,
 * section sizes) that each call overwrites.
 */
namespace SolleRen.Revit.ReinforcementTools.ReinforcementCreator.BeamTools.BeamStirrupReinforcement;

using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using SolleRen.Geometry;
using SolleRen.Revit.ReinforcementTools.ReinforcementCreator.CommonTools;
using SolleRen.Revit.ReinforcementTools.ReinforcementCreator.DataCollectors;
using ReinforcementParameters.Model.Beam;
using Enums;
using SolleRen.Utilities;

/// <summary>
/// One instance serves one stirrup configuration. The constructor only copies inputs. The
/// start-of-beam values _startPt, _locCurve and _beamLengthShort are set only when an outline is
/// built without a length parameter, and the layout pass and the solid pass both rely on them.
/// </summary>
public class BeamStirrupCurvesCreator
{
    //element information
    private readonly BeamDataCollector _elementData;

    //reinforcement instance information
    private readonly RebarBarType _rebarType;
    /// <summary>
    /// Second bar type. When its model diameter is larger than the stirrup's,
    /// GetStirrupCornerPoints moves the corners using its diameter and bend diameter.
    /// </summary>
    private readonly RebarBarType _rebarTypeMax;
    /// <summary>
    /// Hook type ids. Builders compare them with "-1" to decide whether a free end is lengthened by
    /// half a bar, and whether the stirrup is passed as full to the vertical offset calculation.
    /// </summary>
    private readonly string _rebarStartHook;
    private readonly string _rebarEndHook;
    private readonly BarLayoutType _layoutType;
    private readonly BarShape _barShape;
    private readonly RowPosition _refBars;

    //configuration parameters
    private readonly double _topCover;
    private readonly double _botCover;
    private readonly double _leftCover;
    private readonly double _rightCover;
    /// <summary>
    /// A positive value raises the top side above the section top by the extension less half a bar.
    /// Zero or negative values place it below the top cover line.
    /// </summary>
    private readonly double _extension; // top extension
    private readonly double _uShapeLength;
    /// <summary>
    /// In three-step layouts _l1.._l3 are fractions of the short beam length for the start, middle
    /// and end zones. In the one-bar layout, _l1 equal to 1 picks the start side and _l2 caps the
    /// bar count.
    /// </summary>
    private readonly double _l1;
    private readonly double _l2;
    private readonly double _l3;
    /// <summary>
    /// Spacings of the start, middle and end zones, used as offsets between successive stirrup
    /// copies.
    /// </summary>
    private readonly double _step1;
    private readonly double _step2;
    private readonly double _step3;
    private readonly double _startOffset;
    private readonly double _endOffset;
    private readonly PositionName _hookSide;
    /// <summary>
    /// Requested shift of the weld point from the middle of its side. GetWeldOffset uses 0 instead
    /// when the shift leaves too little side length.
    /// </summary>
    private readonly double _weldOffset;
    /// <summary>
    /// Makes the default layout spread its bars symmetrically inside the middle zone, instead of
    /// adding a closing bar at the far end.
    /// </summary>
    private readonly bool _centered;
    /// <summary>
    /// _firstBar and _sndBar are 1-based indexes into _distFromCenter. The constructor clamps only
    /// their upper bound to its count.
    /// </summary>
    private readonly int _firstBar;
    private int _sndBar;

    //stirrup corner points
    private readonly List<double> _distFromCenter;
    private readonly double _verDist;
    private readonly double _mainBarDiam;

    //beam information
    private SectionShape _beamType;
    /// <summary>
    /// Corner and cover offsets move along _facingDirect (across the section) and _normal (the
    /// height direction). Stirrup copies are spaced along _handleDirect.
    /// </summary>
    private XYZ _normal;
    private XYZ _facingDirect;
    private XYZ _handleDirect;
    /// <summary>
    /// Section sizes start from the collector. GetMultipleStirrupCurvesBySolid replaces them with
    /// the section at a stirrup's position, so later builders in the same run use the last section
    /// read.
    /// </summary>
    private double _height;
    private double _width;
    private double _flangeHeight;
    private double _flangeWidth;
    private double _webWidth;
    /// <summary>
    /// Length of the shorter cover-level line inside the solid. Every zone distance and count is
    /// measured against it.
    /// </summary>
    private double _beamLengthShort;
    /// <summary>
    /// Beam solid used both to trim the start lines and to cut each stirrup copy.
    /// </summary>
    private readonly Solid _instanceSolid;
    private Curve _locCurve;

    /// <summary>
    /// Start of that shorter line. Re-read stirrup positions are measured from this point.
    /// </summary>
    private XYZ _startPt;
    //reinforcement cooridnate
    private XYZ _pt1;
    private XYZ _pt2;
    private XYZ _pt3;
    private XYZ _pt4;

    /// <summary>
    /// Model diameters. Each is 0 when its bar type is null.
    /// </summary>
    private readonly double _barDiam;
    private readonly double _barDiamMax;

    public BeamStirrupCurvesCreator(BeamDataCollector elementData, StirrupItemInConfig rebarConfig, BeamCover covers,
        RebarBarType rebarType, RebarBarType rebarTypeMax,
        (List<double> distFromCenter, double verDist, double mainBarDiam) mainBarData)
    {

        _elementData = elementData;

        _rebarType = rebarType;
        _rebarTypeMax = rebarTypeMax;
        
        _rebarStartHook = rebarConfig.StartHookType.Id;
        _rebarEndHook = rebarConfig.EndHookType.Id;
        _layoutType = rebarConfig.LayoutType;
        _barShape = rebarConfig.BarShape;
        _refBars = rebarConfig.RowPos;
        _topCover = covers.Top;
        _botCover = covers.Bottom;
        _leftCover = covers.Left;
        _rightCover = covers.Right;
        _extension = rebarConfig.TopExtension;
        _uShapeLength = rebarConfig.UShapeLength;
        _l1 = rebarConfig.L1;
        _l2 = rebarConfig.L2;
        _l3 = rebarConfig.L3;
        _step1 = rebarConfig.StepL1;
        _step2 = rebarConfig.StepL2;
        _step3 = rebarConfig.StepL3;
        _startOffset = rebarConfig.StartOffset;
        _endOffset = rebarConfig.EndOffset;
        _hookSide = rebarConfig.HookSide;
        _weldOffset = rebarConfig.WeldOffset;
        _centered = rebarConfig.Centered;
        _distFromCenter = mainBarData.distFromCenter;
        _verDist = mainBarData.verDist;
        _mainBarDiam = mainBarData.mainBarDiam;
        // Example: FirstBar 5 with three main bars becomes 3. Values below 1 pass through
        // unchanged.
        _firstBar = rebarConfig.FirstBar > _distFromCenter.Count ? _distFromCenter.Count : rebarConfig.FirstBar;
        _sndBar = rebarConfig.SecondBar > _distFromCenter.Count ? _distFromCenter.Count : rebarConfig.SecondBar;

        _beamType = _elementData.BeamType;
        _normal = _elementData.Normal;
        _facingDirect = _elementData.FacingDirect;
        _handleDirect = _elementData.HandleDirect;
        _height = _elementData.Height;
        _width = _elementData.Width;
        _flangeHeight = _elementData.FlangeHeight;
        _flangeWidth = _elementData.FlangeWidth;
        _webWidth = _elementData.WebWidth;
        _instanceSolid = _elementData.InstanceSolid;

        _barDiam = rebarType?.BarModelDiameter ?? 0;
        _barDiamMax = rebarTypeMax?.BarModelDiameter ?? 0;
    }

    /// <summary>
    /// Finds where the stirrups start and how long the usable beam is. Builds a line through the
    /// face center point reaching one location-curve length each way along the handle direction,
    /// offsets it to the top and bottom cover levels, trims both to the solid and keeps the
    /// shorter. Sets _locCurve, _startPt and _beamLengthShort, and returns the section center at
    /// that start.
    /// </summary>
    private XYZ GetBeamStartCenterPoint()
    {
        _locCurve = _elementData.GetLocationCurve();

        var centerPoint = _elementData.GetFaceCenterPointByWidthHeight();
        var startPoint = centerPoint.OffsetPoint(_locCurve.Length, _handleDirect.Negate());
        var endPoint = centerPoint.OffsetPoint(_locCurve.Length, _handleDirect);
        var mainLine = startPoint.NewLineBound(endPoint);
        var heightOffDist1 = _height / 2 - _topCover;
        var heightOffDist2 = _height / 2 - _botCover;
        Curve offsetCurve1 = CurveShapeGenerator.OffsetCurveByDirection(mainLine, _normal, heightOffDist1);
        Curve offsetCurve2 = CurveShapeGenerator.OffsetCurveByDirection(mainLine, _normal.Negate(), heightOffDist2);
        var solid = _elementData.InstanceSolid;
        // Any intersection failure is swallowed. Lines not yet trimmed then keep their full double
        // length.
        try
        {
            SolidCurveIntersection intersections1 = solid.IntersectWithCurve(offsetCurve1, null);
            var list1 = new List<Curve>();
            foreach (Curve item in intersections1)
            {
                list1.Add(item);
            }
            // The pieces are joined into one line from the first piece's start to the last piece's
            // end, so gaps between pieces are bridged. With no pieces, the untrimmed line stays.
            if (list1.Count != 0)
            {
                offsetCurve1 = list1.First().GetEndPoint(0).NewLineBound(list1.Last().GetEndPoint(1));
            }
            SolidCurveIntersection intersections2 = solid.IntersectWithCurve(offsetCurve2, null);
            var list2 = new List<Curve>();
            foreach (Curve item in intersections2)
            {
                list2.Add(item);
            }
            if (list2.Count != 0)
            {
                offsetCurve2 = list2.First().GetEndPoint(0).NewLineBound(list2.Last().GetEndPoint(1));
            }
        }   
        catch (Exception)
        {

        }

        // The shorter trimmed line sets the start and the length, e.g. a top line of 5.8 against a
        // bottom line of 6.0 gives 5.8. The returned center is its start moved back by the same
        // cover offset.
        if (offsetCurve1.Length <= offsetCurve2.Length)
        {
            _startPt = offsetCurve1.GetEndPoint(0);
            centerPoint = _startPt.OffsetPoint(heightOffDist1, _normal.Negate());
            _beamLengthShort = offsetCurve1.Length;
        }
        else 
        {
            _startPt = offsetCurve2.GetEndPoint(0);
            centerPoint = _startPt.OffsetPoint(heightOffDist2, _normal);
            _beamLengthShort = offsetCurve2.Length;
        }

        return centerPoint;
    }

    /// <summary>
    /// Builds closed outlines that follow the section perimeter at cover distance, not main-bar
    /// positions: one loop for a rectangle, and a web loop plus a flange loop for L and inverted-T
    /// sections. A lengthCoeff other than -1 takes the center from the section at that parameter
    /// and leaves the start-of-beam fields as they are. Other shapes return an empty list.
    /// </summary>
    private List<List<Curve>> GetOShapeCurvesAtStartByPerimeter(double lengthCoeff = -1)
    {
        var centerPoint = lengthCoeff != -1 ? _elementData.GetFaceCenterPointByWidthHeightAtParam(lengthCoeff) : GetBeamStartCenterPoint();
        var curves = new List<List<Curve>>();

        if (_beamType == SectionShape.Rect)
        {
            // Walks from the center to the top corner on the -facing side, then moves in by right
            // cover plus half a bar to reach the bar axis.
            var startPt = centerPoint.OffsetPoint(_width / 2, _facingDirect.Negate());
            startPt = startPt.OffsetPoint(_height / 2, _normal);
            startPt = startPt.OffsetPoint(_rightCover + _barDiam / 2, _facingDirect);
            // Example without extension: top cover 0.04 and bar 0.01 put the top side 0.045 below
            // the top. With extension 0.1 the top side sits 0.095 above the top.
            var distFromTop = _extension > 0 ? -(_extension - _barDiam / 2) : _topCover + _barDiam / 2 - _extension;
            startPt = startPt.OffsetPoint(distFromTop, _normal.Negate());
            // The vertical side ends on the bottom cover line in both cases. With height 0.5,
            // bottom cover 0.04, bar 0.01 and extension 0.1, it is 0.55 long, from 0.095 above the
            // top to 0.045 above the bottom.
            var heightRebar = _extension > 0
                ? _height - _botCover - _barDiam + _extension
                : _height - _topCover - _botCover - _barDiam + _extension;
            var endPt = startPt.OffsetPoint(heightRebar, _normal.Negate());
            // The side across is the width less both covers and one bar, which is the distance
            // between bar axes.
            var secondStartPt = endPt.OffsetPoint(_width - _leftCover - _rightCover - _barDiam, _facingDirect);
            var secondEndPt = startPt.OffsetPoint(_width - _leftCover - _rightCover - _barDiam, _facingDirect);
            Curve curve1 = startPt.NewLineBound(endPt);
            Curve curve2 = endPt.NewLineBound(secondStartPt);
            Curve curve3 = secondStartPt.NewLineBound(secondEndPt);
            Curve curve4 = secondEndPt.NewLineBound(startPt);

            // Open loops get half a bar added where the first and last sides meet. Welded loops
            // are split at a weld point instead.
            if (_barShape != BarShape.Welded)
            {
                curve1 = curve1.LenthenCurve(_barDiam / 2, 0);
                curve4 = curve4.LenthenCurve(0, _barDiam / 2);
            }

            var rectLines = new List<Curve>() { curve1, curve2, curve3, curve4 };

            if (_barShape == BarShape.Welded)
            {
                rectLines = GetWeldCurvesByPerimeter(rectLines);
            }

            curves.Add(rectLines);
        }
        else if (_beamType is SectionShape.LRight or SectionShape.LLeft or SectionShape.TInvertSym)
        {
            // LLeft starts the web loop at the full -facing edge. LRight and TInvertSym start it
            // one flange width in from that edge.
            var firstStPt = _beamType == SectionShape.LLeft ? centerPoint.OffsetPoint(_width / 2, _facingDirect.Negate()) : centerPoint.OffsetPoint(_width / 2 - _flangeWidth, _facingDirect.Negate());
            firstStPt = firstStPt.OffsetPoint(_height / 2, _normal);
            firstStPt = firstStPt.OffsetPoint(_rightCover + _barDiam / 2, _facingDirect);
            var distFromTop = _extension > 0 ? -(_extension - _barDiam / 2) : _topCover + _barDiam / 2 - _extension;
            firstStPt = firstStPt.OffsetPoint(distFromTop, _normal.Negate());
            var heightRebar = _extension > 0
                ? _height - _botCover - _barDiam + _extension
                : _height - _topCover - _botCover - _barDiam + _extension;
            var firstEndPt = firstStPt.OffsetPoint(heightRebar, _normal.Negate());
            var firstSecondStPt = firstEndPt.OffsetPoint(_webWidth - _leftCover - _rightCover - _barDiam, _facingDirect);
            var firstSecondEndPt = firstStPt.OffsetPoint(_webWidth - _leftCover - _rightCover - _barDiam, _facingDirect);
            // The flange loop starts at the web loop's bottom far corner, shifted one more flange
            // width for LLeft and TInvertSym. It rises by the flange height less both covers and
            // one bar.
            var secondStartPt = _beamType == SectionShape.LRight ? firstSecondStPt : firstSecondStPt.OffsetPoint(_flangeWidth, _facingDirect);
            var secondEndPt = secondStartPt.OffsetPoint(_flangeHeight - _topCover - _botCover - _barDiam, _normal);
            var thirdStPt = secondEndPt.OffsetPoint(_width - _leftCover - _rightCover - _barDiam, _facingDirect.Negate());
            var thirdEndPt = secondStartPt.OffsetPoint(_width - _leftCover - _rightCover - _barDiam, _facingDirect.Negate());

            // The flange loop is moved two bar diameters along the handle direction so it does not
            // coincide with the web loop. With two loops, the layout pass subtracts loop count ×
            // bar diameter from its far-end distances.
            thirdStPt = thirdStPt.OffsetPoint(2 * _barDiam, _handleDirect);
            thirdEndPt = thirdEndPt.OffsetPoint(2 * _barDiam, _handleDirect);
            secondStartPt = secondStartPt.OffsetPoint(2 * _barDiam, _handleDirect);
            secondEndPt = secondEndPt.OffsetPoint(2 * _barDiam, _handleDirect);

            Curve firstCurve = firstStPt.NewLineBound(firstEndPt);
            Curve secondCurve = firstEndPt.NewLineBound(firstSecondStPt);
            Curve thirdCurve = firstSecondStPt.NewLineBound(firstSecondEndPt);
            Curve forthCurve = firstSecondEndPt.NewLineBound(firstStPt);
            Curve fifthCurve = thirdStPt.NewLineBound(thirdEndPt);
            Curve sixthCurve = thirdEndPt.NewLineBound(secondStartPt);
            Curve seventhCurve = secondStartPt.NewLineBound(secondEndPt);
            Curve eightCurve = secondEndPt.NewLineBound(thirdStPt);

            if (_barShape != BarShape.Welded)
            {
                firstCurve = firstCurve.LenthenCurve(_barDiam / 2, 0);
                forthCurve = forthCurve.LenthenCurve(0, _barDiam / 2);
                fifthCurve = fifthCurve.LenthenCurve(_barDiam / 2, 0);
                eightCurve = eightCurve.LenthenCurve(0, _barDiam / 2);
            }

            var firstLShapeCurves = new List<Curve>() { firstCurve, secondCurve, thirdCurve, forthCurve };
            var secondLShapeCurves = new List<Curve>() { fifthCurve, sixthCurve, seventhCurve, eightCurve };

            if (_barShape == BarShape.Welded)
            {
                firstLShapeCurves = GetWeldCurvesByPerimeter(firstLShapeCurves);
                secondLShapeCurves = GetWeldCurvesByPerimeter(secondLShapeCurves);
            }

            curves.Add(firstLShapeCurves);
            curves.Add(secondLShapeCurves);
        }

        return curves;
    }

    /// <summary>
    /// Computes the corners _pt1.._pt4 of a stirrup that wraps the chosen main bars. Horizontal
    /// positions come from the two chosen bar offsets. Vertical ones come from CurveShapeGenerator,
    /// given shape, row, usable height and covers. L and T sections may first cut the height to the
    /// flange. With a larger second bar type, the Adjust methods then nudge the corners. Every
    /// bar-position builder calls this first and reads the fields afterwards.
    /// </summary>
    private void GetStirrupCornerPoints(double lengthCoeff = -1)
    {
        var centerPoint = lengthCoeff != -1 ? _elementData.GetFaceCenterPointByWidthHeightAtParam(lengthCoeff) : GetBeamStartCenterPoint();
        var barDiam = _barDiam;
        // Half the stirrup bend diameter, used below as the clearance between a main bar and the
        // stirrup centerline.
        var bendRad = _rebarType.StirrupTieBendDiameter / 2;
        var height = _height;
        // The two indexes are ordered so that firstBar ≤ secondBar. IShape90 ignores them and
        // spans from the first to the last main bar.
        var firstBar = _firstBar <= _sndBar ? _firstBar : _sndBar;
        var secondBar = _firstBar <= _sndBar ? _sndBar : _firstBar;
        var distByFirstBar = _barShape == BarShape.IShape90
            ? _distFromCenter.First()
            : _distFromCenter[firstBar - 1];
        var distBySecondBar = _barShape == BarShape.IShape90
            ? _distFromCenter.Last()
            : _distFromCenter[secondBar - 1];

        (height, centerPoint) = CheckStirrupPtPosByBeamType(barDiam, bendRad, distByFirstBar, distBySecondBar, height, centerPoint);

        // Both ends without hooks ("-1" for both) mark the stirrup as full for the vertical offset
        // calculation.
        var isFull = _rebarStartHook == "-1" && _rebarEndHook == "-1";
        var (firstDistFromCenterByVert, secondDistFromCenterByVert) = CurveShapeGenerator.GetVerticalOffsetDistsForStirrupsColumnOrBeam(_barShape, _refBars, height, _topCover, _botCover, _verDist, _mainBarDiam, barDiam, bendRad, _uShapeLength, _extension, isFull);
        var verDistBy1 = firstDistFromCenterByVert;
        var verDistBy2 = secondDistFromCenterByVert;

        double distByFirstLine, distBySndLine;

        // IShape90 with a top extension runs past both section faces: width 0.3 and extension 0.05
        // give +0.2 and -0.2. When the height was cut to the flange, the flanged side or sides get
        // one more flange width.
        if (_barShape == BarShape.IShape90 && _extension > 0)
        {
            var sectionWidth = _beamType == SectionShape.Rect ? _width : _webWidth;
            var flangeOffsetTopPt = 0.0;
            var flangeOffsetBotPt = 0.0;
            // Height differs from _height only when CheckStirrupPtPosByBeamType limited the
            // stirrup to the flange.
            if (_beamType != SectionShape.Rect && !SolleRen.Utilities.DoubleUtilities.IsDoublesEqual(height, _height))
            {
                flangeOffsetTopPt = _beamType is SectionShape.LLeft or SectionShape.TInvertSym ? _flangeWidth : 0;
                flangeOffsetBotPt = _beamType is SectionShape.LRight or SectionShape.TInvertSym ? _flangeWidth : 0;
            }

            distByFirstLine = sectionWidth / 2 + _extension + flangeOffsetTopPt;
            distBySndLine = -sectionWidth / 2 - _extension - flangeOffsetBotPt;
        }
        else
        {
            // Otherwise each side sits half a stirrup bar plus the bend radius beyond its bar:
            // +facing from the first, -facing from the second. Offsets 0.1 and -0.1 with bar 0.01
            // and radius 0.02 give 0.125 and -0.125.
            distByFirstLine = distByFirstBar + barDiam / 2 + bendRad;
            distBySndLine = distBySecondBar - barDiam / 2 - bendRad;

            // IShape90 on rows other than the first clears the main bar by one stirrup bar plus
            // half a main bar, instead of the bend radius.
            if (_barShape == BarShape.IShape90 && _refBars != RowPosition.Top1 && _refBars != RowPosition.Bot1 &&
                _refBars != RowPosition.SeatTop1)
            {
                distByFirstLine = distByFirstBar + barDiam + _mainBarDiam / 2;
                distBySndLine = distBySecondBar - barDiam - _mainBarDiam / 2;
            }
        }

        // _pt1 and _pt2 take the second-bar line, _pt4 and _pt3 the first-bar line. Both pairs
        // start at the first vertical offset from the center and drop by the second.
        _pt1 = centerPoint.OffsetPoint(verDistBy1, _normal);
        _pt1 = _pt1.OffsetPoint(distBySndLine, _facingDirect);
        _pt2 = _pt1.OffsetPoint(verDistBy2, _normal.Negate());

        _pt4 = centerPoint.OffsetPoint(verDistBy1, _normal);
        _pt4 = _pt4.OffsetPoint(distByFirstLine, _facingDirect);
        _pt3 = _pt4.OffsetPoint(verDistBy2, _normal.Negate());

        // Corners move for a larger second bar type, except for IShape90 on center rows. The width
        // adjustment applies only to shapes other than IShape and IShape90. The handle-direction
        // shift applies to every shape that passes this test.
        if (_barDiamMax > _barDiam && (_barShape != BarShape.IShape90 || (_barShape == BarShape.IShape90 && _refBars != RowPosition.Center && _refBars != RowPosition.Center2 &&
                _refBars != RowPosition.Center3 && _refBars != RowPosition.Center4)))
        {

            if (_barShape != BarShape.IShape90 && _barShape != BarShape.IShape)
            {
                AdjustStirrupWidthByCover(height);
            }

            AdjustStirrupHeightByCover();
        }
    }

    /// <summary>
    /// Closed four-sided stirrup around the chosen main bars, running _pt1→_pt2→_pt3→_pt4→_pt1,
    /// with half a bar added at the start of the first side and the end of the last. Returns null
    /// if any side throws. The layout pass then returns no curves, and the solid pass drops the
    /// rebuilt stirrup.
    /// </summary>
    private List<Curve>? GetOShapeCurveAtStartByBarPos(double lengthCoeff = -1)
    {
        GetStirrupCornerPoints(lengthCoeff);

        Curve curve1;
        Curve curve2;
        Curve curve3;
        Curve curve4;

        try
        {
            curve1 = _pt1.NewLineBound(_pt2);
            curve2 = _pt2.NewLineBound(_pt3);
            curve3 = _pt3.NewLineBound(_pt4);
            curve4 = _pt4.NewLineBound(_pt1);
        }
        catch (Exception)
        {
            return null;
        }

        curve1 = curve1.LenthenCurve(_barDiam / 2, 0);
        curve4 = curve4.LenthenCurve(0, _barDiam / 2);

        return new List<Curve>() { curve1, curve2, curve3, curve4 };
    }

    /// <summary>
    /// Three-sided U, open between _pt4 and _pt1. Each free end is lengthened by half a bar only
    /// when its hook id is not "-1".
    /// </summary>
    private List<Curve>? GetUShapeVerCurveAtStartByBarPos(double lengthCoeff = -1)
    {
        GetStirrupCornerPoints(lengthCoeff);

        Curve curve1;
        Curve curve2;
        Curve curve3;

        try
        {
            curve1 = _pt1.NewLineBound(_pt2);
            curve2 = _pt2.NewLineBound(_pt3);
            curve3 = _pt3.NewLineBound(_pt4);
        }
        catch (Exception)
        {
            return null;
        }

        if (_rebarStartHook != "-1")
        {
            curve1 = curve1.LenthenCurve(_barDiam / 2, 0);
        }

        if (_rebarEndHook != "-1")
        {
            curve3 = curve3.LenthenCurve(0, _barDiam / 2);
        }

        return new List<Curve>() { curve1, curve2, curve3 };
    }

    /// <summary>
    /// The same U, but open between _pt2 and _pt3 and drawn _pt3→_pt4→_pt1→_pt2.
    /// </summary>
    private List<Curve>? GetUShapeVerInverseCurveAtStartByBarPos(double lengthCoeff = -1)
    {
        GetStirrupCornerPoints(lengthCoeff);

        Curve curve1;
        Curve curve2;
        Curve curve3;

        try
        {
            curve1 = _pt3.NewLineBound(_pt4);
            curve2 = _pt4.NewLineBound(_pt1);
            curve3 = _pt1.NewLineBound(_pt2);
        }
        catch (Exception)
        {
            return null;
        }

        if (_rebarStartHook != "-1")
        {
            curve1 = curve1.LenthenCurve(_barDiam / 2, 0);
        }

        if (_rebarEndHook != "-1")
        {
            curve3 = curve3.LenthenCurve(0, _barDiam / 2);
        }

        return new List<Curve>() { curve1, curve2, curve3 };
    }

    /// <summary>
    /// Single straight leg: the _pt2→_pt1 side when the hook side is Left, otherwise the _pt3→_pt4
    /// side.
    /// </summary>
    private Curve? GetIShapeCurveAtStartByBarPos(double lengthCoeff = -1)
    {
        GetStirrupCornerPoints(lengthCoeff);

        Curve curve;
        try
        {
            if (_hookSide == PositionName.Left)
            {
                curve = Line.CreateBound(_pt2, _pt1);
            }
            else
            {
                curve = Line.CreateBound(_pt3, _pt4);
            }
        }
        catch (Exception)
        {
            return null;
        }

        if (_rebarStartHook != "-1")
        {
            curve = curve.LenthenCurve(_barDiam / 2, 0);
        }

        if (_rebarEndHook != "-1")
        {
            curve = curve.LenthenCurve(0, _barDiam / 2);
        }

        return curve;
    }

    /// <summary>
    /// Single bar across the outline: _pt3→_pt2 for hook side Top, otherwise _pt4→_pt1.
    /// GetStirrupCornerPoints places these from the first to the last main bar, or past the faces
    /// when extended.
    /// </summary>
    private Curve? GetIShape90Curve(double lengthCoeff = -1)
    {
        GetStirrupCornerPoints(lengthCoeff);

        Curve curve;
        try
        {
            if (_hookSide == PositionName.Top)
            {
                curve = Line.CreateBound(_pt3, _pt2);
            }
            else
            {
                curve = Line.CreateBound(_pt4, _pt1);
            }
        }
        catch (Exception)
        {
            return null;
        }

        // Only first-row positions get the half-bar end extensions.
        if (_refBars is RowPosition.Top1 or RowPosition.Bot1 or RowPosition.SeatTop1)
        {
            if (_rebarStartHook != "-1")
            {
                curve = curve.LenthenCurve(_barDiam / 2, 0);
            }

            if (_rebarEndHook != "-1")
            {
                curve = curve.LenthenCurve(0, _barDiam / 2);
            }
        }

        return curve;
    }

    /// <summary>
    /// Closed stirrup split at a weld point into five pieces that start and end there. Top splits
    /// side _pt4–_pt1 and Bottom splits _pt2–_pt3, both shifting the point along -facing. Left
    /// splits _pt3–_pt4, shifting along the normal. Any other hook side splits _pt1–_pt2.
    /// </summary>
    private List<Curve>? GetWeldCurvesAtStartByBarPos(double lengthCoeff = -1)
    {
        GetStirrupCornerPoints(lengthCoeff);

        Curve curve1;
        Curve curve2;
        Curve curve3;
        Curve curve4;
        Curve curve5;

        try
        {
            if (_hookSide == PositionName.Top)
            {
                var pt5 = GetWeldPoint(_pt4, _pt1, _facingDirect.Negate());
                curve1 = pt5.NewLineBound(_pt1);
                curve2 = _pt1.NewLineBound(_pt2);
                curve3 = _pt2.NewLineBound(_pt3);
                curve4 = _pt3.NewLineBound(_pt4);
                curve5 = _pt4.NewLineBound(pt5);
            }
            else if (_hookSide == PositionName.Bottom)
            {
                var pt5 = GetWeldPoint(_pt2, _pt3, _facingDirect.Negate());
                curve1 = pt5.NewLineBound(_pt3);
                curve2 = _pt3.NewLineBound(_pt4);
                curve3 = _pt4.NewLineBound(_pt1);
                curve4 = _pt1.NewLineBound(_pt2);
                curve5 = _pt2.NewLineBound(pt5);
            }
            else if (_hookSide == PositionName.Left)
            {
                var pt5 = GetWeldPoint(_pt3, _pt4, _normal);
                curve1 = pt5.NewLineBound(_pt4);
                curve2 = _pt4.NewLineBound(_pt1);
                curve3 = _pt1.NewLineBound(_pt2);
                curve4 = _pt2.NewLineBound(_pt3);
                curve5 = _pt3.NewLineBound(pt5);
            }
            else
            {
                var pt5 = GetWeldPoint(_pt1, _pt2, _normal);
                curve1 = pt5.NewLineBound(_pt2);
                curve2 = _pt2.NewLineBound(_pt3);
                curve3 = _pt3.NewLineBound(_pt4);
                curve4 = _pt4.NewLineBound(_pt1);
                curve5 = _pt1.NewLineBound(pt5);
            }
        }
        catch (Exception)
        {
            return null;
        }

        return new List<Curve>() { curve1, curve2, curve3, curve4, curve5 };
    }

    /// <summary>
    /// Turns a four-sided perimeter loop into the five-piece welded form. The loop's corners are
    /// read as the endpoints of its first and third sides, and the same hook-side rules as the
    /// bar-position weld builder pick the split side. Returns null on failure, which makes the
    /// layout pass return no curves.
    /// </summary>
    private List<Curve> GetWeldCurvesByPerimeter(List<Curve> notWeldCurves)
    {
        var firstSt = notWeldCurves[0].GetEndPoint(0);
        var firstEnd = notWeldCurves[0].GetEndPoint(1);
        var thirdSt = notWeldCurves[2].GetEndPoint(0);
        var thirdEnd = notWeldCurves[2].GetEndPoint(1);

        Curve curve1;
        Curve curve2;
        Curve curve3;
        Curve curve4;
        Curve curve5;

        try
        {
            if (_hookSide == PositionName.Top)
            {
                var weldPt = GetWeldPoint(thirdEnd, firstSt, _facingDirect.Negate());
                curve1 = weldPt.NewLineBound(firstSt);
                curve2 = firstSt.NewLineBound(firstEnd);
                curve3 = firstEnd.NewLineBound(thirdSt);
                curve4 = thirdSt.NewLineBound(thirdEnd);
                curve5 = thirdEnd.NewLineBound(weldPt);
            }
            else if (_hookSide == PositionName.Bottom)
            {
                var weldPt = GetWeldPoint(firstEnd, thirdSt, _facingDirect.Negate());
                curve1 = weldPt.NewLineBound(thirdSt);
                curve2 = thirdSt.NewLineBound(thirdEnd);
                curve3 = thirdEnd.NewLineBound(firstSt);
                curve4 = firstSt.NewLineBound(firstEnd);
                curve5 = firstEnd.NewLineBound(weldPt);
            }
            else if (_hookSide == PositionName.Left)
            {
                var weldPt = GetWeldPoint(thirdSt, thirdEnd, _normal);
                curve1 = weldPt.NewLineBound(thirdEnd);
                curve2 = thirdEnd.NewLineBound(firstSt);
                curve3 = firstSt.NewLineBound(firstEnd);
                curve4 = firstEnd.NewLineBound(thirdSt);
                curve5 = thirdSt.NewLineBound(weldPt);
            }
            else
            {
                var weldPt = GetWeldPoint(firstSt, firstEnd, _normal);
                curve1 = weldPt.NewLineBound(firstEnd);
                curve2 = firstEnd.NewLineBound(thirdSt);
                curve3 = thirdSt.NewLineBound(thirdEnd);
                curve4 = thirdEnd.NewLineBound(firstSt);
                curve5 = firstSt.NewLineBound(weldPt);
            }
        }
        catch (Exception)
        {
            return null;
        }

        return new List<Curve>() { curve1, curve2, curve3, curve4, curve5 };
    }

    /// <summary>
    /// Builds the base outlines at the beam start. Then, per zone, derives a start distance along
    /// the beam, a bar count, a spacing, and whether copies advance along +handle or -handle. Each
    /// zone of each base outline becomes one list of stirrup copies. A shape with no builder for
    /// its row, such as UShape on Perimetro, leaves the base list empty and yields no curves.
    /// </summary>
    private List<List<List<Curve>>> GetMultipleStirrupCurves()
    {
        // Create a list of the stirrup curves through the centre of the stirrup where the rebar will be
        var stirrupCenterLines = new List<List<Curve>>();
        switch (_barShape)
        {
            case BarShape.OShape:
                if (_refBars == RowPosition.Perimetro)
                {
                    stirrupCenterLines = GetOShapeCurvesAtStartByPerimeter();
                }
                else
                {
                    stirrupCenterLines = new List<List<Curve>>()
                        { GetOShapeCurveAtStartByBarPos() };
                }
                break;
            case BarShape.UShape:
                if (_refBars != RowPosition.Perimetro)
                {
                    stirrupCenterLines = new List<List<Curve>> { GetUShapeVerCurveAtStartByBarPos() };
                }
                break;
            case BarShape.UShapeInverted:
                if (_refBars != RowPosition.Perimetro)
                {
                    stirrupCenterLines = new List<List<Curve>> { GetUShapeVerInverseCurveAtStartByBarPos() };
                }
                break;
            case BarShape.IShape:
                if (_refBars != RowPosition.Perimetro)
                {
                    stirrupCenterLines = new List<List<Curve>>() { GetIShapeCurveAtStartByBarPos() is { } iCurve ? new List<Curve> { iCurve } : null! };
                }
                break;
            case BarShape.IShape90:
                if (_refBars != RowPosition.Perimetro)
                {
                    stirrupCenterLines = new List<List<Curve>>() { GetIShape90Curve() is { } i90Curve ? new List<Curve> { i90Curve } : null! };
                }
                break;
            case BarShape.Welded:
                if (_refBars == RowPosition.Perimetro)
                {
                    stirrupCenterLines = GetOShapeCurvesAtStartByPerimeter();
                }
                else
                {
                    stirrupCenterLines = new List<List<Curve>>()
                        { GetWeldCurvesAtStartByBarPos() };
                }
                break;
        }

        // A null entry means a builder failed. The whole result is then empty rather than partial.
        if (stirrupCenterLines.Exists(x => x == null!))
        {
            return new List<List<List<Curve>>>();
        }

        var distFromCenter = new List<double>();
        var countFromCenter = new List<int>();
        var distBetweenBars = new List<double>();
        var incrSign = new List<bool>();

        // One-bar layout: a single run of bars. With _l1 equal to 1, it starts at the start offset
        // and advances. Otherwise it starts at the far end, pulled back by loop count × bar
        // diameter when there are two loops, and advances backward.
        if (_layoutType == BarLayoutType.OneBar)
        {
            if (_l1.IsDoublesEqual(1))
            {
                distFromCenter.Add(_startOffset);
                incrSign.Add(true);
            }
            else
            {
                var oneBarsDist = stirrupCenterLines.Count > 1
                    ? _beamLengthShort - stirrupCenterLines.Count * _barDiam - _endOffset
                    : _beamLengthShort - _endOffset;
                distFromCenter.Add(oneBarsDist);
                incrSign.Add(false);
            }

            // The count is the smaller of _l2 and the steps that fit. Length 6, offsets 0.05 and
            // step 0.2 give ceil(5.9 / 0.2) = 30, so _l2 = 10 yields 10 bars.
            var fullLength = _beamLengthShort - _startOffset - _endOffset;
            var stepsBetweenBars = !_step2.IsZero() ? Math.Ceiling(fullLength / _step2) : 1;
            var countByStep = _l2 <= stepsBetweenBars ? _l2 : stepsBetweenBars;
            countFromCenter.Add(ConvertDoubleToInt32(countByStep));
            distBetweenBars.Add(_step2);
        }
        else if (_layoutType == BarLayoutType.ThreeSteps)
        {
            var fullLength = _beamLengthShort - _startOffset - _endOffset;
            var stepsStart = _beamLengthShort * _l1 - _startOffset;
            var stepsMiddle = _beamLengthShort * _l2;
            var stepsEnd = _beamLengthShort * _l3 - _endOffset;
            // All three zones set: the start and end zones are sized in whole steps from their
            // offsets, and the middle zone gets the remaining length. Example: length 6, fractions
            // 0.25/0.5/0.25, offsets 0.05, steps 0.1/0.2/0.1 give 16 start bars from 0.05 to 1.55,
            // 16 end bars from 5.95 back to 4.45, and a remainder of 2.9.
            if (!_l1.IsZero() && !_l2.IsZero() && !_l3.IsZero())
            {
                // Rounding to 4 decimals before Ceiling keeps a value like 14.00000001 from
                // counting as 15.
                var countOfBarsAtFirstStep = Math.Ceiling(Math.Round(stepsStart / _step1, 4));
                var countOfBarsAtEndStep = Math.Ceiling(Math.Round(stepsEnd / _step3, 4));
                var firstStepByStep = !_step1.IsZero() ? _step1 * countOfBarsAtFirstStep : stepsStart;
                var endStepByStep = !_step3.IsZero() ? _step3 * countOfBarsAtEndStep : stepsEnd;
                var restOfLength = _beamLengthShort -
                                   (!_step1.IsZero() ? firstStepByStep + _startOffset : firstStepByStep) -
                                   (!_step3.IsZero() ? endStepByStep + _endOffset : endStepByStep);
                var countOfBarsAtMiddleStep = Math.Round(restOfLength / _step2, 4);
                var countOfBarsFirstStep = !_step1.IsZero() ? ConvertDoubleToInt32(countOfBarsAtFirstStep) + 1 : 1;
                // In the example, 2.9 / 0.2 = 14.5 converts to 14, because Convert.ToInt32 rounds
                // half to even. An exact whole count is reduced by one instead.
                var countOfBarsMiddleStep = !_step2.IsZero()
                    ? Math.Ceiling(countOfBarsAtMiddleStep) == countOfBarsAtMiddleStep
                        ? ConvertDoubleToInt32(countOfBarsAtMiddleStep) - 1
                        : ConvertDoubleToInt32(countOfBarsAtMiddleStep)
                    : 1;
                var countOfBarsEndStep = !_step3.IsZero() ? ConvertDoubleToInt32(countOfBarsAtEndStep) + 1 : 1;
                // With 14 bars the middle span is 0.2 × 13 = 2.6. The leftover 0.3 is split
                // evenly, so the middle zone runs from 0.05 + 1.5 + 0.15 = 1.70 to 4.30, 0.15 from
                // each neighbouring zone.
                var middleStepByStep = !_step2.IsZero() ? _step2 * (countOfBarsMiddleStep - 1) : restOfLength;
                var middleRestLength = restOfLength - middleStepByStep;
                // One middle bar is dropped when half the leftover is smaller than the start or
                // end step and the leftover is at most one middle step. In the example, 0.15 is
                // not below 0.1, so all bars stay.
                if ((middleRestLength / 2 < _step1 || middleRestLength / 2 < _step3) && middleRestLength <= _step2)
                {
                    countOfBarsMiddleStep -= 1;
                    middleStepByStep = _step2 * (countOfBarsMiddleStep - 1);
                }

                var distByFirstStep = _startOffset;
                var distByMiddleStep = _startOffset + firstStepByStep + (restOfLength - middleStepByStep) / 2;

                // With two loops, the middle start moves back by Count / 2 bar diameters (integer
                // division), and the end zone by Count bar diameters.
                if (stirrupCenterLines.Count > 1)
                    distByMiddleStep = _startOffset + firstStepByStep + (restOfLength - middleStepByStep) / 2 -
                                       stirrupCenterLines.Count / 2 * _barDiam;

                var distByEndStep = stirrupCenterLines.Count == 1
                    ? _beamLengthShort - _endOffset
                    : _beamLengthShort - _endOffset - stirrupCenterLines.Count * _barDiam;

                if (countOfBarsFirstStep > 0)
                {
                    countFromCenter.Add(countOfBarsFirstStep);
                    distFromCenter.Add(distByFirstStep);
                    incrSign.Add(true);
                    distBetweenBars.Add(_step1);
                }

                if (countOfBarsMiddleStep > 0)
                {
                    countFromCenter.Add(countOfBarsMiddleStep);
                    distFromCenter.Add(distByMiddleStep);
                    incrSign.Add(true);
                    distBetweenBars.Add(_step2);
                }

                if (countOfBarsEndStep > 0)
                {
                    countFromCenter.Add(countOfBarsEndStep);
                    distFromCenter.Add(distByEndStep);
                    incrSign.Add(false);
                    distBetweenBars.Add(_step3);
                }
            }
            else if (_l1.IsDoublesEqual(1))
            {
                // Whole length in the start zone. With two loops, the zone length becomes (full
                // length − loop count × bar) × _l1.
                if (stirrupCenterLines.Count != 1)
                    stepsStart = (fullLength - stirrupCenterLines.Count * _barDiam) * _l1;
                // If the length is not a whole number of steps, ceil(steps) bars advance from the
                // start and one extra bar with spacing 0 sits at the far end. For example, 5.95 /
                // 0.2 = 29.75 gives 30 bars from 0.05 to 5.85 plus one at 5.95. A whole number n
                // gives n + 1 bars.
                if (Math.Ceiling(Math.Round(stepsStart / _step1, 4)) != Math.Round(stepsStart / _step1, 4))
                {
                    var countOfBars1 = Math.Ceiling(Math.Round(stepsStart / _step1, 4));
                    var count1 = !_step1.IsZero() ? ConvertDoubleToInt32(countOfBars1) : 1;
                    var count2 = 1;
                    var dist1 = _startOffset;
                    var dist2 = stirrupCenterLines.Count == 1
                        ? _beamLengthShort - _endOffset
                        : _beamLengthShort - _endOffset - stirrupCenterLines.Count * _barDiam;
                    countFromCenter.Add(count1);
                    countFromCenter.Add(count2);
                    distFromCenter.Add(dist1);
                    distFromCenter.Add(dist2);
                    incrSign.Add(true);
                    incrSign.Add(false);
                    distBetweenBars.Add(_step1);
                    distBetweenBars.Add(0);
                }
                else
                {
                    var countOfBars1 = Math.Ceiling(Math.Round(stepsStart / _step1, 4));
                    var count1 = !_step1.IsZero() ? ConvertDoubleToInt32(countOfBars1) + 1 : 1;
                    var dist1 = _startOffset;
                    countFromCenter.Add(count1);
                    distFromCenter.Add(dist1);
                    incrSign.Add(true);
                    distBetweenBars.Add(_step1);
                }
            }
            else if (_l2.IsDoublesEqual(1))
            {
                // Same as the _l1 = 1 case, using the middle fraction and _step2.
                if (stirrupCenterLines.Count != 1)
                {
                    stepsMiddle = (fullLength - stirrupCenterLines.Count * _barDiam) * _l2;
                }

                if (Math.Ceiling(Math.Round(stepsMiddle / _step2, 4)) != Math.Round(stepsMiddle / _step2, 4))
                {
                    var countOfBars1 = Math.Ceiling(Math.Round(stepsMiddle / _step2, 4));
                    var count1 = !_step2.IsZero() ? ConvertDoubleToInt32(countOfBars1) : 1;
                    var count2 = 1;
                    var dist1 = _startOffset;
                    var dist2 = stirrupCenterLines.Count == 1
                        ? _beamLengthShort - _endOffset
                        : _beamLengthShort - _endOffset - stirrupCenterLines.Count * _barDiam;
                    countFromCenter.Add(count1);
                    countFromCenter.Add(count2);
                    distFromCenter.Add(dist1);
                    distFromCenter.Add(dist2);
                    incrSign.Add(true);
                    incrSign.Add(false);
                    distBetweenBars.Add(_step2);
                    distBetweenBars.Add(0);
                }
                else
                {
                    var countOfBars1 = Math.Ceiling(Math.Round(stepsMiddle / _step2, 4));
                    var count1 = !_step2.IsZero() ? ConvertDoubleToInt32(countOfBars1) + 1 : 1;
                    var dist1 = _startOffset;
                    countFromCenter.Add(count1);
                    distFromCenter.Add(dist1);
                    incrSign.Add(true);
                    distBetweenBars.Add(_step2);
                }
            }
            else if (_l3.IsDoublesEqual(1))
            {
                // Same as the _l1 = 1 case, using the end fraction and _step3.
                if (stirrupCenterLines.Count != 1)
                    stepsEnd = (fullLength - stirrupCenterLines.Count * _barDiam) * _l3;
                if (Math.Ceiling(Math.Round(stepsEnd / _step3, 4)) != Math.Round(stepsEnd / _step3, 4))
                {
                    var countOfBars1 = Math.Ceiling(Math.Round(stepsEnd / _step3, 4));
                    var count1 = !_step3.IsZero() ? ConvertDoubleToInt32(countOfBars1) : 1;
                    var count2 = 1;
                    var dist1 = _startOffset;
                    var dist2 = stirrupCenterLines.Count == 1
                        ? _beamLengthShort - _endOffset
                        : _beamLengthShort - _endOffset - stirrupCenterLines.Count * _barDiam;
                    countFromCenter.Add(count1);
                    countFromCenter.Add(count2);
                    distFromCenter.Add(dist1);
                    distFromCenter.Add(dist2);
                    incrSign.Add(true);
                    incrSign.Add(false);
                    distBetweenBars.Add(_step3);
                    distBetweenBars.Add(0);
                }
                else
                {
                    var countOfBars1 = Math.Ceiling(Math.Round(stepsEnd / _step3, 4));
                    var count1 = !_step3.IsZero() ? ConvertDoubleToInt32(countOfBars1) + 1 : 1;
                    var dist1 = _startOffset;
                    countFromCenter.Add(count1);
                    distFromCenter.Add(dist1);
                    incrSign.Add(true);
                    distBetweenBars.Add(_step3);
                }
            }
            else if (_l1.IsZero())
            {
                var count1 = Math.Ceiling(Math.Round((stepsMiddle - _startOffset) / _step2, 4));
                var dist1byStep1 = !_step2.IsZero() ? _step2 * count1 : stepsMiddle;
                var count2 = Math.Ceiling(Math.Round((_beamLengthShort - dist1byStep1 - _endOffset) / _step3, 4));
                var countAtLastStep1 = !_step2.IsZero()
                    ? _step2 >= _step3 ? ConvertDoubleToInt32(count1) : ConvertDoubleToInt32(count1) + 1
                    : 1;
                var countAtLastStep2 = !_step3.IsZero()
                    ? _step2 >= _step3 ? ConvertDoubleToInt32(count2) + 1 : ConvertDoubleToInt32(count2)
                    : 1;
                var dist1byStep2 = _startOffset;
                var dist2byStep2 = stirrupCenterLines.Count == 1
                    ? _beamLengthShort - _endOffset
                    : _beamLengthShort - _endOffset - stirrupCenterLines.Count * _barDiam;
                countFromCenter.Add(countAtLastStep1);
                countFromCenter.Add(countAtLastStep2);
                distFromCenter.Add(dist1byStep2);
                distFromCenter.Add(dist2byStep2);
                incrSign.Add(true);
                incrSign.Add(false);
                distBetweenBars.Add(_step2);
                distBetweenBars.Add(_step3);
            }
            else if (_l2.IsZero())
            {
                var count1 = Math.Ceiling(Math.Round(stepsStart / _step1, 4));
                var dist1byStep1 = !_step1.IsZero() ? _step1 * count1 : stepsStart;
                var count2 = Math.Ceiling(Math.Round((_beamLengthShort - dist1byStep1 - _endOffset) / _step3, 4));
                var countAtLastStep1 = !_step1.IsZero()
                    ? _step1 >= _step3 ? ConvertDoubleToInt32(count1) : ConvertDoubleToInt32(count1) + 1
                    : 1;
                var countAtLastStep2 = !_step3.IsZero()
                    ? _step1 >= _step3 ? ConvertDoubleToInt32(count2) + 1 : ConvertDoubleToInt32(count2)
                    : 1;
                var dist1byStep2 = _startOffset;
                var dist2byStep2 = stirrupCenterLines.Count == 1
                    ? _beamLengthShort - _endOffset
                    : _beamLengthShort - _endOffset - stirrupCenterLines.Count * _barDiam;
                countFromCenter.Add(countAtLastStep1);
                countFromCenter.Add(countAtLastStep2);
                distFromCenter.Add(dist1byStep2);
                distFromCenter.Add(dist2byStep2);
                incrSign.Add(true);
                incrSign.Add(false);
                distBetweenBars.Add(_step1);
                distBetweenBars.Add(_step3);
            }
            else
            {
                var count1 = Math.Ceiling(Math.Round(stepsStart / _step1, 4));
                var dist1byStep1 = !_step1.IsZero() ? _step1 * count1 : stepsStart;
                var count2 = Math.Ceiling(Math.Round((_beamLengthShort - dist1byStep1 - _endOffset) / _step2, 4));
                var countAtLastStep1 = !_step1.IsZero()
                    ? _step1 >= _step2 ? ConvertDoubleToInt32(count1) : ConvertDoubleToInt32(count1) + 1
                    : 1;
                var countAtLastStep2 = !_step2.IsZero()
                    ? _step1 >= _step2 ? ConvertDoubleToInt32(count2) + 1 : ConvertDoubleToInt32(count2)
                    : 1;
                var dist1byStep2 = _startOffset;
                var dist2byStep2 = stirrupCenterLines.Count == 1
                    ? _beamLengthShort - _endOffset
                    : _beamLengthShort - _endOffset - stirrupCenterLines.Count * _barDiam;
                countFromCenter.Add(countAtLastStep1);
                countFromCenter.Add(countAtLastStep2);
                distFromCenter.Add(dist1byStep2);
                distFromCenter.Add(dist2byStep2);
                incrSign.Add(true);
                incrSign.Add(false);
                distBetweenBars.Add(_step1);
                distBetweenBars.Add(_step2);
            }
        }
        else
        {
            // Example: length 6, _l1 0.2 and start offset 0.05 start the zone at max(0.05, 1.2) =
            // 1.2.
            var firstStepByLength = _startOffset >= _beamLengthShort * _l1 ? _startOffset : _beamLengthShort * _l1;
            var endStepByLength = _endOffset >= _beamLengthShort * _l3 ? _endOffset : _beamLengthShort * _l3;
            var restLength = _beamLengthShort - firstStepByLength - endStepByLength;
            // Non-whole step count. Centered mode spreads ceil(n) bars symmetrically: rest 2.9
            // with step 0.2 gives 15 bars spanning 2.8, starting 0.05 inside the zone. Otherwise
            // ceil(n) bars advance from the start and one more sits at the zone's far end.
            if (Math.Ceiling(Math.Round(restLength / _step2, 4)) != Math.Round(restLength / _step2, 4))
            {
                var bars = Math.Ceiling(Math.Round(restLength / _step2, 4));
                if (_centered)
                {
                    var roundedBars = ConvertDoubleToInt32(bars);
                    var length = (bars - 1) * _step2;
                    var start = firstStepByLength + (restLength - length) / 2;
                    distFromCenter.Add(start);
                    countFromCenter.Add(roundedBars);
                    incrSign.Add(true);
                    distBetweenBars.Add(_step2);
                }
                else
                {
                    var roundedBars = ConvertDoubleToInt32(bars);
                    var count2 = 1;
                    var distByCenter = firstStepByLength;
                    var distToNearLine = stirrupCenterLines.Count == 1
                        ? _beamLengthShort - endStepByLength
                        : _beamLengthShort - endStepByLength - stirrupCenterLines.Count * _barDiam;
                    countFromCenter.Add(roundedBars);
                    countFromCenter.Add(count2);
                    distFromCenter.Add(distByCenter);
                    distFromCenter.Add(distToNearLine);
                    incrSign.Add(true);
                    incrSign.Add(false);
                    distBetweenBars.Add(_step2);
                    distBetweenBars.Add(0);
                }
            }
            else
            {
                // Here the step count is whole, so count + 1 bars span the zone with one at each
                // end.
                var count = Math.Ceiling(Math.Round(restLength / _step2, 4));
                var roundedCount = count == Math.Round(restLength / _step2, 4)
                    ? ConvertDoubleToInt32(count) + 1
                    : ConvertDoubleToInt32(count);
                distFromCenter.Add(firstStepByLength);
                countFromCenter.Add(roundedCount);
                incrSign.Add(true);
                distBetweenBars.Add(_step2);
            }
        }

        var multipleCurves = new List<List<List<Curve>>>();

        // Output order: for each base outline, one group per zone, each holding that zone's
        // stirrup copies.
        foreach (var centerLine in stirrupCenterLines)
        {
            for (int i = 0; i < distFromCenter.Count; i++)
            {
                // Zones with a zero count are skipped, including counts that ConvertDoubleToInt32
                // turned into 0.
                if (DoubleUtilities.IsZero(countFromCenter[i])) continue;
                var curvesByCount = new List<List<Curve>>();
                // The first copy sits distFromCenter along +handle from the base outline. Each
                // further copy is offset from the previous one by the zone spacing, in the zone's
                // direction.
                var initialCurves = CurveShapeGenerator.GetCurvesOffsetByDirection(centerLine, distFromCenter[i], _handleDirect);
                curvesByCount.Add(initialCurves);

                var normalIncrBySide = incrSign[i] ? _handleDirect : _handleDirect.Negate();

                for (int j = 0; j < countFromCenter[i] - 1; j++)
                {
                    // A zero spacing marks a single closing bar, so no further copies are made.
                    if (distBetweenBars[i] == 0)
                    {
                        continue;
                    }

                    initialCurves = CurveShapeGenerator.GetCurvesOffsetByDirection(initialCurves, distBetweenBars[i], normalIncrBySide);
                    curvesByCount.Add(initialCurves);
                }

                // Backward zones are reversed so their copies come in increasing distance order.
                // The one-bar layout with _l1 zero keeps far-to-near order.
                if (!incrSign[i])
                {
                    if (_layoutType != BarLayoutType.OneBar || !_l1.IsZero())
                    {
                        curvesByCount.Reverse();
                    }
                }

                multipleCurves.Add(curvesByCount);
            }
        }

        return multipleCurves;

    }

    /// <summary>
    /// Checks each stirrup copy against the beam solid. Copies the solid cuts shorter are replaced
    /// by an outline rebuilt from the section at that copy's position, and copies whose section has
    /// no shape are dropped. The grouping of the layout pass is kept. Rebuilding overwrites the
    /// section fields and corners, so later rebuilds start from the last section read.
    /// </summary>
    private List<List<List<Curve>>> GetMultipleStirrupCurvesBySolid()
    {
        var curvesAll = GetMultipleStirrupCurves();
        var multipleCurves = new List<List<List<Curve>>>();

        foreach (var curves in curvesAll)
        {
            var multipleCurvesByCurves = new List<List<Curve>>();

            for (int i = 0; i < curves.Count; i++)
            {
                var splittedCurves = new List<Curve>();

                foreach (var curve in curves[i])
                {
                    try
                    {
                        // Pieces inside the solid are collected per copy. A curve whose
                        // intersection throws is kept whole.
                        foreach (Curve item in _instanceSolid.IntersectWithCurve(curve, null))
                        {
                            splittedCurves.Add(item);
                        }
                    }
                    catch (Exception)
                    {
                        splittedCurves.Add(curve);
                    }
                }

                var oldTotalLength = 0.0;
                var newTotalLength = 0.0;

                // Each length is rounded to 4 decimals before summing, so tiny numeric differences
                // do not count as a cut.
                curves[i].ForEach(x => oldTotalLength += Math.Round(x.Length, 4));
                if (splittedCurves.Count != 0)
                    splittedCurves.ForEach(x => newTotalLength += Math.Round(x.Length, 4));

                if (newTotalLength == 0) // Check case Bottom two steps, when rebar does not exits
                {
                    multipleCurvesByCurves.Add(curves[i]);
                }
                else if (oldTotalLength == newTotalLength) // Check case when rebar exists but solid the same length 
                {
                    multipleCurvesByCurves.Add(curves[i]);
                }
                else // When solid not the same length 
                {
                    // Cut case. The location curve, lengthened by a third at each end, gives the
                    // distance between the projections of _startPt and of the first piece inside
                    // the solid. That distance divided by the short length, rounded to 7 decimals,
                    // is the length parameter: 1.5 on a 6.0 beam gives 0.25.
                    var newTempLine = _locCurve.LenthenCurve(_locCurve.Length / 3, _locCurve.Length / 3);
                    var newStartLine = splittedCurves[0].GetEndPoint(0);
                    var newStirrupStPt = ProjectionUtils.GetPointProjected(newTempLine, newStartLine);
                    var oldStirrupStPt = ProjectionUtils.GetPointProjected(newTempLine, _startPt);

                    var distToStirrup = Math.Round(oldStirrupStPt.GetDistance(newStirrupStPt) / _beamLengthShort, 7);

                    // A new collector at that parameter supplies the local section. If it reports
                    // no shape, nothing is added for this copy.
                    var newBeamData =
                        new BeamDataCollector(_elementData.SelectedElement, distToStirrup, false);

                    _beamType = newBeamData.BeamType;
                    _height = newBeamData.Height;
                    _width = newBeamData.Width;
                    _flangeHeight = newBeamData.FlangeHeight;
                    _flangeWidth = newBeamData.FlangeWidth;
                    _webWidth = newBeamData.WebWidth;

                    if (_beamType != SectionShape.None)
                    {
                        // Perimeter rows add every rebuilt loop at that position directly.
                        // Bar-position rows replace the cut pieces with one rebuilt outline.
                        switch (_barShape)
                        {
                            case BarShape.OShape:
                                if (_refBars == RowPosition.Perimetro)
                                {
                                    multipleCurvesByCurves.AddRange(GetOShapeCurvesAtStartByPerimeter(distToStirrup));
                                }
                                else
                                {
                                    splittedCurves = GetOShapeCurveAtStartByBarPos(distToStirrup);
                                }
                                break;
                            case BarShape.UShape:
                                if (_refBars != RowPosition.Perimetro)
                                {
                                    splittedCurves = GetUShapeVerCurveAtStartByBarPos(distToStirrup);
                                }
                                break;
                            case BarShape.UShapeInverted:
                                if (_refBars != RowPosition.Perimetro)
                                {
                                    splittedCurves = GetUShapeVerInverseCurveAtStartByBarPos(distToStirrup);
                                }
                                break;
                            case BarShape.IShape:
                                if (_refBars != RowPosition.Perimetro)
                                {
                                    splittedCurves = GetIShapeCurveAtStartByBarPos(distToStirrup) is { } iCurveAt ? new List<Curve> { iCurveAt } : null!;
                                }
                                break;
                            case BarShape.IShape90:
                                if (_refBars != RowPosition.Perimetro)
                                {
                                    splittedCurves = GetIShape90Curve(distToStirrup) is { } i90CurveAt ? new List<Curve> { i90CurveAt } : null!;
                                }
                                break;
                            case BarShape.Welded:
                                if (_refBars == RowPosition.Perimetro)
                                {
                                    multipleCurvesByCurves.AddRange(GetOShapeCurvesAtStartByPerimeter(distToStirrup));
                                }
                                else
                                {
                                    splittedCurves = GetWeldCurvesAtStartByBarPos(distToStirrup);
                                }
                                break;
                            case BarShape.OShape45:
                                break;
                            case BarShape.UShape90:
                                break;
                            default:
                                break;
                        }

                        // A null rebuilt outline is not added, so that copy disappears from its
                        // group.
                        if (_refBars != RowPosition.Perimetro && splittedCurves != null)
                        {
                            multipleCurvesByCurves.Add(splittedCurves);
                        }
                    }
                }
            }

            // Each input group yields one output group, which is empty when all its copies were
            // dropped.
            multipleCurves.Add(multipleCurvesByCurves);
        }

        return multipleCurves;
    }

    /// <summary>
    /// Public entry point. Runs the solid pass, then regroups its stirrup lists with
    /// CurveShapeGenerator, first by length (passing false) and then by distance (passing 0).
    /// </summary>
    public List<List<List<Curve>>> GetStirrupMultipleCurvesGrouped()
    {
        var multipleStirCurves = GetMultipleStirrupCurvesBySolid();
        var groupByDist = CurveShapeGenerator.GetColumnCurvesGroupByLength(multipleStirCurves, false);
        var groupByDistBetweenCurves = CurveShapeGenerator.GetCurvesGroupByDistance(groupByDist, 0);
        return groupByDistBetweenCurves;
    }

    /// <summary>
    /// Convert.ToInt32 rounds to nearest with ties to even (14.5 → 14, 15.5 → 16). Values outside
    /// int range, infinity and NaN throw OverflowException and become 0.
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
    /// Adapts corner placement to L and inverted-T sections. For L sections, the center moves half
    /// the flange overhang toward the web, e.g. width 0.6 and web 0.3 give 0.15. If a chosen bar
    /// lies beyond the web's usable half-width on a flange side, or the row is a seat row, the
    /// height becomes the flange height and the center drops by half the difference. Other shapes
    /// return the inputs unchanged.
    /// </summary>
    private (double, XYZ) CheckStirrupPtPosByBeamType(double barDiam, double bendRad, double distByFirstBar, double distBySecondBar, double height, XYZ centerPt)
    {
        if (_beamType == SectionShape.LRight)
        {
            var widthOffset1 = (_width - _webWidth) / 2;
            double widthOffset2;
            if (_refBars is RowPosition.Center or RowPosition.Center2 or RowPosition.Center3 or RowPosition.Center4)
            {
                // Usable half-width is half the web less the cover, one stirrup bar, and either
                // half a main bar (center rows) or the bend radius. Web 0.3, cover 0.04, bar 0.01
                // and radius 0.02 give 0.08.
                widthOffset2 = Math.Round(_webWidth / 2 - _rightCover - barDiam - _mainBarDiam / 2, 4);
            }
            else
            {
                widthOffset2 = Math.Round(_webWidth / 2 - _rightCover - barDiam - bendRad, 4);
            }

            // For LRight the flange lies on the -facing side, so only negative offsets past the
            // limit count.
            if (distByFirstBar < 0 && Math.Abs(Math.Round(distByFirstBar, 4)) > widthOffset2 ||
                distBySecondBar < 0 && Math.Abs(Math.Round(distBySecondBar, 4)) > widthOffset2 ||
                _refBars is RowPosition.SeatTop1 or RowPosition.SeatTop2 or RowPosition.SeatTop3)
            {
                height = _flangeHeight;
                centerPt = centerPt.OffsetPoint(_height / 2 - _flangeHeight / 2, _normal.Negate());
            }

            centerPt = centerPt.OffsetPoint(widthOffset1, _facingDirect);
        }
        else if (_beamType == SectionShape.LLeft)
        {
            var widthOffset1 = (_width - _webWidth) / 2;
            double widthOffset2;
            if (_refBars is RowPosition.Center or RowPosition.Center2 or RowPosition.Center3 or RowPosition.Center4)
            {
                widthOffset2 = Math.Round(_webWidth / 2 - _leftCover - barDiam - _mainBarDiam / 2, 4);
            }
            else
            {
                widthOffset2 = Math.Round(_webWidth / 2 - _leftCover - barDiam - bendRad, 4);
            }

            // Mirror of LRight: only positive offsets past the limit count.
            if (distByFirstBar > 0 && Math.Abs(Math.Round(distByFirstBar, 4)) > widthOffset2 ||
                distBySecondBar > 0 && Math.Abs(Math.Round(distBySecondBar, 4)) > widthOffset2 ||
                _refBars is RowPosition.SeatTop1 or RowPosition.SeatTop2 or RowPosition.SeatTop3)
            {
                height = _flangeHeight;
                centerPt = centerPt.OffsetPoint(_height / 2 - _flangeHeight / 2, _normal.Negate());
            }

            centerPt = centerPt.OffsetPoint(widthOffset1, _facingDirect.Negate());

        }
        else if (_beamType == SectionShape.TInvertSym)
        {
            double widthOffsetLeft;
            double widthOffsetRight;
            if (_refBars is RowPosition.Center or RowPosition.Center2 or RowPosition.Center3 or RowPosition.Center4)
            {
                widthOffsetLeft = Math.Round(_webWidth / 2 - _leftCover - barDiam - _mainBarDiam / 2, 4);
                widthOffsetRight = Math.Round(_webWidth / 2 - _rightCover - barDiam - _mainBarDiam / 2, 4);
            }
            else
            {
                widthOffsetLeft = Math.Round(_webWidth / 2 - _leftCover - barDiam - bendRad, 4);
                widthOffsetRight = Math.Round(_webWidth / 2 - _rightCover - barDiam - bendRad, 4);

            }

            // Both sides have flanges here. A positive offset is checked against the left limit
            // and a negative one against the right.
            var check1 = distByFirstBar >= 0
                ? Math.Abs(Math.Round(distByFirstBar, 4)) > widthOffsetLeft
                : Math.Abs(Math.Round(distByFirstBar, 4)) > widthOffsetRight;
            var check2 = distBySecondBar >= 0
                ? Math.Abs(Math.Round(distBySecondBar, 4)) > widthOffsetLeft
                : Math.Abs(Math.Round(distBySecondBar, 4)) > widthOffsetRight;

            if (check1 || check2 ||
                _refBars is RowPosition.SeatTop1 or RowPosition.SeatTop2 or RowPosition.SeatTop3)
            {
                height = _flangeHeight;
                centerPt = centerPt.OffsetPoint(_height / 2 - _flangeHeight / 2, _normal.Negate());
            }
        }

        return (height, centerPt);
    }
    /// <summary>
    /// Moves both side pairs by half the gap between the stirrup's outer width and the clear width
    /// between covers. This happens only when that half gap is no more than the extra room of the
    /// larger bar type. Example: clear 0.22 and outer 0.21 leave 0.005; bend diameters 0.04/0.03
    /// and bars 0.014/0.01 allow 0.009, so each side moves 0.005.
    /// </summary>
    private void AdjustStirrupWidthByCover(double height)
    {
        var freeSpace = Math.Round(_pt1.GetDistance(_pt4) + _barDiam, 4);
        // The web width applies only to a flanged section whose stirrup keeps the full height. A
        // rectangle or a flange-height stirrup uses the full width.
        var minDist = height == _height && _beamType != SectionShape.Rect
            ? Math.Round(_webWidth - _leftCover - _rightCover, 4)
            : Math.Round(_width - _leftCover - _rightCover, 4);
        var distToStirrup = (minDist - freeSpace) / 2;
        var maxBarDiam = (_rebarTypeMax.StirrupTieBendDiameter - _rebarType.StirrupTieBendDiameter) / 2 + (_barDiamMax - _barDiam);
        // A negative half gap also passes this test and moves the sides the opposite way.
        if (distToStirrup <= maxBarDiam)
        {
            _pt1 = _pt1.OffsetPoint(distToStirrup, _facingDirect.Negate());
            _pt2 = _pt2.OffsetPoint(distToStirrup, _facingDirect.Negate());
            _pt3 = _pt3.OffsetPoint(distToStirrup, _facingDirect);
            _pt4 = _pt4.OffsetPoint(distToStirrup, _facingDirect);
        }
    }

    /// <summary>
    /// Shifts the corners along the handle direction by the diameter difference: _pt1 and _pt4
    /// toward -handle, _pt2 and _pt3 toward +handle.
    /// </summary>
    private void AdjustStirrupHeightByCover()
    {
        var barDiamCheck = _barDiamMax != _barDiam;
        var barDiamDiff = _barDiamMax - _barDiam;

        if (barDiamCheck)
        {
            _pt1 = _pt1.OffsetPoint(barDiamDiff, _handleDirect.Negate());
            _pt2 = _pt2.OffsetPoint(barDiamDiff, _handleDirect);
            _pt3 = _pt3.OffsetPoint(barDiamDiff, _handleDirect);
            _pt4 = _pt4.OffsetPoint(barDiamDiff, _handleDirect.Negate());
        }
    }

    /// <summary>
    /// Keeps the configured weld offset only while its magnitude is below half the side less half
    /// the bend diameter and half the bar. Side 0.3, bend diameter 0.04 and bar 0.01 give a limit
    /// of 0.125, so 0.1 is kept and 0.13 becomes 0.
    /// </summary>
    private double GetWeldOffset(XYZ startPt, XYZ endPt)
    {
        var distOnSide = startPt.GetDistance(endPt);
        var bendRad = _rebarType.StirrupTieBendDiameter;
        return !Math.Abs(_weldOffset).IsLessAndNotEqual(distOnSide / 2 - bendRad / 2 - _rebarType.BarModelDiameter / 2)
            ? 0
            : _weldOffset;

    }

    /// <summary>
    /// The weld point is the side's midpoint, moved by the checked offset along the given
    /// direction. The weld builders pass -facing for Top and Bottom, and the normal for the other
    /// sides.
    /// </summary>
    private XYZ GetWeldPoint(XYZ startPt, XYZ endPt, XYZ offsetDirection)
    {
        var weldPt = PointUtils.GetMiddlePoint(startPt, endPt);
        var weldOffsetDist = GetWeldOffset(startPt, endPt);
        if (!weldOffsetDist.IsZero())
        {
            weldPt = weldPt.OffsetPoint(weldOffsetDist, offsetDirection);
        }

        return weldPt;
    }
}
