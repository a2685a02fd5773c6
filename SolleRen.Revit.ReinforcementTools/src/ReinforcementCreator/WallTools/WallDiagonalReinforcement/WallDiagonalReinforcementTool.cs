/*
 * Builds diagonal reinforcement bars in a wall for four kinds of configuration items (opening,
 * door, window and perimeter) and returns the created bars as a list of batches. For each item
 * with a non-zero count, bar curves are computed inside a rolled-back sub-transaction. They come
 * from one or both wall layers through WallDataCollector and a curves creator. GetDiagonalRebar
 * then turns them into single bars or layout groups through GetRebar and GetRebarGroup. These
 * methods share state through static fields: the document, wall, current bar type, wall normal,
 * direction, result batches and owner tags. CreateDiagonalRebar must therefore set them before the
 * helpers run. After all four kinds, the collected bars are shifted where they meet openings,
 * constrained and given display settings in the active view.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Ac.Mui;
using SolleRen.Geometry;
using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Revit.ReinforcementTools.ReinforcementCreator.CommonTools;
using SolleRen.Revit.ReinforcementTools.ReinforcementCreator.DataCollectors;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Common;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Diagonal;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModelHybrid;
using SolleRen.Revit.ReinforcementTools.Services;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementCreator.WallTools.WallDiagonalReinforcement
{
    /// <summary>
    /// Every field is static and shared by all callers. CreateDiagonalRebar resets only
    /// _diagonalRebar and RebarOwners on each call, so the wall normal, direction and bar type keep
    /// whatever the last processed item left in them, even from an earlier call.
    /// </summary>
    public class WallDiagonalReinforcementTool
    {
        /// <summary>
        /// Document of the wall being reinforced. It is set at the start of each
        /// CreateDiagonalRebar call and used by the helpers to create bars.
        /// </summary>
        private static Document _doc;
        /// <summary>
        /// Host wall, passed to bar creation and to the existing-rebar check in both helpers.
        /// </summary>
        private static Element _wall;
        /// <summary>
        /// Layer configuration handed to every WallDataCollector built in CreateDiagonalRebar,
        /// together with the layer side to read.
        /// </summary>
        private static HostObjectLayerConfigVM _layerInfo;
        /// <summary>
        /// Wall normal from the last data collector used. Bar creation, set grouping and the final
        /// intersection shift all read it. It is not reset per call, so if no item reaches curve
        /// collection it still holds the previous call's value, or null on the first call.
        /// </summary>
        private static XYZ _wallNormal = null;
        /// <summary>
        /// Direction from the last data collector used. In the shown code it is read only by the
        /// final shift of bars that intersect openings.
        /// </summary>
        private static XYZ _southWestDirect = null;
        /// <summary>
        /// Rebar numbering schema of the document. Bars are put into a partition through it after
        /// each item's bars exist.
        /// </summary>
        private static NumberingSchema _rebarNrSchema = null;

        //  Rebar properties
        private static RebarStyle _rebarStyle = RebarStyle.Standard;

        /// <summary>
        /// Bar type of the item currently being processed. It is reassigned per item and read by
        /// GetRebar and GetRebarGroup, so it must be set before GetDiagonalRebar is called.
        /// </summary>
        private static RebarBarType _rebarBarType = null;
        private static RebarHookType _rebarStartHookType = null;
        private static RebarHookType _rebarEndHookType = null;
        private static RebarHookOrientation _rebarStartHookOrient = RebarHookOrientation.Right;
        private static RebarHookOrientation _rebarEndHookOrient = RebarHookOrientation.Right;

        /// <summary>
        /// Bars created in the current call, one inner list per non-empty creation batch (a layout
        /// group, an exterior set or an interior set), in creation order. This is the value
        /// returned to the caller and the input to every post-processing step.
        /// </summary>
        private static List<List<Rebar>> _diagonalRebar;
        /// <summary>
        /// One owner-tag list per non-empty CreateRebar result. Both helpers append here under the
        /// same non-empty condition and in the same order that GetDiagonalRebar appends to
        /// _diagonalRebar, so the two lists line up entry by entry.
        /// </summary>
        public static List<List<OwnerProperty>> RebarOwners { get; private set; }

        /// <summary>
        /// Creates diagonal reinforcement rebar for a wall based on the configuration settings.
        /// This method handles opening, door, window, and perimeter diagonal reinforcements.
        /// </summary>
        public static List<List<Rebar>> CreateDiagonalRebar(UIDocument uiDoc, Element wall,
            WallDiagReinforcementConfiguration config, HostObjectLayerConfigVM layerInfo,
            CommonSettings commonSettings, bool partialUpdate = false)
        {
            // The inputs go into static fields so the helpers can reach them without extra
            // parameters.
            _doc = uiDoc.Document;
            _wall = wall;
            _layerInfo = layerInfo;
            _rebarNrSchema = NumberingSchema.GetNumberingSchema(_doc, NumberingSchemaTypes.StructuralNumberingSchemas.Rebar);

            // Layer center curve of the last processed item. It stays null when no item reaches
            // curve collection and is then passed as null to the final shift.
            Curve wallCenterCurve = null;
            // Only the two result lists are reset here; the geometry fields keep earlier values
            // until an item overwrites them.
            _diagonalRebar = [];
            RebarOwners = [];

            // Open diagonal
            if (config.OpeningSettings.SideSettings.Items.Count != 0 && !partialUpdate ||
                (config.OpeningSettings.SideSettings.Items.Count != 0 & partialUpdate &&
                    WallReinforcementCreator.PartialUpdateVM.UpdateOpenDiagRebar))
            {
                // This block runs when the list is non-empty and either this is a full update or
                // the partial-update view model asks for opening diagonals. Each item is handled
                // in turn: length check, bar type lookup, curve collection, then bar creation. A
                // count of 1 uses one layer, and any other non-zero count uses both layers.
                foreach (DiagItemInConfig itemInConfig in config.OpeningSettings.SideSettings.Items)
                {
                    // An item shorter than this length is switched off by writing zero into Count
                    // on the configuration object itself. The change therefore stays on the config
                    // the caller passed in.
                    if (itemInConfig.BarLength < 0.000328084)
                    {
                        itemInConfig.Count = 0;
                    }

                    if (itemInConfig.Count == 0) continue;

                    // Each item can name its own bar type, so the static bar type is replaced for
                    // every item before any curves or bars are made.
                    _rebarBarType = RebarCreator.GetRebarBarType(_doc, itemInConfig.RebarBarType);
                    if (_rebarBarType is null)
                    {
                        // A missing type shows a warning. Any answer other than Cancel breaks out
                        // of this loop only, skipping the remaining opening items while doors,
                        // windows and perimeter still run. Cancel returns null from the whole
                        // method; bars already created in earlier items stay in the document but
                        // are not returned.
                        if (MessageGenerator.ShowRebarTypeWarningCancel(Localization.GetString("labelOpeningDiagonal", "Opening Diagonal")) !=
                            TaskDialogResult.Cancel) break;
                        else return null;
                    }

                    // Get curves from data collector
                    List<List<Curve>> diagonalCurves = null;
                    var diagonalExteCurves = new List<List<Curve>>();
                    var diagonalInteCurves = new List<List<Curve>>();

                    // Curve collection runs inside a sub-transaction that is rolled back, so
                    // document changes made by the collectors and curve creators while computing
                    // geometry are undone. Only the curve lists held in local variables are
                    // carried on to bar creation after the rollback.
                    using (SubTransaction st = new SubTransaction(_doc))
                    {
                        st.Start();

                        // Count 1 makes one bar set on one layer, and a Center side is treated as
                        // External. The result goes to diagonalCurves, and the side lists stay
                        // empty.
                        if (itemInConfig.Count == 1)
                        {
                            if (itemInConfig.LayerSide == LayerSideName.Center
                                || itemInConfig.LayerSide == LayerSideName.External)
                            {
                                WallDataCollector extData = new(wall, _layerInfo, LayerSideName.External,
                                    commonSettings.RemoveInserts);
                                OpeningDiagonalRebarCurvesCreator openDiagonal = new(extData, itemInConfig,
                                    _rebarBarType, commonSettings, OwnerProperty.OpeningDiagonal);

                                diagonalCurves = openDiagonal.GetDiagonalCurves();
                                // These assignments overwrite the static fields on every item. The
                                // last item processed across all four kinds therefore decides the
                                // values used by the final shift.
                                _wallNormal = extData.WallNormal;
                                _southWestDirect = extData.SouthWestDirection;
                                wallCenterCurve = extData.GetLayerCenterCurve();
                            }
                            else
                            {
                                WallDataCollector intData = new(wall, _layerInfo, LayerSideName.Internal,
                                    commonSettings.RemoveInserts);
                                OpeningDiagonalRebarCurvesCreator openDiagonal = new(intData, itemInConfig,
                                    _rebarBarType, commonSettings, OwnerProperty.OpeningDiagonal);

                                diagonalCurves = openDiagonal.GetDiagonalCurves();
                                _wallNormal = intData.WallNormal;
                                _southWestDirect = intData.SouthWestDirection;
                                wallCenterCurve = intData.GetLayerCenterCurve();
                            }
                        }
                        else
                        {
                            // Both layers are read: exterior curves first, then interior.
                            // diagonalCurves stays null in this branch because GetDiagonalRebar
                            // reads only the side lists when count is not 1.
                            WallDataCollector extData = new(wall, _layerInfo, LayerSideName.External,
                                commonSettings.RemoveInserts);
                            // LayerSide is written onto the config item before each creator is
                            // built. After this branch it is left as Internal on the caller's
                            // configuration.
                            itemInConfig.LayerSide = LayerSideName.External;
                            OpeningDiagonalRebarCurvesCreator openDiagonalExt = new(extData, itemInConfig,
                                _rebarBarType, commonSettings, OwnerProperty.OpeningDiagonal);

                            diagonalExteCurves = openDiagonalExt.GetDiagonalCurves();
                            _wallNormal = extData.WallNormal;
                            _southWestDirect = extData.SouthWestDirection;
                            wallCenterCurve = extData.GetLayerCenterCurve();

                            WallDataCollector intData = new(wall, _layerInfo, LayerSideName.Internal,
                                commonSettings.RemoveInserts);

                            itemInConfig.LayerSide = LayerSideName.Internal;
                            OpeningDiagonalRebarCurvesCreator openDiagonalInt = new(intData, itemInConfig,
                                _rebarBarType, commonSettings, OwnerProperty.OpeningDiagonal);

                            diagonalInteCurves = openDiagonalInt.GetDiagonalCurves();
                        }

                        st.RollBack();
                    }

                    // Opening bars are numbered into commonSettings.Partition, and OpenDiagonalSet
                    // decides whether both sides are combined into a layout group.
                    GetDiagonalRebar(diagonalCurves, diagonalExteCurves, diagonalInteCurves,
                        itemInConfig.Count, commonSettings.Partition, commonSettings.OpenDiagonalSet,
                        OwnerProperty.OpeningDiagonal);
                }
            }

            // Door diagonal
            if (config.DoorSettings.SideSettings.Items.Count != 0 && !partialUpdate ||
                (config.DoorSettings.SideSettings.Items.Count != 0 & partialUpdate &&
                    WallReinforcementCreator.PartialUpdateVM.UpdateDoorDiagRebar))
            {
                // Door items follow the same steps as opening items. Only the partial-update flag,
                // warning label, owner tag and set flag (DoorSet) differ.
                foreach (DiagItemInConfig itemInConfig in config.DoorSettings.SideSettings.Items)
                {
                    if (itemInConfig.BarLength < 0.000328084)
                    {
                        itemInConfig.Count = 0;
                    }

                    if (itemInConfig.Count == 0) continue;

                    _rebarBarType = RebarCreator.GetRebarBarType(_doc, itemInConfig.RebarBarType);
                    if (_rebarBarType is null)
                    {
                        // Break here skips only the remaining door items. Cancel still aborts the
                        // whole method with null.
                        if (MessageGenerator.ShowRebarTypeWarningCancel(Localization.GetString("labelDoorDiagonal", "Door Diagonal")) !=
                            TaskDialogResult.Cancel) break;
                        else return null;
                    }

                    // Get curves from data collector
                    List<List<Curve>> diagonalCurves = null;
                    var diagonalExteCurves = new List<List<Curve>>();
                    var diagonalInteCurves = new List<List<Curve>>();

                    using (SubTransaction st = new SubTransaction(_doc))
                    {
                        st.Start();

                        if (itemInConfig.Count == 1)
                        {
                            if (itemInConfig.LayerSide == LayerSideName.Center
                                || itemInConfig.LayerSide == LayerSideName.External)
                            {
                                WallDataCollector extData = new(wall, _layerInfo, LayerSideName.External,
                                    commonSettings.RemoveInserts);
                                // Door curves come from the same OpeningDiagonalRebarCurvesCreator
                                // as openings, with DoorDiagonal passed as the owner tag.
                                OpeningDiagonalRebarCurvesCreator openDiagonal = new(extData, itemInConfig,
                                    _rebarBarType, commonSettings, OwnerProperty.DoorDiagonal);

                                diagonalCurves = openDiagonal.GetDiagonalCurves();
                                _wallNormal = extData.WallNormal;
                                _southWestDirect = extData.SouthWestDirection;
                                wallCenterCurve = extData.GetLayerCenterCurve();
                            }
                            else
                            {
                                WallDataCollector intData = new(wall, _layerInfo, LayerSideName.Internal,
                                    commonSettings.RemoveInserts);
                                OpeningDiagonalRebarCurvesCreator openDiagonal = new(intData, itemInConfig,
                                    _rebarBarType, commonSettings, OwnerProperty.DoorDiagonal);

                                diagonalCurves = openDiagonal.GetDiagonalCurves();
                                _wallNormal = intData.WallNormal;
                                _southWestDirect = intData.SouthWestDirection;
                                wallCenterCurve = intData.GetLayerCenterCurve();
                            }
                        }
                        else
                        {
                            WallDataCollector extData = new(wall, _layerInfo, LayerSideName.External,
                                commonSettings.RemoveInserts);
                            // As for openings, the item's LayerSide is rewritten to External, then
                            // Internal, and stays Internal afterwards.
                            itemInConfig.LayerSide = LayerSideName.External;
                            OpeningDiagonalRebarCurvesCreator openDiagonalExt = new(extData, itemInConfig,
                                _rebarBarType, commonSettings, OwnerProperty.DoorDiagonal);

                            diagonalExteCurves = openDiagonalExt.GetDiagonalCurves();
                            _wallNormal = extData.WallNormal;
                            _southWestDirect = extData.SouthWestDirection;
                            wallCenterCurve = extData.GetLayerCenterCurve();

                            WallDataCollector intData = new(wall, _layerInfo, LayerSideName.Internal,
                                commonSettings.RemoveInserts);

                            itemInConfig.LayerSide = LayerSideName.Internal;
                            OpeningDiagonalRebarCurvesCreator openDiagonalInt = new(intData, itemInConfig,
                                _rebarBarType, commonSettings, OwnerProperty.DoorDiagonal);

                            diagonalInteCurves = openDiagonalInt.GetDiagonalCurves();
                        }

                        // Rolling back here discards any document changes from the door collectors
                        // before bars are created outside the sub-transaction.
                        st.RollBack();
                    }

                    // Door bars use DoorSet to choose between a combined layout group and separate
                    // single bars per side.
                    GetDiagonalRebar(diagonalCurves, diagonalExteCurves, diagonalInteCurves,
                        itemInConfig.Count, commonSettings.Partition, commonSettings.DoorSet,
                        OwnerProperty.DoorDiagonal);
                }
            }

            // Window diagonal
            if (config.WindowSettings.SideSettings.Items.Count != 0 && !partialUpdate ||
                (config.WindowSettings.SideSettings.Items.Count != 0 & partialUpdate &&
                    WallReinforcementCreator.PartialUpdateVM.UpdateWindowDiagRebar))
            {
                // Window items repeat the opening steps, with the window partial-update flag,
                // WindowDiagonal owner tag and WindowSet flag.
                foreach (DiagItemInConfig itemInConfig in config.WindowSettings.SideSettings.Items)
                {
                    if (itemInConfig.BarLength < 0.000328084)
                    {
                        itemInConfig.Count = 0;
                    }

                    if (itemInConfig.Count == 0) continue;

                    _rebarBarType = RebarCreator.GetRebarBarType(_doc, itemInConfig.RebarBarType);
                    if (_rebarBarType is null)
                    {
                        // A missing type ends only the window loop unless the user cancels, which
                        // returns null.
                        if (MessageGenerator.ShowRebarTypeWarningCancel(Localization.GetString("labelWindowDiagonal", "Window Diagonal")) !=
                            TaskDialogResult.Cancel) break;
                        else return null;
                    }

                    // Get curves from data collector
                    List<List<Curve>> diagonalCurves = null;
                    var diagonalExteCurves = new List<List<Curve>>();
                    var diagonalInteCurves = new List<List<Curve>>();

                    using (SubTransaction st = new SubTransaction(_doc))
                    {
                        st.Start();

                        if (itemInConfig.Count == 1)
                        {
                            if (itemInConfig.LayerSide == LayerSideName.Center
                                || itemInConfig.LayerSide == LayerSideName.External)
                            {
                                WallDataCollector extData = new(wall, _layerInfo, LayerSideName.External,
                                    commonSettings.RemoveInserts);
                                // Window curves also come from OpeningDiagonalRebarCurvesCreator;
                                // only the owner tag distinguishes them from opening and door
                                // curves.
                                OpeningDiagonalRebarCurvesCreator openDiagonal = new(extData, itemInConfig,
                                    _rebarBarType, commonSettings, OwnerProperty.WindowDiagonal);

                                diagonalCurves = openDiagonal.GetDiagonalCurves();
                                _wallNormal = extData.WallNormal;
                                _southWestDirect = extData.SouthWestDirection;
                                wallCenterCurve = extData.GetLayerCenterCurve();
                            }
                            else
                            {
                                WallDataCollector intData = new(wall, _layerInfo, LayerSideName.Internal,
                                    commonSettings.RemoveInserts);
                                OpeningDiagonalRebarCurvesCreator openDiagonal = new(intData, itemInConfig,
                                    _rebarBarType, commonSettings, OwnerProperty.WindowDiagonal);

                                diagonalCurves = openDiagonal.GetDiagonalCurves();
                                _wallNormal = intData.WallNormal;
                                _southWestDirect = intData.SouthWestDirection;
                                wallCenterCurve = intData.GetLayerCenterCurve();
                            }
                        }
                        else
                        {
                            WallDataCollector extData = new(wall, _layerInfo, LayerSideName.External,
                                commonSettings.RemoveInserts);
                            itemInConfig.LayerSide = LayerSideName.External;
                            OpeningDiagonalRebarCurvesCreator openDiagonalExt = new(extData, itemInConfig,
                                _rebarBarType, commonSettings, OwnerProperty.WindowDiagonal);

                            diagonalExteCurves = openDiagonalExt.GetDiagonalCurves();
                            _wallNormal = extData.WallNormal;
                            _southWestDirect = extData.SouthWestDirection;
                            wallCenterCurve = extData.GetLayerCenterCurve();

                            WallDataCollector intData = new(wall, _layerInfo, LayerSideName.Internal,
                                commonSettings.RemoveInserts);

                            itemInConfig.LayerSide = LayerSideName.Internal;
                            OpeningDiagonalRebarCurvesCreator openDiagonalInt = new(intData, itemInConfig,
                                _rebarBarType, commonSettings, OwnerProperty.WindowDiagonal);

                            diagonalInteCurves = openDiagonalInt.GetDiagonalCurves();
                        }

                        st.RollBack();
                    }

                    // Window bars go into the same partition as the other kinds, since all four
                    // pass commonSettings.Partition.
                    GetDiagonalRebar(diagonalCurves, diagonalExteCurves, diagonalInteCurves, itemInConfig.Count,
                        commonSettings.Partition, commonSettings.WindowSet, OwnerProperty.WindowDiagonal);
                }
            }

            // Perimeter diagonal
            if (config.PerimeterSettings.SideSettings.Items.Count != 0 && !partialUpdate ||
                (config.PerimeterSettings.SideSettings.Items.Count != 0 & partialUpdate &&
                    WallReinforcementCreator.PartialUpdateVM.UpdatePerimDiagRebar))
            {
                // Perimeter items follow the same flow but build curves with
                // PerimeterDiagonalRebarCurvesCreator.
                foreach (DiagItemInConfig itemInConfig in config.PerimeterSettings.SideSettings.Items)
                {
                    if (itemInConfig.BarLength < 0.000328084)
                    {
                        itemInConfig.Count = 0;
                    }

                    if (itemInConfig.Count == 0) continue;

                    _rebarBarType = RebarCreator.GetRebarBarType(_doc, itemInConfig.RebarBarType);
                    if (_rebarBarType is null)
                    {
                        // As with the other kinds, a non-Cancel answer skips only the remaining
                        // perimeter items.
                        if (MessageGenerator.ShowRebarTypeWarningCancel(Localization.GetString("labelPerimeterDiagonal", "Perimeter Diagonal")) !=
                            TaskDialogResult.Cancel) break;
                        else return null;
                    }

                    // Get curves from data collector
                    List<List<Curve>> diagonalCurves = null;
                    var diagonalExteCurves = new List<List<Curve>>();
                    var diagonalInteCurves = new List<List<Curve>>();

                    using (SubTransaction st = new SubTransaction(_doc))
                    {
                        st.Start();

                        if (itemInConfig.Count == 1)
                        {
                            if (itemInConfig.LayerSide == LayerSideName.Center
                                || itemInConfig.LayerSide == LayerSideName.External)
                            {
                                WallDataCollector extData = new(wall, _layerInfo, LayerSideName.External,
                                    commonSettings.RemoveInserts);
                                // The perimeter creator takes no owner tag. PerimeterDiagonal is
                                // applied only later, when GetDiagonalRebar creates the bars.
                                PerimeterDiagonalRebarCurvesCreator perimDiagonal = new(extData, itemInConfig,
                                    _rebarBarType, commonSettings);

                                diagonalCurves = perimDiagonal.GetDiagonalCurves();
                                _wallNormal = extData.WallNormal;
                                _southWestDirect = extData.SouthWestDirection;
                                wallCenterCurve = extData.GetLayerCenterCurve();
                            }
                            else
                            {
                                WallDataCollector intData = new(wall, _layerInfo, LayerSideName.Internal,
                                    commonSettings.RemoveInserts);
                                PerimeterDiagonalRebarCurvesCreator perimDiagonal = new(intData, itemInConfig,
                                    _rebarBarType, commonSettings);

                                diagonalCurves = perimDiagonal.GetDiagonalCurves();
                                _wallNormal = intData.WallNormal;
                                _southWestDirect = intData.SouthWestDirection;
                                wallCenterCurve = intData.GetLayerCenterCurve();
                            }
                        }
                        else
                        {
                            WallDataCollector extData = new(wall, _layerInfo, LayerSideName.External,
                                commonSettings.RemoveInserts);
                            // The two-layer perimeter branch also rewrites the item's LayerSide,
                            // leaving it as Internal.
                            itemInConfig.LayerSide = LayerSideName.External;
                            PerimeterDiagonalRebarCurvesCreator perimDiagonalExt = new(extData, itemInConfig,
                                _rebarBarType, commonSettings);

                            diagonalExteCurves = perimDiagonalExt.GetDiagonalCurves();
                            _wallNormal = extData.WallNormal;
                            _southWestDirect = extData.SouthWestDirection;
                            wallCenterCurve = extData.GetLayerCenterCurve();

                            WallDataCollector intData = new(wall, _layerInfo, LayerSideName.Internal,
                                commonSettings.RemoveInserts);

                            itemInConfig.LayerSide = LayerSideName.Internal;
                            PerimeterDiagonalRebarCurvesCreator perimDiagonalInt = new(intData, itemInConfig,
                                _rebarBarType, commonSettings);

                            diagonalInteCurves = perimDiagonalInt.GetDiagonalCurves();
                        }

                        st.RollBack();
                    }

                    // Perimeter bars use PerimDiagonalSet to decide on layout grouping.
                    GetDiagonalRebar(diagonalCurves, diagonalExteCurves, diagonalInteCurves,
                        itemInConfig.Count, commonSettings.Partition, commonSettings.PerimDiagonalSet,
                        OwnerProperty.PerimeterDiagonal);
                }
            }

            // Adjust rebar position if it intersects with the wall opening
            RebarCreator.MoveDiagonalRebarByDiameterIfIntersects(_doc, _diagonalRebar, _southWestDirect,
                _wallNormal, wallCenterCurve, wall, _rebarNrSchema);

            // Set constraints to host face plane edge
            RebarCreator.SetPrefferedConstraintToHostFacePlaneEdge(_diagonalRebar);

            // Set in-view display setting
            if (commonSettings.IsSolidInView)
            {
                // Solid display is set only in the view active in the passed UIDocument, for all
                // batches collected in this call.
                RebarCreator.SetSolidIn3DViewRebar(uiDoc.ActiveView, _diagonalRebar);
            }

            // Set unobscured in-view display setting
            if (commonSettings.IsUnobscured)
            {
                // Unobscured display is likewise applied only in the active view.
                RebarCreator.SetUnobscuredInViewRebar(uiDoc.ActiveView, _diagonalRebar);
            }

            // The list may be empty when every item was skipped, but it is not null; null comes
            // only from a cancelled type warning.
            return _diagonalRebar;
        }

        // Method to process rebar groups with a layout count
        private static List<Rebar> GetRebarGroup(List<List<Curve>> rebarCurves, List<double> arrayLengths,
            ISet<ElementId> rebarIds, int count, OwnerProperty owner)
        {
            // One layout count per curve list, all equal to count. It is passed with arrayLengths
            // so the existing-rebar check can compare against the same layout.
            List<int> groupCounts = [];
            rebarCurves.ForEach(x => groupCounts.Add(count));

            // Check for existing rebar
            RebarCreator.CheckForExistingRebarInElement(_wall, rebarCurves, _rebarBarType, groupCounts, arrayLengths);

            // Create the rebar
            RebarCreatorData rebarData = new RebarCreatorData(_wall, rebarCurves, _rebarStyle, _rebarBarType,
                _rebarStartHookType, _rebarEndHookType, _rebarStartHookOrient, _rebarEndHookOrient);

            // CreateRebar can return fewer bars than there are curve lists. Owner tags are
            // recorded only when at least one bar exists, which keeps RebarOwners aligned with
            // _diagonalRebar.
            var rebars = RebarCreator.CreateRebar(_doc, rebarData, _wallNormal);
            if (rebars.Count != 0)
            {
                RebarOwners.Add(RebarCreator.SetRebarOwner(rebars, owner));
            }

            // arrayLengths runs parallel to rebarCurves, and a curve list whose bar failed has no
            // bar, so each bar takes the length of the curve list whose first curve it holds.
            // For example, count 4 over an array length L spreads the four bars across L.
            for (int i = 0; i < rebars.Count; i++)
            {
                rebarIds.Add(rebars[i].Id);
                // Centerline curves of bar position 0, with hooks and bend radii suppressed and
                // only planar curves kept. These are matched against the first curve of each input
                // list in either direction.
                var barCurves = rebars[i].GetCenterlineCurves(false, true, true, MultiplanarOption.IncludeOnlyPlanarCurves, 0).ToList();
                // The bar is laid out as count positions across the array length of its matching
                // curve list.
                RebarCreator.SetLayoutNumberWithSpacing(rebars[i], count,
                    arrayLengths[rebarCurves.FindIndex(x => x[0].IsCurvesEqualAnyDirection(barCurves))], false);
            }

            // The returned list holds only bars that were created, in the order CreateRebar
            // produced them.
            return rebars;
        }

        // Method to process a single rebar
        private static List<Rebar> GetRebar(List<List<Curve>> rebarCurves,
            ISet<ElementId> rebarIds, OwnerProperty owner)
        {
            // Every list gets layout count 1, and no array lengths are passed. The existing-rebar
            // check therefore compares against single bars.
            List<int> groupCounts = [];
            rebarCurves.ForEach(x => groupCounts.Add(1));

            // Check for existing rebar
            RebarCreator.CheckForExistingRebarInElement(_wall, rebarCurves, _rebarBarType, groupCounts);

            // Create the rebar
            RebarCreatorData rebarData = new RebarCreatorData(_wall, rebarCurves, _rebarStyle, _rebarBarType,
                _rebarStartHookType, _rebarEndHookType, _rebarStartHookOrient, _rebarEndHookOrient);

            // Bars are oriented with the static wall normal of the last collected item.
            var rebars = RebarCreator.CreateRebar(_doc, rebarData, _wallNormal);
            if (rebars.Count != 0)
            {
                RebarOwners.Add(RebarCreator.SetRebarOwner(rebars, owner));
            }

            // Ids go into the caller's set, which is shared by every helper call for one item. A
            // single partition assignment then covers them all.
            foreach (var rebar in rebars)
            {
                rebarIds.Add(rebar.Id);
            }

            return rebars;
        }

        /// <summary>
        /// Turns one item's curves into bars and records them. Count 1 makes single bars from
        /// diagonalCurves. Any other count uses the exterior and interior lists: with useSet they
        /// become a layout group plus leftover single bars, and without it, single bars per side.
        /// Bars are numbered into partitionName only when it is non-blank and passes validation;
        /// otherwise the bars are kept without a partition and no message is shown here.
        /// </summary>
        private static void GetDiagonalRebar(List<List<Curve>> diagonalCurves, List<List<Curve>> diagonalExteCurves,
            List<List<Curve>> diagonalInteCurves, int count, string partitionName, bool useSet, OwnerProperty owner)
        {
            string messageResult = Localization.GetString("labelInvalidName", Localization.GetString("labelInvalidName", "Invalid name"));
            // Collects the ids of every bar made for this item across all helper calls, so one
            // AssignElementsToSequence call numbers them together.
            ISet<ElementId> rebarIds = new HashSet<ElementId>();

            // create individual rebar
            if (count == 1)
            {
                // Count 1 is the only case in which CreateDiagonalRebar filled diagonalCurves; the
                // side lists are empty here.
                var rebars = GetRebar(diagonalCurves, rebarIds, owner);

                if (!string.IsNullOrWhiteSpace(partitionName) 
                    && NumberingSchema.IsValidPartitionName(partitionName, out messageResult))
                {
                    // The assignment comes after creation because the ids exist only once the bars
                    // are made.
                    _rebarNrSchema.AssignElementsToSequence(rebarIds, partitionName);
                }

                if (rebars.Count != 0)
                {
                    // An empty result is not added, so items whose bars all failed leave no batch
                    // behind.
                    _diagonalRebar.Add(rebars);
                }
            }
            // create group rebar
            else
            {
                // check if set both sides
                if (useSet)
                {
                    // prepare set data ext+int
                    (var totalDiagCurves, var exteDiagCurves, var inteDiagCurves, var arrayLengths) =
                        RebarCreator.GetCurvesGroupData(diagonalExteCurves, diagonalInteCurves, _wallNormal);

                    // GetCurvesGroupData combines the two sides using the wall normal. It returns
                    // group curves with their array lengths, which get the layout count, plus
                    // exterior and interior lists, which become single bars. All three batches
                    // share rebarIds.
                    var rebar0 = GetRebarGroup(totalDiagCurves, arrayLengths, rebarIds, count, owner);
                    var rebar1 = GetRebar(exteDiagCurves, rebarIds, owner);
                    var rebar2 = GetRebar(inteDiagCurves, rebarIds, owner);

                    if (!string.IsNullOrWhiteSpace(partitionName) 
                        && NumberingSchema.IsValidPartitionName(partitionName, out messageResult))
                    {
                        _rebarNrSchema.AssignElementsToSequence(rebarIds, partitionName);
                    }

                    // Empty batches are skipped, so the result has no fixed slot per role; a
                    // failed group shifts the later batches forward.
                    if (rebar0.Count != 0)
                    {
                        _diagonalRebar.Add(rebar0);
                    }
                    if (rebar1.Count != 0)
                    {
                        _diagonalRebar.Add(rebar1);
                    }
                    if (rebar2.Count != 0)
                    {
                        _diagonalRebar.Add(rebar2);
                    }
                }
                else
                {
                    // Without sets, count only selects this branch. Each side's curves become
                    // single bars, and no layout count is applied to them.
                    var rebar1 = GetRebar(diagonalExteCurves, rebarIds, owner);
                    var rebar2 = GetRebar(diagonalInteCurves, rebarIds, owner);

                    if (!string.IsNullOrWhiteSpace(partitionName) 
                        && NumberingSchema.IsValidPartitionName(partitionName, out messageResult))
                    {
                        // Both sides end up in one partition, because rebarIds holds the exterior
                        // and interior ids together.
                        _rebarNrSchema.AssignElementsToSequence(rebarIds, partitionName);
                    }

                    if (rebar1.Count != 0)
                    {
                        _diagonalRebar.Add(rebar1);
                    }
                    if (rebar2.Count != 0)
                    {
                        _diagonalRebar.Add(rebar2);
                    }
                }
            }
        }
    }
}
