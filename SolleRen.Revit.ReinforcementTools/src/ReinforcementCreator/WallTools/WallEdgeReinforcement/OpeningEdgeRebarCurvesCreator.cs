/*
 * Turns the edges of a wall's openings into straight rebar centre-line curves, optionally bent at
 * their ends. The constructor copies configuration, covers and wall geometry into fields and picks
 * an initial plane depth across the layer. GetOpeningsEdgeCurves is the only public entry. It
 * collects opening edges on that plane and keeps the configured sides, offsets them by the edge
 * cover, sets bend flags and extends them. It then trims them against a wall solid and hands the
 * pieces to CurveShapeGenerator for the final shift across the wall. _planeDist and the two solids
 * are shared mutable state, so the plane has to be settled before the solids are built.
 */
using Autodesk.Revit.DB.Structure;
using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Revit.ReinforcementTools.ReinforcementCreator.CommonTools;
using SolleRen.Revit.ReinforcementTools.ReinforcementCreator.DataCollectors;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Common;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Edge;
using SolleRen.Geometry;
using SolleRen.Revit.UnitUtilities;
using SolleRen.Utilities;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementCreator.WallTools.WallEdgeReinforcement
{
    /// <summary>
    /// Each instance works on one wall layer and one edge configuration. Calling
    /// GetOpeningsEdgeCurves runs the whole chain: pick the side, offset, extend, build the solids,
    /// cut, then place the bars across the wall.
    /// </summary>
    public class OpeningEdgeRebarCurvesCreator
    {
        // input
        private readonly bool _createPerimeterDoor, _createOpeningDoor;
        /// <summary>
        /// Lower and upper bounds passed to CurveShapeGenerator.FilterDoorOrWindowCurvesByWidth,
        /// which drops opening loops outside this range.
        /// </summary>
        private readonly double _minSearchDist, _maxSearchDist;
        private readonly RebarBarType _rebarBarType;
        private readonly int _count;
        /// <summary>
        /// The exterior and interior covers include half the bar diameter, so they measure to the
        /// bar axis. _endCover is the raw configured value and is compared against the cut-solid
        /// margin in GetCutCurves.
        /// </summary>
        private readonly double _ancLength, _edgeCover, _endCover, _exteriorCover, _interiorCover;
        /// <summary>
        /// Depth of the working plane across the layer. It is set in the constructor and may be
        /// changed again by GetOpeningsOriginalCurvesBySide, so it is not readonly.
        /// </summary>
        private double _planeDist;
        private readonly double _minBarLength;
        private double _minCover;
        private readonly bool _bendBarsAtEdge;
        private readonly LayerSideName _layerPosition, _itemPosition, _coverSide;
        private readonly PositionName _wallEdge;
        private readonly ExtensionName _extension;

        /// <summary>
        /// Source of every geometric query: wall directions, layer sizes, opening and perimeter
        /// loops, and conversion of loops into RebarCurve objects.
        /// </summary>
        private readonly WallDataCollector _elementData;
        private readonly XYZ _wallNormal, _faceNormal, _horWallDirection, _verWallDirection;
        private readonly double _layerWidth, _wallLength, _wallHeight;
        /// <summary>
        /// Built lazily by GetWallSolids and kept for the instance's lifetime. _wallSolidByCover is
        /// the wall shrunk by _minCover and is preferred for cutting whenever it exists.
        /// </summary>
        private Solid _wallSolid, _wallSolidByCover;
        private readonly double _barDiam;

        private readonly OwnerProperty _owner;
        /// <summary>
        /// Plane depth as the constructor chose it, kept before any cover-side change. The final
        /// offset step needs both this value and the current _planeDist.
        /// </summary>
        private readonly double _originPlaneDist;

        /// <summary>
        /// Reads configuration and wall data only; no geometry is produced until
        /// GetOpeningsEdgeCurves is called.
        /// </summary>
        public OpeningEdgeRebarCurvesCreator(WallDataCollector elementData, ExtendEdgeItemInConfig config, RebarBarType rebarBarType, CommonSettings commonSettings, OwnerProperty owner)
        {
            _owner = owner;
            // Both flags are true only for the DoorEdge owner. Each is later passed together with
            // its negation, so a call asks for either doors or windows, never both.
            _createPerimeterDoor = (_owner == OwnerProperty.DoorEdge);
            _createOpeningDoor = (_owner == OwnerProperty.DoorEdge);

            _count = config.Count;
            _minSearchDist = config.MinSearchDist;
            _maxSearchDist = config.MaxSearchDist;
            _rebarBarType = rebarBarType;
            _wallEdge = config.WallEdge;
            _extension = config.Extension;
            _itemPosition = config.LayerSide;
            _coverSide = config.CoverSide;
            // A null bar type gives a zero diameter, so the half-diameter terms below add nothing.
            _barDiam = _rebarBarType?.BarModelDiameter ?? 0;
            _ancLength = config.AnchorageLength;
            // The edge cover is measured to the bar axis. A value under the small threshold is
            // replaced by a slightly larger fixed one, so the offset away from the opening edge is
            // never zero or negative.
            _edgeCover = config.EdgeCover + _barDiam / 2;
            if (_edgeCover < 0.000328084) _edgeCover = 0.0003608924;

            _exteriorCover = config.ExteriorCover + _barDiam / 2;
            _interiorCover = config.InteriorCover + _barDiam / 2;
            _endCover = config.EndCover;
            _minBarLength = commonSettings.MinimalRebarLength;
            _minCover = commonSettings.MinCover;
            _bendBarsAtEdge = config.BendBarsAtEdge;

            _elementData = elementData;
            _wallNormal = _elementData.WallNormal;
            _faceNormal = _elementData.FaceNormal;
            _horWallDirection = _elementData.HorizontalDirection;
            _verWallDirection = _elementData.VerticalDirection;
            _wallLength = _elementData.GetLayerLength();
            _wallHeight = _elementData.GetLayerMaxHeight();
            _layerWidth = _elementData.GetLayerWidth();
            _layerPosition = _elementData.LayerSideName;

            // A single bar follows its own item side (centre, internal or external). With several
            // bars the plane follows the layer side instead, and the centre case does not arise.
            if (config.Count == 1)
            {
                if (_itemPosition == LayerSideName.Center)
                {
                    _planeDist = _layerWidth / 2;
                }
                else if (_itemPosition == LayerSideName.Internal)
                {
                    _planeDist = _interiorCover;
                }
                else
                {
                    _planeDist = _exteriorCover;
                }
            }
            else
            {
                // Every layer side other than Internal, Default included, uses the exterior cover.
                if (_layerPosition == LayerSideName.Internal)
                {
                    _planeDist = _interiorCover;
                }
                else
                {
                    _planeDist = _exteriorCover;
                }
            }

            // Kept before GetOpeningsOriginalCurvesBySide can move _planeDist to the other face.
            _originPlaneDist = _planeDist;
        }

        /// <summary>
        /// Gets edge rebar curves geometry (curves are placed on desired edge side)
        /// for desired layer/item
        /// </summary>
        /// <returns></returns>
        private List<List<RebarCurve>> GetOpeningsOriginalCurvesBySide()
        {
            // Moves the plane when the requested cover side differs from the item or layer side,
            // unless the cover side is Default. Example: layer width 0.8, exterior cover 0.15,
            // external item, internal cover side: the plane goes from 0.15 to 0.8 − 0.15 = 0.65.
            // Because this rewrites a field, it must run before GetWallSolids, which reads
            // _planeDist.
            if (_count == 1)
            {
                // Three cases for one bar. A centre cover side means mid-layer. A centre item
                // takes the cover depth from the chosen face. Otherwise the current depth is
                // mirrored across the layer width.
                if (_itemPosition != _coverSide && _coverSide != LayerSideName.Default)
                {
                    if (_coverSide == LayerSideName.Center)
                    {
                        _planeDist = _layerWidth / 2;
                    }
                    else if (_itemPosition == LayerSideName.Center)
                    {
                        // Internal cover is measured from the far face, so it is subtracted from
                        // the width, while exterior cover is used as is.
                        _planeDist = (_coverSide == LayerSideName.External) ? _exteriorCover : _layerWidth - _interiorCover;
                    }
                    else _planeDist = _layerWidth - _planeDist;
                }
            }
            else
            {
                // Several bars use the layer side. Any non-centre mismatch mirrors the depth
                // across the layer width.
                if (_layerPosition != _coverSide && _coverSide != LayerSideName.Default)
                {
                    if (_coverSide == LayerSideName.Center)
                    {
                        _planeDist = _layerWidth / 2;
                    }
                    else _planeDist = _layerWidth - _planeDist;
                }
            }

            var openingsRebCurves = new List<List<RebarCurve>>();
            // Plain openings get their loops from the general opening query. Doors and windows
            // come from two separate queries: one for openings cut into the perimeter and one for
            // openings inside it.
            if (_owner == OwnerProperty.OpeningEdge)
            {
                var curvesNoDoors = _elementData.GetOpeningsCurvesNoDoorsNoWindows(_planeDist, false);
                // Iterates backwards so that RemoveAt does not shift the indices still to be
                // visited.
                for (int i = curvesNoDoors.Count - 1; i >= 0; i--)
                {
                    // verify if openings are a circle
                    if (curvesNoDoors[i].All(x => x is Arc)
                        && CurveShapeGenerator.DoesCurvesFormACircle(curvesNoDoors[i]))
                    {
                        // A loop made only of arcs that form a circle is replaced by a square
                        // aligned with the wall's horizontal and vertical directions, so straight
                        // edge bars can be placed around it.
                        var convCurves = CurveShapeGenerator.GetSquareFromCircle(curvesNoDoors[i], _horWallDirection, _verWallDirection);
                        curvesNoDoors[i] = convCurves;
                    }
                    else if (curvesNoDoors[i].Any(x => x is Arc))
                    {
                        // Any other loop that contains an arc cannot be handled with straight edge
                        // bars and is dropped.
                        curvesNoDoors.RemoveAt(i);
                    }
                }

                // Converts each remaining loop into RebarCurve objects that carry a Side, a
                // CrossVector and bend flags, all used by the later steps.
                curvesNoDoors.ForEach(x => openingsRebCurves.Add(_elementData.GetRebarCurves(x, false)));
            }
            else
            {
                // The second argument 0 and the trailing true are passed exactly as shown. The
                // door flag and its negation choose between door and window loops.
                openingsRebCurves.AddRange(_elementData.GetPerimeterDoorOrWindowCurves(_planeDist, 0, _createPerimeterDoor, !_createPerimeterDoor));
                openingsRebCurves.AddRange(_elementData.GetOpeningsDoorOrWindowCurves(_planeDist, _createOpeningDoor, !_createOpeningDoor, true));
            }

            // Filters the list in place, so the emptiness check after it sees what survived the
            // width bounds.
            CurveShapeGenerator.FilterDoorOrWindowCurvesByWidth(openingsRebCurves, _minSearchDist, _maxSearchDist);
            // An empty result here, or no opening at all, ends the chain early with an empty list.
            if (!openingsRebCurves.Any()) return new List<List<RebarCurve>>();

            var curvesList = new List<List<RebarCurve>>();
            foreach (var tempList in openingsRebCurves)
            {
                List<RebarCurve> curvesToAdd;
                // TopAndBottom and LeftAndRight keep two opposite sides of each opening. Any other
                // edge value keeps only curves whose Side equals it.
                if (_wallEdge == PositionName.TopAndBottom)
                {
                    curvesToAdd = tempList.FindAll(x => x.Side == PositionName.Bottom || x.Side == PositionName.Top);
                }
                else if (_wallEdge == PositionName.LeftAndRight)
                {
                    curvesToAdd = tempList.FindAll(x => x.Side == PositionName.Left || x.Side == PositionName.Right);
                }
                else curvesToAdd = tempList.FindAll(x => x.Side == _wallEdge);
                // Openings with no curve on the wanted sides are left out, so every group returned
                // is non-empty.
                if (curvesToAdd.Any()) curvesList.Add(curvesToAdd);
            }

            return curvesList;
        }

        /// <summary>
        /// Gets edge rebar curves geometry with extensions
        /// </summary>
        /// <returns></returns>
        private List<List<RebarCurve>> GetExtendedOpeningsCurves()
        {
            // The steps run in a fixed order: pick the side, offset by edge cover, set bend flags,
            // extend. Extension lengths are applied to the curves after they have been offset.
            var curvesList = GetOpeningsOriginalCurvesBySide();
            if (!curvesList.Any()) return curvesList;

            // ofset curves by bar distance to edge
            curvesList = GetOffsetRebarCurvesByEdgeCover(curvesList);

            // set rebar curve Bend parameter
            SetRebarCurveBendParameter(curvesList);

            var extendedList = new List<List<RebarCurve>>();
            // Ends that run to a wall boundary are lengthened by the full wall height or length,
            // which is always enough to reach it. GetCutCurves later trims the overshoot at the
            // solid. Ends with anchorage get _ancLength. An enum value with no case leaves the
            // result empty.
            switch (_extension)
            {
                case ExtensionName.Extension:
                    // Both ends get anchorage length, matching BendAtStart and BendAtEnd both
                    // being true for this option.
                    extendedList = GetExtendedRebarCurves(curvesList, _ancLength, _ancLength);
                    break;
                case ExtensionName.ToBottom:
                    // Only Left and Right curves are extended. Left curves get the long extension
                    // at their end and Right curves at their start; other sides keep their offset
                    // length.
                    foreach (List<RebarCurve> curves in curvesList)
                    {
                        for (int i = 0; i < curves.Count; i++)
                        {
                            if (curves[i].Side == PositionName.Left)
                            {
                                // The end that gets the wall height is the one
                                // SetRebarCurveBendParameter marks as not bent. The anchorage end
                                // is the one marked bent.
                                curves[i] = GetExtendedRebarCurve(curves[i], _ancLength, _wallHeight);
                            }
                            else if (curves[i].Side == PositionName.Right)
                            {
                                curves[i] = GetExtendedRebarCurve(curves[i], _wallHeight, _ancLength);
                            }
                        }
                    }

                    extendedList = curvesList;
                    break;
                case ExtensionName.ToTop:
                    // Mirror of ToBottom: the long extension moves to the Left curve's start and
                    // the Right curve's end.
                    foreach (List<RebarCurve> curves in curvesList)
                    {
                        for (int i = 0; i < curves.Count; i++)
                        {
                            if (curves[i].Side == PositionName.Left)
                            {
                                curves[i] = GetExtendedRebarCurve(curves[i], _wallHeight, _ancLength);
                            }
                            else if (curves[i].Side == PositionName.Right)
                            {
                                curves[i] = GetExtendedRebarCurve(curves[i], _ancLength, _wallHeight);
                            }
                        }
                    }

                    extendedList = curvesList;
                    break;
                case ExtensionName.ToLeft:
                    // Horizontal sides only. Bottom curves get the wall length at their start and
                    // Top curves at their end. ToRight below swaps these ends.
                    foreach (List<RebarCurve> curves in curvesList)
                    {
                        for (int i = 0; i < curves.Count; i++)
                        {
                            if (curves[i].Side == PositionName.Bottom)
                            {
                                curves[i] = GetExtendedRebarCurve(curves[i], _wallLength, _ancLength);
                            }
                            else if (curves[i].Side == PositionName.Top)
                            {
                                curves[i] = GetExtendedRebarCurve(curves[i], _ancLength, _wallLength);
                            }
                        }
                    }

                    extendedList = curvesList;
                    break;
                case ExtensionName.ToRight:
                    foreach (List<RebarCurve> curves in curvesList)
                    {
                        for (int i = 0; i < curves.Count; i++)
                        {
                            if (curves[i].Side == PositionName.Bottom)
                            {
                                curves[i] = GetExtendedRebarCurve(curves[i], _ancLength, _wallLength);
                            }
                            else if (curves[i].Side == PositionName.Top)
                            {
                                curves[i] = GetExtendedRebarCurve(curves[i], _wallLength, _ancLength);
                            }
                        }
                    }

                    extendedList = curvesList;
                    break;
                case ExtensionName.TopToBottom:
                    // Both ends run far past the wall so that only the solid cut decides the bar
                    // ends. The bend flags for these options are both false.
                    extendedList = GetExtendedRebarCurves(curvesList, _wallHeight, _wallHeight);
                    break;
                case ExtensionName.LeftToRight:
                    extendedList = GetExtendedRebarCurves(curvesList, _wallLength, _wallLength);
                    break;
            }

            // The lists hold the same RebarCurve objects that were offset and flagged earlier, now
            // with lengthened geometry.
            return extendedList;
        }

        /// <summary>
        /// Gets final geometries for edge to openings rebars (not visible in revit)
        /// </summary>
        /// <returns></returns>
        public List<List<Curve>> GetOpeningsEdgeCurves()
        {
            // GetExtendedOpeningsCurves must come first, because it may change _planeDist, and
            // GetWallSolids builds its solids on that plane.
            var extendedList = GetExtendedOpeningsCurves();
            GetWallSolids();
            List<List<Curve>> cutCurves;
            // When the cover-shrunk solid exists, cutting against it already leaves _minCover at
            // each trimmed end. Otherwise the full solid is used and GetCutCurves trims the cover
            // itself.
            if (_wallSolidByCover != null)
            {
                cutCurves = GetCutCurves(extendedList, _wallSolidByCover);
            }
            else
            {
                cutCurves = GetCutCurves(extendedList, _wallSolid);
            }

            // Both the original and the current plane depth are passed, so the helper can place
            // the cut curves at the final depth for the item and cover side.
            cutCurves = CurveShapeGenerator.GetOffsetCurvesByCoverSideInWall(cutCurves, _count, _coverSide, _itemPosition, _layerPosition, _wallNormal, _layerWidth, _exteriorCover, _interiorCover, _originPlaneDist, _planeDist);

            return cutCurves;
        }

        /// <summary>
        /// Builds each solid only once. Later calls on the same instance reuse the cached solids
        /// even if _planeDist has changed since.
        /// </summary>
        private void GetWallSolids()
        {
            if (_wallSolid == null)
            {
                // The perimeter loop is added as the last element of the opening loop list, so the
                // inflation helper receives every boundary loop in one collection.
                var profCurves = _elementData.GetPerimeterProfileOnPlane(_planeDist, false).ToList();
                var openCurves = _elementData.GetOpeningsCurvesOnPlane(_planeDist);
                // INFO: to avoid curves point inside the wall boundary
                profCurves = CurveShapeGenerator.GetCurvesOffsetByDirection(profCurves, _planeDist, _faceNormal);
                openCurves = CurveShapeGenerator.GetCurvesOffsetByDirection(openCurves, _planeDist, _faceNormal);
                openCurves.Add(profCurves);

                // Loops are moved back along the face normal by the plane depth, then extruded the
                // other way by the layer width. The solid therefore spans the whole layer
                // thickness.
                _wallSolid = SolidUtilities.GetInflatedSolid(openCurves, _faceNormal.Negate(), _layerWidth, true);
            }

            if (_wallSolidByCover == null)
            {
                // Same construction as above, but the perimeter is shrunk and the openings grown
                // by _minCover, so the solid's boundary lies one minimum cover inside the
                // concrete.
                var profCurves = _elementData.GetOffsetInsideWallPerimeterOnPlane(_minCover, _planeDist, false).ToList();
                var openCurves = _elementData.GetOffsetOpeningsCurvesOnPlane(_minCover, _planeDist);
                // INFO: to avoid curves point inside the wall boundary
                profCurves = CurveShapeGenerator.GetCurvesOffsetByDirection(profCurves, _planeDist, _faceNormal);
                openCurves = CurveShapeGenerator.GetCurvesOffsetByDirection(openCurves, _planeDist, _faceNormal);
                openCurves.Add(profCurves);

                _wallSolidByCover = SolidUtilities.GetInflatedSolid(openCurves, _faceNormal.Negate(), _layerWidth, true);
            }
        }

        /// <summary>
        /// Moves each curve by the edge cover along its CrossVector, in place. The returned list is
        /// the same instance that was passed in.
        /// </summary>
        private List<List<RebarCurve>> GetOffsetRebarCurvesByEdgeCover(List<List<RebarCurve>> curvesList)
        {
            foreach (var opening in curvesList)
            {
                if (opening.Count > 0)
                {
                    for (int i = 0; i < opening.Count; i++)
                    {
                        // direction check
                        opening[i].Curve = CurveShapeGenerator.OffsetCurveByDirection(opening[i].Curve, opening[i].CrossVector, _edgeCover);
                    }
                }
            }

            return curvesList;
        }

        /// <summary>
        /// Cuts each curve by the solid, applies end cover to the pieces, optionally adds bends,
        /// and keeps only bars at least _minBarLength long. Pieces of one curve that are added as
        /// separate lists become separate bars.
        /// </summary>
        private List<List<Curve>> GetCutCurves(List<List<RebarCurve>> originalCurves, Solid cutSolid)
        {
            // Exactly one margin applies. cover is the margin already built into the cut solid.
            // cutCover is what must still be removed at cut points that lie inside an opening when
            // the full solid is used.
            var cover = (_wallSolidByCover != null) ? _minCover : 0;
            var cutCover = (_wallSolidByCover != null) ? 0 : _minCover;

            var cutCurves = new List<List<Curve>>();

            foreach (var orig in originalCurves)
            {
                foreach (var crv in orig)
                {
                    // No pieces means the curve lies wholly outside the solid and gives no bar.
                    // One piece is a continuous run. Several pieces mean the curve crosses
                    // openings.
                    var tempList = CurveShapeGenerator.GetCutCurvesBySolid(crv.Curve, cutSolid);
                    if (tempList.Count == 1)
                    {
                        // A matching end point means that end was not trimmed by the solid, so it
                        // lies inside the concrete and its distance to the boundary is not yet
                        // known.
                        var isStartPointEqual = PointUtils.IsTwoPointsEqual(crv.Curve.GetEndPoint(0), tempList[0].GetEndPoint(0));
                        var isEndPointEqual = PointUtils.IsTwoPointsEqual(crv.Curve.GetEndPoint(1), tempList[0].GetEndPoint(1));
                        // Keeps the piece if the solid margin already meets the end cover, or if
                        // the piece can lose the extra cover at both ends. Example: cover 0.1, end
                        // cover 0.15: the piece needs length 0.1 or more and loses 0.05 per
                        // trimmed end.
                        if (cover - _endCover >= 0 || tempList[0].Length >= System.Math.Abs(2 * (cover - _endCover)))
                        {
                            // The extra shortening is needed only when the end cover is larger
                            // than the margin built into the solid.
                            if (_endCover - cover > 0)
                            {
                                if (isStartPointEqual && isEndPointEqual)
                                {
                                    // For an untrimmed end, the piece is lengthened by the missing
                                    // cover and cut again. The part that pokes out of the solid
                                    // tells how far to pull that end back. Zero means the end is
                                    // already far enough inside.
                                    var extendedCut = CurveUtils.LenthenCurve(tempList[0], _endCover - cover, _endCover - cover);
                                    var cout = CurveShapeGenerator.GetCutCurvesBySolid(extendedCut, cutSolid);
                                    // cout[0] is the first piece of the recut, so its start and
                                    // end are compared with the lengthened curve's own ends.
                                    var startExtLength = System.Math.Abs(extendedCut.GetEndPoint(0).DistanceTo(cout[0].GetEndPoint(0)));
                                    var endExtLength = System.Math.Abs(extendedCut.GetEndPoint(1).DistanceTo(cout[0].GetEndPoint(1)));

                                    // Each untrimmed end is pulled back only by the amount its
                                    // extension left the solid. An end that stayed inside keeps
                                    // its position.
                                    if (!DoubleUtilities.IsZero(startExtLength) && !DoubleUtilities.IsZero(endExtLength))
                                    {
                                        tempList[0] = CurveUtils.LenthenCurve(tempList[0], -startExtLength, -endExtLength);
                                    }
                                    else if (startExtLength != 0)
                                    {
                                        tempList[0] = CurveUtils.LenthenCurve(tempList[0], -startExtLength, 0);
                                    }
                                    else if (endExtLength != 0)
                                    {
                                        tempList[0] = CurveUtils.LenthenCurve(tempList[0], 0, -endExtLength);
                                    }
                                }
                                else if (isStartPointEqual && !isEndPointEqual)
                                {
                                    // Untrimmed start, trimmed end: the start is tested by
                                    // recutting, and the end is simply shortened by the missing
                                    // cover, since a negative value shortens.
                                    var extendedCut = CurveUtils.LenthenCurve(tempList[0], _endCover - cover, 0);
                                    var cout = CurveShapeGenerator.GetCutCurvesBySolid(extendedCut, cutSolid);
                                    var startExtLength = System.Math.Abs(extendedCut.GetEndPoint(0).DistanceTo(cout[0].GetEndPoint(0)));
                                    if (!DoubleUtilities.IsZero(startExtLength))
                                    {
                                        // cover − _endCover is negative here, so this shortens the
                                        // end that the solid already trimmed.
                                        tempList[0] = CurveUtils.LenthenCurve(tempList[0], -startExtLength, cover - _endCover);
                                    }
                                    else
                                    {
                                        tempList[0] = CurveUtils.LenthenCurve(tempList[0], 0, cover - _endCover);
                                    }
                                }
                                else if (!isStartPointEqual && isEndPointEqual)
                                {
                                    var extendedCut = CurveUtils.LenthenCurve(tempList[0], 0, _endCover - cover);
                                    var cout = CurveShapeGenerator.GetCutCurvesBySolid(extendedCut, cutSolid);
                                    var endExtLength = System.Math.Abs(extendedCut.GetEndPoint(1).DistanceTo(cout[0].GetEndPoint(1)));
                                    if (!DoubleUtilities.IsZero(endExtLength))
                                    {
                                        tempList[0] = CurveUtils.LenthenCurve(tempList[0], cover - _endCover, -endExtLength);
                                    }
                                    else
                                    {
                                        tempList[0] = CurveUtils.LenthenCurve(tempList[0], cover - _endCover, 0);
                                    }
                                }
                                else
                                {
                                    // Both ends were trimmed by the solid, so both are shortened
                                    // by the missing cover without recutting.
                                    tempList[0] = CurveUtils.LenthenCurve(tempList[0], cover - _endCover, cover - _endCover);
                                }

                            }

                            // With bending, the minimum-length check uses the sum of all segments,
                            // legs included.
                            if (_bendBarsAtEdge)
                            {
                                tempList = GetBentCutCurves(cutSolid, crv, tempList[0], true, true);
                                var bentBarLength = 0.0;
                                tempList.ForEach(x => bentBarLength += x.Length);
                                // The whole bent chain is added as one list, so legs and straight
                                // part form one bar.
                                if (bentBarLength >= _minBarLength) cutCurves.Add(tempList);
                            }
                            else if (tempList[0].Length >= _minBarLength) cutCurves.Add(tempList);
                        }
                        else
                        {
                            // A piece too short to take the end cover is discarded.
                            tempList.Clear();
                        }

                    }
                    else if (tempList.Count > 1)
                    {
                        // Iterates backwards so that RemoveAt leaves the lower indices untouched.
                        // Only the first piece can hold the original start and only the final one
                        // the original end.
                        for (int i = tempList.Count - 1; i >= 0; i--)
                        {
                            // The first piece's end lies at an opening. It loses cutCover there,
                            // and bending is allowed only at its start.
                            if (i == 0)
                            {
                                var isStartPointEqual = PointUtils.IsTwoPointsEqual(crv.Curve.GetEndPoint(0), tempList[i].GetEndPoint(0));
                                if (cover - _endCover >= 0 || tempList[i].Length >= System.Math.Abs(2 * (cover - _endCover)))
                                {
                                    if (_endCover - cover > 0)
                                    {
                                        if (isStartPointEqual)
                                        {
                                            var extendedCut = CurveUtils.LenthenCurve(tempList[i], _endCover - cover, 0);
                                            var cout = CurveShapeGenerator.GetCutCurvesBySolid(extendedCut, cutSolid);
                                            var startExtLength = System.Math.Abs(extendedCut.GetEndPoint(0).DistanceTo(cout[0].GetEndPoint(0)));
                                            if (startExtLength != 0)
                                            {
                                                // After the recut test the start is pulled back, and
                                                // the opening-side end loses cutCover in the same
                                                // call.
                                                tempList[i] = CurveUtils.LenthenCurve(tempList[i], -startExtLength, -cutCover);
                                            }
                                        }
                                        else
                                        {
                                            // A start trimmed by the solid is shortened by the
                                            // missing cover. The opening-side end is trimmed by
                                            // cutCover.
                                            tempList[i] = CurveUtils.LenthenCurve(tempList[i], cover - _endCover, -cutCover);
                                        }
                                    }
                                    // Bends are requested only at the start, because the end of
                                    // this piece faces an opening.
                                    if (_bendBarsAtEdge)
                                    {
                                        var bentList = GetBentCutCurves(cutSolid, crv, tempList[i], true, false);
                                        var bentBarLength = 0.0;
                                        bentList.ForEach(x => bentBarLength += x.Length);
                                        if (bentBarLength >= _minBarLength) cutCurves.Add(bentList);
                                    }
                                    else if (tempList[i].Length >= _minBarLength) cutCurves.Add(new List<Curve> { tempList[i] });
                                }
                                else
                                {
                                    tempList.RemoveAt(i);
                                }
                            }
                            else if (i == tempList.Count - 1)
                            {
                                // Mirror of the first-piece branch: the start faces an opening and
                                // loses cutCover, and the original end is checked for end cover
                                // and may bend.
                                var isEndPointEqual = PointUtils.IsTwoPointsEqual(crv.Curve.GetEndPoint(1), tempList[i].GetEndPoint(1));
                                if (cover - _endCover >= 0 || tempList[i].Length >= System.Math.Abs(2 * (cover - _endCover)))
                                {
                                    if (_endCover - cover > 0)
                                    {
                                        if (isEndPointEqual)
                                        {
                                            var extendedCut = CurveUtils.LenthenCurve(tempList[i], 0, _endCover - cover);
                                            var cout = CurveShapeGenerator.GetCutCurvesBySolid(extendedCut, cutSolid);
                                            var endExtLength = System.Math.Abs(extendedCut.GetEndPoint(1).DistanceTo(cout[0].GetEndPoint(1)));
                                            if (!DoubleUtilities.IsZero(endExtLength))
                                            {
                                                // The opening-side start loses cutCover, and the end
                                                // is pulled back by the amount its extension left
                                                // the solid.
                                                tempList[i] = CurveUtils.LenthenCurve(tempList[i], -cutCover, -endExtLength);
                                            }
                                        }
                                        else
                                        {
                                            tempList[i] = CurveUtils.LenthenCurve(tempList[i], -cutCover, cover - _endCover);
                                        }
                                    }

                                    if (_bendBarsAtEdge)
                                    {
                                        // Bends are requested only at the end, because the start
                                        // of this piece faces an opening.
                                        var bentList = GetBentCutCurves(cutSolid, crv, tempList[i], false, true);
                                        var bentBarLength = 0.0;
                                        bentList.ForEach(x => bentBarLength += x.Length);
                                        if (bentBarLength >= _minBarLength) cutCurves.Add(bentList);
                                    }
                                    else if (tempList[i].Length >= _minBarLength) cutCurves.Add(new List<Curve> { tempList[i] });
                                }
                                else
                                {
                                    tempList.RemoveAt(i);
                                }
                            }
                            else
                            {
                                // Middle pieces lie between two openings. They get no end cover
                                // and no bends; when the full solid was used, cutCover is removed
                                // at both ends.
                                if (cutCover != 0)
                                {
                                    // A piece shorter than twice cutCover would become negative
                                    // after trimming, so it is dropped instead.
                                    if (tempList[i].Length >= System.Math.Abs(2 * cutCover))
                                    {
                                        tempList[i] = CurveUtils.LenthenCurve(tempList[i], -cutCover, -cutCover);
                                        if (tempList[i].Length >= _minBarLength) cutCurves.Add(new List<Curve> { tempList[i] });
                                    }
                                    else
                                    {
                                        tempList.RemoveAt(i);
                                    }
                                }
                                else if (tempList[i].Length >= _minBarLength) cutCurves.Add(new List<Curve> { tempList[i] });
                            }
                        }
                    }
                }
            }

            return cutCurves;
        }

        /// <summary>
        /// Lengthens every curve in place by the same start and end amounts and returns the same
        /// outer list.
        /// </summary>
        private List<List<RebarCurve>> GetExtendedRebarCurves(List<List<RebarCurve>> curvesList, double startExtension, double endExtension)
        {
            foreach (var curves in curvesList)
            {
                for (int i = 0; i < curves.Count(); i++)
                {
                    curves[i] = GetExtendedRebarCurve(curves[i], startExtension, endExtension);
                }
            }

            return curvesList;
        }

        /// <summary>
        /// Replaces the geometry on the passed RebarCurve itself. Callers storing the return value
        /// get the same object back.
        /// </summary>
        private RebarCurve GetExtendedRebarCurve(RebarCurve rebCurve, double startExtension, double endExtension)
        {
            rebCurve.Curve = CurveUtils.LenthenCurve(rebCurve.Curve, startExtension, endExtension);
            return rebCurve;
        }

        /// <summary>
        /// Builds the bar's segment chain: an optional leg at the start, the straight piece and an
        /// optional leg at the end. The helper decides the final leg geometry against the solid.
        /// </summary>
        private List<Curve> GetBentCutCurves(Solid solid, RebarCurve originCurve, Curve cutCurve, bool bendAtStart, bool bendAtEnd)
        {
            var cutCurves = new List<Curve>();

            // The leg direction depends on the opening side: Bottom uses minus vertical, Top uses
            // vertical, Right uses horizontal, and any other side uses minus horizontal.
            var vector = (originCurve.Side == PositionName.Bottom) ? _verWallDirection.Negate() :
                ((originCurve.Side == PositionName.Top) ? _verWallDirection : (
                    (originCurve.Side == PositionName.Right) ? _horWallDirection : _horWallDirection.Negate()));
            var cutDirection = vector.Negate();

            // A leg is made only when the caller allows it and the curve's bend flag is set. Its
            // length starts as the distance from the extended curve's end to the cut piece's end,
            // which is how much the cut removed.
            var startBendLength = (bendAtStart && originCurve.BendAtStart) ? PointUtils.GetDistance(originCurve.Curve.GetEndPoint(0), cutCurve.GetEndPoint(0), 0) : 0;
            var endBendLength = (bendAtEnd && originCurve.BendAtEnd) ? PointUtils.GetDistance(originCurve.Curve.GetEndPoint(1), cutCurve.GetEndPoint(1), 0) : 0;

            Curve curveStart = null;
            Curve curveEnd = null;

            if (!DoubleUtilities.IsZero(startBendLength))
            {
                // Example: anchorage 0.5, removed length 0.8, bar diameter 0.04. The leg is capped
                // to 0.5 and then reduced to 0.48, and the straight piece loses 0.02 at that end.
                if (startBendLength > _ancLength) startBendLength = _ancLength; // max bending length for start point
                startBendLength -= _barDiam / 2;// dimension adjust
                // The straight piece is shortened by half a bar diameter, so the leg and the
                // straight part meet at bar axes rather than overlapping.
                cutCurve = CurveUtils.LenthenCurve(cutCurve, -_barDiam / 2, 0);
                // The leg is built from the start point outward and then reversed, so it runs
                // toward the straight piece and the chain keeps one direction.
                curveStart = CurveUtils.GetCurveFromPointByDirection(cutCurve.GetEndPoint(0), startBendLength, vector).CreateReversed();
            }

            if (!DoubleUtilities.IsZero(endBendLength))
            {
                if (endBendLength > _ancLength) endBendLength = _ancLength; // max bending length for end point
                endBendLength -= _barDiam / 2;// dimension adjust
                cutCurve = CurveUtils.LenthenCurve(cutCurve, 0, -_barDiam / 2);
                curveEnd = CurveUtils.GetCurveFromPointByDirection(cutCurve.GetEndPoint(1), endBendLength, vector);
            }

            // Same rule as cover in GetCutCurves: the margin is already inside the solid only when
            // the cover-shrunk solid exists.
            var cout = (_wallSolidByCover != null) ? _minCover : 0;

            // start at wall edge bend logic
            cutCurves = CurveShapeGenerator.GetBentCutCurveAtOneEnd(curveStart, cutCurve, solid, startBendLength, cutDirection, cout, _endCover, 0, _rebarBarType.StandardBendDiameter, cutCurves);

            // add middle rebar piece
            cutCurves.Add(cutCurve);

            // end at wall edge bend logic
            cutCurves = CurveShapeGenerator.GetBentCutCurveAtOneEnd(curveEnd, cutCurve, solid, endBendLength, cutDirection, cout, _endCover, 1, _rebarBarType.StandardBendDiameter, cutCurves);

            return cutCurves;
        }

        /// <summary>
        /// Marks which ends may bend, matching the extensions in GetExtendedOpeningsCurves. An end
        /// extended by anchorage is marked true and an end extended to a wall boundary is marked
        /// false.
        /// </summary>
        private void SetRebarCurveBendParameter(List<List<RebarCurve>> rebCurves)
        {
            foreach (var opening in rebCurves)
            {
                foreach (var crv in opening)
                {
                    // Curves on sides that an option does not handle keep whatever flags they
                    // already had.
                    switch (_extension)
                    {
                        // Both ends carry anchorage extensions, so both may bend at the wall edge.
                        case ExtensionName.Extension:
                            crv.BendAtStart = true;
                            crv.BendAtEnd = true;
                            break;
                        // The left curve's anchorage is at its start and the right curve's at its
                        // end, which are the ends flagged true.
                        case ExtensionName.ToBottom:
                            if (crv.Side == PositionName.Left)
                            {
                                crv.BendAtStart = true;
                                crv.BendAtEnd = false;
                            }
                            else if (crv.Side == PositionName.Right)
                            {
                                crv.BendAtStart = false;
                                crv.BendAtEnd = true;
                            }
                            break;
                        case ExtensionName.ToTop:
                            if (crv.Side == PositionName.Left)
                            {
                                crv.BendAtStart = false;
                                crv.BendAtEnd = true;
                            }
                            else if (crv.Side == PositionName.Right)
                            {
                                crv.BendAtStart = true;
                                crv.BendAtEnd = false;
                            }
                            break;
                        case ExtensionName.ToLeft:
                            if (crv.Side == PositionName.Bottom)
                            {
                                crv.BendAtStart = false;
                                crv.BendAtEnd = true;
                            }
                            else if (crv.Side == PositionName.Top)
                            {
                                crv.BendAtStart = true;
                                crv.BendAtEnd = false;
                            }
                            break;
                        case ExtensionName.ToRight:
                            if (crv.Side == PositionName.Bottom)
                            {
                                crv.BendAtStart = true;
                                crv.BendAtEnd = false;
                            }
                            else if (crv.Side == PositionName.Top)
                            {
                                crv.BendAtStart = false;
                                crv.BendAtEnd = true;
                            }
                            break;
                        // Both ends run to wall boundaries, so neither bends. LeftToRight below is
                        // handled the same way.
                        case ExtensionName.TopToBottom:
                            crv.BendAtStart = false;
                            crv.BendAtEnd = false;
                            break;
                        case ExtensionName.LeftToRight:
                            crv.BendAtStart = false;
                            crv.BendAtEnd = false;
                            break;
                    }
                }
            }
        }
    }
}
