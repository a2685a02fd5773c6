using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using SolleRen.Geometry;
using SolleRen.Revit.FramingExtensions4D.Forms.SmartDetails.WorkShop;
using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Revit.ReinforcementTools.ReinforcementCreator.CommonTools;
using SolleRen.Revit.ReinforcementTools.ReinforcementCreator.DataCollectors;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Common;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Additional;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementCreator.WallTools.AdditionalReinforcement
{
    /// <summary>
    /// Additional bars square to the chosen edges of one wall part, spaced along each edge (by the spacing, or the
    /// count when the spacing is zero) from its start offset to its end offset, in the order of the layout. A bar
    /// starts at the edge cover from the edge and runs the bar length into the part: straight on the face of the
    /// data collector, an L that also crosses the layer at the edge (its leg on the other face when flipped), or a
    /// U with a leg on each face, which with O shapes is closed at its far end. A leg that meets another edge or an
    /// opening first is cut at the edge cover from it, or the bar is dropped when it must fit.
    /// </summary>
    public class AdditionalBarsCurvesCreator
    {
        private readonly WallDataCollector _elementData;
        private readonly AdditionalBarItemInConfig _config;
        private readonly XYZ _faceNormal;
        private readonly double _barDiam;
        private readonly double _faceDepth;
        private readonly double _acrossLength;
        private readonly double _edgeCover;
        private readonly double _minBarLength;
        private readonly double _minDistance;

        public AdditionalBarsCurvesCreator(WallDataCollector elementData, AdditionalBarItemInConfig config, RebarBarType rebarBarType, CommonSettings commonSettings)
        {
            _elementData = elementData;
            _config = config;
            _faceNormal = elementData.FaceNormal;
            _barDiam = rebarBarType?.BarModelDiameter ?? 0;
            double exteriorDepth = config.ExteriorCover + _barDiam / 2;
            double interiorDepth = config.InteriorCover + _barDiam / 2;
            _faceDepth = elementData.LayerSideName == LayerSideName.Internal ? interiorDepth : exteriorDepth;
            _acrossLength = elementData.GetLayerWidth() - exteriorDepth - interiorDepth;
            _edgeCover = config.EdgeCover + _barDiam / 2;
            _minBarLength = commonSettings.MinimalRebarLength;
            _minDistance = commonSettings.MinimalDistanceBetweenBars;
        }

        /// <summary>
        /// The bars of each edge in sets of equal bars at equal spacing; closed O bars come in the second list.
        /// </summary>
        public (List<List<List<Curve>>> curves, List<List<List<Curve>>> curvesForUShapeMain) GetAdditionalMultipleCurves()
        {
            var curves = new List<List<List<Curve>>>();
            var oCurves = new List<List<List<Curve>>>();
            bool closed = _config.BarShape == BarShape.UShape && _config.CreateOShape;
            var cuttingCurves = _elementData.GetPerimeterAndOpeningsOffsetClosedCurvesOnPlane(_edgeCover, _faceDepth);

            foreach (var edge in WallBarGeometry.GetPerimeterEdges(_elementData, _faceDepth, _edgeCover, _config.WallEdge))
            {
                var bars = GetEdgeBars(edge, cuttingCurves, closed);
                if (!bars.Any()) continue;
                var groups = CurveShapeGenerator.GetCurvesGroupByDistance(
                    CurveShapeGenerator.GetCurvesGroupByLength(new List<List<List<Curve>>> { bars }), 0);
                (closed ? oCurves : curves).AddRange(groups);
            }
            return (curves, oCurves);
        }

        private List<List<Curve>> GetEdgeBars(RebarCurve edge, List<Curve> cuttingCurves, bool closed)
        {
            var start = edge.Curve.GetEndPoint(0);
            var along = (edge.Curve.GetEndPoint(1) - start).Normalize();
            // The outline runs counterclockwise, so the part lies on the left of each edge.
            var intoWall = edge.CrossVector.Negate().Normalize();
            var side = _elementData.GetPerimeterCurvePosition(edge);
            var layout = side == PositionName.Top || side == PositionName.Bottom
                ? _elementData.HorizontalDirection
                : _elementData.VerticalDirection;
            if (_config.LayoutDirection == LayoutDirection.Backward)
            {
                layout = layout.Negate();
            }

            var bars = new List<List<Curve>>();
            var legs = new List<List<Curve>>();
            var ends = new List<List<XYZ>>();
            var positions = WallBarGeometry.GetPositions(edge.Curve.Length, _config.StartOffset, _config.EndOffset, _config.Spacing, _config.Count, _minDistance)
                .Select(x => start + along * x)
                .OrderBy(x => x.DotProduct(layout));
            foreach (var point in positions)
            {
                double? hit = WallBarGeometry.GetFirstHitDistance(Line.CreateBound(point, point + intoWall * _config.BarLength), cuttingCurves);
                if (hit.HasValue && hit.Value < _config.BarLength && _config.DeleteNotFit) continue;
                double legLength = hit.HasValue ? Math.Min(hit.Value, _config.BarLength) : _config.BarLength;
                if (legLength < _minBarLength) continue;
                var farPoint = point + intoWall * legLength;
                var otherPoint = point - _faceNormal * _acrossLength;

                switch (_config.BarShape)
                {
                    case BarShape.LShape:
                        var legStart = _config.Flip ? otherPoint : point;
                        bars.Add(new List<Curve>
                        {
                            Line.CreateBound(legStart + intoWall * legLength, legStart),
                            Line.CreateBound(legStart, _config.Flip ? point : otherPoint)
                        });
                        break;
                    case BarShape.UShape when closed:
                        legs.Add(new List<Curve> { Line.CreateBound(farPoint, point), Line.CreateBound(point, otherPoint) });
                        ends.Add(new List<XYZ> { farPoint });
                        break;
                    case BarShape.UShape:
                        bars.Add(new List<Curve>
                        {
                            Line.CreateBound(farPoint, point),
                            Line.CreateBound(point, otherPoint),
                            Line.CreateBound(otherPoint, otherPoint + intoWall * legLength)
                        });
                        break;
                    default:
                        bars.Add(new List<Curve> { Line.CreateBound(point, farPoint) });
                        break;
                }
            }

            if (legs.Any())
            {
                bars = CurveShapeGenerator.GetOpeningMultipleOShapeCurves(new List<List<List<Curve>>> { legs },
                        new List<List<List<XYZ>>> { ends }, _elementData.HorizontalDirection, _elementData.VerticalDirection, _barDiam)
                    .SelectMany(x => x)
                    .Where(x => x.Count != 0)
                    .ToList();
                bars = CurveShapeGenerator.GetOShapeBarHookPositions(bars, _barDiam, _config.HookPosition);
            }
            CurveShapeGenerator.FilterCurvesByMinLength(bars, _minBarLength);
            return bars;
        }
    }
}
