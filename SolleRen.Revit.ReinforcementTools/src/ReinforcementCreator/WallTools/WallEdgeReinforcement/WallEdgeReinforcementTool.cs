/*
 * Builds edge reinforcement for one wall in five passes: opening edges, door edges, window edges,
 * perimeter edges and additional edges, each driven by its own list of side-setting items. For
 * each item it reaches with a nonzero count, the bar type is resolved, then the bar curves are
 * computed inside a sub-transaction that is rolled back, and only after that are the bars created
 * in the document through GetRebar or GetRebarGroup. Those two helpers take the document, wall,
 * bar type and wall normal from static fields rather than from arguments. CreateStraightEdgeRebar
 * writes those fields just before each helper call, so that order must be kept. Created bars can
 * be numbered into a partition, are gathered into one list of groups, and then get host-face
 * constraints and view visibility settings.
 */
using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Revit.ReinforcementTools.ReinforcementCreator.CommonTools;
using SolleRen.Revit.ReinforcementTools.ReinforcementCreator.DataCollectors;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Common;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Edge;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModelHybrid;
using SolleRen.Revit.ReinforcementTools.Services;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using System.Collections.Generic;
using System.Linq;
using Ac.Mui;
using SolleRen.Geometry;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementCreator.WallTools.WallEdgeReinforcement;

/// <summary>
/// Holds no instance state: every field is static and is overwritten by each
/// CreateStraightEdgeRebar call. One call's document, wall and bar type therefore replace the
/// previous call's, and two calls must not run interleaved.
/// </summary>
public class WallEdgeReinforcementTool
{
    /// <summary>
    /// Normal reported by the most recent WallDataCollector that this class reads it from. It is
    /// consumed by CreateRebar and GetCurvesGroupData, so it has to be refreshed for an item before
    /// that item's bars are built.
    /// </summary>
    private static XYZ _wallNormal = null;
    /// <summary>
    /// Rebar numbering schema of the current document. It is fetched at the start of every call and
    /// used to put each item's bars into the partition named in the common settings.
    /// </summary>
    private static NumberingSchema _rebarNrSchema = null;
    /// <summary>
    /// Document in which the sub-transactions run and the bars are created; the helpers read it
    /// from here.
    /// </summary>
    private static Document _doc;
    /// <summary>
    /// Host element for every created bar and for the existing-rebar check. In the additional-edge
    /// pass the curves come from wall parts, but the bars are still hosted on this wall.
    /// </summary>
    private static Element _wall;

    /// <summary>
    /// Style and hook settings handed to every RebarCreatorData. Nothing in this class assigns
    /// them, so each bar is built with the standard style, null hook types and right-hand
    /// orientations.
    /// </summary>
    private static RebarStyle _rebarStyle = RebarStyle.Standard;
    /// <summary>
    /// Bar type of the item being processed. It is replaced for each item before any helper runs,
    /// so GetRebar and GetRebarGroup build with the current item's type.
    /// </summary>
    private static RebarBarType _rebarBarType = null;
    private static RebarHookType _rebarStartHookType = null;
    private static RebarHookType _rebarEndHookType = null;
    private static RebarHookOrientation _rebarStartHookOrient = RebarHookOrientation.Right;
    private static RebarHookOrientation _rebarEndHookOrient = RebarHookOrientation.Right;
    /// <summary>
    /// Layer configuration passed to every WallDataCollector and to GetPartsByLayer.
    /// </summary>
    private static HostObjectLayerConfigVM _layerInfo;
    /// <summary>
    /// Receives one owner list for each helper call that produced bars, in creation order. It is
    /// reset at the start of each CreateStraightEdgeRebar call, so it describes only that call's
    /// bars.
    /// </summary>
    public static List<List<OwnerProperty>> RebarOwners { get; private set; }


    /// <summary>
    /// Returns a list of bar groups, each holding the bars made by one helper call, with empty
    /// groups left out. Returns null when the user cancels a missing-bar-type warning, so callers
    /// must tell null (cancelled) apart from an empty list (nothing made). With partialUpdate
    /// false, every category with items runs; with it true, a category runs only if its flag on
    /// WallReinforcementCreator.PartialUpdateVM is set.
    /// </summary>
    public static List<List<Rebar>> CreateStraightEdgeRebar(UIDocument uiDoc, Element wall,
         WallEdgeReinforcementConfiguration config, HostObjectLayerConfigVM layerInfo, CommonSettings commonSettings,
        bool partialUpdate = false)
    {
        // Written first because the helpers called below read _doc, _wall and _layerInfo from the
        // static fields, not from parameters.
        _doc = uiDoc.Document;
        _wall = wall;
        _layerInfo = layerInfo;
        // Looked up on every call because the document can differ from one call to the next.
        _rebarNrSchema =
            NumberingSchema.GetNumberingSchema(_doc, NumberingSchemaTypes.StructuralNumberingSchemas.Rebar);
        List<List<Rebar>> rebarAll = new();
        // Rebuilt here so owners from an earlier call do not mix with this one; both helpers
        // append to it.
        RebarOwners = new List<List<OwnerProperty>>();

        // The opening pass runs when items exist and either this is a full run or a partial update
        // with UpdateOpenEdgeRebar set. The single & binds tighter than &&, so the second half
        // reads (items present and partialUpdate) and flag. For example, partialUpdate true with
        // the flag false skips this pass.
        if ((config.OpeningsSettings.SideSettings.Items.Count != 0 && !partialUpdate) ||
            (config.OpeningsSettings.SideSettings.Items.Count != 0 & partialUpdate &&
             WallReinforcementCreator.PartialUpdateVM.UpdateOpenEdgeRebar))
        {
            // Items are handled in list order. Each item produces its own groups in rebarAll and
            // its own partition assignment.
            foreach (var item in config.OpeningsSettings.SideSettings.Items)
            {
                // A zero count yields no bars, so the item is skipped before its bar type is
                // resolved and no warning is shown for it.
                if (item.Count != 0)
                {
                    // Resolved before the curves are computed because the curve creators take the
                    // bar type as an argument, as do the helpers through _rebarBarType.
                    _rebarBarType = RebarCreator.GetRebarBarType(_doc, item.RebarBarType);
                    if (_rebarBarType == null)
                    {
                        // On Cancel the whole method returns null at once. Any other answer leaves
                        // this foreach, so the remaining opening items are skipped and the door
                        // pass runs next.
                        if (MessageGenerator.ShowRebarTypeWarningCancel(Localization.GetString("labelOpeningEdge",
                                "Opening Edge")) == TaskDialogResult.Cancel)
                        {
                            return null;
                        }
                        else break;
                    }

                    // Only one set is filled for an item. baseCurves is used when the count is
                    // one; the x/y pair (external face, then internal face) is used for any other
                    // count. They are declared outside the sub-transaction so the curves outlive
                    // its rollback.
                    List<List<Curve>> baseCurves = null;
                    List<List<Curve>> xAxisCurves = null;
                    List<List<Curve>> yAxisCurves = null;
                    // Everything done to the document between Start and RollBack is undone, and
                    // only the curves held in the variables above survive. Bars are created after
                    // this block, outside it, so they stay in the document.
                    using (SubTransaction trans = new SubTransaction(_doc))
                    {
                        trans.Start();
                        if (item.Count == 1)
                        {
                            // A single-layer item uses the external face for Center or External
                            // and the internal face for any other side. For example, Center
                            // produces the same curves as External.
                            if (item.LayerSide == LayerSideName.Center || item.LayerSide == LayerSideName.External)
                            {
                                WallDataCollector dataCollector = new(_wall, _layerInfo, LayerSideName.External,
                                    commonSettings.RemoveInserts);
                                OpeningEdgeRebarCurvesCreator openingEdgeRebarCurvesCreator = new(dataCollector, item,
                                    _rebarBarType, commonSettings, OwnerProperty.OpeningEdge);
                                baseCurves = openingEdgeRebarCurvesCreator.GetOpeningsEdgeCurves();
                                // Kept from the collector that produced these curves, so the
                                // CreateRebar call for them receives that collector's normal.
                                _wallNormal = dataCollector.WallNormal;
                            }
                            else
                            {
                                WallDataCollector dataCollector = new(_wall, _layerInfo, LayerSideName.Internal,
                                    commonSettings.RemoveInserts);
                                OpeningEdgeRebarCurvesCreator openingEdgeRebarCurvesCreator = new(dataCollector, item,
                                    _rebarBarType, commonSettings, OwnerProperty.OpeningEdge);
                                baseCurves = openingEdgeRebarCurvesCreator.GetOpeningsEdgeCurves();
                                _wallNormal = dataCollector.WallNormal;
                            }
                        }
                        else
                        {
                            // For any count other than one, curves are computed on both faces. The
                            // external collector fills xAxisCurves and an internal collector fills
                            // yAxisCurves, both with the same item settings and owner.
                            WallDataCollector dataCollector = new(_wall, _layerInfo, LayerSideName.External ,
                                commonSettings.RemoveInserts);
                            OpeningEdgeRebarCurvesCreator openingEdgeRebarCurvesCreator = new(dataCollector, item,
                                _rebarBarType, commonSettings, OwnerProperty.OpeningEdge);
                            xAxisCurves = openingEdgeRebarCurvesCreator.GetOpeningsEdgeCurves();
                            // Only the external collector's normal is stored. The internal
                            // collector is built inline and its normal is not read.
                            _wallNormal = dataCollector.WallNormal;
                            OpeningEdgeRebarCurvesCreator openingEdgeRebarCurvesCreator2 = new(
                                new WallDataCollector(_wall, _layerInfo, LayerSideName.Internal, commonSettings.RemoveInserts),
                                item, _rebarBarType, commonSettings, OwnerProperty.OpeningEdge);
                            yAxisCurves = openingEdgeRebarCurvesCreator2.GetOpeningsEdgeCurves();
                        }

                        trans.RollBack();
                    }

                    // The partition name is shared by all passes and items.
                    var rebarNrPartition = commonSettings.Partition;
                    string errorMessage = Localization.GetString("labelInvalidName", "Invalid name");
                    // Gathers the ids of every bar the helpers make for this item, so that one
                    // partition assignment covers all of them.
                    var rebarIds = new HashSet<ElementId>();
                    if (item.Count == 1)
                    {
                        // One single bar per curve list. The ids go into rebarIds before the
                        // partition step below reads that set.
                        var rebars = GetRebar(baseCurves, rebarIds, OwnerProperty.OpeningEdge);
                        // Numbering happens only when a partition name is given and the schema
                        // accepts it. A blank or rejected name leaves these bars unassigned here,
                        // and the out value replaces errorMessage.
                        if (!string.IsNullOrWhiteSpace(rebarNrPartition) &&
                            NumberingSchema.IsValidPartitionName(rebarNrPartition, out errorMessage))
                        {
                            _rebarNrSchema.AssignElementsToSequence(rebarIds, rebarNrPartition);
                        }

                        // Empty results are not added, so every group in rebarAll holds at least
                        // one bar.
                        if (rebars.Count != 0)
                        {
                            rebarAll.Add(rebars);
                        }
                    }
                    else
                    {
                        // With the opening set option on, GetCurvesGroupData splits the two faces'
                        // curves into three curve lists plus a length list. As used here, the
                        // first list becomes bar sets of item.Count bars each, while the second
                        // and third become single bars.
                        if (commonSettings.OpenEdgeSet)
                        {
                            var (curvesXGrouped, curvesYGrouped, curvesXRest, arrayLength) =
                                RebarCreator.GetCurvesGroupData(xAxisCurves, yAxisCurves, _wallNormal);
                            
                            // arrayLength must give one length per grouped curve list, in the same
                            // order, because GetRebarGroup indexes it by curve-list position.
                            var rebarsXGrouped = GetRebarGroup(curvesXGrouped, arrayLength, rebarIds, item.Count, OwnerProperty.OpeningEdge);
                            var rebarsY = GetRebar(curvesYGrouped, rebarIds, OwnerProperty.OpeningEdge);
                            var rebarsX = GetRebar(curvesXRest, rebarIds, OwnerProperty.OpeningEdge);

                            if (!string.IsNullOrWhiteSpace(rebarNrPartition) &&
                                NumberingSchema.IsValidPartitionName(rebarNrPartition, out errorMessage))
                            {
                                _rebarNrSchema.AssignElementsToSequence(rebarIds, rebarNrPartition);
                            }

                            // Groups are appended as grouped sets first, then internal-face bars,
                            // then the remaining external bars. Every two-face branch below uses
                            // the same order.
                            if (rebarsXGrouped.Count != 0)
                            {
                                rebarAll.Add(rebarsXGrouped);
                            }

                            if (rebarsY.Count != 0)
                            {
                                rebarAll.Add(rebarsY);
                            }

                            if (rebarsX.Count != 0)
                            {
                                rebarAll.Add(rebarsX);
                            }
                        }
                        else
                        {
                            // Without the set option, each face's curves become individual bars,
                            // external first and then internal, and item.Count is not used to
                            // build arrays.
                            var rebarsX = GetRebar(xAxisCurves, rebarIds, OwnerProperty.OpeningEdge);
                            var rebarsY = GetRebar(yAxisCurves, rebarIds, OwnerProperty.OpeningEdge);

                            if (!string.IsNullOrWhiteSpace(rebarNrPartition) &&
                                NumberingSchema.IsValidPartitionName(rebarNrPartition, out errorMessage))
                            {
                                _rebarNrSchema.AssignElementsToSequence(rebarIds, rebarNrPartition);
                            }

                            if (rebarsX.Count != 0)
                            {
                                rebarAll.Add(rebarsX);
                            }

                            if (rebarsY.Count != 0)
                            {
                                rebarAll.Add(rebarsY);
                            }
                        }
                    }
                }
            }
        }

        // Door pass. It follows the opening flow, runs during partial updates only when
        // UpdateDoorEdgeRebar is set, and tags bars with OwnerProperty.DoorEdge.
        if ((config.DoorSettings.SideSettings.Items.Count != 0 && !partialUpdate) ||
            (config.DoorSettings.SideSettings.Items.Count != 0 & partialUpdate &&
             WallReinforcementCreator.PartialUpdateVM.UpdateDoorEdgeRebar))
        {
            // Each door item is resolved, computed and created before the next item starts, so
            // _rebarBarType and _wallNormal change between items.
            foreach (var item in config.DoorSettings.SideSettings.Items)
            {
                if (item.Count != 0)
                {
                    _rebarBarType = RebarCreator.GetRebarBarType(_doc, item.RebarBarType);
                    if (_rebarBarType == null)
                    {
                        // Cancel here also abandons the window, perimeter and additional passes.
                        // Any other answer stops only the remaining door items.
                        if (MessageGenerator.ShowRebarTypeWarningCancel(Localization.GetString("labelDoorEdge",
                                "Door Edge")) == TaskDialogResult.Cancel)
                        {
                            return null;
                        }
                        else break;
                    }

                    List<List<Curve>> baseCurves = null;
                    List<List<Curve>> xAxisCurves = null;
                    List<List<Curve>> yAxisCurves = null;
                    // The same rollback applies: only the curve variables above carry results out
                    // of this block.
                    using (SubTransaction trans = new SubTransaction(_doc))
                    {
                        trans.Start();
                        if (item.Count == 1)
                        {
                            // Center and External select the external face for a single-layer door
                            // item; every other side selects the internal face.
                            if (item.LayerSide == LayerSideName.Center || item.LayerSide == LayerSideName.External)
                            {
                                WallDataCollector dataCollector = new(_wall, _layerInfo, LayerSideName.External,
                                    commonSettings.RemoveInserts);
                                OpeningEdgeRebarCurvesCreator openingEdgeRebarCurvesCreator = new(dataCollector, item,
                                    _rebarBarType, commonSettings, OwnerProperty.DoorEdge);
                                baseCurves = openingEdgeRebarCurvesCreator.GetOpeningsEdgeCurves();
                                _wallNormal = dataCollector.WallNormal;
                            }
                            else
                            {
                                WallDataCollector dataCollector = new(_wall, _layerInfo, LayerSideName.Internal,
                                    commonSettings.RemoveInserts);
                                OpeningEdgeRebarCurvesCreator openingEdgeRebarCurvesCreator = new(dataCollector, item,
                                    _rebarBarType, commonSettings, OwnerProperty.DoorEdge);
                                baseCurves = openingEdgeRebarCurvesCreator.GetOpeningsEdgeCurves();
                                _wallNormal = dataCollector.WallNormal;
                            }
                        }
                        else
                        {
                            WallDataCollector dataCollector = new(_wall, _layerInfo, LayerSideName.External ,
                                commonSettings.RemoveInserts);
                            OpeningEdgeRebarCurvesCreator openingEdgeRebarCurvesCreator = new(dataCollector, item,
                                _rebarBarType, commonSettings, OwnerProperty.DoorEdge);
                            xAxisCurves = openingEdgeRebarCurvesCreator.GetOpeningsEdgeCurves();
                            _wallNormal = dataCollector.WallNormal;
                            OpeningEdgeRebarCurvesCreator openingEdgeRebarCurvesCreator2 = new(
                                new WallDataCollector(_wall, _layerInfo, LayerSideName.Internal, commonSettings.RemoveInserts),
                                item, _rebarBarType, commonSettings, OwnerProperty.DoorEdge);
                            yAxisCurves = openingEdgeRebarCurvesCreator2.GetOpeningsEdgeCurves();
                        }

                        // Rolled back before any bar exists, so the document is back to its prior
                        // state when GetRebar runs.
                        trans.RollBack();
                    }

                    var rebarNrPartition = commonSettings.Partition;
                    string errorMessage = Localization.GetString("labelInvalidName", "Invalid name");
                    // A fresh id set per item keeps each item's partition assignment limited to
                    // its own bars.
                    var rebarIds = new HashSet<ElementId>();
                    if (item.Count == 1)
                    {
                        var rebars = GetRebar(baseCurves, rebarIds, OwnerProperty.DoorEdge);
                        if (!string.IsNullOrWhiteSpace(rebarNrPartition) &&
                            NumberingSchema.IsValidPartitionName(rebarNrPartition, out errorMessage))
                        {
                            _rebarNrSchema.AssignElementsToSequence(rebarIds, rebarNrPartition);
                        }

                        if (rebars.Count != 0)
                        {
                            rebarAll.Add(rebars);
                        }
                    }
                    else
                    {
                        // DoorSet decides whether two-face door items become bar sets plus single
                        // bars, or only single bars.
                        if (commonSettings.DoorSet)
                        {
                            var (curvesXGrouped, curvesYGrouped, curvesXRest, arrayLength) =
                                RebarCreator.GetCurvesGroupData(xAxisCurves, yAxisCurves, _wallNormal);
                            
                            // Grouped bars take item.Count as the number of bars per set, spread
                            // over the matching arrayLength entry.
                            var rebarsXGrouped = GetRebarGroup(curvesXGrouped, arrayLength, rebarIds, item.Count, OwnerProperty.DoorEdge);
                            var rebarsY = GetRebar(curvesYGrouped, rebarIds, OwnerProperty.DoorEdge);
                            var rebarsX = GetRebar(curvesXRest, rebarIds, OwnerProperty.DoorEdge);

                            if (!string.IsNullOrWhiteSpace(rebarNrPartition) &&
                                NumberingSchema.IsValidPartitionName(rebarNrPartition, out errorMessage))
                            {
                                _rebarNrSchema.AssignElementsToSequence(rebarIds, rebarNrPartition);
                            }

                            if (rebarsXGrouped.Count != 0)
                            {
                                rebarAll.Add(rebarsXGrouped);
                            }

                            if (rebarsY.Count != 0)
                            {
                                rebarAll.Add(rebarsY);
                            }

                            if (rebarsX.Count != 0)
                            {
                                rebarAll.Add(rebarsX);
                            }
                        }
                        else
                        {
                            // External-face bars are created before internal-face bars, which
                            // fixes their order in rebarAll.
                            var rebarsX = GetRebar(xAxisCurves, rebarIds, OwnerProperty.DoorEdge);
                            var rebarsY = GetRebar(yAxisCurves, rebarIds, OwnerProperty.DoorEdge);
                            if (!string.IsNullOrWhiteSpace(rebarNrPartition) &&
                                NumberingSchema.IsValidPartitionName(rebarNrPartition, out errorMessage))
                            {
                                _rebarNrSchema.AssignElementsToSequence(rebarIds, rebarNrPartition);
                            }

                            if (rebarsX.Count != 0)
                            {
                                rebarAll.Add(rebarsX);
                            }

                            if (rebarsY.Count != 0)
                            {
                                rebarAll.Add(rebarsY);
                            }
                        }
                    }
                }
            }
        }

        // Window pass, which runs during partial updates only when UpdateWindowEdgeRebar is set.
        // Apart from its warning label, its owner value and the WindowSet option, it matches the
        // door pass.
        if ((config.WindowSettings.SideSettings.Items.Count != 0 && !partialUpdate) ||
            (config.WindowSettings.SideSettings.Items.Count != 0 & partialUpdate &&
             WallReinforcementCreator.PartialUpdateVM.UpdateWindowEdgeRebar))
        {
            // Items are processed in list order, and each one may add up to three groups.
            foreach (var item in config.WindowSettings.SideSettings.Items)
            {
                if (item.Count != 0)
                {
                    _rebarBarType = RebarCreator.GetRebarBarType(_doc, item.RebarBarType);
                    if (_rebarBarType == null)
                    {
                        // Cancel returns null. Any other answer skips the rest of the window items
                        // and moves on to the perimeter pass.
                        if (MessageGenerator.ShowRebarTypeWarningCancel(Localization.GetString("labelWindowEdge",
                                "Window Edge")) == TaskDialogResult.Cancel)
                        {
                            return null;
                        }
                        else break;
                    }

                    List<List<Curve>> baseCurves = null;
                    List<List<Curve>> xAxisCurves = null;
                    List<List<Curve>> yAxisCurves = null;
                    // The window curves are computed and then discarded from the model the same
                    // way, leaving only the in-memory curves.
                    using (SubTransaction trans = new SubTransaction(_doc))
                    {
                        trans.Start();
                        if (item.Count == 1)
                        {
                            if (item.LayerSide == LayerSideName.Center || item.LayerSide == LayerSideName.External)
                            {
                                WallDataCollector dataCollector = new(_wall, _layerInfo, LayerSideName.External,
                                    commonSettings.RemoveInserts);
                                OpeningEdgeRebarCurvesCreator openingEdgeRebarCurvesCreator = new(dataCollector, item,
                                    _rebarBarType, commonSettings, OwnerProperty.WindowEdge);
                                baseCurves = openingEdgeRebarCurvesCreator.GetOpeningsEdgeCurves();
                                _wallNormal = dataCollector.WallNormal;
                            }
                            else
                            {
                                WallDataCollector dataCollector = new(_wall, _layerInfo, LayerSideName.Internal,
                                    commonSettings.RemoveInserts);
                                OpeningEdgeRebarCurvesCreator openingEdgeRebarCurvesCreator = new(dataCollector, item,
                                    _rebarBarType, commonSettings, OwnerProperty.WindowEdge);
                                baseCurves = openingEdgeRebarCurvesCreator.GetOpeningsEdgeCurves();
                                _wallNormal = dataCollector.WallNormal;
                            }
                        }
                        else
                        {
                            // Two-face window items compute the external face first, because its
                            // collector supplies _wallNormal.
                            WallDataCollector dataCollector = new(_wall, _layerInfo, LayerSideName.External ,
                                commonSettings.RemoveInserts);
                            OpeningEdgeRebarCurvesCreator openingEdgeRebarCurvesCreator = new(dataCollector, item,
                                _rebarBarType, commonSettings, OwnerProperty.WindowEdge);
                            xAxisCurves = openingEdgeRebarCurvesCreator.GetOpeningsEdgeCurves();
                            _wallNormal = dataCollector.WallNormal;
                            OpeningEdgeRebarCurvesCreator openingEdgeRebarCurvesCreator2 = new(
                                new WallDataCollector(_wall, _layerInfo, LayerSideName.Internal, commonSettings.RemoveInserts),
                                item, _rebarBarType, commonSettings, OwnerProperty.WindowEdge);
                            yAxisCurves = openingEdgeRebarCurvesCreator2.GetOpeningsEdgeCurves();
                        }

                        trans.RollBack();
                    }

                    // The partition name is read again per item, but it has the same value
                    // throughout one call.
                    var rebarNrPartition = commonSettings.Partition;
                    string errorMessage = Localization.GetString("labelInvalidName", "Invalid name");
                    var rebarIds = new HashSet<ElementId>();
                    if (item.Count == 1)
                    {
                        var rebars = GetRebar(baseCurves, rebarIds, OwnerProperty.WindowEdge);
                        if (!string.IsNullOrWhiteSpace(rebarNrPartition) &&
                            NumberingSchema.IsValidPartitionName(rebarNrPartition, out errorMessage))
                        {
                            _rebarNrSchema.AssignElementsToSequence(rebarIds, rebarNrPartition);
                        }

                        if (rebars.Count != 0)
                        {
                            rebarAll.Add(rebars);
                        }
                    }
                    else
                    {
                        // WindowSet chooses between bar sets and single bars for two-face window
                        // items.
                        if (commonSettings.WindowSet)
                        {
                            var (curvesXGrouped, curvesYGrouped, curvesXRest, arrayLength) =
                                RebarCreator.GetCurvesGroupData(xAxisCurves, yAxisCurves, _wallNormal);
                            
                            // The window owner value is applied both to grouped sets and to single
                            // bars.
                            var rebarsXGrouped = GetRebarGroup(curvesXGrouped, arrayLength, rebarIds, item.Count, OwnerProperty.WindowEdge);
                            var rebarsY = GetRebar(curvesYGrouped, rebarIds, OwnerProperty.WindowEdge);
                            var rebarsX = GetRebar(curvesXRest, rebarIds, OwnerProperty.WindowEdge);

                            if (!string.IsNullOrWhiteSpace(rebarNrPartition) &&
                                NumberingSchema.IsValidPartitionName(rebarNrPartition, out errorMessage))
                            {
                                _rebarNrSchema.AssignElementsToSequence(rebarIds, rebarNrPartition);
                            }

                            if (rebarsXGrouped.Count != 0)
                            {
                                rebarAll.Add(rebarsXGrouped);
                            }

                            if (rebarsY.Count != 0)
                            {
                                rebarAll.Add(rebarsY);
                            }

                            if (rebarsX.Count != 0)
                            {
                                rebarAll.Add(rebarsX);
                            }
                        }
                        else
                        {
                            // Without WindowSet, x and y curves are created as two independent
                            // lists of single bars.
                            var rebarsX = GetRebar(xAxisCurves, rebarIds, OwnerProperty.WindowEdge);
                            var rebarsY = GetRebar(yAxisCurves, rebarIds, OwnerProperty.WindowEdge);
                            if (!string.IsNullOrWhiteSpace(rebarNrPartition) &&
                                NumberingSchema.IsValidPartitionName(rebarNrPartition, out errorMessage))
                            {
                                _rebarNrSchema.AssignElementsToSequence(rebarIds, rebarNrPartition);
                            }

                            if (rebarsX.Count != 0)
                            {
                                rebarAll.Add(rebarsX);
                            }

                            if (rebarsY.Count != 0)
                            {
                                rebarAll.Add(rebarsY);
                            }
                        }
                    }
                }
            }
        }

        // Perimeter pass, which runs during partial updates only when UpdatePerimEdgeRebar is set.
        // Besides the straight edge curves, each face also yields a nullable pair of L/U shape
        // curve lists, and these become extra groups.
        if ((config.PerimeterSettings.SideSettings.Items.Count != 0 && !partialUpdate) ||
            (config.PerimeterSettings.SideSettings.Items.Count != 0 & partialUpdate &&
             WallReinforcementCreator.PartialUpdateVM.UpdatePerimEdgeRebar))
        {
            // Every perimeter item can add up to nine groups when sets are used.
            foreach (var item in config.PerimeterSettings.SideSettings.Items)
            {
                if (item.Count != 0)
                {
                    _rebarBarType = RebarCreator.GetRebarBarType(_doc, item.RebarBarType);
                    if (_rebarBarType == null)
                    {
                        // Cancel returns null. Any other answer skips the remaining perimeter
                        // items and continues with the additional pass.
                        if (MessageGenerator.ShowRebarTypeWarningCancel(Localization.GetString("labelPerimeterEdge",
                                "Perimeter Edge")) == TaskDialogResult.Cancel)
                        {
                            return null;
                        }
                        else break;
                    }

                    List<List<Curve>> baseCurves = null;
                    List<List<Curve>> xAxisCurves = null;
                    // The nullable pairs below hold two L/U shape lists per face.
                    // perimeterLUCurves1 comes from the external or single face;
                    // perimeterLUCurves2 comes from the internal face and is filled only when the
                    // count is not one.
                    List<List<Curve>> yAxisCurves = null;
                    (List<List<Curve>> perimetersLU1, List<List<Curve>> perimetersLU2)? perimeterLUCurves1 = null;
                    (List<List<Curve>> perimetersLU1, List<List<Curve>> perimetersLU2)? perimeterLUCurves2 = null;
                    // Both straight and L/U curves are read inside the same rolled-back
                    // sub-transaction, so they come from the same model state.
                    using (SubTransaction trans = new SubTransaction(_doc))
                    {
                        trans.Start();
                        if (item.Count == 1)
                        {
                            if (item.LayerSide == LayerSideName.Center || item.LayerSide == LayerSideName.External)
                            {
                                WallDataCollector dataCollector = new(_wall, _layerInfo, LayerSideName.External,
                                    commonSettings.RemoveInserts);
                                // This creator takes no owner argument; the perimeter owner is
                                // applied only when the helpers create the bars.
                                PerimeterEdgeRebarCurvesCreator perimeterEdgeRebarCurvesCreator = new(dataCollector,
                                    item,
                                    _rebarBarType, commonSettings);
                                baseCurves = perimeterEdgeRebarCurvesCreator.GetPerimeterEdgeCurves();
                                // The L/U curves are taken from the same creator right after the
                                // straight curves, so both describe one face.
                                perimeterLUCurves1 = perimeterEdgeRebarCurvesCreator.GetPerimeterLUShapeCurves();
                                _wallNormal = dataCollector.WallNormal;
                            }
                            else
                            {
                                WallDataCollector dataCollector = new(_wall, _layerInfo, LayerSideName.Internal,
                                    commonSettings.RemoveInserts);
                                PerimeterEdgeRebarCurvesCreator perimeterEdgeRebarCurvesCreator = new(dataCollector,
                                    item,
                                    _rebarBarType, commonSettings);
                                baseCurves = perimeterEdgeRebarCurvesCreator.GetPerimeterEdgeCurves();
                                perimeterLUCurves1 = perimeterEdgeRebarCurvesCreator.GetPerimeterLUShapeCurves();
                                _wallNormal = dataCollector.WallNormal;
                            }
                        }
                        else
                        {
                            WallDataCollector dataCollector = new(_wall, _layerInfo, LayerSideName.External ,
                                commonSettings.RemoveInserts);
                            PerimeterEdgeRebarCurvesCreator perimeterEdgeRebarCurvesCreator = new(dataCollector, item,
                                _rebarBarType, commonSettings);
                            xAxisCurves = perimeterEdgeRebarCurvesCreator.GetPerimeterEdgeCurves();
                            perimeterLUCurves1 = perimeterEdgeRebarCurvesCreator.GetPerimeterLUShapeCurves();
                            _wallNormal = dataCollector.WallNormal;
                            // The internal-face creator fills both yAxisCurves and the second L/U
                            // pair.
                            PerimeterEdgeRebarCurvesCreator perimeterEdgeRebarCurvesCreator2 =
                                new(
                                    new WallDataCollector(_wall, _layerInfo,
                                        LayerSideName.Internal, commonSettings.RemoveInserts), item, _rebarBarType,
                                    commonSettings);
                            yAxisCurves = perimeterEdgeRebarCurvesCreator2.GetPerimeterEdgeCurves();
                            perimeterLUCurves2 = perimeterEdgeRebarCurvesCreator2.GetPerimeterLUShapeCurves();
                        }

                        trans.RollBack();
                    }

                    var rebarNrPartition = commonSettings.Partition;
                    string errorMessage = Localization.GetString("labelInvalidName", "Invalid name");
                    var rebarIds = new HashSet<ElementId>();
                    if (item.Count == 1)
                    {
                        // A single-layer item uses only the first pair. The null-conditional
                        // access yields null lists when no pair was returned.
                        var perimetersLU1 = perimeterLUCurves1?.perimetersLU1;
                        var perimetersLU2 = perimeterLUCurves1?.perimetersLU2;

                        // All three helper calls share rebarIds, so the partition step below
                        // numbers straight and L/U bars together.
                        var rebars = GetRebar(baseCurves, rebarIds, OwnerProperty.PerimeterEdge);
                        var rebarsLU1 = GetRebar(perimetersLU1, rebarIds, OwnerProperty.PerimeterEdge);
                        var rebarsLU2 = GetRebar(perimetersLU2, rebarIds, OwnerProperty.PerimeterEdge);

                        if (!string.IsNullOrWhiteSpace(rebarNrPartition) &&
                            NumberingSchema.IsValidPartitionName(rebarNrPartition, out errorMessage))
                        {
                            _rebarNrSchema.AssignElementsToSequence(rebarIds, rebarNrPartition);
                        }

                        if (rebars.Count != 0)
                        {
                            rebarAll.Add(rebars);
                        }

                        if (rebarsLU1.Count != 0)
                        {
                            rebarAll.Add(rebarsLU1);
                        }

                        if (rebarsLU2.Count != 0)
                        {
                            rebarAll.Add(rebarsLU2);
                        }
                    }
                    else
                    {
                        // LU1 and LU2 come from the external face and LU3 and LU4 from the
                        // internal face, since both pairs are filled in this branch.
                        var perimetersLU1 = perimeterLUCurves1?.perimetersLU1;
                        var perimetersLU2 = perimeterLUCurves1?.perimetersLU2;
                        var perimetersLU3 = perimeterLUCurves2?.perimetersLU1;
                        var perimetersLU4 = perimeterLUCurves2?.perimetersLU2;
                        
                        // PerimEdgeSet is read here and again in the additional pass, so one
                        // option governs both.
                        if (commonSettings.PerimEdgeSet)
                        {
                            var (curvesXGrouped, curvesYGrouped, curvesXRest, arrayLengthX) =
                                RebarCreator.GetCurvesGroupData(xAxisCurves, yAxisCurves, _wallNormal);
                            
                            // Each L/U list is paired with its counterpart on the other face, just
                            // as the straight curves are: LU1 with LU3 and LU2 with LU4. Each call
                            // returns its own length list.
                            var (perimetersLU1Grouped, perimetersLU3Grouped, perimetersLU1Rest, arrayLengthLU1) =
                                RebarCreator.GetCurvesGroupData(perimetersLU1, perimetersLU3, _wallNormal);
                            
                            var (perimetersLU2Grouped, perimetersLU4Grouped, perimetersLU2Rest, arrayLengthLU2) =
                                RebarCreator.GetCurvesGroupData(perimetersLU2, perimetersLU4, _wallNormal);
                            
                            // Each grouped list must be passed the length list from its own
                            // GetCurvesGroupData call, because the lengths are indexed by that
                            // list's positions.
                            var rebarsXGrouped = GetRebarGroup(curvesXGrouped, arrayLengthX, rebarIds, item.Count, OwnerProperty.PerimeterEdge);
                            var rebarsLU1Grouped = GetRebarGroup(perimetersLU1Grouped, arrayLengthLU1, rebarIds, item.Count, OwnerProperty.PerimeterEdge);
                            var rebarsLU2Grouped = GetRebarGroup(perimetersLU2Grouped, arrayLengthLU2, rebarIds, item.Count, OwnerProperty.PerimeterEdge);
                            
                            // The internal-face results of the three splits become single bars.
                            var rebarsY = GetRebar(curvesYGrouped, rebarIds, OwnerProperty.PerimeterEdge);
                            var rebarsLU3 = GetRebar(perimetersLU3Grouped, rebarIds, OwnerProperty.PerimeterEdge);
                            var rebarsLU4 = GetRebar(perimetersLU4Grouped, rebarIds, OwnerProperty.PerimeterEdge);

                            var rebarsX = GetRebar(curvesXRest, rebarIds, OwnerProperty.PerimeterEdge);
                            var rebarsLU1 = GetRebar(perimetersLU1Rest, rebarIds, OwnerProperty.PerimeterEdge);
                            var rebarsLU2 = GetRebar(perimetersLU2Rest, rebarIds, OwnerProperty.PerimeterEdge);

                            if (!string.IsNullOrWhiteSpace(rebarNrPartition) &&
                                NumberingSchema.IsValidPartitionName(rebarNrPartition, out errorMessage))
                            {
                                _rebarNrSchema.AssignElementsToSequence(rebarIds, rebarNrPartition);
                            }

                            // Up to nine groups are appended in a fixed order: three grouped sets,
                            // three internal-face lists, then three remaining external lists.
                            // Empty ones are skipped.
                            if (rebarsXGrouped.Count != 0)
                            {
                                rebarAll.Add(rebarsXGrouped);
                            }

                            if (rebarsLU1Grouped.Count != 0)
                            {
                                rebarAll.Add(rebarsLU1Grouped);
                            }

                            if (rebarsLU2Grouped.Count != 0)
                            {
                                rebarAll.Add(rebarsLU2Grouped);
                            }

                            if (rebarsY.Count != 0)
                            {
                                rebarAll.Add(rebarsY);
                            }

                            if (rebarsLU3.Count != 0)
                            {
                                rebarAll.Add(rebarsLU3);
                            }

                            if (rebarsLU4.Count != 0)
                            {
                                rebarAll.Add(rebarsLU4);
                            }

                            if (rebarsX.Count != 0)
                            {
                                rebarAll.Add(rebarsX);
                            }

                            if (rebarsLU1.Count != 0)
                            {
                                rebarAll.Add(rebarsLU1);
                            }

                            if (rebarsLU2.Count != 0)
                            {
                                rebarAll.Add(rebarsLU2);
                            }
                        }
                        else
                        {
                            // Without the set option, six lists of single bars are made: the
                            // external face's straight, LU1 and LU2 lists first, then the internal
                            // face's.
                            var rebarsX = GetRebar(xAxisCurves, rebarIds, OwnerProperty.PerimeterEdge);
                            var rebarsLU1 = GetRebar(perimetersLU1, rebarIds, OwnerProperty.PerimeterEdge);
                            var rebarsLU2 = GetRebar(perimetersLU2, rebarIds, OwnerProperty.PerimeterEdge);

                            var rebarsY = GetRebar(yAxisCurves, rebarIds, OwnerProperty.PerimeterEdge);
                            var rebarsLU3 = GetRebar(perimetersLU3, rebarIds, OwnerProperty.PerimeterEdge);
                            var rebarsLU4 = GetRebar(perimetersLU4, rebarIds, OwnerProperty.PerimeterEdge);

                            if (!string.IsNullOrWhiteSpace(rebarNrPartition) &&
                                NumberingSchema.IsValidPartitionName(rebarNrPartition, out errorMessage))
                            {
                                _rebarNrSchema.AssignElementsToSequence(rebarIds, rebarNrPartition);
                            }

                            if (rebarsX.Count != 0)
                            {
                                rebarAll.Add(rebarsX);
                            }

                            if (rebarsLU1.Count != 0)
                            {
                                rebarAll.Add(rebarsLU1);
                            }

                            if (rebarsLU2.Count != 0)
                            {
                                rebarAll.Add(rebarsLU2);
                            }

                            if (rebarsY.Count != 0)
                            {
                                rebarAll.Add(rebarsY);
                            }

                            if (rebarsLU3.Count != 0)
                            {
                                rebarAll.Add(rebarsLU3);
                            }

                            if (rebarsLU4.Count != 0)
                            {
                                rebarAll.Add(rebarsLU4);
                            }
                        }
                    }
                }
            }
        }

        // Additional pass, which runs during partial updates only when UpdatePerimAddRebar is set.
        // Curves are computed per wall part, so each curve variable gains one level: one list of
        // curve lists per part.
        if ((config.AdditionalSettings.SideSettings.Items.Count != 0 && !partialUpdate) ||
            (config.AdditionalSettings.SideSettings.Items.Count != 0 & partialUpdate &&
             WallReinforcementCreator.PartialUpdateVM.UpdatePerimAddRebar))
        {
            // Items run in list order; each item can add groups for every wall part.
            foreach (var item in config.AdditionalSettings.SideSettings.Items)
            {
                if (item.Count != 0)
                {
                    _rebarBarType = RebarCreator.GetRebarBarType(_doc, item.RebarBarType);
                    if (_rebarBarType == null)
                    {
                        // Cancel returns null; any other answer skips only the remaining
                        // additional items.
                        if (MessageGenerator.ShowRebarTypeWarningCancel(Localization.GetString("labelAdditionalEdge",
                                "Additional Edge")) == TaskDialogResult.Cancel)
                        {
                            return null;
                        }
                        else break;
                    }

                    // These start empty rather than null because they are appended to once per
                    // part inside the loop below.
                    var baseCurves = new List<List<List<Curve>>>();
                    var xAxisCurves = new List<List<List<Curve>>>();
                    var yAxisCurves = new List<List<List<Curve>>>();
                    using (SubTransaction trans = new SubTransaction(_doc))
                    {
                        trans.Start();
                        // When RemoveInserts is set, the wall is passed through
                        // GetElementWithoutInserts before the parts are collected. Like every
                        // other document change in this block, that is undone at RollBack.
                        if (commonSettings.RemoveInserts)
                        {
                            CurveShapeGenerator.GetElementWithoutInserts(_wall);
                        }
                        // Collectors below are built on each part rather than on the wall, and
                        // they use the constructor without the RemoveInserts flag.
                        var wallParts = CurveShapeGenerator.GetPartsByLayer(_doc, _wall, _layerInfo);
                        foreach (var element in wallParts)
                        {
                            if (item.Count == 1)
                            {
                                // The same face rule as the other passes, folded into one
                                // expression: Center or External selects the external face, and
                                // anything else selects the internal one.
                                var layerSide = item.LayerSide == LayerSideName.Center || item.LayerSide == LayerSideName.External 
                                    ? LayerSideName.External : LayerSideName.Internal;
                                var dataCollector = new WallDataCollector(element, _layerInfo, layerSide);
                                var openingEdgeRebarCurvesCreator = new AdditionalEdgeRebarCurvesCreator(dataCollector, item,
                                    _rebarBarType, commonSettings);
                                baseCurves.Add(openingEdgeRebarCurvesCreator.GetAdditionalEdgeCurvesOffset());
                                // Overwritten for every part, so after the loop it holds the last
                                // part's normal. That value is used for all of this item's bars.
                                _wallNormal = dataCollector.WallNormal;
                            }
                            else
                            {
                                var dataCollector = new WallDataCollector(element, _layerInfo, LayerSideName.External);
                                var openingEdgeRebarCurvesCreator = new AdditionalEdgeRebarCurvesCreator(dataCollector, item,
                                    _rebarBarType, commonSettings);
                                    // xAxisCurves and yAxisCurves each gain exactly one entry per
                                    // part in this branch. They therefore stay the same length,
                                    // and an index refers to the same part in both.
                                    xAxisCurves.Add(openingEdgeRebarCurvesCreator.GetAdditionalEdgeCurvesOffset());
                                _wallNormal = dataCollector.WallNormal;
                                var openingEdgeRebarCurvesCreator2 = new AdditionalEdgeRebarCurvesCreator(
                                    new WallDataCollector(element, _layerInfo, LayerSideName.Internal),
                                    item, _rebarBarType, commonSettings);
                                yAxisCurves.Add(openingEdgeRebarCurvesCreator2.GetAdditionalEdgeCurvesOffset());
                            }
                        }

                        // Parts and curves were gathered against a state that is discarded here;
                        // only the nested curve lists remain.
                        trans.RollBack();
                    }

                    var rebarNrPartition = commonSettings.Partition;
                    string errorMessage = Localization.GetString("labelInvalidName", "Invalid name");
                    var rebarIds = new HashSet<ElementId>();
                    if (item.Count == 1)
                    {
                        // One GetRebar call per part, so each part's bars form their own group in
                        // rebarAll.
                        foreach (var bc in baseCurves)
                        {
                            var rebars = GetRebar(bc, rebarIds, OwnerProperty.AdditionalEdge);
                            // rebarIds keeps growing across parts, so each partition step
                            // resubmits earlier parts' ids together with the new ones.
                            if (!string.IsNullOrWhiteSpace(rebarNrPartition) &&
                                NumberingSchema.IsValidPartitionName(rebarNrPartition, out errorMessage))
                            {
                                _rebarNrSchema.AssignElementsToSequence(rebarIds, rebarNrPartition);
                            }
                            
                            if (rebars.Count != 0)
                            {
                                rebarAll.Add(rebars);
                            }
                        }
                    }
                    else
                    {
                        // Walks the parts by index over the two parallel lists built above. For
                        // example, three parts give i = 0, 1, 2, with xAxisCurves[i] and
                        // yAxisCurves[i] both taken from the same part.
                        for (int i = 0; i < xAxisCurves.Count; i++)
                        {
                            // Uses PerimEdgeSet, the same option as the perimeter pass, to choose
                            // between sets and single bars.
                            if (commonSettings.PerimEdgeSet)
                            {
                                var (curvesXGrouped, curvesYGrouped, curvesXRest, arrayLength) =
                                    RebarCreator.GetCurvesGroupData(xAxisCurves[i], yAxisCurves[i], _wallNormal);
                            
                                // The grouping is done per part, so sets never span two parts.
                                var rebarsXGrouped = GetRebarGroup(curvesXGrouped, arrayLength, rebarIds, item.Count, OwnerProperty.AdditionalEdge);
                                var rebarsY = GetRebar(curvesYGrouped, rebarIds, OwnerProperty.AdditionalEdge);
                                var rebarsX = GetRebar(curvesXRest, rebarIds, OwnerProperty.AdditionalEdge);
                            
                                if (!string.IsNullOrWhiteSpace(rebarNrPartition) &&
                                    NumberingSchema.IsValidPartitionName(rebarNrPartition, out errorMessage))
                                {
                                    _rebarNrSchema.AssignElementsToSequence(rebarIds, rebarNrPartition);
                                }
                            
                                if (rebarsXGrouped.Count != 0)
                                {
                                    rebarAll.Add(rebarsXGrouped);
                                }
                            
                                if (rebarsY.Count != 0)
                                {
                                    rebarAll.Add(rebarsY);
                                }
                            
                                if (rebarsX.Count != 0)
                                {
                                    rebarAll.Add(rebarsX);
                                }
                            }
                            else
                            {
                                // Without sets, each part adds up to two groups: external bars,
                                // then internal bars.
                                var rebarsX = GetRebar(xAxisCurves[i], rebarIds, OwnerProperty.AdditionalEdge);
                                var rebarsY = GetRebar(yAxisCurves[i], rebarIds, OwnerProperty.AdditionalEdge);
                                
                                if (!string.IsNullOrWhiteSpace(rebarNrPartition) &&
                                    NumberingSchema.IsValidPartitionName(rebarNrPartition, out errorMessage))
                                {
                                    _rebarNrSchema.AssignElementsToSequence(rebarIds, rebarNrPartition);
                                }
                            
                                if (rebarsX.Count != 0)
                                {
                                    rebarAll.Add(rebarsX);
                                }
                            
                                if (rebarsY.Count != 0)
                                {
                                    rebarAll.Add(rebarsY);
                                }
                            }
                        }
                    }
                }
            }
        }
        
        // The finishing steps run only when at least one group exists. Each step receives the
        // whole nested list, covering bars from every pass.
        if (rebarAll.Any())
        {
            // Applied to every created bar, whichever pass made it.
            RebarCreator.SetPrefferedConstraintToHostFaceAll(rebarAll);
            // The explicit casts expect both view options to carry a boolean value. Both settings
            // affect uiDoc.ActiveView only.
            if ((bool)commonSettings.IsSolidInView)
            {
                RebarCreator.SetSolidIn3DViewRebar(uiDoc.ActiveView, rebarAll);
            }

            if ((bool)commonSettings.IsUnobscured)
            {
                RebarCreator.SetUnobscuredInViewRebar(uiDoc.ActiveView, rebarAll);
            }
        }
        
        // Can be an empty list when no item produced bars; null comes only from the cancel paths
        // above.
        return rebarAll;
    }
    
    /// <summary>
    /// Creates one rebar for each curve list and turns each into a set of count bars. arrayLengths
    /// must hold an entry for each curve list, in the same order. For example, count 3 spreads
    /// three bars over its curve list's arrayLengths entry.
    /// </summary>
    private static List<Rebar> GetRebarGroup(List<List<Curve>> rebarCurves, List<double> arrayLengths,
        ISet<ElementId> rebarIds, int count, OwnerProperty owner)
    {
        // One count per curve list, all equal to count. For two curve lists and count 4 this gives
        // [4, 4].
        List<int> groupCounts = new List<int>();
        rebarCurves.ForEach(x => groupCounts.Add(count));
        // The existing-rebar check receives the same curves with their counts and lengths before
        // anything is created.
        RebarCreator.CheckForExistingRebarInElement(_wall, rebarCurves, _rebarBarType, groupCounts, arrayLengths);
        // Built from the static style and hook fields together with the current _rebarBarType, so
        // the caller must set that type first.
        RebarCreatorData rebarData = new RebarCreatorData(_wall, rebarCurves, _rebarStyle, _rebarBarType,
            _rebarStartHookType,
            _rebarEndHookType, _rebarStartHookOrient, _rebarEndHookOrient);
        // Runs outside the caller's rolled-back sub-transaction, so the bars it creates remain in
        // the document.
        var rebars = RebarCreator.CreateRebar(_doc, rebarData, _wallNormal);
        if (rebars.Count != 0)
        {
            // One owner list is appended per call that produced bars; an empty result adds nothing
            // to RebarOwners.
            RebarOwners.Add(RebarCreator.SetRebarOwner(rebars, owner));
        }
        
        for (int i = 0; i < rebars.Count; i++)
        {
            rebarIds.Add(rebars[i].Id);
            // A curve list whose bar failed has no bar, so each bar takes the length of the curve
            // list whose first curve it holds.
            var barCurves = rebars[i].GetCenterlineCurves(false, true, true, MultiplanarOption.IncludeOnlyPlanarCurves, 0).ToList();
            // The index of the matching curve list selects the length; for example, a bar matching
            // the second list uses arrayLengths[1]. If no list's first curve matches the bar's
            // centerline, FindIndex returns -1 and the indexer throws ArgumentOutOfRangeException.
            RebarCreator.SetLayoutNumberWithSpacing(rebars[i], count,
                arrayLengths[rebarCurves.FindIndex(x => x[0].IsCurvesEqualAnyDirection(barCurves))], false);
        }
        return rebars;
    }
    
    /// <summary>
    /// Creates one single bar per curve list and records owners and ids the same way as
    /// GetRebarGroup. It passes no lengths and leaves each bar's layout as created.
    /// </summary>
    private static List<Rebar> GetRebar(List<List<Curve>> rebarCurves, ISet<ElementId> rebarIds, OwnerProperty owner)
    {
        List<int> groupCounts = new List<int>();
        // Count 1 for each list; three lists give [1, 1, 1].
        rebarCurves.ForEach(x => groupCounts.Add(1));
        // No length list is passed, since single bars are not spread over a distance.
        RebarCreator.CheckForExistingRebarInElement(_wall, rebarCurves, _rebarBarType, groupCounts);
        RebarCreatorData rebarData = new RebarCreatorData(_wall, rebarCurves, _rebarStyle, _rebarBarType,
            _rebarStartHookType,
            _rebarEndHookType, _rebarStartHookOrient, _rebarEndHookOrient);
        var rebars = RebarCreator.CreateRebar(_doc, rebarData, _wallNormal);
        if (rebars.Count != 0)
        {
            RebarOwners.Add(RebarCreator.SetRebarOwner(rebars, owner));
        }

        foreach (var rebar in rebars)
        {
            // The ids go into the caller's set, which the caller then hands to the partition
            // assignment.
            rebarIds.Add(rebar.Id);
        }
        return rebars;
    }
}
