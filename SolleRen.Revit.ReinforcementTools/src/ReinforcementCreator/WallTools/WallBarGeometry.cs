using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using SolleRen.Geometry;
using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Revit.ReinforcementTools.ReinforcementCreator.CommonTools;
using SolleRen.Revit.ReinforcementTools.ReinforcementCreator.DataCollectors;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Common;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementCreator.WallTools
{
    /// <summary>
    /// Steps the wall curve creators share. Depths ("plane distances") are measured from the face the data
    /// collector reads, into the layer.
    /// </summary>
    internal static class WallBarGeometry
    {
        /// <summary>
        /// The depth of the bars of an item: a single bar lies at the cover of its own side (the middle of the layer
        /// for Center), several bars at the cover of the collector's side. A cover side other than Default and the
        /// bars' own side moves them to the middle, or to the same cover from the other face.
        /// </summary>
        public static double GetPlaneDist(BarItemInConfigBase item, LayerSideName collectorSide, double layerWidth, double barDiam)
        {
            double exteriorCover = item.ExteriorCover + barDiam / 2;
            double interiorCover = item.InteriorCover + barDiam / 2;
            var position = item.Count == 1 ? item.LayerSide : collectorSide;
            double planeDist = position == LayerSideName.Center ? layerWidth / 2
                : position == LayerSideName.Internal ? interiorCover : exteriorCover;

            if (item.CoverSide != LayerSideName.Default && item.CoverSide != position)
            {
                if (item.CoverSide == LayerSideName.Center)
                {
                    planeDist = layerWidth / 2;
                }
                else if (position == LayerSideName.Center)
                {
                    planeDist = item.CoverSide == LayerSideName.External ? exteriorCover : layerWidth - interiorCover;
                }
                else
                {
                    planeDist = layerWidth - planeDist;
                }
            }
            return planeDist;
        }

        /// <summary>
        /// The layer's solid, with its outline and openings at the plane offset inward by the cover and extruded
        /// over the whole layer width; null when it cannot be made.
        /// </summary>
        public static Solid GetCoverSolid(WallDataCollector elementData, double planeDist, double cover, double layerWidth)
        {
            var faceNormal = elementData.FaceNormal;
            var profCurves = elementData.GetOffsetInsideWallPerimeterOnPlane(cover, planeDist).ToList();
            var openCurves = elementData.GetOffsetOpeningsCurvesOnPlane(cover, planeDist);
            profCurves = CurveShapeGenerator.GetCurvesOffsetByDirection(profCurves, planeDist, faceNormal);
            openCurves = CurveShapeGenerator.GetCurvesOffsetByDirection(openCurves, planeDist, faceNormal);
            openCurves.Add(profCurves);
            return SolidUtilities.GetInflatedSolid(openCurves, faceNormal.Negate(), layerWidth, true);
        }

        /// <summary>
        /// The openings of one kind at the plane, as rebar curves: plain openings (doors and windows left out), or
        /// doors, or windows (those cut into the outline included); only those whose width lies in the range are
        /// kept.
        /// </summary>
        public static List<List<RebarCurve>> GetOpenings(WallDataCollector elementData, double planeDist, bool plainOpenings,
            bool doors, double minWidth, double maxWidth)
        {
            var openings = new List<List<RebarCurve>>();
            if (plainOpenings)
            {
                foreach (var opening in elementData.GetOpeningsCurvesNoDoorsNoWindows(planeDist))
                {
                    openings.Add(elementData.GetRebarCurves(opening));
                }
            }
            else
            {
                openings.AddRange(elementData.GetPerimeterDoorOrWindowCurves(planeDist, 0, doors, !doors));
                openings.AddRange(elementData.GetOpeningsDoorOrWindowCurves(planeDist, doors, !doors, true));
            }
            CurveShapeGenerator.FilterDoorOrWindowCurvesByWidth(openings, minWidth, maxWidth);
            return openings;
        }

        /// <summary>
        /// Cuts each bar by the solid and keeps the pieces of at least the minimal length; without a solid the bars
        /// are kept whole.
        /// </summary>
        public static List<List<Curve>> CutBySolid(List<Curve> bars, Solid solid, double minBarLength)
        {
            var result = solid == null
                ? bars.Select(x => new List<Curve> { x }).ToList()
                : CurveShapeGenerator.GetCutCurvesBySolid(bars, solid);
            CurveShapeGenerator.FilterCurvesByMinLength(result, minBarLength);
            return result;
        }

        /// <summary>
        /// The straight curves of the counterclockwise outline at the plane, inset by the offset (doors and windows
        /// left out), that lie on the wanted side of the wall: Top, Bottom, Left, Right, TopAndBottom or
        /// LeftAndRight.
        /// </summary>
        public static List<RebarCurve> GetPerimeterEdges(WallDataCollector elementData, double planeDist, double offset, PositionName wallEdge)
        {
            var perimeter = elementData.GetOffsetInsideWallPerimeterOnPlaneWithoutDoorsOrWindows(offset, planeDist).ToList();
            return elementData.GetRebarCurves(perimeter)
                .FindAll(x => x.Curve is Line && IsOnSide(elementData.GetPerimeterCurvePosition(x), wallEdge));
        }

        public static bool IsOnSide(PositionName side, PositionName wanted)
        {
            switch (wanted)
            {
                case PositionName.TopAndBottom:
                    return side == PositionName.Top || side == PositionName.Bottom;
                case PositionName.LeftAndRight:
                    return side == PositionName.Left || side == PositionName.Right;
                default:
                    return side == wanted;
            }
        }

        /// <summary>
        /// Positions from start along a length of length - start - end: every spacing, or count positions spread
        /// evenly when the spacing is zero.
        /// </summary>
        public static List<double> GetPositions(double length, double start, double end, double spacing, int count, double minDistance)
        {
            double span = length - start - end;
            if (span < 0) return new List<double>();
            var positions = spacing > 0
                ? CurveShapeGenerator.Range(span, spacing, minDistance)
                : CurveShapeGenerator.RangeByCount(span, count);
            return positions.Select(x => x + start).ToList();
        }

        /// <summary>
        /// The distance from the start of the curve to its first crossing with the cutting curves, or null.
        /// </summary>
        public static double? GetFirstHitDistance(Curve curve, List<Curve> cuttingCurves)
        {
            var hits = cuttingCurves
                .Select(x => curve.GetIntersectPointFirst(x))
                .Where(x => x != null)
                .Select(x => x.DistanceTo(curve.GetEndPoint(0)))
                .Where(x => x > 1.0e-6)
                .ToList();
            return hits.Count == 0 ? (double?)null : hits.Min();
        }
    }
}
