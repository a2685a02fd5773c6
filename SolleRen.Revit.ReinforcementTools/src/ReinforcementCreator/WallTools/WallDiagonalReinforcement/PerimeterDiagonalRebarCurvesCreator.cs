using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using SolleRen.Geometry;
using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Revit.ReinforcementTools.ReinforcementCreator.CommonTools;
using SolleRen.Revit.ReinforcementTools.ReinforcementCreator.DataCollectors;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Common;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Diagonal;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementCreator.WallTools.WallDiagonalReinforcement
{
    /// <summary>
    /// Diagonal bars at the re-entrant corners of the wall's outline (doors and windows left out): a bar of the
    /// item's length across the line on which a crack would run from the corner into the wall, moved off the corner
    /// by the edge cover, trimmed or bent at the end cover from the wall's edges and openings. The item's edge keeps
    /// the corners whose crack runs away from it: Top keeps corners of the top edge (crack downward), Left those of
    /// the left edge (crack to the right), and so on.
    /// </summary>
    public class PerimeterDiagonalRebarCurvesCreator
    {
        private readonly WallDataCollector _elementData;
        private readonly DiagItemInConfig _config;
        private readonly RebarBarType _rebarBarType;
        private readonly double _planeDist;
        private readonly double _edgeCover;
        private readonly double _minBarLength;

        public PerimeterDiagonalRebarCurvesCreator(WallDataCollector elementData, DiagItemInConfig config, RebarBarType rebarBarType, CommonSettings commonSettings)
        {
            _elementData = elementData;
            _config = config;
            _rebarBarType = rebarBarType;
            double barDiam = rebarBarType?.BarModelDiameter ?? 0;
            _planeDist = WallBarGeometry.GetPlaneDist(config, elementData.LayerSideName, elementData.GetLayerWidth(), barDiam);
            _edgeCover = config.EdgeCover + barDiam / 2;
            _minBarLength = commonSettings.MinimalRebarLength;
        }

        public List<List<Curve>> GetDiagonalCurves()
        {
            var normal = _elementData.WallNormal;
            var edges = _elementData.GetPerimeterProfileOnPlaneWithoutDoorsOrWindows(_planeDist).Where(x => x is Line).ToList();
            var originalCurves = new List<Curve>();
            for (int i = 0; i < edges.Count; i++)
            {
                var incoming = (edges[i].GetEndPoint(1) - edges[i].GetEndPoint(0)).Normalize();
                var next = edges[(i + 1) % edges.Count];
                var outgoing = (next.GetEndPoint(1) - next.GetEndPoint(0)).Normalize();
                // The outline runs counterclockwise, so a right turn is a re-entrant corner.
                if (incoming.CrossProduct(outgoing).DotProduct(normal) >= 0) continue;

                var crack = (incoming - outgoing).Normalize();
                if (!IsOnWantedEdge(crack)) continue;
                // Crossed with the normal, the bar direction gives the crack direction, which is the side the
                // bar is moved to by the edge cover.
                originalCurves.Add(edges[i].GetEndPoint(1).GetCurveFromMidPointByDirection(_config.BarLength, normal.CrossProduct(crack)));
            }
            if (!originalCurves.Any()) return new List<List<Curve>>();

            return CurveShapeGenerator.GetDiagonalBarCurves(originalCurves, _edgeCover, _config.EndCover, _planeDist,
                _minBarLength, _elementData, _rebarBarType, _config.BendBarsAtEdge);
        }

        private bool IsOnWantedEdge(XYZ crack)
        {
            double up = crack.DotProduct(_elementData.VerticalDirection);
            double right = crack.DotProduct(_elementData.HorizontalDirection);
            var vertical = up < 0 ? PositionName.Top : PositionName.Bottom;
            var horizontal = right > 0 ? PositionName.Left : PositionName.Right;
            return _config.WallEdge == PositionName.Undefined
                   || WallBarGeometry.IsOnSide(vertical, _config.WallEdge)
                   || WallBarGeometry.IsOnSide(horizontal, _config.WallEdge);
        }
    }
}
