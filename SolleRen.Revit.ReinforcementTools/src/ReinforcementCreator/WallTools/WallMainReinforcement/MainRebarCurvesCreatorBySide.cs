using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using SolleRen.Geometry;
using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Revit.ReinforcementTools.ReinforcementCreator.CommonTools;
using SolleRen.Revit.ReinforcementTools.ReinforcementCreator.DataCollectors;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Common;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Connections;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Main;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementCreator.WallTools.WallMainReinforcement
{
    /// <summary>
    /// Main bar mesh of one face of a wall layer. The mesh is laid out over the layer, moved to the bar planes
    /// (the major bars nearest the face, at the cover plus half a bar), trimmed to the wall outline and its openings
    /// less the end offsets, and bars shorter than the minimal length are dropped. Horizontal bars that reach a wall
    /// joint of a Bar1 row are carried to it; a Bar2 row also bends them into the connected wall.
    /// </summary>
    public class MainRebarCurvesCreatorBySide
    {
        private readonly Element _wall;
        private readonly WallDataCollector _elementData;
        private readonly LayerSideName _layerSide;
        private readonly List<(WallConnectionInfo, LConnectionItemInConfig)> _connections;
        private readonly XYZ _faceNormal;
        private readonly double _layerWidth;
        private readonly double _cover;
        private readonly double _minBarLength;
        private readonly double _minDistance;

        private readonly DistanceOption _verDistOption, _horDistOption;
        private readonly double _verDistFromEdge, _horDistFromEdge;
        private readonly double _verStep, _horStep;
        private readonly double _verStartCover, _verEndCover, _horStartCover, _horEndCover;
        private readonly double _verBarDiam, _horBarDiam;
        private readonly double _verPlaneDist, _horPlaneDist;

        public MainRebarCurvesCreatorBySide(Element wall, WallDataCollector elementData, LayerMainBarSettings settings,
            RebarBarType verRebarType, RebarBarType horRebarType, LayerSideName layerSide, CommonSettings commonSettings,
            List<(WallConnectionInfo, LConnectionItemInConfig)> connections)
        {
            _wall = wall;
            _elementData = elementData;
            _layerSide = layerSide;
            _connections = connections ?? new List<(WallConnectionInfo, LConnectionItemInConfig)>();
            _faceNormal = elementData.FaceNormal;
            _layerWidth = elementData.GetLayerWidth();
            _cover = settings.Cover;
            _minBarLength = commonSettings.MinimalRebarLength;
            _minDistance = commonSettings.MinimalDistanceBetweenBars;

            _verBarDiam = verRebarType?.BarModelDiameter ?? 0;
            _horBarDiam = horRebarType?.BarModelDiameter ?? 0;

            var ver = settings.VerticalBarSettings;
            var hor = settings.HorizontalBarSettings;
            _verDistOption = ver.MainBarCover.DistOption;
            _horDistOption = hor.MainBarCover.DistOption;
            _verDistFromEdge = ver.MainBarCover.DistanceFromEdge;
            _horDistFromEdge = hor.MainBarCover.DistanceFromEdge;
            _verStartCover = ver.MainBarCover.EndOffset1;
            _verEndCover = ver.MainBarCover.EndOffset2;
            _horStartCover = hor.MainBarCover.EndOffset1;
            _horEndCover = hor.MainBarCover.EndOffset2;
            // A step below the minimal distance is raised to it, or to the bar diameter when that is larger.
            _verStep = ver.MainBarLength.Step < _minDistance ? Math.Max(_minDistance, _verBarDiam) : ver.MainBarLength.Step;
            _horStep = hor.MainBarLength.Step < _minDistance ? Math.Max(_minDistance, _horBarDiam) : hor.MainBarLength.Step;

            // Planes are measured from the face: the major bars lie at the cover plus half their diameter, the
            // other bars right behind them. On the Center side both lie around the middle of the layer, and a
            // cover side other than the face's own puts them at the same depths from the opposite face.
            double baseDist = settings.CoverSide == LayerSideName.Center
                ? _layerWidth / 2 - (_verBarDiam + _horBarDiam) / 2
                : _cover;
            if (settings.MajorBar == MajorRebar.Horizontal)
            {
                _horPlaneDist = baseDist + _horBarDiam / 2;
                _verPlaneDist = baseDist + _horBarDiam + _verBarDiam / 2;
            }
            else
            {
                _verPlaneDist = baseDist + _verBarDiam / 2;
                _horPlaneDist = baseDist + _verBarDiam + _horBarDiam / 2;
            }

            if (settings.CoverSide != LayerSideName.Default && settings.CoverSide != LayerSideName.Center
                && settings.CoverSide != layerSide)
            {
                _verPlaneDist = _layerWidth - _verPlaneDist;
                _horPlaneDist = _layerWidth - _horPlaneDist;
            }
        }

        /// <summary>
        /// Item1 holds the vertical bars and Item2 the horizontal bars, one curve list per bar.
        /// </summary>
        public Tuple<List<List<Curve>>, List<List<Curve>>> GetMainBarMultipleCurvesOffset()
        {
            return GetMainBarMultipleCurves();
        }

        /// <summary>
        /// The bars of GetMainBarMultipleCurvesOffset in sets of equal bars at equal spacing: vertical bars by the
        /// height they start at, horizontal bars by the point in plan they start at.
        /// </summary>
        public Tuple<List<List<List<Curve>>>, List<List<List<Curve>>>> GetMainBarMultipleCurvesGroupedOffset()
        {
            var bars = GetMainBarMultipleCurves();
            var verGroups = CurveShapeGenerator.GetCurvesGroupByDistance(
                CurveShapeGenerator.GetCurvesGroupByLength(
                    CurveShapeGenerator.GetCurvesGroupByCoord(bars.Item1, false)), _verStep);
            var horGroups = CurveShapeGenerator.GetCurvesGroupByDistance(
                CurveShapeGenerator.GetCurvesGroupByLength(
                    CurveShapeGenerator.GetCurvesGroupByCoord(bars.Item2, true)), _horStep);
            return Tuple.Create(verGroups, horGroups);
        }

        private Tuple<List<List<Curve>>, List<List<Curve>>> GetMainBarMultipleCurves()
        {
            var verLines = CurveShapeGenerator.GetWallMainBarMultipleOriginalCurves(_wall, _elementData, _cover, _verPlaneDist,
                _faceNormal, _verDistOption, _horDistOption, _verDistFromEdge, _horDistFromEdge, _verStep, _horStep,
                _minDistance, _verBarDiam, _horBarDiam).Item1;
            var horLines = CurveShapeGenerator.GetWallMainBarMultipleOriginalCurves(_wall, _elementData, _cover, _horPlaneDist,
                _faceNormal, _verDistOption, _horDistOption, _verDistFromEdge, _horDistFromEdge, _verStep, _horStep,
                _minDistance, _verBarDiam, _horBarDiam).Item2;

            var verBars = GetCutBars(verLines, _verPlaneDist, _verStartCover, _verEndCover);
            var horBars = GetCutBars(horLines, _horPlaneDist, _horStartCover, _horEndCover);
            AddConnectionShapes(horBars, Math.Max(_horStartCover, _horEndCover));

            CurveShapeGenerator.FilterCurvesByMinLength(verBars, _minBarLength);
            CurveShapeGenerator.FilterCurvesByMinLength(horBars, _minBarLength);
            return Tuple.Create(verBars, horBars);
        }

        /// <summary>
        /// The laid-out lines lie in the middle of the layer; they are moved to the bar plane and cut by the wall
        /// solid inset by the start offset, then each piece is lengthened or shortened at its end by the difference
        /// of the two offsets. When the inset solid cannot be made, the plain wall solid cuts and both offsets are
        /// taken off the pieces.
        /// </summary>
        private List<List<Curve>> GetCutBars(List<Curve> lines, double planeDist, double startCover, double endCover)
        {
            var linesOnPlane = CurveShapeGenerator.GetCurvesOffsetByDirection(lines, _layerWidth / 2 - planeDist, _faceNormal);
            double startTrim = 0;
            double endTrim = endCover - startCover;
            var solid = WallBarGeometry.GetCoverSolid(_elementData, planeDist, startCover, _layerWidth);
            if (solid == null)
            {
                solid = WallBarGeometry.GetCoverSolid(_elementData, planeDist, 0, _layerWidth);
                startTrim = startCover;
                endTrim = endCover;
            }
            if (solid == null) return new List<List<Curve>>();

            var bars = new List<List<Curve>>();
            foreach (var piece in CurveShapeGenerator.GetCutCurvesBySolid(linesOnPlane, solid))
            {
                if (piece[0].Length > startTrim + endTrim)
                {
                    bars.Add(new List<Curve> { piece[0].LenthenCurve(-startTrim, -endTrim) });
                }
            }
            return bars;
        }

        /// <summary>
        /// A bar whose end lies no farther from a joint than the end offset and the connected wall's width is
        /// carried to the joint less the item's cover of this face; for a Bar2 row a leg of the item's length of
        /// this face then runs from there along the connected wall.
        /// </summary>
        private void AddConnectionShapes(List<List<Curve>> bars, double endOffset)
        {
            foreach (var (info, item) in _connections)
            {
                var joint = info.ConnectedElementEndPointOnMainFace;
                if (joint == null) continue;
                double cover = _layerSide == LayerSideName.Internal ? item.InteriorCover : item.ExteriorCover;
                double legLength = _layerSide == LayerSideName.Internal ? item.LInterior : item.LExterior;

                for (int i = 0; i < bars.Count; i++)
                {
                    // The longest piece is the bar itself; the others are legs added at the other end.
                    var line = bars[i].OrderBy(x => x.Length).Last();
                    int end = joint.DistanceTo(line.GetEndPoint(0)) < joint.DistanceTo(line.GetEndPoint(1)) ? 0 : 1;
                    var outward = (line.GetEndPoint(end) - line.GetEndPoint(1 - end)).Normalize();
                    double extension = (joint - line.GetEndPoint(end)).DotProduct(outward) - cover;
                    if (Math.Abs(extension) > endOffset + info.ConnectedElementWidth + cover) continue;

                    var carried = end == 0 ? line.LenthenCurve(extension, 0) : line.LenthenCurve(0, extension);
                    var shape = bars[i].Select(x => x == line ? carried : x).ToList();
                    if (item.RowPos == RowPosition.Bar2 && legLength > 0 && info.ConnectedElementDirection != null)
                    {
                        var leg = carried.GetEndPoint(end).GetCurveFromPointByDirection(legLength, info.ConnectedElementDirection);
                        if (end == 0)
                        {
                            shape.Insert(0, leg.CreateReversed());
                        }
                        else
                        {
                            shape.Add(leg);
                        }
                    }
                    bars[i] = shape;
                }
            }
        }
    }
}
