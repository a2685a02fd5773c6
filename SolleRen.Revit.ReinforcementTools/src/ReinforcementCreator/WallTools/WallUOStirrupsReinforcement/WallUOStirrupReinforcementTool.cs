/*
 * Creates U- and O-shaped stirrup rebar for a wall: perimeter stirrups along the wall edges, plus
 * stirrups around each configured opening, door and window item. The public entry method resolves
 * bar and hook types, computes curves inside rolled-back subtransactions through the wall data
 * collector and the curve creators, and turns the curves into rebar through one of four helpers,
 * picked by whether rebar sets are requested. Every helper reads static fields that the entry
 * method fills first: the document, the wall, the numbering schema, the wall directions and the
 * owner list. The helpers are therefore only usable during a call to it. Each helper that creates
 * bars tags them with an owner, appends the tags to RebarOwners and returns its bars to the entry
 * method, which collects them into a nested list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ac.Mui;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using SolleRen.Geometry;

using SolleRen.Revit.ReinforcementTools.ReinforcementCreator.CommonTools;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Main;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.UStirrup;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Common;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModelHybrid;
using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Revit.ReinforcementTools.Services;
using SolleRen.Revit.ReinforcementTools.ReinforcementCreator.DataCollectors;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementCreator.WallTools.WallUOStirrupsReinforcement;

/// <summary>
/// Holds no instance state, and all members are static. Two calls running at once would share and
/// overwrite the same fields, so runs must not overlap.
/// </summary>
public class WallUOStirrupReinforcementTool
{
    /// <summary>
    /// Set at the start of every CreateUOStirrupRebar call. The helpers use it for rebar creation,
    /// so they must not be called before it is assigned.
    /// </summary>
    private static Document _doc;
    /// <summary>
    /// Only assigned, never read here. The flags below start as the user's choices and are then
    /// cleared step by step when a bar type is missing or a leg is too short to bend.
    /// </summary>
    private static bool _createOpeningRebar;
    private static bool _createPerimRebar;
    private static bool _createPerimVerRebar;
    private static bool _createPerimHorRebar;
    private static bool _createPerimVerORebar;
    private static bool _createPerimHorORebar;
    /// <summary>
    /// Copied from the common settings. It selects for every perimeter kind at once whether curves
    /// come back grouped, turned into rebar sets, or ungrouped, turned into single bars.
    /// </summary>
    private static bool _usePerimSet;
    /// <summary>
    /// The host element for every bar and for the existing-rebar check. It is replaced on every
    /// call.
    /// </summary>
    private static Element _wall;
    /// <summary>
    /// The three directions are copied from a data collector before its subtransaction is rolled
    /// back. They outlive that rollback and are used afterwards as layout directions.
    /// </summary>
    private static XYZ _wallHorizontalDirection = null!;
    private static XYZ _wallVerticalDirection = null!;
    private static XYZ _wallNormal = null!;
    /// <summary>
    /// The document's rebar numbering schema. Helpers use it to put new bars into the configured
    /// partition sequence.
    /// </summary>
    private static NumberingSchema _rebarNrSchema = null!;
    /// <summary>
    /// Used for both the start and end hook of every bar this class creates.
    /// </summary>
    private static RebarHookOrientation _rebarHookOrient = RebarHookOrientation.Right;
    /// <summary>
    /// Reset to a new list on each entry call. Every helper that created at least one bar appends
    /// one owner list, so its entries line up with the non-empty helper results, not with the
    /// configuration items.
    /// </summary>
    public static List<List<OwnerProperty>> RebarOwners { get; private set; } = null!;

    /// <summary>
    /// Returns null only when the user cancels a missing-type warning, and then rebar already
    /// created earlier in this call is still in the document. With partialUpdate set, a category is
    /// only processed when its matching update flag on the partial-update view model is set.
    /// </summary>
    public static List<List<Rebar>>? CreateUOStirrupRebar(
        UIDocument uiDoc,
        Element wall,
        WallUStirrupReinforcementConfiguration config,
        WallMainReinforcementConfiguration wallMainRebarSettings,
        HostObjectLayerConfigVM layerInfo,
        CommonSettings commonSettings,
        bool partialUpdate = false)
    {
        // These assignments must come before any helper runs, because the helpers read only the
        // static fields.
        _doc = uiDoc.Document;
        _wall = wall;
        _rebarNrSchema = NumberingSchema.GetNumberingSchema(_doc, NumberingSchemaTypes.StructuralNumberingSchemas.Rebar);
        // The four per-kind flags are read fresh from the configuration here. The checks below may
        // clear them for this run only, without writing back to the configuration.
        _createPerimRebar = config.PerimeterUStirrupSettings.CreatePerimeterUStirrups;
        _createPerimVerRebar = config.PerimeterUStirrupSettings.VerticalPerimeterUStirrupSettings.CreateUStirrups;
        _createPerimHorRebar = config.PerimeterUStirrupSettings.HorizontalPerimeterUStirrupSettings.CreateUStirrups;
        _createPerimVerORebar = config.PerimeterUStirrupSettings.CreateVerticalOStirrups;
        _createPerimHorORebar = config.PerimeterUStirrupSettings.CreateHorizontalOStirrups;

        // The four slots of both tuples hold vertical U, horizontal U, vertical O and horizontal O
        // curves in that order. Only the one matching the set option is filled.
        Tuple<List<List<List<Curve>>>, List<List<List<Curve>>>, List<List<List<Curve>>>, List<List<List<Curve>>>>? offsetUCurvesGroupedResult = null;
        Tuple<List<List<Curve>>, List<List<Curve>>, List<List<Curve>>, List<List<Curve>>>? offsetUCurvesUngroupedResult = null;

        _usePerimSet = commonSettings.PerimStirrupSet;
        var rebarList = new List<List<Rebar>>();
        // A new list is made per call, so owners from an earlier run never leak into this one.
        RebarOwners = new List<List<OwnerProperty>>();

        #region CollectCurves UWall Perim Rebar

        // Without partialUpdate the perimeter is processed whenever it is enabled. With
        // partialUpdate it also needs the perimeter update flag.
        if ((_createPerimRebar && !partialUpdate) || (_createPerimRebar && partialUpdate && WallReinforcementCreator.PartialUpdateVM.UpdatePerimStirrups))
        {
            // The external layer settings are dereferenced with the null-forgiving operator, so
            // the configuration must contain them whenever perimeter stirrups are enabled.
            var wallMainLayerBarOuterVert = RebarCreator.GetRebarBarType(_doc, wallMainRebarSettings.ExternalLayerMainBarSettings!.VerticalBarSettings.RebarBar.RebarBarType);
            var wallMainLayerBarOuterHor = RebarCreator.GetRebarBarType(_doc, wallMainRebarSettings.ExternalLayerMainBarSettings!.HorizontalBarSettings.RebarBar.RebarBarType);

            // Either type can come back null when the configured type is not found. The fallbacks
            // below fill the gap where possible.
            var uRebarBarVerT = RebarCreator.GetRebarBarType(_doc, config.PerimeterUStirrupSettings.VerticalPerimeterUStirrupSettings.RebarBar.RebarBarType);
            var uRebarBarHorT = RebarCreator.GetRebarBarType(_doc, config.PerimeterUStirrupSettings.HorizontalPerimeterUStirrupSettings.RebarBar.RebarBarType);

            // When only one direction is requested and its bar type is missing, the other
            // direction's type is borrowed, so a single configured type is enough. The main outer
            // bar types also fall back to the stirrup types, because the curve creator needs them
            // for cover offsets.
            if (_createPerimRebar)
            {
                // Example: only vertical U stirrups requested, the vertical type resolves and the
                // horizontal does not. The horizontal type becomes the vertical one and no warning
                // appears.
                if (_createPerimVerRebar || _createPerimVerORebar)
                {
                    if (!_createPerimHorRebar && !_createPerimHorORebar)
                    {
                        if (uRebarBarVerT is not null && uRebarBarHorT is null)
                        {
                            uRebarBarHorT = uRebarBarVerT;
                        }
                    }
                }
                    
                if (_createPerimHorRebar || _createPerimHorORebar)
                {
                    if (!_createPerimVerRebar && !_createPerimVerORebar)
                    {
                        if (uRebarBarVerT is null && uRebarBarHorT is not null)
                        {
                            uRebarBarVerT = uRebarBarHorT;
                        }
                    }
                }
                    
                // Only applied when the main layer type is missing, so a configured main bar type
                // always takes priority over the stirrup type.
                wallMainLayerBarOuterVert ??= uRebarBarVerT;
                wallMainLayerBarOuterHor ??= uRebarBarHorT;
                    
                // Both types must resolve even if only one direction is drawn, since the curve
                // creator takes both. Cancel aborts the whole run with null; otherwise perimeter
                // stirrups are skipped and the openings are still processed.
                if (uRebarBarVerT is null || uRebarBarHorT is null)
                {
                    if (MessageGenerator.ShowRebarTypeWarningCancel(Localization.GetString("labelPerimeterUStirrup", "Perimeter U-Stirrup")) == TaskDialogResult.Cancel)
                    {
                        return null;
                    }
                    // Continue clears the perimeter flag, and every perimeter step below is then
                    // skipped. The data collector still runs to supply the wall directions.
                    _createPerimRebar = false;
                }
            }

            // Hook types are resolved even when perimeter creation was just cleared. They may be
            // null and are passed on with the null-forgiving operator, so a missing hook simply
            // reaches the rebar data as null.
            var perimVerURebarStart = RebarCreator.GetRebarStirrupHookType(_doc, config.PerimeterUStirrupSettings.VerticalPerimeterUStirrupSettings.RebarBar.RebarStartHookType);
            var perimVerOHook = RebarCreator.GetRebarStirrupHookType(_doc, config.PerimeterUStirrupSettings.VerticalPerimeterUStirrupSettings.OStirrupHook.RebarHookType);
            var perimHorURebarStart = RebarCreator.GetRebarStirrupHookType(_doc, config.PerimeterUStirrupSettings.HorizontalPerimeterUStirrupSettings.RebarBar.RebarStartHookType);
            var perimHorOHook = RebarCreator.GetRebarStirrupHookType(_doc, config.PerimeterUStirrupSettings.HorizontalPerimeterUStirrupSettings.OStirrupHook.RebarHookType);

            if (_createPerimRebar)
            {
                if (_createPerimVerRebar || _createPerimVerORebar)
                {
                    // A U-stirrup leg no longer than the bend diameter cannot be bent, so both the
                    // U and the O stirrups of that direction are dropped when the A segment is at
                    // or below either the stirrup/tie or the standard bend diameter.
                    if (config.PerimeterUStirrupSettings.VerticalPerimeterUStirrupSettings.UStirrupLength.ASegmentLength <= uRebarBarVerT.StirrupTieBendDiameter
                        || config.PerimeterUStirrupSettings.VerticalPerimeterUStirrupSettings.UStirrupLength.ASegmentLength <= uRebarBarVerT.StandardBendDiameter)
                    {
                        // Example: an A segment of 0.1 with a stirrup/tie bend diameter of 0.12
                        // fails the first test. Both vertical flags are cleared, while the
                        // horizontal kinds are decided on their own.
                        _createPerimVerRebar = false;
                        _createPerimVerORebar = false;
                    }
                }

                if (_createPerimHorRebar || _createPerimHorORebar)
                {
                    if (config.PerimeterUStirrupSettings.HorizontalPerimeterUStirrupSettings.UStirrupLength.ASegmentLength <= uRebarBarHorT.StirrupTieBendDiameter
                        || config.PerimeterUStirrupSettings.HorizontalPerimeterUStirrupSettings.UStirrupLength.ASegmentLength <= uRebarBarHorT.StandardBendDiameter)
                    {
                        _createPerimHorRebar = false;
                        _createPerimHorORebar = false;
                    }

                }
            }


            // If the bend check removed every kind, the curve creator is not run at all, so the
            // grouped and ungrouped results stay null and the null-forgiving uses below are never
            // reached.
            if (!_createPerimVerRebar && !_createPerimVerORebar && !_createPerimHorRebar && !_createPerimHorORebar)
            {
                _createPerimRebar = false;
            }


            // A SubTransaction can only start inside an open Transaction, so the caller must
            // already have one running on the document.
            using (var transaction = new SubTransaction(_doc))
            {
                transaction.Start();

                // The collector is built from the external layer side, so perimeter curves and
                // directions are measured from that side.
                var dataCollector = new WallDataCollector(_wall, layerInfo, LayerSideName.External, commonSettings.RemoveInserts);

                // The directions are captured even when no perimeter curves are requested. Later
                // layout steps and GetPerimeterUORebar need them after the rollback.
                _wallHorizontalDirection = dataCollector.HorizontalDirection;
                _wallVerticalDirection = dataCollector.VerticalDirection;
                _wallNormal = dataCollector.WallNormal;

                if (_createPerimRebar)
                {

                    // Both main outer types and both stirrup types are passed, so the curve
                    // creator can offset the stirrups inside the main bars in both directions.
                    var perimUOStirrupCurvesCreator = new PerimeterUOStirrupCurvesCreator(_wall, dataCollector, config.PerimeterUStirrupSettings, wallMainLayerBarOuterVert, wallMainLayerBarOuterHor, uRebarBarVerT, uRebarBarHorT, commonSettings);

                    // With sets, each group becomes one rebar spread as a set. Without sets, every
                    // curve list becomes its own bar.
                    if (_usePerimSet)
                    {
                        offsetUCurvesGroupedResult = perimUOStirrupCurvesCreator.GetPerimeterUOStirrupCurvesGroupedOffset();
                    }
                    else
                    {
                        offsetUCurvesUngroupedResult = perimUOStirrupCurvesCreator.GetPerimeterMiltipleUOStirrupCurvesOffset();
                    }
                }

                // The subtransaction is only used to read geometry: anything the data collector or
                // curve creators change in the document is undone here, so the curves and
                // directions captured above must be copied out before this rollback and rebar is
                // created afterwards, outside it.
                transaction.RollBack();
            }

            // Checked again because the bend checks above may have cleared it after the curves
            // were skipped, keeping the null curve results from being read.
            if (_createPerimRebar)
            {
                // Stays the same for every perimeter kind. It is validated separately inside each
                // helper.
                var partitionName = commonSettings.Partition;
                
                if (_createPerimVerRebar)
                {
                    if (_usePerimSet)
                    {
                        // Item1 to Item4 of the curve result are vertical U, horizontal U,
                        // vertical O and horizontal O. Vertical stirrups are laid out along the
                        // wall's horizontal direction and horizontal ones along its vertical
                        // direction.
                        var list = GetUORebarGroup(offsetUCurvesGroupedResult!.Item1, config.PerimeterUStirrupSettings.VerticalPerimeterUStirrupSettings.UStirrupLength.DistOption,
                            uRebarBarVerT!, perimVerURebarStart!, _wallHorizontalDirection, partitionName, OwnerProperty.VerticalPerimeterUStirrup);
                        // Empty results are left out, so the returned list never holds an empty
                        // inner list.
                        if (list.Count != 0)
                        {
                            rebarList.Add(list);
                        }
                    }
                    else
                    {
                        // The ungrouped path ignores the distance option and lays the bars out
                        // along the wall normal inside GetPerimeterUORebar.
                        var list = GetPerimeterUORebar(offsetUCurvesUngroupedResult!.Item1, uRebarBarVerT!, perimVerURebarStart!, partitionName, OwnerProperty.VerticalPerimeterUStirrup);
                        if (list.Count != 0)
                        {
                            rebarList.Add(list);
                        }
                    }
                }

                // O stirrups reuse the U stirrup bar type and owner tag of their direction, and
                // differ only in the hook type and the curve slot.
                if (_createPerimVerORebar)
                {
                    if (_usePerimSet)
                    {
                        var list = GetUORebarGroup(offsetUCurvesGroupedResult!.Item3, config.PerimeterUStirrupSettings.VerticalPerimeterUStirrupSettings.UStirrupLength.DistOption,
                            uRebarBarVerT!, perimVerOHook!, _wallHorizontalDirection, partitionName, OwnerProperty.VerticalPerimeterUStirrup);
                        if (list.Count != 0)
                        {
                            rebarList.Add(list);
                        }
                    }
                    else
                    {
                        var list = GetPerimeterUORebar(offsetUCurvesUngroupedResult!.Item3, uRebarBarVerT!, perimVerOHook!, partitionName, OwnerProperty.VerticalPerimeterUStirrup);
                        if (list.Count != 0)
                        {
                            rebarList.Add(list);
                        }
                    }
                    
                }

                // Horizontal stirrups use the horizontal bar type and are laid out along the
                // wall's vertical direction, which mirrors the vertical block.
                if (_createPerimHorRebar)
                {
                    if (_usePerimSet)
                    {
                        var list = GetUORebarGroup(offsetUCurvesGroupedResult!.Item2, config.PerimeterUStirrupSettings.HorizontalPerimeterUStirrupSettings.UStirrupLength.DistOption,
                            uRebarBarHorT!, perimHorURebarStart!, _wallVerticalDirection, partitionName, OwnerProperty.HorizontalPerimeterUStirrup);
                        if (list.Count != 0)
                        {
                            rebarList.Add(list);
                        }
                    }
                    else
                    {
                        var list = GetPerimeterUORebar(offsetUCurvesUngroupedResult!.Item2, uRebarBarHorT!, perimHorURebarStart!, partitionName, OwnerProperty.HorizontalPerimeterUStirrup);
                        if (list.Count != 0)
                        {
                            rebarList.Add(list);
                        }
                    }
                }

                if (_createPerimHorORebar)
                {
                    if (_usePerimSet)
                    {
                        var list = GetUORebarGroup(offsetUCurvesGroupedResult!.Item4, config.PerimeterUStirrupSettings.HorizontalPerimeterUStirrupSettings.UStirrupLength.DistOption,
                            uRebarBarHorT!, perimHorOHook!, _wallVerticalDirection, partitionName, OwnerProperty.HorizontalPerimeterUStirrup);
                        if (list.Count != 0)
                        {
                            rebarList.Add(list);
                        }
                    }
                    else
                    {
                        var list = GetPerimeterUORebar(offsetUCurvesUngroupedResult!.Item4, uRebarBarHorT!, perimHorOHook!, partitionName, OwnerProperty.HorizontalPerimeterUStirrup);
                        if (list.Count != 0)
                        {
                            rebarList.Add(list);
                        }
                    }
                }
            }
        }

        #endregion CollectCurves UWall Perim Rebar

        #region CollectCurves UWall Opening Rebar

        // Opening stirrups run independently of the perimeter result. They still run when
        // perimeter creation was skipped, as long as items exist and, on a partial update, the
        // opening flag is set.
        if ((config.OpeningSettings.SideSettings.Items.Count != 0 && !partialUpdate) ||
            (config.OpeningSettings.SideSettings.Items.Count != 0 && partialUpdate && WallReinforcementCreator.PartialUpdateVM.UpdateOpenStirrups))
        {
            // Each item is resolved, measured and created on its own, so the items' bars are
            // appended in item order.
            for (int i = 0; i < config.OpeningSettings.SideSettings.Items.Count; i++)
            {
                var item = config.OpeningSettings.SideSettings.Items[i];

                var rebarBarT = RebarCreator.GetRebarBarType(_doc, item.RebarBarType);

                // A missing bar type with Continue stops this loop, so the remaining opening items
                // are skipped as well, not just this one; Cancel returns null for the whole run.
                if (rebarBarT is null)
                {
                    if (MessageGenerator.ShowRebarTypeWarningCancel(Localization.GetString("labelOpeningUStirrup", "Opening U-Stirrup")) == TaskDialogResult.Cancel)
                    {
                        return null;
                    }
                    break;
                }
                // May be null. It is only used for the door-type curves, since the straight curves
                // are created with a null hook.
                var rebarHookT = RebarCreator.GetRebarStirrupHookType(_doc, item.RebarHookType);

                List<List<List<Curve>>>? groupedResult = null;
                List<List<List<Curve>>>? ungroupedResult = null;
                string labelInvalidName;
                // A new subtransaction is opened per item, so each item's curves are computed on
                // an unchanged document.
                using (var transaction = new SubTransaction(_doc))
                {
                    transaction.Start();

                    // A fresh collector is built per item, because the previous one belongs to a
                    // rolled-back subtransaction.
                    var dataCollector = new WallDataCollector(_wall, layerInfo, LayerSideName.External, commonSettings.RemoveInserts);

                    // Overwrites the normal captured in the perimeter pass. GetPerimeterUORebar
                    // has already run by then and is not called again in this method.
                    _wallNormal = dataCollector.WallNormal;
                    var openUStirrupCurvesCreator = new OpeningUOStirrupCurvesCreator(dataCollector, item,
                        rebarBarT, commonSettings, OwnerProperty.OpeningUStirrup);
                    // Item1 and Item2 are both grouped shapes (list of groups of curve lists). The
                    // set flag below decides whether each group becomes one rebar set or a series
                    // of separate bars.
                    var openUStirrupCurvesResult = openUStirrupCurvesCreator.GetOpeningUOCurves();
                    groupedResult = openUStirrupCurvesResult.Item1;
                    ungroupedResult = openUStirrupCurvesResult.Item2;
                    // Rolled back for the same reason as the perimeter pass: the curve computation
                    // may alter the model temporarily, and only the returned curves and the wall
                    // normal are kept.
                    transaction.RollBack();
                }

                var partitionName = commonSettings.Partition;
                labelInvalidName = Localization.GetString("labelInvalidName", "Invalid name");
                
                // OpenStirrupSet applies to every opening item, unlike the perimeter, which uses
                // PerimStirrupSet.
                if (commonSettings.OpenStirrupSet)
                {
                    // Item1 holds straight stirrups, created without hooks, and Item2 holds the
                    // door-type stirrups, which get the item's hook type.
                    var straightGrouped = GetDoorUORebarGroup(groupedResult, rebarBarT, null, partitionName, OwnerProperty.OpeningUStirrup);
                    var doorGrouped = GetDoorUORebarGroup(ungroupedResult, rebarBarT, rebarHookT, partitionName, OwnerProperty.OpeningUStirrup);
                    if (straightGrouped.Count != 0)
                    {
                        rebarList.Add(straightGrouped);
                    }

                    if (doorGrouped.Count != 0)
                    {
                        rebarList.Add(doorGrouped);
                    }
                }
                else
                {
                    // Without sets, each member's curves produce bars separately, so a group of
                    // three members gives at least three single bars instead of one set.
                    var straight = GetDoorUORebar(groupedResult, rebarBarT!, null, partitionName, OwnerProperty.OpeningUStirrup);
                    var door = GetDoorUORebar(ungroupedResult, rebarBarT!, rebarHookT, partitionName, OwnerProperty.OpeningUStirrup);
                    if (straight.Count != 0)
                    {
                        rebarList.Add(straight);
                    }

                    if (door.Count != 0)
                    {
                        rebarList.Add(door);
                    }
                }
            }
        }

        #endregion CollectCurves UWall Opening Rebar

        #region CollectCurves UWall Door Rebar

        // Same flow as the opening block, with the door items, DoorSet, the door update flag and
        // the DoorUStirrup owner. A missing bar type stops the remaining door items as well.
        if ((config.DoorSettings.SideSettings.Items.Count != 0 && !partialUpdate) ||
            (config.DoorSettings.SideSettings.Items.Count != 0 && partialUpdate && WallReinforcementCreator.PartialUpdateVM.UpdateDoorStirrups))
        {
            // The loop runs after every opening item is done, so door rebar always follows opening
            // rebar in the returned list.
            for (int i = 0; i < config.DoorSettings.SideSettings.Items.Count; i++)
            {
                var item = config.DoorSettings.SideSettings.Items[i];

                var rebarBarT = RebarCreator.GetRebarBarType(_doc, item.RebarBarType);

                if (rebarBarT is null)
                {
                    if (MessageGenerator.ShowRebarTypeWarningCancel(Localization.GetString("labelDoorUStirrup", "Door U-Stirrup")) == TaskDialogResult.Cancel)
                    {
                        return null;
                    }
                    break;
                }
                var rebarHookT = RebarCreator.GetRebarStirrupHookType(_doc, item.RebarHookType);

                List<List<List<Curve>>>? groupedResult = null;
                List<List<List<Curve>>>? ungroupedResult = null;
                string labelInvalidName;
                using (var transaction = new SubTransaction(_doc))
                {
                    transaction.Start();

                    var dataCollector = new WallDataCollector(_wall, layerInfo, LayerSideName.External, commonSettings.RemoveInserts);

                    _wallNormal = dataCollector.WallNormal;
                    var openUStirrupCurvesCreator = new OpeningUOStirrupCurvesCreator(dataCollector, item,
                        rebarBarT, commonSettings, OwnerProperty.DoorUStirrup);
                    var openUStirrupCurvesResult = openUStirrupCurvesCreator.GetOpeningUOCurves();
                    groupedResult = openUStirrupCurvesResult.Item1;
                    ungroupedResult = openUStirrupCurvesResult.Item2;
                    // Rolled back so the door curve computation leaves the document unchanged;
                    // only the curves and the wall normal survive.
                    transaction.RollBack();
                }

                var partitionName = commonSettings.Partition;
                labelInvalidName = Localization.GetString("labelInvalidName", "Invalid name");
                
                // DoorSet is read separately from OpenStirrupSet, so openings can be created as
                // sets while doors are not.
                if (commonSettings.DoorSet)
                {
                    var straightGrouped = GetDoorUORebarGroup(groupedResult, rebarBarT, null, partitionName, OwnerProperty.DoorUStirrup);
                    var doorGrouped = GetDoorUORebarGroup(ungroupedResult, rebarBarT, rebarHookT, partitionName, OwnerProperty.DoorUStirrup);
                    if (straightGrouped.Count != 0)
                    {
                        rebarList.Add(straightGrouped);
                    }

                    if (doorGrouped.Count != 0)
                    {
                        rebarList.Add(doorGrouped);
                    }
                }
                else
                {
                    var straight = GetDoorUORebar(groupedResult, rebarBarT!, null, partitionName, OwnerProperty.DoorUStirrup);
                    var door = GetDoorUORebar(ungroupedResult, rebarBarT!, rebarHookT, partitionName, OwnerProperty.DoorUStirrup);
                    if (straight.Count != 0)
                    {
                        rebarList.Add(straight);
                    }

                    if (door.Count != 0)
                    {
                        rebarList.Add(door);
                    }
                }
            }
        }

        #endregion CollectCurves UWall Door Rebar


        #region CollectCurves UWall Window Rebar

        // Same flow again for window items, with WindowSet, the window update flag and the
        // WindowUStirrup owner. Window rebar is appended last.
        if ((config.WindowSettings.SideSettings.Items.Count != 0 && !partialUpdate) ||
            (config.WindowSettings.SideSettings.Items.Count != 0 && partialUpdate && WallReinforcementCreator.PartialUpdateVM.UpdateWindowStirrups))
        {
            for (int i = 0; i < config.WindowSettings.SideSettings.Items.Count; i++)
            {
                var item = config.WindowSettings.SideSettings.Items[i];

                var rebarBarT = RebarCreator.GetRebarBarType(_doc, item.RebarBarType);

                if (rebarBarT is null)
                {
                    if (MessageGenerator.ShowRebarTypeWarningCancel(Localization.GetString("labelWindowUStirrup", "Window U-Stirrup")) == TaskDialogResult.Cancel)
                    {
                        return null;
                    }
                    break;
                }
                var rebarHookT = RebarCreator.GetRebarStirrupHookType(_doc, item.RebarHookType);

                List<List<List<Curve>>>? groupedResult = null;
                List<List<List<Curve>>>? ungroupedResult = null;
                string labelInvalidName;
                using (var transaction = new SubTransaction(_doc))
                {
                    transaction.Start();

                    var dataCollector = new WallDataCollector(_wall, layerInfo, LayerSideName.External, commonSettings.RemoveInserts);

                    _wallNormal = dataCollector.WallNormal;
                    var openUStirrupCurvesCreator = new OpeningUOStirrupCurvesCreator(dataCollector, item,
                        rebarBarT, commonSettings, OwnerProperty.WindowUStirrup);
                    var openUStirrupCurvesResult = openUStirrupCurvesCreator.GetOpeningUOCurves();
                    groupedResult = openUStirrupCurvesResult.Item1;
                    ungroupedResult = openUStirrupCurvesResult.Item2;
                    // Rolled back so the window curve computation leaves the document unchanged;
                    // only the curves and the wall normal survive.
                    transaction.RollBack();
                }


                var partitionName = commonSettings.Partition;
                labelInvalidName = Localization.GetString("labelInvalidName", "Invalid name");

                // WindowSet alone decides between sets and single bars for every window item.
                if (commonSettings.WindowSet)
                {
                    var straightGrouped = GetDoorUORebarGroup(groupedResult, rebarBarT, null, partitionName, OwnerProperty.WindowUStirrup);
                    var doorGrouped = GetDoorUORebarGroup(ungroupedResult, rebarBarT, rebarHookT, partitionName, OwnerProperty.WindowUStirrup);
                    if (straightGrouped.Count != 0)
                    {
                        rebarList.Add(straightGrouped);
                    }

                    if (doorGrouped.Count != 0)
                    {
                        rebarList.Add(doorGrouped);
                    }
                }
                else
                {
                    var straight = GetDoorUORebar(groupedResult, rebarBarT!, null, partitionName, OwnerProperty.WindowUStirrup);
                    var door = GetDoorUORebar(ungroupedResult, rebarBarT!, rebarHookT, partitionName, OwnerProperty.WindowUStirrup);
                    if (straight.Count != 0)
                    {
                        rebarList.Add(straight);
                    }

                    if (door.Count != 0)
                    {
                        rebarList.Add(door);
                    }
                }
            }
        }

        #endregion CollectCurves UWall Window Rebar

        // These display settings need the complete set of rebar, so they are applied once after
        // every category is created.
        if (rebarList.Any())
        {
            // Runs once over the whole nested list from every category. Rebar from a cancelled run
            // never gets here, because that path returns earlier.
            RebarCreator.SetPrefferedConstraintToHostFaceAll(rebarList);

            if (commonSettings.IsSolidInView)
            {
                // Both view settings apply to the active view of the passed UIDocument only, and
                // other views keep their defaults.
                RebarCreator.SetSolidIn3DViewRebar(uiDoc.ActiveView, rebarList);
            }
            if (commonSettings.IsUnobscured)
            {
                RebarCreator.SetUnobscuredInViewRebar(uiDoc.ActiveView, rebarList);
            }
        }

        // The result is an empty list when nothing was created; null is returned only when the
        // user cancels a bar type warning.
        return rebarList;
    }

    /// <summary>
    /// Each group is one rebar set: its count is the number of bars, and its spacing is the
    /// distance between the second curves of the first two members, rounded to 7 decimals. A
    /// single-member group gets spacing 0. For example, three members 0.5 apart give count 3 and
    /// spacing 0.5. Every group must be non-empty, and every member must have at least two curves.
    /// </summary>
    private static (List<int> GroupCounts, List<double> GroupDistances) GetUOStirrupGroupData(List<List<List<Curve>>> uCurvesGroups)
    {
        // The two lists stay index-aligned with the groups, and the helpers rely on that when they
        // read both by the same index i.
        var groupCounts = new List<int>();
        var groupDistances = new List<double>();

        foreach (var group in uCurvesGroups)
        {
            // The count is the member count, so every member of the group is one bar of the later
            // set.
            groupCounts.Add(group.Count);
            if (group.Count == 1)
            {
                groupDistances.Add(0d);
            }
            else
            {
                // Only the first two members are measured, so the set spacing assumes even spacing
                // across the whole group. Later members do not change it.
                var dist = Math.Round(group[0][1].GetDistanceBetweenParallelLines(group[1][1]), 7);
                groupDistances.Add(dist);
            }
        }
        return (groupCounts, groupDistances);
    }

    /// <summary>
    /// The layout direction is the cross product of the second curve and the first curve of the
    /// group's first member, so it is normal to the stirrup plane. Swapping the two curves would
    /// reverse it.
    /// </summary>
    private static List<XYZ> GetLayoutDirections(List<List<List<Curve>>> uOCurvesList)
    {
        // One direction per group, aligned by index with the group list. Each group must have a
        // first member with at least two curves.
        var layoutDirections = new List<XYZ>();
        foreach (var group in uOCurvesList)
        {
            var topCurve = group[0][1].GetVectorOfCurve();
            // Example: a second curve along (1,0,0) and a first curve along (0,0,1) give
            // (1,0,0)×(0,0,1) = (0,-1,0). The result is not normalized here.
            var normalCurve = topCurve.CrossProduct(group[0][0].GetVectorOfCurve());
            layoutDirections.Add(normalCurve);
        }
        return layoutDirections;
    }

    /// <summary>
    /// One Rebar is created per group from that group's first member's curves, then spread as a
    /// number-with-spacing set. With DistanceLast the layout is measured from the end instead of
    /// the start.
    /// </summary>
    private static List<Rebar> GetUORebarGroup(List<List<List<Curve>>> uOCurvesList, DistanceOption distOption, RebarBarType? rebarType, RebarHookType? hookType,
        XYZ layoutDirect, string partitionName, OwnerProperty owner)
    {
        // Used only as the out target of the partition name check, whose message is not read
        // further.
        string labelInvalidName = Localization.GetString("labelInvalidName", "Invalid name");
        var rebarList = new List<Rebar>();
        // Counts and spacings are computed before any bar exists. Index i of both lists describes
        // group i of the curve list.
        var (groupCounts, groupDistances) = GetUOStirrupGroupData(uOCurvesList);
        // This check sees the full counts and spacings before any bar is created, so the existing
        // rebar it compares against does not include the bars made in this call.
        RebarCreator.CheckForExistingRebarInElement(_wall, uOCurvesList, rebarType!, groupCounts, groupDistances);

        // DistanceLast gives false, so the set is laid out from the end position. Every other
        // option gives true, the start.
        var startStartPos = distOption == DistanceOption.DistanceLast ?
            false :
            true;

        for (int i = 0; i < uOCurvesList.Count; i++)
        {
            // Only the first member's curves shape the rebar. The rest of the group only
            // contributes its count and the spacing.
            var rebarData = new RebarCreatorData(_wall, uOCurvesList[i].FirstOrDefault()!, RebarStyle.StirrupTie, rebarType!,
                hookType!, hookType!, _rebarHookOrient, _rebarHookOrient, 0, 0);
            // Every group gets the same layout direction passed in, which is the wall's horizontal
            // or vertical direction for the perimeter kinds.
            var rebar = RebarCreator.CreateSingleRebar(_doc, rebarData, layoutDirect);
            // A failed creation skips the group and adds no owner entry for it. The other groups
            // still go ahead.
            if (rebar is null)
            {
                continue;
            }

            // A single-member group stays a single bar, so its spacing of 0 is never applied.
            if (groupCounts[i] > 1)
            {
                RebarCreator.SetLayoutNumberWithSpacing(rebar!, groupCounts[i], groupDistances[i], startStartPos);
            }

            ISet<ElementId> rebarIds = new HashSet<ElementId> { rebar.Id };
            // An invalid partition name is silently ignored, and the bar keeps its default
            // partition.
            if (!string.IsNullOrWhiteSpace(partitionName))
            {
                // The name is checked again for every group. An invalid name skips only the
                // sequence assignment and keeps the bar.
                bool isValidPartitionName = NumberingSchema.IsValidPartitionName(partitionName, out labelInvalidName);
                if (isValidPartitionName)
                {
                    _rebarNrSchema.AssignElementsToSequence(rebarIds, partitionName);
                }
            }
            rebarList.Add(rebar);
        }

        // One owner entry covers every bar of this call. A call that created nothing adds no
        // entry.
        if (rebarList.Count != 0)
        {
            RebarOwners.Add(RebarCreator.SetRebarOwner(rebarList, owner));
        }
        return rebarList;
    }
    /// <summary>
    /// Every curve list becomes its own single bar, each with count 1, and they are created
    /// together and laid out along the wall normal.
    /// </summary>
    private static List<Rebar> GetPerimeterUORebar(List<List<Curve>> uOCurvesList, RebarBarType rebarType, RebarHookType hookType, string partitionName, OwnerProperty owner)
    {
        // Used only as the out target of the partition name check.
        string labelInvalidName = Localization.GetString("labelInvalidName", "Invalid name");
        var groupCounts = new List<int>();
        // Every curve list counts as one bar, so the existing-rebar check is given a count of 1
        // for each and no spacings.
        uOCurvesList.ForEach(x => groupCounts.Add(1));
        
        RebarCreator.CheckForExistingRebarInElement(_wall, uOCurvesList, rebarType, groupCounts);
        // All curve lists go into one rebar data object, and CreatePerimURebar turns them into the
        // bars.
        var rebarData = new RebarCreatorData(_wall, uOCurvesList, RebarStyle.StirrupTie, rebarType, hookType, hookType, _rebarHookOrient, _rebarHookOrient, 0, 0);
        // Uses the wall normal captured in the perimeter pass. This method relies on that pass
        // having set it in the same call.
        var rebarList = RebarCreator.CreatePerimURebar(_doc, rebarData, _wallNormal);
        ISet<ElementId> rebarIds = new HashSet<ElementId>();
        foreach (var item in rebarList)
        {
            rebarIds.Add(item.Id);
        }
        // All bars of the call are assigned to the sequence at once, in a single id set.
        if (!string.IsNullOrWhiteSpace(partitionName))
        {
            bool isValidPartitionName = NumberingSchema.IsValidPartitionName(partitionName, out labelInvalidName);
            if (isValidPartitionName)
            {
                _rebarNrSchema.AssignElementsToSequence(rebarIds, partitionName);
            }
        }
        // The owner entry is added only when bars came back, which matches the caller leaving out
        // empty lists.
        if (rebarList.Count != 0)
        {
            RebarOwners.Add(RebarCreator.SetRebarOwner(rebarList, owner));
        }
        return rebarList;
    }

    /// <summary>
    /// Same as the perimeter grouped path, but the start position is always used and each group
    /// takes its own computed layout direction. A rebar that fails to be created is skipped rather
    /// than added.
    /// </summary>
    private static List<Rebar> GetDoorUORebarGroup(List<List<List<Curve>>> uOCurvesList, RebarBarType? rebarType, RebarHookType? hookType, string partitionName,
        OwnerProperty owner)
    {
        // Used only as the out target of the partition name check.
        string labelInvalidName = Localization.GetString("labelInvalidName", "Invalid name");
        var rebarList = new List<Rebar>();
        // Counts and spacings are taken from the curve groups. Unlike the perimeter grouped path,
        // no distance option is used.
        var (groupCounts, groupDistances) = GetUOStirrupGroupData(uOCurvesList);
        RebarCreator.CheckForExistingRebarInElement(_wall, uOCurvesList, rebarType!, groupCounts, groupDistances);
        // Each opening group gets its own direction from its curves, because stirrups around an
        // opening lie in differently oriented planes.
        var layoutDirections = GetLayoutDirections(uOCurvesList);

        for (int i = 0; i < uOCurvesList.Count; i++)
        {
            // As in the perimeter grouped path, only the first member's curves shape the bar, and
            // the group's count and spacing spread it.
            var rebarData = new RebarCreatorData(_wall, uOCurvesList[i].FirstOrDefault()!, RebarStyle.StirrupTie, rebarType!,
                hookType!, hookType!, _rebarHookOrient, _rebarHookOrient, 0, 0);
            var rebar = RebarCreator.CreateSingleRebar(_doc, rebarData, layoutDirections[i]);

            if (groupCounts[i] > 1)
            {
                RebarCreator.SetLayoutNumberWithSpacing(rebar!, groupCounts[i], groupDistances[i], true);
            }
            // Only bars that were created get a partition and go into the result.
            if (rebar is not null)
            {
                ISet<ElementId> rebarIds = new HashSet<ElementId> { rebar.Id };
                if (!string.IsNullOrWhiteSpace(partitionName))
                {
                    bool isValidPartitionName = NumberingSchema.IsValidPartitionName(partitionName, out labelInvalidName);
                    if (isValidPartitionName)
                    {
                        _rebarNrSchema.AssignElementsToSequence(rebarIds, partitionName);
                    }
                }
                rebarList.Add(rebar);
            }
        }

        // One owner entry for all bars of this call, added only when at least one exists.
        if (rebarList.Count != 0)
        {
            RebarOwners.Add(RebarCreator.SetRebarOwner(rebarList, owner));
        }
        return rebarList;
    }

    /// <summary>
    /// Each member produces one or more bars through CreateRebar, and all of them share that
    /// member's layout direction and the partition.
    /// </summary>
    private static List<Rebar> GetDoorUORebar(List<List<List<Curve>>> uOCurvesList, RebarBarType? rebarType, RebarHookType? hookType, string partitionName, OwnerProperty owner)
    {
        // Used only as the out target of the partition name check.
        string labelInvalidName = Localization.GetString("labelInvalidName", "Invalid name");
        var rebarList = new List<Rebar>();
        var groupCounts = new List<int>();
        // Each member counts as a single bar for the existing-rebar check, whatever the group
        // sizes, and no spacings are passed.
        uOCurvesList.ForEach(x => groupCounts.Add(1));
        
        RebarCreator.CheckForExistingRebarInElement(_wall, uOCurvesList, rebarType!, groupCounts);
        // Directions are computed per group, but the loop below indexes curves and directions by
        // the same i, treating each entry as one member.
        var layoutDirections = GetLayoutDirections(uOCurvesList);

        for (int i = 0; i < uOCurvesList.Count; i++)
        {
            // Unlike the grouped path, the whole entry at index i is passed, so every curve list
            // in it shapes bars rather than only the first.
            var rebarData = new RebarCreatorData(_wall, uOCurvesList[i], RebarStyle.StirrupTie, rebarType!, hookType!, hookType!, _rebarHookOrient, _rebarHookOrient, 0, 0);
            // CreateRebar can return several bars for one entry, and all of them share that
            // entry's layout direction.
            var rebar1 = RebarCreator.CreateRebar(_doc, rebarData, layoutDirections[i]);
            ISet<ElementId> rebarIds = new HashSet<ElementId>();
            foreach (var item in rebar1)
            {
                rebarIds.Add(item.Id);
            }

            // The check runs per entry, so an invalid name skips the assignment for every entry
            // without stopping creation.
            if (!string.IsNullOrWhiteSpace(partitionName))
            {
                bool isValidPartitionName = NumberingSchema.IsValidPartitionName(partitionName, out labelInvalidName);
                if (isValidPartitionName)
                {
                    _rebarNrSchema.AssignElementsToSequence(rebarIds, partitionName);
                }
            }
            // The bars of every entry are flattened into one list, which becomes a single inner
            // list of the entry method's result.
            rebarList.AddRange(rebar1);
        }

        // One owner entry covers the flattened bars of all entries, added only when something was
        // created.
        if (rebarList.Count != 0)
        {
            RebarOwners.Add(RebarCreator.SetRebarOwner(rebarList, owner));
        }
        return rebarList;
    }
}
