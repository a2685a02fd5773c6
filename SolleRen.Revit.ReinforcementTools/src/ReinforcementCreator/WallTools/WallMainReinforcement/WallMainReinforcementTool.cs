/*
 * Builds the main vertical and horizontal bars for a wall's external and internal layers from a
 * configuration and returns them as lists of Revit Rebar elements. CreateMainRebar first resolves
 * bar and hook types and asks the user whether to go on when a requested layer has no type. It
 * then collects bar curves for each enabled layer inside a SubTransaction that is rolled back
 * before any bar is made. Curves go either to GetMainRebarGroup, which makes one bar set per group
 * using counts and spacings from GetCurvesGroupData, or to GetMainRebar, which makes bars from a
 * flat curve list. GetConnectionData gathers matching L and T connection data that shapes the
 * curves. The document, flags and wall directions live in static fields that each CreateMainRebar
 * call overwrites, and the private helpers read them.
 */
using Ac.Mui;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementCreator.WallTools.WallMainReinforcement;

public class WallMainReinforcementTool
{
    /// <summary>
    /// Runs parallel to the list CreateMainRebar returns: each time a rebar list is added there,
    /// the owner list from SetRebarOwner for that list is added here at the same index. It is reset
    /// to empty at the start of every call, so it only describes the latest call.
    /// </summary>
    public static List<List<Enums.OwnerProperty>> RebarOwners { get; private set; }
    /// <summary>
    /// Set at the start of each CreateMainRebar call; GetMainRebarGroup and GetMainRebar create
    /// bars in this document, so they only work after that assignment.
    /// </summary>
    private static Document _doc;
    /// <summary>
    /// These four flags start as the per-layer, per-direction CreateRebar settings and are then
    /// cleared when a side lacks a usable bar type. The later creation branches read them, not the
    /// configuration.
    /// </summary>
    private static bool _createVerExteBars;
    private static bool _createHorExteBars;
    private static bool _createVerInteBars;
    private static bool _createHorInteBars;

    /// <summary>
    /// Taken from the data collector of the last side processed, so the internal side wins when
    /// both run. Vertical bars are laid out along the horizontal direction and horizontal bars
    /// along the vertical one.
    /// </summary>
    private static XYZ _wallHorDirect;
    private static XYZ _wallVerDirect;
    /// <summary>
    /// When set, a side's curves are fetched grouped and turned into bar sets by GetMainRebarGroup;
    /// otherwise they are fetched flat and go to GetMainRebar.
    /// </summary>
    private static bool _useExteSet;
    private static bool _useInteSet;

    /// <summary>
    /// Returns null when the user cancels a missing-type warning. It returns an empty list when
    /// nothing is requested or nothing is left to create. Otherwise it returns up to four rebar
    /// lists in the order external vertical, external horizontal, internal vertical, internal
    /// horizontal, skipping empty ones. When partialUpdate is true, a direction is built only if
    /// its matching flag in WallReinforcementCreator.PartialUpdateVM is also set.
    /// </summary>
    public static List<List<Rebar>> CreateMainRebar(
        UIDocument uiDoc,
        Element wall,
        ReinforcementParameters.Model.Wall.Main.WallMainReinforcementConfiguration mainConfig,
        ReinforcementParameters.ViewModelHybrid.HostObjectLayerConfigVM layerInfo,
        ReinforcementParameters.Model.Common.CommonSettings commonSettings,
        ReinforcementParameters.Model.Wall.Connections.WallConnectionsConfiguration connectionConfig,
        bool partialUpdate = false)
    {
        _doc = uiDoc.Document;

        // Copied into the shared fields so the type checks below can switch a whole side off
        // without touching the configuration.
        _createVerExteBars = mainConfig.ExternalLayerMainBarSettings.VerticalBarSettings.CreateRebar;
        _createHorExteBars = mainConfig.ExternalLayerMainBarSettings.HorizontalBarSettings.CreateRebar;
        _createVerInteBars = mainConfig.InternalLayerMainBarSettings.VerticalBarSettings.CreateRebar;
        _createHorInteBars = mainConfig.InternalLayerMainBarSettings.HorizontalBarSettings.CreateRebar;

        // Fetched once and handed to every bar-creation helper so that each created bar can be put
        // into the rebar numbering partition.
        var mainRebarNumberingSchema =
            NumberingSchema.GetNumberingSchema(_doc, NumberingSchemaTypes.StructuralNumberingSchemas.Rebar);

        // The tuples hold vertical curves in Item1 and horizontal curves in Item2. Only the flat
        // or the grouped pair is filled for a side, depending on its set option.
        Tuple<List<List<Autodesk.Revit.DB.Curve>>, List<List<Autodesk.Revit.DB.Curve>>> mainExteV = null;
        Tuple<List<List<Autodesk.Revit.DB.Curve>>, List<List<Autodesk.Revit.DB.Curve>>> mainExteH = null;

        Tuple<List<List<List<Autodesk.Revit.DB.Curve>>>, List<List<List<Autodesk.Revit.DB.Curve>>>>
            mainExteVGrouped = null;

        Tuple<List<List<List<Autodesk.Revit.DB.Curve>>>, List<List<List<Autodesk.Revit.DB.Curve>>>>
            mainExteHGrouped = null;

        _useExteSet = commonSettings.ExternalSet;
        _useInteSet = commonSettings.InternalSet;

        // Filled only with non-empty rebar lists; the empty list is what callers get when no side
        // is created.
        var rebarList = new List<List<Rebar>>();
        RebarOwners =[];

        // With no direction requested on either side, nothing is resolved or created and the else
        // branch returns the empty list.
        if (_createVerExteBars || _createHorExteBars || _createVerInteBars || _createHorInteBars)
        {
            // Each lookup may yield null when the configured type is not found, and the checks
            // below react to that.
            var rebarTypeExteV =
                CommonTools.RebarCreator.GetRebarBarType(_doc,
                    mainConfig.ExternalLayerMainBarSettings.VerticalBarSettings.RebarBar.RebarBarType);

            var rebarTypeExteH =
                CommonTools.RebarCreator.GetRebarBarType(_doc,
                    mainConfig.ExternalLayerMainBarSettings.HorizontalBarSettings.RebarBar.RebarBarType);

            var rebarTypeInteV =
                CommonTools.RebarCreator.GetRebarBarType(_doc,
                    mainConfig.InternalLayerMainBarSettings.VerticalBarSettings.RebarBar.RebarBarType);

            var rebarTypeInteH =
                CommonTools.RebarCreator.GetRebarBarType(_doc,
                    mainConfig.InternalLayerMainBarSettings.HorizontalBarSettings.RebarBar.RebarBarType);

            // Start and end hook types are resolved separately for each of the four bar groups.
            var rebarStandartHookExteVStart =
                CommonTools.RebarCreator.GetRebarStandartHookType(_doc,
                    mainConfig.ExternalLayerMainBarSettings.VerticalBarSettings.RebarBar.RebarStartHookType);

            var rebarStandartHookExteVEnd =
                CommonTools.RebarCreator.GetRebarStandartHookType(_doc,
                    mainConfig.ExternalLayerMainBarSettings.VerticalBarSettings.RebarBar.RebarEndHookType);

            var rebarStandartHookExteHStart =
                CommonTools.RebarCreator.GetRebarStandartHookType(_doc,
                    mainConfig.ExternalLayerMainBarSettings.HorizontalBarSettings.RebarBar.RebarStartHookType);

            var rebarStandartHookExteHEnd =
                CommonTools.RebarCreator.GetRebarStandartHookType(_doc,
                    mainConfig.ExternalLayerMainBarSettings.HorizontalBarSettings.RebarBar.RebarEndHookType);

            var rebarStandartHookInteVStart =
                CommonTools.RebarCreator.GetRebarStandartHookType(_doc,
                    mainConfig.InternalLayerMainBarSettings.VerticalBarSettings.RebarBar.RebarStartHookType);

            var rebarStandartHookInteVEnd =
                CommonTools.RebarCreator.GetRebarStandartHookType(_doc,
                    mainConfig.InternalLayerMainBarSettings.VerticalBarSettings.RebarBar.RebarEndHookType);

            var rebarStandartHookInteHStart =
                CommonTools.RebarCreator.GetRebarStandartHookType(_doc,
                    mainConfig.InternalLayerMainBarSettings.HorizontalBarSettings.RebarBar.RebarStartHookType);

            var rebarStandartHookInteHEnd =
                CommonTools.RebarCreator.GetRebarStandartHookType(_doc,
                    mainConfig.InternalLayerMainBarSettings.HorizontalBarSettings.RebarBar.RebarEndHookType);

            // A side needs both a vertical and a horizontal type. If only vertical external bars
            // are wanted and the horizontal type is missing, the horizontal type and hooks borrow
            // the vertical ones. For example, a vertical-only external layer with a valid vertical
            // type keeps both types non-null and is not disabled by the checks further down.
            if (_createVerExteBars && rebarTypeExteV != null && !_createHorExteBars && rebarTypeExteH == null)
            {
                rebarTypeExteH = rebarTypeExteV;
                rebarStandartHookExteHStart = rebarStandartHookExteVStart;
                rebarStandartHookExteHEnd = rebarStandartHookExteVEnd;
            } 

            // Mirror of the case above: a horizontal-only external layer lends its type and hooks
            // to the vertical direction.
            if (!_createVerExteBars && rebarTypeExteV == null && _createHorExteBars && rebarTypeExteH != null)
            {
                rebarTypeExteV = rebarTypeExteH;
                rebarStandartHookExteVStart = rebarStandartHookExteHStart;
                rebarStandartHookExteVEnd = rebarStandartHookExteHEnd;
            }

            // Same borrowing for the internal layer when only vertical bars are requested.
            if (_createVerInteBars && rebarTypeInteV != null && !_createHorInteBars && rebarTypeInteH == null)
            {
                rebarTypeInteH = rebarTypeInteV;
                rebarStandartHookInteHStart = rebarStandartHookInteVStart;
                rebarStandartHookInteHEnd = rebarStandartHookInteVEnd;
            } 

            // Same borrowing for the internal layer when only horizontal bars are requested.
            if (!_createVerInteBars && rebarTypeInteV == null && _createHorInteBars && rebarTypeInteH != null)
            {
                rebarTypeInteV = rebarTypeInteH;
                rebarStandartHookInteVStart = rebarStandartHookInteHStart;
                rebarStandartHookInteVEnd = rebarStandartHookInteHEnd;
            }
           

            // Reached when a requested external direction still has no type after borrowing, which
            // means the user asked for both directions and at least one type is missing.
            if ((_createVerExteBars && rebarTypeExteV == null) || (_createHorExteBars && rebarTypeExteH == null))
            {
                var resp =
                    Services.MessageGenerator.ShowRebarTypeWarningCancel(
                        Localization.GetString("labelMainExternal", "Main External"));

                // Cancel aborts the whole run with null, before any curve collection or bar
                // creation.
                if (resp == TaskDialogResult.Cancel)
                {
                    return null;
                }

                // Continuing drops both external directions, not just the one without a type.
                _createVerExteBars = false;
                _createHorExteBars = false;
            }

            if ((_createVerInteBars && rebarTypeInteV == null) || (_createHorInteBars && rebarTypeInteH == null))
            {
                var resp =
                    Services.MessageGenerator.ShowRebarTypeWarningCancel(
                        Localization.GetString("labelMainInternal", "Main Internal"));

                if (resp == TaskDialogResult.Cancel)
                {
                    return null;
                }

                _createVerInteBars = false;
                _createHorInteBars = false;
            }


            // Also covers directions that were not requested. A side whose other direction has no
            // type is switched off without a warning, because the curve builder receives both
            // types.
            if (rebarTypeExteH == null || rebarTypeExteV == null)
            {
                _createVerExteBars = false;
                _createHorExteBars = false;
            }

            if (rebarTypeInteH == null || rebarTypeInteV == null)
            {
                _createVerInteBars = false;
                _createHorInteBars = false;
            }

            // Every side may have been switched off above, and returning here skips the
            // subtransaction and all post-processing.
            if (!_createVerExteBars && !_createHorExteBars && !_createVerInteBars && !_createHorInteBars)
            {
                return rebarList;
            }

            // Default-valued styles shared by all bars of a group.
            var rebarStyleExteV = new RebarStyle();
            var rebarStyleExteH = new RebarStyle();
            var rebarStyleInteV = new RebarStyle();
            var rebarStyleInteH = new RebarStyle();

            // Hook orientations are fixed here: external vertical bars turn Right and external
            // horizontal bars turn Left.
            var rebarStartOrientationExteV = RebarHookOrientation.Right;
            var rebarEndOrientationExteV = RebarHookOrientation.Right;
            var rebarStartOrientationExteH = RebarHookOrientation.Left;
            var rebarEndOrientationExteH = RebarHookOrientation.Left;

            // The internal layer uses the opposite orientations to the external one.
            var rebarStartOrientationInteV = RebarHookOrientation.Left;
            var rebarEndOrientationInteV = RebarHookOrientation.Left;
            var rebarStartOrientationInteH = RebarHookOrientation.Right;
            var rebarEndOrientationInteH = RebarHookOrientation.Right;

            // Curve collection runs inside this subtransaction, and it is rolled back further
            // down. Any document changes made by the collectors or curve builders are discarded
            // while the computed curves are kept. Bars are created only after the rollback, so the
            // rollback does not undo them.
            using var transaction = new SubTransaction(_doc);
            transaction.Start();

            if (_createVerExteBars || _createHorExteBars)
            {
                // Collects the external-layer data for the wall, honouring the RemoveInserts
                // setting.
                var autoCreatorExte = new DataCollectors.WallDataCollector(wall, layerInfo,
                    Enums.LayerSideName.External, commonSettings.RemoveInserts);
                var connectionInfoExte = new List<(CommonTools.WallConnectionInfo, ReinforcementParameters.Model.Wall.Connections.LConnectionItemInConfig)>();

                // Connection data is gathered only if at least one L or T connection list has
                // items. Otherwise the empty list above is passed.
                if (connectionConfig.TConnectionSettings.SideSettings.Items.Any() ||
                    connectionConfig.LConnectionSettings.LOuter.Items.Any() ||
                    connectionConfig.LConnectionSettings.BOuter.Items.Any() ||
                    connectionConfig.LConnectionSettings.LInner.Items.Any() ||
                    connectionConfig.LConnectionSettings.BInner.Items.Any())
                {
                    connectionInfoExte = GetConnectionData(wall, layerInfo, autoCreatorExte, connectionConfig);
                }

                // One builder produces both vertical and horizontal curves for the side, which is
                // why both bar types must be valid.
                var mainRebarCurvesCreatorBySide = new MainRebarCurvesCreatorBySide(wall, autoCreatorExte,
                    mainConfig.ExternalLayerMainBarSettings, rebarTypeExteV, rebarTypeExteH,
                    Enums.LayerSideName.External, commonSettings, connectionInfoExte);


                if (_useExteSet)
                {
                    mainExteVGrouped = mainRebarCurvesCreatorBySide.GetMainBarMultipleCurvesGroupedOffset();
                }
                else
                {
                    mainExteV = mainRebarCurvesCreatorBySide.GetMainBarMultipleCurvesOffset();
                }

                // Recorded for use as layout directions once the subtransaction is gone.
                _wallHorDirect = autoCreatorExte.HorizontalDirection;
                _wallVerDirect = autoCreatorExte.VerticalDirection;
            }

            // The internal side follows the same steps as the external one.
            if (_createVerInteBars || _createHorInteBars)
            {
                var autoCreatorInte = new DataCollectors.WallDataCollector(wall, layerInfo,
                    Enums.LayerSideName.Internal, commonSettings.RemoveInserts);

                var connectionInfoInte = new List<(CommonTools.WallConnectionInfo, ReinforcementParameters.Model.Wall.Connections.LConnectionItemInConfig)>();
                if (connectionConfig.TConnectionSettings.SideSettings.Items.Any() ||
                    connectionConfig.LConnectionSettings.LOuter.Items.Any() ||
                    connectionConfig.LConnectionSettings.BOuter.Items.Any() ||
                    connectionConfig.LConnectionSettings.LInner.Items.Any() ||
                    connectionConfig.LConnectionSettings.BInner.Items.Any())
                {
                    connectionInfoInte = GetConnectionData(wall, layerInfo, autoCreatorInte, connectionConfig);
                }

                var mainRebarCurvesCreatorBySide = new MainRebarCurvesCreatorBySide(wall, autoCreatorInte,
                    mainConfig.InternalLayerMainBarSettings, rebarTypeInteV, rebarTypeInteH,
                    Enums.LayerSideName.Internal, commonSettings, connectionInfoInte);

                // The internal layer's curves are stored in the variables named mainExteH and
                // mainExteHGrouped, and the internal branches below read them from there.
                if (_useInteSet)
                {
                    mainExteHGrouped = mainRebarCurvesCreatorBySide.GetMainBarMultipleCurvesGroupedOffset();
                }
                else
                {
                    mainExteH = mainRebarCurvesCreatorBySide.GetMainBarMultipleCurvesOffset();
                }

                // Overwrites the directions taken from the external side when both sides run.
                _wallHorDirect = autoCreatorInte.HorizontalDirection;
                _wallVerDirect = autoCreatorInte.VerticalDirection;
            }

            // Undoes the document changes from curve collection. Everything below uses only the
            // in-memory curves and the saved directions.
            transaction.RollBack();

            if (_createVerExteBars || _createHorExteBars)
            {
                // Both sides use the same partition from the common settings.
                var partitionExte = commonSettings.Partition;

                // In a full run a requested direction is always built. In a partial update it also
                // needs the matching update flag.
                if ((_createVerExteBars && !partialUpdate) ||
                    (partialUpdate && WallReinforcementCreator.PartialUpdateVM.UpdateExternalVerRebar && _createVerExteBars))
                {
                    // Grouped curves exist only when the external set option was on, and that
                    // matches the branch used to fill mainExteVGrouped.
                    if (_useExteSet)
                    {
                        var rebarsExteVGrouped =
                        GetMainRebarGroup(wall, mainExteVGrouped.Item1,
                            mainConfig.ExternalLayerMainBarSettings.VerticalBarSettings.MainBarCover.DistOption,
                            rebarStyleExteV, rebarTypeExteV, rebarStandartHookExteVStart, rebarStandartHookExteVEnd,
                            rebarStartOrientationExteV, rebarEndOrientationExteV,
                            mainConfig.ExternalLayerMainBarSettings.VerticalBarSettings.RebarBar.HookRotationAtStart,
                            mainConfig.ExternalLayerMainBarSettings.VerticalBarSettings.RebarBar.HookRotationAtEnd,
                            _wallHorDirect,
                            mainRebarNumberingSchema, partitionExte);

                        // Empty results are skipped so that rebarList and RebarOwners never get an
                        // empty entry and stay aligned.
                        if (rebarsExteVGrouped.Any())
                        {
                            rebarList.Add(rebarsExteVGrouped);
                            RebarOwners.Add(CommonTools.RebarCreator.SetRebarOwner(rebarsExteVGrouped, Enums.OwnerProperty.ExternalLayerVerticalBar));
                        }
                    }
                    else
                    {
                        // Item1 of the flat external tuple holds the vertical curve lists.
                        var rebarsExteV = GetMainRebar(wall, mainExteV.Item1, rebarStyleExteV, rebarTypeExteV,
                            rebarStandartHookExteVStart, rebarStandartHookExteVEnd,
                            rebarStartOrientationExteV, rebarEndOrientationExteV,
                            mainConfig.ExternalLayerMainBarSettings.VerticalBarSettings.RebarBar.HookRotationAtStart,
                            mainConfig.ExternalLayerMainBarSettings.VerticalBarSettings.RebarBar.HookRotationAtEnd,
                            _wallHorDirect,
                            mainRebarNumberingSchema, partitionExte);

                        if (rebarsExteV.Any())
                        {
                            rebarList.Add(rebarsExteV);
                            RebarOwners.Add(CommonTools.RebarCreator.SetRebarOwner(rebarsExteV, Enums.OwnerProperty.ExternalLayerVerticalBar));
                        }
                    }
                }

                if ((_createHorExteBars && !partialUpdate) ||
                    (partialUpdate && WallReinforcementCreator.PartialUpdateVM.UpdateExternalHorRebar && _createHorExteBars))
                {
                    if (_useExteSet)
                    {
                        // Item2 of the grouped external tuple holds the horizontal groups, and
                        // these bars are laid out along the vertical wall direction.
                        var rebarsExteHGrouped =
                            GetMainRebarGroup(wall, mainExteVGrouped.Item2,
                                mainConfig.ExternalLayerMainBarSettings.HorizontalBarSettings.MainBarCover.DistOption,
                                rebarStyleExteH, rebarTypeExteH, rebarStandartHookExteHStart, rebarStandartHookExteHEnd,
                                rebarStartOrientationExteH, rebarEndOrientationExteH,
                                mainConfig.ExternalLayerMainBarSettings.HorizontalBarSettings.RebarBar
                                    .HookRotationAtStart,
                                mainConfig.ExternalLayerMainBarSettings.HorizontalBarSettings.RebarBar.HookRotationAtEnd,
                                _wallVerDirect,
                                mainRebarNumberingSchema, partitionExte);

                        if (rebarsExteHGrouped.Any())
                        {
                            rebarList.Add(rebarsExteHGrouped);
                            RebarOwners.Add(CommonTools.RebarCreator.SetRebarOwner(rebarsExteHGrouped, Enums.OwnerProperty.ExternalLayerHorizontalBar));
                        }
                    }
                    else
                    {
                        // Horizontal external bars come from Item2 of the same flat tuple the
                        // vertical bars used.
                        var rebarsExteH = GetMainRebar(wall, mainExteV.Item2, rebarStyleExteH, rebarTypeExteH,
                            rebarStandartHookExteHStart, rebarStandartHookExteHEnd,
                            rebarStartOrientationExteH, rebarEndOrientationExteH,
                            mainConfig.ExternalLayerMainBarSettings.HorizontalBarSettings.RebarBar.HookRotationAtStart,
                            mainConfig.ExternalLayerMainBarSettings.HorizontalBarSettings.RebarBar.HookRotationAtEnd,
                            _wallVerDirect,
                            mainRebarNumberingSchema, partitionExte);

                        if (rebarsExteH.Any())
                        {
                            rebarList.Add(rebarsExteH);
                            RebarOwners.Add(CommonTools.RebarCreator.SetRebarOwner(rebarsExteH, Enums.OwnerProperty.ExternalLayerHorizontalBar));
                        }
                    }
                }
            }

            // Internal bars are built in the same way, reading their curves from the mainExteH
            // tuples.
            if (_createVerInteBars || _createHorInteBars)
            {
                var partitionInte = commonSettings.Partition;

                // The partial-update flags here are the internal-layer ones.
                if ((_createVerInteBars && !partialUpdate) ||
                    (partialUpdate && WallReinforcementCreator.PartialUpdateVM.UpdateInternalVerRebar && _createVerInteBars))
                {
                    if (_useInteSet)
                    {
                        var rebarsInteVGrouped =
                        GetMainRebarGroup(wall, mainExteHGrouped.Item1,
                            mainConfig.InternalLayerMainBarSettings.VerticalBarSettings.MainBarCover.DistOption,
                            rebarStyleInteV, rebarTypeInteV, rebarStandartHookInteVStart, rebarStandartHookInteVEnd,
                            rebarStartOrientationInteV, rebarEndOrientationInteV,
                            mainConfig.InternalLayerMainBarSettings.VerticalBarSettings.RebarBar.HookRotationAtStart,
                            mainConfig.InternalLayerMainBarSettings.VerticalBarSettings.RebarBar.HookRotationAtEnd,
                            _wallHorDirect,
                            mainRebarNumberingSchema, partitionInte);
                        // Only non-empty lists are recorded, keeping the owner list parallel to
                        // the rebar list.
                        if (rebarsInteVGrouped.Any())
                        {
                            rebarList.Add(rebarsInteVGrouped);
                            RebarOwners.Add(CommonTools.RebarCreator.SetRebarOwner(rebarsInteVGrouped, Enums.OwnerProperty.InternalLayerVerticalBar));
                        }
                    }
                    else
                    {
                        var rebarsInteV = GetMainRebar(wall, mainExteH.Item1, rebarStyleInteV, rebarTypeInteV,
                            rebarStandartHookInteVStart, rebarStandartHookInteVEnd,
                            rebarStartOrientationInteV, rebarEndOrientationInteV,
                            mainConfig.InternalLayerMainBarSettings.VerticalBarSettings.RebarBar.HookRotationAtStart,
                            mainConfig.InternalLayerMainBarSettings.VerticalBarSettings.RebarBar.HookRotationAtEnd,
                            _wallHorDirect,
                            mainRebarNumberingSchema, partitionInte);

                        if (rebarsInteV.Any())
                        {
                            rebarList.Add(rebarsInteV);
                            RebarOwners.Add(CommonTools.RebarCreator.SetRebarOwner(rebarsInteV, Enums.OwnerProperty.InternalLayerVerticalBar));
                        }
                    }
                }

                if ((_createHorInteBars && !partialUpdate) ||
                    (partialUpdate && WallReinforcementCreator.PartialUpdateVM.UpdateInternalHorRebar && _createHorInteBars))
                {
                    if (_useInteSet)
                    {
                        var rebarsInteHGrouped =
                            GetMainRebarGroup(wall, mainExteHGrouped.Item2,
                                mainConfig.InternalLayerMainBarSettings.HorizontalBarSettings.MainBarCover.DistOption,
                                rebarStyleInteH, rebarTypeInteH, rebarStandartHookInteHStart, rebarStandartHookInteHEnd,
                                rebarStartOrientationInteH, rebarEndOrientationInteH,
                                mainConfig.InternalLayerMainBarSettings.HorizontalBarSettings.RebarBar
                                    .HookRotationAtStart,
                                mainConfig.InternalLayerMainBarSettings.HorizontalBarSettings.RebarBar.HookRotationAtEnd,
                                _wallVerDirect,
                                mainRebarNumberingSchema, partitionInte);

                        if (rebarsInteHGrouped.Any())
                        {
                            rebarList.Add(rebarsInteHGrouped);
                            RebarOwners.Add(CommonTools.RebarCreator.SetRebarOwner(rebarsInteHGrouped, Enums.OwnerProperty.InternalLayerHorizontalBar));
                        }
                    }
                    else
                    {
                        var rebarsInteH = GetMainRebar(wall, mainExteH.Item2, rebarStyleInteH, rebarTypeInteH,
                            rebarStandartHookInteHStart, rebarStandartHookInteHEnd,
                            rebarStartOrientationInteH, rebarEndOrientationInteH,
                            mainConfig.InternalLayerMainBarSettings.HorizontalBarSettings.RebarBar.HookRotationAtStart,
                            mainConfig.InternalLayerMainBarSettings.HorizontalBarSettings.RebarBar.HookRotationAtEnd,
                            _wallVerDirect,
                            mainRebarNumberingSchema, partitionInte);

                        if (rebarsInteH.Any())
                        {
                            rebarList.Add(rebarsInteH);
                            RebarOwners.Add(CommonTools.RebarCreator.SetRebarOwner(rebarsInteH, Enums.OwnerProperty.InternalLayerHorizontalBar));
                        }
                    }
                }
            }
        }
        else
        {
            return rebarList;
        }

        // Applied to every created list at once, after all four groups are built.
        CommonTools.RebarCreator.SetPrefferedConstraintToHostFaceAll(rebarList);

        // The view settings act on the active view of the UI document only.
        if (commonSettings.IsSolidInView)
        {
            CommonTools.RebarCreator.SetSolidIn3DViewRebar(
                uiDoc.ActiveView, rebarList);
        }

        if (commonSettings.IsUnobscured)
        {
            CommonTools.RebarCreator.SetUnobscuredInViewRebar(
                uiDoc.ActiveView, rebarList);
        }

        return rebarList;
    }



    /// <summary>
    /// For each group, records how many curve lists it has and the spacing between them. The
    /// spacing is the distance from the first curve of the first entry to the first curve of the
    /// second entry, rounded to 7 decimals. For example, a group of 4 entries whose first curves
    /// are 0.5 apart gives count 4 and distance 0.5. A single-entry group gives count 1 and
    /// distance 0.
    /// </summary>
    private static (List<int>, List<double>) GetCurvesGroupData(List<List<List<Autodesk.Revit.DB.Curve>>> curvesGroups)
    {
        var curvesGroupCounts = new List<int>();
        var curvesGroupDistances = new List<double>();

        foreach (var curves in curvesGroups)
        {
            curvesGroupCounts.Add(curves.Count);

            // A one-entry group has no second curve to measure against, so 0 is stored.
            // GetMainRebarGroup does not use that value because it sets the layout only for counts
            // above 1.
            if (curves.Count == 1)
            {
                curvesGroupDistances.Add(0);
            }
            else
            {
                // Needs at least one curve in each of the first two entries. Rounding drops
                // floating-point noise before the value is used as layout spacing.
                var distance = System.Math.Round(Geometry.CurveUtils.GetDistanceBetweenParallelLines(curves[0][0], curves[1][0]), 7);

                curvesGroupDistances.Add(distance);
            }
        }

        return (curvesGroupCounts, curvesGroupDistances);
    }
    /// <summary>
    /// Creates one rebar per group from the group's first curve list. When the group has more
    /// entries, the rebar becomes a set using the count and spacing from GetCurvesGroupData, so an
    /// n-entry group yields one element, not n.
    /// </summary>
    private static List<Rebar> GetMainRebarGroup(
        Element wall,
        List<List<List<Autodesk.Revit.DB.Curve>>> curvesList,
        Enums.DistanceOption distOption,
        RebarStyle rebarStyle,
        RebarBarType rebarType,
        RebarHookType startHookType, RebarHookType endHookType,
        RebarHookOrientation startHookOrient, RebarHookOrientation endHookOrient,
        double hookRotationAtStart, double hookRotationAtEnd, XYZ layoutDirect,
        NumberingSchema rebarNrSchema, string partitionName)
    {
        var invalidName = Localization.GetString("labelInvalidName", "Invalid name");
        var rebars = new List<Rebar>();

        // The counts and spacings are also passed to the check for existing rebar in the wall, so
        // it sees the same layout that will be created.
        var groupData = GetCurvesGroupData(curvesList);
        CommonTools.RebarCreator.CheckForExistingRebarInElement(wall, curvesList,
            rebarType, groupData.Item1, groupData.Item2);

        // Every distribution option except DistanceLast sets the reverse flag for the layout.
        var reverseLayoutNumber = distOption != Enums.DistanceOption.DistanceLast;


        for (var i = 0; i < curvesList.Count; i++)
        {
            // Only the first curve list of each group defines the bar shape; the other entries are
            // represented by the layout count and spacing.
            var autoCreator = new CommonTools.RebarCreatorData(wall, curvesList[i].FirstOrDefault(), rebarStyle, rebarType, startHookType, endHookType,
                    startHookOrient, endHookOrient, hookRotationAtStart, hookRotationAtEnd);

            var rebar = CommonTools.RebarCreator.CreateSingleRebar(_doc, autoCreator, layoutDirect);
            
            // A count of 1 leaves the rebar as a single bar.
            if (groupData.Item1[i] > 1)
            {
                CommonTools.RebarCreator.SetLayoutNumberWithSpacing(rebar, groupData.Item1[i], groupData.Item2[i], reverseLayoutNumber);
            }

            // The partition is assigned per bar, right after each bar is created.
            ISet<ElementId> elementsSetRebar = new HashSet<ElementId>{rebar.Id};

            // A blank or invalid partition name leaves the bar out of the numbering sequence; the
            // out value from the check is not used afterwards.
            if (!string.IsNullOrWhiteSpace(partitionName) && NumberingSchema.IsValidPartitionName(partitionName,
                    out invalidName))
            {
                rebarNrSchema.AssignElementsToSequence(elementsSetRebar, partitionName);
            }

            rebars.Add(rebar);
        }
        return rebars;
    }

    /// <summary>
    /// Creates bars from a flat list of curve lists in one call, then puts all of them into the
    /// partition together. No layout spacing is applied.
    /// </summary>
    private static List<Rebar> GetMainRebar(
        Element wall,
        List<List<Autodesk.Revit.DB.Curve>> curvesList,
        RebarStyle rebarStyle,
        RebarBarType rebarType,
        RebarHookType startHookType, RebarHookType endHookType,
        RebarHookOrientation startHookOrient, RebarHookOrientation endHookOrient,
        double hookRotationAtStart, double hookRotationAtEnd, XYZ layoutDirect,
        NumberingSchema rebarNrSchema, string partitionName)
    {
        var invalidName = Localization.GetString("labelInvalidName", "Invalid name");
        var groupCounts = new List<int>();

        // Each curve list counts as a group of one, giving the existence check one count per
        // entry.
        curvesList.ForEach(x =>
        {
            groupCounts.Add(1);
        });

        CommonTools.RebarCreator.CheckForExistingRebarInElement(wall, curvesList, rebarType, groupCounts);

        var autoCreator = new CommonTools.RebarCreatorData(wall, curvesList, rebarStyle, rebarType,
           startHookType, endHookType,
                      startHookOrient, endHookOrient, hookRotationAtStart, hookRotationAtEnd);


        // Creates the bars from the whole curve list with the given layout direction.
        var rebars = CommonTools.RebarCreator.CreateRebar(_doc, autoCreator, layoutDirect);

        ISet<ElementId> elementsSetRebar = new HashSet<ElementId>();

        foreach (var rebar in rebars)
        {
            elementsSetRebar.Add(rebar.Id);
        }

        // The whole batch is assigned in one call, and only when the partition name is non-blank
        // and valid.
        if (!string.IsNullOrWhiteSpace(partitionName) && NumberingSchema.IsValidPartitionName(partitionName,
                out invalidName))
        {
            rebarNrSchema.AssignElementsToSequence(elementsSetRebar, partitionName);
        }

        return rebars;
    }


    /// <summary>
    /// Walks the four L-connection item lists and the T side list. For each qualifying item it
    /// builds a ConnectionFactory and keeps only the connections of the matching type, each paired
    /// with its item. An item whose factory finds several matching connections adds several pairs,
    /// and a connection can appear again with another item. CreateMainRebar does not pass
    /// removeInserts, so it is false in those calls.
    /// </summary>
    private static List<(CommonTools.WallConnectionInfo, ReinforcementParameters.Model.Wall.Connections.LConnectionItemInConfig)> GetConnectionData(
        Element wallPart,
        ReinforcementParameters.ViewModelHybrid.HostObjectLayerConfigVM layerInfo,
        DataCollectors.WallDataCollector elementData,
        ReinforcementParameters.Model.Wall.Connections.WallConnectionsConfiguration connectionConfigs,
        bool removeInserts = false)
    {
        var connectionsInfo = new List<(CommonTools.WallConnectionInfo, ReinforcementParameters.Model.Wall.Connections.LConnectionItemInConfig)>();

        foreach (var configItem in connectionConfigs.LConnectionSettings.LOuter.Items)
        {
            // For the L lists, only items on row Bar1 or Bar2 are considered, and each such item
            // searches up to its own MaxSearchDist.
            if (configItem.RowPos == Enums.RowPosition.Bar1 || configItem.RowPos == Enums.RowPosition.Bar2)
            {
                var connectionFactory = new Connections.ConnectionFactory(wallPart, layerInfo, elementData,
                    Enums.OwnerProperty.LOuter, configItem.MaxSearchDist, removeInserts);

                // The factory may report connections of other types, so the type check keeps only
                // outer L ones here.
                foreach (var connectionInfo in connectionFactory.ConnectionsInfo)
                {
                    if (connectionInfo.ConnectionType == Enums.WallConnectionType.LOuter)
                    {
                        connectionsInfo.Add((connectionInfo, configItem));
                    }
                }
            }
        }

        // Same filtering for BOuter items.
        foreach (var configItem in connectionConfigs.LConnectionSettings.BOuter.Items)
        {
            if (configItem.RowPos == Enums.RowPosition.Bar1 || configItem.RowPos == Enums.RowPosition.Bar2)
            {
                var connectionFactory = new Connections.ConnectionFactory(wallPart, layerInfo, elementData,
                    Enums.OwnerProperty.BOuter, configItem.MaxSearchDist, removeInserts);

                foreach (var connectionInfo in connectionFactory.ConnectionsInfo)
                {
                    if (connectionInfo.ConnectionType == Enums.WallConnectionType.BOuter)
                    {
                        connectionsInfo.Add((connectionInfo, configItem));
                    }
                }
            }
        }

        // Same filtering for LInner items.
        foreach (var configItem in connectionConfigs.LConnectionSettings.LInner.Items)
        {
            if (configItem.RowPos == Enums.RowPosition.Bar1 || configItem.RowPos == Enums.RowPosition.Bar2)
            {
                var connectionFactory = new Connections.ConnectionFactory(wallPart, layerInfo, elementData,
                   Enums.OwnerProperty.LInner, configItem.MaxSearchDist, removeInserts);

                foreach (var connectionInfo in connectionFactory.ConnectionsInfo)
                {
                    if (connectionInfo.ConnectionType == Enums.WallConnectionType.LInner)
                    {
                        connectionsInfo.Add((connectionInfo, configItem));
                    }
                }
            }
        }

        // Same filtering for BInner items.
        foreach (var configItem in connectionConfigs.LConnectionSettings.BInner.Items)
        {
            if (configItem.RowPos == Enums.RowPosition.Bar1 || configItem.RowPos == Enums.RowPosition.Bar2)
            {
                var connectionFactory = new Connections.ConnectionFactory(wallPart, layerInfo, elementData,
                    Enums.OwnerProperty.BInner, configItem.MaxSearchDist, removeInserts);

                foreach (var connectionInfo in connectionFactory.ConnectionsInfo)
                {
                    if (connectionInfo.ConnectionType == Enums.WallConnectionType.BInner)
                    {
                        connectionsInfo.Add((connectionInfo, configItem));
                    }
                }
            }
        }


        // For T connections, only Bar2 items are used, and only end connections are kept.
        foreach (var configItem in connectionConfigs.TConnectionSettings.SideSettings.Items)
        {
            if (configItem.RowPos == Enums.RowPosition.Bar2)
            {
                var connectionFactory = new Connections.ConnectionFactory(wallPart, layerInfo, elementData,
                             Enums.OwnerProperty.TConnection, configItem.MaxSearchDist, removeInserts);

                foreach (var connectionInfo in connectionFactory.ConnectionsInfo)
                {
                    if (connectionInfo.ConnectionType == Enums.WallConnectionType.TEndConnection)
                    {
                        connectionsInfo.Add((connectionInfo, configItem));
                    }
                }
            }
        }
    
    

        // The pairs come in a fixed order: LOuter, BOuter, LInner, BInner, then T.
        return connectionsInfo;
    }
}
