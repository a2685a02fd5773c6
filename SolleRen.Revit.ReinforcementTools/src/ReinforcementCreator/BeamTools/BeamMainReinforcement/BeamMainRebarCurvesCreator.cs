/*
 * Builds the centre-line curves for a beam's main rebar from the beam data, one rebar
 * configuration, the covers and the bar types. GetMainCurvesLayoutData is the only public entry.
 * It calls GetMainOriginalCurveOffsetByCover, which calls GetOriginalCurveByBeamType, which calls
 * GetMainOriginalCurve, so a line through the face centre is moved to the chosen face, moved
 * inward by the covers, then clipped to the concrete solid. That line is trimmed by the end
 * offsets and copied across the section, and each copy becomes bent end legs or solid-cut straight
 * pieces before grouping. The constructor sets every field, and the methods only read them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SolleRen.Geometry;
using SolleRen.Revit.FramingExtensions4D.Forms.SmartDetails.WorkShop;
using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Revit.ReinforcementTools.ReinforcementCreator.CommonTools;
using SolleRen.Revit.ReinforcementTools.ReinforcementCreator.DataCollectors;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Beam;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Common;
using SolleRen.Utilities;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementCreator.BeamTools.BeamMainReinforcement
{
    /// <summary>
    /// No method reassigns a field after construction, so the private steps depend only on
    /// configuration and on the solid captured once in the constructor.
    /// </summary>
    public class BeamMainRebarCurvesCreator
    {
        private readonly int _count;
        private readonly HorizontalPosition _horPos;
        /// <summary>
        /// The constructor clamps this to at least the main bar diameter. So with a main bar type
        /// present, the FromCenter spacing branch in GetMainCurvesLayoutData never sees zero.
        /// </summary>
        private readonly double _horDist;
        private readonly VerticalPosition _verPos;
        private readonly double _verDist;
        private readonly double _startOffset;
        private readonly double _endOffset;
        private readonly BarShape _barShape;
        private readonly LayoutDirection _layoutDirection;
        /// <summary>
        /// Leg lengths and clearances for bent shapes, read only by GetBarShapeCurvesAtBarEnd. A
        /// zero L1, L2 or C1 selects a different construction branch there, and C2 is read only in
        /// the Type2 branches.
        /// </summary>
        private readonly double _L1;
        private readonly double _C1;
        private readonly double _L2;
        private readonly double _C2;

        private readonly double _topCover;
        private readonly double _botCover;
        private readonly double _leftCover;
        private readonly double _rightCover;

        private readonly BeamDataCollector _elementData;
        private readonly SectionShape _beamType;
        /// <summary>
        /// Only their use is shown here: _normal drives the top/bottom offsets, _facingDirect
        /// drives the offsets across the width, and _handleDirect is the axis the bar line is built
        /// along.
        /// </summary>
        private readonly XYZ _normal;
        private readonly XYZ _facingDirect;
        private readonly XYZ _handleDirect;

        /// <summary>
        /// Which of these dimensions are read depends on the SectionShape branches. For example,
        /// _flangeWidth2 is used only for TNonSym and TInvertNonSym, and the second heights only
        /// inside the smaller-of-two comparisons in IsPosWeb.
        /// </summary>
        private readonly double _height;
        private readonly double _width;
        private readonly double _flangeHeight;
        private readonly double _flangeHeight2;
        private readonly double _flangeWidth;
        private readonly double _flangeWidth2;
        private readonly double _webHeight;
        private readonly double _webHeight2;
        private readonly double _webWidth;
        /// <summary>
        /// GetCurvesCutBySolid drops a solid piece when its length minus both end offsets is below
        /// this value.
        /// </summary>
        private readonly double _minBarLength;

        private readonly double _mainDiam;
        private readonly double _stirrupDiam;
        /// <summary>
        /// When a stirrup type is given and the vertical position is stirrup-based, half of this
        /// replaces half the main diameter in each horizontal inset, and the whole of it appears in
        /// the step.
        /// </summary>
        private readonly double _stirrupBendDiam;
        /// <summary>
        /// Concrete solid of the instance, captured once. Every clipping step intersects a line or
        /// ray with it, and GetMainOriginalCurveOffsetByCover falls back on its catch path when
        /// that intersection throws.
        /// </summary>
        private Solid _originalSolid;

        /// <summary>
        /// Missing bar types are tolerated: the main diameter, stirrup diameter and bend diameter
        /// each fall back to 0. A zero stirrup diameter sends the cover and step formulas into
        /// their no-stirrup branches.
        /// </summary>
        public BeamMainRebarCurvesCreator(BeamDataCollector elementData,
            MainItemInConfig rebarConfig,
            BeamCover covers,
            RebarBarType mainRebarType,
            RebarBarType stirrupRebarType,
            CommonSettings commonSettings)
        {
            _mainDiam = mainRebarType?.BarModelDiameter ?? 0;

            _count = rebarConfig.Count;
            _horPos = rebarConfig.HorPos;
            // For example, HorDist 10 with a bar diameter of 16 gives 16, so the configured
            // spacing is never below one bar diameter.
            _horDist = rebarConfig.HorDist < _mainDiam ? _mainDiam : rebarConfig.HorDist;

            _verPos = rebarConfig.VerPos;
            _verDist = rebarConfig.VerDist;
            _startOffset = rebarConfig.StartOffset;
            _endOffset = rebarConfig.EndOffset;
            _barShape = rebarConfig.BarShape;
            _layoutDirection = rebarConfig.LayoutDirection;
            _L1 = rebarConfig.L1;
            _C1 = rebarConfig.C1;
            _L2 = rebarConfig.L2;
            _C2 = rebarConfig.C2;

            _topCover = covers.Top;
            _botCover = covers.Bottom;
            _leftCover = covers.Left;
            _rightCover = covers.Right;

            _elementData = elementData;
            _beamType = _elementData.BeamType;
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
            _minBarLength = commonSettings.MinimalRebarLength;

            _stirrupDiam = stirrupRebarType?.BarModelDiameter ?? 0;
            _stirrupBendDiam = stirrupRebarType?.StirrupTieBendDiameter ?? 0;

            // The solid is fetched once here and shared by every later intersection, so geometry
            // changes to the element after construction are not seen.
            _originalSolid = _elementData.GetInstanceSolid();
        }

        /// <summary>
        /// Получение исходной кривой вдоль длины рабочего участка балки.
        /// </summary>
        /// <returns>Кривая вдоль длины балки.</returns>
        private Curve GetMainOriginalCurve()
        {
            // If the location curve is null, the length falls back to 0 and both points coincide
            // with the face centre. Any exception in this block returns null.
            try
            {
                var curve = _elementData.GetLocationCurve();
                var pnt = _elementData.GetFaceCenterPointByWidthHeight();

                // The line extends one full axis length to each side of the face centre along the
                // handle direction, so it is twice the axis length. For example, a 6 m axis gives
                // a 12 m line, and later solid intersections, not this line, set the bar's extent.
                var p1 = pnt.OffsetPoint(curve?.Length ?? 0,
                    _handleDirect.Negate());
                var p2 = pnt.OffsetPoint(curve?.Length ?? 0, _handleDirect);
                curve = LineUtils.NewLine(p1, p2, bound: true);

                return curve;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Смещение первоначальной кривой в зависимости от положения
        /// и типа балки.
        /// </summary>
        /// <returns>Первоначальная кривая со смещением.</returns>
        private Curve GetOriginalCurveByBeamType()
        {
            // The curve starts at the face centre. This method moves it first across the width and
            // then vertically, and the two moves are independent. A _horPos or _verPos value
            // matched by no branch leaves that component unmoved.
            var originalCurve = GetMainOriginalCurve();
            var facingDirect = _facingDirect;
            var normal = _normal;
            double offset;
            var isPosW = IsPosWeb();

            // The offset runs along facing to the side named by FromLeftByWidth. In the web case
            // the flange width is taken off: with width 400 and _flangeWidth 100 for LLeft, the
            // offset is 400/2 - 100 = 100 instead of 200. Bars not in the web go to the full half
            // width.
            if (_horPos == HorizontalPosition.FromLeftByWidth)
            {
                if (isPosW)
                {
                    if (_beamType == SectionShape.LLeft
                        || _beamType == SectionShape.TInvertSym
                        || _beamType == SectionShape.TInvertNonSym
                        || _beamType == SectionShape.LRight180
                        || _beamType == SectionShape.TSym)
                    {
                        offset = _width / 2 - _flangeWidth;
                    }
                    else if (_beamType == SectionShape.TNonSym)
                    {
                        offset = _width / 2 - _flangeWidth2;
                    }
                    else
                    {
                        offset = _width / 2;
                    }
                }
                else
                {
                    offset = _width / 2;
                }

                originalCurve = originalCurve
                    .OffsetCurveByDirection(facingDirect, offset);
            }
            else if (_horPos == HorizontalPosition.FromCenter)
            {
                // An off-centre web is reached by (width - webWidth)/2. For example, width 400 and
                // web 200 give 100: LLeft and LRight180 move against facing, while LRight and
                // LLeft180 move along it.
                if (isPosW)
                {
                    if (_beamType == SectionShape.LLeft
                        || _beamType == SectionShape.LRight180)
                    {
                        facingDirect = _facingDirect.Negate();
                        offset = (_width - _webWidth) / 2;
                    }
                    else if (_beamType == SectionShape.LRight
                             || _beamType == SectionShape.LLeft180)
                    {
                        offset = (_width - _webWidth) / 2;
                    }
                    else if (_beamType == SectionShape.TInvertNonSym)
                    {
                        // For example, width 500, _flangeWidth 150 and web 100 give 250 - (150 +
                        // 50) = 50 along facing.
                        offset = _width / 2 - (_flangeWidth + _webWidth / 2);
                    }
                    else if (_beamType == SectionShape.TNonSym)
                    {
                        offset = _width / 2 - (_flangeWidth2 + _webWidth / 2);
                    }
                    else
                    {
                        offset = 0;
                    }
                }
                else
                {
                    offset = 0;
                }

                originalCurve = originalCurve
                    .OffsetCurveByDirection(facingDirect, offset);
            }
            else if (_horPos == HorizontalPosition.FromRight)
            {
                // FromRight mirrors FromLeftByWidth with facing negated and the shape lists
                // swapped. TInvertNonSym uses the second flange width here, while on the left side
                // TNonSym did.
                facingDirect = _facingDirect.Negate();
                if (isPosW)
                {
                    if (_beamType == SectionShape.LRight
                        || _beamType == SectionShape.TInvertSym
                        || _beamType == SectionShape.TNonSym
                        || _beamType == SectionShape.LLeft180
                        || _beamType == SectionShape.TSym)
                    {
                        offset = _width / 2 - _flangeWidth;
                    }
                    else if (_beamType == SectionShape.TInvertNonSym)
                    {
                        offset = _width / 2 - _flangeWidth2;
                    }
                    else
                    {
                        offset = _width / 2;
                    }
                }
                else
                {
                    offset = _width / 2;
                }

                originalCurve = originalCurve
                    .OffsetCurveByDirection(facingDirect, offset);
            }
            else if (_horPos == HorizontalPosition.FromLeftByTop)
            {
                // FromLeftByTop does not consult IsPosWeb. It always applies the same shape rule
                // as the web case of FromLeftByWidth.
                if (_beamType == SectionShape.LLeft
                    || _beamType == SectionShape.TInvertSym
                    || _beamType == SectionShape.TInvertNonSym
                    || _beamType == SectionShape.LRight180
                    || _beamType == SectionShape.TSym)
                {
                    offset = _width / 2 - _flangeWidth;
                }
                else if (_beamType == SectionShape.TNonSym)
                {
                    offset = _width / 2 - _flangeWidth2;
                }
                else
                {
                    offset = _width / 2;
                }

                originalCurve = originalCurve
                    .OffsetCurveByDirection(facingDirect, offset);
            }

            // Top positions move half the height along normal, and bottom positions move half the
            // height against it; for example, height 600 gives 300. Center passes 0, so the curve
            // stays at mid-height.
            if (_verPos == VerticalPosition.TopCover
                || _verPos == VerticalPosition.TopStirrup)
            {
                offset = _height / 2;
                originalCurve = originalCurve
                    .OffsetCurveByDirection(normal, offset);
            }
            else if (_verPos == VerticalPosition.Center)
            {
                offset = 0;
                originalCurve = originalCurve
                    .OffsetCurveByDirection(normal, offset);
            }
            else if (_verPos == VerticalPosition.BottomCover
                     || _verPos == VerticalPosition.Undefined)
            {
                normal = _normal.Negate();
                offset = _height / 2;
                originalCurve = originalCurve
                    .OffsetCurveByDirection(normal, offset);
            }
            else if (_verPos == VerticalPosition.SeatTopCover
                    || _verPos == VerticalPosition.SeatTopStirrup)
            {
                if (_beamType == SectionShape.LRight
                    || _beamType == SectionShape.LLeft
                    || _beamType == SectionShape.TInvertSym)
                {
                    normal = _normal.Negate();
                }
                offset = _height / 2 - _flangeHeight;
                originalCurve = originalCurve
                    .OffsetCurveByDirection(normal, offset);
            }

            return originalCurve;
        }

        /// <summary>
        /// Смещение первоначальной кривой с учётом защитных слоёв
        /// арматуры.
        /// </summary>
        /// <returns>Исходная кривой, смещённая с учётом защитных слоёв.</returns>
        private Curve GetMainOriginalCurveOffsetByCover()
        {
            // The returned curve is still on the section faces chosen above. The steps below move
            // it inward by the covers and then clip it.
            var originalCurve = GetOriginalCurveByBeamType();
            // This copy keeps the face-positioned line before any cover offset. Its solid-clipped
            // span later caps the length of the covered line.
            var originalCurveAlt = originalCurve;
            var halfStirBend = _stirrupBendDiam / 2;
            var facingDirect = _facingDirect;
            double offset;

            // The left positions were reached by moving along facing, so the inset goes back
            // against it. A stirrup-based position with a stirrup type uses cover + stirrup
            // diameter + half the bend diameter, for example 25 + 8 + 16 = 49. Otherwise it uses
            // cover + half the main diameter + stirrup diameter, for example 25 + 10 + 8 = 43.
            if (_horPos == HorizontalPosition.FromLeftByWidth
                || _horPos == HorizontalPosition.FromLeftByTop)
            {
                facingDirect = _facingDirect.Negate();
                if (_verPos == VerticalPosition.TopStirrup
                    || _verPos == VerticalPosition.Undefined
                    || _verPos == VerticalPosition.SeatTopStirrup)
                {
                    if (!_stirrupDiam.IsZero())
                    {
                        offset = _leftCover + _stirrupDiam + halfStirBend;
                    }
                    else
                    {
                        offset = _leftCover + _mainDiam / 2 + _stirrupDiam;
                    }
                }
                else
                {
                    offset = _leftCover + _mainDiam / 2 + _stirrupDiam;
                }

                originalCurve = originalCurve
                    .OffsetCurveByDirection(facingDirect, offset);
            }
            else if (_horPos == HorizontalPosition.FromRight)
            {
                if (_verPos == VerticalPosition.TopStirrup
                    || _verPos == VerticalPosition.Undefined
                    || _verPos == VerticalPosition.SeatTopStirrup)
                {
                    if (!_stirrupDiam.IsZero())
                    {
                        offset = _rightCover + _stirrupDiam + halfStirBend;
                    }
                    else
                    {
                        offset = _rightCover + _mainDiam / 2 + _stirrupDiam;
                    }
                }
                else
                {
                    offset = _rightCover + _mainDiam / 2 + _stirrupDiam;
                }

                originalCurve = originalCurve
                    .OffsetCurveByDirection(facingDirect, offset);
            }

            // Top positions were reached along normal, so the inset runs back against it, while
            // bottom positions inset along normal. For example, a top stirrup position with cover
            // 30, _verDist 0, bar diameter 20 and stirrup 8 gives 30 + 0 + 10 + 8 = 48. A negative
            // _verDist is passed as the offset unchanged, with no cover added.
            var normal = _normal;
            if (_verPos == VerticalPosition.TopCover
                || _verPos == VerticalPosition.SeatTopCover)
            {
                normal = _normal.Negate();
                offset = _verDist < 0 ?
                    _verDist :
                    _topCover + _verDist + _mainDiam / 2;
            }
            else if (_verPos == VerticalPosition.TopStirrup
                     || _verPos == VerticalPosition.SeatTopStirrup)
            {
                normal = _normal.Negate();
                offset = _verDist < 0 ?
                    _verDist :
                    _topCover + _verDist + _mainDiam / 2 + _stirrupDiam;
            }
            else if (_verPos == VerticalPosition.BottomCover)
            {
                offset = _verDist < 0 ?
                    _verDist :
                    _botCover + _verDist + _mainDiam / 2;
            }
            else if (_verPos == VerticalPosition.Undefined)
            {
                offset = _verDist < 0 ?
                    _verDist :
                    _botCover + _verDist + _mainDiam / 2 + _stirrupDiam;
            }
            else
            {
                offset = _verDist;
            }

            originalCurve = originalCurve
                .OffsetCurveByDirection(normal, offset);

            // Both lines are cut by the solid. Each is then rebuilt from the first piece's start
            // to the last piece's end, so gaps between pieces are bridged. If there are no pieces,
            // the line keeps its double axis length.
            try
            {
                var originCurves = _originalSolid
                    .IntersectWithCurve(originalCurveAlt, null);
                var originList = new List<Curve>();
                foreach (Curve curve in originCurves)
                {
                    originList.Add(curve);
                }

                if (originList.Count != 0)
                {
                    originalCurveAlt = LineUtils.NewLine(
                        originList.First().GetEndPoint(0),
                        originList.Last().GetEndPoint(1),
                        bound: true);
                }

                var mainCurves = _originalSolid
                    .IntersectWithCurve(originalCurve, null);
                var mainList = new List<Curve>();
                foreach (Curve curve in mainCurves)
                {
                    mainList.Add(curve);
                }

                if (mainList.Count != 0)
                {
                    originalCurve = LineUtils.NewLine(
                        mainList.First().GetEndPoint(0),
                        mainList.Last().GetEndPoint(1),
                        bound: true);
                }
            }
            catch (Exception)
            {
                // If the intersection fails, the covered line, made twice the axis length about
                // the mid-length point, is shortened by a quarter at each end to the axis length.
                return originalCurve.LenthenCurve(-originalCurve.Length / 4, -originalCurve.Length / 4);
            }

            // If the covered line's clipped span is longer than the face line's, half the excess
            // is cut from each end. For example, 6.20 against 6.00 trims 0.10 at each end, and
            // both spans stay centred on each other.
            if (originalCurve.Length > originalCurveAlt.Length)
            {
                var aim = originalCurve.Length - originalCurveAlt.Length;
                originalCurve = originalCurve
                    .LenthenCurve(-aim / 2, -aim / 2);
            }

            return originalCurve;
        }

        /// <summary>
        /// Получение макета кривых основной арматуры.
        /// </summary>
        /// <returns>Кортеж, содержащий:
        /// 1) Макет основной арматуры в кривых;
        /// 2) Шаг армирования;
        /// 3) Флаг определения расположения от правой стороны
        /// высоты сечения;
        /// 4) Флаг определения расположения в полке;
        /// 5) Расположение основной арматуры в обхвате хомута.</returns>
        public (List<List<List<Curve>>>,
            double,
            bool,
            bool,
            HorizontalPosition) GetMainCurvesLayoutData()
        {
            // Positive end offsets shorten each end of the covered, clipped line. Negative offsets
            // extend it beyond the concrete span, which GetBarShapeCurvesAtBarEnd and
            // GetCurvesCutBySolid test for.
            var originalCurve = GetMainOriginalCurveOffsetByCover();

            // Смещение внутрь пролёта на = -offset
            originalCurve = originalCurve
                .LenthenCurve(-_startOffset, -_endOffset);

            // The step is the span left between the outermost bar centres, matching the two insets
            // applied earlier. The web width is used when IsPosWeb is true or for FromLeftByTop;
            // otherwise the full width is used. For example, width 300, covers 25, stirrup 8 and
            // bend 32 give 300 - 50 - 16 - 32 = 202.
            double step;
            var isPosW = IsPosWeb();

            if (isPosW
                || _horPos == HorizontalPosition.FromLeftByTop)
            {
                if (_verPos == VerticalPosition.TopStirrup
                    || _verPos == VerticalPosition.Undefined
                    || _verPos == VerticalPosition.SeatTopStirrup)
                {
                    if (!_stirrupDiam.IsZero())
                    {
                        step = _webWidth
                               - _leftCover - _rightCover
                               - 2 * _stirrupDiam - _stirrupBendDiam;
                    }
                    else
                    {
                        // Without a stirrup type, the main diameter replaces the bend allowance.
                        // For example, a 20 bar gives 300 - 50 - 20 - 0 = 230.
                        step = _webWidth
                               - _leftCover - _rightCover
                               - _mainDiam - 2 * _stirrupDiam;
                    }
                }
                else
                {
                    step = _webWidth
                           - _leftCover - _rightCover
                           - _mainDiam - 2 * _stirrupDiam;
                }
            }
            else
            {
                if (_verPos == VerticalPosition.TopStirrup
                    || _verPos == VerticalPosition.Undefined
                    || _verPos == VerticalPosition.SeatTopStirrup)
                {
                    if (!_stirrupDiam.IsZero())
                    {
                        step = _width
                               - _leftCover - _rightCover
                               - 2 * _stirrupDiam - _stirrupBendDiam;
                    }
                    else
                    {
                        step = _width
                               - _leftCover - _rightCover
                               - _mainDiam - 2 * _stirrupDiam;
                    }
                }
                else
                {
                    step = _width
                           - _leftCover - _rightCover
                           - _mainDiam - 2 * _stirrupDiam;
                }
            }

            // FromRight lays the copies along facing from the right-side start line. Every other
            // position lays them against facing.
            bool posFromRight = false;

            if (_horPos == HorizontalPosition.FromRight)
            {
                posFromRight = true;
            }
            else if (_horPos == HorizontalPosition.FromCenter &&
                     !_horDist.IsZero())
            {
                // With a non-zero spacing, FromCenter replaces the step with an explicit spread.
                // For example, four bars at 50 give 150 with a half shift of 75. For one or two
                // bars, the spread is _horDist itself, so two bars at 50 give 50 with a shift of
                // 25.
                step = _count > 2 ? _horDist * (_count - 1) : _horDist;
                var halfOffset = _count > 2 ?
                    _horDist * (_count - 1) / 2 :
                    _horDist / 2;

                // The start line moves along facing by half the spread, which is opposite to
                // offsetDir below, so the copies are laid back across the centre line.
                originalCurve = originalCurve
                    .OffsetCurveByDirection(_facingDirect, halfOffset);
            }

            var allCurves = new List<Curve>();
            // CurveShapeGenerator.RangeByCount turns the step and bar count into the offsets. Each
            // offset yields one parallel copy of the start line.
            var offsetRange = CurveShapeGenerator.RangeByCount(step, _count);

            XYZ offsetDir;

            if (!posFromRight)
            {
                offsetDir = _facingDirect.Negate();
            }
            else
            {
                offsetDir = _facingDirect;
            }

            foreach (var offsetDist in offsetRange)
            {
                var curve = originalCurve
                    .OffsetCurveByDirection(offsetDir, offsetDist);
                allCurves.Add(curve);

            }
            // GetBarShapeCurves turns the copies into per-bar segment lists. These are grouped by
            // coordinate (hor: true), then by length without ordering by Z, then by distance with
            // 0 passed, and the nested result becomes the first tuple element.
            var curvesData = CurveShapeGenerator
                .GetCurvesGroupByDistance(
                    CurveShapeGenerator
                        .GetColumnCurvesGroupByLength(
                            CurveShapeGenerator
                                .GetCurvesGroupByCoord(
                                    GetBarShapeCurves(allCurves), hor: true), orderByZ: false), 0);

            // The computed step, posFromRight, the web flag and _horPos are returned together with
            // the curves.
            return (curvesData, step, posFromRight, isPosW, _horPos);
        }

        /// <summary>
        /// Определяет расположение арматуры в стенке балки или в полках.
        /// </summary>
        /// <returns>True, если арматура расположена в стенке.</returns>
        private bool IsPosWeb()
        {
            // The flag starts false, so any SectionShape not named in a branch, and any unlisted
            // vertical position, reports not-in-web.
            var isPosW = false;

            // For top positions, _verDist is compared as a depth from the top. For example, LLeft
            // with web height 450 and _verDist 300 is in the web. The non-symmetric shapes compare
            // against the smaller of their two heights, for example 400 of 400 and 450.
            if (_verPos == VerticalPosition.TopCover
                || _verPos == VerticalPosition.TopStirrup)
            {
                switch (_beamType)
                {
                    case SectionShape.LLeft:
                    case SectionShape.LRight:
                    case SectionShape.TInvertSym:
                        isPosW = _verDist <= _webHeight;
                        break;

                    case SectionShape.LLeft180:
                    case SectionShape.LRight180:
                    case SectionShape.TSym:
                        isPosW = _verDist >= _flangeHeight;
                        break;

                    case SectionShape.TInvertNonSym:
                        var hIns1 = _webHeight <= _webHeight2 ?
                            _webHeight :
                            _webHeight2;
                        isPosW = _verDist <= hIns1;
                        break;

                    case SectionShape.TNonSym:
                        var hIns2 = _flangeHeight <= _flangeHeight2 ?
                            _flangeHeight :
                            _flangeHeight2;
                        isPosW = _verDist >= hIns2;
                        break;
                }
            }
            else if (_verPos == VerticalPosition.Center)
            {
                switch (_beamType)
                {
                    case SectionShape.LLeft:
                    case SectionShape.LRight:
                    case SectionShape.TInvertSym:
                        isPosW = _height / 2 + _verDist >= _flangeHeight;
                        break;

                    case SectionShape.LLeft180:
                    case SectionShape.LRight180:
                    case SectionShape.TSym:
                        isPosW = _height / 2 + _verDist <= _webHeight;
                        break;

                    case SectionShape.TInvertNonSym:
                        var hIns3 = _flangeHeight <= _flangeHeight2 ?
                            _flangeHeight :
                            _flangeHeight2;
                        isPosW = _height / 2 + _verDist >= hIns3;
                        break;

                    case SectionShape.TNonSym:
                        var hIns4 = _webHeight <= _webHeight2 ?
                            _webHeight :
                            _webHeight2;
                        isPosW = _height / 2 + _verDist <= hIns4;
                        break;
                }
            }
            else if (_verPos == VerticalPosition.BottomCover
                     || _verPos == VerticalPosition.Undefined)
            {
                switch (_beamType)
                {
                    case SectionShape.LLeft:
                    case SectionShape.LRight:
                    case SectionShape.TInvertSym:
                        isPosW = _verDist > _flangeHeight;
                        break;

                    case SectionShape.LLeft180:
                    case SectionShape.LRight180:
                    case SectionShape.TSym:
                        isPosW = _verDist <= _webHeight;
                        break;

                    case SectionShape.TInvertNonSym:
                        var hIns5 = _flangeHeight <= _flangeHeight2 ?
                            _flangeHeight :
                            _flangeHeight2;
                        isPosW = _verDist >= hIns5;
                        break;

                    case SectionShape.TNonSym:
                        var hIns6 = _webHeight <= _webHeight2 ?
                            _webHeight :
                            _webHeight2;
                        isPosW = _verDist <= hIns6;
                        break;
                }
            }
            else if (_verPos == VerticalPosition.SeatTopCover)
            {
                switch (_beamType)
                {
                    case SectionShape.LLeft:
                    case SectionShape.LRight:
                    case SectionShape.TInvertSym:
                        isPosW = _verDist < 0;
                        break;
                }
            }
            else if (_verPos == VerticalPosition.SeatTopStirrup)
            {
                switch (_beamType)
                {
                    case SectionShape.LLeft:
                    case SectionShape.LRight:
                    case SectionShape.TInvertSym:
                        isPosW = _verDist < 0;
                        break;
                }
            }

            // FromLeftByTop overrides the vertical result and forces the web flag for LLeft,
            // LRight and TInvertSym.
            if (_horPos == HorizontalPosition.FromLeftByTop)
            {
                switch (_beamType)
                {
                    case SectionShape.LLeft:
                    case SectionShape.LRight:
                    case SectionShape.TInvertSym:
                        isPosW = true;
                        break;
                }
            }

            return isPosW;
        }

        /// <summary>
        /// Получение массива массивов кривых формы упрочнённого
        /// стержня.
        /// </summary>
        /// <param name="mainCurves">Массив кривых основной арматуры.</param>
        /// <returns>Массив массивов кривых формы упрочненного
        /// стержня.</returns>
        private List<List<Curve>> GetBarShapeCurves(List<Curve> mainCurves)
        {
            // Each main curve yields one segment list, except in the Straight case. Straight can
            // add none, one or several lists, because GetCurvesCutBySolid splits the curve where
            // the solid does.
            var allBarCurves = new List<List<Curve>>();
            foreach (var mainCurve in mainCurves)
            {
                var allCurves = new List<Curve>();
                // Despite its name, this local holds half the bar diameter.
                var mainDiam = _mainDiam / 2;

                if (_barShape == BarShape.Straight)
                {
                    allBarCurves.AddRange(GetCurvesCutBySolid(mainCurve));
                    continue;
                }

                // Ltr shapes only the start end. For Type2, the rest of the bar runs from the last
                // point of the start path, where its diagonal meets the main curve. For other
                // shapes, it is the main curve trimmed by half a diameter, which starts at pnt1,
                // where the Type1 leg ends.
                if (_layoutDirection == LayoutDirection.Ltr)
                {
                    var startPath = GetBarShapeCurvesAtBarEnd(mainCurve,
                        CurvePartName.Start);
                    allCurves.AddRange(startPath);

                    // Остаток основной арматуры
                    var curveCenter = _barShape == BarShape.Type2 ?
                        LineUtils.NewLine(
                            startPath.Last().GetEndPoint(1),
                            mainCurve.GetEndPoint(1), bound: true) :
                        mainCurve.LenthenCurve(-mainDiam, 0f);
                    allCurves.Add(curveCenter);
                }
                else if (_layoutDirection == LayoutDirection.Rtl)
                {
                    var endPath = GetBarShapeCurvesAtBarEnd(mainCurve,
                        CurvePartName.End);

                    // Остаток основной арматуры
                    var curveCenter = _barShape == BarShape.Type2 ?
                        LineUtils.NewLine(
                            mainCurve.GetEndPoint(0),
                            endPath.First().GetEndPoint(0), bound: true) :
                        mainCurve.LenthenCurve(0f, -mainDiam);
                    allCurves.Add(curveCenter);
                    allCurves.AddRange(endPath);
                }
                else
                {
                    var startPath = GetBarShapeCurvesAtBarEnd(mainCurve,
                        CurvePartName.Start);
                    allCurves.AddRange(startPath);

                    var endPath = GetBarShapeCurvesAtBarEnd(mainCurve,
                        CurvePartName.End);
                    var curveCenter = _barShape == BarShape.Type2 ?
                        LineUtils.NewLine(
                            startPath.Last().GetEndPoint(1),
                            endPath.First().GetEndPoint(0), bound: true) :
                        mainCurve.LenthenCurve(-mainDiam, -mainDiam);
                    allCurves.Add(curveCenter);
                    allCurves.AddRange(endPath);
                }

                allBarCurves.Add(allCurves);
            }

            return allBarCurves;
        }

        /// <summary>
        /// Получение массива массивов кривых формы упрочнённого
        /// стержня на определённом конце основной арматуры.
        /// </summary>
        /// <param name="mainCurve">Кривая основной арматуры.</param>
        /// <param name="side">Сторона основной арматуры.</param>
        /// <returns>Массив массивов кривых формы упрочненного стержня
        /// на определённом конце основной арматуры.</returns>
        private List<Curve> GetBarShapeCurvesAtBarEnd(Curve 
            mainCurve, 
            CurvePartName side)
        {
            // The segments are returned in bar order: away from the main curve at the start end,
            // and toward it at the end end.
            List<Curve> barCurves = new List<Curve>();

            var halfMainDiam = _mainDiam / 2;

            XYZ directionMainArm, directionMainArm1;

            double cover;
            // With L2 set, half a diameter is added to C1; for example, C1 40 and a 20 bar give
            // 50. With L2 zero, C1 is used alone.
            double l2forShape = _L2.IsZero() ? _C1 : _C1 + halfMainDiam;

            var offset = side == CurvePartName.Start
                ? _startOffset
                : _endOffset;

            // The && binds tighter than ||, so Center counts as a bottom position only when
            // _verDist is 0 or less. Bottom-side legs run along normal, and top-side legs run
            // against it.
            if (_verPos == VerticalPosition.BottomCover
            || _verPos == VerticalPosition.Undefined 
            || _verPos == VerticalPosition.Center && _verDist <= 0)
            {
                directionMainArm = _normal;
                cover = _botCover;
                // Undefined and the stirrup-based top positions add the stirrup diameter to the
                // cover, matching the insets in GetMainOriginalCurveOffsetByCover.
                if (_verPos == VerticalPosition.Undefined)
                    cover = _botCover + _stirrupDiam;
            }
            else
            {
                directionMainArm = _normal.Negate();
                cover = _topCover;

                if (_verPos == VerticalPosition.TopStirrup
                || _verPos == VerticalPosition.SeatTopStirrup)
                    cover = _topCover + _stirrupDiam;
            }

            XYZ pnt1;
            XYZ rotatedFacingDir;

            // At the start, the legs turn along handle and the diagonal direction uses +45
            // degrees. At the end, they turn against handle and use -45 degrees negated. In both
            // cases the main curve is trimmed by half a diameter, and pnt1 is the trimmed end.
            if (side == CurvePartName.Start)
            {
                directionMainArm1 = _handleDirect;
                rotatedFacingDir = CurveShapeGenerator.GetRotatedDirection(_facingDirect, mainCurve, 45);
                mainCurve = mainCurve.LenthenCurve(-halfMainDiam, 0);
                pnt1 = mainCurve.GetEndPoint(0);
            }
            else
            {
                directionMainArm1 = _handleDirect.Negate();
                rotatedFacingDir = CurveShapeGenerator.GetRotatedDirection(_facingDirect, mainCurve, -45).Negate();
                mainCurve = mainCurve.LenthenCurve(0, -halfMainDiam);
                pnt1 = mainCurve.GetEndPoint(1);
            }

            // Points left null drop every segment that uses them, which is how each branch below
            // selects its number of legs.
            XYZ pnt3 = null, pnt4 = null, pnt5 = null, pnt6 = null;

            // Type1 sets pnt3 to pnt1, so its last segment returns exactly to the trimmed end of
            // the main curve.
            if (_barShape == BarShape.Type1)
            {
                pnt3 = pnt1;
                if (!_L2.IsZero())
                {
                    // When the end offset is non-negative and C1 is set, a ray of beam height from
                    // pnt1 is cut by the solid. Its first piece is shortened by l2forShape to give
                    // pnt6. The L2 leg from pnt6 is then clipped to the solid to give pnt5.
                    if (offset >= 0 && !_C1.IsZero())
                    {
                        pnt6 = CurveShapeGenerator
                            .GetCutCurvesBySolid(CurveUtils.GetCurveFromPointByDirection(pnt1, _height, directionMainArm), _originalSolid)
                            .First().LenthenCurve(0, -l2forShape).GetEndPoint(1);

                        Curve path = CurveUtils.GetCurveFromPointByDirection(pnt6,
                            _L2 - halfMainDiam, directionMainArm1);

                        pnt5 = CurveShapeGenerator
                            .GetCutCurvesBySolid(path, _originalSolid).First().GetEndPoint(1);
                    }
                    else if (_L1.IsZero())
                    {
                        // Without L1, the leg height is computed. For example, height 500, cover
                        // 30, l2forShape 50 and half diameter 10 give 500 - 30 - 50 - 10 = 410.
                        pnt6 = pnt1.OffsetPoint(_height - cover - l2forShape - halfMainDiam, directionMainArm);
                        pnt5 = pnt6.OffsetPoint(_L2 - halfMainDiam, directionMainArm1);
                    }
                    else
                    {
                        // With L1 given, the leg is L1 minus a full diameter when L2 is set, and
                        // L1 minus half a diameter in the L2-less branch.
                        pnt6 = pnt1.OffsetPoint(_L1 - 2 * halfMainDiam, directionMainArm);
                        pnt5 = pnt6.OffsetPoint(_L2 - halfMainDiam, directionMainArm1);
                    }
                }
                else
                {
                    if (offset >= 0 && !_C1.IsZero())
                    {
                        pnt6 = CurveShapeGenerator
                            .GetCutCurvesBySolid(CurveUtils.GetCurveFromPointByDirection(pnt1, _height, directionMainArm), _originalSolid)
                            .First().LenthenCurve(0, -l2forShape).GetEndPoint(1);
                    }
                    else if (_L1.IsZero())
                    {
                        pnt6 = pnt1.OffsetPoint(_height - cover - l2forShape - halfMainDiam, directionMainArm);
                    }
                    else
                    {
                        pnt6 = pnt1.OffsetPoint(_L1 - halfMainDiam, directionMainArm);
                    }
                }
            }
            else if (_barShape == BarShape.Type2)
            {
                // Type2 builds pnt4 (lower) to pnt5 (upper) to pnt6 (after the L2 leg) to pnt3.
                // pnt3 is where a ray from pnt6, as long as the main curve and along the rotated
                // direction, meets the main curve.
                if (!_L2.IsZero())
                {
                    if (!_C1.IsZero())
                    {
                        if (offset >= 0)
                        {
                            // The ray is twice the height and centred on pnt1, so it crosses the
                            // section either way. Its last solid piece is trimmed by C1 at the
                            // start and by C2 plus half a diameter at the end. For example, a 500
                            // piece with C1 40 and C2 40 gives a 410 leg.
                            Curve pathUp = CurveUtils.GetCurveFromMidPointByDirection(pnt1, _height * 2, directionMainArm);
                            pathUp = CurveShapeGenerator.GetCutCurvesBySolid(pathUp, _originalSolid).Last();

                            pathUp = pathUp.LenthenCurve(-_C1, -_C2 - halfMainDiam);

                            pnt5 = pathUp.GetEndPoint(1); // Верхняя лежачая точка
                            pnt4 = pathUp.GetEndPoint(0); // Точка на стремени
                        }
                        else
                        {
                            // When the end offset is negative, the points are computed
                            // arithmetically from pnt1 instead of by cutting with the solid.
                            pnt4 = pnt1.OffsetPoint(_C1 - cover - halfMainDiam, directionMainArm); // Точка на стремени
                            pnt5 = pnt4.OffsetPoint(_height - _C1 - _C2 - halfMainDiam, directionMainArm);
                        }

                        pnt6 = pnt5.OffsetPoint(_L2, directionMainArm1);
                        Curve path = CurveUtils.GetCurveFromPointByDirection(pnt6, mainCurve.Length, rotatedFacingDir);
                        pnt3 = IntersectionUtils.GetCurvesIntersectionPoint(mainCurve, path);
                    }
                    else if (_L1.IsZero())
                    {
                        // When both C1 and L1 are zero, only pnt5 is placed, and it is set back
                        // half a diameter against the L2 direction. With no pnt4, the path has two
                        // segments.
                        pnt5 = pnt1.OffsetPoint(_height - _C2 - cover - halfMainDiam, directionMainArm);
                        // Подвинем точку
                        pnt5 = pnt5.OffsetPoint(halfMainDiam, directionMainArm1.Negate());

                        pnt6 = pnt5.OffsetPoint(_L2, directionMainArm1);
                        Curve path = CurveUtils.GetCurveFromPointByDirection(pnt6, mainCurve.Length, rotatedFacingDir);
                        pnt3 = IntersectionUtils.GetCurvesIntersectionPoint(mainCurve, path);
                    }
                    else
                    {
                        if (offset >= 0)
                        {
                            Curve pathUp = CurveUtils.GetCurveFromMidPointByDirection(pnt1, _height * 2, directionMainArm);
                            pathUp = CurveShapeGenerator.GetCutCurvesBySolid(pathUp, _originalSolid).Last();

                            pathUp = pathUp.LenthenCurve(0, -_C2 - halfMainDiam);

                            // The L1 leg is built downward from the far point, then reversed so it
                            // ends there, and cut again by the solid.
                            pathUp = CurveUtils.GetCurveFromPointByDirection(pathUp.GetEndPoint(1), _L1 - halfMainDiam, directionMainArm.Negate())
                                .CreateReversed();

                            pathUp = CurveShapeGenerator
                                .GetCutCurvesBySolid(pathUp, _originalSolid).Last();

                            // A length that differs from L1 minus half a diameter means the cut
                            // shortened the leg, and the leg is then extended at its start by the
                            // cover.
                            if (!pathUp.Length.IsDoublesEqual(_L1 - halfMainDiam))
                            {
                                pathUp = pathUp.LenthenCurve(cover, 0);
                            }

                            pnt5 = pathUp.GetEndPoint(1); // Верхняя лежачая точка
                            pnt4 = pathUp.GetEndPoint(0); // Точка на стремени
                        }
                        else
                        {
                            pnt4 = pnt1.OffsetPoint(_height - _C2 - _L1 - cover - 2 * halfMainDiam, directionMainArm); // Точка на стремени
                            pnt5 = pnt4.OffsetPoint(_L1 - halfMainDiam, directionMainArm); // Верхняя лежачая точка
                        }

                        // In this branch the L2 leg is L2 minus half a diameter, whereas the C1
                        // and zero-L1 branches use the full L2.
                        pnt6 = pnt5.OffsetPoint(_L2 - halfMainDiam, directionMainArm1);

                        Curve path = CurveUtils.GetCurveFromPointByDirection(pnt6, mainCurve.Length, rotatedFacingDir);
                        pnt3 = IntersectionUtils.GetCurvesIntersectionPoint(mainCurve, path);
                    }
                }
                else
                {
                    if (!_C1.IsZero())
                    {
                        if (offset >= 0)
                        {
                            Curve pathUp = CurveUtils.GetCurveFromMidPointByDirection(pnt1, _height * 2, directionMainArm);
                            pathUp = CurveShapeGenerator.GetCutCurvesBySolid(pathUp, _originalSolid).Last();

                            pathUp = pathUp.LenthenCurve(-_C1, -_C2 - halfMainDiam);

                            pnt6 = pathUp.GetEndPoint(1);
                            pnt5 = pathUp.GetEndPoint(0);
                        }
                        else
                        {
                            pnt5 = pnt1.OffsetPoint(_C1 - cover - halfMainDiam, directionMainArm); // Точка на стремени

                            pnt6 = pnt5.OffsetPoint(_height - _C1 - _C2 - halfMainDiam, directionMainArm);
                        }

                        Curve pathLie = CurveUtils.GetCurveFromPointByDirection(pnt6, mainCurve.Length, rotatedFacingDir);
                        pnt3 = IntersectionUtils.GetCurvesIntersectionPoint(mainCurve, pathLie);
                    }
                    else if (_L1.IsZero())
                    {
                        pnt6 = pnt1.OffsetPoint(_height - _C2 - cover - halfMainDiam, directionMainArm);
                        Curve pathLie = CurveUtils.GetCurveFromPointByDirection(pnt6, mainCurve.Length, rotatedFacingDir);
                        pnt3 = IntersectionUtils.GetCurvesIntersectionPoint(mainCurve, pathLie);
                    }
                    else
                    {
                        if (offset >= 0)
                        {
                            Curve pathUp = CurveUtils.GetCurveFromMidPointByDirection(pnt1, _height * 2, directionMainArm);
                            pathUp = CurveShapeGenerator.GetCutCurvesBySolid(pathUp, _originalSolid).Last();

                            pathUp = pathUp.LenthenCurve(0, -_C2 - halfMainDiam);

                            pathUp = CurveUtils.GetCurveFromPointByDirection(pathUp.GetEndPoint(1), _L1 - halfMainDiam, directionMainArm.Negate()).CreateReversed();
                            pathUp = CurveShapeGenerator.GetCutCurvesBySolid(pathUp, _originalSolid).Last();

                            if (!pathUp.Length.IsDoublesEqual(_L1 - halfMainDiam))
                            {
                                pathUp = pathUp.LenthenCurve(cover, 0);
                            }

                            pnt6 = pathUp.GetEndPoint(1);
                            pnt5 = pathUp.GetEndPoint(0);
                        }
                        else
                        {
                            pnt5 = pnt1.OffsetPoint(_height - _C2 - _L1 - cover - 2 * halfMainDiam, directionMainArm);

                            pnt6 = pnt5.OffsetPoint(_L1 - halfMainDiam, directionMainArm);
                        }

                        Curve pathLie = CurveUtils.GetCurveFromPointByDirection(pnt6, mainCurve.Length, rotatedFacingDir);
                        pnt3 = IntersectionUtils.GetCurvesIntersectionPoint(mainCurve, pathLie);
                    }
                }

            }

            // Создаём кривые изгибов концов упрочнённых стержней
            Curve curveOne = null, curveTwo = null, curveThree = null;

            // At the start, the order runs pnt4, pnt5, pnt6, pnt3, so the path's last end point is
            // its joint with the main curve. At the end, the order is reversed so the first start
            // point is that joint. Segments with a null end are skipped, so the list holds none to
            // three segments.
            if (side == CurvePartName.Start)
            {
                if (pnt4 != null && pnt5 != null)
                {
                    // Первая кривая
                    curveOne = LineUtils.NewLine(pnt4, pnt5, bound: true);
                }

                if (pnt5 != null && pnt6 != null)
                {
                    // Вторая кривая
                    curveTwo = LineUtils.NewLine(pnt5, pnt6, bound: true);
                }

                if (pnt6 != null && pnt3 != null)
                {
                    // Третья кривая
                    curveThree = LineUtils.NewLine(pnt6, pnt3, bound: true);
                }
            }
            else
            {

                if (pnt3 != null && pnt6 != null)
                {
                    // Первая кривая
                    curveOne = LineUtils.NewLine(pnt3, pnt6, bound: true);
                }

                if (pnt6 != null && pnt5 != null)
                {
                    // Вторая кривая
                    curveTwo = LineUtils.NewLine(pnt6, pnt5, bound: true);
                }

                if (pnt5 != null && pnt4 != null)
                {
                    // Третья кривая
                    curveThree = LineUtils.NewLine(pnt5, pnt4, bound: true);
                }
            }

            if (curveOne != null)
            {
                barCurves.Add(curveOne);
            }

            if (curveTwo != null)
            {
                barCurves.Add(curveTwo);
            }

            if (curveThree != null)
            {
                barCurves.Add(curveThree);
            }

            return barCurves;
        }

        /// <summary>
        /// Получение массива кривых с учётом пересечения с геометрией
        /// бетона.
        /// </summary>
        /// <param name="originalCurve">Исходная кривая.</param>
        /// <returns>Массив массивов кривых.</returns>
        private List<List<Curve>> GetCurvesCutBySolid(Curve originalCurve)
        {
            // Each solid piece becomes a separate single-curve bar.
            List<List<Curve>> barCurves = new List<List<Curve>>();

            // Only the sign of the start offset is tested. When it is negative, the whole curve is
            // kept as one bar.
            if (_startOffset >= 0)
            {
                try
                {
                    foreach (Curve shapeCurve in _originalSolid
                        .IntersectWithCurve(originalCurve, null))
                    {
                        Curve curve = shapeCurve;

                        // For example, a 3.0 piece with offsets of 0.05 each leaves 2.9, which is
                        // kept against a minimum of 1.0. A 1.05 piece would leave 0.95 and be
                        // skipped.
                        if (curve.Length - _startOffset - _endOffset
                            < _minBarLength)
                        {
                            continue;
                        }

                        // Ends that coincide with the input curve already carry the offsets
                        // applied in GetMainCurvesLayoutData. Only ends created by the cut are
                        // trimmed here.
                        if (originalCurve.GetEndPoint(0)
                            .IsTwoPointsEqual(shapeCurve.GetEndPoint(0)) == false)
                        {
                            curve = curve.LenthenCurve(-_startOffset, 0);
                        }

                        if (originalCurve.GetEndPoint(1)
                            .IsTwoPointsEqual(shapeCurve.GetEndPoint(1)) == false)
                        {
                            curve = curve.LenthenCurve(0, -_endOffset);
                        }

                        barCurves.Add(new List<Curve> { curve });
                    }
                }
                catch (Exception)
                {
                    // If the intersection throws, any pieces already added are kept, and the full
                    // uncut curve is appended as one more bar.
                    barCurves.Add(new List<Curve> { originalCurve });
                }
            }
            else
            {
                barCurves.Add(new List<Curve> { originalCurve });
            }

            return barCurves;
        }
    }
}
