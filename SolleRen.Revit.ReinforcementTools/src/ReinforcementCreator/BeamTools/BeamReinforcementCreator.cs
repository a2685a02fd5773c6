/*
 * Creates, applies, deletes, modifies and regenerates reinforcement bars in beam family instances
 * and records which bars it made in schema data stored on each beam. Each public command takes the
 * preselected beams, or prompts for them when none are preselected. It then loops over them,
 * setting the shared fields `_selectedElement`, `_beamReinforcementData` and
 * `_beamReinforcementObject` before calling the private helpers that read those fields. Bars come
 * from the main, stirrup and support tools inside a `SubTransaction`. Any non-zero
 * `MessageGenerator.WarningCount` rolls that work back. Otherwise the created bar ids, each tagged
 * with the part that owns it, are saved back to the beam's schema.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using SolleRen.Common.ValueProviders.Interfaces;
using SolleRen.ElementUtils.PersistanceUtils;
using SolleRen.Revit.ReinforcementTools.ConfigUtilities;
using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Revit.ReinforcementTools.Forms.Common;
using SolleRen.Revit.ReinforcementTools.ReinforcementCreator.CommonTools;
using SolleRen.Revit.ReinforcementTools.ReinforcementCreator.DataCollectors;
using SolleRen.Revit.ReinforcementTools.ReinforcementCreator.SelectionFilters;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Beam;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Common;
using SolleRen.Revit.ReinforcementTools.RebarHost.Model;
using SolleRen.Revit.ReinforcementTools.Services;
using SolleRen.Revit.ReinforcementTools.ReinforcementCreator.BeamTools.BeamMainReinforcement;
using SolleRen.Revit.ReinforcementTools.ReinforcementCreator.BeamTools.BeamStirrupReinforcement;
using SolleRen.Revit.ReinforcementTools.ReinforcementCreator.BeamTools.BeamSupportReinforcement;
using SolleRen.Revit.ReinforcementTools.View.Beam;
using SolleRen.Utilities.Extensions;
using Ac.Mui;
using SolleRen.Revit.ReinforcementTools;
using System.Collections.Generic;
using PartialUpdateModel = SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Common.PartialUpdateModel;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementCreator.BeamTools
{
    /// <summary>
    /// Holds one command's selection and working state; the constructor reads the preselection
    /// once, so a new instance is needed for each command run.
    /// </summary>
    public class BeamReinforcementCreator
    {
        private readonly Autodesk.Revit.UI.UIApplication _uiApp;
        private readonly Autodesk.Revit.DB.Document _doc;
        /// <summary>
        /// Beam currently being processed; the create, delete and save helpers all act on this
        /// element, so every loop sets it before calling them.
        /// </summary>
        private Element _selectedElement;
        private List<Element> _selectedElements;
        private Rebar _selectedRebar;
        private List<Rebar> _selectedRebars;
        /// <summary>
        /// Reinforcement records already stored on the current beam; CreateRebarAndInfo uses its
        /// presence to decide whether old bars are deleted, and partial updates search it by
        /// configuration GUID.
        /// </summary>
        private BeamReinforcementObject _beamReinforcementObject;
        /// <summary>
        /// Configuration the bar tools are run with; it comes from the beam type's link, a
        /// passed-in config or a stored record, depending on the command.
        /// </summary>
        private BeamReinforcementConfig _beamReinforcementData;
        /// <summary>
        /// Only seeds the static PartialUpdateVM the first time a partial update is requested.
        /// </summary>
        private PartialUpdateModel _partialUpdateModel = new();
        /// <summary>
        /// Reads and writes the per-instance reinforcement records kept on the beam element itself.
        /// </summary>
        private IProvider<GeneralElementSchema<BeamReinforcementObject>> _reinforcementSchemaProvider { get; set; } = new BeamReinforcementSchemaProvider();
        /// <summary>
        /// Reads the link stored on the family type, so all instances of one type share the same
        /// linked configuration.
        /// </summary>
        private IProvider<GeneralElementSchema<RebarHostAndConfigInfo>> _reinforcementLinkSchemaProvider = new BeamLinkPersistanceSchemaProvider();

        /// <summary>
        /// Static, so the partial-update choices outlive this instance and are read again by
        /// GetPartialRebarIdsToDelete during the same session.
        /// </summary>
        public static PartialUpdateVM PartialUpdateVM { get; set; }

        public BeamReinforcementCreator(Autodesk.Revit.UI.UIApplication uiApp)
        {
            // Warning state is static and later rollback decisions test WarningCount, so a count
            // left over from an earlier command would otherwise roll back the first beam
            // processed.
            MessageGenerator.AcceptAllWarnings = false;
            MessageGenerator.WarningCount = 0;
            _uiApp = uiApp;
            _doc = _uiApp.ActiveUIDocument.Document;
            // Preselected beams and rebars are captured here; the commands prompt interactively
            // only when these lists are empty.
            _selectedElements = BeamSelectionFilter.GetPreselectedElements(_uiApp);
            _selectedRebars = RebarSelectionFilter.GetPreselectedRebars(_uiApp).Item1;
        }
        public Autodesk.Revit.UI.Result CreateBeamReinforcement()
        {
            // An empty preselection triggers a prompt; if the user selects nothing,
            // ElementSelected fails and the command returns Cancelled.
            if (_selectedElements.Count == 0)
            {
                _selectedElements = BeamSelectionFilter.SelectElements(_uiApp);
            }

            if (ElementSelected())
            {
                bool stopShowWarning = false;
                bool showSectionWarning = false;
                bool createNewReinforcement = true;
                var configProvider = new BeamReinforcementConfigurationProvider(BeamReinforcementRepository.GetRepository(_doc));

                foreach (var element in _selectedElements)
                {
                    _selectedElement = element;
                    // The link configuration is stored on the family type (Symbol), not on the
                    // instance.
                    var famSymbol = (_selectedElement as FamilyInstance).Symbol;
                    var linkInfo = _reinforcementLinkSchemaProvider.Provide().GetInfo(famSymbol);
                    // True when the type has no link or when it names an id other than "-1" that
                    // the repository no longer contains; together with the "-1" test below, any of
                    // the three cases leads to a warning and the beam being skipped.
                    var showConfigNotSelectedWarning = linkInfo is null || (linkInfo.ConfigInfo.Configuration.Id != "-1" && configProvider.GetLinkConfig(linkInfo.ConfigInfo.Configuration.Id) is null);
                    var elemTypeName = Localization.GetString("labelBeam", "beam");
                    if (linkInfo is null || linkInfo.ConfigInfo.Configuration.Id == "-1" || showConfigNotSelectedWarning)
                    {
                        var confName = Localization.GetString("labelBeamLink", "Beam Link");
                        var errorMessage = MessageGenerator.EmptyConfigWarning(elemTypeName, confName);
                        // Once the user ticks the dialog's verification box, later beams without a
                        // usable link are skipped without showing the dialog again.
                        if (!stopShowWarning)
                        {
                            errorMessage.Show();
                            stopShowWarning = errorMessage.WasVerificationChecked();
                        }
                    }
                    else
                    {
                        _beamReinforcementData = configProvider.GetLinkConfig(linkInfo.ConfigInfo.Configuration.Id);
                        if (_beamReinforcementData is not null)
                        {
                            var beamDataCollector = new BeamDataCollector(_selectedElement, false);
                            // A mismatch between the beam's detected type and the configuration's
                            // BType asks the user: Yes creates, No skips and Cancel aborts the
                            // whole command, leaving beams already processed as they are. After
                            // the verification box is ticked, the last answer is reused for every
                            // later mismatch without asking.
                            if (beamDataCollector.BeamType != _beamReinforcementData.BType)
                            {
                                var rebarSectionWarning = MessageGenerator.ElementSectionWarning(elemTypeName);
                                if (!showSectionWarning)
                                {
                                    var result = rebarSectionWarning.Show();
                                    createNewReinforcement = result == TaskDialogResult.Yes;
                                    showSectionWarning = rebarSectionWarning.WasVerificationChecked();
                                    if (result == TaskDialogResult.Cancel)
                                    {
                                        return Autodesk.Revit.UI.Result.Cancelled;
                                    }
                                }

                                if (createNewReinforcement)
                                {
                                    // deleteOld is false here, so bars already in the beam stay,
                                    // and a new record is appended to its stored data.
                                    CreateRebarAndInfo();
                                }
                            }
                            else
                            {
                                CreateRebarAndInfo();
                            }
                        }
                    }
                }
                // Succeeded is returned even when every beam was skipped by a warning.
                return Autodesk.Revit.UI.Result.Succeeded;
            }
            else
            {
                return Autodesk.Revit.UI.Result.Cancelled;
            }
        }

        /// <summary>
        /// Applies one given configuration to all selected beams, replacing the bars this tool
        /// created earlier rather than adding to them.
        /// </summary>
        public Autodesk.Revit.UI.Result ApplyBeamReinforcement(BeamReinforcementConfig config)
        {
            if (_selectedElements.Count == 0)
            {
                _selectedElements = BeamSelectionFilter.SelectElements(_uiApp);
            }

            if (ElementSelected())
            {
                bool showSectionWarning = false;
                bool createNewReinforcement = true;
                var configProvider = new BeamReinforcementConfigurationProvider(BeamReinforcementRepository.GetRepository(_doc));

                foreach (var element in _selectedElements)
                {
                    _selectedElement = element;
                    var elemTypeName = Localization.GetString("labelBeam", "beam");
                    _beamReinforcementData = config;
                    if (_beamReinforcementData is not null)
                    {
                        // Loaded before creation so that CreateRebarAndInfo(true) knows which
                        // earlier tool-created bars to delete.
                        _beamReinforcementObject = _reinforcementSchemaProvider.Provide().GetInfo(_selectedElement);
                        var beamDataCollector = new BeamDataCollector(_selectedElement, false);
                        if (beamDataCollector.BeamType != _beamReinforcementData.BType)
                        {
                            var rebarSectionWarning = MessageGenerator.ElementSectionWarning(elemTypeName);
                            if (!showSectionWarning)
                            {
                                var result = rebarSectionWarning.Show();
                                createNewReinforcement = result == TaskDialogResult.Yes;
                                showSectionWarning = rebarSectionWarning.WasVerificationChecked();
                                if (result == TaskDialogResult.Cancel)
                                {
                                    return Autodesk.Revit.UI.Result.Cancelled;
                                }
                            }

                            if (createNewReinforcement)
                            {
                                CreateRebarAndInfo(true);
                            }
                        }
                        else
                        {
                            CreateRebarAndInfo(true);
                        }
                    }
                }
                return Autodesk.Revit.UI.Result.Succeeded;
            }
            else
            {
                return Autodesk.Revit.UI.Result.Cancelled;
            }
        }

        /// <summary>
        /// Removes the bars hosted in each selected beam through RebarCreator, then clears all
        /// reinforcement records stored on it.
        /// </summary>
        public Autodesk.Revit.UI.Result DeleteBeamReinforcement()
        {
            if (_selectedElements.Count == 0)
            {
                _selectedElements = BeamSelectionFilter.SelectElements(_uiApp);
            }

            if (ElementSelected())
            {
                foreach (var element in _selectedElements)
                {
                    _selectedElement = element;
                    RebarCreator.DeleteRebarsInHost(_doc, _selectedElement);
                    _reinforcementSchemaProvider.Provide().DeleteAllFrom(_selectedElement);
                }

                return Autodesk.Revit.UI.Result.Succeeded;
            }
            else
            {
                return Autodesk.Revit.UI.Result.Cancelled;
            }
        }

        public Autodesk.Revit.UI.Result ModifyBeamReinforcement()
        {
            // Only a single preselected rebar is used directly; zero or several preselected bars
            // lead to an interactive pick.
            _selectedRebar = _selectedRebars.Count == 1 ? _selectedRebars[0] : RebarSelectionFilter.SelectRebar(_uiApp).Item1;
            if (_selectedRebar is not null)
            {
                // The bar's host beam becomes the element whose stored records are edited; with no
                // bar picked, _selectedElement remains unset and the command returns Cancelled.
                _selectedElement = _uiApp.ActiveUIDocument.Document.GetElement(_selectedRebar.GetHostId());
            }

            if (_selectedElement is not null)
            {
                _beamReinforcementObject = _reinforcementSchemaProvider.Provide().GetInfo(_selectedElement);
                // Finds the stored record whose id list contains the picked bar; IntOrLong
                // converts the ElementId to the stored numeric key. A bar not made by this tool
                // has no record, so the command ends as Cancelled.
                var beamReinforcementInfo = _beamReinforcementObject?.BeamReinforcementData.Find(x => x.RebarTypeAndIds.Exists(y => y.Key == _selectedRebar.Id.IntOrLong()));
                _beamReinforcementData = beamReinforcementInfo?.BeamRebarConfiguration;

                if (_beamReinforcementData is not null)
                {
                    var rebarTypeAndId = beamReinforcementInfo.RebarTypeAndIds.Find(x => x.Key == _selectedRebar.Id.IntOrLong());
                    // The owner tag tells the form which part of the reinforcement (main, stirrup
                    // or support) the picked bar belongs to.
                    var ownerType = rebarTypeAndId.Value;

                    var repoModifInstance = BeamReinforcementRepositoryModifyInstance.GetRepository(_beamReinforcementData);

                    // ShowForm returns a nullable bool, so only an explicit true proceeds; closing
                    // the form cancels.
                    if (BeamReinforcementView.ShowForm(_uiApp, Localization.GetString("labelModifyBeamReinfConfig", "Modify Beam Reinforcement Configuration"), repoModifInstance, false, true, ownerType) == true)
                    {
                        // Revit requires an open Transaction around a SubTransaction, so the
                        // caller must already have started one.
                        using (var t = new SubTransaction(_doc))
                        {
                            t.Start();

                            UpdateRebarAndInfo(beamReinforcementInfo);

                            // Warnings raised by the bar tools undo the regeneration and reset the
                            // count; the method then falls through to return Cancelled.
                            if (MessageGenerator.WarningCount != 0)
                            {
                                t.RollBack();
                                MessageGenerator.WarningCount = 0;
                            }
                            else
                            {
                                // UpdateRebarAndInfo changed the found record in place, so saving
                                // the whole object persists the new bar ids.
                                _reinforcementSchemaProvider.Provide().SaveInfo(_selectedElement, _beamReinforcementObject);
                                t.Commit();
                                return Autodesk.Revit.UI.Result.Succeeded;
                            }
                        }
                    }
                    else
                    {
                        return Autodesk.Revit.UI.Result.Cancelled;
                    }
                }
            }

            return Autodesk.Revit.UI.Result.Cancelled;
        }

        /// <summary>
        /// Regenerates every stored record on each beam using that record's own saved
        /// configuration, without consulting the type link.
        /// </summary>
        public Autodesk.Revit.UI.Result UpdateBeamReinforcement()
        {
            if (_selectedElements.Count == 0)
            {
                _selectedElements = BeamSelectionFilter.SelectElements(_uiApp);
            }

            if (ElementSelected())
            {
                foreach (var element in _selectedElements)
                {
                    _selectedElement = element;
                    _beamReinforcementObject = _reinforcementSchemaProvider.Provide().GetInfo(_selectedElement);
                    if (_beamReinforcementObject is not null)
                    {
                        // One subtransaction per beam, so a warning rolls back only that beam, and
                        // `continue` moves on to the next.
                        using (var t = new SubTransaction(_doc))
                        {
                            t.Start();
                            var beamReinforcementInfoList = _beamReinforcementObject.BeamReinforcementData;
                            // Records whose configuration is null are left untouched.
                            for (int i = 0; i < beamReinforcementInfoList.Count; i++)
                            {
                                _beamReinforcementData = beamReinforcementInfoList[i].BeamRebarConfiguration;
                                if (_beamReinforcementData is not null)
                                {
                                    UpdateRebarAndInfo(beamReinforcementInfoList[i]);
                                }
                            }

                            if (MessageGenerator.WarningCount != 0)
                            {
                                t.RollBack();
                                MessageGenerator.WarningCount = 0;
                                continue;
                            }

                            _reinforcementSchemaProvider.Provide().SaveInfo(_selectedElement, _beamReinforcementObject);
                            t.Commit();
                        }
                    }
                }

                return Autodesk.Revit.UI.Result.Succeeded;
            }
            else
            {
                return Autodesk.Revit.UI.Result.Cancelled;
            }
        }

        /// <summary>
        /// Shows the partial-update dialog, then runs the link-based update in partial mode with
        /// the choices it holds.
        /// </summary>
        public Autodesk.Revit.UI.Result PartialUpdateBeamReinforcement()
        {
            // The view model is created once and then reused, so earlier checkbox choices are
            // shown again.
            if (PartialUpdateVM == null)
            {
                PartialUpdateVM = new PartialUpdateVM(_partialUpdateModel);
            }

            var form = PartialUpdateView.GetInstance(PartialUpdateVM);
            if (form.ShowDialog() != true)
            {
                return Autodesk.Revit.UI.Result.Cancelled;
            }
            return UpdateByBeamLinkReinforcement(true);
        }

        /// <summary>
        /// Rebuilds reinforcement from each beam type's current link configuration; in partial mode
        /// only the parts ticked in PartialUpdateVM are replaced.
        /// </summary>
        public Autodesk.Revit.UI.Result UpdateByBeamLinkReinforcement(bool partialUpdate = false)
        {
            if (_selectedElements.Count == 0)
            {
                _selectedElements = BeamSelectionFilter.SelectElements(_uiApp);
            }

            if (ElementSelected())
            {
                bool stopShowWarning = false;
                bool showSectionWarning = false;
                bool createNewReinforcement = true;
                var configProvider = new BeamReinforcementConfigurationProvider(BeamReinforcementRepository.GetRepository(_doc));

                foreach (var element in _selectedElements)
                {
                    _selectedElement = element;
                    // Read before the link checks; a beam with no stored records is skipped
                    // silently, because updating needs something to replace.
                    _beamReinforcementObject = _reinforcementSchemaProvider.Provide().GetInfo(_selectedElement);
                    var famSymbol = (element as FamilyInstance).Symbol;
                    var linkInfo = _reinforcementLinkSchemaProvider.Provide().GetInfo(famSymbol);
                    var showConfigNotSelectedWarning = linkInfo is null || (linkInfo.ConfigInfo.Configuration.Id != "-1" && configProvider.GetLinkConfig(linkInfo.ConfigInfo.Configuration.Id) is null);
                    var elemTypeName = Localization.GetString("labelBeam", "beam");
                    if (linkInfo is null || linkInfo.ConfigInfo.Configuration.Id == "-1" || showConfigNotSelectedWarning)
                    {
                        var confName = Localization.GetString("labelBeamLink", "Beam Link");
                        var errorMessage = MessageGenerator.EmptyConfigWarning(elemTypeName, confName);
                        if (!stopShowWarning)
                        {
                            errorMessage.Show();
                            stopShowWarning = errorMessage.WasVerificationChecked();
                        }
                    }
                    else
                    {
                        // linkInfo is always non-null in this branch, so in practice only the
                        // presence of stored records decides.
                        if (linkInfo is not null && _beamReinforcementObject is not null)
                        {
                            _beamReinforcementData = configProvider.GetLinkConfig(linkInfo.ConfigInfo.Configuration.Id);
                            if (_beamReinforcementData is not null)
                            {
                                var beamDataCollector = new BeamDataCollector(_selectedElement, false);
                                if (beamDataCollector.BeamType != _beamReinforcementData.BType)
                                {
                                    var rebarSectionWarning = MessageGenerator.ElementSectionWarning(elemTypeName);
                                    if (!showSectionWarning)
                                    {
                                        var result = rebarSectionWarning.Show();
                                        createNewReinforcement = result == TaskDialogResult.Yes;
                                        showSectionWarning = rebarSectionWarning.WasVerificationChecked();
                                        if (result == TaskDialogResult.Cancel)
                                        {
                                            return Autodesk.Revit.UI.Result.Cancelled;
                                        }
                                    }

                                    if (createNewReinforcement)
                                    {
                                        // deleteOld is true, so in full mode all earlier
                                        // tool-created bars are removed first; in partial mode
                                        // CreateRebarAndInfo handles replacement per part.
                                        CreateRebarAndInfo(true, partialUpdate);
                                    }
                                }
                                else
                                {
                                    CreateRebarAndInfo(true, partialUpdate);
                                }
                            }
                        }
                    }
                }
                return Autodesk.Revit.UI.Result.Succeeded;
            }
            else
            {
                return Autodesk.Revit.UI.Result.Cancelled;
            }
        }

        /// <summary>
        /// The three wrappers pass the current beam and active UI document to the part tools; each
        /// returns bars grouped in lists, with partialUpdate forwarded to the tool.
        /// </summary>
        private List<List<Rebar>> CreateMainRebar(BeamReinforcementConfig rebarConfig, bool partialUpdate = false)
        {
            return BeamMainReinforcementTool.CreateMainRebar(_uiApp.ActiveUIDocument, _selectedElement, rebarConfig, partialUpdate);
        }

        private List<List<Rebar>> CreateStirrupRebar(BeamReinforcementConfig rebarConfig, bool partialUpdate = false)
        {
            return BeamStirrupReinforcementTool.CreateStirrupRebar(_uiApp.ActiveUIDocument, _selectedElement, rebarConfig, partialUpdate);
        }

        private List<List<Rebar>> CreateSupportRebar(BeamReinforcementConfig rebarConfig, bool partialUpdate = false)
        {
            return BeamSupportReinforcementTool.CreateSupportRebar(_uiApp.ActiveUIDocument, _selectedElement, rebarConfig, partialUpdate);
        }

        /// <summary>
        /// Also guards against a null list coming back from the selection prompt.
        /// </summary>
        private bool ElementSelected()
        {
            return _selectedElements is not null && _selectedElements.Count != 0;
        }

        /// <summary>
        /// Flattens the three grouped results into id/owner pairs ordered main, stirrup, support;
        /// for example two main bars and three stirrups give five entries, the first two tagged
        /// BeamMainBar.
        /// </summary>
        private List<RebarKeyAndValue<long, OwnerProperty>> GetCreatedRebarTypeAndIds(List<List<Rebar>> mainRebar, List<List<Rebar>> stirrupRebar, List<List<Rebar>> supportRebar)
        {
            var mainRebarIdList = RebarCreator.GetRebrIdList(mainRebar);
            var stirrupRebarIdList = RebarCreator.GetRebrIdList(stirrupRebar);
            var supportRebarIdList = RebarCreator.GetRebrIdList(supportRebar);
            var allRebarTypeAndIds = new List<RebarKeyAndValue<long, OwnerProperty>>();
            mainRebarIdList.ForEach(x => allRebarTypeAndIds.Add(new RebarKeyAndValue<long, OwnerProperty>
            {
                Key = x,
                Value = OwnerProperty.BeamMainBar
            }));

            stirrupRebarIdList.ForEach(x => allRebarTypeAndIds.Add(new RebarKeyAndValue<long, OwnerProperty>
            {
                Key = x,
                Value = OwnerProperty.BeamStirrup
            }));

            supportRebarIdList.ForEach(x => allRebarTypeAndIds.Add(new RebarKeyAndValue<long, OwnerProperty>
            {
                Key = x,
                Value = OwnerProperty.BeamSupport
            }));
            return allRebarTypeAndIds;
        }

        /// <summary>
        /// Appends one new record pairing the current configuration with all created bar ids, then
        /// writes the object back to the beam.
        /// </summary>
        private void SaveRebarDataInfo(List<List<Rebar>> mainRebar, List<List<Rebar>> stirrupRebar, List<List<Rebar>> supportRebar)
        {
            var allRebarTypeAndIds = GetCreatedRebarTypeAndIds(mainRebar, stirrupRebar, supportRebar);

            var beamReinforcementInfo = new BeamReinforcementInfo(_beamReinforcementData, allRebarTypeAndIds);
            // Re-read rather than using the field, so any deletion done earlier in the same
            // subtransaction is reflected; a new object is created when none is stored.
            _beamReinforcementObject = _reinforcementSchemaProvider.Provide().GetInfo(_selectedElement);
            if (_beamReinforcementObject is null)
            {
                _beamReinforcementObject = new BeamReinforcementObject();
            }

            _beamReinforcementObject.AddReinforcementData(beamReinforcementInfo);
            _reinforcementSchemaProvider.Provide().SaveInfo(_selectedElement, _beamReinforcementObject);
        }

        /// <summary>
        /// Deletes bars listed in every record that has a configuration, then clears all records on
        /// the beam. Bars in records without a configuration are not deleted, but their records are
        /// still removed.
        /// </summary>
        private void DeleteRebarAndInfoCreatedByTool()
        {
            var infoList = _beamReinforcementObject.BeamReinforcementData;
            for (int i = 0; i < infoList.Count; i++)
            {
                if (infoList[i].BeamRebarConfiguration is not null)
                {
                    var rebarTypeAndId = infoList[i].RebarTypeAndIds;
                    var oldRebarIds = new List<long>();
                    rebarTypeAndId.ForEach(x => oldRebarIds.Add(x.Key));
                    RebarCreator.DeleteRebarsInHostById(_doc, _selectedElement, oldRebarIds);
                }
            }
            _reinforcementSchemaProvider.Provide().DeleteAllFrom(_selectedElement);
            // Resets RebarCreator's host bar list that GetRebarDataInHost collected, after the
            // deletions above.
            RebarCreator.RebarsToUpdateInHost = null;
        }

        /// <summary>
        /// Collects the beam's existing bar data in RebarCreator before the tools run. Then, inside
        /// a subtransaction, it optionally deletes earlier bars, creates all three parts and either
        /// appends a new record or, in partial mode, swaps the replaced ids in the matching record.
        /// </summary>
        private void CreateRebarAndInfo(bool deleteOld = false, bool partialUpdate = false)
        {
            RebarCreator.GetRebarDataInHost(_selectedElement);

            using (var t = new SubTransaction(_doc))
            {
                t.Start();
                // Full replacement happens only when deletion is requested, the update is not
                // partial and records already exist.
                if (deleteOld && !partialUpdate && _beamReinforcementObject is not null)
                {
                    DeleteRebarAndInfoCreatedByTool();
                }

                var mainRebar = CreateMainRebar(_beamReinforcementData, partialUpdate);
                var stirrupRebar = CreateStirrupRebar(_beamReinforcementData, partialUpdate);
                var supportRebar = CreateSupportRebar(_beamReinforcementData, partialUpdate);

                // Warnings from any of the three tools roll back everything done in this
                // subtransaction, including the deletion above.
                if (MessageGenerator.WarningCount != 0)
                {
                    t.RollBack();
                    MessageGenerator.WarningCount = 0;
                    return;
                }

                if (partialUpdate)
                {
                    // Partial mode matches the stored record by configuration GUID; if none
                    // matches, nothing is deleted or saved and the subtransaction is not
                    // committed.
                    var beamReinforcementInfo = _beamReinforcementObject.BeamReinforcementData.Find(x => x.BeamRebarConfiguration?.GUID == _beamReinforcementData.GUID);
                    if (beamReinforcementInfo is not null)
                    {
                        var deleteRebarIds = new List<long>();
                        // Only bars of the ticked parts that are also in RebarCreator's host bar
                        // list are removed; the record then drops those ids, gains every newly
                        // created id and takes the current configuration.
                        deleteRebarIds.AddRange(GetPartialRebarIdsToDelete(beamReinforcementInfo));
                        RebarCreator.DeleteRebarsInHostById(_doc, _selectedElement, deleteRebarIds);
                        beamReinforcementInfo.RemoveRebarTypeAndIdsById(deleteRebarIds);
                        var newRebarTypeAndIds = GetCreatedRebarTypeAndIds(mainRebar, stirrupRebar, supportRebar);
                        beamReinforcementInfo.AddRebarTypeAndIds(newRebarTypeAndIds);
                        beamReinforcementInfo.BeamRebarConfiguration = _beamReinforcementData;
                        _reinforcementSchemaProvider.Provide().SaveInfo(_selectedElement, _beamReinforcementObject);
                        t.Commit();
                    }
                }
                else
                {
                    SaveRebarDataInfo(mainRebar, stirrupRebar, supportRebar);
                    t.Commit();
                }
            }
        }

        /// <summary>
        /// Has no subtransaction of its own; callers wrap it and save the object afterwards. It
        /// regenerates all three parts from the current configuration, then deletes the ids
        /// RebarCreator reports as obsolete and updates the given record in place.
        /// </summary>
        private void UpdateRebarAndInfo(BeamReinforcementInfo beamReinforcementInfo)
        {
            RebarCreator.GetRebarDataInHost(_selectedElement);

            var mainRebar = CreateMainRebar(_beamReinforcementData);
            var stirrupRebar = CreateStirrupRebar(_beamReinforcementData);
            var supportRebar = CreateSupportRebar(_beamReinforcementData);

            var allRebarTypeAndIds = GetCreatedRebarTypeAndIds(mainRebar, stirrupRebar, supportRebar);

            // The ids come from RebarCreator's state after the tools have run, so this step must
            // follow the three create calls.
            var rebarIdsToDelete = RebarCreator.GetRebarIdsToDelete();
            RebarCreator.DeleteRebarsInHostById(_doc, _selectedElement, rebarIdsToDelete);
            beamReinforcementInfo.RemoveRebarTypeAndIdsById(rebarIdsToDelete);
            beamReinforcementInfo.AddRebarTypeAndIds(allRebarTypeAndIds);
        }

        /// <summary>
        /// Relies on PartialUpdateVM and RebarCreator.RebarsToUpdateInHost both being set. For
        /// example, with main and stirrups ticked, a record holding ids 10 (main), 11 (stirrup) and
        /// 12 (support), and host list ids 10 and 12, it returns only [10].
        /// </summary>
        private List<long> GetPartialRebarIdsToDelete(BeamReinforcementInfo reinforcementInfo)
        {
            var rebarIdsToDeleteByOwner = new List<long>();
            var rebarIdsToDelete = new List<long>();
            var ownerProperties = new List<OwnerProperty>();

            if (PartialUpdateVM.UpdateMainRebar)
            {
                ownerProperties.Add(OwnerProperty.BeamMainBar);
            }
            if (PartialUpdateVM.UpdateStirrups)
            {
                ownerProperties.Add(OwnerProperty.BeamStirrup);
            }
            if (PartialUpdateVM.UpdateSupportRebar)
            {
                ownerProperties.Add(OwnerProperty.BeamSupport);
            }

            foreach (var owner in ownerProperties)
            {
                reinforcementInfo.RebarTypeAndIds.FindAll(x => x.Value == owner).ForEach(x => rebarIdsToDeleteByOwner.Add(x.Key));
            }

            // An id of a ticked part is kept only if RebarCreator still lists that bar in the
            // host.
            foreach (var id in rebarIdsToDeleteByOwner)
            {
                if (RebarCreator.RebarsToUpdateInHost.Exists(x => x.Id.IntOrLong() == id))
                {
                    rebarIdsToDelete.Add(id);
                }
            }

            return rebarIdsToDelete;
        }
    }
}
