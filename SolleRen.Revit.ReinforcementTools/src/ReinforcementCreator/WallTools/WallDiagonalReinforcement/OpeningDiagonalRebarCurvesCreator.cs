using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Revit.ReinforcementTools.ReinforcementCreator.CommonTools;
using SolleRen.Revit.ReinforcementTools.ReinforcementCreator.DataCollectors;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Common;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Diagonal;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementCreator.WallTools.WallDiagonalReinforcement
{
    /// <summary>
    /// Diagonal bars at the corners of the openings of one kind (plain openings, doors or windows, by the owner)
    /// whose width lies in the item's search range: two bars of the item's length at the ends of each opening side
    /// named by the item, moved off the corner by the edge cover, trimmed or bent at the end cover from the wall's
    /// edges and openings.
    /// </summary>
    public class OpeningDiagonalRebarCurvesCreator
    {
        private readonly WallDataCollector _elementData;
        private readonly DiagItemInConfig _config;
        private readonly RebarBarType _rebarBarType;
        private readonly OwnerProperty _owner;
        private readonly double _planeDist;
        private readonly double _edgeCover;
        private readonly double _minBarLength;

        public OpeningDiagonalRebarCurvesCreator(WallDataCollector elementData, DiagItemInConfig config, RebarBarType rebarBarType, CommonSettings commonSettings, OwnerProperty owner)
        {
            _elementData = elementData;
            _config = config;
            _rebarBarType = rebarBarType;
            _owner = owner;
            double barDiam = rebarBarType?.BarModelDiameter ?? 0;
            _planeDist = WallBarGeometry.GetPlaneDist(config, elementData.LayerSideName, elementData.GetLayerWidth(), barDiam);
            _edgeCover = config.EdgeCover + barDiam / 2;
            _minBarLength = commonSettings.MinimalRebarLength;
        }

        public List<List<Curve>> GetDiagonalCurves()
        {
            var openings = WallBarGeometry.GetOpenings(_elementData, _planeDist, _owner == OwnerProperty.OpeningDiagonal,
                _owner == OwnerProperty.DoorDiagonal, _config.MinSearchDist, _config.MaxSearchDist);
            if (!openings.Any()) return new List<List<Curve>>();

            var originalCurves = CurveShapeGenerator.GetDiagonalOriginalCurves(openings, _config.WallEdge, _config.BarLength,
                _elementData.NorthWestDirection, _elementData.SouthWestDirection);
            return CurveShapeGenerator.GetDiagonalBarCurves(originalCurves, _edgeCover, _config.EndCover, _planeDist,
                _minBarLength, _elementData, _rebarBarType, _config.BendBarsAtEdge);
        }
    }
}
