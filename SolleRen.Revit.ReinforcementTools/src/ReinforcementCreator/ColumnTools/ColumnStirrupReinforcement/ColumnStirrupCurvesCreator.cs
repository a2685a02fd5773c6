/*
 * Builds the curve geometry of column stirrups in a Revit model from a stirrup configuration,
 * cover values, main bar positions and the column's section data. GetStirrupMultipleCurvesGrouped
 * drives the chain. First a cross-section template is built for each stirrup loop, either around
 * the cover perimeter or around chosen main bars. The template is then copied along the column
 * normal in one, two or three spacing zones, trimmed against the column solid, and rebuilt from
 * the local section wherever it was cut. The start point, measured column length and corner points
 * live in fields: the template builders write them and the layout code reads them afterwards, so a
 * template must exist before zones are laid out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using SolleRen.Geometry;
using SolleRen.Revit.ReinforcementTools.ReinforcementCreator.DataCollectors;
using SolleRen.Revit.ReinforcementTools.ReinforcementCreator.CommonTools;
using SolleRen.Utilities;
using SolleRen.Revit.ReinforcementTools.Enums;
// ReSharper disable PossibleNullReferenceException

namespace SolleRen.Revit.ReinforcementTools.ReinforcementCreator.ColumnTools.ColumnStirrupReinforcement;

/// <summary>
/// One instance serves one column and one stirrup configuration. The constructor copies its inputs
/// into fields, and the section fields are overwritten later when the solid pass finds a cut
/// stirrup, so an instance carries that changed state into every later template it builds.
/// </summary>
public class ColumnStirrupCurvesCreator
{
    //Model
    private readonly Element _element;
    /// <summary>
    /// Source of the section type and dimensions, the three direction vectors, the solid, the
    /// location curve and the face centre points used to place templates.
    /// </summary>
    private readonly ColumnDataCollector _elementData;
    private readonly RebarBarType _rebarType;
    private readonly RebarBarType _rebarTypeMax;
    private readonly string _rebarStartHook;
    private readonly string _rebarEndHook;
    private readonly BarLayoutType _layoutType;
    private readonly BarShape _barShape;
    private readonly RowPosition _refBars;
    private readonly double _topCover;
    private readonly double _botCover;
    private readonly double _leftCover;
    private readonly double _rightCover;
    private readonly double _topExtension;
    private readonly double _uShapeLength;
    /// <summary>
    /// Outside the OneBar layout these are fractions of the column run length for the start, middle
    /// and end zones. In OneBar, _l1 == 1 places the stirrup at the start, _l3 == 1 flips its
    /// offset direction, and _l2 caps the stirrup count.
    /// </summary>
    private readonly double _l1;
    private readonly double _l2;
    private readonly double _l3;
    /// <summary>
    /// Spacing between neighbouring stirrups inside the matching zone; a zero spacing makes the
    /// zone fall back to a single stirrup in most branches.
    /// </summary>
    private readonly double _step1;
    private readonly double _step2;
    private readonly double _step3;
    private readonly double _startOffset;
    private readonly double _endOffset;
    private readonly double _offset;
    /// <summary>
    /// Corner at which a closed loop starts; 1 keeps the order the builders create, other values go
    /// to the hook-position helpers.
    /// </summary>
    private readonly int _hookPosition;
    private readonly PositionName _hookSide;
    private readonly double _weldOffset;
    private readonly bool _centered;
    /// <summary>
    /// Side offsets move stirrup sides inward from their computed position and are clamped by
    /// AdjustStirrupPointsByOffsets and AdjustStirrupBySideOffsets so opposite sides cannot pass
    /// each other.
    /// </summary>
    private readonly double _leftOffset;
    private readonly double _rightOffset;
    private readonly double _bottomOffset;
    private readonly double _topOffset;
    /// <summary>
    /// One-based indices into _distFromCenter choosing the two main bars a by-position stirrup
    /// wraps; the constructor replaces an index larger than the list count with 1.
    /// </summary>
    private readonly int _firstBar;
    private int _sndBar;
    /// <summary>
    /// Signed main bar distances from the section centre along the handle direction, with their
    /// signs flipped by ReverseDistsList in the constructor.
    /// </summary>
    private readonly List<double> _distFromCenter;
    private readonly double _verDist;
    private readonly double _mainBarDiam;
    private readonly SectionShape _mainBarSection;
    /// <summary>
    /// Main bar rotation in degrees, used only to turn the round stirrup so its start follows the
    /// bars.
    /// </summary>
    private readonly double _rotate;
    private readonly RebarBarType _barTypeByMinDiam;
    /// <summary>
    /// Bend diameter used instead of the bar type's stirrup bend diameter when the stirrup uses the
    /// minimum diameter and _offset is non-zero.
    /// </summary>
    private readonly double _minBendDiamByType;
    //Data
    private SectionShape _sectionType;
    /// <summary>
    /// _normal runs along the column and carries the spacing between stirrups; _facingDirect
    /// carries the section height and _handleDirect the section width in every point calculation
    /// here.
    /// </summary>
    private readonly XYZ _normal;
    private readonly XYZ _facingDirect;
    private readonly XYZ _handleDirect;
    private double _height;
    private double _width;
    private double _flangeHeight;
    private double _flangeHeight2;
    private double _flangeWidth;
    private double _flangeWidth2;
    private double _webHeight;
    private double _webHeight2;
    private double _webWidth;
    /// <summary>
    /// Length of the run along the normal that stirrups are spread over, set by
    /// GetColumnStartCenterPoint and read by every layout branch.
    /// </summary>
    private double _columnLengthLong;
    private readonly Solid _instanceSolid;
    //Support
    private Curve _locCurve;
    private XYZ _startPt;
    /// <summary>
    /// Set by the solid pass; while true, CheckStirrupPtPosBySectionType skips the shift of the
    /// centre from the section middle to the web middle.
    /// </summary>
    private bool _cutStirrup;
    /// <summary>
    /// Corners of the by-bar-position template written by GetStirrupCornerPoints: _pt1 and _pt2
    /// take the second bar's handle offset, _pt4 and _pt3 the first bar's, and _pt2 and _pt3 sit
    /// vertOffsetTop against the facing direction from _pt1 and _pt4.
    /// </summary>
    private XYZ _pt1;
    private XYZ _pt2;
    private XYZ _pt3;
    private XYZ _pt4;
    /// <summary>
    /// Model diameters of the stirrup type, the minimum-diameter type and the largest type; each is
    /// 0 when its type is null.
    /// </summary>
    private readonly double _barDiam;
    private readonly double _barDiamMin;
    private readonly double _barDiamMax;

    /// <summary>
    /// Whether the loop corners are right angles; the perimeter builder sets it from the section
    /// type, GetOShape45Curves overwrites it, and it decides whether loop ends are lengthened and
    /// which hook routine runs.
    /// </summary>
    private bool _stirrupIs90DegAngle;
    /// <summary>
    /// Corner angles of the last 45-degree loop in radians, kept so GetOShape45BarHookPositions can
    /// size the hook overlap at the chosen corner.
    /// </summary>
    private double _topOShape45Angle;
    private double _rightOShape45Angle;
    private double _botOShape45Angle;
    private double _leftOShape45Angle;

    /// <summary>
    /// Only copies values; no geometry is computed here, so the start point, run length and
    /// location curve stay unset until a template builder runs.
    /// </summary>
    public ColumnStirrupCurvesCreator(Element element, ColumnDataCollector elementData,
        SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Column.ColumnStirrupItemInConfig rebarConfig, // схема армування
        SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Beam.BeamCover covers, RebarBarType rebarType, RebarBarType rebarTypeMax, // усі відступи
        (List<double> distFromCenter, double verDist, double mainBarDiam, SectionShape mainBarSection) mainBarData, // повздовжня арматура
        (RebarBarType barTypeByMinDiam, double minBendDiamByType) minDiamByType, // стержень
        double mainBarRotationAngle) // обертання робочої арматури
    {
        _element = element;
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
        _topExtension = rebarConfig.TopExtension;
        _uShapeLength = rebarConfig.UShapeLength;
        _l1 = rebarConfig.L1;
        _l2 = rebarConfig.L2;
        _l3 = rebarConfig.L3;
        _step1 = rebarConfig.StepL1;
        _step2 = rebarConfig.StepL2;
        _step3 = rebarConfig.StepL3;
        _startOffset = rebarConfig.StartOffset;
        _endOffset = rebarConfig.EndOffset;
        _offset = rebarConfig.Offset;
        _hookPosition = rebarConfig.HookPosition;
        _hookSide = rebarConfig.HookSide;
        _weldOffset = rebarConfig.WeldOffset;
        _centered = rebarConfig.Centered;
        _leftOffset = rebarConfig.LeftOffset;
        _rightOffset = rebarConfig.RightOffset;
        _bottomOffset = rebarConfig.BottomOffset;
        _topOffset = rebarConfig.TopOffset;
        // ReverseDistsList negates the items in place and returns the same list, so the caller's
        // mainBarData list is changed as well.
        _distFromCenter = ReverseDistsList(mainBarData.distFromCenter);
        _verDist = mainBarData.verDist;
        _mainBarDiam = mainBarData.mainBarDiam;
        // A configured bar index beyond the number of main bars falls back to the first bar
        // instead of indexing past the list.
        _firstBar = rebarConfig.FirstBar > _distFromCenter.Count ? 1 : rebarConfig.FirstBar;
        _sndBar = rebarConfig.SecondBar > _distFromCenter.Count ? 1 : rebarConfig.SecondBar;
        _mainBarSection = mainBarData.mainBarSection;
        _rotate = mainBarRotationAngle;
        _barTypeByMinDiam = minDiamByType.barTypeByMinDiam;
        _minBendDiamByType = minDiamByType.minBendDiamByType;
        // A null bar type yields a zero diameter, so cover insets then use the cover alone.
        _barDiam = rebarType?.BarModelDiameter ?? 0;
        _barDiamMin = _barTypeByMinDiam?.BarModelDiameter ?? 0;
        _barDiamMax = rebarTypeMax?.BarModelDiameter ?? 0;
        _sectionType = _elementData.SectionType;
        _normal = _elementData.Normal;
        _facingDirect = _elementData.FacingDirect;
        _handleDirect = _elementData.HandleDirect;
        _height = _elementData.Height;
        _width = _elementData.Width;
        _flangeHeight = _elementData.FlangeHeight;
        _flangeHeight2 = _elementData.FlangeHeight2;
        _flangeWidth = _elementData.FlangeWidth;
        _flangeWidth2 = _elementData.FlangeWidth2;
        _webHeight = _elementData.WebHeight;
        _webHeight2 = _elementData.WebHeight2;
        _webWidth = _elementData.WebWidth;
        _instanceSolid = _elementData.InstanceSolid;
    }

    #region Methods

    /// <summary>
    /// Finds the section centre at the start of the column run and sets _locCurve, _startPt and
    /// _columnLengthLong as side effects, which the layout and the round stirrup later read.
    /// </summary>
    private XYZ GetColumnStartCenterPoint()
    {
        _locCurve = _elementData.GetLocationCurve();
        var facePt = _elementData.GetFaceCenterPointByWidthHeight();
        // The test line reaches one location-curve length to both sides of the face centre, so it
        // spans the whole column wherever that point lies along it.
        var startPt = facePt.OffsetPoint(_locCurve.Length, _normal.Negate());
        var endPt = facePt.OffsetPoint(_locCurve.Length, _normal);
        var faceLine = Line.CreateBound(startPt, endPt);
        // Two test lines half the section height to either side along the facing direction; the
        // longer one, once trimmed to the solid, defines the run.
        var middleLineRightSec = CurveShapeGenerator.OffsetCurveByDirection(faceLine, _facingDirect, _height / 2); // linija, kas noritēj caur traversas viduspunktiem
        var middleLineLeftharSec = CurveShapeGenerator.OffsetCurveByDirection(faceLine, _facingDirect.Negate(), _height / 2); // linija, kas noritēj caur traversas viduspunktiem
        // If the solid intersection throws, the lines stay untrimmed at twice the location length,
        // which the length check below then replaces with the location-curve fallback.
        try
        {
            // The trimmed line runs from the first intersected segment's start to the last
            // segment's end, bridging any gaps between solid pieces.
            var rightCurveInter = _instanceSolid.IntersectWithCurve(middleLineRightSec, null);
            var rightCurveList = new List<Curve>();
            foreach (var item in rightCurveInter) rightCurveList.Add(item);
            if (rightCurveList.Count != 0)
                middleLineRightSec = Line.CreateBound(rightCurveList.First().GetEndPoint(0),
                    rightCurveList.Last().GetEndPoint(1));
            var leftCurveInter = _instanceSolid.IntersectWithCurve(middleLineLeftharSec, null);
            var leftCurveList = new List<Curve>();
            foreach (var item in leftCurveInter) leftCurveList.Add(item);
            if (leftCurveList.Count != 0)
                middleLineLeftharSec = Line.CreateBound(leftCurveList.First().GetEndPoint(0),
                    leftCurveList.Last().GetEndPoint(1));
        }
        catch
        {
            // ignored
        }

        // The longer trimmed side gives the run; its start is moved half the height back toward
        // the middle so the returned point is a section centre, not a face point.
        if (middleLineRightSec.Length >= middleLineLeftharSec.Length)
        {
            _startPt = middleLineRightSec.GetEndPoint(0);
            facePt = _startPt.OffsetPoint(_height / 2, _facingDirect.Negate());
            _columnLengthLong = middleLineRightSec.Length;
        }
        else
        {
            _startPt = middleLineLeftharSec.GetEndPoint(0);
            facePt = _startPt.OffsetPoint(_height / 2, _facingDirect);
            _columnLengthLong = middleLineLeftharSec.Length;
        }

        // A run longer than the location curve falls back to the location length; for example
        // untrimmed lines of 6.0 against a 3.0 curve give a centre moved 1.5 back from the face
        // centre and a run of 3.0.
        if (_columnLengthLong > _locCurve.Length)
        {
            facePt = _elementData.GetFaceCenterPointByWidthHeight();
            facePt = facePt.OffsetPoint(_locCurve.Length / 2, _normal.Negate());
            _columnLengthLong = _locCurve.Length;
        }
        return facePt;
    }

    //dēļ O veida svērtņu, kur ir permitras kļūdas, segmentu secīgums tiek salauzts -> (algoritms nebūs statistis)
    private List<List<Curve>> GetOShapeCurvesAtStartByPerimeter(double lengthCoeff = -1)
    {
        // A lengthCoeff of -1 means the column start and also sets the run fields; any other value
        // takes the section centre at that parameter and leaves the run fields as they are.
        var oShapePt = lengthCoeff != -1 ? _elementData.GetFaceCenterPointByWidthHeightAtParam(lengthCoeff) : GetColumnStartCenterPoint();

        XYZ pt1 = null, pt2 = null, pt3 = null, pt4 = null, pt5 = null, pt6 = null, pt7 = null, pt8 = null;
        Curve curve1 = null, curve2 = null, curve3 = null, curve4 = null, curve5 = null, curve6 = null, curve7 = null, curve8 = null;
        // Starts as true for every section except a round one; an OShape45 stirrup recomputes it
        // from its real corner angle.
        _stirrupIs90DegAngle = _sectionType != SectionShape.Round;

        var outList = new List<List<Curve>>();
        switch (_sectionType)
        {
            // Corners are bar centrelines inset by cover plus half a diameter: width 0.4, height
            // 0.6, covers 0.03 and bar 0.01 put _pt1 at 0.165 along handle and 0.265 along facing,
            // and _pt2 0.53 below it.
            case SectionShape.Rect when _barShape != BarShape.OShape45:
                pt1 = oShapePt.OffsetPoint(_width / 2, _handleDirect).OffsetPoint(_height / 2, _facingDirect)
                    .OffsetPoint(_rightCover + _barDiam / 2, _handleDirect.Negate())
                    .OffsetPoint(_topCover + _barDiam / 2, _facingDirect.Negate());
                pt2 = pt1.OffsetPoint(_height - _topCover - _botCover - _barDiam, _facingDirect.Negate());
                pt3 = pt2.OffsetPoint(_width - _leftCover - _rightCover - _barDiam, _handleDirect.Negate());
                pt4 = pt1.OffsetPoint(_width - _leftCover - _rightCover - _barDiam, _handleDirect.Negate());
                break;
            // L shapes and the inverted T give a loop around the web (pt1 to pt4) and a second
            // loop around the flange (pt5 to pt8) across the full width.
            case SectionShape.LRight or SectionShape.LLeft or SectionShape.TInvertSym:
                pt1 = (_sectionType == SectionShape.LLeft
                        ? oShapePt.OffsetPoint(_width / 2, _handleDirect)
                        : oShapePt.OffsetPoint(_width / 2 - _flangeWidth, _handleDirect))
                    .OffsetPoint(_height / 2, _facingDirect).OffsetPoint(_rightCover + _barDiam / 2, _handleDirect.Negate())
                    .OffsetPoint(_topCover + _barDiam / 2, _facingDirect.Negate());
                pt2 = pt1.OffsetPoint(_height - _topCover - _botCover - _barDiam, _facingDirect.Negate());
                pt3 = pt2.OffsetPoint(_webWidth - _leftCover - _rightCover - _barDiam, _handleDirect.Negate());
                pt4 = pt1.OffsetPoint(_webWidth - _leftCover - _rightCover - _barDiam, _handleDirect.Negate());
                pt7 = _sectionType == SectionShape.LRight ? pt3 : pt3.OffsetPoint(_flangeWidth, _handleDirect.Negate());
                pt8 = pt7.OffsetPoint(_flangeHeight - _topCover - _botCover - _barDiam, _facingDirect);
                pt5 = pt8.OffsetPoint(_width - _leftCover - _rightCover - _barDiam, _handleDirect);
                pt6 = pt7.OffsetPoint(_width - _leftCover - _rightCover - _barDiam, _handleDirect);
                // The flange loop is shifted two bar diameters along the column normal so it does
                // not lie in the same plane as the web loop it crosses.
                pt7 = pt7.OffsetPoint(2 * _barDiam, _normal);
                pt8 = pt8.OffsetPoint(2 * _barDiam, _normal);
                pt6 = pt6.OffsetPoint(2 * _barDiam, _normal);
                pt5 = pt5.OffsetPoint(2 * _barDiam, _normal);
                break;
            // T shapes mirror the L case, with the flange loop hanging from pt5 on the upper side
            // instead of rising from the web's lower corner.
            case SectionShape.LLeft180 or SectionShape.LRight180 or SectionShape.TSym: // T forma
                pt1 = (_sectionType == SectionShape.LRight180
                        ? oShapePt.OffsetPoint(_width / 2, _handleDirect)
                        : oShapePt.OffsetPoint(_width / 2 - _flangeWidth, _handleDirect)).OffsetPoint(_height / 2, _facingDirect)
                    .OffsetPoint(_rightCover + _barDiam / 2, _handleDirect.Negate())
                    .OffsetPoint(_topCover + _barDiam / 2, _facingDirect.Negate());
                pt2 = pt1.OffsetPoint(_height - _topCover - _botCover - _barDiam, _facingDirect.Negate());
                pt3 = pt2.OffsetPoint(_webWidth - _leftCover - _rightCover - _barDiam, _handleDirect.Negate());
                pt4 = pt1.OffsetPoint(_webWidth - _leftCover - _rightCover - _barDiam, _handleDirect.Negate());
                pt5 = _sectionType == SectionShape.LRight180 ? pt1 : pt1.OffsetPoint(_flangeWidth, _handleDirect);
                pt6 = pt5.OffsetPoint(_flangeHeight - _topCover - _botCover - _barDiam, _facingDirect.Negate());
                pt7 = pt6.OffsetPoint(_width - _leftCover - _rightCover - _barDiam, _handleDirect.Negate());
                pt8 = pt5.OffsetPoint(_width - _leftCover - _rightCover - _barDiam, _handleDirect.Negate());
                pt5 = pt5.OffsetPoint(2 * _barDiam, _normal);
                pt6 = pt6.OffsetPoint(2 * _barDiam, _normal);
                pt7 = pt7.OffsetPoint(2 * _barDiam, _normal);
                pt8 = pt8.OffsetPoint(2 * _barDiam, _normal);
                break;
            // A round section returns its single arc loop at once, skipping offsets, corner
            // lengthening, welding and hook handling below.
            case SectionShape.Round:
                var roundList = GetRoundOShapeStirrup();
                outList.Add(roundList);
                return outList;
        }

        // The side offsets are skipped for OShape45 because its first loop is replaced by
        // GetOShape45Curves further down; the flange loop is always adjusted.
        if (pt1 != null && pt2 != null && pt3 != null && pt4 != null)
        {
            if (_barShape != BarShape.OShape45) // korekcija, kad ir nobīde no maliņām
                AdjustStirrupPointsByOffsets(ref pt1, ref pt2, ref pt3, ref pt4);
            curve1 = Line.CreateBound(pt1, pt2);
            curve2 = Line.CreateBound(pt2, pt3);
            curve3 = Line.CreateBound(pt3, pt4);
            curve4 = Line.CreateBound(pt4, pt1);
        }

        if (pt5 != null && pt6 != null && pt7 != null && pt8 != null)
        {
            AdjustStirrupPointsByOffsets(ref pt5, ref pt6, ref pt7, ref pt8); // korekcija, kad ir nobīde no maliņām
            curve5 = Line.CreateBound(pt5, pt6);
            curve6 = Line.CreateBound(pt6, pt7);
            curve7 = Line.CreateBound(pt7, pt8);
            curve8 = Line.CreateBound(pt8, pt5);
        }

        // The 45-degree loop is built around the section centre from the covers and ignores the
        // corners computed above.
        if (_barShape == BarShape.OShape45)
        {
            var oShape45Crvs = GetOShape45Curves(oShapePt);
            curve1 = oShape45Crvs[0];
            curve2 = oShape45Crvs[1];
            curve3 = oShape45Crvs[2];
            curve4 = oShape45Crvs[3];
        }

        // pailginu līnijas, lai iegūtu vajadzīgos stūru šķērsošanas punktus (pie lieciem, kad < 90)
        if (_barShape != BarShape.Welded && _stirrupIs90DegAngle)
        {
            // For right-angle, non-welded loops the first segment's start and last segment's end
            // are pushed half a diameter past the shared corner so the two ends overlap there.
            curve1 = curve1.LenthenCurve(_barDiam / 2, 0);
            curve4 = curve4.LenthenCurve(0, _barDiam / 2);
            curve5 = curve5.LenthenCurve(_barDiam / 2, 0);
            curve8 = curve8.LenthenCurve(0, _barDiam / 2);
        }

        // svārstņu daļas
        var firstStirrup = new List<Curve> { curve1, curve2, curve3, curve4 }; // pirmā svarstņa saraksts
        var sndStirrup = new List<Curve> { curve5, curve6, curve7, curve8 }; // otrās svarstņa saraksts

        // A rectangular section leaves the flange curves null, so only complete loops are kept and
        // a rectangle yields one loop.
        if (!firstStirrup.Contains(null))
            outList.Add(firstStirrup);
        if (!sndStirrup.Contains(null))
            outList.Add(sndStirrup);

        // ja ir metinātā svarstņa
        if (_barShape == BarShape.Welded)
            for (var i = 0; i < outList.Count; i++)
                outList[i] = GetWeldCurvesByPerimeter(outList[i]);
        else if (_hookPosition != 1 && _sectionType != SectionShape.Round) // Jebkāda cita forma
        {
            if (_barShape == BarShape.OShape45)
                outList[0] = GetOShape45BarHookPositions(outList[0]);
            else
                outList = CurveShapeGenerator.GetOShapeBarHookPositions(outList, _barDiam, _hookPosition);
        }
        return outList;
    }

    //dēļ O veida svērtņu, kur ir permitras kļūdas, segmentu secīgums tiek salauzts -> (algoritms nebūs statistis)
    private void GetStirrupCornerPoints(double lengthCoeff = -1)
    {
        // Computes the four by-bar-position corners into _pt1 to _pt4 from the two chosen main
        // bars, then narrows them for bar diameter differences and side offsets.
        var oShapePt = lengthCoeff != -1 ? _elementData.GetFaceCenterPointByWidthHeightAtParam(lengthCoeff) : GetColumnStartCenterPoint();

        var diam = _barDiam;
        // Bend radius: half the minimum-type bend diameter when the stirrup uses the minimum
        // diameter and _offset is non-zero, otherwise half the stirrup type's bend diameter.
        var angle = _barDiam == _barDiamMin && _offset != 0 ? _minBendDiamByType / 2 : _rebarType.StirrupTieBendDiameter / 2;
        var height = _height;
        // Orders the two indices so distToFirstBar comes from the lower index whichever order they
        // were configured in.
        var firstBar = _firstBar <= _sndBar ? _firstBar : _sndBar;
        var sndBar = _firstBar <= _sndBar ? _sndBar : _firstBar;
        // IShape90 always spans from the first to the last main bar in the list, ignoring the
        // configured indices.
        var distToFirstBar = _barShape == BarShape.IShape90 ? _distFromCenter.First() : _distFromCenter[firstBar - 1];
        var distToSecondBar = _barShape == BarShape.IShape90 ? _distFromCenter.Last() : _distFromCenter[sndBar - 1];
        (height, oShapePt) = CheckStirrupPtPosBySectionType(diam, angle, distToFirstBar,
            distToSecondBar, height, oShapePt); // stirrup pt position check by section type

        var verOffsetDist = CurveShapeGenerator.GetVerticalOffsetDistsForStirrupsColumnOrBeam(
            _barShape, _refBars, height, _topCover, _botCover, _verDist,
            _mainBarDiam, diam, angle, _uShapeLength, _topExtension, false);

        var vertOffset = verOffsetDist.vertOffset;
        var vertOffsetTop = verOffsetDist.vertOffsetTop;

        // Each side sits half a diameter plus a bend radius beyond its bar: distances -0.15 and
        // 0.15, diameter 0.01 and radius 0.02 give -0.175 and 0.175.
        var pt1DistToRebar = distToFirstBar - diam / 2 - angle;
        var pt2DistToRebar = distToSecondBar + diam / 2 + angle;

        // For inner rows of an IShape90 bar the clearance is a full stirrup diameter plus half a
        // main bar diameter instead of the bend radius.
        if (_barShape == BarShape.IShape90 && _refBars != RowPosition.Top1 && _refBars != RowPosition.Bot1)
        {
            pt1DistToRebar = distToFirstBar - diam - _mainBarDiam / 2;
            pt2DistToRebar = distToSecondBar + diam + _mainBarDiam / 2;
        }

        _pt1 = oShapePt.OffsetPoint(vertOffset, _facingDirect);
        _pt1 = _pt1.OffsetPoint(pt2DistToRebar, _handleDirect);
        _pt2 = _pt1.OffsetPoint(vertOffsetTop, _facingDirect.Negate());

        _pt4 = oShapePt.OffsetPoint(vertOffset, _facingDirect);
        _pt4 = _pt4.OffsetPoint(pt1DistToRebar, _handleDirect);
        _pt3 = _pt4.OffsetPoint(vertOffsetTop, _facingDirect.Negate());

        // stirrup washer offset currection check
        if (_barDiamMax > _barDiam)
        {
            // When a larger bar type is in use, the corners are pulled in so the stirrup fits
            // inside it; IShape90 bars in the centre rows skip this, and only closed and U shapes
            // also have their width adjusted.
            if (_barShape != BarShape.IShape90 || _barShape == BarShape.IShape90 && _refBars != RowPosition.Center
                && _refBars != RowPosition.Center2 && _refBars != RowPosition.Center3 && _refBars != RowPosition.Center4)
            {
                if (_barShape != BarShape.IShape90 && _barShape != BarShape.IShape)
                    AdjustStirrupWidthByCover(height);
                AdjustStirrupHeightByCover();
            }
        }

        // pt1DistToRebar is normally negative, so its absolute value gives the left half-width the
        // offset clamp needs.
        if (_leftOffset != 0 || _rightOffset != 0 || _bottomOffset != 0 || _topOffset != 0)
            AdjustStirrupBySideOffsets(Math.Abs(pt1DistToRebar), pt2DistToRebar, vertOffsetTop);
    }

    /// <summary>
    /// Returns null when the corners cannot form lines, which makes GetMultipleStirrupCurves return
    /// an empty result.
    /// </summary>
    private List<Curve> GetOShapeCurveAtStartByBarPos(double lengthCoeff = -1)
    {
        GetStirrupCornerPoints(lengthCoeff);

        Curve curve1;
        Curve curve2;
        Curve curve3;
        Curve curve4;
        // Line.CreateBound throws for coincident or too-close points, which happens when the
        // chosen bars leave no room between the corners.
        try
        {
            curve1 = Line.CreateBound(_pt1, _pt2);
            curve2 = Line.CreateBound(_pt2, _pt3);
            curve3 = Line.CreateBound(_pt3, _pt4);
            curve4 = Line.CreateBound(_pt4, _pt1);
        }
        catch (Exception e)
        {
            return null;
        }

        // The loop's two free ends overlap by half a diameter at the starting corner, as in the
        // perimeter loop.
        curve1 = curve1.LenthenCurve(_barDiam / 2, 0);
        curve4 = curve4.LenthenCurve(0, _barDiam / 2);
        var stirrup = new List<Curve> { curve1, curve2, curve3, curve4 };
        if (_hookPosition != 1)
            stirrup = CurveShapeGenerator.GetOShapeBarHookPosition(stirrup, _barDiam, _hookPosition);
        return stirrup;
    }

    /// <summary>
    /// The open side of this U is between _pt4 and _pt1; the legs run _pt1 to _pt2 and _pt3 to
    /// _pt4.
    /// </summary>
    private List<Curve> GetUShapeVerCurveAtStartByBarPos(double lengthCoeff = -1)
    {
        GetStirrupCornerPoints(lengthCoeff);

        Curve curve1;
        Curve curve2;
        Curve curve3;
        try
        {
            curve1 = Line.CreateBound(_pt1, _pt2);
            curve2 = Line.CreateBound(_pt2, _pt3);
            curve3 = Line.CreateBound(_pt3, _pt4);
        }
        catch (Exception)
        {
            return null;
        }

        // A leg is lengthened by half a diameter only when its hook id differs from "-1".
        if (_rebarStartHook != "-1")
            curve1 = curve1.LenthenCurve(_barDiam / 2, 0);
        if (_rebarEndHook != "-1")
            curve3 = curve3.LenthenCurve(0, _barDiam / 2);
        var stirrup = new List<Curve> { curve1, curve2, curve3};

        return stirrup;
    }

    /// <summary>
    /// Same corners as the U shape but opened between _pt2 and _pt3, so the bar runs _pt3 to _pt4
    /// to _pt1 to _pt2.
    /// </summary>
    private List<Curve> GetUShapeVerInverseCurveAtStartByBarPos(double lengthCoeff = -1)
    {
        GetStirrupCornerPoints(lengthCoeff);

        Curve curve1;
        Curve curve2;
        Curve curve3;
        try
        {
            curve1 = Line.CreateBound(_pt3, _pt4);
            curve2 = Line.CreateBound(_pt4, _pt1);
            curve3 = Line.CreateBound(_pt1, _pt2);
        }
        catch (Exception)
        {
            return null;
        }
        if (_rebarStartHook != "-1")
            curve1 = curve1.LenthenCurve(_barDiam / 2, 0);
        if (_rebarEndHook != "-1")
            curve3 = curve3.LenthenCurve(0, _barDiam / 2);
        var stirrup = new List<Curve> { curve1, curve2, curve3 };

        return stirrup;
    }

    /// <summary>
    /// A single straight leg: the _pt2 to _pt1 side for a left hook side, otherwise the _pt3 to
    /// _pt4 side.
    /// </summary>
    private Curve GetIShapeCurveAtStartByBarPos(double lengthCoeff = -1)
    {
        GetStirrupCornerPoints(lengthCoeff);
        Curve curve;
        try
        {
            if (_hookSide == PositionName.Left)
                curve = Line.CreateBound(_pt2, _pt1);
            else
                curve = Line.CreateBound(_pt3, _pt4);
        }
        catch (Exception ex)
        {
            return null;
        }


        if (_rebarStartHook != "-1")
            curve = curve.LenthenCurve(_barDiam / 2, 0);
        if (_rebarEndHook != "-1")
            curve = curve.LenthenCurve(0, _barDiam / 2);

        return curve;
    }

    /// <summary>
    /// A single straight bar: the _pt3 to _pt2 side when the hook side is Top, otherwise _pt4 to
    /// _pt1.
    /// </summary>
    private Curve GetIShape90Curve(double lengthCoeff = -1)
    {
        GetStirrupCornerPoints(lengthCoeff);
        Curve curve;
        try
        {
            if (_hookSide == PositionName.Top)
                curve = Line.CreateBound(_pt3, _pt2);
            else
                curve = Line.CreateBound(_pt4, _pt1);
        }
        catch (Exception ex)
        {
            return null;
        }

        // Only the outer rows Top1 and Bot1 get the half-diameter end extensions; inner rows keep
        // the bare corner-to-corner length.
        if (_refBars == RowPosition.Top1 || _refBars == RowPosition.Bot1)
        {
            if (_rebarStartHook != "-1")
                curve = curve.LenthenCurve(_barDiam / 2, 0);
            if (_rebarEndHook != "-1")
                curve = curve.LenthenCurve(0, _barDiam / 2);
        }

        return curve;
    }

    /// <summary>
    /// The weld point splits the side chosen by _hookSide, so the loop runs half that side, the
    /// other three sides, then the remaining half.
    /// </summary>
    private List<Curve> GetWeldCurvesAtStartByBarPos(double lengthCoeff = -1)
    {
        GetStirrupCornerPoints(lengthCoeff);

        Curve curve1;
        Curve curve2;
        Curve curve3;
        Curve curve4;
        Curve curve5;
        try
        {
            // Top splits the _pt4 to _pt1 side, Bottom the _pt2 to _pt3 side, Left the _pt3 to
            // _pt4 side, and any other value the _pt1 to _pt2 side.
            if (_hookSide == PositionName.Top)
            {
                var pt = GetWeldPoint(_pt4, _pt1, _handleDirect);
                curve1 = LineUtils.NewLineBound(pt, _pt1);
                curve2 = LineUtils.NewLineBound(_pt1, _pt2);
                curve3 = LineUtils.NewLineBound(_pt2, _pt3);
                curve4 = LineUtils.NewLineBound(_pt3, _pt4);
                curve5 = LineUtils.NewLineBound(_pt4, pt);
            }
            else if (_hookSide == PositionName.Bottom)
            {
                var pt = GetWeldPoint(_pt2, _pt3, _handleDirect);
                curve1 = LineUtils.NewLineBound(pt, _pt3);
                curve2 = LineUtils.NewLineBound(_pt3, _pt4);
                curve3 = LineUtils.NewLineBound(_pt4, _pt1);
                curve4 = LineUtils.NewLineBound(_pt1, _pt2);
                curve5 = LineUtils.NewLineBound(_pt2, pt);
            }
            else if (_hookSide == PositionName.Left)
            {
                var pt = GetWeldPoint(_pt3, _pt4, _facingDirect);
                curve1 = LineUtils.NewLineBound(pt, _pt4);
                curve2 = LineUtils.NewLineBound(_pt4, _pt1);
                curve3 = LineUtils.NewLineBound(_pt1, _pt2);
                curve4 = LineUtils.NewLineBound(_pt2, _pt3);
                curve5 = LineUtils.NewLineBound(_pt3, pt);
            }
            else
            {
                var pt = GetWeldPoint(_pt1, _pt2, _facingDirect);
                curve1 = LineUtils.NewLineBound(pt, _pt2);
                curve2 = LineUtils.NewLineBound(_pt2, _pt3);
                curve3 = LineUtils.NewLineBound(_pt3, _pt4);
                curve4 = LineUtils.NewLineBound(_pt4, _pt1);
                curve5 = LineUtils.NewLineBound(_pt1, pt);
            }
        }
        catch (Exception ex)
        {
            return null;
        }

        var weldCurves = new List<Curve> { curve1, curve2, curve3, curve4, curve5 };
        return weldCurves;
    }

    /// <summary>
    /// Reads the corners back from a closed four-segment loop: the ends of the first segment and of
    /// the third give all four points, since welded loops are never lengthened.
    /// </summary>
    private List<Curve> GetWeldCurvesByPerimeter(List<Curve> notWeldCurves)
    {
        var pt1 = notWeldCurves[0].GetEndPoint(0);
        var pt2 = notWeldCurves[0].GetEndPoint(1);
        var pt3 = notWeldCurves[2].GetEndPoint(0);
        var pt4 = notWeldCurves[2].GetEndPoint(1);

        Curve curve1;
        Curve curve2;
        Curve curve3;
        Curve curve4;
        Curve curve5;
        try
        {
            if (_hookSide == PositionName.Top)
            {
                var pt = GetWeldPoint(pt4, pt1, _handleDirect);
                curve1 = LineUtils.NewLineBound(pt, pt1);
                curve2 = LineUtils.NewLineBound(pt1, pt2);
                curve3 = LineUtils.NewLineBound(pt2, pt3);
                curve4 = LineUtils.NewLineBound(pt3, pt4);
                curve5 = LineUtils.NewLineBound(pt4, pt);
            }
            else if (_hookSide == PositionName.Bottom)
            {
                var pt = GetWeldPoint(pt2, pt3, _handleDirect);
                curve1 = LineUtils.NewLineBound(pt, pt3);
                curve2 = LineUtils.NewLineBound(pt3, pt4);
                curve3 = LineUtils.NewLineBound(pt4, pt1);
                curve4 = LineUtils.NewLineBound(pt1, pt2);
                curve5 = LineUtils.NewLineBound(pt2, pt);
            }
            else if (_hookSide == PositionName.Left)
            {
                var pt = GetWeldPoint(pt3, pt4, _facingDirect);
                curve1 = LineUtils.NewLineBound(pt, pt4);
                curve2 = LineUtils.NewLineBound(pt4, pt1);
                curve3 = LineUtils.NewLineBound(pt1, pt2);
                curve4 = LineUtils.NewLineBound(pt2, pt3);
                curve5 = LineUtils.NewLineBound(pt3, pt);
            }
            else
            {
                var pt = GetWeldPoint(pt1, pt2, _facingDirect);
                curve1 = LineUtils.NewLineBound(pt, pt2);
                curve2 = LineUtils.NewLineBound(pt2, pt3);
                curve3 = LineUtils.NewLineBound(pt3, pt4);
                curve4 = LineUtils.NewLineBound(pt4, pt1);
                curve5 = LineUtils.NewLineBound(pt1, pt);
            }
        }
        catch (Exception ex)
        {
            return null;
        }

        var weldCurves = new List<Curve> { curve1, curve2, curve3, curve4, curve5 };
        return weldCurves;
    }

    /// <summary>
    /// Takes the section loop at the column middle, insets it by top cover plus half a diameter,
    /// moves it back half the run to the start and turns its seam toward the main bar rotation.
    /// </summary>
    private List<Curve> GetRoundOShapeStirrup()
    {
        // Relies on _columnLengthLong and _locCurve already being set by
        // GetColumnStartCenterPoint, which the perimeter builder runs before reaching this case.
        var startCurveList = _elementData.GetElementCrossSectionAtParam(0.5);
        var offsetDist = _topCover + _barDiam / 2;
        // The section is wound clockwise about the normal, as the data collector reads it, so a
        // negative offset about the reversed normal moves it inward.
        var list = CurveUtils.GetCurveLoopOffset(startCurveList, -offsetDist, _normal.Negate()).ToList();
        list = CurveShapeGenerator.GetCurvesOffsetByDirection(list, _columnLengthLong / 2, _normal.Negate());
        // Signed angle between the facing direction and the line from the first arc's centre to
        // its start point.
        var slopAngle = AngleUtils.GetMinSlopeWithSign(
            SolleRen.Geometry.VectorUtils.GetVector((list[0] as Arc).Center, list[0].GetEndPoint(0)),
            _facingDirect); // slīpuma leņķis no c x v ass līdz sākuma punktam
        var locPt = _locCurve.GetEndPoint(0);
        // Each arc turns about the normal at the location start by minus the bar rotation in
        // radians minus that slope; a rotation of 30 degrees contributes -0.5236.
        for (var n = 0; n < list.Count; n++)
            list[n] = list[n].CreateTransformed(Transform.CreateRotationAtPoint(_normal,
                -_rotate * Math.PI / 180 - slopAngle,
                locPt)); // pagriešana līdz sākuma punktam un ar rebara leņķi

        // pailginu līnijas, lai iegūtu vajadzīgos stūru šķērsošanas punktus (pie lieciem)
        list[0] = list.First().LenthenCurveArc(_rebarType.StirrupTieBendDiameter, 0);
        // Both ends are extended along their arcs by one bend diameter so the closed ring overlaps
        // at its seam.
        list[list.Count - 1] = list.Last().LenthenCurveArc(0, _rebarType.StirrupTieBendDiameter);

        return list;
    }

    /// <summary>
    /// Builds the template loops for the bar shape, then lays out every loop in zones along the
    /// normal; the result holds one list per loop and zone, each containing the stirrups of that
    /// zone as curve lists.
    /// </summary>
    private List<List<List<Curve>>> GetMultipleStirrupCurves()
    {
        var stirrupList = new List<List<Curve>>();
        switch (_barShape)
        {
            case BarShape.OShape:
                if (_refBars == RowPosition.None)
                {
                    stirrupList = GetOShapeCurvesAtStartByPerimeter();
                }
                else
                {
                    var curve = GetOShapeCurveAtStartByBarPos();
                    stirrupList = new List<List<Curve>> { curve };
                }
                break;
            case BarShape.OShape45:
                stirrupList = GetOShapeCurvesAtStartByPerimeter();
                break;
            case BarShape.UShape:
                if (_refBars != RowPosition.None)
                {
                    var curve = GetUShapeVerCurveAtStartByBarPos();
                    stirrupList = new List<List<Curve>> { curve };
                }
                break;
            case BarShape.UShapeInverted:
                if (_refBars != RowPosition.None)
                {
                    var curve = GetUShapeVerInverseCurveAtStartByBarPos();
                    stirrupList = new List<List<Curve>> { curve };
                }
                break;
            case BarShape.IShape:
                if (_refBars != RowPosition.None)
                {
                    var curve = GetIShapeCurveAtStartByBarPos();
                    var iCurveList = curve is null ? null : new List<Curve> { curve };
                    stirrupList = new List<List<Curve>> { iCurveList };
                }
                break;
            case BarShape.IShape90:
                if (_refBars != RowPosition.None)
                {
                    var curve = GetIShape90Curve();
                    var iShapeList = curve is null ? null : new List<Curve> { curve };
                    stirrupList = new List<List<Curve>> { iShapeList };
                }
                break;
            case BarShape.Welded:
                if (_refBars == RowPosition.None)
                {
                    stirrupList = GetOShapeCurvesAtStartByPerimeter();
                }
                else
                {
                    var curve = GetWeldCurvesAtStartByBarPos();
                    stirrupList = new List<List<Curve>> { curve };
                }
                break;
        }

        // A null template means a builder failed, and the whole result becomes empty instead of
        // partial.
        if (stirrupList.Exists(static x => x == null))
            return new List<List<List<Curve>>>();

        // The four lists are parallel, one item per zone: the distance from the start to the
        // zone's first stirrup, the count, the spacing, and whether the direction is kept (true)
        // or reversed (false).
        var distanceList = new List<double>();
        var stirrupCountList = new List<int>();
        var nextStirrupOffsetDistanceList = new List<double>();
        var sideInverterList = new List<bool>(); // ja -> true, tad nepagriež normāli pa kreisi, kad virzās uz nākamo pusi
        var currentStirrupSide = _normal;

        // One-bar layout: _l1 == 1 anchors the group at the start offset; otherwise each template
        // is first moved to the far end of the run.
        if (_layoutType == BarLayoutType.OneBar)
        {
            if (_l1 == 1) // ja ūkšķis, tad kreisais malā
            {
                distanceList.Add(_startOffset);
                sideInverterList.Add(true);
            }
            else // kad šķērsāmie uz Right
            {
                // With several loops the far-end move is shortened by one diameter per loop so the
                // stacked loops stay inside the run.
                foreach (var s in stirrupList)
                {
                    if (stirrupList.Count > 1)
                        for (var i = 0; i < s.Count; i++)
                            s[i] = CurveShapeGenerator.OffsetCurveByDirection(s[i], currentStirrupSide,
                                _columnLengthLong -
                                stirrupList.Count * _barDiam); // stirrup offset to right by stirrup count
                    else
                        for (var i = 0; i < s.Count; i++)
                            s[i] = CurveShapeGenerator.OffsetCurveByDirection(s[i], currentStirrupSide,
                                _columnLengthLong); // stirrup offset to right
                }

                distanceList.Add(_endOffset);
                sideInverterList.Add(false);
            }

            // Count is _l2 capped at the number of steps that fit: a 3.0 run with 0.05 offsets
            // leaves 2.9, a 0.2 step gives ceil(14.5) = 15, so _l2 = 20 becomes 15.
            var dataList = _columnLengthLong - _startOffset - _endOffset;
            var interval2 = _step2 != 0 ? Math.Ceiling(dataList / _step2) : 1;
            var l2CountMin = _l2 != 0 ? _l2 : 1;
            l2CountMin = l2CountMin <= interval2 ? l2CountMin : interval2;
            stirrupCountList.Add(ConvertDoubleToInt32(l2CountMin));
            nextStirrupOffsetDistanceList.Add(_step2);
        }
        else
        {
            // Three zones, each a fraction of the run; a zone length is divided by its step,
            // rounded to four decimals to absorb float noise, then rounded up.
            if (_layoutType == BarLayoutType.ThreeSteps) // 3 soļi calls
            {
                var dataLengthList = _columnLengthLong - _startOffset - _endOffset;
                var mainDataList1 = _columnLengthLong * _l1 - _startOffset;
                var mainDataList2 = _columnLengthLong * _l2;
                var mainDataList3 = _columnLengthLong * _l3 - _endOffset;

                // Example: run 3.0, offsets 0.05, fractions 0.25/0.5/0.25, steps 0.1/0.2/0.1 give
                // 8 stirrups at each end and a 1.5 middle with 7.5 steps, converted to 8.
                if (_l1 != 0 && _l2 != 0 && _l3 != 0) //Mainās solis visām trim zonām
                {
                    var interval1 = Math.Ceiling(Math.Round(mainDataList1 / _step1, 4));
                    var interval3 = Math.Ceiling(Math.Round(mainDataList3 / _step3, 4));
                    var step1Left = _step1 != 0 ? _step1 * interval1 : mainDataList1;
                    var step3Left = _step3 != 0 ? _step3 * interval3 : mainDataList3;
                    var step2Left = _columnLengthLong - (_step1 != 0 ? step1Left + _startOffset : step1Left) -
                                    (_step3 != 0 ? step3Left + _endOffset : step3Left);
                    var interval2 = Math.Round(step2Left / _step2, 4);

                    var stirrupCount1 = _step1 != 0 ? ConvertDoubleToInt32(interval1) + 1 : 1;
                    var stirrupCount2 = _step2 != 0
                        ? Math.Ceiling(interval2) == interval2 ? ConvertDoubleToInt32(interval2) - 1 :
                        ConvertDoubleToInt32(interval2)
                        : 1;
                    var stirrupCount3 = _step3 != 0 ? ConvertDoubleToInt32(interval3) + 1 : 1;
                    var minOffsetNextStep2L3 = _step2 != 0 ? _step2 * (stirrupCount2 - 1) : step2Left;
                    var step2LeftMML = step2Left - minOffsetNextStep2L3;
                    // Continuing the example: 8 middle stirrups span 1.4, leaving 0.05 each side,
                    // less than the end step, so one is dropped and 7 span 1.2.
                    if (step2LeftMML / 2 < _step1 || step2LeftMML / 2 < _step3)
                        if (step2LeftMML <= _step2)
                        {
                            stirrupCount2 -= 1;
                            minOffsetNextStep2L3 = _step2 * (stirrupCount2 - 1);
                        }

                    var dist1 = _startOffset;
                    var dist2 = _startOffset + step1Left + (step2Left - minOffsetNextStep2L3) / 2;
                    // dist2 centres the middle group, 0.05 + 0.7 + 0.15 = 0.9 in the example; with
                    // several loops it shifts back by Count / 2 diameters using integer division,
                    // so two or three loops both shift by one.
                    if (stirrupList.Count > 1)
                        dist2 = _startOffset + step1Left + (step2Left - minOffsetNextStep2L3) / 2 - stirrupList.Count / 2 * _barDiam;
                    // The end zone starts at the far end and is laid backward, its side flag being
                    // false, so it mirrors the start zone.
                    var dist3 = stirrupList.Count == 1 ? _columnLengthLong - _endOffset : _columnLengthLong - _endOffset - stirrupList.Count * _barDiam;

                    if (stirrupCount1 > 0)
                    {
                        stirrupCountList.Add(stirrupCount1);
                        distanceList.Add(dist1);
                        sideInverterList.Add(true);
                        nextStirrupOffsetDistanceList.Add(_step1);
                    }
                    if (stirrupCount2 > 0)
                    {
                        stirrupCountList.Add(stirrupCount2);
                        distanceList.Add(dist2);
                        sideInverterList.Add(true);
                        nextStirrupOffsetDistanceList.Add(_step2);
                    }
                    if (stirrupCount3 > 0)
                    {
                        stirrupCountList.Add(stirrupCount3);
                        distanceList.Add(dist3);
                        sideInverterList.Add(false);
                        nextStirrupOffsetDistanceList.Add(_step3);
                    }
                }
                else
                {
                    // A single zone covering the run: if the steps do not fit evenly, the
                    // rounded-up count is placed from the start plus one extra stirrup at the far
                    // end.
                    if (_l1 == 1)
                    {
                        if (stirrupList.Count != 1)
                            mainDataList1 = (dataLengthList - stirrupList.Count * _barDiam) * _l1;
                        // For example a 2.95 zone with step 0.2 gives 14.75, so 15 stirrups run
                        // from 0.05 to 2.85 and one more sits at 2.95 on a 3.0 run.
                        if (Math.Ceiling(Math.Round(mainDataList1 / _step1, 4)) !=
                            Math.Round(mainDataList1 / _step1, 4))
                        {
                            var interval1 = Math.Ceiling(Math.Round(mainDataList1 / _step1, 4));
                            var stirrupCount1 = _step1 != 0 ? ConvertDoubleToInt32(interval1) : 1;
                            // when interval1 = 1, then exists only end bottom stirrup
                            const int stirrupCount2 = 1; 
                            var dist1 = _startOffset;
                            var dist2 = stirrupList.Count == 1
                                ? _columnLengthLong - _endOffset
                                : _columnLengthLong - _endOffset - stirrupList.Count * _barDiam;
                            stirrupCountList.Add(stirrupCount1);
                            stirrupCountList.Add(stirrupCount2);
                            distanceList.Add(dist1);
                            distanceList.Add(dist2);
                            sideInverterList.Add(true);
                            sideInverterList.Add(false);
                            nextStirrupOffsetDistanceList.Add(_step1);
                            nextStirrupOffsetDistanceList.Add(0);
                        }
                        else
                        {
                            var interval1 = Math.Ceiling(Math.Round(mainDataList1 / _step1, 4));
                            var stirrupCount1 = _step1 != 0 ? ConvertDoubleToInt32(interval1) + 1 : 1;
                            var dist1 = _startOffset;
                            stirrupCountList.Add(stirrupCount1);
                            distanceList.Add(dist1);
                            sideInverterList.Add(true);
                            nextStirrupOffsetDistanceList.Add(_step1);
                        }
                    }
                    else if (_l2 == 1)
                    {
                        // Same single-zone logic as the first zone, using the middle fraction and
                        // step; with several loops the zone loses one diameter per loop.
                        if (stirrupList.Count != 1)
                            mainDataList2 = (dataLengthList - stirrupList.Count * _barDiam) * _l2;
                        if (Math.Ceiling(Math.Round(mainDataList2 / _step2, 4)) !=
                            Math.Round(mainDataList2 / _step2, 4))
                        {
                            var interval2 = Math.Ceiling(Math.Round(mainDataList2 / _step2, 4));
                            var stirrupCount1 =
                                _step2 != 0 ? ConvertDoubleToInt32(interval2) : 1;
                            // when interval1 = 1, then exists only end bottom stirrup
                            const int stirrupCount2 = 1;
                            var dist1 = _startOffset;
                            var dist2 = stirrupList.Count == 1
                                ? _columnLengthLong - _endOffset
                                : _columnLengthLong - _endOffset - stirrupList.Count * _barDiam;
                            stirrupCountList.Add(stirrupCount1);
                            stirrupCountList.Add(stirrupCount2);
                            distanceList.Add(dist1);
                            distanceList.Add(dist2);
                            sideInverterList.Add(true);
                            sideInverterList.Add(false);
                            nextStirrupOffsetDistanceList.Add(_step2);
                            nextStirrupOffsetDistanceList.Add(0);
                        }
                        else
                        {
                            var interval2 = Math.Ceiling(Math.Round(mainDataList2 / _step2, 4));
                            var stirrupCount1 = _step2 != 0
                                ? ConvertDoubleToInt32(interval2) + 1
                                : 1;
                            var dist1 = _startOffset;
                            stirrupCountList.Add(stirrupCount1);
                            distanceList.Add(dist1);
                            sideInverterList.Add(true);
                            nextStirrupOffsetDistanceList.Add(_step2);
                        }
                    }
                    else if (_l3 == 1)
                    {
                        // Same single-zone logic again, driven by the end fraction and step.
                        if (stirrupList.Count != 1)
                            mainDataList3 = (dataLengthList - stirrupList.Count * _barDiam) * _l3;
                        if (Math.Ceiling(Math.Round(mainDataList3 / _step3, 4)) !=
                            Math.Round(mainDataList3 / _step3, 4))
                        {
                            var interval3 = Math.Ceiling(Math.Round(mainDataList3 / _step3, 4));
                            var stirrupCount1 =
                                _step3 != 0 ? ConvertDoubleToInt32(interval3) : 1;
                            // when interval1 = 1, then exists only end bottom stirrup
                            const int stirrupCount2 = 1;
                            var dist1 = _startOffset;
                            var dist2 = stirrupList.Count == 1
                                ? _columnLengthLong - _endOffset
                                : _columnLengthLong - _endOffset - stirrupList.Count * _barDiam;
                            stirrupCountList.Add(stirrupCount1);
                            stirrupCountList.Add(stirrupCount2);
                            distanceList.Add(dist1);
                            distanceList.Add(dist2);
                            sideInverterList.Add(true);
                            sideInverterList.Add(false);
                            nextStirrupOffsetDistanceList.Add(_step3);
                            nextStirrupOffsetDistanceList.Add(0);
                        }
                        else
                        {
                            var interval3 = Math.Ceiling(Math.Round(mainDataList3 / _step3, 4));
                            var stirrupCount1 =
                                _step3 != 0 ? ConvertDoubleToInt32(interval3) + 1 : 1;
                            var dist1 = _startOffset;
                            stirrupCountList.Add(stirrupCount1);
                            distanceList.Add(dist1);
                            sideInverterList.Add(true);
                            nextStirrupOffsetDistanceList.Add(_step3);
                        }
                    }
                    else if (_l1 == 0) // Kad ir vienīgi 2 un 3 zona saliktās
                    {
                        // Only the middle and end zones: the middle runs from the start, the end
                        // runs back from the far end, and the zone with the larger step drops the
                        // shared boundary stirrup.
                        var interval2 = Math.Ceiling(Math.Round((mainDataList2 - _startOffset) / _step2, 4));
                        var step2Left =
                            _step2 != 0 ? _step2 * interval2 : mainDataList2;
                        var interval3 =
                            Math.Ceiling(Math.Round((_columnLengthLong - step2Left - _endOffset) / _step3, 4)); // count
                        var stirrupCount1 = _step2 != 0
                            ? _step2 >= _step3
                                ? ConvertDoubleToInt32(interval2)
                                : ConvertDoubleToInt32(interval2) + 1
                            : 1;
                        var stirrupCount2 = _step3 != 0
                            ? _step2 >= _step3
                                ? ConvertDoubleToInt32(interval3) + 1
                                : ConvertDoubleToInt32(interval3)
                            : 1;
                        var dist1 = _startOffset;
                        var dist2 = stirrupList.Count == 1
                            ? _columnLengthLong - _endOffset
                            : _columnLengthLong - _endOffset - stirrupList.Count * _barDiam;
                        stirrupCountList.Add(stirrupCount1);
                        stirrupCountList.Add(stirrupCount2);
                        distanceList.Add(dist1);
                        distanceList.Add(dist2);
                        sideInverterList.Add(true);
                        sideInverterList.Add(false);
                        nextStirrupOffsetDistanceList.Add(_step2);
                        nextStirrupOffsetDistanceList.Add(_step3);
                    }
                    else if (_l2 == 0) // Kad ir vienīgi 1 un 3 zona saliktās
                    {
                        // Only the start and end zones; if step1 is at least step3, the end zone
                        // keeps the boundary stirrup, otherwise the start zone does.
                        var interval1 = Math.Ceiling(Math.Round(mainDataList1 / _step1, 4));
                        var step1Left =
                            _step1 != 0 ? _step1 * interval1 : mainDataList1;
                        var interval3 =
                            Math.Ceiling(Math.Round((_columnLengthLong - step1Left - _endOffset) / _step3, 4)); // count
                        var stirrupCount1 = _step1 != 0
                            ? _step1 >= _step3
                                ? ConvertDoubleToInt32(interval1)
                                : ConvertDoubleToInt32(interval1) + 1
                            : 1;
                        var stirrupCount2 = _step3 != 0
                            ? _step1 >= _step3
                                ? ConvertDoubleToInt32(interval3) + 1
                                : ConvertDoubleToInt32(interval3)
                            : 1;
                        var dist1 = _startOffset;
                        var dist2 = stirrupList.Count == 1
                            ? _columnLengthLong - _endOffset
                            : _columnLengthLong - _endOffset - stirrupList.Count * _barDiam;
                        stirrupCountList.Add(stirrupCount1);
                        stirrupCountList.Add(stirrupCount2);
                        distanceList.Add(dist1);
                        distanceList.Add(dist2);
                        sideInverterList.Add(true);
                        sideInverterList.Add(false);
                        nextStirrupOffsetDistanceList.Add(_step1);
                        nextStirrupOffsetDistanceList.Add(_step3);
                    }
                    else // Kad ir vienīgi 1 un 2 zona saliktās
                    {
                        // Only the start and middle zones, with the middle zone laid back from the
                        // far end and the boundary stirrup given as in the other two-zone cases.
                        var interval1 = Math.Ceiling(Math.Round(mainDataList1 / _step1, 4));
                        var step1Left =
                            _step1 != 0 ? _step1 * interval1 : mainDataList1;
                        var interval2 = Math.Ceiling(Math.Round((_columnLengthLong - step1Left - _endOffset) / _step2, 4)); // count
                        var stirrupCount1 = _step1 != 0
                            ? _step1 >= _step2
                                ? ConvertDoubleToInt32(interval1)
                                : ConvertDoubleToInt32(interval1) + 1
                            : 1;
                        var stirrupCount2 = _step2 != 0
                            ? _step1 >= _step2
                                ? ConvertDoubleToInt32(interval2) + 1
                                : ConvertDoubleToInt32(interval2)
                            : 1;
                        var dist1 = _startOffset;
                        var dist2 = stirrupList.Count == 1
                            ? _columnLengthLong - _endOffset
                            : _columnLengthLong - _endOffset - stirrupList.Count * _barDiam;
                        stirrupCountList.Add(stirrupCount1);
                        stirrupCountList.Add(stirrupCount2);
                        distanceList.Add(dist1);
                        distanceList.Add(dist2);
                        sideInverterList.Add(true);
                        sideInverterList.Add(false);
                        nextStirrupOffsetDistanceList.Add(_step1);
                        nextStirrupOffsetDistanceList.Add(_step2);
                    }
                }
            }
            else // kad 2 soļi
            {
                // Two-step layout: each end offset is the larger of the configured offset and the
                // fraction of the run, and only the middle zone carries stirrups.
                var startOffset = _startOffset >= _columnLengthLong * _l1 ? _startOffset : _columnLengthLong * _l1;
                var endOffset = _endOffset >= _columnLengthLong * _l3 ? _endOffset : _columnLengthLong * _l3;
                var middleZone = _columnLengthLong - startOffset - endOffset;
                // Branches on whether the middle length is a whole number of steps after rounding
                // to four decimals.
                if (Math.Ceiling(Math.Round(middleZone / _step2, 4)) != Math.Round(middleZone / _step2, 4)) // daļskaitļis
                {
                    var interval2 = Math.Ceiling(Math.Round(middleZone / _step2, 4));

                    // Centred: middle 2.9 and step 0.2 give 14.5, so 15 stirrups span 2.8 and
                    // start 0.05 into the zone, leaving equal margins.
                    if (_centered) // ir centrēts
                    {
                        var stirrupCount2 = ConvertDoubleToInt32(interval2);
                        var sndofset = (interval2 - 1) * _step2;
                        var dist2 = startOffset + (middleZone - sndofset) / 2; // vidējais outset

                        distanceList.Add(dist2);
                        stirrupCountList.Add(stirrupCount2);
                        sideInverterList.Add(true);
                        nextStirrupOffsetDistanceList.Add(_step2);
                    }
                    else // nav centrēts
                    {
                        // Not centred: the rounded-up count runs from the start and one extra
                        // stirrup closes the far end.
                        var stirrupCount1 = ConvertDoubleToInt32(interval2);
                        // when interval1 = 1, then exists only end bottom stirrup
                        const int stirrupCount2 = 1;
                        var dist1 = startOffset;
                        var dist2 = stirrupList.Count == 1
                            ? _columnLengthLong - endOffset
                            : _columnLengthLong - endOffset - stirrupList.Count * _barDiam;
                        stirrupCountList.Add(stirrupCount1);
                        stirrupCountList.Add(stirrupCount2);
                        distanceList.Add(dist1);
                        distanceList.Add(dist2);
                        sideInverterList.Add(true);
                        sideInverterList.Add(false);
                        nextStirrupOffsetDistanceList.Add(_step2);
                        nextStirrupOffsetDistanceList.Add(0);
                    }
                }
                else // veseli
                {
                    // A whole number of steps fits, so the count is the step count plus one,
                    // covering both ends of the zone.
                    var interval2 = Math.Ceiling(Math.Round(middleZone / _step2, 4));
                    var stirrupCount =
                        interval2 == Math.Round(middleZone / _step2, 4)
                            ? ConvertDoubleToInt32(interval2) + 1
                            : ConvertDoubleToInt32(interval2);
                    distanceList.Add(startOffset);
                    stirrupCountList.Add(stirrupCount);
                    sideInverterList.Add(true);
                    nextStirrupOffsetDistanceList.Add(_step2);
                }
            }
        }

        // for visām stīpiņām veic izmantojot visus datus, kuri ir saglabāti
        var outerList1 = new List<List<List<Curve>>>();
        var outerList2 = new List<List<List<Curve>>>();
        // Each template loop is moved to each zone's first position, then stepped along to fill
        // the zone.
        foreach (var stlist in stirrupList)
        {
            // Each loop (the web and the flange loop of an L or T) starts from the normal again:
            // the zones of the previous loop have turned the side.
            currentStirrupSide = _normal;
            var newStirrupPtList = new List<List<Curve>>();

            for (var i = 0; i < distanceList.Count; i++)
            {
                var newStirrupList = new List<Curve>();

                for (var j = 0; j < stlist.Count; j++)
                {
                    Curve crvv;
                    // In the one-bar layout with _l3 == 1, the zone offset runs against the normal
                    // from where the template stands.
                    if (_layoutType == BarLayoutType.OneBar && _l3 == 1)
                        crvv = CurveShapeGenerator.OffsetCurveByDirection(stlist[j], currentStirrupSide.Negate(),
                            distanceList[i]);
                    else crvv = CurveShapeGenerator.OffsetCurveByDirection(stlist[j], currentStirrupSide, distanceList[i]);
                    newStirrupList.Add(crvv);
                }

                // Zones with a zero count are left out, except in the one-bar layout with a
                // non-zero _l2.
                if ((stirrupCountList.Count != 0 && stirrupCountList[i] > 0)
                    || (_layoutType == BarLayoutType.OneBar && _l2 != 0))
                    newStirrupPtList.Add(newStirrupList);
            }

            outerList1.Add(newStirrupPtList);
            for (var n = 0; n < newStirrupPtList.Count; n++)
            {
                var sndStirrupPtList = new List<List<Curve>>();
                var stirrupPtList = newStirrupPtList[n];
                sndStirrupPtList.Add(stirrupPtList);
                // A false flag reverses the stepping direction, and the reversal carries on to the
                // zones after it in this loop.
                currentStirrupSide = sideInverterList[n] ? currentStirrupSide : currentStirrupSide.Negate(); // nosacījums, lai virzas uz normāles pozitīvu virzienu
                // Each following stirrup is the previous one moved by the zone spacing; a zero
                // spacing leaves just the zone's first stirrup.
                for (var i = 0; i < stirrupCountList[n] - 1; i++)
                    if (nextStirrupOffsetDistanceList[n] != 0)
                    {
                        stirrupPtList = CurveShapeGenerator.GetCurvesOffsetByDirection(stirrupPtList, nextStirrupOffsetDistanceList[n],
                            currentStirrupSide);
                        sndStirrupPtList.Add(stirrupPtList);
                    }
                outerList2.Add(sndStirrupPtList); // Saglabā, lai pēc tam to var apskatīt vēl 1 reizi, ja kāda stīpiņa ir sagriezusies
            }
        }
        return outerList2;
    }

    /// <summary>
    /// Trims every laid-out stirrup against the column solid and rebuilds cut ones from the section
    /// found at the cut; round columns are returned unchanged.
    /// </summary>
    private List<List<List<Curve>>> GetMultipleStirrupCurvesBySolid()
    {
        var notSolidCurveList = GetMultipleStirrupCurves(); // exists all bar stirrups with curve geom (not changed by solid)
        if (_sectionType == SectionShape.Round) // if round exists not need change curves
            return notSolidCurveList;
        var solidCurveList = new List<List<List<Curve>>>();
        
        foreach (var notSolidCurve in notSolidCurveList)
        {
            var group = new List<List<Curve>>();

            for (var j = 0; j < notSolidCurve.Count; j++)
            {
                var newSolidCurveList = new List<Curve>();
                foreach (var crv in notSolidCurve[j])
                {
                    try
                    {
                        // Intersection splits a curve into its pieces inside the solid; if it
                        // throws, the whole curve is kept.
                        var results = _instanceSolid.IntersectWithCurve(crv, null);
                        foreach (var item in results)
                            newSolidCurveList.Add(item);
                    }
                    catch (Exception ex)
                    {
                        newSolidCurveList.Add(crv);
                    }
                }

                // Lengths are summed with each rounded to four decimals so tiny float differences
                // do not count as a cut.
                double oldTotalLength = 0;
                double newTotalLength = 0;
                notSolidCurve[j].ForEach(x => { oldTotalLength += Math.Round(x.Length, 4); });
                if (newSolidCurveList.Count != 0)
                    newSolidCurveList.ForEach(x => { newTotalLength += Math.Round(x.Length, 4); });

                // No pieces inside the solid keeps the original stirrup, except for IShape90 bars,
                // which are dropped.
                if (newTotalLength == 0) // if for any reason exists min holes in surface, then stirrup can be cutted, jei pless atstāj kā ir
                {
                    if (_barShape != BarShape.IShape90)
                        group.Add(notSolidCurve[j]);
                }
                else if (oldTotalLength == newTotalLength) // stirrup not cut
                {
                    _cutStirrup = false;
                    group.Add(newSolidCurveList);
                }
                else // stirrup cut
                {
                    // A cut is located by projecting the first piece's start and the run start
                    // onto the location curve extended by a third at each end; a 1.2 gap on a 3.0
                    // run gives parameter 0.4.
                    _cutStirrup = true;
                    var extendedCurve = CurveUtils.LenthenCurve(_locCurve, _locCurve.Length / 3,
                        _locCurve.Length / 3);
                    var checkedPt = newSolidCurveList[0].GetEndPoint(0);
                    var intersectPt = ProjectionUtils.GetPointProjected(extendedCurve, checkedPt);
                    var startIntersectPt = ProjectionUtils.GetPointProjected(extendedCurve, _startPt);
                    var newParam = Math.Round(
                        PointUtils.GetDistance(intersectPt, startIntersectPt, 0) / _columnLengthLong, 7);

                    // The section read at that parameter replaces the instance's section fields,
                    // so later stirrups and templates use it too; the direction vectors are kept.
                    var checkElementData = new ColumnDataCollector(_element, newParam, false);
                    _sectionType = checkElementData.SectionType;
                    _height = checkElementData.Height;
                    _width = checkElementData.Width;
                    _flangeHeight = checkElementData.FlangeHeight;
                    _flangeHeight2 = checkElementData.FlangeHeight2;
                    _flangeWidth = checkElementData.FlangeWidth;
                    _flangeWidth2 = checkElementData.FlangeWidth2;
                    _webHeight = checkElementData.WebHeight;
                    _webHeight2 = checkElementData.WebHeight2;
                    _webWidth = checkElementData.WebWidth;

                    // Only non-rectangular sections are rebuilt; a cut stirrup in a rectangular
                    // section adds nothing to the group and is dropped.
                    if (_sectionType != SectionShape.Rect)
                    {
                        switch (_barShape)
                        {
                            case BarShape.OShape:
                                if (_refBars == RowPosition.None)
                                    group.AddRange(GetOShapeCurvesAtStartByPerimeter(newParam));
                                else
                                    newSolidCurveList = GetOShapeCurveAtStartByBarPos(newParam);
                                break;
                            case BarShape.OShape45:
                                group.AddRange(GetOShapeCurvesAtStartByPerimeter(newParam));
                                break;
                            case BarShape.UShape:
                                if (_refBars != RowPosition.None)
                                    newSolidCurveList = GetUShapeVerCurveAtStartByBarPos(newParam);
                                break;
                            case BarShape.UShapeInverted:
                                if (_refBars != RowPosition.None)
                                    newSolidCurveList = GetUShapeVerInverseCurveAtStartByBarPos(newParam);
                                break;
                            case BarShape.IShape:
                                if (_refBars != RowPosition.None)
                                    newSolidCurveList = GetIShapeCurveAtStartByBarPos(newParam) is { } iCurve ? new List<Curve> { iCurve } : null;
                                break;
                            case BarShape.IShape90:
                                if (_refBars != RowPosition.None)
                                    newSolidCurveList = GetIShape90Curve(newParam) is { } i90Curve ? new List<Curve> { i90Curve } : null;
                                break;
                            case BarShape.Welded:
                                if (_refBars == RowPosition.None)
                                    group.AddRange(GetOShapeCurvesAtStartByPerimeter(newParam));
                                else
                                    newSolidCurveList = GetWeldCurvesAtStartByBarPos(newParam);
                                break;
                        }

                        if (_refBars != RowPosition.None && newSolidCurveList != null)
                            group.Add(newSolidCurveList);
                    }
                }
            }

            solidCurveList.Add(group);
        }

        return solidCurveList;
    }

    /// <summary>
    /// Solid-trimmed stirrups pass through CurveShapeGenerator's grouping by length and then by
    /// distance before being returned.
    /// </summary>
    public List<List<List<Curve>>> GetStirrupMultipleCurvesGrouped()
    {
        var stirrupMultipleCurvesBySolid =
            CurveShapeGenerator.GetColumnCurvesGroupByLength(GetMultipleStirrupCurvesBySolid(), true);
        return CurveShapeGenerator.GetCurvesGroupByDistance(stirrupMultipleCurvesBySolid, 0);
    }

    #endregion

    #region Local methods

    /// <summary>
    /// Convert.ToInt32 rounds to the nearest integer with ties to even (7.5 gives 8, 6.5 gives 6);
    /// an infinite, NaN or out-of-range value throws OverflowException and maps to 0.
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
    /// For L and T sections, decides whether the chosen bars fit inside the web; if not, or for a
    /// seat row, the stirrup uses the flange height and the centre moves toward the flange.
    /// </summary>
    private (double newHeight, XYZ newCenter) CheckStirrupPtPosBySectionType(double barDiam, double bendRad,
        double distByFirstBar, double distBySecondBar,
        double height, XYZ centerPt)
    {
        if (_sectionType == SectionShape.LRight || _sectionType == SectionShape.LLeft180)
        {
            // outCenterDist is the gap between section centre and web centre, and
            // innerLenthWithout the farthest a bar may sit from the web centre: width 0.6, web
            // 0.3, cover 0.03, bar 0.01, radius 0.02 give 0.15 and 0.09.
            var outCenterDist = (_width - _webWidth) / 2;
            var innerLenthWithout = Math.Round(_webWidth / 2 - _rightCover - barDiam - bendRad, 4);
            var newHandleSide = _sectionType == SectionShape.LRight ? _facingDirect.Negate() : _facingDirect;
            var newFacingSide = _handleDirect;
            if (_mainBarSection != SectionShape.LLeft || _mainBarSection != SectionShape.LLeft180 ||
                _mainBarSection != SectionShape.LRight || _mainBarSection != SectionShape.LRight180)
            {
                // The bar distances are shifted so they are measured from the web centre; in the
                // example a bar at 0.05 becomes 0.2, beyond 0.09, so the flange height is used.
                distByFirstBar += outCenterDist;
                distBySecondBar += outCenterDist;
            }
            if ((distByFirstBar > 0 && Math.Abs(Math.Round(distByFirstBar, 4)) > innerLenthWithout) ||
                (distBySecondBar > 0 && Math.Abs(Math.Round(distBySecondBar, 4)) > innerLenthWithout) ||
                (_refBars == RowPosition.SeatTop1 || _refBars == RowPosition.SeatTop2 ||
                 _refBars == RowPosition.SeatTop3))
            {
                height = _flangeHeight;
                centerPt = centerPt.OffsetPoint(_height / 2 - _flangeHeight / 2, newHandleSide);
            }

            // The centre is moved to the web middle unless a cut stirrup is being rebuilt.
            centerPt = _cutStirrup ? centerPt : centerPt.OffsetPoint(outCenterDist, newFacingSide);
        }
        else if (_sectionType == SectionShape.LLeft || _sectionType == SectionShape.LRight180)
        {
            // Mirror of the case above: the check looks at bars on the negative side and uses the
            // left cover for the limit.
            var outCenterDist = (_width - _webWidth) / 2;
            var innerLenthWithout = Math.Round(_webWidth / 2 - _leftCover - barDiam - bendRad, 4);
            var newHandleSide = _sectionType == SectionShape.LLeft ? _facingDirect.Negate() : _facingDirect;
            var newFacingSide = _handleDirect;
            if (_mainBarSection != SectionShape.LLeft || _mainBarSection != SectionShape.LLeft180 ||
                _mainBarSection != SectionShape.LRight || _mainBarSection != SectionShape.LRight180)
            {
                distByFirstBar -= outCenterDist;
                distBySecondBar -= outCenterDist;
            }
            if ((distByFirstBar < 0 && Math.Abs(Math.Round(distByFirstBar, 4)) > innerLenthWithout) ||
                (distBySecondBar < 0 && Math.Abs(Math.Round(distBySecondBar, 4)) > innerLenthWithout) ||
                (_refBars == RowPosition.SeatTop1 || _refBars == RowPosition.SeatTop2 ||
                 _refBars == RowPosition.SeatTop3))
            {
                height = _flangeHeight;
                centerPt = centerPt.OffsetPoint(_height / 2 - _flangeHeight / 2, newHandleSide);
            }

            centerPt = _cutStirrup ? centerPt : centerPt.OffsetPoint(outCenterDist, newFacingSide);
        }
        else if (_sectionType == SectionShape.TInvertSym)
        {
            // The symmetric inverted T has its web centred, so each bar is tested against the
            // cover limit of its own side and the centre moves against the facing direction.
            var leftInnerLengthWithout = Math.Round(_webWidth / 2 - _leftCover - barDiam - bendRad, 4);
            var rightInnerLengthWithout = Math.Round(_webWidth / 2 - _rightCover - barDiam - bendRad, 4);

            var first = distByFirstBar >= 0
                ? Math.Abs(Math.Round(distByFirstBar, 4)) > leftInnerLengthWithout
                : Math.Abs(Math.Round(distByFirstBar, 4)) > rightInnerLengthWithout;
            var sec = distBySecondBar >= 0
                ? Math.Abs(Math.Round(distBySecondBar, 4)) > leftInnerLengthWithout
                : Math.Abs(Math.Round(distBySecondBar, 4)) > rightInnerLengthWithout;

            if ((first || sec) ||
                (_refBars == RowPosition.SeatTop1 || _refBars == RowPosition.SeatTop2 ||
                 _refBars == RowPosition.SeatTop3))
            {
                height = _flangeHeight;
                centerPt = centerPt.OffsetPoint(_height / 2 - _flangeHeight / 2, _facingDirect.Negate());
            }
        }

        return (height, centerPt);
    }

    /// <summary>
    /// Widens the corners so the stirrup fills the width between covers less the diameter
    /// difference per side: 0.34 available, 0.30 current, diameters 0.012 and 0.008 give 0.016 per
    /// side, making 0.332.
    /// </summary>
    private void AdjustStirrupWidthByCover(double height)
    {
        var newWithoutCover = Math.Round(PointUtils.GetDistance(_pt1, _pt4, 0) + _barDiam, 4);
        // The web width is used only when the height was not switched to the flange height and the
        // section is not rectangular.
        var intOffset = height == _height && _sectionType != SectionShape.Rect
            ? Math.Round(_webWidth - _leftCover - _rightCover, 4)
            : Math.Round(_width - _leftCover - _rightCover, 4);
        var result = !(intOffset - newWithoutCover == 0);
        var offsetDist = (intOffset - newWithoutCover) / 2 - _barDiamMax + _barDiam;
        if (result)
        {
            _pt1 = _pt1.OffsetPoint(offsetDist, _handleDirect);
            _pt2 = _pt2.OffsetPoint(offsetDist, _handleDirect);
            _pt3 = _pt3.OffsetPoint(offsetDist, _handleDirect.Negate());
            _pt4 = _pt4.OffsetPoint(offsetDist, _handleDirect.Negate());
        }
    }

    /// <summary>
    /// Moves the upper corners down and the lower corners up by the diameter difference, shrinking
    /// the height by twice that amount.
    /// </summary>
    private void AdjustStirrupHeightByCover()
    {
        var result = !(_barDiamMax == _barDiam);
        var offsetDist = _barDiamMax - _barDiam;
        if (result)
        {
            _pt1 = _pt1.OffsetPoint(offsetDist, _facingDirect.Negate());
            _pt2 = _pt2.OffsetPoint(offsetDist, _facingDirect);
            _pt3 = _pt3.OffsetPoint(offsetDist, _facingDirect);
            _pt4 = _pt4.OffsetPoint(offsetDist, _facingDirect.Negate());
        }
    }

    /// <summary>
    /// Usable width is the corner span minus bend diameter and bar diameter; left is clamped to it,
    /// right to what left leaves: 0.33 span, 0.04 and 0.01 give 0.28, so left 0.2 and right 0.15
    /// become 0.2 and 0.08.
    /// </summary>
    private void AdjustStirrupPointsByOffsets(ref XYZ pt1, ref XYZ pt2, ref XYZ pt3, ref XYZ pt4)
    {
        var width = PointUtils.GetDistance(pt4, pt1, 0) - _rebarType.StirrupTieBendDiameter - _barDiam;
        var height = PointUtils.GetDistance(pt2, pt1, 0) - _rebarType.StirrupTieBendDiameter - _barDiam;
        var leftModify = DoubleUtilities.IsMoreOrEqual(_leftOffset, width) ? width : _leftOffset;
        var rightModify = DoubleUtilities.IsMoreOrEqual(_rightOffset, width - leftModify) ? width - leftModify : _rightOffset;
        var bottomModify = DoubleUtilities.IsMoreOrEqual(_bottomOffset, height) ? height : _bottomOffset;
        var topModify = DoubleUtilities.IsMoreOrEqual(_topOffset, height - bottomModify) ? height - bottomModify : _topOffset;

        pt1 = pt1.OffsetPoint(topModify, _facingDirect.Negate());
        pt1 = pt1.OffsetPoint(rightModify, _handleDirect.Negate());
        pt2 = pt2.OffsetPoint(bottomModify, _facingDirect);
        pt2 = pt2.OffsetPoint(rightModify, _handleDirect.Negate());
        pt3 = pt3.OffsetPoint(bottomModify, _facingDirect);
        pt3 = pt3.OffsetPoint(leftModify, _handleDirect);
        pt4 = pt4.OffsetPoint(topModify, _facingDirect.Negate());
        pt4 = pt4.OffsetPoint(leftModify, _handleDirect);
    }

    /// <summary>
    /// Same clamping as AdjustStirrupPointsByOffsets, but the width comes from the two bar-side
    /// distances and the height from the vertical span, and the result goes to the corner fields.
    /// </summary>
    private void AdjustStirrupBySideOffsets(double horLeftOffDist, double horRightOffDist, double verOffDist)
    {
        var width = horLeftOffDist + horRightOffDist - _rebarType.StirrupTieBendDiameter - _barDiam;
        var height = verOffDist - _rebarType.StirrupTieBendDiameter - _barDiam;
        var leftModify = DoubleUtilities.IsMoreOrEqual(_leftOffset, width) ? width : _leftOffset;
        var rightModify = DoubleUtilities.IsMoreOrEqual(_rightOffset, width - leftModify) ? width - leftModify : _rightOffset;
        var bottomModify = DoubleUtilities.IsMoreOrEqual(_bottomOffset, height) ? height : _bottomOffset;
        var topModify = DoubleUtilities.IsMoreOrEqual(_topOffset, height - bottomModify) ? height - bottomModify : _topOffset;

        _pt1 = _pt1.OffsetPoint(topModify, _facingDirect.Negate());
        _pt1 = _pt1.OffsetPoint(rightModify, _handleDirect.Negate());
        _pt2 = _pt2.OffsetPoint(bottomModify, _facingDirect);
        _pt2 = _pt2.OffsetPoint(rightModify, _handleDirect.Negate());
        _pt3 = _pt3.OffsetPoint(bottomModify, _facingDirect);
        _pt3 = _pt3.OffsetPoint(leftModify, _handleDirect);
        _pt4 = _pt4.OffsetPoint(topModify, _facingDirect.Negate());
        _pt4 = _pt4.OffsetPoint(leftModify, _handleDirect);
    }

    /// <summary>
    /// Flips the sign of each distance in place and hands back the same list object.
    /// </summary>
    private List<double> ReverseDistsList(List<double> list)
    {
        for (var j = 0; j < list.Count; j++) list[j] = list[j] * -1;
        return list;
    }

    /// <summary>
    /// The weld offset is kept only while it is smaller than half the side minus half the bend
    /// diameter and half the bar diameter: a 0.3 side with 0.04 and 0.01 allows up to 0.125, so
    /// 0.13 falls back to 0.
    /// </summary>
    private double GetWeldOffset(XYZ startPt, XYZ endPt)
    {
        var lineLength = PointUtils.GetDistance(startPt, endPt, 0);
        var angle = _rebarType.StirrupTieBendDiameter;
        var result = DoubleUtilities.IsLessAndNotEqual(Math.Abs(_weldOffset), lineLength / 2 - angle / 2 - _rebarType.BarModelDiameter / 2);
        if (!result)
            return 0;
        return _weldOffset;
    }

    /// <summary>
    /// Base on weld offset and start, end points, calculates middle line offset
    /// </summary>
    private XYZ GetWeldPoint(XYZ startPt, XYZ endPt, XYZ offsetDirection)
    {
        var middlePt = PointUtils.GetMiddlePoint(startPt, endPt);
        var offsetDistance = GetWeldOffset(startPt, endPt);
        // A negative kept offset moves the weld point against the given direction, since the
        // signed value is passed straight through.
        if (!DoubleUtilities.IsZero(offsetDistance))
            middlePt = middlePt.OffsetPoint(offsetDistance, offsetDirection);
        return middlePt;
    }

    /// <summary>
    /// Calculates and returns curves for O 45 degree bars
    /// </summary>
    private List<Curve> GetOShape45Curves(XYZ centerPt)
    {
        var list = new List<Curve>();
        Curve crv1 = null;
        Curve crv2 = null;
        Curve crv3 = null;
        Curve crv4 = null;
        // The four points are side midpoints inset by cover plus half a diameter, so the loop is a
        // diamond touching the middle of each face.
        var pt1 = centerPt.OffsetPoint(_height / 2 - _topCover - _barDiam / 2, _facingDirect);
        var pt2 = centerPt.OffsetPoint(_width / 2 - _rightCover - _barDiam / 2, _handleDirect);
        var pt3 = centerPt.OffsetPoint(_height / 2 - _botCover - _barDiam / 2, _facingDirect.Negate());
        var pt4 = centerPt.OffsetPoint(_width / 2 - _leftCover - _barDiam / 2, _handleDirect.Negate());
        // A larger bar type pulls each vertex inward by the diameter difference, as for the
        // rectangular loop.
        var resultCondition1 = !(_barDiamMax == _barDiam);
        var offsetDist = _barDiamMax - _barDiam;
        if (resultCondition1)
        {
            pt1 = pt1.OffsetPoint(offsetDist, _facingDirect.Negate());
            pt2 = pt2.OffsetPoint(offsetDist, _handleDirect.Negate());
            pt3 = pt3.OffsetPoint(offsetDist, _facingDirect);
            pt4 = pt4.OffsetPoint(offsetDist, _handleDirect);
        }
        // The top and bottom vertices are shifted by half the cover difference so they sit midway
        // between unequal side covers.
        pt1 = pt1.OffsetPoint((_leftCover - _rightCover) / 2, _handleDirect);
        pt3 = pt3.OffsetPoint((_leftCover - _rightCover) / 2, _handleDirect);

        var resultBoolTop = false;
        var resultBoolRight = false;
        var resultBoolBot = false;
        var resultBoolLeft = false;
        const double tolerance = 0;
        // These reference points mark each face's cover line and stay fixed while the vertices
        // move.
        var point1 = pt1.OffsetPoint(_barDiam / 2, _facingDirect.Negate());
        var point2 = pt2.OffsetPoint(_barDiam / 2, _handleDirect.Negate());
        var point3 = pt3.OffsetPoint(_barDiam / 2, _facingDirect);
        var point4 = pt4.OffsetPoint(_barDiam / 2, _handleDirect);
        crv1 = Line.CreateBound(pt1, pt2);
        crv2 = Line.CreateBound(pt2, pt3);
        crv3 = Line.CreateBound(pt3, pt4);
        crv4 = Line.CreateBound(pt4, pt1);

        // Repeats until, at every vertex, the bent bar's outer face no longer lies inside the
        // cover line; each pass pushes the offending vertices outward by their gap and rebuilds
        // the sides.
        while (!resultBoolTop || !resultBoolRight || !resultBoolBot || !resultBoolLeft)
        {
            _topOShape45Angle = AngleUtils.CurveAngle(crv1, crv2); // topAngle
            _rightOShape45Angle = AngleUtils.CurveAngle(crv2, crv3); // rightAngle
            _botOShape45Angle = AngleUtils.CurveAngle(crv3, crv4); // botAngle
            _leftOShape45Angle = AngleUtils.CurveAngle(crv4, crv1); // leftAngle
            _stirrupIs90DegAngle = DoubleUtilities.IsDoublesEqual(_topOShape45Angle, Math.PI / 2);

            // R is the bend radius at the bar centreline; a bend of angle θ keeps its outer face R
            // / sin(θ/2) − R + d/2 from the sharp vertex. For 90°, R 0.025 and d 0.01 this is
            // 0.0154, a 0.0104 gap from the cover line at 0.005.
            var R = (_rebarType.StirrupTieBendDiameter + _barDiam) / 2; //vidūjais arkas rad
            var tgo2 = R / Math.Sin(_topOShape45Angle / 2); //malām uz āru
            var topOffsetMin = tgo2 - R + _barDiam / 2;
            var topDist = PointUtils.GetDistanceWithSign(
                pt1.OffsetPoint(topOffsetMin, _facingDirect.Negate()),
                point1, _facingDirect);

            tgo2 = R / Math.Sin(_rightOShape45Angle / 2);
            var rightOffsetMin = tgo2 - R + _barDiam / 2;
            var rightDist = PointUtils.GetDistanceWithSign(
                pt2.OffsetPoint(rightOffsetMin, _handleDirect.Negate()),
                point2, _handleDirect);

            tgo2 = R / Math.Sin(_botOShape45Angle / 2);
            var botOffsetMin = tgo2 - R + _barDiam / 2;
            var botDist = PointUtils.GetDistanceWithSign(
                pt3.OffsetPoint(botOffsetMin, _facingDirect),
                point3, _facingDirect.Negate());

            tgo2 = R / Math.Sin(_leftOShape45Angle / 2);
            var leftOffsetMin = tgo2 - R + _barDiam / 2;
            var leftDist = PointUtils.GetDistanceWithSign(
                pt4.OffsetPoint(leftOffsetMin, _handleDirect),
                point4, _handleDirect.Negate());

            resultBoolTop = DoubleUtilities.IsLessOrEqual(topDist, tolerance);
            resultBoolRight = DoubleUtilities.IsLessOrEqual(rightDist, tolerance);
            resultBoolBot = DoubleUtilities.IsLessOrEqual(botDist, tolerance);
            resultBoolLeft = DoubleUtilities.IsLessOrEqual(leftDist, tolerance);
            
            if (!resultBoolTop) pt1 = pt1.OffsetPoint(topDist, _facingDirect);
            if (!resultBoolRight) pt2 = pt2.OffsetPoint(rightDist, _handleDirect);
            if (!resultBoolBot) pt3 = pt3.OffsetPoint(botDist, _facingDirect.Negate());
            if (!resultBoolLeft) pt4 = pt4.OffsetPoint(leftDist, _handleDirect.Negate());

            crv1 = Line.CreateBound(pt1, pt2);
            crv2 = Line.CreateBound(pt2, pt3);
            crv3 = Line.CreateBound(pt3, pt4);
            crv4 = Line.CreateBound(pt4, pt1);
        }
            
        list.Add(crv1);
        list.Add(crv2);
        list.Add(crv3);
        list.Add(crv4);
        return list;
    }
    
    /// <summary>
    /// Recalculate O 45 degree bar, form loop by bar hook position
    /// </summary>
    private List<Curve> GetOShape45BarHookPositions(List<Curve> oShape45Curves)
    {
        // Any exception here leaves the loop unchanged and returns it as given.
        try
        {
            // Obtuse corners need a longer overlap than half a diameter, so the loop is restarted
            // at that corner by hand instead of by the shared helper.
            if (!_stirrupIs90DegAngle)
            {
                Curve crv1 = null;
                Curve crv2 = null;
                Curve crv3 = null;
                Curve crv4 = null;
                
                if (_hookPosition == 1 && _topOShape45Angle > Math.PI / 2)
                {
                    var offset = _barDiam / 2 / Math.Cos(_topOShape45Angle / 2);
                    crv1 = oShape45Curves[0].LenthenCurve(offset, 0);
                    crv2 = oShape45Curves[1];
                    crv3 = oShape45Curves[2];
                    crv4 = oShape45Curves[4].LenthenCurve(0, offset);
                }
                else if (_hookPosition == 2 && _rightOShape45Angle > Math.PI / 2)
                {
                    // The overlap is half a diameter divided by cos(θ/2): a 120-degree corner with
                    // diameter 0.01 gives 0.005 / 0.5 = 0.01 at each free end.
                    var offset = _barDiam / 2 / Math.Cos(_rightOShape45Angle / 2);
                    crv1 = oShape45Curves[1].LenthenCurve(offset, 0);
                    crv2 = oShape45Curves[2];
                    crv3 = oShape45Curves[3];
                    crv4 = oShape45Curves[0].LenthenCurve(0, offset);
                }
                else if (_hookPosition == 3 && _botOShape45Angle > Math.PI / 2)
                {
                    var offset = _barDiam / 2 / Math.Cos(_botOShape45Angle / 2);
                    crv1 = oShape45Curves[2].LenthenCurve(offset, 0);
                    crv2 = oShape45Curves[3];
                    crv3 = oShape45Curves[0];
                    crv4 = oShape45Curves[1].LenthenCurve(0, offset);
                }

                else if (_hookPosition == 4 && _leftOShape45Angle > Math.PI / 2)
                {
                    var offset = _barDiam / 2 / Math.Cos(_leftOShape45Angle / 2);
                    crv1 = oShape45Curves[3].LenthenCurve(offset, 0);
                    crv2 = oShape45Curves[0];
                    crv3 = oShape45Curves[1];
                    crv4 = oShape45Curves[2].LenthenCurve(0, offset);
                }

                else
                    oShape45Curves =
                        CurveShapeGenerator.GetOShapeBarHookPosition(oShape45Curves, 0, _hookPosition); // hook position

                // The manual reorder is used only when one of the obtuse-corner branches set all
                // four curves.
                if (crv1 != null && crv2 != null && crv3 != null && crv4 != null)
                    oShape45Curves = new List<Curve> { crv1, crv2, crv3, crv4 };
            }
            else
            {
                // Right-angle 45-degree loops use the shared helper with the real diameter, like
                // rectangular loops.
                oShape45Curves = CurveShapeGenerator.GetOShapeBarHookPosition(oShape45Curves, _barDiam, _hookPosition);
            }
        }
        catch
        {
            // ignored
        }

        return oShape45Curves;
    }
    #endregion
}
