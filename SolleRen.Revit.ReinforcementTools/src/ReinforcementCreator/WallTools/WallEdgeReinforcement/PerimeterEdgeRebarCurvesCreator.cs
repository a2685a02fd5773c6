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
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Edge;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementCreator.WallTools.WallEdgeReinforcement
{
    /// <summary>
    /// Edge bars along the outline of a wall layer (doors and windows left out), at the edge cover from the edges
    /// and the end cover from the corners. With bending at edges, the convex corners also get L bars with legs of
    /// the item's L leg length, and an edge too short for two such legs a U bar over its whole length instead.
    /// </summary>
    public class PerimeterEdgeRebarCurvesCreator
    {
        private readonly WallDataCollector _elementData;
        private readonly XYZ _wallNormal;
        private readonly double _planeDist;
        private readonly double _edgeCover;
        private readonly double _endCover;
        private readonly double _minCover;
        private readonly double _minBarLength;
        private readonly double _legLength;
        private readonly double _layerWidth;
        private readonly bool _bendBarsAtEdge;

        public PerimeterEdgeRebarCurvesCreator(WallDataCollector elementData, EdgeItemInConfig config, RebarBarType rebarBarType, CommonSettings commonSettings)
        {
            _elementData = elementData;
            _wallNormal = elementData.WallNormal;
            _layerWidth = elementData.GetLayerWidth();
            double barDiam = rebarBarType?.BarModelDiameter ?? 0;
            _planeDist = WallBarGeometry.GetPlaneDist(config, elementData.LayerSideName, _layerWidth, barDiam);
            _edgeCover = config.EdgeCover + barDiam / 2;
            _endCover = config.EndCover;
            _minCover = commonSettings.MinCover;
            _minBarLength = commonSettings.MinimalRebarLength;
            _legLength = config.LShapeLegLength;
            _bendBarsAtEdge = config.BendBarsAtEdge;
        }

        /// <summary>
        /// One straight bar per outline edge, cut where doors, windows or openings cross it.
        /// </summary>
        public List<List<Curve>> GetPerimeterEdgeCurves()
        {
            // The inset corners lie at the edge cover from the next edge; the bar ends are moved to the end cover.
            var bars = GetEdges().Select(x => x.LenthenCurve(_edgeCover - _endCover, _edgeCover - _endCover)).ToList();
            return WallBarGeometry.CutBySolid(bars, WallBarGeometry.GetCoverSolid(_elementData, _planeDist, _minCover, _layerWidth), _minBarLength);
        }

        /// <summary>
        /// The L bars of the convex corners (first list) and the U bars of the short edges (second list); both are
        /// empty unless bars are bent at edges.
        /// </summary>
        public (List<List<Curve>> perimetersLU1, List<List<Curve>> perimetersLU2) GetPerimeterLUShapeCurves()
        {
            var lShapes = new List<List<Curve>>();
            var uShapes = new List<List<Curve>>();
            var edges = GetEdges();
            if (!_bendBarsAtEdge || edges.Count < 3) return (lShapes, uShapes);

            int count = edges.Count;
            var convex = Enumerable.Range(0, count).Select(i => IsConvexCorner(edges[i], edges[(i + 1) % count])).ToList();
            var cornersInU = new HashSet<int>();
            for (int i = 0; i < count; i++)
            {
                // Corner i lies between edge i and edge i + 1.
                int before = (i + count - 1) % count;
                if (convex[before] && convex[i] && edges[i].Length <= 2 * _legLength)
                {
                    var previous = edges[before];
                    var next = edges[(i + 1) % count];
                    uShapes.Add(new List<Curve>
                    {
                        GetLeg(previous, edges[i].GetEndPoint(0), true),
                        edges[i],
                        GetLeg(next, edges[i].GetEndPoint(1), false)
                    });
                    cornersInU.Add(before);
                    cornersInU.Add(i);
                }
            }
            for (int i = 0; i < count; i++)
            {
                if (!convex[i] || cornersInU.Contains(i)) continue;
                var corner = edges[i].GetEndPoint(1);
                lShapes.Add(new List<Curve> { GetLeg(edges[i], corner, true), GetLeg(edges[(i + 1) % count], corner, false) });
            }

            CurveShapeGenerator.FilterCurvesByMinLength(lShapes, _minBarLength);
            CurveShapeGenerator.FilterCurvesByMinLength(uShapes, _minBarLength);
            return (lShapes, uShapes);
        }

        /// <summary>
        /// The straight curves of the counterclockwise outline at the bar plane, inset by the edge cover.
        /// </summary>
        private List<Curve> GetEdges()
        {
            return _elementData.GetOffsetInsideWallPerimeterOnPlaneWithoutDoorsOrWindows(_edgeCover, _planeDist)
                .Where(x => x is Line)
                .ToList();
        }

        /// <summary>
        /// In a counterclockwise outline a left turn is a convex corner.
        /// </summary>
        private bool IsConvexCorner(Curve incoming, Curve outgoing)
        {
            var turn = (incoming.GetEndPoint(1) - incoming.GetEndPoint(0)).CrossProduct(outgoing.GetEndPoint(1) - outgoing.GetEndPoint(0));
            return turn.DotProduct(_wallNormal) > 0;
        }

        /// <summary>
        /// A leg of at most the L leg length along the edge, ending at the corner (incoming edge) or starting at it.
        /// </summary>
        private Curve GetLeg(Curve edge, XYZ corner, bool endsAtCorner)
        {
            double length = Math.Min(_legLength, edge.Length);
            var direction = (edge.GetEndPoint(1) - edge.GetEndPoint(0)).Normalize();
            return endsAtCorner
                ? Line.CreateBound(corner - direction * length, corner)
                : Line.CreateBound(corner, corner + direction * length);
        }
    }
}
