/*
 * Builds the centre-line curves of a column's main longitudinal bars for one row setting and
 * returns them as lists of bar groups. GetGroupedCurvesBySectionShape is the entry point. It
 * places a probe set of eight bars to find the column's height groups. For each group it re-reads
 * the section, decides the bar count and rebuilds the bars. Each build runs one chain: a long line
 * through the face centre is moved to an edge or web reference, pulled in by the covers, copied
 * into a row or ring, cut by the element solid, cranked, trimmed by the end offsets, given end
 * legs and grouped. Section sizes, the location curve, the length coefficient and the diagonal
 * directions are fields set by earlier steps and read by later ones, while
 * GlobalToolHelper.CheckPts is shared between instances.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using SolleRen.CollectionExtensions;
using SolleRen.Geometry;
using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Revit.ReinforcementTools.ReinforcementCreator.CommonTools;
using SolleRen.Revit.ReinforcementTools.ReinforcementCreator.DataCollectors;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Beam;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Column;
using SolleRen.Revit.ReinforcementTools.Services;
using SolleRen.Revit.FramingExtensions4D.Forms.SmartDetails.WorkShop;
using SolleRen.Utilities;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementCreator.ColumnTools.ColumnMainReinforcement
{
    /// <summary>
    /// Holds one row's settings, copied once in the constructor, plus section fields that are
    /// rewritten per height segment. A second call to GetGroupedCurvesBySectionShape on the same
    /// instance starts from the section fields and _count as the first call left them.
    /// </summary>
    public class ColumnMainRebarCurvesCreator
    {
        #region Properties

        /// <summary>
        /// Column element, used again to sample its section at chosen heights in
        /// UpdateSectionShapeParametersByCutPoz.
        /// </summary>
        private readonly Element _element;
        /// <summary>
        /// Collector for the whole column; it supplies the location curve, face centre points, the
        /// solid and the initial section sizes.
        /// </summary>
        private readonly ColumnDataCollector _elementData;

        /// <summary>
        /// Main bar type; a third of its StandardBendDiameter is the shortest end leg kept after
        /// cranking.
        /// </summary>
        private readonly RebarBarType _mainRebarType;

        // Custom position
        private readonly RowPosition _rowPos;
        /// <summary>
        /// Horizontal and vertical references of the row; together they pick the edge shifts in
        /// GetOriginalCurveBySectionType and the cover insets in GetMainOriginalCurveOffsetByCover.
        /// </summary>
        private readonly HorizontalPosition _horPos;
        private readonly VerticalPosition _verPos;

        /// <summary>
        /// Whether a protrusion row exists for the bottom or the top of the same column. When it
        /// does, a regular Bot or Top row on an L or T segment gets no bars, and a mixed segment
        /// takes its L or T sample.
        /// </summary>
        private readonly bool _botProtrusRowPosExists;
        private readonly bool _topProtrusRowPosExists;

        // Cover
        private readonly double _topCover;
        private readonly double _botCover;
        /// <summary>
        /// Left and right covers are each added at the side the row starts from, and both are
        /// subtracted from the array length.
        /// </summary>
        private readonly double _leftCover;
        private readonly double _rightCover;

        /// <summary>
        /// Extra angle in degrees added to every ring position of a Round section.
        /// </summary>
        private readonly double _rotate;

        // Matery
        private readonly double _horDist;
        /// <summary>
        /// Vertical shift of the row from its reference. A negative value replaces the whole cover
        /// sum, and for centred rows it is the only shift.
        /// </summary>
        private readonly double _verDist;
        /// <summary>
        /// End offsets for the first and last curve of a bar; for bar number _rebarNr, _addOffset
        /// is taken off the top offset and added to the bottom offset.
        /// </summary>
        private readonly double _botOffset;
        private readonly double _topOffset;
        /// <summary>
        /// Extra inset at each side; it is added to the cover on the starting side and taken twice
        /// off the array length.
        /// </summary>
        private readonly double _sidesOffset;
        /// <summary>
        /// When above zero, only cut pieces ending at 75% of the column height or higher are kept,
        /// the top end gets +_topOffset, and in the single-group path the first curve's start is
        /// cut back by its excess over this value.
        /// </summary>
        private readonly double _anchorTop;
        private readonly double _addOffset;

        /// <summary>
        /// Top crank settings. The bend starts _distFromTop below the bar end, shifts sideways by
        /// _crankTopHorDist and spans _crankTopVerDist in height; a zero horizontal distance means
        /// no top crank.
        /// </summary>
        private readonly double _distFromTop;
        private readonly double _crankTopHorDist;
        private readonly double _crankTopVerDist;

        /// <summary>
        /// Bottom crank settings, mirrored from the top: measured up from the bar start, with zero
        /// horizontal distance meaning no bottom crank.
        /// </summary>
        private readonly double _distFromBot;
        private readonly double _crankBotHorDist;
        private readonly double _crankBotVerDist;

        /// <summary>
        /// When set, the first and last bars of Top and Bot rows crank and bend along 45° diagonals
        /// instead of the face direction.
        /// </summary>
        private readonly bool _rotateCornerBars45;
        /// <summary>
        /// When set and a crank exists, end offsets are applied to the straight cut bar before
        /// cranking rather than afterwards.
        /// </summary>
        private readonly bool _measureFromBarEnd;

        /// <summary>
        /// _layoutDirection picks which bar end gets a leg; _L1 sizes the leg at the bar start and
        /// _L2 the leg at the bar end.
        /// </summary>
        private readonly LayoutDirection _layoutDirection;
        private readonly double _L1, _L2;

        /// <summary>
        /// Requested bar count; the single-group path sets it to zero for protrusion rows.
        /// </summary>
        private int _count;
        /// <summary>
        /// 1-based index of the bar that gets _addOffset; zero turns this off.
        /// </summary>
        private readonly int _rebarNr;

        /// <summary>
        /// Section shape and sizes start from the collector and are overwritten per segment by
        /// UpdateSectionShapeParametersByCutPoz, which is why they are not readonly.
        /// </summary>
        private SectionShape _sectionType;
        /// <summary>
        /// _normal runs along the column axis; _facingDirect and _handleDirect span the section and
        /// act as the row's vertical and horizontal axes.
        /// </summary>
        private readonly XYZ _normal;
        private readonly XYZ _facingDirect;
        private readonly XYZ _handleDirect;

        private double _height, _width;
        private double _flangeHeight, _flangeHeight2;
        private double _flangeWidth, _flangeWidth2;

        private double _webHeight, _webHeight2;
        private double _webWidth;
        /// <summary>
        /// Diagonal directions for 45° corner bars. GetOriginalCutCurvesWithCrank sets them only
        /// when _rotateCornerBars45 is on, and GetCrankOrBendDirection reads them afterwards.
        /// </summary>
        private XYZ _botLeftToTopRightDir;
        private XYZ _botRightToTopLeftDir;

        /// <summary>
        /// Bar diameters from the bar types; a missing type gives zero, which drops that term from
        /// every cover and array sum.
        /// </summary>
        private readonly double _mainDiam, _stirrupDiam, _stirrupBendDiam;

        /// <summary>
        /// Element solid, read in GetRebarCurvesCutBySolid and used to cut each long bar line.
        /// </summary>
        private Solid _originalSolid;

        /// <summary>
        /// Set on each GetMainOriginalCurve call. Later steps read its start point and length for
        /// the ring rotation and the relative heights, so they must run after it.
        /// </summary>
        private Curve _locCurve;
        /// <summary>
        /// Relative height along the column at which the face centre is taken; zero uses the
        /// collector's default centre point.
        /// </summary>
        private double _lengthCoeff;

        /// <summary>
        /// Span from the first to the last bar of a straight row. GetMultipleOriginalMainCurves
        /// writes it, and it can be read after a build.
        /// </summary>
        public double ArrayLength;

        #endregion

        #region Constructor

        /// <summary>
        /// Copies row, cover and bar settings into fields and computes nothing else. The two last
        /// flags report whether bottom and top protrusion rows exist for this column.
        /// </summary>
        public ColumnMainRebarCurvesCreator(Element element, ColumnDataCollector elementData,
            ColumnMainBarConfig mainBarConfig, ColumnMainItemInConfig rebarConfig,
            BeamCover covers, RebarBarType mainRebarType, RebarBarType stirrupRebarType,
            bool botCutRowPosExists, bool topCutRowPosExists)
        {
            _element = element;
            _elementData = elementData;
            _mainRebarType = mainRebarType;

            _rowPos = rebarConfig.RowPos;
            _horPos = rebarConfig.HorPos;
            _verPos = rebarConfig.VerPos;

            _botProtrusRowPosExists = botCutRowPosExists;
            _topProtrusRowPosExists = topCutRowPosExists;

            _topCover = covers.Top;
            _botCover = covers.Bottom;
            _leftCover = covers.Left;
            _rightCover = covers.Right;

            _rotate = rebarConfig.Rotate;

            _horDist = rebarConfig.HorDist;
            _verDist = rebarConfig.VerDist;
            _botOffset = rebarConfig.StartOffset;
            _topOffset = rebarConfig.EndOffset;
            _sidesOffset = rebarConfig.SidesOffset;
            _anchorTop = rebarConfig.AnchorTop;
            _addOffset = rebarConfig.AdditionalOffset;

            _distFromTop = rebarConfig.DistFromTop;
            _crankTopHorDist = rebarConfig.CrankTopHorDist;
            _crankTopVerDist = rebarConfig.CrankTopVerDist;

            _distFromBot = rebarConfig.DistFromBot;
            _crankBotHorDist = rebarConfig.CrankBotHorDist;
            _crankBotVerDist = rebarConfig.CrankBotVerDist;

            _rotateCornerBars45 = mainBarConfig.RotateCornerBars45;
            _measureFromBarEnd = mainBarConfig.MeasureFromBarEnd;

            _layoutDirection = rebarConfig.LayoutDirection;
            _L1 = rebarConfig.L1;
            _L2 = rebarConfig.L2;
            _count = rebarConfig.Count;

            _rebarNr = rebarConfig.RebarNr;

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

            // Null bar types give zero diameters instead of throwing.
            _mainDiam = mainRebarType?.BarModelDiameter ?? 0;
            _stirrupDiam = stirrupRebarType?.BarModelDiameter ?? 0;
            _stirrupBendDiam = stirrupRebarType?.StirrupTieBendDiameter ?? 0;
        }

        #endregion

        #region Work with Original Curve
        /// <summary>
        /// Builds a straight line along _normal through the face centre, reaching one column length
        /// to each side, so it passes through the whole solid before cutting. Example: a column
        /// 3000 long gives a 6000 line centred on the face point. Any exception yields null.
        /// </summary>
        private Curve GetMainOriginalCurve()
        {
            try
            {
                // Refreshes _locCurve as a side effect; the ring rotation and the relative height
                // tests read it later.
                _locCurve = _elementData.GetLocationCurve();
                // After a segment has been resampled, the centre is taken at that segment's
                // relative height instead of the default.
                var midPoint = _lengthCoeff == 0
                    ? _elementData.GetFaceCenterPointByWidthHeight()
                    : _elementData.GetFaceCenterPointByWidthHeightAtParam(_lengthCoeff);

                var startPoint = PointUtils.OffsetPoint(midPoint, _locCurve?.Length ?? 0, _normal.Negate());
                var endPoint = PointUtils.OffsetPoint(midPoint, _locCurve?.Length ?? 0, _normal);
                return Line.CreateBound(startPoint, endPoint);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Moves the centre line from the face centre to the row's reference: the left, right or
        /// web edge across the width, and the top, bottom or seat level through the height. Cover
        /// insets are added afterwards by GetMainOriginalCurveOffsetByCover, which pushes back
        /// inward.
        /// </summary>
        private Curve GetOriginalCurveBySectionType()
        {
            var mainRebarCurve = GetMainOriginalCurve();

            // Left is -_handleDirect and up is +_facingDirect throughout this method.
            var horOffsetDir = _handleDirect.Negate();
            var verOffsetDir = _facingDirect;

            double offs, vertOffs;

            var isPosWeb = IsPosWeb();

            if (_horPos == HorizontalPosition.FromLeft)
            {
                // Inside the web of an L or T section the left edge is the web edge, one flange
                // width nearer the centre. Example: width 600 and _flangeWidth 200 give offs = 300
                // - 200 = 100.
                if (isPosWeb)
                {
                    if (_sectionType == SectionShape.LLeft
                        || _sectionType == SectionShape.TInvertSym
                        || _sectionType == SectionShape.TInvertNonSym
                        || _sectionType == SectionShape.LRight180
                        || _sectionType == SectionShape.TSym)
                        offs = _width / 2 - _flangeWidth;
                    else if (_sectionType == SectionShape.TNonSym)
                        offs = _width / 2 - _flangeWidth2;
                    else
                        offs = _width / 2;
                }
                else
                    offs = _width / 2;

                mainRebarCurve = CurveShapeGenerator.OffsetCurveByDirection(mainRebarCurve, horOffsetDir, offs);
            }
            else switch (_horPos)
                {
                    // A centred row in the web is centred on the web instead of the full width.
                    // For LLeft and LRight180 it moves right by half the difference of width and
                    // web width, e.g. (600 - 200) / 2 = 200; for LRight and LLeft180 the same
                    // amount goes left.
                    case HorizontalPosition.FromCenter when isPosWeb:
                        {
                            if (_sectionType == SectionShape.LLeft || _sectionType == SectionShape.LRight180)
                            {
                                horOffsetDir = _handleDirect;
                                offs = (_width - _webWidth) / 2;
                            }
                            else if (_sectionType == SectionShape.LRight || _sectionType == SectionShape.LLeft180)
                            {
                                offs = (_width - _webWidth) / 2;
                            }
                            else if (_sectionType == SectionShape.TInvertNonSym)
                            {
                                // For a non-symmetric T the web centre lies _flangeWidth plus half
                                // the web from the left edge. Example: 300 - (150 + 100) = 50 to
                                // the left.
                                offs = _width / 2 - (_flangeWidth + _webWidth / 2);
                            }
                            else if (_sectionType == SectionShape.TNonSym)
                            {
                                offs = _width / 2 - (_flangeWidth2 + _webWidth / 2);
                            }
                            else
                            {
                                offs = 0;
                            }

                            mainRebarCurve =
                                CurveShapeGenerator.OffsetCurveByDirection(mainRebarCurve, horOffsetDir, offs);
                            break;
                        }
                        // Outside the web a centred row stays on the face centre; the offset is
                        // zero.
                        case HorizontalPosition.FromCenter:
                            offs = 0;
                            mainRebarCurve =
                                CurveShapeGenerator.OffsetCurveByDirection(mainRebarCurve, horOffsetDir, offs);
                            break;
                        // FromRight mirrors FromLeft with +_handleDirect and the mirrored list of
                        // shapes.
                        case HorizontalPosition.FromRight:
                        {
                            horOffsetDir = _handleDirect;
                            if (isPosWeb)
                            {
                                if (_sectionType == SectionShape.LRight
                                    || _sectionType == SectionShape.TInvertSym
                                    || _sectionType == SectionShape.TNonSym
                                    || _sectionType == SectionShape.LLeft180
                                    || _sectionType == SectionShape.TSym)
                                    offs = _width / 2 - _flangeWidth;
                                else if (_sectionType == SectionShape.TInvertNonSym)
                                    offs = _width / 2 - _flangeWidth2;
                                else
                                    offs = _width / 2;
                            }
                            else
                                offs = _width / 2;

                            mainRebarCurve =
                                CurveShapeGenerator.OffsetCurveByDirection(mainRebarCurve, horOffsetDir, offs);
                            break;
                        }
                            // FromLeftByTop applies the web-edge rule without checking IsPosWeb,
                            // so for the listed shapes the flange width comes off whatever the row
                            // height.
                            case HorizontalPosition.FromLeftByTop:
                            if (_sectionType == SectionShape.LLeft
                                || _sectionType == SectionShape.TInvertSym
                                || _sectionType == SectionShape.TInvertNonSym
                                || _sectionType == SectionShape.LRight180
                                || _sectionType == SectionShape.TSym)
                                offs = _width / 2 - _flangeWidth;
                            else if (_sectionType == SectionShape.TNonSym)
                                offs = _width / 2 - _flangeWidth2;
                            else
                                offs = _width / 2;

                            mainRebarCurve = CurveShapeGenerator.OffsetCurveByDirection(mainRebarCurve, horOffsetDir,
                                offs);
                            break;
                }

            // Top rows move up by half the height to the top face.
            if (_verPos == VerticalPosition.TopCover || _verPos == VerticalPosition.TopStirrup)
            {
                vertOffs = _height / 2;
                mainRebarCurve = CurveShapeGenerator.OffsetCurveByDirection(mainRebarCurve, verOffsetDir, vertOffs);
            }
            else switch (_verPos)
                {
                    case VerticalPosition.Center:
                    {
                        // A centred row stays at the face centre, but a Round section moves to its
                        // top edge. The cover step then moves it back down by the cover stack to
                        // reach the ring radius.
                        vertOffs = _sectionType == SectionShape.Round ? _height / 2 : 0;
                        mainRebarCurve =
                            CurveShapeGenerator.OffsetCurveByDirection(mainRebarCurve, verOffsetDir, vertOffs);
                        break;
                    }
                    // Both bottom positions move down by half the height to the bottom face.
                    case VerticalPosition.BottomCover:
                    case VerticalPosition.Bottom:
                    {
                        verOffsetDir = _facingDirect.Negate();
                        vertOffs = _height / 2;
                        mainRebarCurve =
                            CurveShapeGenerator.OffsetCurveByDirection(mainRebarCurve, verOffsetDir, vertOffs);
                        break;
                    }
                    // Seat rows go to the flange level, _height / 2 - _flangeHeight from the
                    // centre: upward in general, downward for LRight, LLeft and TInvertSym.
                    // Example: height 800 and flange 300 give 100.
                    case VerticalPosition.SeatTopCover:
                    case VerticalPosition.SeatTopStirrup:
                    {
                        if (_sectionType == SectionShape.LRight
                         || _sectionType == SectionShape.LLeft
                         || _sectionType == SectionShape.TInvertSym)
                            verOffsetDir = _facingDirect.Negate();

                        vertOffs = _height / 2 - _flangeHeight;
                        mainRebarCurve =
                            CurveShapeGenerator.OffsetCurveByDirection(mainRebarCurve, verOffsetDir, vertOffs);
                        break;
                    }
                }

            return mainRebarCurve;
        }

        /// <summary>
        /// Moves the edge-referenced line inward by the cover stack, then shifts it by _verDist.
        /// The result is the axis of the first bar of the row.
        /// </summary>
        private Curve GetMainOriginalCurveOffsetByCover()
        {
            var mainRebarCurve = GetOriginalCurveBySectionType();

            // Rows at the stirrup (TopStirrup, Bottom, SeatTopStirrup) are inset by the stirrup
            // diameter and half its bend diameter; other rows by half the main bar plus the
            // stirrup. Example: cover 40, stirrup 10, main bar 20 and side offset 0 give 40 + 10 +
            // 10 = 60 for a cover row.
            var halfStirrupBend = _stirrupBendDiam / 2;
            XYZ horOffsetDir = _handleDirect;

            // From the left, the inset goes along +_handleDirect, back into the section.
            if (_horPos == HorizontalPosition.FromLeftByTop
                || _horPos == HorizontalPosition.FromLeft)
            {
                double offsetHorCover;
                if (_verPos == VerticalPosition.TopStirrup || _verPos == VerticalPosition.Bottom
                    || _verPos == VerticalPosition.SeatTopStirrup)
                {
                    offsetHorCover = _leftCover + _stirrupDiam + halfStirrupBend + _sidesOffset;
                }
                else
                {
                    offsetHorCover = _leftCover + _mainDiam / 2 + _stirrupDiam + _sidesOffset;
                }

                mainRebarCurve = CurveShapeGenerator.OffsetCurveByDirection(mainRebarCurve, horOffsetDir,
                    offsetHorCover);
            }
            else if (_horPos == HorizontalPosition.FromRight)
            {
                // From the right, the inset goes along -_handleDirect; centred rows get no
                // horizontal inset.
                horOffsetDir = _handleDirect.Negate();
                double offsetHorCover;
                if (_verPos == VerticalPosition.TopStirrup || _verPos == VerticalPosition.Bottom
                    || _verPos == VerticalPosition.SeatTopStirrup)
                {
                    offsetHorCover = _rightCover + _stirrupDiam + halfStirrupBend + _sidesOffset;
                }
                else
                {
                    offsetHorCover = _rightCover + _mainDiam / 2 + _stirrupDiam + _sidesOffset;
                }

                mainRebarCurve = CurveShapeGenerator.OffsetCurveByDirection(mainRebarCurve, horOffsetDir,
                    offsetHorCover);
            }

            var verOffsetDir = _facingDirect;
            double offsetVertCover;

            // Top cover rows move down by top cover + _verDist + half the main bar, e.g. 40 + 0 +
            // 10 = 50. A negative _verDist is used on its own instead of that sum.
            if (_verPos == VerticalPosition.TopCover || _verPos == VerticalPosition.SeatTopCover)
            {
                verOffsetDir = _facingDirect.Negate();
                offsetVertCover = _verDist < 0 ? _verDist : _topCover + _verDist + _mainDiam / 2;
            }
            else if (_verPos == VerticalPosition.TopStirrup || _verPos == VerticalPosition.SeatTopStirrup)
            {
                verOffsetDir = _facingDirect.Negate();
                offsetVertCover = _verDist < 0 ? _verDist : _topCover + _verDist + _mainDiam / 2 + _stirrupDiam;
            }
            else if (_verPos == VerticalPosition.BottomCover)
            {
                offsetVertCover = _verDist < 0 ? _verDist : _botCover + _verDist + _mainDiam / 2;
            }
            else if (_verPos == VerticalPosition.Bottom)
            {
                offsetVertCover = _verDist < 0 ? _verDist : _botCover + _verDist + _mainDiam / 2 + _stirrupDiam;
            }
            else if (_sectionType == SectionShape.Round)
            {
                verOffsetDir = _facingDirect.Negate();
                offsetVertCover = _topCover + _mainDiam / 2 + _stirrupDiam;
            }
            else
            {
                // The remaining case, a centred row on a non-round section, is shifted by _verDist
                // alone along +_facingDirect.
                offsetVertCover = _verDist;
            }

            mainRebarCurve = CurveShapeGenerator.OffsetCurveByDirection(mainRebarCurve, verOffsetDir, offsetVertCover);

            return mainRebarCurve;
        }

        /// <summary>
        /// Turns the first bar line into count bar lines: a ring for Round sections, a straight row
        /// for the others. A count of zero or less returns an empty list, and the later steps pass
        /// that through as no bars.
        /// </summary>
        private List<Curve> GetMultipleOriginalMainCurves(int count)
        {
            var barCurve = GetMainOriginalCurveOffsetByCover();
            var newCurves = new List<Curve>();

            if (count > 0)
            {
                if (_sectionType == SectionShape.Round)
                {
                    // Each copy rotates about the axis through the location curve start by -(360 -
                    // 360 / count * i + _rotate) degrees. Example: count 8 and _rotate 0 give 360,
                    // 315, 270 and so on, so bar 0 stays in place and the others step 45° apart.
                    for (var i = 0; i < count; i++)
                    {
                        var rotation = 360 - 360.0 / count * i + _rotate;
                        var axisPoint = _locCurve.GetEndPoint(0);
                        var transform = Transform.CreateRotationAtPoint(_normal,
                            (-rotation) * Math.PI / 180,
                            axisPoint);
                        var newCurve = barCurve.CreateTransformed(transform);
                        newCurves.Add(newCurve);
                    }
                }
                else
                {
                    // A straight row spans the web width when the row is in the web or referenced
                    // by top, and the full width otherwise. Both covers, both side offsets and
                    // both edge insets come off that width. Example: width 600, covers 40, stirrup
                    // 10, main bar 20 give 600 - 80 - 20 - 20 = 480.
                    if (IsPosWeb() || _horPos == HorizontalPosition.FromLeftByTop)
                    {
                        if (_verPos == VerticalPosition.TopStirrup || _verPos == VerticalPosition.Bottom
                         || _verPos == VerticalPosition.SeatTopStirrup)
                            ArrayLength = _webWidth - _leftCover - _rightCover
                                     - 2 * _stirrupDiam - _stirrupBendDiam
                                     - (2 * _sidesOffset);
                        else
                            ArrayLength = _webWidth - _leftCover - _rightCover
                                     - _mainDiam - 2 * _stirrupDiam
                                     - (2 * _sidesOffset);
                    }
                    else if (_verPos == VerticalPosition.TopStirrup || _verPos == VerticalPosition.Bottom
                          || _verPos == VerticalPosition.SeatTopStirrup)
                        ArrayLength = _width - _leftCover - _rightCover
                                 - 2 * _stirrupDiam - _stirrupBendDiam
                                 - (2 * _sidesOffset);
                    else
                        ArrayLength = _width - _leftCover - _rightCover
                                 - _mainDiam - 2 * _stirrupDiam
                                 - (2 * _sidesOffset);

                    var rangeDirection = _handleDirect;

                    // From the right, the row is spread toward the left.
                    if (_horPos == HorizontalPosition.FromRight)
                    {
                        rangeDirection = _handleDirect.Negate();
                    }
                    else if (_horPos == HorizontalPosition.FromCenter)
                    {
                        ArrayLength = count > 2 ? _horDist * (count - 1) : _horDist;
                        var offsetRange = count > 2 ? (_horDist * (count - 1) / 2) : (_horDist / 2);
                        barCurve = CurveShapeGenerator.OffsetCurveByDirection(barCurve,
                            _handleDirect.Negate(), offsetRange);
                    }

                    // One bar, or a centred row with zero spacing, yields a single line whatever
                    // count is.
                    if (count == 1 || (_horPos == HorizontalPosition.FromCenter && _horDist == 0))
                    {
                        newCurves.Add(barCurve);
                    }
                    else
                    {
                        // Other rows copy the line along the range direction, using the offsets
                        // that CurveShapeGenerator.RangeByCount returns for ArrayLength and count.
                        var rangeByCount = CurveShapeGenerator.RangeByCount(ArrayLength, count).ToList();
                        foreach (var offset in rangeByCount)
                        {
                            var newCurve = CurveShapeGenerator.OffsetCurveByDirection(barCurve, rangeDirection,
                                offset);
                            newCurves.Add(newCurve);
                        }
                    }
                }
            }

            return newCurves;
        }

        #endregion

        #region Get Finally Curves

        /// <summary>
        /// Cuts each long line with the element solid. Every piece becomes its own bar, a list
        /// holding one RebarCurve, so a solid split along its height gives several bars per line.
        /// </summary>
        private List<List<RebarCurve>> GetRebarCurvesCutBySolid(int count)
        {
            var originalCurves = GetMultipleOriginalMainCurves(count);
            var rebarCurvesClassList = new List<List<RebarCurve>>();
            _originalSolid = _elementData.GetInstanceSolid();

            foreach (var curve in originalCurves)
            {
                try
                {
                    var solidCurvesList = _originalSolid.IntersectWithCurve(curve, null);
                    foreach (var solidCurve in solidCurvesList)
                    {
                        // With a top anchor, only pieces whose upper end is at 75% of the column
                        // height or more are kept. Example: a column starting at Z 0 with length
                        // 3000 keeps a piece ending at 2400 (0.8) and drops one ending at 1500
                        // (0.5).
                        if (_anchorTop > 0)
                        {
                            var point1Z = solidCurve.GetEndPoint(1).Z;
                            var colLength = _locCurve.Length;
                            var colZ = _locCurve.GetEndPoint(0).Z;
                            var relativeZ = (point1Z - colZ) / colLength;

                            if (relativeZ >= 0.75)
                            {
                                rebarCurvesClassList.Add(new List<RebarCurve> 
                                { 
                                    new RebarCurve{Curve = solidCurve }
                                });
                            }
                        }
                        else
                        {
                            rebarCurvesClassList.Add(new List<RebarCurve>
                            {
                                new RebarCurve{Curve = solidCurve}
                            });
                        }
                    }

                    // The line whose index matches the 1-based _rebarNr is flagged for the
                    // additional offset; the flag goes on the latest entry in the list.
                    var addOffs =
                        _addOffset != 0 && _rebarNr != 0 && _rebarNr - 1 == originalCurves.IndexOf(curve);

                    if (rebarCurvesClassList.Any())
                    {
                        rebarCurvesClassList.Last()[0].AddOffset = addOffs;
                    }
                }
                catch (Exception)
                {
                    // If the cut throws, the uncut long line is kept as the bar.
                    rebarCurvesClassList.Add(new List<RebarCurve>
                    {
                        new RebarCurve{Curve = curve}
                    });
                }
            }

            return rebarCurvesClassList;
        }

        /// <summary>
        /// Adds optional cranks near the top and bottom of each cut bar, replacing its single curve
        /// with three to five straight segments. It also marks the first and last bar for the
        /// direction rules.
        /// </summary>
        private List<List<RebarCurve>> GetOriginalCutCurvesWithCrank(int count)
        {
            var rebarCurvesClassList = GetRebarCurvesCutBySolid(count);
            // The flags follow list order; with a single bar only IsFirst is set.
            for (int i = 0; i < rebarCurvesClassList.Count; i++)
            {
                if (i == 0)
                    rebarCurvesClassList[i][0].IsFirst = true;
                else if (i == rebarCurvesClassList.Count - 1)
                    rebarCurvesClassList[i][0].IsLast = true;
            }

            // The diagonals are the facing direction turned ±45° about the axis. They must be set
            // here, before any direction lookup for corner bars.
            if (_rotateCornerBars45)
            {
                _botLeftToTopRightDir = CurveShapeGenerator.GetRotatedDirection(_normal,
                    Line.CreateUnbound(_locCurve.GetEndPoint(0), _facingDirect), -45);
                _botRightToTopLeftDir = CurveShapeGenerator.GetRotatedDirection(_normal,
                    Line.CreateUnbound(_locCurve.GetEndPoint(0), _facingDirect), 45);
            }
            // With no horizontal crank distance at either end, the bars leave unchanged apart from
            // the flags.
            if (!_crankTopHorDist.IsZero() || !_crankBotHorDist.IsZero())
            {
                for (int j = 0; j < rebarCurvesClassList.Count; j++)
                {
                    // These points are declared for each bar, so a bar that does not qualify for a
                    // crank keeps its straight curve.
                    XYZ topHorCurvePt = null;
                    XYZ topVerCurvePt = null;
                    XYZ painMidTopCurvePt = null;

                    XYZ botHorCurvePt = null;
                    XYZ botVerCurvePt = null;
                    XYZ beforeMidPointBotCurve = null;

                    // With _measureFromBarEnd the end offsets are applied now, on the straight
                    // bar, so the crank is placed from the trimmed ends. Example: _topOffset 500
                    // and _addOffset 200 give 300 at the top and _botOffset + 200 at the bottom
                    // for the flagged bar.
                    if (_measureFromBarEnd)
                    {
                        var topOfst = rebarCurvesClassList[j][0].AddOffset ?
                            _topOffset - _addOffset : _topOffset;

                        var botOfst = rebarCurvesClassList[j][0].AddOffset ?
                            _botOffset + _addOffset : _botOffset;

                        // With a top anchor only the top end changes, by +topOfst; otherwise both
                        // ends get the negated offsets.
                        if (_anchorTop > 0)
                        {
                            rebarCurvesClassList[j][0].Curve =
                            CurveUtils.LenthenCurve(rebarCurvesClassList[j][0].Curve, 0, topOfst);
                        }
                        else
                        {
                            rebarCurvesClassList[j][0].Curve =
                            CurveUtils.LenthenCurve(rebarCurvesClassList[j][0].Curve, -botOfst, -topOfst);
                        }
                        
                    }

                    var startPoint = rebarCurvesClassList[j][0].Curve.GetEndPoint(0);
                    var endPoint = rebarCurvesClassList[j][0].Curve.GetEndPoint(1);

                    var sPointZ = startPoint.Z;
                    var endPointZ = endPoint.Z;

                    var colLength = _locCurve.Length;
                    var colZ = _locCurve.GetEndPoint(0).Z;

                    // Heights are fractions of the column length measured from the location curve
                    // start; the bottom one is made positive with Math.Abs.
                    var topRelativeZ = (endPointZ - colZ) / colLength;
                    var botRelativeZ = Math.Abs((sPointZ - colZ) / colLength);
                    var isFirstTrue = rebarCurvesClassList[j][0].IsFirst;
                    var isLastTrue = rebarCurvesClassList[j][0].IsLast;
                    // Round sections crank along the line between the axis and the bar; others use
                    // the row rules.
                    var offsetDirection = _sectionType == SectionShape.Round
                        ? GetCrankOrBentDirectionForRoundSection(rebarCurvesClassList[j][0].Curve)
                        : GetCrankOrBendDirection(isFirstTrue, isLastTrue);

                    //Top Point
                    if (topRelativeZ >= 0.85 && !_crankTopHorDist.IsZero())
                    {
                        // Only bars ending in the top 15% of the column get a top crank. The slope
                        // starts _distFromTop below the end. The new top point is the end shifted
                        // _crankTopHorDist sideways, and the slope ends _crankTopVerDist above its
                        // start. Example: 800, 50 and 200 give a slope rising 200 over 50 sideways
                        // and a 600 vertical top leg.
                        topVerCurvePt = PointUtils.OffsetPoint(endPoint, _distFromTop, _normal.Negate());
                        topHorCurvePt = PointUtils.OffsetPoint(endPoint, _crankTopHorDist, offsetDirection);
                        painMidTopCurvePt = PointUtils.OffsetPoint(topHorCurvePt, _distFromTop - _crankTopVerDist,
                            _normal.Negate());
                    }

                    //Bot Point
                    if (botRelativeZ <= 0.15 && !_crankBotHorDist.IsZero())
                    {
                        // Mirror of the top crank: bars starting in the bottom 15% get a crank
                        // _distFromBot above the start, with a shifted bottom leg of _distFromBot
                        // - _crankBotVerDist.
                        beforeMidPointBotCurve = PointUtils.OffsetPoint(startPoint, _distFromBot, _normal);
                        botHorCurvePt = PointUtils.OffsetPoint(startPoint, _crankBotHorDist, offsetDirection);
                        botVerCurvePt = PointUtils.OffsetPoint(botHorCurvePt, _distFromBot - _crankBotVerDist,
                            _normal);
                    }

                    RebarCurve? rebCurveTopLen = null;
                    RebarCurve painRebCurve = null;
                    RebarCurve? rebCurveHor = null;
                    RebarCurve rebCurveBott = null;
                    RebarCurve rebCurveWholeBott = null;

                    // With both cranks the segments run bottom leg, lower slope, straight middle,
                    // upper slope, top leg. This order keeps the list a continuous polyline from
                    // start to end.
                    if (topVerCurvePt != null && botHorCurvePt != null)
                    {
                        // End legs are built inside try because Line.CreateBound throws on a zero
                        // or too short line, as when a crank's vertical distance equals its
                        // distance from the end; such a leg stays null.
                        try
                        {
                            rebCurveWholeBott = new RebarCurve
                            {
                                Curve = Line.CreateBound(botHorCurvePt, botVerCurvePt),
                                IsFirst = isFirstTrue,
                                IsLast = isLastTrue
                            };
                        }
                        catch { }

                        painRebCurve = new RebarCurve
                        {
                            Curve = Line.CreateBound(botVerCurvePt, beforeMidPointBotCurve),
                            IsFirst = isFirstTrue,
                            IsLast = isLastTrue
                        };

                        rebCurveHor = new RebarCurve
                        {
                            Curve = Line.CreateBound(topVerCurvePt, painMidTopCurvePt),
                            IsFirst = isFirstTrue,
                            IsLast = isLastTrue
                        };

                        try
                        {
                            // The top leg carries the bar's additional-offset flag.
                            rebCurveTopLen = new RebarCurve
                            {
                                Curve = Line.CreateBound(painMidTopCurvePt, topHorCurvePt),
                                AddOffset = rebarCurvesClassList[j][0].AddOffset,
                                IsFirst = isFirstTrue,
                                IsLast = isLastTrue
                            };
                        }
                        catch { }

                        rebCurveBott = new RebarCurve
                        {
                            Curve = Line.CreateBound(beforeMidPointBotCurve, topVerCurvePt),
                            IsFirst = isFirstTrue,
                            IsLast = isLastTrue,
                        };

                        // The single straight curve is replaced. End legs shorter than a third of
                        // the main bar's standard bend diameter are left out.
                        rebarCurvesClassList[j].Clear();
                        if (rebCurveWholeBott != null
                         && rebCurveWholeBott.Curve.Length > _mainRebarType.StandardBendDiameter / 3)
                            rebarCurvesClassList[j].Add(rebCurveWholeBott);
                        rebarCurvesClassList[j].Add(painRebCurve);
                        rebarCurvesClassList[j].Add(rebCurveBott);
                        rebarCurvesClassList[j].Add(rebCurveHor);
                        if (rebCurveTopLen != null
                         && rebCurveTopLen.Curve.Length > _mainRebarType.StandardBendDiameter / 3)
                            rebarCurvesClassList[j].Add(rebCurveTopLen);
                    }
                    else if (topVerCurvePt != null)
                    {
                        // Top crank only: the straight part runs from the bar start up to the
                        // crank, followed by the slope and the top leg.
                        rebCurveHor = new RebarCurve
                        {
                            Curve = Line.CreateBound(topVerCurvePt, painMidTopCurvePt),
                            IsFirst = isFirstTrue,
                            IsLast = isLastTrue
                        };

                        try
                        {
                            rebCurveTopLen = new RebarCurve
                            {
                                Curve = Line.CreateBound(painMidTopCurvePt, topHorCurvePt),
                                AddOffset = rebarCurvesClassList[j][0].AddOffset,
                                IsFirst = isFirstTrue,
                                IsLast = isLastTrue
                            };
                        }
                        catch { }

                        rebCurveBott = new RebarCurve
                        {
                            Curve = Line.CreateBound(startPoint, topVerCurvePt),
                            IsFirst = isFirstTrue,
                            IsLast = isLastTrue,
                        };

                        rebarCurvesClassList[j].Clear();
                        rebarCurvesClassList[j].Add(rebCurveBott);
                        rebarCurvesClassList[j].Add(rebCurveHor);
                        if (rebCurveTopLen != null
                         && rebCurveTopLen.Curve.Length > _mainRebarType.StandardBendDiameter / 3)
                            rebarCurvesClassList[j].Add(rebCurveTopLen);
                    }
                    else if (botHorCurvePt != null)
                    {
                        // Bottom crank only: bottom leg, slope, then the straight part up to the
                        // original end, which carries the additional-offset flag.
                        try
                        {
                            rebCurveWholeBott = new RebarCurve
                            {
                                Curve = Line.CreateBound(botHorCurvePt, botVerCurvePt),
                                IsFirst = isFirstTrue,
                                IsLast = isLastTrue
                            };
                        }
                        catch { }

                        painRebCurve = new RebarCurve
                        {
                            Curve = Line.CreateBound(botVerCurvePt, beforeMidPointBotCurve),
                            IsFirst = isFirstTrue,
                            IsLast = isLastTrue
                        };

                        rebCurveBott = new RebarCurve
                        {
                            Curve = Line.CreateBound(beforeMidPointBotCurve, endPoint),
                            AddOffset = rebarCurvesClassList[j][0].AddOffset,
                            IsFirst = isFirstTrue,
                            IsLast = isLastTrue,
                        };

                        rebarCurvesClassList[j].Clear();
                        if (rebCurveWholeBott != null
                         && rebCurveWholeBott.Curve.Length > _mainRebarType.StandardBendDiameter / 3)
                            rebarCurvesClassList[j].Add(rebCurveWholeBott);
                        rebarCurvesClassList[j].Add(painRebCurve);
                        rebarCurvesClassList[j].Add(rebCurveBott);
                    }
                }
            }

            return rebarCurvesClassList;
        }

        /// <summary>
        /// Builds the bars and groups plain curves. When the column axis is not vertical everything
        /// is one group; otherwise bars are grouped by start height, and non-round sections are
        /// further grouped by length, plane and spacing. Used for the probe set and the
        /// single-group path.
        /// </summary>
        private List<List<List<Curve>>> GetMainBarMultipleCurvesGrouped(int count)
        {
            var rebarCurvesClassList = GetOriginalCutCurvesWithCrank(count);

            var rebarCurvesList = new List<List<Curve>>();
            for (int i = 0; i < rebarCurvesClassList.Count; i++)
            {
                var eraCurves = new List<Curve>();
                for (var j = 0; j < rebarCurvesClassList[i].Count; j++)
                {
                    eraCurves.Add(rebarCurvesClassList[i][j].Curve);
                }
                rebarCurvesList.Add(eraCurves);
            }

            // IsVectorsEqualAnySide accepts the axis pointing either up or down.
            var sortedCurvesListByCoord = !_normal.IsVectorsEqualAnySide(XYZ.BasisZ)
                ? new List<List<List<Curve>>>
                {
                    rebarCurvesList
                }
                : CurveShapeGenerator.GetCurvesGroupByCoord(rebarCurvesList, false, true);

            return _sectionType == SectionShape.Round
                ? sortedCurvesListByCoord
                : CurveShapeGenerator.GetCurvesGroupByDistance(
                    CurveShapeGenerator.GetCurvesGroupByCurvesPlane(
                        CurveShapeGenerator.GetColumnCurvesGroupByLength(sortedCurvesListByCoord, true)),
                    0);
        } 

        /// <summary>
        /// Same build as GetMainBarMultipleCurvesGrouped, but the grouping keeps RebarCurve
        /// objects, so IsFirst, IsLast and AddOffset survive into the per-segment path.
        /// </summary>
        private List<List<List<RebarCurve>>> GetRebarCurvesGrouped(int count)
        {
            var rebarCurvesClassList = GetOriginalCutCurvesWithCrank(count);

            var sortedCurvesListByCoord = GetCurvesGroupByCoord(rebarCurvesClassList);

            if (_sectionType == SectionShape.Round)
                return sortedCurvesListByCoord;
            var sortedByLength = GetColumnCurvesGroupByLength(sortedCurvesListByCoord);
            var sortedByCurvesPlane = GetCurvesGroupByCurvesPlane(sortedByLength);
            var sortedByDist = GetCurvesGroupByDistance(sortedByCurvesPlane);
            return sortedByDist;
        }


        /// <summary>
        /// Builds a probe set of eight bars to find the column's groups. With more than one group,
        /// each group is treated as a height segment: it is resampled, checked against bars already
        /// placed and filled with the row's count. With one group the bars are rebuilt with the
        /// row's count. End offsets, the top anchor and end legs are then applied, and
        /// shape-changing features trigger a final regroup.
        /// </summary>
        public List<List<List<Curve>>> GetGroupedCurvesBySectionShape()
        {
            // Eight is only the probe count; the final count comes from _count or the segment
            // rules.
            var count = 8;
            var multiOriginalCurves = GetMainBarMultipleCurvesGrouped(count);
            var rebarCurvesList = new List<List<List<Curve>>>();

            if (multiOriginalCurves.Count > 1)
            {
                for (var i = 0; i < multiOriginalCurves.Count; i++)
                {
                    // A segment is identified by the start, middle and end Z of the first curve of
                    // its first bar.
                    var startZ = multiOriginalCurves[i][0][0].GetEndPoint(0).Z;
                    var midZ = CurveUtils.GetMiddlePointOfCurve(multiOriginalCurves[i][0][0]).Z;
                    var endZ = multiOriginalCurves[i][0][0].GetEndPoint(1).Z;
                    var posName = PositionName.Undefined;

                    // Bot rows count as Bottom and Top rows as Top; Center rows stay Undefined.
                    if (_rowPos == RowPosition.Bot1 || _rowPos == RowPosition.Bot2 || _rowPos == RowPosition.Bot3
                        || _rowPos == RowPosition.BotProtrusion)
                        posName = PositionName.Bottom;
                    else if (_rowPos == RowPosition.Top1 || _rowPos == RowPosition.Top2 || _rowPos == RowPosition.Top3
                        || _rowPos == RowPosition.TopProtrusion)
                        posName = PositionName.Top;

                    // The check point keys a segment by side, mid height and the three offsets.
                    // GlobalToolHelper.CheckPts is shared, so a row already placed with the same
                    // key, by this or another instance, is skipped.
                    var checkPt = new ColumnCheckPoint
                    {
                        MidPtZ = midZ,
                        Pos = posName,
                        HorOffset = _horDist,
                        VerOffset = _verDist,
                        SideOffset = _sidesOffset
                    };

                    // Rewrites the section fields and _lengthCoeff for this segment before the
                    // rebuild. Its result says whether the three samples mix Rect with another
                    // shape.
                    var zSife = UpdateSectionShapeParametersByCutPoz(startZ, midZ, endZ, posName);

                    if (GlobalToolHelper.CheckPts.Exists(x => x.Pos == checkPt.Pos
                                                           && x.MidPtZ.IsDoublesEqual(checkPt.MidPtZ)
                                                           && x.HorOffset.IsDoublesEqual(checkPt.HorOffset)
                                                           && x.VerOffset.IsDoublesEqual(checkPt.VerOffset)
                                                           && x.SideOffset.IsDoublesEqual(checkPt.SideOffset)))
                        continue;

                    // On L and T segments, protrusion and Center rows always get _count. Regular
                    // Bot and Top rows get it only on a mixed segment with no protrusion row on
                    // their side. Each row that is placed records its check point.
                    if (_sectionType == SectionShape.LLeft || _sectionType == SectionShape.LLeft180
                     || _sectionType == SectionShape.LRight || _sectionType == SectionShape.LRight180
                     || _sectionType == SectionShape.TInvertSym || _sectionType == SectionShape.TSym)
                    {
                        if (_rowPos == RowPosition.BotProtrusion)
                        {
                            count = _count;
                            GlobalToolHelper.CheckPts.Add(checkPt);
                        }
                        if (_rowPos == RowPosition.TopProtrusion)
                        {
                            count = _count;
                            GlobalToolHelper.CheckPts.Add(checkPt);
                        }
                        else if (_rowPos == RowPosition.Bot1 || _rowPos == RowPosition.Bot2
                              || _rowPos == RowPosition.Bot3)
                        {
                            if (zSife)
                            {
                                if (_botProtrusRowPosExists)
                                {
                                    count = 0;
                                }
                                else
                                {
                                    count = _count;
                                    GlobalToolHelper.CheckPts.Add(checkPt);
                                }
                            }
                            else
                                count = 0;
                        }
                        else if (_rowPos == RowPosition.Top1 || _rowPos == RowPosition.Top2
                              || _rowPos == RowPosition.Top3)
                        {
                            if (zSife)
                            {
                                if (_topProtrusRowPosExists)
                                {
                                    count = 0;
                                }
                                else
                                {
                                    count = _count;
                                    GlobalToolHelper.CheckPts.Add(checkPt);
                                }
                            }
                            else
                                count = 0;
                        }
                        else if (_rowPos == RowPosition.Center || _rowPos == RowPosition.Center2
                              || _rowPos == RowPosition.Center3 || _rowPos == RowPosition.Center4)
                        {
                            count = _count;
                            GlobalToolHelper.CheckPts.Add(checkPt);
                        }
                    }
                    else if (_sectionType != SectionShape.Rect)
                    {
                        count = 0;
                    }
                    else
                    {
                        // Rectangular segments take every row except the protrusion rows.
                        if (_rowPos == RowPosition.BotProtrusion || _rowPos == RowPosition.TopProtrusion)
                        {
                            count = 0;
                        }
                        else
                        {
                            count = _count;
                            GlobalToolHelper.CheckPts.Add(checkPt);
                        }
                    }

                    // Rebuilds the whole column with this segment's section; a count of zero gives
                    // no groups.
                    var curves = GetRebarCurvesGrouped(count);

                    foreach (var curvesWithCrank in curves)
                    {
                        var midPoint = CurveUtils.GetMiddlePointOfCurve(curvesWithCrank[0][0].Curve);
                        var endPointCurve = curvesWithCrank[0][0].Curve.GetEndPoint(1);
                        var zCoord = midPoint.Z;
                        var refCurveEndPtZ = endPointCurve.Z;

                        // The rebuild covers all segments, so only groups whose first curve
                        // matches this segment's mid and end height are kept.
                        if (!zCoord.IsDoublesEqual(midZ) || !refCurveEndPtZ.IsDoublesEqual(endZ)) continue;
                        var barCurve = new List<List<Curve>>();

                        for (var j = 0; j < curvesWithCrank.Count; j++)
                        {
                            var curveLenth = curvesWithCrank[j].Count - 1;

                            // Offsets are applied here unless GetOriginalCutCurvesWithCrank
                            // already applied them before cranking.
                            if (_measureFromBarEnd
                             && _crankTopHorDist.IsZero() && _crankBotHorDist.IsZero()
                             || !_measureFromBarEnd)
                            {
                                // The flagged bar gets the additional offset: the top offset is
                                // reduced and the bottom offset increased by _addOffset.
                                double topOfsets = curvesWithCrank[j][0].AddOffset
                                    ? _topOffset - _addOffset : _topOffset;
                                double botOfsets = curvesWithCrank[j][0].AddOffset
                                    ? _botOffset + _addOffset : _botOffset;

                                // With a top anchor only the last curve's top end changes.
                                // Otherwise the first curve's start and the last curve's end get
                                // the negated offsets, in one call for a one-curve bar.
                                if (_anchorTop > 0)
                                {
                                    if (curvesWithCrank[j].Count > 1)
                                    {
                                        curvesWithCrank[j][curveLenth].Curve =
                                            CurveUtils.LenthenCurve(curvesWithCrank[j][curveLenth].Curve,
                                            0, topOfsets);
                                    }
                                    else
                                    {
                                        curvesWithCrank[j][0].Curve =
                                            CurveUtils.LenthenCurve(curvesWithCrank[j][0].Curve,
                                            0, topOfsets);
                                    }
                                }
                                else
                                {
                                    if (curvesWithCrank[j].Count > 1)
                                    {
                                        curvesWithCrank[j][0].Curve =
                                            CurveUtils.LenthenCurve(curvesWithCrank[j][0].Curve, -botOfsets, 0);
                                        curvesWithCrank[j][curveLenth].Curve =
                                            CurveUtils.LenthenCurve(curvesWithCrank[j][curveLenth].Curve, 0,
                                            -topOfsets);
                                    }
                                    else
                                    {
                                        curvesWithCrank[j][0].Curve =
                                            CurveUtils.LenthenCurve(curvesWithCrank[j][0].Curve, -botOfsets,
                                            -topOfsets);
                                    }
                                }                                
                            }

                            // barCurves is added before GetBendCurvesAtEnd runs. The legs still
                            // appear because that method inserts into and returns the same list.
                            List<Curve> barCurves = new List<Curve>();
                            curvesWithCrank[j].ForEach(x => barCurves.Add(x.Curve));

                            barCurve.Add(barCurves);

                            bool isFirstTrue = curvesWithCrank[j][0].IsFirst;
                            bool isLastTrue = curvesWithCrank[j][0].IsLast;

                            barCurves = GetBendCurvesAtEnd(barCurves, isFirstTrue, isLastTrue);
                        }

                        rebarCurvesList.Add(barCurve);
                    }
                }
            }
            else
            {
                // Single-group path: protrusion rows get no bars, and the _count field itself is
                // zeroed.
                if (_rowPos == RowPosition.BotProtrusion || _rowPos == RowPosition.TopProtrusion)
                {
                    _count = 0;
                }

                // The probe set is reused when the row also wants eight bars; otherwise the bars
                // are rebuilt with _count.
                rebarCurvesList = _count != count ? GetMainBarMultipleCurvesGrouped(_count) : multiOriginalCurves;

                foreach (var curvesWithCrank in rebarCurvesList)
                {
                    for (var j = 0; j < curvesWithCrank.Count; j++)
                    {
                        var curveLenth = curvesWithCrank[j].Count - 1;
                        if (_measureFromBarEnd
                         && _crankTopHorDist.IsZero() && _crankBotHorDist.IsZero() 
                         || !_measureFromBarEnd)
                        {
                            // Here the bar for the additional offset is found by its index within
                            // the group, not by the AddOffset flag.
                            var topOfsets = _addOffset != 0 && _rebarNr != 0 && _rebarNr - 1 == j
                                ? _topOffset - _addOffset
                                : _topOffset;
                            var botOfsets = _addOffset != 0 && _rebarNr != 0 && _rebarNr - 1 == j
                                ? _botOffset + _addOffset
                                : _botOffset;

                            if (_anchorTop > 0)
                            {
                                // Top anchor: the start amount is minus the excess of the first
                                // curve over _anchorTop, and the top gets +topOfsets. Example: a
                                // first curve 3000 long and _anchorTop 1000 give anchor 2000,
                                // passed as -2000 at the start. A curve no longer than _anchorTop
                                // gives 0.
                                var anchor = curvesWithCrank[j][0].Length > _anchorTop ? curvesWithCrank[j][0].Length - _anchorTop : 0;
                                if (curvesWithCrank[j].Count > 1)
                                {
                                    curvesWithCrank[j][0] =
                                        CurveUtils.LenthenCurve(curvesWithCrank[j][0], -anchor, 0);
                                    curvesWithCrank[j][curveLenth] =
                                        CurveUtils.LenthenCurve(curvesWithCrank[j][curveLenth], 0, topOfsets);
                                }
                                else
                                {
                                    curvesWithCrank[j][0] =
                                        CurveUtils.LenthenCurve(curvesWithCrank[j][0], -anchor, topOfsets);
                                }                                
                            }
                            else
                            {
                                if (curvesWithCrank[j].Count > 1)
                                {
                                    curvesWithCrank[j][0] =
                                        CurveUtils.LenthenCurve(curvesWithCrank[j][0], -botOfsets, 0);
                                    curvesWithCrank[j][curveLenth] =
                                        CurveUtils.LenthenCurve(curvesWithCrank[j][curveLenth], 0, -topOfsets);
                                }
                                else
                                {
                                    curvesWithCrank[j][0] =
                                        CurveUtils.LenthenCurve(curvesWithCrank[j][0], -botOfsets, -topOfsets);
                                }
                            }
                        }

                        // Legs use the group's first and last bar as the first and last flags, so
                        // middle bars of non-round Center rows get none.
                        curvesWithCrank[j] = GetBendCurvesAtEnd(curvesWithCrank[j], j == 0, j == curvesWithCrank.Count - 1);
                    }
                }
            }

            // Additional offsets, end legs and cranks make bars differ in length or shape, so all
            // groups are flattened and regrouped.
            if (!_addOffset.IsZero() || !_L1.IsZero() || !_L2.IsZero() || !_crankTopHorDist.IsZero()
             || !_crankBotHorDist.IsZero())
                return GetGroupedCurves(rebarCurvesList);
            return rebarCurvesList;
        }

        #endregion

        #region Service

        /// <summary>
        /// Decides whether the row lies in the web of an L or T section, so edge shifts and the
        /// array span use the web instead of the full width. Each vertical position compares
        /// _verDist, or _height / 2 + _verDist for centred rows, with a web or flange height;
        /// non-symmetric shapes use the smaller of their two heights. Shapes not listed, Rect and
        /// Round among them, stay false.
        /// </summary>
        private bool IsPosWeb()
        {
            bool isPosWeb = false;
            if (_verPos == VerticalPosition.TopCover || _verPos == VerticalPosition.TopStirrup)
            {
                if (_sectionType == SectionShape.LLeft
                    || _sectionType == SectionShape.LRight
                    || _sectionType == SectionShape.TInvertSym)
                    isPosWeb = _verDist <= _webHeight;
                else if (_sectionType == SectionShape.LLeft180
                    || _sectionType == SectionShape.LRight180
                    || _sectionType == SectionShape.TSym)
                    isPosWeb = _verDist >= _flangeHeight;
                else if (_sectionType == SectionShape.TInvertNonSym)
                {
                    // TInvertNonSym takes the smaller web height. Example: webs 400 and 500 with
                    // _verDist 450 give false.
                    var tmpWebH = _webHeight <= _webHeight2 ? _webHeight : _webHeight2;
                    isPosWeb = _verDist <= tmpWebH;
                }
                else if (_sectionType == SectionShape.TNonSym)
                {
                    var tmpFlanH = _flangeHeight <= _flangeHeight2 ? _flangeHeight : _flangeHeight2;
                    isPosWeb = _verDist >= tmpFlanH;
                }
            }
            else if (_verPos == VerticalPosition.Center)
            {
                // Centred rows compare _height / 2 + _verDist. Example: height 800 and _verDist 0
                // give 400, tested against the flange or web height.
                if (_sectionType == SectionShape.LLeft
                    || _sectionType == SectionShape.LRight
                    || _sectionType == SectionShape.TInvertSym)
                    isPosWeb = _height / 2 + _verDist >= _flangeHeight;
                else if (_sectionType == SectionShape.LLeft180
                    || _sectionType == SectionShape.LRight180
                    || _sectionType == SectionShape.TSym)
                    isPosWeb = _height / 2 + _verDist <= _webHeight;
                else if (_sectionType == SectionShape.TInvertNonSym)
                {
                    var tmpFlanH = _flangeHeight <= _flangeHeight2 ? _flangeHeight : _flangeHeight2;
                    isPosWeb = _height / 2 + _verDist >= tmpFlanH;
                }
                else if (_sectionType == SectionShape.TNonSym)
                {
                    var tmpWebH = _webHeight <= _webHeight2 ? _webHeight : _webHeight2;
                    isPosWeb = _height / 2 + _verDist <= tmpWebH;
                }
            }
            else if (_verPos == VerticalPosition.BottomCover || _verPos == VerticalPosition.Bottom)
            {
                if (_sectionType == SectionShape.LLeft
                    || _sectionType == SectionShape.LRight
                    || _sectionType == SectionShape.TInvertSym)
                    isPosWeb = _verDist > _flangeHeight;
                else if (_sectionType == SectionShape.LLeft180
                    || _sectionType == SectionShape.LRight180
                    || _sectionType == SectionShape.TSym)
                    isPosWeb = _verDist <= _webHeight;
                else if (_sectionType == SectionShape.TInvertNonSym)
                {
                    var tmpFlanH = _flangeHeight <= _flangeHeight2 ? _flangeHeight : _flangeHeight2;
                    isPosWeb = _verDist >= tmpFlanH;
                }
                else if (_sectionType == SectionShape.TNonSym)
                {
                    var tmpWebH = _webHeight <= _webHeight2 ? _webHeight : _webHeight2;
                    isPosWeb = _verDist <= tmpWebH;
                }
            }
            else if (_verPos == VerticalPosition.SeatTopCover)
            {
                // Seat rows count as web only when _verDist is negative, and only for LLeft,
                // LRight and TInvertSym.
                if (_sectionType == SectionShape.LLeft
                    || _sectionType == SectionShape.LRight
                    || _sectionType == SectionShape.TInvertSym)
                    isPosWeb = _verDist < 0;
            }
            else if (_verPos == VerticalPosition.SeatTopStirrup)
            {
                if (_sectionType == SectionShape.LLeft
                    || _sectionType == SectionShape.LRight
                    || _sectionType == SectionShape.TInvertSym)
                    isPosWeb = _verDist < 0;
            }

            // FromLeftByTop forces the web for LLeft, LRight and TInvertSym, whatever the vertical
            // test gave.
            if (_horPos == HorizontalPosition.FromLeftByTop)
            {
                if (_sectionType == SectionShape.LLeft
                    || _sectionType == SectionShape.LRight
                    || _sectionType == SectionShape.TInvertSym
                    || _sectionType == SectionShape.TInvertSym)
                {
                    isPosWeb = true;
                }
            }

            return isPosWeb;
        }
        #endregion

        #region Get Curves Group

        /// <summary>
        /// Groups bars by the Z of their first curve's start point and returns the groups ordered
        /// by that Z. Example: starts 0, 0, 1500 give [[a, b], [c]].
        /// </summary>
        private List<List<List<RebarCurve>>> GetCurvesGroupByCoord(List<List<RebarCurve>> rebCurves)
        {
            var sortedList = new List<List<List<RebarCurve>>>();
            double zValue = 0;
            foreach (var variable in rebCurves)
            {
                // A Z equal to the previous one is skipped unless it is zero. The Exists check
                // below still stops a zero Z from making a second group.
                if (zValue.IsDoublesEqual(variable[0].Curve.GetEndPoint(0).Z)
                 && !variable[0].Curve.GetEndPoint(0).Z.IsZero())
                    continue;

                zValue = variable[0].Curve.GetEndPoint(0).Z;

                if (!sortedList.Exists(x =>
                     x.Exists(y => y[0].Curve.GetEndPoint(0).Z.IsDoublesEqual(zValue))))
                {
                    var newZValue = rebCurves.FindAll(x =>
                        x[0].Curve.GetEndPoint(0).Z.IsDoublesEqual(zValue))
                        .ToList();
                    sortedList.Add(newZValue);
                }
            }

            sortedList = sortedList.OrderBy(x => x[0][0].Curve.GetEndPoint(0).Z).ToList();
            return sortedList;
        }

        /// <summary>
        /// Splits each group into runs of neighbouring bars of the same kind. Two single-curve bars
        /// match, bars with different segment counts never match, and bars with equal counts match
        /// when their planar curve loops have parallel normals. The input lists are cut down in the
        /// process.
        /// </summary>
        private List<List<List<RebarCurve>>> GetCurvesGroupByCurvesPlane(List<List<List<RebarCurve>>> rebCurves)
        {
            var curvesPlanePositions = new List<List<List<RebarCurve>>>();

            for (var j = 0; j < rebCurves.Count; j++)
            {
                if (rebCurves[j].Count == 0) continue;
                for (var k = 0; k < rebCurves[j].Count - 1; k++)
                {
                    var isEqual = false;
                    if (rebCurves[j][k].Count == 1 && rebCurves[j][k + 1].Count == 1)
                    {
                        isEqual = true;
                    }
                    else
                    {
                        if (rebCurves[j][k].Count != rebCurves[j][k + 1].Count)
                        {
                            isEqual = false;
                        }
                        else
                        {
                            var curveLoop1 = new CurveLoop();
                            rebCurves[j][k].ForEach(x =>
                            {
                                curveLoop1.Append(x.Curve);
                            });

                            var curveLoop2 = new CurveLoop();
                            rebCurves[j][k + 1].ForEach(x =>
                            {
                                curveLoop2.Append(x.Curve);
                            });

                            if (curveLoop1.HasPlane() && curveLoop2.HasPlane())
                            {
                                var normal1 = curveLoop1.GetPlane().Normal;
                                var normal2 = curveLoop2.GetPlane().Normal;
                                isEqual = normal1.IsVectorsEqualAnySide(normal2);
                            }
                        }
                    }

                    // At the first mismatch, the run up to bar k is emitted and removed, and k
                    // restarts at the new front. Example: straight, straight, cranked, cranked
                    // gives [straight, straight], then a plane test of the two cranked bars.
                    if (isEqual && (k != rebCurves[j].Count - 1)) continue;
                    curvesPlanePositions.Add(rebCurves[j].Take(k + 1).ToList());
                    rebCurves[j].RemoveRange(0, k + 1);
                    k = -1;
                }

                // Whatever remains after the last split becomes the final run.
                if (rebCurves[j].Count == 1)
                    curvesPlanePositions.Add(new List<List<RebarCurve>> { rebCurves[j][0] });
                else if (rebCurves[j].Count != 0)
                    curvesPlanePositions.Add(rebCurves[j]);
            }

            return curvesPlanePositions;
        }

        /// <summary>
        /// Regroups the bars of all groups so that each group holds bars with the same total length
        /// and the same start Z. The length is summed over every segment of a bar.
        /// </summary>
        private List<List<List<RebarCurve>>> GetColumnCurvesGroupByLength(List<List<List<RebarCurve>>> rebCurves)
        {
            var curvesWithLength = new Dictionary<List<RebarCurve>, double>();
            var curvesWithSameLength = new List<List<List<RebarCurve>>>();

            foreach (var variable in rebCurves)
            {
                if (variable.Count == 0) continue;
                foreach (var curve in variable)
                {
                    var length = 0D;
                    curve.ForEach(x => length += x.Curve.Length);
                    curvesWithLength.Add(curve, length);
                }
            }

            var checkLenth = 0D;
            var checkZ = 0D;
            foreach (var keyVal in curvesWithLength)
            {
                // A bar already taken into a group, by an earlier bar of the same length and
                // start height, is skipped.
                if (curvesWithSameLength.Exists(g => g.Contains(keyVal.Key)))
                    continue;

                // The first bar of a new group sets the length and start Z that the others must
                // match within the IsDoublesEqual tolerance.
                checkLenth = keyVal.Value;
                checkZ = keyVal.Key.First().Curve.GetEndPoint(0).Z;

                var curvesWithSameLengthAndStartZ = new List<List<RebarCurve>>();

                curvesWithLength.FindAllExt(
                    x => x.Value.IsDoublesEqual(checkLenth)
                      && x.Key.First().Curve.GetEndPoint(0).Z.IsDoublesEqual(checkZ))
                      .ToList().ForEach(x =>
                {
                    curvesWithSameLengthAndStartZ.Add(x.Key);
                });
                curvesWithSameLength.Add(curvesWithSameLengthAndStartZ);
            }

            return curvesWithSameLength;
        }

        /// <summary>
        /// Splits each group where the spacing between neighbouring bars changes, measured between
        /// their first curves and rounded to three decimals. Groups of one or two bars pass
        /// unchanged. Example: spacings 100, 100, 150 over four bars give [a, b, c] and [d].
        /// </summary>
        private List<List<List<RebarCurve>>> GetCurvesGroupByDistance(List<List<List<RebarCurve>>> rebCurves)
        {
            var sortedByDist = new List<List<List<RebarCurve>>>();

            for (var i = 0; i < rebCurves.Count; i++)
            {
                if (rebCurves[i].Count == 0) continue;
                for (var j = 0; j < rebCurves[i].Count - 2; j++)
                {
                    var curveDist1 = Math.Round(CurveUtils.GetDistanceBetweenParallelLines(
                                     rebCurves[i][j][0].Curve,
                                     rebCurves[i][j + 1][0].Curve), 3);

                    var curveDist2 = Math.Round(CurveUtils.GetDistanceBetweenParallelLines(
                                     rebCurves[i][j + 1][0].Curve,
                                     rebCurves[i][j + 2][0].Curve), 3);

                    // On a change, the bars up to index j + 1 are emitted and removed from the
                    // input list, and j restarts.
                    if (!curveDist1.Equals(curveDist2) || j == rebCurves[i].Count - 2)
                    {
                        sortedByDist.Add(rebCurves[i].Take(j + 2).ToList());
                        rebCurves[i].RemoveRange(0, j + 2);
                        j = -1;
                    }
                }

                if (rebCurves[i].Count == 1)
                    sortedByDist.Add(new List<List<RebarCurve>> { rebCurves[i][0] });
                else if (rebCurves[i].Count == 2)
                    sortedByDist.Add(rebCurves[i]);
                else if (rebCurves[i].Count != 0)
                    sortedByDist.Add(rebCurves[i]);
            }

            return sortedByDist;
        }


        /// <summary>
        /// Returns the direction a crank (isCrank true) or an end leg (false) points for a
        /// non-round section. Cranks: Top rows -_facingDirect, Center rows +_handleDirect for the
        /// first bar, -_handleDirect for the last and +_facingDirect otherwise, all others
        /// +_facingDirect. Legs: Top +_facingDirect, Bot -_facingDirect, others -_handleDirect for
        /// the first bar and +_handleDirect otherwise.
        /// </summary>
        private XYZ GetCrankOrBendDirection(bool isFirst, bool isLast, bool isCrank = true)
        {
            XYZ offsetDirection;
            if (isCrank)
            {
                if (_rowPos == RowPosition.Top1 || _rowPos == RowPosition.Top2 || _rowPos == RowPosition.Top3)
                {
                    offsetDirection = _facingDirect.Negate();
                }
                else if (_rowPos == RowPosition.Center || _rowPos == RowPosition.Center2 || _rowPos == RowPosition.Center3 || _rowPos == RowPosition.Center4)
                {
                    offsetDirection = isFirst ? _handleDirect : isLast ? _handleDirect.Negate() : _facingDirect;
                }
                else
                {
                    offsetDirection = _facingDirect;
                }
            }
            else
            {
                if (_rowPos == RowPosition.Top1 || _rowPos == RowPosition.Top2 || _rowPos == RowPosition.Top3)
                {
                    offsetDirection = _facingDirect;
                }
                else if (_rowPos == RowPosition.Bot1 || _rowPos == RowPosition.Bot2 || _rowPos == RowPosition.Bot3)
                {
                    offsetDirection = _facingDirect.Negate();
                }
                else
                {
                    offsetDirection = isFirst ? _handleDirect.Negate() : _handleDirect;
                }
            }

            // With 45° corner bars, the first and last bar of a Top or Bot row use a diagonal
            // instead, reversed between cranks and legs. The diagonals must already be set by
            // GetOriginalCutCurvesWithCrank.
            if (_rotateCornerBars45 && (isFirst | isLast))
            {
                if (_rowPos == RowPosition.Top1 || _rowPos == RowPosition.Top2 || _rowPos == RowPosition.Top3)
                {
                    if (isFirst)
                        offsetDirection = isCrank ? _botRightToTopLeftDir.Negate() : _botRightToTopLeftDir;
                    else if (isLast)
                        offsetDirection = isCrank ? _botLeftToTopRightDir.Negate() : _botLeftToTopRightDir;
                }
                else if (_rowPos == RowPosition.Bot1 || _rowPos == RowPosition.Bot2 || _rowPos == RowPosition.Bot3)
                {
                    if (isFirst)
                        offsetDirection = isCrank ? _botLeftToTopRightDir : _botLeftToTopRightDir.Negate();
                    else if (isLast)
                        offsetDirection = isCrank ? _botRightToTopLeftDir : _botRightToTopLeftDir.Negate();
                }
            }

            return offsetDirection;
        }

        /// <summary>
        /// Round sections take the vector CurveUtils gives between the axis and the bar line.
        /// Cranks use it reversed and legs use it as is, so the two point opposite ways.
        /// </summary>
        private XYZ GetCrankOrBentDirectionForRoundSection(Curve mainCurve, bool isCrank = true)
        {
            XYZ offsetDirection = CurveUtils.GetTranslateVectorBetweenParallelLines(_locCurve, mainCurve);

            return isCrank ? offsetDirection.Negate() : offsetDirection;

        }

        #endregion

        #region Final Grouping

        /// <summary>
        /// Flattens all groups into one bar list and regroups it with the CurveShapeGenerator
        /// chain: start Z, length, plane, then spacing.
        /// </summary>
        private List<List<List<Curve>>> GetGroupedCurves(List<List<List<Curve>>> multiOriginalCurves)
        {
            var originCurves = new List<List<Curve>>();

            multiOriginalCurves.ForEach(x =>
            {
                originCurves.AddRange(x);
            });

            return CurveShapeGenerator.GetCurvesGroupByDistance(
                CurveShapeGenerator.GetCurvesGroupByCurvesPlane(
                    CurveShapeGenerator.GetCurvesGroupByLength(
                        CurveShapeGenerator.GetCurvesGroupByCoord(originCurves))),
                0);

        }

        /// <summary>
        /// Samples the segment's section at three heights and rewrites the section fields and
        /// _lengthCoeff from one sample. It returns true only when the samples mix Rect with
        /// another shape. In that case, with a protrusion row on this side it takes the first L or
        /// T sample from bottom, middle, then top; otherwise the first Rect sample. In every other
        /// case it takes the top sample and returns false.
        /// </summary>
        private bool UpdateSectionShapeParametersByCutPoz(double startZ, double midZ, double endZ, PositionName posName)
        {
            var locCurve = _elementData.GetLocationCurve();
            var colLength = locCurve.Length;
            var colZ = locCurve.GetEndPoint(0).Z;

            // The end sample points are moved 1% of the segment length inside the segment, away
            // from the shape change at its ends.
            var botRelativeZ = Math.Abs((startZ + (endZ - startZ) * 0.01 - colZ) / colLength);
            var midRelativeZ = Math.Abs((midZ - colZ) / colLength);
            var topRelativeZ = Math.Abs((endZ - (endZ - startZ) * 0.01 - colZ) / colLength);

            // Each collector reads the section at a relative height. Example: a column from Z 0
            // with length 3000 and a segment from 0 to 1500 gives 15/3000 = 0.005, 0.25 and
            // 1485/3000 = 0.495.
            var botElDat = new ColumnDataCollector(_element, botRelativeZ, false);
            var midElDat = new ColumnDataCollector(_element, midRelativeZ, false);
            var topElDat = new ColumnDataCollector(_element, topRelativeZ, false);

            var botSecShape = botElDat.SectionType;
            var midSecShape = midElDat.SectionType;
            var topSecShape = topElDat.SectionType;

            // hasRectType holds if any sample is Rect, and allSameRect holds if at least one is
            // not, so both hold only for a mix.
            var hasRectType = botSecShape == SectionShape.Rect
                           || midSecShape == SectionShape.Rect
                           || topSecShape == SectionShape.Rect;

            var allSameRect = botSecShape != SectionShape.Rect
                           || midSecShape != SectionShape.Rect
                           || topSecShape != SectionShape.Rect;

            var isBotType = botSecShape == SectionShape.LLeft || botSecShape == SectionShape.LLeft180
                         || botSecShape == SectionShape.LRight || botSecShape == SectionShape.LRight180
                         || botSecShape == SectionShape.TInvertSym || botSecShape == SectionShape.TSym;
            var isMidType = midSecShape == SectionShape.LLeft || midSecShape == SectionShape.LLeft180
                         || midSecShape == SectionShape.LRight || midSecShape == SectionShape.LRight180
                         || midSecShape == SectionShape.TInvertSym || midSecShape == SectionShape.TSym;

            var successShape = false;

            if (hasRectType && allSameRect)
            {
                if (posName == PositionName.Top && _topProtrusRowPosExists
                 || posName == PositionName.Bottom && _botProtrusRowPosExists)
                {
                    if (isBotType)
                    {
                        _sectionType = botElDat.SectionType;
                        _height = botElDat.Height;
                        _width = botElDat.Width;
                        _flangeHeight = botElDat.FlangeHeight;
                        _flangeHeight2 = botElDat.FlangeHeight2;
                        _flangeWidth = botElDat.FlangeWidth;
                        _flangeWidth2 = botElDat.FlangeWidth2;
                        _webHeight = botElDat.WebHeight;
                        _webHeight2 = botElDat.WebHeight2;
                        _webWidth = botElDat.WebWidth;
                        _lengthCoeff = botRelativeZ;
                    }
                    else if (isMidType)
                    {
                        _sectionType = midElDat.SectionType;
                        _height = midElDat.Height;
                        _width = midElDat.Width;
                        _flangeHeight = midElDat.FlangeHeight;
                        _flangeHeight2 = midElDat.FlangeHeight2;
                        _flangeWidth = midElDat.FlangeWidth;
                        _flangeWidth2 = midElDat.FlangeWidth2;
                        _webHeight = midElDat.WebHeight;
                        _webHeight2 = midElDat.WebHeight2;
                        _webWidth = midElDat.WebWidth;
                        _lengthCoeff = midRelativeZ;
                    }
                    else
                    {
                        _sectionType = topElDat.SectionType;
                        _height = topElDat.Height;
                        _width = topElDat.Width;
                        _flangeHeight = topElDat.FlangeHeight;
                        _flangeHeight2 = topElDat.FlangeHeight2;
                        _flangeWidth = topElDat.FlangeWidth;
                        _flangeWidth2 = topElDat.FlangeWidth2;
                        _webHeight = topElDat.WebHeight;
                        _webHeight2 = topElDat.WebHeight2;
                        _webWidth = topElDat.WebWidth;
                        _lengthCoeff = topRelativeZ;
                    }
                }
                else if (botSecShape == SectionShape.Rect)
                {
                    _sectionType = botElDat.SectionType;
                    _height = botElDat.Height;
                    _width = botElDat.Width;
                    _flangeHeight = botElDat.FlangeHeight;
                    _flangeHeight2 = botElDat.FlangeHeight2;
                    _flangeWidth = botElDat.FlangeWidth;
                    _flangeWidth2 = botElDat.FlangeWidth2;
                    _webHeight = botElDat.WebHeight;
                    _webHeight2 = botElDat.WebHeight2;
                    _webWidth = botElDat.WebWidth;
                    _lengthCoeff = botRelativeZ;
                }
                else if (midSecShape == SectionShape.Rect)
                {
                    _sectionType = midElDat.SectionType;
                    _height = midElDat.Height;
                    _width = midElDat.Width;
                    _flangeHeight = midElDat.FlangeHeight;
                    _flangeHeight2 = midElDat.FlangeHeight2;
                    _flangeWidth = midElDat.FlangeWidth;
                    _flangeWidth2 = midElDat.FlangeWidth2;
                    _webHeight = midElDat.WebHeight;
                    _webHeight2 = midElDat.WebHeight2;
                    _webWidth = midElDat.WebWidth;
                    _lengthCoeff = midRelativeZ;
                }
                else
                {
                    _sectionType = topElDat.SectionType;
                    _height = topElDat.Height;
                    _width = topElDat.Width;
                    _flangeHeight = topElDat.FlangeHeight;
                    _flangeHeight2 = topElDat.FlangeHeight2;
                    _flangeWidth = topElDat.FlangeWidth;
                    _flangeWidth2 = topElDat.FlangeWidth2;
                    _webHeight = topElDat.WebHeight;
                    _webHeight2 = topElDat.WebHeight2;
                    _webWidth = topElDat.WebWidth;
                    _lengthCoeff = topRelativeZ;
                }

                successShape = true;
            }
            else
            {
                _sectionType = topElDat.SectionType;
                _height = topElDat.Height;
                _width = topElDat.Width;
                _flangeHeight = topElDat.FlangeHeight;
                _flangeHeight2 = topElDat.FlangeHeight2;
                _flangeWidth = topElDat.FlangeWidth;
                _flangeWidth2 = topElDat.FlangeWidth2;
                _webHeight = topElDat.WebHeight;
                _webHeight2 = topElDat.WebHeight2;
                _webWidth = topElDat.WebWidth;
                _lengthCoeff = topRelativeZ;
            }

            return successShape;
        }

        /// <summary>
        /// Adds end legs sized by _L1 and _L2 when either is set, editing the list in place and
        /// returning it. Non-round Center rows get legs only on their first or last bar; Round
        /// sections and other rows get them on every bar.
        /// </summary>
        private List<Curve> GetBendCurvesAtEnd(List<Curve> originCurves, bool isFirst, bool isLast)
        {
            if (!_L1.IsZero() || !_L2.IsZero())
            {
                XYZ offsetDirection = _sectionType == SectionShape.Round
                    ? GetCrankOrBentDirectionForRoundSection(originCurves[0], false)
                    : GetCrankOrBendDirection(isFirst, isLast, false);

                #region Only offset Start and End Bar

                Curve? offsetCurveStart = null;
                Curve? offsetCurveEnd = null;

                // Each leg is half a bar shorter than its setting, and the bar end it joins gets
                // -_mainDiam / 2. Example: _L1 300 with a 20 bar gives a 290 leg at the start;
                // offsetStart, from _L2, is used at the end.
                var offsetStart = _L2 - _mainDiam / 2;
                var offsetEnd = _L1 - _mainDiam / 2;


                if (_rowPos != RowPosition.Center && _rowPos != RowPosition.Center2
                    && _rowPos != RowPosition.Center3 && _rowPos != RowPosition.Center4
                  || isFirst || isLast
                  || _sectionType == SectionShape.Round)
                {
                    // FromBottom puts a leg only at the start, FromTop only at the end, and any
                    // other direction at both ends.
                    if (_layoutDirection == LayoutDirection.FromBottom)
                    {
                        originCurves[0] = CurveUtils.LenthenCurve(originCurves[0], -_mainDiam / 2, 0);
                        var pointStart = originCurves[0].GetEndPoint(0);
                        // The start leg runs from a point offsetEnd away along the leg direction
                        // back to the bar start, so it joins the bar in polyline order.
                        offsetCurveStart = Line.CreateBound(
                            PointUtils.OffsetPoint(pointStart, offsetEnd, offsetDirection), pointStart);
                    }
                    else if (_layoutDirection == LayoutDirection.FromTop)
                    {
                        originCurves[originCurves.Count - 1] = CurveUtils.LenthenCurve(originCurves.Last(), 0, -_mainDiam / 2);
                        // The end leg starts at the bar end and is built by
                        // CurveUtils.GetCurveFromPointByDirection from offsetStart and the leg
                        // direction.
                        offsetCurveEnd = CurveUtils.GetCurveFromPointByDirection(originCurves.Last().GetEndPoint(1), offsetStart,
                            offsetDirection);
                    }
                    else
                    {
                        originCurves[0] = CurveUtils.LenthenCurve(originCurves[0], -_mainDiam / 2, 0);
                        var pointStart = originCurves[0].GetEndPoint(0);
                        offsetCurveStart = Line.CreateBound(
                            PointUtils.OffsetPoint(pointStart, offsetEnd, offsetDirection), pointStart);
                        originCurves[originCurves.Count - 1] = CurveUtils.LenthenCurve(originCurves.Last(), 0, -_mainDiam / 2);
                        offsetCurveEnd = CurveUtils.GetCurveFromPointByDirection(originCurves.Last().GetEndPoint(1), offsetStart,
                            offsetDirection);
                    }
                    if (offsetCurveStart != null)
                    {
                        // The start leg goes first and the end leg last, so the segments stay in
                        // order from start to end.
                        originCurves.Insert(0, offsetCurveStart);
                    }
                    if (offsetCurveEnd != null)
                    {
                        originCurves.Add(offsetCurveEnd);
                    }
                }
                #endregion
            }

            return originCurves;
        }
        #endregion
    }
}
