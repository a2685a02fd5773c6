using Ac.Mui;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using SolleRen.Common.ValueProviders.Interfaces;
using SolleRen.CommonControls.UI.GetValueViews;
using SolleRen.ElementUtils;
using SolleRen.ElementUtils.PersistanceUtils;
using SolleRen.Repository.Common;
using SolleRen.Repository.Configuration;
using SolleRen.Revit.ReinforcementTools.BuisnessLogic.Rebars;
using SolleRen.Revit.ReinforcementTools.ConfigUtilities;
using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Revit.ReinforcementTools.Forms.Common;
using SolleRen.Revit.ReinforcementTools.Forms.WallReinforcement.SelectHideIsolate.Models;
using SolleRen.Revit.ReinforcementTools.Forms.WallReinforcement.SelectHideIsolate.ViewModel;
using SolleRen.Revit.ReinforcementTools.Forms.WallReinforcement.SelectHideIsolate.Views;
using SolleRen.Revit.ReinforcementTools.RebarHost.ViewModelHybrid;
using SolleRen.Revit.ReinforcementTools.ReinforcementCreator.AdditionalTools;
using SolleRen.Revit.ReinforcementTools.ReinforcementCreator.CommonTools;
using SolleRen.Revit.ReinforcementTools.ReinforcementCreator.SelectionFilters;
using SolleRen.Revit.ReinforcementTools.ReinforcementCreator.WallTools.AdditionalReinforcement;
using SolleRen.Revit.ReinforcementTools.ReinforcementCreator.WallTools.Connections;
using SolleRen.Revit.ReinforcementTools.ReinforcementCreator.WallTools.FabricSheet;
using SolleRen.Revit.ReinforcementTools.ReinforcementCreator.WallTools.WallEdgeReinforcement;
using SolleRen.Revit.ReinforcementTools.ReinforcementCreator.WallTools.WallMainReinforcement;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Additional;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Common;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Common;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModelHybrid;
using SolleRen.Revit.ReinforcementTools.Services;
using SolleRen.Utilities;
using SolleRen.Utilities.Extensions;
using Prism.Events;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementCreator.WallTools {
    /// <summary>
    /// Holds a selection and the current wall, layer and configuration as mutable state, so each
    /// public command reuses that state across its loop iterations and the private helpers it
    /// calls.
    /// </summary>
    public class WallReinforcementCreator {
        #region Fields

        /// <summary>
        /// Used both for selection prompts and, in several methods, to reach the active document
        /// again instead of going through _doc.
        /// </summary>
        private readonly UIApplication _uiApp;
        /// <summary>
        /// Taken from the active UI document when the object is built; every SubTransaction,
        /// deletion and cover change in this class runs against this document.
        /// </summary>
        private readonly Document _doc;

        /// <summary>
        /// The wall currently being processed. Each loop overwrites it, and parts are replaced by
        /// their parent host first. Every Create* helper, every persistence read or write and
        /// RefreshSelectedElement work on whatever this holds at the time.
        /// </summary>
        private Element _selectedElement;
        /// <summary>
        /// Filled from the preselection in the constructor. Commands prompt for walls only when it
        /// is empty. The face-picking helper appends to it, including a null when the pick is
        /// cancelled.
        /// </summary>
        private List<Element> _selectedElements;
        /// <summary>
        /// Read only by ModifyWallReinforcement. It holds the first preselected rebar or the rebar
        /// picked interactively.
        /// </summary>
        private Rebar _selectedRebar;
        private List<Rebar> _selectedRebars;
        /// <summary>
        /// Counterpart of _selectedRebar for structural fabric areas. Its id is matched against the
        /// same saved id lists.
        /// </summary>
        private FabricArea _selectedFabricArea;
        private List<FabricArea> _selectedFabricAreas;

        /// <summary>
        /// Appended to by GetSelectedFaceAndElement, and the whole list is handed to the additional
        /// stirrup tool as the faces that give the bar shape.
        /// </summary>
        private List<Face> _barShapeFaces = new List<Face>();
        /// <summary>
        /// Appended to by GetLayoutFaces; the additional stirrup tool uses these faces to lay out
        /// the bars.
        /// </summary>
        private List<Face> _layoutFaces = new List<Face>();
        /// <summary>
        /// Layer being processed. The Create* helpers pass it to the tools, and SaveRebarDataInfo
        /// stores it with each saved entry, so later updates regenerate against the same layer.
        /// </summary>
        private HostObjectLayerConfigVM _layerInfo;
        /// <summary>
        /// The three static toggles outlive any single instance, so each solid command alternates
        /// state across calls in the same session instead of starting from false each time.
        /// </summary>
        private static bool _reinforcementSolidState;
        private static bool _selectedReinforcementSolidState;
        private static bool _reinforcementSolidbyHostState;
        /// <summary>
        /// Saved reinforcement data of the current wall: a list of WallReinforcementInfo entries,
        /// each holding a configuration, its layer and the ids of the bars created from it. It is
        /// null when the wall has no saved data.
        /// </summary>
        private WallReinforcementObject _wallReinforcementObject;
        /// <summary>
        /// Configuration currently being applied. All tool calls and SetWallModelCovers read it,
        /// and SaveRebarDataInfo stores it with the created ids.
        /// </summary>
        private WallReinforcementConfiguration _wallReinforcementData;
        /// <summary>
        /// Only used to build PartialUpdateVM the first time; once that static view model exists,
        /// this model is no longer consulted.
        /// </summary>
        private PartialUpdateModel _partialUpdateModel = new PartialUpdateModel();

        /// <summary>
        /// Reads and writes the WallReinforcementObject stored on a wall element; Provide() is
        /// called at each use rather than cached.
        /// </summary>
        private IProvider<GeneralElementSchema<WallReinforcementObject>> _reinforcementPersistanceSchemaProvider {
            get;
            set;
        } = new ReinforcementPersistanceSchemaProvider();
        /// <summary>
        /// Reads the per-wall-type link data: the list of layers with their configuration GUID and
        /// UseOnThisLayer flag. All walls of one type share it.
        /// </summary>
        private IProvider<GeneralElementSchema<HostObjectAttrbutesAndLayerInfo>> _reinforcementLinkPersistanceSchemaProvider = new ReinforcementLinkPersistanceSchemaProvider();
        /// <summary>
        /// Static, so the select/hide/isolate window keeps its filter state, and its reference to
        /// the first creator instance, between command runs.
        /// </summary>
        public static SelectHideIsolateVM SelectHideIsolateVM { get; set; }
        /// <summary>
        /// Static, so the category checkboxes chosen for a partial update are remembered and read
        /// later by GetPartialRebarIdsToDelete.
        /// </summary>
        public static PartialUpdateVM PartialUpdateVM { get; set; }
        public IEventAggregator EventAggregator { get; set; }

        #endregion Fields

        #region Constructor

        public WallReinforcementCreator(UIApplication uiApp) {
            // MessageGenerator keeps static counters, so they are reset here to stop warnings from
            // an earlier command from rolling back this one.
            MessageGenerator.AcceptAllWarnings = false;
            MessageGenerator.WarningCount = 0;
            _uiApp = uiApp;
            _doc = _uiApp.ActiveUIDocument.Document;
            // Preselected walls or parts. When this list is empty, each command prompts for walls
            // itself.
            _selectedElements = WallOrPartSelectionFilter.GetPreselectedElements(_uiApp);
            // GetPreselectedRebars returns a tuple; Item1 holds the rebars and Item2 the fabric
            // areas. It is called once for each item.
            _selectedRebars = RebarSelectionFilter.GetPreselectedRebars(_uiApp).Item1;
            _selectedFabricAreas = RebarSelectionFilter.GetPreselectedRebars(_uiApp).Item2;
        }

        #endregion Constructor

        #region Public Methods

        /// <summary>
        /// Method that creates reinforcement in wall based on wall-wall link data
        /// </summary>
        /// <returns></returns>
        public Result CreateWallReinforcement() {
            // The prompt may return an empty list or one containing null, and ElementSelected
            // rejects both before any work starts.
            if(_selectedElements.Count == 0) {
                _selectedElements = WallOrPartSelectionFilter.SelectElements(_uiApp);
            }

            if(ElementSelected()) {
                // Once the user ticks the verification box in a dialog, this flag stops the same
                // dialog from appearing again for later walls in the loop.
                bool emptyConfigDialogResult = false;
                bool notValidRebarHostDialogResult = false;

                string wallCheck = Localization.GetString("labelWall", "wall");
                string wallLinkCheck = Localization.GetString("labelWallLink", "Wall Link");
                // Both dialogs are built once, before the loop, so their verification state can be
                // read after each Show.
                TaskDialog emptyConfTaskDialog = MessageGenerator.EmptyConfigWarning(wallCheck, wallLinkCheck);
                TaskDialog notValidRebarHostTaskDialog = MessageGenerator.NotValidRebarHost();
                // Resolves the configuration GUIDs stored in the wall-type link data into full
                // configurations from the document repository.
                WallReinforcementConfigurationProvider wallReinforcementConfigurationProvider = new WallReinforcementConfigurationProvider(
                   WallReinforcementRepository.GetRepository(_doc));

                foreach(Element element in _selectedElements) {
                    _selectedElement = element;
                    // Rebars and the saved info belong to the host wall, not to the part, so the
                    // part's parent host object is used instead.
                    if(element is Part) {
                        _selectedElement = HostObjectUtilities.GetParentHostObject(element);
                    }

                    if(IsValidRebarHost()) {
                        WallType wallType = _selectedElement.GetObjectType() as WallType;

                        // Link data is keyed by wall type, so walls of the same type receive the
                        // same per-layer configurations. It is null when the type was never
                        // linked.
                        HostObjectAttrbutesAndLayerInfo existningType = _reinforcementLinkPersistanceSchemaProvider.Provide().GetInfo(wallType);

                        // True when the type has no link data, or when a layer marked for use
                        // still has the "-1" GUID. It only decides whether the empty-configuration
                        // warning is shown when creation is refused.
                        bool emptyConfigCheck = existningType != null ? existningType.LayerInfo.Any(x => x.ConfigurationGUID == "-1" && x.UseOnThisLayer) : true;

                        // Creation needs link data, every layer with a GUID other than "-1"
                        // resolving to a configuration, and at least one used layer with such a
                        // GUID.
                        if(CanCreateReinforcementInWall(existningType, wallReinforcementConfigurationProvider)) {
                            // False means a tool returned null and that wall's SubTransaction was
                            // rolled back. The whole command stops, so the remaining walls are not
                            // processed.
                            if(!CreateRebarAndInfo(existningType, wallReinforcementConfigurationProvider)) {
                                return Result.Cancelled;
                            }
                        }
                        else {

                            // REINFORCEMENT NOT CREATED ON SOME WALLS
                            if(emptyConfigCheck && !emptyConfigDialogResult) {
                                // A warning only; the loop carries on with the next wall either
                                // way.
                                emptyConfTaskDialog.Show();
                                emptyConfigDialogResult = emptyConfTaskDialog.WasVerificationChecked();
                            }
                        }
                    }
                    else {
                        // Shown for elements that cannot host rebar, such as a part whose parent
                        // is not a valid host.
                        if(!notValidRebarHostDialogResult) {
                            notValidRebarHostTaskDialog.Show();
                            notValidRebarHostDialogResult = notValidRebarHostTaskDialog.WasVerificationChecked();
                        }
                    }
                }
                // Returned even when some walls were skipped because of missing configuration or
                // an invalid host.
                return Result.Succeeded;
            }
            return Result.Cancelled;
        }

        /// <summary>
        /// Method that creates reinforcement in wall based on configurations provided a parameters in the method
        /// </summary>
        /// <param name="wallConfig"></param>
        /// <param name="wallLayerData"></param>
        /// <returns></returns>
        public Result ApplyWallReinforcement(WallReinforcementConfiguration wallConfig, List<HostObjectAttrbutesAndLayerInfo> wallLayerData) {
            // Same selection rule as CreateWallReinforcement: prompt only when nothing was
            // preselected.
            if(_selectedElements.Count == 0) {
                _selectedElements = WallOrPartSelectionFilter.SelectElements(_uiApp);
            }

            if(ElementSelected()) {
                bool notValidRebarHostDialogResult = false;
                TaskDialog notValidRebarHostTaskDialog = MessageGenerator.NotValidRebarHost();
                WallReinforcementConfigurationProvider wallReinforcementConfigurationProvider = new WallReinforcementConfigurationProvider(
                   WallReinforcementRepository.GetRepository(_doc));

                foreach(Element element in _selectedElements) {
                    _selectedElement = element;
                    if(element is Part) {
                        _selectedElement = HostObjectUtilities.GetParentHostObject(element);
                    }

                    if(IsValidRebarHost()) {
                        // Loaded here, but DeleteRebarAndInfoCreatedByTool and SaveRebarDataInfo
                        // work from this field or reload it, so it must belong to the current wall
                        // before CreateRebarAndInfo runs.
                        _wallReinforcementObject = _reinforcementPersistanceSchemaProvider.Provide().GetInfo(_selectedElement);

                        // Layer data is matched by the wall type's UniqueId against the Guid in
                        // each caller-supplied entry. Walls whose type has no entry are skipped
                        // without any message.
                        HostObjectAttrbutesAndLayerInfo existningType = wallLayerData.Find(x => x.ReinforcementHostTypeInfo.Guid == (_selectedElement as Wall).WallType.UniqueId);

                        if(existningType != null) {
                            // Passing wallConfig makes every chosen layer use that one
                            // configuration. deleteOld with a layer list removes only the old tool
                            // bars on layers that will be reapplied.
                            if(!CreateRebarAndInfo(existningType, wallReinforcementConfigurationProvider, true, false, wallConfig)) {
                                return Result.Cancelled;
                            }
                        }
                    }
                    else {
                        if(!notValidRebarHostDialogResult) {
                            notValidRebarHostTaskDialog.Show();
                            notValidRebarHostDialogResult = notValidRebarHostTaskDialog.WasVerificationChecked();
                        }
                    }
                }
                return Result.Succeeded;
            }
            return Result.Cancelled;
        }

        /// <summary>
        /// Method that modifies reinforcement in wall WITHOUT WALL-WALL LINK POSSIBILITY
        /// </summary>
        /// <returns></returns>
        public Result ModifyWallReinforcement() {
            // Only the first preselected item is used, and a preselected rebar takes precedence
            // over a preselected fabric area.
            if(_selectedRebars.Count > 0) {
                _selectedRebar = _selectedRebars[0];
            }
            else if(_selectedFabricAreas.Count > 0) {
                _selectedFabricArea = _selectedFabricAreas[0];
            }
            else {
                (Rebar, FabricArea) selection = RebarSelectionFilter.SelectRebar(_uiApp);
                // The interactive pick returns a tuple in which either item, or both, may be null.
                if(selection.Item1 != null) {
                    _selectedRebar = selection.Item1;
                }

                if(selection.Item2 != null) {
                    _selectedFabricArea = selection.Item2;
                }
            }

            // The host is taken from the rebar first. If a fabric area was also picked, the next
            // check overwrites it with the fabric area's host.
            if(_selectedRebar != null) {
                _selectedElement = _uiApp.ActiveUIDocument.Document.GetElement(_selectedRebar.GetHostId());
            }

            if(_selectedFabricArea != null) {
                _selectedElement = _uiApp.ActiveUIDocument.Document.GetElement(_selectedFabricArea.HostId);
            }

            if(_selectedElement != null) {
                // Saved data of the host wall. The null-conditional lookups below yield null when
                // the wall has none.
                _wallReinforcementObject = _reinforcementPersistanceSchemaProvider.Provide().GetInfo(_selectedElement);

                // Three lookups run in order: the rebar id in the owner-tagged list, then the
                // fabric area id in the same list, then the rebar id in the plain RebarIds list.
                // For example, rebar 1234 stored only in RebarIds is found by the third lookup.
                WallReinforcementInfo wallReinforcementInfo = _wallReinforcementObject?.WallReinforcementData.Find(x =>
                    x.RebarTypeAndIds.Exists(y => y.Key == _selectedRebar?.Id.IntOrLong()));

                if(wallReinforcementInfo == null) {
                    wallReinforcementInfo = _wallReinforcementObject?.WallReinforcementData.Find(x =>
                        x.RebarTypeAndIds.Exists(y => y.Key == _selectedFabricArea?.Id.IntOrLong()));
                }

                if(wallReinforcementInfo == null) {
                    wallReinforcementInfo = _wallReinforcementObject?.WallReinforcementData.Find(x =>
                        x.RebarIds.Exists(y => y == _selectedRebar?.Id.IntOrLong()));
                }

                // The picked bar is not recorded in any saved entry, so there is no configuration
                // to edit.
                if(wallReinforcementInfo == null) {
                    MessageGenerator.ShowCantModifyRebar();
                    return Result.Cancelled;
                }

                _wallReinforcementData = wallReinforcementInfo?.WallReinforcementConfiguration;
                _layerInfo = wallReinforcementInfo?.LayerInfo;

                if(_wallReinforcementData != null) {
                    // The owner category of the picked bar is passed to the form. It is found by
                    // matching either the rebar id or the fabric area id in the owner-tagged list.
                    OwnerProperty owner =
                        wallReinforcementInfo.RebarTypeAndIds.Find(x =>
                            x.Key == _selectedRebar?.Id.IntOrLong() ||
                            x.Key == _selectedFabricArea?.Id.IntOrLong()).Value;
                    WallReinforcementRepositoryModifyInstance reinforcementRepo = WallReinforcementRepositoryModifyInstance.GetRepository(_wallReinforcementData);

                    // The form result is only a go/no-go flag here. Regeneration reads
                    // _wallReinforcementData, which the form's repository was built from.
                    bool? setDefaults = View.Wall.WallReinforcementView.ShowForm(_uiApp, Localization.GetString("labelModifyWallReinfConfig", "Modify Wall Reinforcement Configuration"), reinforcementRepo, false, true, owner);
                    if(setDefaults == true) {
                        // All deletions and new bars for this entry are undone together if any
                        // warning was raised.
                        using(SubTransaction t = new SubTransaction(_doc)) {
                            t.Start();
                            UpdateRebarAndInfo(wallReinforcementInfo);
                            // UpdateRebarAndInfo increments WarningCount when any tool returns
                            // null, so this check catches tool failures as well as warnings raised
                            // inside the tools.
                            if(MessageGenerator.WarningCount != 0) {
                                t.RollBack();
                                MessageGenerator.WarningCount = 0;
                                return Result.Cancelled;
                            }
                            // Called before the save and commit so the host shows the regenerated
                            // bars.
                            RefreshSelectedElement();
                            // Saves the whole object, because UpdateRebarAndInfo edited the
                            // matched entry in place.
                            _reinforcementPersistanceSchemaProvider.Provide().SaveInfo(_selectedElement, _wallReinforcementObject);
                            t.Commit();
                            return Result.Succeeded;
                        }
                    }
                }
            }
            return Result.Cancelled;
        }

        /// <summary>
        /// Method that updates reinforcement in every layer from configurations saved in wall
        /// </summary>
        /// <returns></returns>
        public Result UpdateWallReinforcement() {
            // Prompts only when the constructor found no preselection.
            if(_selectedElements.Count == 0) {
                _selectedElements = WallOrPartSelectionFilter.SelectElements(_uiApp);
            }

            if(ElementSelected()) {
                bool notRebarFromToolCheckDialogResult = false;
                // Warns that bars not recorded by the tool are left as they are while the recorded
                // ones are regenerated.
                TaskDialog notRebarFromToolCheckTaskDialog = MessageGenerator.RebarWillNotUpdate();

                string wallCheck = Localization.GetString("labelWall", "wall");
                string wallLinkCheck = Localization.GetString("labelWallLink", "Wall Link");
                MessageGenerator.EmptyConfigWarning(wallCheck, wallLinkCheck);

                foreach(Element element in _selectedElements) {
                    _selectedElement = element;
                    if(element is Part) {
                        _selectedElement = HostObjectUtilities.GetParentHostObject(element);
                    }

                    // Walls with no saved data are skipped, because only entries saved on the wall
                    // are regenerated.
                    _wallReinforcementObject = _reinforcementPersistanceSchemaProvider.Provide().GetInfo(_selectedElement);

                    if(_wallReinforcementObject != null) {
                        // Informational only; the update runs whether or not the wall holds
                        // foreign bars.
                        if(WallHasRebarNotFromTool()) {
                            if(!notRebarFromToolCheckDialogResult) {
                                notRebarFromToolCheckTaskDialog.Show();
                                notRebarFromToolCheckDialogResult = notRebarFromToolCheckTaskDialog.WasVerificationChecked();
                            }
                        }

                        // One SubTransaction per wall, so a failing wall is rolled back alone and
                        // the loop continues with the next.
                        using(SubTransaction t = new SubTransaction(_doc)) {
                            t.Start();

                            List<WallReinforcementInfo> existingReinforcementInfo = _wallReinforcementObject.WallReinforcementData;

                            // Each saved entry is regenerated with its own stored configuration
                            // and layer, not with the wall-type link data.
                            for(int i1 = 0; i1 < existingReinforcementInfo.Count; i1++) {
                                _wallReinforcementData = existingReinforcementInfo[i1].WallReinforcementConfiguration;
                                // The stored configuration is passed through the conversion before
                                // use. The return value is not used, so any effect happens on the
                                // passed object.
                                ConfigurationUtilities.CovertFromOldConfig(_wallReinforcementData, true);
                                _layerInfo = existingReinforcementInfo[i1].LayerInfo;
                                if(_wallReinforcementData != null) {
                                    UpdateRebarAndInfo(existingReinforcementInfo[i1]);
                                }
                            }
                            // Rolling back restores this wall's old bars and saved data. The
                            // counter reset lets the next wall start clean, and continue skips the
                            // save.
                            if(MessageGenerator.WarningCount != 0) {
                                t.RollBack();
                                MessageGenerator.WarningCount = 0;
                                continue;
                            }
                            RefreshSelectedElement();
                            _reinforcementPersistanceSchemaProvider.Provide().SaveInfo(_selectedElement, _wallReinforcementObject);
                            t.Commit();
                        }
                    }
                }
                // Succeeded is returned even if every wall was rolled back or skipped.
                return Result.Succeeded;
            }
            return Result.Cancelled;
        }

        /// <summary>
        /// Method that creates reinforcement in partial way in every layer from wall-wall link data
        /// </summary>
        /// <returns></returns>
        public Result PartialUpdateWallReinforcement() {
            Result result = Result.Cancelled;

            // Created lazily and kept static, so the categories ticked in one partial update are
            // offered again the next time.
            if(PartialUpdateVM == null) {
                PartialUpdateVM = new PartialUpdateVM(_partialUpdateModel);
            }

            // ShowDialog returns a nullable bool; closing the window counts the same as Cancel.
            bool? updatePartialWallReinf = PartialUpdateView.GetInstance(PartialUpdateVM).ShowDialog();

            if(updatePartialWallReinf.HasValue && updatePartialWallReinf.Value) {
                // Runs the link-based update, but replaces only the bar categories ticked in the
                // dialog.
                result = UpdateByWallLinkReinforcement(partialUpdate: true);
            }

            return result;
        }

        /// <summary>
        /// Method that recreates reinforcement in every layer from wall-wall link data
        /// </summary>
        /// <param name="partialUpdate"></param>
        /// <returns></returns>
        public Result UpdateByWallLinkReinforcement(bool partialUpdate = false) {
            // Same selection rule as the other wall commands.
            if(_selectedElements.Count == 0) {
                _selectedElements = WallOrPartSelectionFilter.SelectElements(_uiApp);
            }

            if(ElementSelected()) {
                bool emptyConfigDialogResult = false;
                bool notRebarFromToolCheckDialogResult = false;

                string wallCheck = Localization.GetString("labelWall", "wall");
                string wallLinkCheck = Localization.GetString("labelWallLink", "Wall Link");
                TaskDialog emptyConfTaskDialog = MessageGenerator.EmptyConfigWarning(wallCheck, wallLinkCheck);
                TaskDialog notRebarFromToolCheckTaskDialog = MessageGenerator.RebarWillNotUpdate();
                WallReinforcementConfigurationProvider wallReinforcementConfigurationProvider = new WallReinforcementConfigurationProvider(
                   WallReinforcementRepository.GetRepository(_doc));

                foreach(Element element in _selectedElements) {
                    _selectedElement = element;
                    if(element is Part) {
                        _selectedElement = HostObjectUtilities.GetParentHostObject(element);
                    }

                    _wallReinforcementObject = _reinforcementPersistanceSchemaProvider.Provide().GetInfo(_selectedElement);

                    WallType wallType = _selectedElement.GetObjectType() as WallType;

                    HostObjectAttrbutesAndLayerInfo existningType = _reinforcementLinkPersistanceSchemaProvider.Provide().GetInfo(wallType);

                    // Decides only whether the empty-configuration warning is shown when this wall
                    // is skipped.
                    bool emptyConfigCheck = existningType != null ? existningType.LayerInfo.Any(x => x.ConfigurationGUID == "-1" && x.UseOnThisLayer) : true;

                    // Needs both saved data on the wall and usable link configuration. Walls never
                    // reinforced by the tool therefore fall into the warning branch.
                    if(_wallReinforcementObject != null && CanCreateReinforcementInWall(existningType, wallReinforcementConfigurationProvider)) {
                        if(WallHasRebarNotFromTool()) {
                            if(!notRebarFromToolCheckDialogResult) {
                                notRebarFromToolCheckTaskDialog.Show();
                                notRebarFromToolCheckDialogResult = notRebarFromToolCheckTaskDialog.WasVerificationChecked();
                            }
                        }

                        // deleteOld is true, but CreateRebarAndInfo skips the bulk delete when
                        // partialUpdate is set. In that case old bars are replaced category by
                        // category through GetPartialRebarIdsToDelete.
                        if(!CreateRebarAndInfo(existningType, wallReinforcementConfigurationProvider, true, partialUpdate)) {
                            return Result.Cancelled;
                        }
                    }
                    else {
                        // REINFORCEMENT NOT CREATED ON SOME WALLS
                        if(emptyConfigCheck && !emptyConfigDialogResult) {
                            emptyConfTaskDialog.Show();
                            emptyConfigDialogResult = emptyConfTaskDialog.WasVerificationChecked();
                        }
                    }
                }
                return Result.Succeeded;
            }
            return Result.Cancelled;
        }

        /// <summary>
        /// Method that deletes all reinforcement in wall
        /// </summary>
        /// <returns></returns>
        public Result DeleteWallReinforcement() {
            // Same selection rule as the other wall commands.
            if(_selectedElements.Count == 0) {
                _selectedElements = WallOrPartSelectionFilter.SelectElements(_uiApp);
            }

            if(ElementSelected()) {
                foreach(Element element in _selectedElements) {
                    _selectedElement = element;
                    if(element is Part) {
                        _selectedElement = HostObjectUtilities.GetParentHostObject(element);
                    }

                    // Removes every rebar hosted by the wall, including bars not created by the
                    // tool, and then clears the saved data.
                    CommonTools.RebarCreator.DeleteRebarsInHost(_doc, _selectedElement);
                    _reinforcementPersistanceSchemaProvider.Provide().DeleteAllFrom(_selectedElement);
                }
                return Result.Succeeded;
            }
            return Result.Cancelled;
        }

        /// <summary>
        /// Method that deletes all reinforcement created by tool in wall
        /// </summary>
        /// <returns></returns>
        public Result DeleteRebarMadeByWallReinforcement() {
            if(_selectedElements.Count == 0) {
                _selectedElements = WallOrPartSelectionFilter.SelectElements(_uiApp);
            }

            if(ElementSelected()) {
                foreach(Element element in _selectedElements) {
                    _selectedElement = element;
                    if(element is Part) {
                        _selectedElement = HostObjectUtilities.GetParentHostObject(element);
                    }

                    // Only walls with saved data are touched, and only the ids recorded in that
                    // data are deleted.
                    _wallReinforcementObject = _reinforcementPersistanceSchemaProvider.Provide().GetInfo(_selectedElement);
                    if(_wallReinforcementObject != null) {
                        // Called without a layer list, so every entry that has a configuration has
                        // its bars deleted and the wall's saved data is cleared.
                        DeleteRebarAndInfoCreatedByTool();
                    }
                }
                return Result.Succeeded;
            }
            return Result.Cancelled;
        }

        /// <summary>
        /// Method to select hide and isolate reinforcement in project
        /// </summary>
        /// <param name="externalEvent"></param>
        /// <param name="externalEventHandler"></param>
        /// <returns></returns>
        public Result SelectHideIsolate(ExternalEvent externalEvent, IExternalEventHandler externalEventHandler) {
            // Built only once. Later calls reuse the first creator, external event and handler
            // stored in it, even if different arguments are passed.
            if(SelectHideIsolateVM == null) {
                SelectHideIsolateVM = new SelectHideIsolateVM() {
                    WallReinforcementCreator = this,
                    ExternalEvent = externalEvent,
                    ExternalEventHandler = externalEventHandler as ExternalEventHandlers.SelectHideIsolateHandler
                };
            }
            // Shown modeless, so Revit stays usable. The view model's actions run through the
            // external event.
            SelectHideIsolateView.GetInstance(externalEvent, externalEventHandler as ExternalEventHandlers.SelectHideIsolateHandler, SelectHideIsolateVM).Show();
            return Result.Succeeded;
        }

        /// <summary>
        /// Method that selects reinforcement matching the filter
        /// </summary>
        /// <returns></returns>
        public Result SetReinforcementSelected(SelectHideIsolateModel selectHideIsolateModel, Enums.RebarSelectBy rebarSelectBy) {
            // Each of these filter commands uses the same pattern: RebarsGetter picks the bars
            // matching the model's criteria by rebarSelectBy, and RebarsUpdater applies one view
            // operation to them.
            return RebarsUpdater.SetReinforcementSelected(_doc, RebarsGetter.GetSelectedRebarsByFilter(_uiApp, _doc, selectHideIsolateModel, rebarSelectBy));
        }

        /// <summary>
        /// Method that hides reinforcement in active view
        /// </summary>
        /// <returns></returns>
        public Result HideReinforcements(SelectHideIsolateModel selectHideIsolateModel, Enums.RebarSelectBy rebarSelectBy) {
            // Same filtered set as the selection command, but the bars are hidden in the view.
            return RebarsUpdater.HideReinforcements(_doc, RebarsGetter.GetSelectedRebarsByFilter(_uiApp, _doc, selectHideIsolateModel, rebarSelectBy));
        }

        /// <summary>
        /// Method that hides temporarily reinforcement in view
        /// </summary>
        /// <returns></returns>
        public Result HideTemporaryReinforcements(SelectHideIsolateModel selectHideIsolateModel, Enums.RebarSelectBy rebarSelectBy) {
            return RebarsUpdater.HideTemporaryReinforcements(_doc, RebarsGetter.GetSelectedRebarsByFilter(_uiApp, _doc, selectHideIsolateModel, rebarSelectBy));
        }

        /// <summary>
        /// Method that isolates reinforcement temporarily in active view
        /// </summary>
        /// <returns></returns>
        public Result IsolateTemporaryReinforcements(SelectHideIsolateModel selectHideIsolateModel, Enums.RebarSelectBy rebarSelectBy) {
            // Temporary isolation, unlike IsolateReinforcements below.
            return RebarsUpdater.IsolateTemporaryReinforcements(_doc, RebarsGetter.GetSelectedRebarsByFilter(_uiApp, _doc, selectHideIsolateModel, rebarSelectBy));
        }

        /// <summary>
        /// Method that isolates reinforcement in active view
        /// </summary>
        /// <returns></returns>
        public Result IsolateReinforcements(SelectHideIsolateModel selectHideIsolateModel, Enums.RebarSelectBy rebarSelectBy) {
            return RebarsUpdater.IsolateReinforcements(_doc, RebarsGetter.GetSelectedRebarsByFilter(_uiApp, _doc, selectHideIsolateModel, rebarSelectBy));
        }

        /// <summary>
        /// Method that toggles reinforcement solid mode for all reinforcement in active view
        /// </summary>
        /// <returns></returns>
        public Result SetReinforcementSolid() {
            // The flag is flipped before it is applied, so the first call in a session passes
            // true. A second call passes false and turns solid display off again.
            _reinforcementSolidState = !_reinforcementSolidState;
            return RebarsUpdater.SetReinforcementSolid(_doc, RebarsGetter.GetAllRebarsInView(_doc), _reinforcementSolidState);
        }

        /// <summary>
        /// Method that toggles reinforcement solid mode for selected reinforcement in active view
        /// </summary>
        /// <returns></returns>
        public Result CreateSelectedReinforcementSolid() {
            // Keeps its own flag, so toggling selected bars does not change the state used by the
            // other two solid commands.
            _selectedReinforcementSolidState = !_selectedReinforcementSolidState;
            return RebarsUpdater.SetReinforcementSolid(_doc, RebarsGetter.GetSelectedRebarsInView(_uiApp), _selectedReinforcementSolidState);
        }

        /// <summary>
        /// Method that toggles reinforcement solid mode for reinforcement in active view by host
        /// </summary>
        /// <returns></returns>
        public Result CreateReinforcementSolidbyHost() {
            // Same toggle rule, applied to the bars that RebarsGetter finds by host.
            _reinforcementSolidbyHostState = !_reinforcementSolidbyHostState;
            return RebarsUpdater.SetReinforcementSolid(_doc, RebarsGetter.GetRebarsInViewByHost(_uiApp), _reinforcementSolidbyHostState);
        }

        /// <summary>
        /// Method that creates rebar by taking 1 face as a frame and 1 face as a layout
        /// </summary>
        /// <returns></returns>
        public Result CreateRabarByFace() {
            // One pick gives both the shape face and the host element. No layout face is requested
            // here, so the layout face list may be empty when the tool is called.
            Result selectionResult = GetSelectedFaceAndElement();

            if(ElementSelected() && selectionResult == Result.Succeeded) {
                // The layout length defaults to 0 on this path.
                return CreateAdditionalRebarAndInfo(_barShapeFaces, _layoutFaces);
            }
            return selectionResult;
        }

        /// <summary>
        /// Method that creates rebar by taking 2 faces as 1 frame and a layout
        /// </summary>
        /// <returns></returns>
        public Result CreateRabarBetweenFaces() {
            // Two further picks give the layout faces. A cancel at any pick stops before anything
            // is created.
            Result selectionResult = GetSelectedFaceAndElement();

            if(selectionResult == Result.Succeeded) {
                selectionResult = GetLayoutFaces(2);
            }

            if(ElementSelected() && selectionResult == Result.Succeeded) {
                return CreateAdditionalRebarAndInfo(_barShapeFaces, _layoutFaces);
            }
            return selectionResult;
        }

        /// <summary>
        /// Method that creates rebar by taking 1 face as a frame and 1 as a layout with given length from the layout face
        /// </summary>
        /// <returns></returns>
        public Result CreateRabarFromFace() {
            // Starts at zero, so a cancelled or unparsable length prevents creation.
            Result selectionResult = GetSelectedFaceAndElement();
            double layoutLength = 0;

            if(selectionResult == Result.Succeeded) {
                selectionResult = GetLayoutFaces(1);
            }

            if(selectionResult == Result.Succeeded) {
                // A cancelled dialog or a conversion error returns 0.
                layoutLength = GetLayoutLength();
            }

            // A zero length returns selectionResult, which is still Succeeded, even though nothing
            // was created.
            if(ElementSelected() && selectionResult == Result.Succeeded && !DoubleUtilities.IsZero(layoutLength)) {
                return CreateAdditionalRebarAndInfo(_barShapeFaces, _layoutFaces, layoutLength);
            }
            return selectionResult;
        }

        /// <summary>
        /// Test command method
        /// </summary>
        /// <returns></returns>
        public Result TestCommand() {
            // Returns Succeeded without doing anything.
            return Result.Succeeded;
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Method that creates main rebar
        /// </summary>
        /// <param name="rebarConfig"></param>
        /// <param name="partialUpdate"></param>
        /// <returns></returns>
        private List<List<Rebar>> CreateMainRebar(WallReinforcementConfiguration rebarConfig, bool partialUpdate = false) {
            // Each tool returns lists of created bars, or null on failure, and leaves its owner
            // categories in a static RebarOwners list that the caller reads right after. The
            // connection settings are passed to the main bar tool as well.
            return WallMainReinforcementTool.CreateMainRebar(_uiApp.ActiveUIDocument, _selectedElement, rebarConfig.WallMainBars,
                _layerInfo, rebarConfig.CommonSettings, rebarConfig.WallConnections, partialUpdate);
        }

        /// <summary>
        /// Method that creates edge straight rebar
        /// </summary>
        /// <param name="rebarConfig"></param>
        /// <param name="partialUpdate"></param>
        /// <returns></returns>
        private List<List<Rebar>> CreateEdgeStraightRebar(WallReinforcementConfiguration rebarConfig, bool partialUpdate = false) {
            // Uses the edge bar settings for the current layer and wall.
            return WallEdgeReinforcementTool.CreateStraightEdgeRebar(_uiApp.ActiveUIDocument, _selectedElement, rebarConfig.WallEdgeBars,
                _layerInfo, rebarConfig.CommonSettings, partialUpdate);
        }

        /// <summary>
        /// Method that creates diagonal rebar
        /// </summary>
        /// <param name="rebarConfig"></param>
        /// <param name="partialUpdate"></param>
        /// <returns></returns>
        private List<List<Rebar>> CreateDiagonalRebar(WallReinforcementConfiguration rebarConfig, bool partialUpdate = false) {
            // Same contract as the main tool: null means failure, and the owners are read from the
            // tool's static property.
            return WallDiagonalReinforcement.WallDiagonalReinforcementTool.CreateDiagonalRebar(_uiApp.ActiveUIDocument,
                _selectedElement, rebarConfig.WallDiagBars, _layerInfo,
                rebarConfig.CommonSettings, partialUpdate);
        }

        /// <summary>
        /// Method that creates u stirrup rebar
        /// </summary>
        /// <param name="rebarConfig"></param>
        /// <param name="partialUpdate"></param>
        /// <returns></returns>
        private List<List<Rebar>> CreateUOStirrupRebar(WallReinforcementConfiguration rebarConfig, bool partialUpdate = false) {
            // Also receives the main bar settings alongside the stirrup settings.
            return WallUOStirrupsReinforcement.WallUOStirrupReinforcementTool.CreateUOStirrupRebar(_uiApp.ActiveUIDocument, _selectedElement,
                rebarConfig.WallUStirrups, rebarConfig.WallMainBars, _layerInfo,
                rebarConfig.CommonSettings, partialUpdate);
        }

        /// <summary>
        /// Method that creates connection rebars
        /// </summary>
        /// <param name="rebarConfig"></param>
        /// <param name="partialUpdate"></param>
        /// <returns></returns>
        private List<List<Rebar>> CreateConnectionRebar(WallReinforcementConfiguration rebarConfig, bool partialUpdate = false) {
            // Connection bars are created from the same connection settings that are handed to the
            // main bar tool.
            return WallConnectionReinforcementTool.CreateRebar(_uiApp.ActiveUIDocument, _selectedElement,
                rebarConfig.WallConnections, _layerInfo, rebarConfig.CommonSettings, partialUpdate);
        }

        /// <summary>
        /// Method that creates additional wall rebars
        /// </summary>
        /// <param name="rebarConfig"></param>
        /// <param name="partialUpdate"></param>
        /// <returns></returns>
        private List<List<Rebar>> CreateAdditionalWallRebar(WallReinforcementConfiguration rebarConfig, bool partialUpdate = false) {
            // Additional bars configured in the wall configuration, as opposed to the face-picked
            // stirrups created through CreateAdditionalStirrups.
            return SolleRen.Revit.ReinforcementTools.ReinforcementCreator.WallTools.AdditionalReinforcement.WallAdditionalReinforcementTool.CreateRebar(_uiApp.ActiveUIDocument,
                _selectedElement, rebarConfig.WallAdditionalBars, _layerInfo, rebarConfig.CommonSettings, partialUpdate);
        }

        /// <summary>
        /// Method that creates fabric sheet rebars
        /// </summary>
        /// <param name="rebarConfig"></param>
        /// <param name="partialUpdate"></param>
        /// <returns></returns>
        private List<FabricArea> CreateFabricArea(WallReinforcementConfiguration rebarConfig, bool partialUpdate = false) {
            // Returns a flat list of fabric areas; the matching owners are read from the tool's
            // static FabricOwners.
            return FabricSheet.WallFabricSheetReinforcementTool.CreateRebar(_uiApp.ActiveUIDocument,
                _selectedElement, rebarConfig.WallFabricSheets, _layerInfo, rebarConfig.CommonSettings, partialUpdate);
        }

        /// <summary>
        /// Method that creates additional stirups
        /// </summary>
        /// <param name="rebarConfig"></param>
        /// <param name="barShapeFaces"></param>
        /// <param name="layoutFaces"></param>
        /// <param name="layoutLength"></param>
        /// <param name="partialUpdate"></param>
        /// <returns></returns>
        private List<List<Rebar>> CreateAdditionalStirrups(AdditionalReinforcementConfig rebarConfig, List<Face> barShapeFaces,
            List<Face> layoutFaces, double layoutLength = 0, bool partialUpdate = false) {
            // Uses a configuration from the additional reinforcement repository, not the wall
            // configuration. It also reads _selectedElement, which the face-picking helper sets.
            return AdditionalStirrupReinforcementTool.CreateRebar(_uiApp.ActiveUIDocument, _selectedElement, rebarConfig, barShapeFaces, layoutFaces,
                layoutLength, partialUpdate);
        }

        /// <summary>
        /// Method that checks if an element has been selected
        /// </summary>
        /// <returns></returns>
        private bool ElementSelected() {
            // A null entry anywhere fails the check. For example, a cancelled face pick appends
            // null to the list, so later checks in that command return false.
            if(_selectedElements != null && _selectedElements.Count != 0 && !_selectedElements.Contains(null)) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Method that gets all IDs and Rebar Owners that have been created in the process of creating reinforcement
        /// </summary>
        /// <param name="rebars"></param>
        /// <param name="owners"></param>
        /// <returns></returns>
        private List<RebarKeyAndValue<long, OwnerProperty>> GetCreatedRebarTypeAndIds(List<List<Rebar>> rebars, List<List<OwnerProperty>> owners) {
            // Both nested lists are flattened and paired by position. For example, rebars
            // [[a,b],[c]] with owners [[M,M],[E]] give (a,M), (b,M) and (c,E). The owner list must
            // be at least as long as the rebar list.
            List<long> rebarIds = rebars.SelectMany(rebarList => rebarList, (rebarList, rebar)
                => rebar.Id.IntOrLong()).ToList();
            List<OwnerProperty> rebarOwners = owners.SelectMany(ownerList => ownerList, (ownerList, owner) => owner).ToList();

            List<RebarKeyAndValue<long, OwnerProperty>> rebarTypeAndIds = new List<RebarKeyAndValue<long, OwnerProperty>>();
            // Iterates over the ids, so extra owners are ignored.
            for(int i1 = 0; i1 < rebarIds.Count; i1++) {
                rebarTypeAndIds.Add(new RebarKeyAndValue<long, OwnerProperty>() {
                    Key = rebarIds[i1],
                    Value = rebarOwners[i1]
                });
            }
            return rebarTypeAndIds;
        }

        /// <summary>
        /// Method that gets IDs and Rebar Owners of fabric sheets that have been created in the process of creating reinforcement
        /// </summary>
        /// <param name="fabricAreas"></param>
        /// <param name="owners"></param>
        /// <returns></returns>
        private IEnumerable<RebarKeyAndValue<long, OwnerProperty>> GetCreatedFabricAreaAndIds(List<FabricArea> fabricAreas, List<OwnerProperty> owners) {
            List<RebarKeyAndValue<long, OwnerProperty>> rebarTypeAndIds = new List<RebarKeyAndValue<long, OwnerProperty>>();
            // Fabric areas and owners are paired by index in the same way.
            for(int i1 = 0; i1 < fabricAreas.Count; i1++) {
                rebarTypeAndIds.Add(new RebarKeyAndValue<long, OwnerProperty>() {
                    Key = fabricAreas[i1].Id.IntOrLong(),
                    Value = owners[i1]
                });
            }
            return rebarTypeAndIds;
        }

        /// <summary>
        /// Method that gets all IDs and Rebar Owners of all rebars that have been created in the process of creating reinforcement
        /// </summary>
        /// <param name="mainRebars"></param>
        /// <param name="edgeRebars"></param>
        /// <param name="diagonalRebars"></param>
        /// <param name="stirrupRebars"></param>
        /// <param name="connectionRebars"></param>
        /// <param name="additionalRebar"></param>
        /// <param name="fabricAreas"></param>
        /// <param name="mainOwners"></param>
        /// <param name="edgeOwners"></param>
        /// <param name="diagonalOwners"></param>
        /// <param name="stirrupOwners"></param>
        /// <param name="connectionOwners"></param>
        /// <param name="additionalOwners"></param>
        /// <param name="fabricAreasOwners"></param>
        /// <returns></returns>
        private List<RebarKeyAndValue<long, OwnerProperty>> GetAllCreatedRebarTypeAndIds(
               List<List<Rebar>> mainRebars, List<List<Rebar>> edgeRebars, List<List<Rebar>> diagonalRebars, List<List<Rebar>> stirrupRebars,
               List<List<Rebar>> connectionRebars, List<List<Rebar>> additionalRebar, List<FabricArea> fabricAreas,
               List<List<OwnerProperty>> mainOwners, List<List<OwnerProperty>> edgeOwners, List<List<OwnerProperty>> diagonalOwners,
               List<List<OwnerProperty>> stirrupOwners, List<List<OwnerProperty>> connectionOwners, List<List<OwnerProperty>> additionalOwners, List<OwnerProperty> fabricAreasOwners) {
            // Categories are appended in a fixed order (main, edge, diagonal, stirrup, connection,
            // additional, fabric), and the saved entry keeps that order.
            List<RebarKeyAndValue<long, OwnerProperty>> rebarTypeAndIds = new List<RebarKeyAndValue<long, OwnerProperty>>();
            rebarTypeAndIds.AddRange(GetCreatedRebarTypeAndIds(mainRebars, mainOwners));
            rebarTypeAndIds.AddRange(GetCreatedRebarTypeAndIds(edgeRebars, edgeOwners));
            rebarTypeAndIds.AddRange(GetCreatedRebarTypeAndIds(diagonalRebars, diagonalOwners));
            rebarTypeAndIds.AddRange(GetCreatedRebarTypeAndIds(stirrupRebars, stirrupOwners));
            rebarTypeAndIds.AddRange(GetCreatedRebarTypeAndIds(connectionRebars, connectionOwners));
            rebarTypeAndIds.AddRange(GetCreatedRebarTypeAndIds(additionalRebar, additionalOwners));
            rebarTypeAndIds.AddRange(GetCreatedFabricAreaAndIds(fabricAreas, fabricAreasOwners));
            return rebarTypeAndIds;
        }

        /// <summary>
        /// Method that saves data in wall as to what has just been created from ui input
        /// </summary>
        /// <param name="mainRebars"></param>
        /// <param name="edgeRebars"></param>
        /// <param name="diagonalRebars"></param>
        /// <param name="stirrupRebars"></param>
        /// <param name="connectionRebars"></param>
        /// <param name="additionalRebar"></param>
        /// <param name="fabricAreas"></param>
        /// <param name="mainOwners"></param>
        /// <param name="edgeOwners"></param>
        /// <param name="diagonalOwners"></param>
        /// <param name="stirrupOwners"></param>
        /// <param name="connectionOwners"></param>
        /// <param name="additionalOwners"></param>
        /// <param name="fabricAreasOwners"></param>
        private void SaveRebarDataInfo(
              List<List<Rebar>> mainRebars, List<List<Rebar>> edgeRebars, List<List<Rebar>> diagonalRebars, List<List<Rebar>> stirrupRebars,
              List<List<Rebar>> connectionRebars, List<List<Rebar>> additionalRebar, List<FabricArea> fabricAreas,
              List<List<OwnerProperty>> mainOwners, List<List<OwnerProperty>> edgeOwners, List<List<OwnerProperty>> diagonalOwners,
              List<List<OwnerProperty>> stirrupOwners, List<List<OwnerProperty>> connectionOwners, List<List<OwnerProperty>> additionalOwners, List<OwnerProperty> fabricAreasOwners) {
            // Pairs every created id with its owner category so that later modify and partial
            // update commands can find bars by category.
            List<RebarKeyAndValue<long, OwnerProperty>> rebarTypeAndIds = GetAllCreatedRebarTypeAndIds(mainRebars, edgeRebars, diagonalRebars, stirrupRebars,
                connectionRebars, additionalRebar, fabricAreas,
                mainOwners, edgeOwners, diagonalOwners, stirrupOwners, connectionOwners, additionalOwners, fabricAreasOwners);

            // One entry holds the configuration and layer current at this moment, together with
            // the ids created from them.
            WallReinforcementInfo wallReinforcementInfo = new WallReinforcementInfo(_wallReinforcementData,
                rebarTypeAndIds, _layerInfo);

            // Reloads the stored object so that entries saved for earlier layers in the same run
            // are kept and this entry is appended after them.
            _wallReinforcementObject = _reinforcementPersistanceSchemaProvider.Provide().GetInfo(_selectedElement);
            if(_wallReinforcementObject == null) {
                _wallReinforcementObject = new WallReinforcementObject();
            }
            // Appends rather than replaces, so one wall can carry several entries, for example one
            // per layer.
            _wallReinforcementObject.AddReinforcementData(wallReinforcementInfo);
            // Written at once, so the next layer's reload sees this entry.
            _reinforcementPersistanceSchemaProvider.Provide().SaveInfo(_selectedElement, _wallReinforcementObject);
        }

        /// <summary>
        /// Method that deletes reinforcement changed by the tool itself
        /// </summary>
        /// <param name="existingLayers"></param>
        private void DeleteRebarAndInfoCreatedByTool(List<HostObjectLayerConfigVM> existingLayers = null) {
            if(_wallReinforcementObject != null) {
                List<WallReinforcementInfo> existingReinforcementInfo = _wallReinforcementObject.WallReinforcementData;
                // Runs backwards so that RemoveAt does not shift the entries still to be visited.
                for(int i1 = existingReinforcementInfo.Count - 1; i1 >= 0; i1--) {
                    // Layer-filter mode is used when a caller applies a configuration from the UI.
                    // Only entries on layers that will be reapplied are removed.
                    if(existingLayers != null) {
                        foreach(HostObjectLayerConfigVM layer in existingLayers) {
                            // An entry is removed when its layer number matches a layer that will
                            // be applied, whether checked or chosen as the fallback, and the entry
                            // has a configuration.
                            if(layer.Number == existingReinforcementInfo[i1].LayerInfo.Number && UpdateApplyConfigurationCheckBoxOnApply(existingLayers, layer)
                                && existingReinforcementInfo[i1].WallReinforcementConfiguration != null) {
                                List<RebarKeyAndValue<long, OwnerProperty>> rebarTypeAndIds = existingReinforcementInfo[i1].RebarTypeAndIds;
                                List<long> oldRebarIds = new List<long>();
                                rebarTypeAndIds.ForEach(x => oldRebarIds.Add(x.Key));
                                // Deletes the owner-tagged ids first, then the plain RebarIds list
                                // of the same entry.
                                RebarCreator.DeleteRebarsInHostById(_doc, _selectedElement, oldRebarIds);

                                List<long> oldlAdditionalRebarIds = existingReinforcementInfo[i1].RebarIds;
                                RebarCreator.DeleteRebarsInHostById(_doc, _selectedElement, oldlAdditionalRebarIds);

                                // Removes the entry from the in-memory object. The break stops
                                // scanning layers, because each entry has one layer number.
                                existingReinforcementInfo.RemoveAt(i1);
                                break;
                            }
                        }
                    }
                    else if(existingReinforcementInfo[i1].WallReinforcementConfiguration != null) {
                        List<RebarKeyAndValue<long, OwnerProperty>> rebarTypeAndIds = existingReinforcementInfo[i1].RebarTypeAndIds;
                        List<long> oldRebarIds = new List<long>();
                        rebarTypeAndIds.ForEach(x => oldRebarIds.Add(x.Key));
                        RebarCreator.DeleteRebarsInHostById(_doc, _selectedElement, oldRebarIds);

                        List<long> oldlAdditionalRebarIds = existingReinforcementInfo[i1].RebarIds;
                        RebarCreator.DeleteRebarsInHostById(_doc, _selectedElement, oldlAdditionalRebarIds);

                        //DELETE OUT DATED INFO
                        _reinforcementPersistanceSchemaProvider.Provide().DeleteAllFrom(_selectedElement);
                    }
                }
                // Only filter mode saves the trimmed object back. Unfiltered mode has already
                // cleared the stored data, and the in-memory entries are not written again.
                if(existingLayers != null) {
                    _reinforcementPersistanceSchemaProvider.Provide().SaveInfo(_selectedElement, _wallReinforcementObject);
                }
                // Clears the host rebar cache that GetRebarDataInHost filled, after the deletions.
                RebarCreator.RebarsToUpdateInHost = null;
            }
        }

        /// <summary>
        /// Method that creates reinforcement in wall
        /// </summary>
        /// <param name="existningType"></param>
        /// <param name="configProvider"></param>
        /// <param name="deleteOld"></param>
        /// <param name="partialUpdate"></param>
        /// <param name="wallConfig"></param>
        /// <returns></returns>
        private bool CreateRebarAndInfo(HostObjectAttrbutesAndLayerInfo existningType, WallReinforcementConfigurationProvider configProvider,
            bool deleteOld = false, bool partialUpdate = false, WallReinforcementConfiguration wallConfig = null) {
            // Fills RebarCreator's cache of the bars currently in the host.
            // GetPartialRebarIdsToDelete reads that cache later in this method.
            CommonTools.RebarCreator.GetRebarDataInHost(_selectedElement);

            using(SubTransaction t = new SubTransaction(_doc)) {
                t.Start();

                #region Delete Old Rebar

                // A full recreate removes the old tool bars first. A partial update keeps them and
                // replaces only the ticked categories after creation.
                if(deleteOld && !partialUpdate) {
                    if(wallConfig == null) {
                        DeleteRebarAndInfoCreatedByTool();
                    }
                    else {
                        DeleteRebarAndInfoCreatedByTool(existningType.LayerInfo);
                    }
                }

                #endregion Delete Old Rebar

                // Reset once per wall, before the layer loop.
                MessageGenerator.OffsetWaringCount = 0;

                // Each layer is handled in turn with its own configuration. The layer is stored in
                // _layerInfo so the Create* helpers pick it up.
                foreach(HostObjectLayerConfigVM layer in existningType.LayerInfo) {
                    bool applyCheckBox = layer.UseOnThisLayer;
                    _layerInfo = layer;
                    if(wallConfig != null) {
                        _wallReinforcementData = wallConfig;
                        // A configuration from the UI ignores the layer's saved GUID. The layer is
                        // used if it is checked or, when none is checked, if it is the fallback
                        // layer.
                        applyCheckBox = UpdateApplyConfigurationCheckBoxOnApply(existningType.LayerInfo, layer);
                    }
                    else {
                        // When GetLinkConfig returns null for the layer's GUID, the layer is
                        // skipped by the check below.
                        _wallReinforcementData = configProvider.GetLinkConfig(layer.ConfigurationGUID);
                    }

                    // A layer is processed only when a configuration exists and the apply flag is
                    // set.
                    if(_wallReinforcementData != null & applyCheckBox) {

                        // Covers are written to the wall before any bars are created, so the tools
                        // work with the configured covers.
                        if(_wallReinforcementData.CommonSettings.UseModelCovers) {
                            SetWallModelCovers();
                        }

                        #region Create Rebar
                        // If any tool returns null, the whole wall, including layers already done
                        // in this call, is rolled back and the caller stops its loop.
                        List<List<Rebar>> mainRebars = CreateMainRebar(_wallReinforcementData, partialUpdate);
                        if(mainRebars == null) {
                            t.RollBack();
                            return false;
                        }
                        // Owner lists are static on each tool and hold the result of its latest
                        // call, so each is read right after that tool runs.
                        List<List<OwnerProperty>> mainOwners = WallMainReinforcementTool.RebarOwners;
                        List<List<Rebar>> edgeRebars = CreateEdgeStraightRebar(_wallReinforcementData, partialUpdate);
                        if(edgeRebars == null) {
                            t.RollBack();
                            return false;
                        }
                        List<List<OwnerProperty>> edgeOwners = WallEdgeReinforcementTool.RebarOwners;

                        List<List<Rebar>> diagonalRebars = CreateDiagonalRebar(_wallReinforcementData, partialUpdate);
                        if(diagonalRebars == null) {
                            t.RollBack();
                            return false;
                        }
                        List<List<OwnerProperty>> diagonalOwners = WallDiagonalReinforcement.WallDiagonalReinforcementTool.RebarOwners;

                        List<List<Rebar>> stirrupRebars = CreateUOStirrupRebar(_wallReinforcementData, partialUpdate);
                        if(stirrupRebars == null) {
                            t.RollBack();
                            return false;
                        }
                        List<List<OwnerProperty>> stirrupOwners = WallUOStirrupsReinforcement.WallUOStirrupReinforcementTool.RebarOwners;

                        List<List<Rebar>> connectionRebars = CreateConnectionRebar(_wallReinforcementData, partialUpdate);
                        if(connectionRebars == null) {
                            t.RollBack();
                            return false;
                        }
                        List<List<OwnerProperty>> connectionOwners = WallConnectionReinforcementTool.RebarOwners;

                        List<List<Rebar>> additionalRebar = CreateAdditionalWallRebar(_wallReinforcementData, partialUpdate);
                        if(additionalRebar == null) {
                            t.RollBack();
                            return false;
                        }
                        List<List<OwnerProperty>> additionalOwners = WallAdditionalReinforcementTool.RebarOwners;

                        List<FabricArea> fabricArea = CreateFabricArea(_wallReinforcementData, partialUpdate);
                        if(fabricArea == null) {
                            t.RollBack();
                            return false;
                        }
                        List<OwnerProperty> fabricAreaOwners = WallFabricSheetReinforcementTool.FabricOwners;
                        #endregion Create Rebar

                        #region Save Rebar Info
                        // A partial update changes the existing entry that has the same
                        // configuration GUID. If no such entry exists, the new bars stay in the
                        // model but are not recorded.
                        if(partialUpdate) {
                            WallReinforcementInfo wallReinforcementInfo = _wallReinforcementObject.WallReinforcementData.Find(x => x.WallReinforcementConfiguration?.GUID == _wallReinforcementData.GUID);
                            if(wallReinforcementInfo != null) {
                                List<long> rebarIdsToDelete = new List<long>();
                                // Only ids in the categories ticked in the dialog that are still
                                // present in the host cache are removed.
                                rebarIdsToDelete.AddRange(GetPartialRebarIdsToDelete(wallReinforcementInfo));

                                RebarCreator.DeleteRebarsInHostById(_doc, _selectedElement, rebarIdsToDelete);
                                // The saved list is kept in step with the model by removing the
                                // deleted ids and then adding the new ones.
                                wallReinforcementInfo.RemoveRebarTypeAndIdsById(rebarIdsToDelete);

                                List<RebarKeyAndValue<long, OwnerProperty>> rebarTypeAndIds =
                                    GetAllCreatedRebarTypeAndIds(mainRebars, edgeRebars, diagonalRebars, stirrupRebars, connectionRebars,
                                    additionalRebar, fabricArea, mainOwners, edgeOwners, diagonalOwners, stirrupOwners, connectionOwners,
                                    additionalOwners, fabricAreaOwners);
                                wallReinforcementInfo.AddRebarTypeAndIds(rebarTypeAndIds);

                                // The entry takes the configuration used for this run, which may
                                // have been edited in the repository since the last save.
                                wallReinforcementInfo.WallReinforcementConfiguration = _wallReinforcementData;

                                // Saved per layer, so an entry changed here survives a later layer
                                // in the same call.
                                _reinforcementPersistanceSchemaProvider.Provide().SaveInfo(_selectedElement, _wallReinforcementObject);
                            }
                        }
                        else {
                            // Layers that produced no bars at all add no empty entry to the saved
                            // data.
                            if(mainRebars.Count != 0 || edgeRebars.Count != 0 || diagonalRebars.Count != 0 || stirrupRebars.Count != 0
                                || connectionRebars.Count != 0 || additionalRebar.Count != 0 || fabricArea.Count != 0) {
                                SaveRebarDataInfo(mainRebars, edgeRebars, diagonalRebars, stirrupRebars, connectionRebars, additionalRebar,
                                fabricArea, mainOwners, edgeOwners, diagonalOwners, stirrupOwners, connectionOwners, additionalOwners, fabricAreaOwners);
                            }
                        }
                        #endregion Save Rebar Info
                    }
                }
                // Warnings roll back this wall but return true, so the caller moves on to the next
                // wall instead of cancelling.
                if(MessageGenerator.WarningCount != 0) {
                    if(t.HasStarted()) {
                        t.RollBack();
                    }
                    MessageGenerator.WarningCount = 0;
                    return true;
                }
                // Refreshed only when the changes are kept.
                RefreshSelectedElement();
                t.Commit();
                return true;
            }
        }

        /// <summary>
        /// Method that updates existing reinforcement and saved info on wall
        /// </summary>
        /// <param name="reinforcementInfo"></param>
        private void UpdateRebarAndInfo(WallReinforcementInfo reinforcementInfo) {
            // Fills the host rebar cache that GetRebarIdsToDeleteByWallLayer uses below.
            CommonTools.RebarCreator.GetRebarDataInHost(_selectedElement);

            // The entry's plain RebarIds are deleted before creation. The owner-tagged ids are
            // removed after creation, through GetRebarIdsToDeleteByWallLayer.
            List<long> oldRebarIds = reinforcementInfo.RebarIds;
            RebarCreator.DeleteRebarsInHostById(_doc, _selectedElement, oldRebarIds);

            MessageGenerator.OffsetWaringCount = 0;

            // Uses the configuration's covers when it asks for them, as CreateRebarAndInfo does.
            if(_wallReinforcementData.CommonSettings.UseModelCovers) {
                SetWallModelCovers();
            }

            #region Create rebar
            // Always a full regeneration; partialUpdate keeps its default of false.
            List<List<Rebar>> mainRebars = CreateMainRebar(_wallReinforcementData);
            List<List<OwnerProperty>> mainOwners = WallMainReinforcementTool.RebarOwners;
            List<List<Rebar>> edgeRebars = CreateEdgeStraightRebar(_wallReinforcementData);
            List<List<OwnerProperty>> edgeOwners = WallEdgeReinforcementTool.RebarOwners;

            List<List<Rebar>> diagonalRebars = CreateDiagonalRebar(_wallReinforcementData);
            List<List<OwnerProperty>> diagonalOwners = WallDiagonalReinforcement.WallDiagonalReinforcementTool.RebarOwners;

            List<List<Rebar>> stirrupRebars = CreateUOStirrupRebar(_wallReinforcementData);
            List<List<OwnerProperty>> stirrupOwners = WallUOStirrupsReinforcement.WallUOStirrupReinforcementTool.RebarOwners;

            List<List<Rebar>> connectionRebars = CreateConnectionRebar(_wallReinforcementData);
            List<List<OwnerProperty>> connectionOwners = WallConnectionReinforcementTool.RebarOwners;

            List<List<Rebar>> additionalRebar = CreateAdditionalWallRebar(_wallReinforcementData);
            List<List<OwnerProperty>> additionalOwners = WallAdditionalReinforcementTool.RebarOwners;

            List<FabricArea> fabricArea = CreateFabricArea(_wallReinforcementData);
            List<OwnerProperty> fabricAreaOwners = WallFabricSheetReinforcementTool.FabricOwners;
            #endregion Create rebar

            // All tools run before the null check. A failure is signalled by raising WarningCount,
            // which makes the caller roll back its SubTransaction.
            if(mainRebars == null || edgeRebars == null || diagonalRebars == null || stirrupRebars == null
                || connectionRebars == null || additionalRebar == null || fabricArea == null) {
                MessageGenerator.WarningCount++;
                return;
            }

            #region Save Rebar Info
            List<RebarKeyAndValue<long, OwnerProperty>> rebarTypeAndIds = GetAllCreatedRebarTypeAndIds(mainRebars, edgeRebars, diagonalRebars,
                stirrupRebars, connectionRebars, additionalRebar, fabricArea, mainOwners, edgeOwners, diagonalOwners, stirrupOwners,
                connectionOwners, additionalOwners, fabricAreaOwners);

            // Which old ids are removed for this entry's layer is decided by RebarCreator from its
            // cache.
            List<long> rebarIdsToDelete = RebarCreator.GetRebarIdsToDeleteByWallLayer(reinforcementInfo);

            RebarCreator.DeleteRebarsInHostById(_doc, _selectedElement, rebarIdsToDelete);
            reinforcementInfo.RemoveRebarTypeAndIdsById(rebarIdsToDelete);
            // The entry is edited in place; the caller saves the whole object after committing.
            reinforcementInfo.AddRebarTypeAndIds(rebarTypeAndIds);
            #endregion Save Rebar Info
        }

        /// <summary>
        /// Method that checks if element is even a rebar host so reinforcement can be made in such elements
        /// </summary>
        /// <returns></returns>
        public bool IsValidRebarHost() {
            // Checks _selectedElement, so it must be set before the call.
            return RebarHostData.IsValidHost(_selectedElement);
        }

        /// <summary>
        /// Method that checks if a rebar that is element of host has not been annotated in any of the saved configurations
        /// Meaning it is rebar that has not been created by the tool
        /// </summary>
        /// <returns></returns>
        private bool WallHasRebarNotFromTool() {
            List<WallReinforcementInfo> wallReinforcementInfo = _wallReinforcementObject.WallReinforcementData;
            List<long> oldRebarIds = new List<long>();

            // Cast with as, so the loop below relies on the host data returning a List of Rebar.
            List<Rebar> rebarInHost = RebarHostData.GetRebarHostData(_selectedElement).GetRebarsInHost() as List<Rebar>;

            // Gathers every id recorded by entries that have a configuration, both plain and
            // owner-tagged.
            for(int i1 = 0; i1 < wallReinforcementInfo.Count; i1++) {
                if(wallReinforcementInfo[i1].WallReinforcementConfiguration != null) {
                    List<RebarKeyAndValue<long, OwnerProperty>> rebarTypeAndIds = wallReinforcementInfo[i1].RebarTypeAndIds;
                    oldRebarIds.AddRange(wallReinforcementInfo[i1].RebarIds);
                    rebarTypeAndIds.ForEach(x => oldRebarIds.Add(x.Key));
                }
            }

            // For example, host rebars 10, 11 and 12 with recorded ids 10 and 11 make 12 unknown,
            // so the method returns true.
            foreach(Rebar rebar in rebarInHost) {
                if(!oldRebarIds.Exists(x => x == rebar.Id.IntOrLong())) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Method that sets revit model covers that user configuration requires
        /// </summary>
        private void SetWallModelCovers() {
            // Any exception is swallowed, and covers after the failing call stay unchanged while
            // creation goes on.
            try {
                // Each cover type is looked up in the document from the configured common
                // settings.
                RebarCoverType exterior = CommonTools.RebarCreator.GetRebarCoverType(_doc, _wallReinforcementData.CommonSettings.ExteriorCover);
                RebarCoverType interior = CommonTools.RebarCreator.GetRebarCoverType(_doc, _wallReinforcementData.CommonSettings.InteriorCover);
                RebarCoverType other = CommonTools.RebarCreator.GetRebarCoverType(_doc, _wallReinforcementData.CommonSettings.OtherCover);

                // A null cover type passes a null id to Set.
                _selectedElement.get_Parameter(BuiltInParameter.CLEAR_COVER_EXTERIOR).Set(exterior?.Id);
                _selectedElement.get_Parameter(BuiltInParameter.CLEAR_COVER_INTERIOR).Set(interior?.Id);
                _selectedElement.get_Parameter(BuiltInParameter.CLEAR_COVER_OTHER).Set(other?.Id);
            }
            catch {
            }
        }

        /// <summary>
        /// Method that creates additional rebars and data connected to them
        /// </summary>
        /// <param name="barShapeFaces"></param>
        /// <param name="layoutFaces"></param>
        /// <param name="layoutLength"></param>
        /// <returns></returns>
        private Result CreateAdditionalRebarAndInfo(List<Face> barShapeFaces, List<Face> layoutFaces, double layoutLength = 0) {
            // Uses the default additional configuration by name, falling back to the first one;
            // with no configurations, nothing is created.
            using(SubTransaction t = new SubTransaction(_doc)) {
                // All creation and saving below is undone together if a warning is raised or no
                // configuration exists.
                t.Start();

                AdditionalReinforcementRepository repo = AdditionalReinforcementRepository.GetRepository(_doc);
                AdditionalReinforcementConfigurationProvider additionalReinforcementConfigurationProvider = new AdditionalReinforcementConfigurationProvider(repo);
                DefaultConfigurationNameProvider activeConfigName = repo.DefaultConfigInfo;
                DeserializedObjectFromFile<AdditionalReinforcementConfig> rebarConfigObject = repo.Configurations.FirstOrDefault(x => x.Item.ConfigurationName == activeConfigName.ConfigurationName)
                    ?? repo.Configurations.FirstOrDefault();
                // The repository has no additional configurations at all.
                if(rebarConfigObject == null) {
                    t.RollBack();
                    return Result.Cancelled;
                }

                #region Create Rebar
                // layoutLength is 0 except on the path where a length is entered.
                List<List<Rebar>> additionalRebars = CreateAdditionalStirrups(rebarConfigObject.Item, barShapeFaces, layoutFaces, layoutLength);
                List<List<OwnerProperty>> additionalOwners = AdditionalStirrupReinforcementTool.RebarOwners;
                #endregion Create Rebar

                #region Save Rebar Info
                // Pairs the created ids with the tool's static owners, read right after the call.
                List<RebarKeyAndValue<long, OwnerProperty>> rebarTypeAndIds = GetCreatedRebarTypeAndIds(additionalRebars, additionalOwners);

                // Additional stirrups are saved in their own schema object, separate from
                // WallReinforcementObject.
                AdditionalReinforcementSchemaProvider schemaProvider = new AdditionalReinforcementSchemaProvider();
                AdditionalReinforcementInfo additionalReinforcementInfo = new AdditionalReinforcementInfo(rebarConfigObject.Item, rebarTypeAndIds);
                // The element's existing data is loaded and the new entry appended, so earlier
                // additional entries are kept.
                AdditionalReinforcementObject reinforcementObject = schemaProvider.Provide().GetInfo(_selectedElement);
                if(reinforcementObject == null) {
                    reinforcementObject = new AdditionalReinforcementObject();
                }
                reinforcementObject.AddReinforcementData(additionalReinforcementInfo);
                schemaProvider.Provide().SaveInfo(_selectedElement, reinforcementObject);
                #endregion Save Rebar Info

                // Warnings discard the new bars and the saved entry and report Failed rather than
                // Cancelled.
                if(MessageGenerator.WarningCount != 0) {
                    if(t.HasStarted()) {
                        t.RollBack();
                    }
                    MessageGenerator.WarningCount = 0;

                    return Result.Failed;
                }

                t.Commit();
                return Result.Succeeded;
            }
        }

        /// <summary>
        /// Method that gets face and its parent element that has been selected by user
        /// </summary>
        /// <returns></returns>
        private Result GetSelectedFaceAndElement() {
            (Face curFace, Element curElement) = BeamColumnWallFaceSelectionFilter.SelectFaceAndElement(_uiApp);
            // The face and element are stored and appended before the null check. A cancelled pick
            // therefore leaves a null in _selectedElements and _barShapeFaces.
            Face selectedFace = curFace;
            _selectedElement = curElement;
            _barShapeFaces.Add(selectedFace);
            _selectedElements.Add(_selectedElement);

            // Only the face decides the result; the element is not checked here.
            if(selectedFace == null) {
                return Result.Cancelled;
            }
            return Result.Succeeded;
        }

        /// <summary>
        /// Method that adds faces selected by user to make a reference face for the rebars
        /// </summary>
        /// <param name="selectionCount"></param>
        /// <returns></returns>
        private Result GetLayoutFaces(int selectionCount) {
            // Prompts selectionCount times. A cancel stops at once, and faces already picked stay
            // in the list.
            for(int i1 = 0; i1 < selectionCount; i1++) {
                Face selectedFace = BeamColumnWallFaceSelectionFilter.SelectAnyFace(_uiApp);
                if(selectedFace != null) {
                    _layoutFaces.Add(selectedFace);
                }
                else {
                    return Result.Cancelled;
                }
            }
            return Result.Succeeded;
        }

        /// <summary>
        /// Method that gets length user inputs between frame faces
        /// </summary>
        /// <returns></returns>
        private double GetLayoutLength() {
            double result = 0;

            // The dialog starts with "0", so confirming it unchanged gives a zero length, which
            // stops creation.
            GetValue view = new GetValue(false) {
                Title = Localization.GetString("labelLayoutLength", "Layout length"),
                labelValue = {
                    Content = Localization.GetString("messageEnterDistance", "Enter distance")
                },
                tbValue = {
                    Text = "0"
                },
                WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner
            };

            // Any failure while showing the dialog or converting the text is swallowed, leaving
            // the result at 0.
            try {
                bool? dialogResult = view.ShowDialog();
                if(dialogResult == true) {
                    bool unit_changed = false;
                    // Converts the typed text from the project's display units into internal
                    // length units.
                    result = Revit.UnitUtilities.MyUnit.ConvertLengthToApiFromVisibleStringValue(view.tbValue.Text, _doc, ref unit_changed);
                }
            }
            catch {
            }

            return result;
        }

        /// <summary>
        /// Method that moves pinned or joined element to refresh reinforcement in host element after transaction is commited
        /// Very ugly workaround but other methods did not work
        /// Should be investigated more
        /// </summary>
        private void RefreshSelectedElement() {
            // A pinned wall is unpinned for the move and pinned again afterwards.
            if(_selectedElement.Pinned) {
                _selectedElement.Pinned = false;
                // The wall is moved 0.0000001 internal units along its orientation and then
                // straight back, so its net position stays the same. For example, orientation
                // (0,1,0) moves +1e-7 in Y and then -1e-7.
                TransformationUtils.MoveElement(_selectedElement, ((Wall)_selectedElement).Orientation * 0.0000001, false);
                TransformationUtils.MoveElement(_selectedElement, ((Wall)_selectedElement).Orientation.Negate() * 0.0000001, false);
                _selectedElement.Pinned = true;
            }
            else {
                // Same move and return for an unpinned wall. The cast requires _selectedElement to
                // be a Wall.
                TransformationUtils.MoveElement(_selectedElement, ((Wall)_selectedElement).Orientation * 0.0000001, false);
                TransformationUtils.MoveElement(_selectedElement, ((Wall)_selectedElement).Orientation.Negate() * 0.0000001, false);
            }
        }

        /// <summary>
        /// Method that gets rebar ids to delete in partial update type of reinforcement creation
        /// </summary>
        /// <param name="wallReinforcementInfo"></param>
        /// <returns></returns>
        private List<long> GetPartialRebarIdsToDelete(WallReinforcementInfo wallReinforcementInfo) {
            List<long> rebarIdsToDeleteByOwner = new List<long>();
            List<long> rebarIdsToDelete = new List<long>();
            List<OwnerProperty> owners = new List<OwnerProperty>();

            // Each ticked checkbox adds its owner categories. Perimeter stirrups add two
            // categories and L connections add four.
            if(PartialUpdateVM.UpdateExternalVerRebar) { owners.Add(OwnerProperty.ExternalLayerVerticalBar); }
            if(PartialUpdateVM.UpdateExternalHorRebar) { owners.Add(OwnerProperty.ExternalLayerHorizontalBar); }
            if(PartialUpdateVM.UpdateInternalVerRebar) { owners.Add(OwnerProperty.InternalLayerVerticalBar); }
            if(PartialUpdateVM.UpdateInternalHorRebar) { owners.Add(OwnerProperty.InternalLayerHorizontalBar); }
            if(PartialUpdateVM.UpdateOpenEdgeRebar) { owners.Add(OwnerProperty.OpeningEdge); }
            if(PartialUpdateVM.UpdateOpenDiagRebar) { owners.Add(OwnerProperty.OpeningDiagonal); }
            if(PartialUpdateVM.UpdateOpenStirrups) { owners.Add(OwnerProperty.OpeningUStirrup); }
            if(PartialUpdateVM.UpdateDoorEdgeRebar) { owners.Add(OwnerProperty.DoorEdge); }
            if(PartialUpdateVM.UpdateDoorDiagRebar) { owners.Add(OwnerProperty.DoorDiagonal); }
            if(PartialUpdateVM.UpdateDoorStirrups) { owners.Add(OwnerProperty.DoorUStirrup); }
            if(PartialUpdateVM.UpdateWindowEdgeRebar) { owners.Add(OwnerProperty.WindowEdge); }
            if(PartialUpdateVM.UpdateWindowDiagRebar) { owners.Add(OwnerProperty.WindowDiagonal); }
            if(PartialUpdateVM.UpdateWindowStirrups) { owners.Add(OwnerProperty.WindowUStirrup); }
            if(PartialUpdateVM.UpdatePerimEdgeRebar) { owners.Add(OwnerProperty.PerimeterEdge); }
            if(PartialUpdateVM.UpdatePerimDiagRebar) { owners.Add(OwnerProperty.PerimeterDiagonal); }
            if(PartialUpdateVM.UpdatePerimStirrups) {
                owners.Add(OwnerProperty.HorizontalPerimeterUStirrup);
                owners.Add(OwnerProperty.VerticalPerimeterUStirrup);
            }
            if(PartialUpdateVM.UpdatePerimAddRebar) { owners.Add(OwnerProperty.AdditionalEdge); }
            if(PartialUpdateVM.UpdateLConnectionRebar) {
                owners.Add(OwnerProperty.LInner);
                owners.Add(OwnerProperty.LOuter);
                owners.Add(OwnerProperty.BInner);
                owners.Add(OwnerProperty.BOuter);
            }
            if(PartialUpdateVM.UpdateTConnectionRebar) { owners.Add(OwnerProperty.TConnection); }
            if(PartialUpdateVM.UpdateAdditionalRebar) { owners.Add(OwnerProperty.AdditionalBar); }
            if(PartialUpdateVM.UpdateFabricSheet) { owners.Add(OwnerProperty.StructuralFabricArea); }

            // Gathers the saved ids of every chosen category from this entry's owner-tagged list.
            foreach(OwnerProperty owner in owners) {
                List<RebarKeyAndValue<long, OwnerProperty>> rebarOut =
                    wallReinforcementInfo.RebarTypeAndIds.FindAll(x =>
                    x.Value == owner);

                rebarOut.ForEach(x => rebarIdsToDeleteByOwner.Add(x.Key));
            }

            // Keeps only ids still present in the host cache, rebars or fabric areas. For example,
            // saved ids 5 and 6 with only 5 still in the host give [5].
            foreach(long id in rebarIdsToDeleteByOwner) {
                if(RebarCreator.RebarsToUpdateInHost.Exists(x => x.Id.IntOrLong() == id) ||
                    RebarCreator.FabricAreasToUpdateInHost.Exists(x => x.Id.IntOrLong() == id)) {
                    rebarIdsToDelete.Add(id);
                }
            }

            return rebarIdsToDelete;
        }

        /// <summary>
        /// Method that checks are there any configurations in wall that are not stored in wall-wall link
        /// </summary>
        /// <param name="existningType"></param>
        /// <param name="wallReinforcementConfigurationProvider"></param>
        /// <returns></returns>
        private bool CanCreateReinforcementInWall(HostObjectAttrbutesAndLayerInfo existningType, WallReinforcementConfigurationProvider wallReinforcementConfigurationProvider) {
            // configEmpty is true when a layer points to a GUID other than "-1" that does not
            // resolve. canCreate is true when some used layer has a GUID other than "-1".
            bool configEmpty = existningType != null ? existningType.LayerInfo.Any(x => x.ConfigurationGUID != "-1" && wallReinforcementConfigurationProvider.GetLinkConfig(x.ConfigurationGUID) == null) : true;

            bool canCreate = existningType != null ? existningType.LayerInfo.Any(x => x.ConfigurationGUID != "-1" && x.UseOnThisLayer) : false;

            // For example, a used layer "g1" plus an unused layer "-1" returns true if "g1"
            // resolves, and false if it does not.
            return (existningType != null && !configEmpty) && canCreate;
        }

        /// <summary>
        /// Method that updates if some configurations in wall can be applied because there are no select configurations saved previously in wall-wall link
        /// Used when user inputs configurations from ui
        /// </summary>
        /// <param name="layerInfo"></param>
        /// <param name="currentLayer"></param>
        /// <returns></returns>
        private bool UpdateApplyConfigurationCheckBoxOnApply(List<HostObjectLayerConfigVM> layerInfo, HostObjectLayerConfigVM currentLayer) {
            // A checked layer is kept as is. The fallback below applies only when no layer in the
            // list is checked.
            bool result = currentLayer.UseOnThisLayer;
            if(!layerInfo.Any(x => x.UseOnThisLayer)) {
                // The fallback is the thickest enabled layer whose function is "Structure". For
                // example, Structure layers of 0.2 and 0.1 and a Finish layer of 0.3 give the 0.2
                // layer. On a tie, the later layer in list order wins.
                HostObjectLayerConfigVM layer = layerInfo.FindAll(x => x.IsReinforcementConfigurationEnabled && x.Function == "Structure")?.OrderBy(y => y.LayerThicknes)?.LastOrDefault();
                if(layer == null) {
                    // Without an enabled structure layer, the thickest enabled layer of any
                    // function is chosen.
                    layer = layerInfo.FindAll(x => x.IsReinforcementConfigurationEnabled)?.OrderBy(y => y.LayerThicknes)?.LastOrDefault();
                }
                // Only the chosen fallback layer returns true; every other unchecked layer keeps
                // false.
                if(layer != null && layer.Number == currentLayer.Number) {
                    result = true;
                }
            }
            return result;
        }

        #endregion Private Methods
    }
}
