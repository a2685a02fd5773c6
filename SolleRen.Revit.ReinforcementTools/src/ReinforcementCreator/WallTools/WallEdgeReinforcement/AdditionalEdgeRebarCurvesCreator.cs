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
    /// Additional bars along the chosen edges of one wall part (doors and windows left out), at the edge cover from
    /// the edge, the start cover from the corner where the edge starts and the end cover from the one where it
    /// ends. An L bar gets a leg of the item's L leg length into the part at its start, a U bar one at each end;
    /// straight bars are cut where doors, windows or openings cross them.
    /// </summary>
    public class AdditionalEdgeRebarCurvesCreator
    {
        private readonly WallDataCollector _elementData;
        private readonly AddEdgeItemInConfig _config;
        private readonly double _planeDist;
        private readonly double _edgeCover;
        private readonly double _minCover;
        private readonly double _minBarLength;
        private readonly double _layerWidth;

        public AdditionalEdgeRebarCurvesCreator(WallDataCollector elementData, AddEdgeItemInConfig config, RebarBarType rebarBarType, CommonSettings commonSettings)
        {
            _elementData = elementData;
            _config = config;
            _layerWidth = elementData.GetLayerWidth();
            double barDiam = rebarBarType?.BarModelDiameter ?? 0;
            _planeDist = WallBarGeometry.GetPlaneDist(config, elementData.LayerSideName, _layerWidth, barDiam);
            _edgeCover = config.EdgeCover + barDiam / 2;
            _minCover = commonSettings.MinCover;
            _minBarLength = commonSettings.MinimalRebarLength;
        }

        public List<List<Curve>> GetAdditionalEdgeCurvesOffset()
        {
            var straightBars = new List<Curve>();
            var shapedBars = new List<List<Curve>>();
            foreach (var edge in WallBarGeometry.GetPerimeterEdges(_elementData, _planeDist, _edgeCover, _config.WallEdge))
            {
                var bar = edge.Curve.LenthenCurve(_edgeCover - _config.StartCover, _edgeCover - _config.EndCover);
                // The outline runs counterclockwise, so the part lies on the left of each edge.
                var inward = edge.CrossVector.Negate().Normalize();
                if (_config.BarShape == BarShape.LShape || _config.BarShape == BarShape.UShape)
                {
                    var shape = new List<Curve>
                    {
                        bar.GetEndPoint(0).GetCurveFromPointByDirection(_config.LShapeLegLength, inward).CreateReversed(),
                        bar
                    };
                    if (_config.BarShape == BarShape.UShape)
                    {
                        shape.Add(bar.GetEndPoint(1).GetCurveFromPointByDirection(_config.LShapeLegLength, inward));
                    }
                    shapedBars.Add(shape);
                }
                else
                {
                    straightBars.Add(bar);
                }
            }

            var result = WallBarGeometry.CutBySolid(straightBars,
                WallBarGeometry.GetCoverSolid(_elementData, _planeDist, _minCover, _layerWidth), _minBarLength);
            CurveShapeGenerator.FilterCurvesByMinLength(shapedBars, _minBarLength);
            result.AddRange(shapedBars);
            return result;
        }
    }
}
