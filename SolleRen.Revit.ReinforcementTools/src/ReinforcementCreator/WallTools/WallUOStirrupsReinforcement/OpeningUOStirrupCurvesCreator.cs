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
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.UStirrup;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementCreator.WallTools.WallUOStirrupsReinforcement
{
    /// <summary>
    /// U stirrups round the named sides of the openings of one kind (plain openings, doors or windows, by the
    /// owner) whose width lies in the item's search range. Each stirrup crosses the layer at the edge cover from the
    /// opening, between the exterior and interior covers, with legs of the item's bar length into the wall on both
    /// faces; they are spaced along the side from its start offset to its end offset. A leg is cut at the edge
    /// cover from the next wall edge or opening, and a stirrup whose legs get shorter than the minimal length is
    /// dropped; with O shapes such a stirrup is closed there into an O instead. The data collector reads the
    /// exterior face.
    /// </summary>
    public class OpeningUOStirrupCurvesCreator
    {
        private readonly WallDataCollector _elementData;
        private readonly UStirrupItemInConfig _config;
        private readonly OwnerProperty _owner;
        private readonly XYZ _faceNormal;
        private readonly double _barDiam;
        private readonly double _exteriorDepth;
        private readonly double _acrossLength;
        private readonly double _edgeCover;
        private readonly double _minDistance;

        public OpeningUOStirrupCurvesCreator(WallDataCollector elementData, UStirrupItemInConfig config, RebarBarType rebarBarType, CommonSettings commonSettings, OwnerProperty owner)
        {
            _elementData = elementData;
            _config = config;
            _owner = owner;
            _faceNormal = elementData.FaceNormal;
            _barDiam = rebarBarType?.BarModelDiameter ?? 0;
            _exteriorDepth = config.ExteriorCover + _barDiam / 2;
            _acrossLength = elementData.GetLayerWidth() - _exteriorDepth - (config.InteriorCover + _barDiam / 2);
            _edgeCover = config.EdgeCover + _barDiam / 2;
            _minDistance = commonSettings.MinimalDistanceBetweenBars;
        }

        /// <summary>
        /// Item1 holds the U stirrups, Item2 the O stirrups, both in sets of equal stirrups at equal spacing.
        /// </summary>
        public Tuple<List<List<List<Curve>>>, List<List<List<Curve>>>> GetOpeningUOCurves()
        {
            var uGroups = new List<List<List<Curve>>>();
            var oGroups = new List<List<List<Curve>>>();
            if (_acrossLength <= 0) return Tuple.Create(uGroups, oGroups);

            var openings = WallBarGeometry.GetOpenings(_elementData, _exteriorDepth, _owner == OwnerProperty.OpeningUStirrup,
                _owner == OwnerProperty.DoorUStirrup, _config.MinSearchDist, _config.MaxSearchDist);
            foreach (var opening in openings)
            {
                foreach (var side in opening.Where(x => x.Curve is Line && WallBarGeometry.IsOnSide(x.Side, _config.WallEdge)))
                {
                    var (uShapes, oShapes) = GetSideStirrups(side);
                    if (uShapes.Any())
                    {
                        uGroups.AddRange(CurveShapeGenerator.GetCurvesGroupByDistance(
                            CurveShapeGenerator.GetCurvesGroupByLength(new List<List<List<Curve>>> { uShapes }), 0));
                    }
                    if (oShapes.Any())
                    {
                        oGroups.AddRange(CurveShapeGenerator.GetCurvesGroupByDistance(
                            CurveShapeGenerator.GetCurvesGroupByLength(new List<List<List<Curve>>> { oShapes }), 0));
                    }
                }
            }
            return Tuple.Create(uGroups, oGroups);
        }

        private (List<List<Curve>> uShapes, List<List<Curve>> oShapes) GetSideStirrups(RebarCurve side)
        {
            var uShapes = new List<List<Curve>>();
            var oLegs = new List<List<Curve>>();
            var oHits = new List<List<XYZ>>();

            // Opening outlines run counterclockwise, so the wall lies on the right of each side.
            var intoWall = side.CrossVector.Normalize();
            var along = (side.Curve.GetEndPoint(1) - side.Curve.GetEndPoint(0)).Normalize();
            var start = side.Curve.GetEndPoint(0) + intoWall * _edgeCover;
            double length = side.Curve.Length;
            var cuttingCurves = _elementData.GetAllCuttingCurvesForDiagonalOrUBar(_edgeCover, _exteriorDepth, side.OriginMidPoint, false);

            double startOffset = _config.StartOffset;
            double endOffset = _config.EndOffset;
            if (_config.EqualOffsets && _config.Spacing > 0)
            {
                double used = Math.Floor(Math.Max(0, length - startOffset - endOffset) / _config.Spacing) * _config.Spacing;
                startOffset = endOffset = (length - used) / 2;
            }

            foreach (double position in WallBarGeometry.GetPositions(length, startOffset, endOffset, _config.Spacing, 1, _minDistance))
            {
                var edgePoint = start + along * position;
                var interiorPoint = edgePoint - _faceNormal * _acrossLength;
                var farPoint = edgePoint + intoWall * _config.BarLength;
                double? hit = WallBarGeometry.GetFirstHitDistance(Line.CreateBound(edgePoint, farPoint), cuttingCurves);

                if (hit.HasValue && hit.Value < _config.BarLength && _config.CreateOShape)
                {
                    oLegs.Add(new List<Curve> { Line.CreateBound(farPoint, edgePoint), Line.CreateBound(edgePoint, interiorPoint) });
                    oHits.Add(new List<XYZ> { edgePoint + intoWall * hit.Value });
                    continue;
                }

                double legLength = hit.HasValue ? Math.Min(hit.Value, _config.BarLength) : _config.BarLength;
                if (legLength < _config.MinLength || legLength < 1.0e-6) continue;
                uShapes.Add(new List<Curve>
                {
                    Line.CreateBound(edgePoint + intoWall * legLength, edgePoint),
                    Line.CreateBound(edgePoint, interiorPoint),
                    Line.CreateBound(interiorPoint, interiorPoint + intoWall * legLength)
                });
            }

            var oShapes = new List<List<Curve>>();
            if (oLegs.Any())
            {
                oShapes = CurveShapeGenerator.GetOpeningMultipleOShapeCurves(new List<List<List<Curve>>> { oLegs },
                        new List<List<List<XYZ>>> { oHits }, _elementData.HorizontalDirection, _elementData.VerticalDirection, _barDiam)
                    .SelectMany(x => x)
                    .Where(x => x.Count != 0)
                    .ToList();
                oShapes = CurveShapeGenerator.GetOShapeBarHookPositions(oShapes, _barDiam, _config.HookPosition);
            }
            return (uShapes, oShapes);
        }
    }
}
