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
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Connections;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementCreator.WallTools.Connections
{
    /// <summary>
    /// Horizontal L bars at the wall joints of the owner's kind (a T owner takes T joints and T ends). The corner of
    /// each bar lies at the joint point on the main face, moved back from the connected wall by the item's cover of
    /// the face (exterior for outer and T joints, interior for inner ones); one leg of the item's exterior length
    /// runs along the main wall, the other of its interior length along the connected wall. The bars are repeated
    /// up the wall at the item's spacing, from the start offset above the bottom to the end offset below the top,
    /// from the top down when the layout is Vertical. Each joint gives its bars in sets of equal spacing.
    /// </summary>
    public class ConnectionCurvesCreator
    {
        private readonly WallDataCollector _elementData;
        private readonly List<WallConnectionInfo> _connectionsInfo;
        private readonly LConnectionItemInConfig _config;
        private readonly OwnerProperty _owner;
        private readonly double _cover;
        private readonly double _minBarLength;
        private readonly double _minDistance;

        public ConnectionCurvesCreator(WallDataCollector elementData, List<WallConnectionInfo> connectionsInfo, LConnectionItemInConfig config,
            RebarBarType rebarBarType, CommonSettings commonSettings, OwnerProperty owner)
        {
            _elementData = elementData;
            _connectionsInfo = connectionsInfo ?? new List<WallConnectionInfo>();
            _config = config;
            _owner = owner;
            bool outer = owner == OwnerProperty.LOuter || owner == OwnerProperty.BOuter || owner == OwnerProperty.TConnection;
            _cover = (outer ? config.ExteriorCover : config.InteriorCover) + (rebarBarType?.BarModelDiameter ?? 0) / 2;
            _minBarLength = commonSettings.MinimalRebarLength;
            _minDistance = commonSettings.MinimalDistanceBetweenBars;
        }

        public List<List<List<Curve>>> GetConnectionMultipleCurves()
        {
            var result = new List<List<List<Curve>>>();
            double bottom = _elementData.GetWallLowestPointValue();
            double height = _elementData.GetWallHighestPointValue() - bottom;
            var heights = WallBarGeometry.GetPositions(height, _config.StartOffset, _config.EndOffset, _config.Spacing, 1, _minDistance)
                .Select(x => bottom + x)
                .ToList();
            if (_config.LayoutDirection == LayoutDirection.Vertical)
            {
                heights.Reverse();
            }
            var centerPoint = _elementData.GetLayerCenterCurve().GetMiddlePointOfCurve();

            foreach (var info in _connectionsInfo.Where(IsOwnersConnection))
            {
                var joint = info.ConnectedElementEndPointOnMainFace;
                var alongConnected = info.ConnectedElementDirectionFromConnection ?? info.ConnectedElementDirection;
                if (joint == null || alongConnected == null) continue;

                // The main leg runs from the joint toward the middle of the main wall.
                var alongMain = (centerPoint - joint).DotProduct(_elementData.HorizontalDirection) >= 0
                    ? _elementData.HorizontalDirection
                    : _elementData.HorizontalDirection.Negate();
                var corner = joint - alongConnected.Normalize() * _cover;

                var bars = new List<List<Curve>>();
                foreach (double z in heights)
                {
                    var point = new XYZ(corner.X, corner.Y, z);
                    bars.Add(new List<Curve>
                    {
                        point.OffsetPoint(_config.LExterior, alongMain).NewLineBound(point),
                        point.NewLineBound(point.OffsetPoint(_config.LInterior, alongConnected.Normalize()))
                    });
                }
                CurveShapeGenerator.FilterCurvesByMinLength(bars, _minBarLength);
                if (bars.Any())
                {
                    result.AddRange(CurveShapeGenerator.GetCurvesGroupByDistance(
                        CurveShapeGenerator.GetCurvesGroupByLength(new List<List<List<Curve>>> { bars }), 0));
                }
            }
            return result;
        }

        private bool IsOwnersConnection(WallConnectionInfo info)
        {
            switch (_owner)
            {
                case OwnerProperty.LOuter: return info.ConnectionType == WallConnectionType.LOuter;
                case OwnerProperty.LInner: return info.ConnectionType == WallConnectionType.LInner;
                case OwnerProperty.BOuter: return info.ConnectionType == WallConnectionType.BOuter;
                case OwnerProperty.BInner: return info.ConnectionType == WallConnectionType.BInner;
                case OwnerProperty.TConnection:
                    return info.ConnectionType == WallConnectionType.TConnection || info.ConnectionType == WallConnectionType.TEndConnection;
                default: return false;
            }
        }
    }
}
