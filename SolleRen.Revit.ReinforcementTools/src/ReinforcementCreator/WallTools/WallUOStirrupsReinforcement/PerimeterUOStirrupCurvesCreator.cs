/*
 * Builds the curve sets for U- and O-shaped perimeter stirrups in one wall layer, from settings
 * read once in the constructor and geometry from the WallDataCollector. Main-bar lines are cut by
 * solids made from the wall perimeter and opening profiles, then trimmed by the edge covers. A bar
 * at least as long as the A segment becomes U legs at both ends, and a shorter bar becomes a
 * closed O. U and O sets from the opening-aware cut are matched against those from the
 * perimeter-only cut, then filtered by minimum length and by a wall solid. Each public method
 * reruns this chain and then offsets, sorts or adds hooks; no field changes after construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SolleRen.Geometry;
using SolleRen.Geometry.Extensions;
using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Revit.ReinforcementTools.ReinforcementCreator.DataCollectors;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Common;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.UStirrup;
using SolleRen.Utilities;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Curve = Autodesk.Revit.DB.Curve;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementCreator.WallTools.WallUOStirrupsReinforcement
{
    /// <summary>
    /// Holds only values copied from the settings and the collector; every geometric result is
    /// rebuilt on each public call.
    /// </summary>
    public class PerimeterUOStirrupCurvesCreator
    {
        #region Private Fields
        private readonly Element _selectedElement;
       
        /// <summary>
        /// The distance options decide which edge cover starts the bar layout: FromSecondEdge
        /// selects the EdgeCover2 value, any other option the first edge cover.
        /// </summary>
        private readonly DistanceOption _verDistOption;
        private readonly DistanceOption _horDistOption;
        /// <summary>
        /// Face the stirrup mid line is measured from. External and Default use the external cover,
        /// Center uses half the layer width, and any other side uses the layer width minus the
        /// internal cover.
        /// </summary>
        private readonly LayerSideName _coverSideVer;
        private readonly LayerSideName _coverSideHor;
        /// <summary>
        /// Each edge cover has half the U bar diameter added, so it is measured to the bar axis
        /// rather than to the bar surface.
        /// </summary>
        private readonly double _verEdgeCover;
        private readonly double _verEdge2Cover;
        private readonly double _horEdgeCover;
        private readonly double _horEdge2Cover;
        private readonly double _verDistFromEdge;
        private readonly double _horDistFromEdge;
        /// <summary>
        /// Stirrup spacings. After the constructor they are never below the minimum distance
        /// between bars.
        /// </summary>
        private readonly double _verStep;
        private readonly double _horStep;
        private readonly double _minBarLength;
        private readonly double _minDistance;
        private readonly double _minCover;

        /// <summary>
        /// Passed to the O-shape hook helper, and only for the O stirrup sets.
        /// </summary>
        private readonly int _verHookPosition;
        private readonly int _horHookPosition;

        /// <summary>
        /// Leg length of a U along the main bar. A bar shorter than this is built as an O stirrup
        /// instead.
        /// </summary>
        private readonly double _verUASegmentLength;
        private readonly double _horUASegmentLength;

        /// <summary>
        /// External and internal covers, also measured to the U bar axis through the added half
        /// diameter.
        /// </summary>
        private readonly double _verUOExternalCover;
        private readonly double _verUOInternalCover;

        private readonly double _horUOExternalCover;
        private readonly double _horUOInternalCover;
        /// <summary>
        /// These flags choose between profile queries that leave out doors or windows and those
        /// that keep them. They also enable the final wall-solid filter.
        /// </summary>
        private readonly bool _excludePerimeterDoorCurves = true;
        private readonly bool _excludeOpeningDoorCurves = true;

        private readonly RebarBarType _mainVerRebarType;
        private readonly RebarBarType _mainHorRebarType;
        private readonly RebarBarType _verURebarBarType;
        private readonly RebarBarType _horURebarBarType;

        /// <summary>
        /// Source of the wall directions, the layer width and every perimeter and opening profile
        /// used below.
        /// </summary>
        private readonly WallDataCollector _elementData;

        private readonly XYZ _wallHorDirection;
        private readonly XYZ _wallVerDirection;
        private readonly XYZ _wallNormal;

        /// <summary>
        /// Layer width, read once. The U back length and the depth of every inflated solid derive
        /// from it.
        /// </summary>
        private readonly double _layerWidth;

        /// <summary>
        /// Bar model diameters. A fixed fallback value is used when a bar type is null.
        /// </summary>
        private readonly double _verMainBarDiam;
        private readonly double _horMainBarDiam;
        private readonly double _verUBarDiam;
        private readonly double _horUBarDiam;
        #endregion
        #region Constructors

        /// <summary>
        /// Copies settings into fields and adjusts covers and steps. The geometric work happens
        /// later, in the public methods.
        /// </summary>
        public PerimeterUOStirrupCurvesCreator(Element element, WallDataCollector elementData, PerimeterUStirrupSettings perimeterUSettings, RebarBarType mainVerRebarType, RebarBarType mainHorRebarType, RebarBarType verURebarBarType, RebarBarType horURebarBarType, CommonSettings commonSettings)
        {
            _selectedElement = element;
            _minBarLength = commonSettings.MinimalRebarLength;
            _minDistance = commonSettings.MinimalDistanceBetweenBars;
            _mainVerRebarType = mainVerRebarType;
            _mainHorRebarType = mainHorRebarType;
            _verURebarBarType = verURebarBarType;
            _horURebarBarType = horURebarBarType;
            // The null-conditional fallback keeps the cover and offset sums below valid when a bar
            // type is not supplied.
            _verMainBarDiam = _mainVerRebarType?.BarModelDiameter ?? 0.0393701;
            _horMainBarDiam = _mainHorRebarType?.BarModelDiameter ?? 0.0393701;
            _verUBarDiam = _verURebarBarType?.BarModelDiameter ?? 0.0393701;
            _horUBarDiam = _horURebarBarType?.BarModelDiameter ?? 0.0393701;
            _verDistOption = perimeterUSettings.VerticalPerimeterUStirrupSettings.UStirrupLength.DistOption;
            _horDistOption = perimeterUSettings.HorizontalPerimeterUStirrupSettings.UStirrupLength.DistOption;
            _verDistFromEdge = perimeterUSettings.VerticalPerimeterUStirrupSettings.UStirrupLength.DistanceFromEdge;
            _horDistFromEdge = perimeterUSettings.HorizontalPerimeterUStirrupSettings.UStirrupLength.DistanceFromEdge;
            _coverSideVer = perimeterUSettings.VerticalPerimeterUStirrupSettings.UStirrupCover.CoverSide;
            _coverSideHor = perimeterUSettings.HorizontalPerimeterUStirrupSettings.UStirrupCover.CoverSide;
            // Example: an EdgeCover of 0.1 with a U bar diameter of 0.04 gives 0.12.
            _verEdgeCover = perimeterUSettings.VerticalPerimeterUStirrupSettings.UStirrupCover.EdgeCover + _verUBarDiam / 2;
            _verEdge2Cover = perimeterUSettings.VerticalPerimeterUStirrupSettings.UStirrupCover.EdgeCover2 + _verUBarDiam / 2;
            _horEdgeCover = perimeterUSettings.HorizontalPerimeterUStirrupSettings.UStirrupCover.EdgeCover + _horUBarDiam / 2;
            _horEdge2Cover = perimeterUSettings.HorizontalPerimeterUStirrupSettings.UStirrupCover.EdgeCover2 + _horUBarDiam / 2;
            _verStep = perimeterUSettings.VerticalPerimeterUStirrupSettings.UStirrupLength.Step;
            // A step below the minimum distance becomes the larger of the minimum distance and the
            // U bar diameter. Example: step 0.05, minimum 0.1, diameter 0.04 gives 0.1; with a
            // minimum of 0.03 it gives 0.04.
            if (_verStep < _minDistance)
            { _verStep = _minDistance < _verUBarDiam ? _verUBarDiam : _minDistance; }
            _horStep = perimeterUSettings.HorizontalPerimeterUStirrupSettings.UStirrupLength.Step;
            if (_horStep < _minDistance)
            { _horStep = _minDistance < _horUBarDiam ? _horUBarDiam : _minDistance; }
            _verUASegmentLength = perimeterUSettings.VerticalPerimeterUStirrupSettings.UStirrupLength.ASegmentLength;
            _horUASegmentLength = perimeterUSettings.HorizontalPerimeterUStirrupSettings.UStirrupLength.ASegmentLength;
            _verUOExternalCover = perimeterUSettings.VerticalPerimeterUStirrupSettings.UStirrupCover.ExternalCover + _verUBarDiam / 2;
            _verUOInternalCover = perimeterUSettings.VerticalPerimeterUStirrupSettings.UStirrupCover.InternalCover + _verUBarDiam / 2;
            _horUOExternalCover = perimeterUSettings.HorizontalPerimeterUStirrupSettings.UStirrupCover.ExternalCover + _horUBarDiam / 2;
            _horUOInternalCover = perimeterUSettings.HorizontalPerimeterUStirrupSettings.UStirrupCover.InternalCover + _horUBarDiam / 2;
            _minCover = commonSettings.MinCover;
            _verHookPosition = perimeterUSettings.VerticalPerimeterUStirrupSettings.OStirrupHook.HookPosition;
            _horHookPosition = perimeterUSettings.HorizontalPerimeterUStirrupSettings.OStirrupHook.HookPosition;

            // The directions and the layer width are captured once. The collector itself is kept
            // for the profile queries.
            _elementData = elementData;
            _wallHorDirection = _elementData.HorizontalDirection;
            _wallVerDirection = _elementData.VerticalDirection;
            _wallNormal = _elementData.WallNormal;
            _layerWidth = _elementData.GetLayerWidth();
        }

        #endregion

        /// <summary>
        /// Returns four sets of main-bar lines, each trimmed to the wall. In each inner list, index
        /// 0 holds the bar curve. Item1 and Item2 are the vertical and horizontal lines cut by the
        /// solids that include openings. Item3 and Item4 are the same lines cut by the
        /// perimeter-only solids.
        /// </summary>
        private Tuple<List<List<Curve>>, List<List<Curve>>, List<List<Curve>>, List<List<Curve>>> GetMainBarMultipleCurves()
        {
            // The mid-line depth defaults to the external cover and is replaced below when the
            // cover side is Center or the internal side.
            double verMidLineCoverDist = _verUOExternalCover;
            double horMidLineCoverDist = _horUOExternalCover;
            if(_coverSideVer != LayerSideName.External && _coverSideVer != LayerSideName.Default)
            {
                if(_coverSideVer == LayerSideName.Center)
                {
                    verMidLineCoverDist = _layerWidth / 2;
                }
                else
                {
                    // Example: a layer width of 0.3 and an internal cover of 0.05 place the mid
                    // line at 0.25.
                    verMidLineCoverDist = _layerWidth - _verUOInternalCover;
                }
            }
            if (_coverSideHor != LayerSideName.External && _coverSideHor != LayerSideName.Default) 
            {
                if (_coverSideHor == LayerSideName.Center)
                {
                    horMidLineCoverDist = _layerWidth / 2;
                }
                else
                {
                    horMidLineCoverDist = _layerWidth - _horUOInternalCover;
                }
            }
            // The first offset along the wall comes from the second edge cover only when the
            // vertical option is FromSecondEdge.
            double verFirstAddFromEdge = _verDistOption == DistanceOption.FromSecondEdge ? _verEdge2Cover : _verEdgeCover;
            // Item1 holds the vertical lines and Item2 the horizontal lines. Both are laid out at
            // the vertical mid-line depth.
            var verMidLineGeometry = CommonTools.CurveShapeGenerator.GetWallMainBarMultipleOriginalCurves(_selectedElement, _elementData, verFirstAddFromEdge,  verMidLineCoverDist, _wallNormal, _verDistOption, _horDistOption, _verDistFromEdge, _horDistFromEdge, _verStep, _horStep, _minDistance, _verUBarDiam, _horUBarDiam);
            List<Curve> verMidLinesCurves = verMidLineGeometry.Item1;
            List<Curve> horMidLinesCurves = verMidLineGeometry.Item2;
            // The horizontal lines are regenerated at their own depth only when the cover side or
            // the depth differs. Otherwise the first call's horizontal lines are reused.
            if (_coverSideVer != _coverSideHor || !verMidLineCoverDist.IsDoublesEqual(horMidLineCoverDist))
            {
                double horFirstAddFromEdge = _horDistOption == DistanceOption.FromSecondEdge ? _horEdge2Cover : _horEdgeCover;
                horMidLinesCurves = CommonTools.CurveShapeGenerator.GetWallMainBarMultipleOriginalCurves(_selectedElement, _elementData, horFirstAddFromEdge, horMidLineCoverDist, _wallNormal, _verDistOption, _horDistOption, _verDistFromEdge, _horDistFromEdge, _verStep, _horStep, _minDistance, _verUBarDiam, _horUBarDiam).Item2;
            }
            // Every solid below is inflated from the profile plane by the layer width, going
            // against the wall normal.
            var verDir = _wallNormal.Negate();
            double startValue = 0;

            // The cut solids below are already inset by the first edge cover (_verEdgeCover for
            // the vertical bars, _horEdgeCover for the horizontal ones), so the bars are trimmed
            // only by what remains. Example: an edge cover of 0.12 and a second edge cover of 0.15
            // give 0 at the start and 0.03 at the end.
            double valToEnd = _verEdge2Cover - _verEdgeCover;

            // The horizontal set starts untrimmed at its first end. Only the difference between
            // its two edge covers is removed at the second end.
            double valToHorEnd = 0;

            double valToHorSecEnd = _horEdge2Cover - _horEdgeCover;
            // This pair of solids comes from the perimeter at mid depth, with no edge inset. It is
            // used only as the fallback when an inset solid cannot be built.
            var verMidOffsetCurves = _excludePerimeterDoorCurves ?   _elementData.GetPerimeterProfileOnPlaneWithoutDoorsOrWindows(verMidLineCoverDist, true, true).ToList() : _elementData.GetPerimeterProfileOnPlane(_verUOExternalCover, false).ToList();
            var verMidOffsetOpeningCurves = _excludeOpeningDoorCurves ? _elementData.GetOpeningsCurvesOnPlaneWithoutDoorsOrWindows(verMidLineCoverDist,true, true) : _elementData.GetOpeningsCurvesOnPlane(_verUOExternalCover);
            verMidOffsetCurves = CommonTools.CurveShapeGenerator.GetCurvesOffsetByDirection(verMidOffsetCurves, verMidLineCoverDist, _wallNormal);
            var verMidOffsetOpeningOffsetCurves = CommonTools.CurveShapeGenerator.GetCurvesOffsetByDirection(verMidOffsetOpeningCurves, verMidLineCoverDist, _wallNormal);
            // The opening loops get the outer profile appended to form the opening-aware solid.
            // The Close solid is built from the outer profile alone.
            verMidOffsetOpeningOffsetCurves.Add(verMidOffsetCurves);
            var verMidOffsetSolid = SolidUtilities.GetInflatedSolid(verMidOffsetOpeningOffsetCurves, verDir, _layerWidth, true);
            var verMidCloseOffsetSolid = SolidUtilities.GetInflatedSolid(verMidOffsetCurves, verDir, _layerWidth);

            // Perimeter and openings inset by the vertical edge cover. The vertical bars are cut
            // by this solid.
            var verMidHorOffsetCurves = _excludePerimeterDoorCurves ? _elementData.GetOffsetInsideWallPerimeterOnPlaneWithoutDoorsOrWindows(_verEdgeCover, verMidLineCoverDist, true, true).ToList() : _elementData.GetOffsetInsideWallPerimeterOnPlane(_verEdgeCover, verMidLineCoverDist, false).ToList();
            var verMidHorOffsetOpeningCurves = _excludeOpeningDoorCurves ? _elementData.GetOffsetOpeningsCurvesOnPlaneWithoutDoors(_verEdgeCover, verMidLineCoverDist) : _elementData.GetOffsetOpeningsCurvesOnPlane(_verEdgeCover, verMidLineCoverDist);
            verMidHorOffsetCurves = CommonTools.CurveShapeGenerator.GetCurvesOffsetByDirection(verMidHorOffsetCurves, verMidLineCoverDist, _wallNormal);
            var verMidHorOffsetOpeningOffsetCurves = CommonTools.CurveShapeGenerator.GetCurvesOffsetByDirection(verMidHorOffsetOpeningCurves, verMidLineCoverDist, _wallNormal);
            verMidHorOffsetOpeningOffsetCurves.Add(verMidHorOffsetCurves);
            var verMidHorOffsetSolid = SolidUtilities.GetInflatedSolid(verMidHorOffsetOpeningOffsetCurves, verDir, _layerWidth,true);
            var verMidHorCloseOffsetSolid = SolidUtilities.GetInflatedSolid(verMidHorOffsetCurves, verDir, _layerWidth);


            // Perimeter and openings inset by the horizontal edge cover, at the horizontal
            // mid-line depth. The horizontal bars are cut by this solid.
            var verMidHorSecOffsetCurves = _excludePerimeterDoorCurves ? _elementData.GetOffsetInsideWallPerimeterOnPlaneWithoutDoorsOrWindows(_horEdgeCover, horMidLineCoverDist,true, true).ToList() : _elementData.GetOffsetInsideWallPerimeterOnPlane(_horEdgeCover, horMidLineCoverDist, false).ToList();
            var verMidHorSecOffsetOpeningCurves = _excludeOpeningDoorCurves? _elementData.GetOffsetOpeningsCurvesOnPlaneWithoutDoors(_horEdgeCover, horMidLineCoverDist) : _elementData.GetOffsetOpeningsCurvesOnPlane(_horEdgeCover, horMidLineCoverDist);
            verMidHorSecOffsetCurves = CommonTools.CurveShapeGenerator.GetCurvesOffsetByDirection(verMidHorSecOffsetCurves, horMidLineCoverDist, _wallNormal);
            var verMidHorSecOffsetOpeningOffsetCurves = CommonTools.CurveShapeGenerator.GetCurvesOffsetByDirection(verMidHorSecOffsetOpeningCurves, horMidLineCoverDist, _wallNormal);
            verMidHorSecOffsetOpeningOffsetCurves.Add(verMidHorSecOffsetCurves);
            var verMidHorSecOffsetSolid = SolidUtilities.GetInflatedSolid(verMidHorSecOffsetOpeningOffsetCurves, verDir, _layerWidth,true);
            var verMidHorSecCloseOffsetSolid = SolidUtilities.GetInflatedSolid(verMidHorSecOffsetCurves, verDir, _layerWidth);

            // If an inset solid fails, the un-inset solid is used instead, and the full edge
            // covers are trimmed from the bar ends so the bars still end at the cover.
            if (verMidHorOffsetSolid == null || verMidHorCloseOffsetSolid == null)
            {
                verMidHorOffsetSolid = verMidOffsetSolid;
                verMidHorCloseOffsetSolid = verMidCloseOffsetSolid;
                startValue = _verEdgeCover;
                valToEnd = _verEdge2Cover;
            }
            if (verMidHorSecOffsetSolid == null || verMidHorSecCloseOffsetSolid == null)
            {
                verMidHorSecOffsetSolid = verMidOffsetSolid;
                verMidHorSecCloseOffsetSolid = verMidCloseOffsetSolid;
                valToHorEnd = _horEdgeCover;
                valToHorSecEnd = _horEdge2Cover;
            }
            
            // With a negative edge cover, the full cover values are passed to the trim step
            // instead of the difference.
            if (_verEdgeCover < 0)
            {
                startValue = _verEdgeCover;
                valToEnd = _verEdge2Cover;
            }
            if (_horEdgeCover < 0)
            {
                valToHorEnd = _horEdgeCover;
                valToHorSecEnd = _horEdge2Cover;
            }

            // Cutting by the opening-aware solid splits bars at openings. GetExtendedCurves then
            // trims or drops each piece.
            var verOffsetCurves = CommonTools.CurveShapeGenerator.GetCutCurvesBySolid(verMidLinesCurves, verMidHorOffsetSolid);

            var verHorNegOffsetCurves = CommonTools.CurveShapeGenerator.GetCutCurvesBySolid(horMidLinesCurves, verMidHorSecOffsetSolid);

            GetExtendedCurves(verOffsetCurves, startValue, valToEnd);

            GetExtendedCurves(verHorNegOffsetCurves, valToHorEnd, valToHorSecEnd);

            // The same lines cut by the perimeter-only solids. These pieces are later matched
            // against the opening-aware ones.
            var verCloseOffsetCurves = CommonTools.CurveShapeGenerator.GetCutCurvesBySolid(verMidLinesCurves, verMidHorCloseOffsetSolid);

            var verHorNegCloseOffsetCurves = CommonTools.CurveShapeGenerator.GetCutCurvesBySolid(horMidLinesCurves, verMidHorSecCloseOffsetSolid);
            GetExtendedCurves(verCloseOffsetCurves, startValue, valToEnd);
            GetExtendedCurves(verHorNegCloseOffsetCurves, valToHorEnd, valToHorSecEnd);

            // The order returned is: vertical with openings, horizontal with openings, vertical
            // perimeter-only, horizontal perimeter-only.
            return Tuple.Create(verOffsetCurves, verHorNegOffsetCurves, verCloseOffsetCurves, verHorNegCloseOffsetCurves);
        }
        /// <summary>
        /// Turns the main-bar sets into U and O stirrups. It keeps U stirrups from the
        /// opening-aware cut that match the perimeter-only cut, and collects O stirrups by the
        /// rules below. It returns vertical U, horizontal U, vertical O-group and horizontal
        /// O-group, in that order.
        /// </summary>
        private Tuple<List<List<Curve>>, List<List<Curve>>, List<List<Curve>>, List<List<Curve>>> GetPerimeterMiltipleUOStirrupCurves()
        {
            // Items 3 and 4 of the main-bar result are the perimeter-only sets, here given the Neg
            // names.
            var mainBarCurves = GetMainBarMultipleCurves();
            List<List<Curve>> verCurves = mainBarCurves.Item1;
            List<List<Curve>> verNegCurves = mainBarCurves.Item3;
            List<List<Curve>> horCurves = mainBarCurves.Item2;
            List<List<Curve>> horNegCurves = mainBarCurves.Item4;
            // The U back length spans the layer between the two covers. Example: 0.3 - 0.05 - 0.05
            // gives 0.2.
            var verUCurvesLength = _layerWidth - _verUOExternalCover - _verUOInternalCover;
            var horUCurvesLength = _layerWidth - _horUOExternalCover - _horUOInternalCover;
            // All four sets are shifted by half the layer width along the wall normal before the
            // stirrup legs are built from them.
            verCurves = CommonTools.CurveShapeGenerator.GetCurvesOffsetByDirection(verCurves, _layerWidth/2,_wallNormal);
            verNegCurves = CommonTools.CurveShapeGenerator.GetCurvesOffsetByDirection(verNegCurves, _layerWidth/2,_wallNormal);
            horCurves = CommonTools.CurveShapeGenerator.GetCurvesOffsetByDirection(horCurves, _layerWidth/2,_wallNormal);
            horNegCurves = CommonTools.CurveShapeGenerator.GetCurvesOffsetByDirection(horNegCurves, _layerWidth/2,_wallNormal);

            // The vertical sets use the vertical direction for the legs, and the horizontal sets
            // use the horizontal direction. GetUOCurves returns U curves as Item1 and O curves as
            // Item2.
            var verUCurves = GetUOCurves(verCurves, verUCurvesLength, _verUASegmentLength, _verUBarDiam,_mainVerRebarType, _wallVerDirection, _wallHorDirection);
            var horUCurves = GetUOCurves(horCurves, horUCurvesLength, _horUASegmentLength, _horUBarDiam, _mainHorRebarType, _wallHorDirection, _wallVerDirection);

            var verUPositiveCurves = verUCurves.Item1;
            var horUPositiveCurves = horUCurves.Item1;
            var verUNegativeCurves = verUCurves.Item2;
            var horUNegativeCurves = horUCurves.Item2;

            var verNegUCurves = GetUOCurves(verNegCurves, verUCurvesLength, _verUASegmentLength,_verUBarDiam, _mainVerRebarType, _wallVerDirection, _wallHorDirection);
            var horNegUCurves = GetUOCurves(horNegCurves, horUCurvesLength, _horUASegmentLength, _horUBarDiam, _mainHorRebarType, _wallHorDirection, _wallVerDirection);

            var verNegUPositiveCurves = verNegUCurves.Item1;
            var horNegUPositiveCurves = horNegUCurves.Item1;
            var verNegUNegativeCurves = verNegUCurves.Item2;
            var horNegUNegativeCurves = horNegUCurves.Item2;

            // Item1 of each filter holds the entries of the first list that match some entry of
            // the second. These are the U and O stirrups from the opening-aware cut that also
            // appear in the perimeter-only cut.
            var verResultPositiveEqualityTriplet = FilterUOCurvesByEqualValues(verUPositiveCurves, verNegUPositiveCurves);
            var horResultPositiveEqualityTriplet = FilterUOCurvesByEqualValues(horUPositiveCurves, horNegUPositiveCurves);

            var verResultNegativeEqualityTriplet = FilterUOCurvesByEqualValues(verUNegativeCurves, verNegUNegativeCurves);
            var horResultNegativeEqualityTriplet = FilterUOCurvesByEqualValues(horUNegativeCurves, horNegUNegativeCurves);

            var verEqualPositive = verResultPositiveEqualityTriplet.Item1;
            var horEqualPositive = horResultPositiveEqualityTriplet.Item1;

            var verEqualNegative = verResultNegativeEqualityTriplet.Item1;
            var horEqualNegative = horResultNegativeEqualityTriplet.Item1;


            // O stirrups from the opening-aware cut that did not match the perimeter-only O set.
            // If that matched set is empty, the filter returns the first list whole.
            var verNotEqNegativeUCurves= FilterUOCurvesByEqualValues(verUNegativeCurves, verEqualNegative).Item2;
            var horNotEqNegativeUCurves= FilterUOCurvesByEqualValues(horUNegativeCurves, horEqualNegative).Item2;

            // Of those unmatched O stirrups, only the ones that match a perimeter-only U stirrup
            // are kept.
            var verNotEqPositiveNegativeUCurves = FilterUOCurvesByEqualValues(verNotEqNegativeUCurves, verNegUCurves.Item1).Item1;
            var horNotEqPositiveNegativeUCurves = FilterUOCurvesByEqualValues(horNotEqNegativeUCurves, horNegUCurves.Item1).Item1;

            // This is the same list object as verEqualNegative, so AddRange extends it in place.
            // The result is the matched O stirrups followed by the O stirrups that match a U.
            var verNotEqUCurves= verEqualNegative;
            verNotEqUCurves.AddRange(verNotEqPositiveNegativeUCurves);

            var horNotEqUCurves = horEqualNegative;
            horNotEqUCurves.AddRange(horNotEqPositiveNegativeUCurves);


            // The minimum bar length is applied to each of the four result lists.
            CommonTools.CurveShapeGenerator.FilterCurvesByMinLength(verNotEqUCurves, _minBarLength);
            CommonTools.CurveShapeGenerator.FilterCurvesByMinLength(horNotEqUCurves, _minBarLength);

            CommonTools.CurveShapeGenerator.FilterCurvesByMinLength(verEqualPositive, _minBarLength);
            CommonTools.CurveShapeGenerator.FilterCurvesByMinLength(horEqualPositive, _minBarLength);
            // Stirrups are kept only if every curve of the stirrup lies fully inside the wall
            // solid built in FilterUCurvesByWallSolid.
            if (_excludePerimeterDoorCurves || _excludeOpeningDoorCurves)
            {
                verNotEqUCurves = FilterUCurvesByWallSolid(verNotEqUCurves);
                horNotEqUCurves = FilterUCurvesByWallSolid(horNotEqUCurves);
                verEqualPositive = FilterUCurvesByWallSolid(verEqualPositive);
                horEqualPositive = FilterUCurvesByWallSolid(horEqualPositive);
            }

            return Tuple.Create(verEqualPositive, horEqualPositive, verNotEqUCurves, horNotEqUCurves);
        }

        /// <summary>
        /// Groups each stirrup set by coordinate, then by length, then by distance, using the step.
        /// The first GetCurvesGroupByCoord flag is false for Items 1 and 3 and true for Items 2 and
        /// 4. Items 1 and 3 use the vertical step, and Items 2 and 4 the horizontal step.
        /// </summary>
        private  (List<List<List<Curve>>>, List<List<List<Curve>>>, List<List<List<Curve>>>, List<List<List<Curve>>>) GetPerimeterUOStirrupCurvesGrouped()
        {
            var stirrupCurvesGrouped = GetPerimeterMiltipleUOStirrupCurves();

            var verEqualOffsetInWallCurvesGrouped = CommonTools.CurveShapeGenerator.GetCurvesGroupByDistance(
                CommonTools.CurveShapeGenerator.GetCurvesGroupByLength(
                    CommonTools.CurveShapeGenerator.GetCurvesGroupByCoord(
                        stirrupCurvesGrouped.Item1, false, false)), _verStep);

            var verNotEqualOffsetInWallCurvesGrouped = CommonTools.CurveShapeGenerator.GetCurvesGroupByDistance(
                CommonTools.CurveShapeGenerator.GetCurvesGroupByLength(
                    CommonTools.CurveShapeGenerator.GetCurvesGroupByCoord(
                        stirrupCurvesGrouped.Item2, true, false)), _horStep);
            var horEqualOffsetInWallCurvesGrouped = CommonTools.CurveShapeGenerator.GetCurvesGroupByDistance(
                CommonTools.CurveShapeGenerator.GetCurvesGroupByLength(
                    CommonTools.CurveShapeGenerator.GetCurvesGroupByCoord(
                        stirrupCurvesGrouped.Item3, false, false)), _verStep);
            var horNotEqualOffsetInWallCurvesGrouped = CommonTools.CurveShapeGenerator.GetCurvesGroupByDistance(
                CommonTools.CurveShapeGenerator.GetCurvesGroupByLength(
                    CommonTools.CurveShapeGenerator.GetCurvesGroupByCoord(
                        stirrupCurvesGrouped.Item4, true, false)), _horStep);
            return (verEqualOffsetInWallCurvesGrouped, verNotEqualOffsetInWallCurvesGrouped, horEqualOffsetInWallCurvesGrouped, horNotEqualOffsetInWallCurvesGrouped);
        }

        /// <summary>
        /// Returns the four ungrouped sets, moved back against the wall normal by the external
        /// cover. Items 1 and 3 use the vertical cover, and Items 2 and 4 the horizontal cover.
        /// </summary>
        public Tuple<List<List<Curve>>, List<List<Curve>>, List<List<Curve>>, List<List<Curve>>> GetPerimeterMiltipleUOStirrupCurvesOffset()
        {
            var stirrupCurves = GetPerimeterMiltipleUOStirrupCurves();
            var verEqualOffsetInWallCurves = CommonTools.CurveShapeGenerator.GetOpeningsUOCurvesOffsetByDirection(stirrupCurves.Item1, _verUOExternalCover, _wallNormal.Negate());

            var verNotEqualOffsetInWallCurves = CommonTools.CurveShapeGenerator.GetOpeningsUOCurvesOffsetByDirection(stirrupCurves.Item2, _horUOExternalCover, _wallNormal.Negate());

            var horEqualOffsetInWallCurves = CommonTools.CurveShapeGenerator.GetOpeningsUOCurvesOffsetByDirection(stirrupCurves.Item3, _verUOExternalCover, _wallNormal.Negate());

            var horNotEqualOffsetInWallCurves = CommonTools.CurveShapeGenerator.GetOpeningsUOCurvesOffsetByDirection(stirrupCurves.Item4, _horUOExternalCover, _wallNormal.Negate());

            // Hook positions are applied only to Items 3 and 4, the O-group sets. Item 3 uses the
            // vertical diameter and hook position, and Item 4 the horizontal ones.
            horEqualOffsetInWallCurves=CommonTools.CurveShapeGenerator.GetOShapeBarHookPositions(horEqualOffsetInWallCurves,_verUBarDiam, _verHookPosition);
            horNotEqualOffsetInWallCurves= CommonTools.CurveShapeGenerator.GetOShapeBarHookPositions(horNotEqualOffsetInWallCurves, _horUBarDiam, _horHookPosition) ;
            return Tuple.Create(verEqualOffsetInWallCurves, verNotEqualOffsetInWallCurves, horEqualOffsetInWallCurves, horNotEqualOffsetInWallCurves);
        }

        /// <summary>
        /// Grouped version of the public result. It applies the same offsets and hook rules, and
        /// also sorts each group.
        /// </summary>
        public Tuple<List<List<List<Curve>>>, List<List<List<Curve>>>, List<List<List<Curve>>>, List<List<List<Curve>>>> GetPerimeterUOStirrupCurvesGroupedOffset()
        {
            var stirrupCurvesGrouped = GetPerimeterUOStirrupCurvesGrouped();
            var verEqualOffsetInWallCurves = CommonTools.CurveShapeGenerator.GetCurvesOffsetByDirection(stirrupCurvesGrouped.Item1, _verUOExternalCover, _wallNormal.Negate());
            var verNotEqualOffsetInWallCurves = CommonTools.CurveShapeGenerator.GetCurvesOffsetByDirection(stirrupCurvesGrouped.Item2, _horUOExternalCover, _wallNormal.Negate());

            var horEqualOffsetInWallCurves = CommonTools.CurveShapeGenerator.GetCurvesOffsetByDirection(stirrupCurvesGrouped.Item3, _verUOExternalCover, _wallNormal.Negate());
            var horNotEqualOffsetInWallCurves = CommonTools.CurveShapeGenerator.GetCurvesOffsetByDirection(stirrupCurvesGrouped.Item4, _horUOExternalCover, _wallNormal.Negate());

            // Items 1 and 3 are sorted using the wall's horizontal direction, and Items 2 and 4
            // using the wall's vertical direction, each together with the wall normal.
            CommonTools.CurveShapeGenerator.SortUOCurvesGroupByNormal(verEqualOffsetInWallCurves, _wallHorDirection, _wallNormal);
            CommonTools.CurveShapeGenerator.SortUOCurvesGroupByNormal(verNotEqualOffsetInWallCurves, _wallVerDirection, _wallNormal);

            CommonTools.CurveShapeGenerator.SortUOCurvesGroupByNormal(horEqualOffsetInWallCurves, _wallHorDirection, _wallNormal);
            CommonTools.CurveShapeGenerator.SortUOCurvesGroupByNormal(horNotEqualOffsetInWallCurves, _wallVerDirection, _wallNormal);

            horEqualOffsetInWallCurves = CommonTools.CurveShapeGenerator.GetOShapeBarHookPositions(horEqualOffsetInWallCurves, _verUBarDiam, _verHookPosition);
            horNotEqualOffsetInWallCurves = CommonTools.CurveShapeGenerator.GetOShapeBarHookPositions(horNotEqualOffsetInWallCurves, _horUBarDiam, _horHookPosition);
            return Tuple.Create(verEqualOffsetInWallCurves, verNotEqualOffsetInWallCurves, horEqualOffsetInWallCurves, horNotEqualOffsetInWallCurves);
        }

        /// <summary>
        /// For each main bar, only the curve at index 0 is used. A bar at least as long as the A
        /// segment yields the pieces of two U stirrups, one at each end, placed in Item1. A shorter
        /// bar yields one closed O stirrup, placed in Item2. wallDirection is taken as the
        /// direction from the bar's end 0 to its end 1.
        /// </summary>
        private Tuple<List<List<Curve>>, List<List<Curve>>> GetUOCurves(List<List<Curve>> mainBarCurves, double midUCurveLength, double uASegmentLength, double uBarDiameter,RebarBarType mainRebarType, XYZ wallDirection, XYZ perpendicularDirection)
        {
            List<List<Curve>> resultOUCurves = new List<List<Curve>>();
            List<List<Curve>> resultUCurves = new List<List<Curve>>();
            
            for (int i = 0; i < mainBarCurves.Count; i++)
            {
                // Example: a 2.0 bar with an A segment of 0.4 and a back length of 0.2 gives two
                // Us. Each has 0.4 legs lying on the bar at its ends and 0.2 backs across the
                // layer.
                if (mainBarCurves[i][0].Length >= uASegmentLength)
                {
                    List<Curve> startFixedPartCurves = new List<Curve>();
                    // Each leg starts A inside the bar and runs out to the bar end. The back curve
                    // therefore starts at the leg's end point, which is the bar end.
                    var uStartBackCurve = Line.CreateBound(mainBarCurves[i][0].GetEndPoint(0).OffsetPoint(uASegmentLength, wallDirection), mainBarCurves[i][0].GetEndPoint(0));
                    var uStartFrontCurve = Line.CreateBound(mainBarCurves[i][0].GetEndPoint(1).OffsetPoint(uASegmentLength, wallDirection.Negate()), mainBarCurves[i][0].GetEndPoint(1));
                    startFixedPartCurves.Add(uStartBackCurve);
                    startFixedPartCurves.Add(uStartFrontCurve);
                    List<Curve> midUCurves = new List<Curve>();
                    // The backs run from each bar end against the wall normal for the U back
                    // length.
                    var uMidBackCurve = CurveUtils.GetCurveFromPointByDirection(uStartBackCurve.GetEndPoint(1), midUCurveLength, _wallNormal.Negate());
                    var uMidFrontCurve = CurveUtils.GetCurveFromPointByDirection(uStartFrontCurve.GetEndPoint(1), midUCurveLength, _wallNormal.Negate());
                    midUCurves.Add(uMidBackCurve);
                    midUCurves.Add(uMidFrontCurve);
                    // The far legs are the near legs moved across the layer and reversed.
                    // ListCombinator joins the near leg, back and far leg of each U.
                    var endFixedPartCurves = CommonTools.CurveShapeGenerator.OffsetReversedCurvesByDirection(startFixedPartCurves, _wallNormal.Negate(), midUCurveLength);
                    resultUCurves.AddRange(CommonTools.ListCombinator.GetPerimeterOriginalUCurves(startFixedPartCurves, midUCurves, endFixedPartCurves));
                }
                else
                {
                    // The whole bar becomes the first leg of an O. Both the leg and its closing
                    // partner are lengthened by half the U diameter, so the ends overlap at the
                    // corner.
                    List<Curve> uOriginalCurve = new List<Curve>();
                    List<Curve> uOriginalExtendedCurve = new List<Curve>();
                    // The line runs from the bar's far end back to its end 0, so the back starts
                    // at end 0.
                    var uStartCurve = Line.CreateBound(mainBarCurves[i][0].GetEndPoint(0).OffsetPoint(mainBarCurves[i][0].Length, wallDirection), mainBarCurves[i][0].GetEndPoint(0));
                    var lengthenUStartCurve = uStartCurve.LenthenCurve(uBarDiameter/2, 0);
                     
                    uOriginalCurve.Add(uStartCurve);
                    uOriginalExtendedCurve.Add(lengthenUStartCurve);
                    List<Curve> uOriginalMidCurve = new List<Curve>();
                    var uMidCurve = CurveUtils.GetCurveFromPointByDirection(uStartCurve.GetEndPoint(1), midUCurveLength, _wallNormal.Negate());
                    uOriginalMidCurve.Add(uMidCurve);

                    // The offset, reversed leg on the far side of the layer.
                    List<Curve> uendCurves = CommonTools.CurveShapeGenerator.OffsetReversedCurvesByDirection(uOriginalCurve, _wallNormal.Negate(), midUCurveLength);
                    List<Curve> uendExtendedCurves = new List<Curve>();
                    for (var j = 0; j < uendCurves.Count; j++)
                    {
                        // The closing leg runs from the end of the far leg back to the start of
                        // the first leg, and is lengthened at its end by half the diameter.
                        var curve = Line.CreateBound(uendCurves[j].GetEndPoint(1), uOriginalCurve[j].GetEndPoint(0)).LenthenCurve( 0, uBarDiameter /2);
                        uendExtendedCurves.Add(curve);
                    }
                    resultOUCurves.AddRange(CommonTools.ListCombinator.GetPerimeterOriginalOCurves(uOriginalExtendedCurve, uOriginalMidCurve, uendCurves, uendExtendedCurves));
                }
            }

            // Item1 holds the U stirrups and Item2 the O stirrups. Either list may be empty.
            return Tuple.Create(resultUCurves, resultOUCurves);
        }

        /// <summary>
        /// Splits firstList into entries that match some entry of secondList and entries that match
        /// none, using the index-1 curve, index-3 curve endpoints, and an index-3 curve shifted by
        /// one main-bar diameter plus one U bar diameter. Matching stops at the first hit for each
        /// entry.
        /// </summary>
        private Tuple<List<List<Curve>>, List<List<Curve>>> FilterUOCurvesByEqualValues(List<List<Curve>> firstList, List<List<Curve>> secondList)
        {
            List<List<Curve>> resultEqualList = new List<List<Curve>>();
            List<List<Curve>> resultNotEqualList = new List<List<Curve>>();
           
            for (var i = 0; i < firstList.Count; i++)
            {
                // j counts the second-list entries compared so far without a match.
                int j = 0;
                for (var k = 0; k < secondList.Count; k++)
                {
                    // Entries with one curve or fewer are not compared.
                    if (firstList[i].Count > 1 && secondList[k].Count > 1)
                    {
                        // The index-1 curves match when they coincide in either direction, within
                        // a tolerance of 0.0001.
                        if (firstList[i][1].AreEqualInAnyDirection(secondList[k][1], 0.0001))
                        {
                            resultEqualList.Add(firstList[i]);
                            break;
                        }

                        // The two stirrups also match when one stirrup's index-3 curve starts
                        // where the other's index-1 curve ends.
                        if (firstList[i].Count > 3 && firstList[i][3].GetEndPoint(0).IsTwoPointsEqual(secondList[k][1].GetEndPoint(1)))
                        { 
                            resultEqualList.Add(firstList[i]);
                            break;
                        }

                        if (secondList[k].Count > 3 && firstList[i][1].GetEndPoint(1).IsTwoPointsEqual(secondList[k][3].GetEndPoint(0)))
                        { 
                            resultEqualList.Add(firstList[i]);
                            break;
                        }

                        // The index-3 curve is shifted across one bar pair before the endpoint
                        // test. Example: a horizontal main bar diameter of 0.05 and a U diameter
                        // of 0.03 give a shift of 0.08, against the vertical direction.
                        if (firstList[i].Count > 3)
                        {
                            Curve translatedCurve;
                            if (CurveUtils.IsHorizontal(firstList[i][0]))
                            {
                                translatedCurve = CommonTools.CurveShapeGenerator.OffsetCurveByDirection(firstList[i][3], _wallVerDirection.Negate(), _horMainBarDiam+ _horUBarDiam);
                            }
                            else
                            {
                                translatedCurve = CommonTools.CurveShapeGenerator.OffsetCurveByDirection(firstList[i][3], _wallHorDirection.Negate(), _verMainBarDiam+ _verUBarDiam);
                            }

                            if (translatedCurve.GetEndPoint(0).IsTwoPointsEqual(secondList[k][1].GetEndPoint(1)))
                            {
                                resultEqualList.Add(firstList[i]);
                                break;
                            }
                        }
                        else if (secondList[k].Count > 3)
                        {
                            Curve translatedCurve;
                            if (CurveUtils.IsHorizontal(secondList[k][0]))
                            {
                                translatedCurve = CommonTools.CurveShapeGenerator.OffsetCurveByDirection(secondList[k][3], _wallVerDirection.Negate(), _horMainBarDiam+ _horUBarDiam);
                            }
                            else
                            {
                                translatedCurve = CommonTools.CurveShapeGenerator.OffsetCurveByDirection(secondList[k][3], _wallHorDirection.Negate(), _verMainBarDiam+ _verUBarDiam);
                            }

                            if (firstList[i][1].GetEndPoint(1).IsTwoPointsEqual(translatedCurve.GetEndPoint(0)))
                            {
                                resultEqualList.Add(firstList[i]);
                                break;
                            }
                        }

                        // Reaching the last second-list entry with j equal to k means every entry
                        // was compared and none matched.
                        if (k == secondList.Count - 1&&j==k)
                        {
                            resultNotEqualList.Add(firstList[i]);
                        }
                        j++;
                    }
                }
            }

            // When either list is empty, the loop adds nothing to the not-equal list. It then
            // returns the other list itself, not a copy.
            if (firstList.Count == 0)
            {
                resultNotEqualList = secondList;
            }
            else if (secondList.Count == 0)
            {
                resultNotEqualList = firstList;
            }
            return Tuple.Create(resultEqualList, resultNotEqualList);
        }
        /// <summary>
        /// Trims each bar curve at index 0 by the given end offsets, in place. Any bar whose length
        /// does not exceed the offsets is removed.
        /// </summary>
        private void GetExtendedCurves(List<List<Curve>> curves, double startOffset, double endOffset)
        {
            // The loop runs backward so RemoveAt does not shift entries that are still to be
            // visited.
            for (int i = curves.Count - 1; i >= 0; i--)
            {
                // Example: a bar of 0.05 with offsets 0 and 0.03 is kept and trimmed to 0.02. A
                // bar of 0.03 with the same offsets is removed.
                if (curves[i][0].Length <= startOffset + endOffset ||
                    curves[i][0].Length <= startOffset ||
                    curves[i][0].Length <= endOffset)
                {
                    curves.RemoveAt(i);
                }
                else
                {
                    // The offsets are negated, so positive values shorten the bar at each end and
                    // negative values lengthen it.
                    curves[i][0] = curves[i][0].LenthenCurve(-startOffset, -endOffset);
                }
            }
        }

        /// <summary>
        /// Keeps only stirrups whose every curve lies wholly inside a solid made from the perimeter
        /// and openings inset by the minimum cover. Stirrups are returned in their original order.
        /// </summary>
        private List<List<Curve>> FilterUCurvesByWallSolid( List<List<Curve>> originCurves)
        {
            // The profile is taken at the external-cover depth and then moved twice that distance
            // along the normal before being inflated through the layer width.
            var outsideWallPerimeterCurves = _elementData.GetOffsetInsideWallPerimeterOnPlane(_minCover, _verUOExternalCover, false).ToList();
            var offsetOpeningCurves = _elementData.GetOffsetOpeningsCurvesOnPlane(_minCover, _verUOExternalCover);
            outsideWallPerimeterCurves = CommonTools.CurveShapeGenerator.GetCurvesOffsetByDirection(outsideWallPerimeterCurves, 2*_verUOExternalCover, _wallNormal);
            var offsetOpeningOffsetCurves=CommonTools.CurveShapeGenerator.GetCurvesOffsetByDirection(offsetOpeningCurves,2* _verUOExternalCover,_wallNormal);
            offsetOpeningOffsetCurves.Add(outsideWallPerimeterCurves);
            Solid outSideSolid = SolidUtilities.GetInflatedSolid(offsetOpeningOffsetCurves, _wallNormal.Negate(), _layerWidth,true);
            // If the inset solid cannot be built, the un-inset perimeter and openings are used
            // instead, moved by the external cover alone.
            if (outSideSolid == null)
            {
                var perimeterCurves = _elementData.GetPerimeterProfileOnPlane(_verUOExternalCover, false).ToList();
                var openingsCurves = _elementData.GetOpeningsCurvesOnPlane(_verUOExternalCover);
                perimeterCurves = CommonTools.CurveShapeGenerator.GetCurvesOffsetByDirection(perimeterCurves, _verUOExternalCover, _wallNormal);
                var openingOffsetCurves = CommonTools.CurveShapeGenerator.GetCurvesOffsetByDirection(openingsCurves, _verUOExternalCover, _wallNormal);
                openingOffsetCurves.Add(perimeterCurves);
                outSideSolid = SolidUtilities.GetInflatedSolid(openingOffsetCurves, _wallNormal.Negate(), _layerWidth, true);
            }
            var result=new List<List<Curve>>();
            foreach (var curveList in originCurves)
            {
                List<Curve> curves=new List<Curve>();
                foreach (var curve in curveList)
                {
                    try
                    {
                        // Only the first connected piece of the intersection is tested.
                        var cutCurve = CommonTools.CurveShapeGenerator.GetConnectedCutCurveOnly(outSideSolid
                            .IntersectWithCurve(curve, null)).ToList();
                        if (cutCurve.Count != 0)
                        {
                            var innerCurve = cutCurve[0];
                            // A curve counts as inside only when its inner piece has the full
                            // curve length, rounded to five decimals. Any cut-off curve fails the
                            // test.
                            if (Math.Round(innerCurve.Length, 5) == Math.Round(curve.Length, 5))
                            {
                                curves.Add(innerCurve);
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // An intersection failure ends the curve loop early. The stirrup then has
                        // fewer kept curves than it started with, and it is dropped.
                        break;
                        
                    }
                }
                // A stirrup is kept only when every one of its curves passed the test.
                if (curveList.Count == curves.Count)
                {
                    result.Add(curves);
                }
               
            }
            return result;
        }
    }
}
