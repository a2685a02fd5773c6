/*
 * Creates, applies, deletes, modifies and rebuilds Revit rebar in columns from a column
 * reinforcement configuration, and records on each host which rebar ids it made and for which
 * part. Each public command resolves its target columns from the preselection, or else by a
 * prompt, and then loops over them. For each column it sets the shared fields _selectedElement,
 * _columnReinforcementData and _columnReinforcementObject before calling CreateRebarAndInfo or
 * UpdateRebarAndInfo, which read them. New rebar comes from the main, stirrup and corbel tools,
 * with ids tagged by part and saved through the element schema provider. Work runs inside
 * SubTransactions, so the caller must already have a Transaction open.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using SolleRen.ElementUtils.PersistanceUtils;
using SolleRen.Revit.ReinforcementTools.ConfigUtilities;
using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Revit.ReinforcementTools.ReinforcementCreator.CommonTools;
using SolleRen.Revit.ReinforcementTools.ReinforcementCreator.ColumnTools.ColumnCorbelReinforcement;
using SolleRen.Revit.ReinforcementTools.ReinforcementCreator.ColumnTools.ColumnMainReinforcement;
using SolleRen.Revit.ReinforcementTools.ReinforcementCreator.ColumnTools.ColumnStirrupReinforcement;
using SolleRen.Revit.ReinforcementTools.ReinforcementCreator.DataCollectors;
using SolleRen.Revit.ReinforcementTools.ReinforcementCreator.SelectionFilters;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Column;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Common;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Common;
using SolleRen.Revit.ReinforcementTools.RebarHost.Model;
using SolleRen.Revit.ReinforcementTools.Services;
using SolleRen.Revit.ReinforcementTools.View.Column;
using SolleRen.Utilities;
using SolleRen.Utilities.Extensions;
using SolleRen.Revit.ReinforcementTools.Forms.Common;
using SolleRen.Common.ValueProviders.Interfaces;
using SolleRen.Common.ValueProviders.Providers;
namespace SolleRen.Revit.ReinforcementTools.ReinforcementCreator.ColumnTools
{
    public class ColumnReinforcementCreator
    {
        #region Fields

        /// <summary>
        /// Kept so that every later selection prompt and form is shown against the same running
        /// application.
        /// </summary>
        private readonly UIApplication _uiApp;
        private readonly Document _doc;
        /// <summary>
        /// The column currently being processed; each loop assigns it before calling a helper, and
        /// the three Create*Rebar wrappers and the schema calls all act on it.
        /// </summary>
        private Element _selectedElement;
        /// <summary>
        /// Filled with preselected columns in the constructor; the commands prompt for a selection
        /// only when this list is empty.
        /// </summary>
        private List<Element> _selectedElements;
        /// <summary>
        /// The rebar picked for ModifyColumnReinforcement; its host id decides which column and
        /// stored entry are edited.
        /// </summary>
        private Rebar _selectedRebar;
        /// <summary>
        /// Preselected rebars; ModifyColumnReinforcement uses this list only when it holds exactly
        /// one rebar, and prompts otherwise.
        /// </summary>
        private List<Rebar> _selectedRebars;
        /// <summary>
        /// The reinforcement record read from the current host's schema: one
        /// ColumnReinforcementInfo per configuration, each holding its configuration and the tagged
        /// ids of the rebar made from it.
        /// </summary>
        private ColumnReinforcementObject _columnReinforcementObject;
        /// <summary>
        /// The configuration the next CreateRebarAndInfo or UpdateRebarAndInfo call builds from;
        /// callers must set it first, since those methods take no configuration argument.
        /// </summary>
        private ColumnReinforcementConfig _columnReinforcementData;

        /// <summary>
        /// Static, so the partial update choices and their view model survive across creator
        /// instances for as long as the add-in stays loaded.
        /// </summary>
        private static PartialUpdateVM _partialUpdateVM;
        private PartialUpdateModel _partialUpdateModel = new PartialUpdateModel();

        #endregion



        #region Constructor

        public ColumnReinforcementCreator(UIApplication uiApp)
        {
            // Resets the shared warning state, because the SubTransaction blocks below treat any
            // nonzero WarningCount as a failure and roll back.
            MessageGenerator.AcceptAllWarnings = false;
            MessageGenerator.WarningCount = 0;

            _uiApp = uiApp;
            _doc = _uiApp.ActiveUIDocument.Document;

            //Preselect element
            _selectedElements = ColumnSelectionFilter.GetPreselectedElements(_uiApp);
            // Only the selectedRebars part of the returned tuple is kept.
            _selectedRebars = RebarSelectionFilter.GetPreselectedRebars(_uiApp).selectedRebars;
        }
        #endregion




        #region Property

        public static PartialUpdateVM PartialUpdateVM
        {
            get { return _partialUpdateVM; }
            set { _partialUpdateVM = value; }
        }
        /// <summary>
        /// Reads and writes the reinforcement record stored on the column instance itself.
        /// </summary>
        private IProvider<GeneralElementSchema<ColumnReinforcementObject>> _reinforcementSchemaProvider { get; set; } = new ColumnReinforcementSchemaProvider();
        /// <summary>
        /// Reads the link stored on the column's family type, naming the configuration that types
        /// of that family should use.
        /// </summary>
        private IProvider<GeneralElementSchema<RebarHostAndConfigInfo>> _reinforcementLinkSchemaProvider { get; set; } = new ColumnLinkPersistanceSchemaProvider();

        #endregion




        #region Create Column Reinforcement
        /// <summary>
        /// Builds rebar on each selected column from the configuration linked to its family type,
        /// adding a new record without deleting earlier rebar. It returns the result of the last
        /// column that got as far as CreateRebarAndInfo, and stops at once on Cancelled. If no
        /// column has a usable link, it stays Cancelled.
        /// </summary>
        public Result CreateColumnReinforcement()
        {
            Result result = Result.Cancelled;
            //If no preselected element, then prompt for selection
            if (_selectedElements.Count == 0)
            {
                _selectedElements = ColumnSelectionFilter.SelectElements(_uiApp);
            }

            //If selected try drawing
            if (ElementSelected())
            {
                // Tracks whether the missing-link dialog's verification box has been ticked; once
                // it has, the dialog is not shown again for later columns in this loop.
                var dialogResult = false;
                ColumnReinforcementConfigurationProvider columnReinforcementConfigurationProvider = new ColumnReinforcementConfigurationProvider(ColumnReinforcementRepository.GetRepository(_doc));

                foreach (Element element in _selectedElements)
                {
                    _selectedElement = element;
                    // The link is looked up on the family type, so every instance of that type
                    // shares the same configuration.
                    FamilySymbol symbol = (_selectedElement as FamilyInstance).Symbol;

                    RebarHostAndConfigInfo info = _reinforcementLinkSchemaProvider.Provide().GetInfo(symbol);
                    // An id other than "-1" that the repository no longer resolves counts like a
                    // missing link. An id of "-1" is also treated as no link, so both cases lead
                    // to the same warning.
                    bool wrongLink = info != null && info.ConfigInfo.Configuration.Id != "-1" && columnReinforcementConfigurationProvider.GetLinkConfig(info.ConfigInfo.Configuration.Id) == null;
                    string labelReinforcement = Ac.Mui.Localization.GetString("labelColumn", "column");
                    if (info == null || info.ConfigInfo.Configuration.Id == "-1" || wrongLink)
                    {
                        string labelType = Ac.Mui.Localization.GetString("labelColumnLink", "Column Link");
                        TaskDialog td = MessageGenerator.EmptyConfigWarning(labelReinforcement, labelType);
                        if (!dialogResult) { td.Show(); dialogResult = td.WasVerificationChecked(); }
                    }
                    else
                    {
                        if (info != null)
                        {
                            // Resolved again here because the earlier lookup inside the wrongLink
                            // test was not stored.
                            _columnReinforcementData = columnReinforcementConfigurationProvider.GetLinkConfig(info.ConfigInfo.Configuration.Id);
                            if (_columnReinforcementData != null)
                            {
                                result = CreateRebarAndInfo();
                                // A Cancelled answer to a section warning aborts the remaining
                                // columns, while Failed lets the loop go on to the next one.
                                if (result == Result.Cancelled) { return result; }
                            }
                        }
                    }

                }
            }

            return result;
        }
        #endregion




        #region Apply Column Reinforcement
        /// <summary>
        /// Applies one given configuration to every selected column. Each column's stored record is
        /// loaded first so that CreateRebarAndInfo can delete the rebar and records the tool made
        /// before.
        /// </summary>
        public Result ApplyColumnReinforcement(ColumnReinforcementConfig config)
        {
            Result result = Result.Cancelled;
            //If no preselected element, then prompt for selection
            if (_selectedElements.Count == 0)
            {
                _selectedElements = ColumnSelectionFilter.SelectElements(_uiApp);
            }

            //If selected try drawing
            if (ElementSelected())
            {
                var columnReinforcementProvider = new ColumnReinforcementConfigurationProvider(ColumnReinforcementRepository.GetRepository(_doc));
                foreach (var element in _selectedElements)
                {
                    _selectedElement = element;

                    _columnReinforcementData = config;
                    if (_columnReinforcementData != null)
                    {
                        // Must come before CreateRebarAndInfo: deletion of old rebar runs only
                        // when this record is not null.
                        _columnReinforcementObject = _reinforcementSchemaProvider.Provide().GetInfo(_selectedElement);
                        result = CreateRebarAndInfo(deleteOld: true);
                        if (result == Result.Cancelled) { return result; }
                    }
                }
            }

            return result;
        }
        #endregion




        #region Delete Column Reinforcement
        /// <summary>
        /// Removes every rebar hosted by each selected column, through DeleteRebarsInHost, together
        /// with the whole stored record. Unlike the delete step of CreateRebarAndInfo, this does
        /// not restrict itself to stored ids. It returns Succeeded whenever at least one column was
        /// selected.
        /// </summary>
        public Result DeleteColumnReinforcement()
        {
            //If no preselected element, then prompt for selection
            if (_selectedElements.Count == 0)
            {
                _selectedElements = ColumnSelectionFilter.SelectElements(_uiApp);
            }

            if (ElementSelected())
            {
                foreach (var element in _selectedElements)
                {
                    _selectedElement = element;
                    RebarCreator.DeleteRebarsInHost(_doc, _selectedElement);
                    _reinforcementSchemaProvider.Provide().DeleteAllFrom(_selectedElement);
                }
                return Result.Succeeded;
            }
            return Result.Cancelled;
        }
        #endregion




        #region Modify Column Reinforcement
        /// <summary>
        /// Edits the configuration of the stored entry that produced one chosen rebar, then
        /// rebuilds that entry's rebar inside a SubTransaction. It returns Cancelled when no rebar
        /// was picked, no stored entry lists the rebar's id, the form is not confirmed, or any
        /// warning was raised during the rebuild.
        /// </summary>
        public Result ModifyColumnReinforcement()
        {
            //If no preselected Rebar, then prompt for selection
            _selectedRebar = _selectedRebars.Count == 1 ? _selectedRebars[0] : RebarSelectionFilter.SelectRebar(_uiApp).Rebar;

            if (_selectedRebar != null)
            {
                // The host of the rebar becomes the column to update; rebar that is not hosted by
                // a column with a stored record ends in Cancelled further down.
                _selectedElement = _uiApp.ActiveUIDocument.Document.GetElement(_selectedRebar.GetHostId());
            }

            //Get rebar data of host

            ColumnReinforcementInfo info;
            OwnerProperty owner;
            if (_selectedElement != null)
            {
                _columnReinforcementObject = _reinforcementSchemaProvider.Provide().GetInfo(_selectedElement);
                // Finds the entry whose tagged ids include this rebar, matched on the id as a
                // long; ColumnRebarConfiguration of that entry is the configuration to edit.
                info = _columnReinforcementObject?.ColumnReinforcementData.Find(x => x.RebarTypeAndIds.Exists(y => y.Key == _selectedRebar.Id.IntOrLong()));
                _columnReinforcementData = info?.ColumnRebarConfiguration;
                if (_columnReinforcementData != null)
                {
                    // The tag shows whether the rebar is a main bar, stirrup or corbel bar, and is
                    // passed to the form.
                    owner = info.RebarTypeAndIds.Find(x => x.Key == _selectedRebar.Id.IntOrLong()).Value;
                    // The form is given a repository built around _columnReinforcementData, and
                    // UpdateRebarAndInfo afterwards rebuilds from that same field.
                    var repositoryConfig = ColumnReinforcementRepositoryModifyInstance.GetRepository(_columnReinforcementData);
                    if (ShowModifyForm(repositoryConfig, owner) == true)
                    {
                        using (var t = new SubTransaction(_doc))
                        {
                            t.Start();
                            // Adds and deletes rebar ids on info, which is part of
                            // _columnReinforcementObject, so saving that object below stores the
                            // changed list.
                            UpdateRebarAndInfo(info);
                            if (MessageGenerator.WarningCount != 0)
                            {
                                // Undoes all rebar made or deleted during the rebuild, and the
                                // reset keeps the next command from seeing this failure.
                                t.RollBack();
                                MessageGenerator.WarningCount = 0;
                                return Result.Cancelled;
                            }
                            else
                            {
                                _reinforcementSchemaProvider.Provide().SaveInfo(_selectedElement, _columnReinforcementObject);
                                t.Commit();
                                return Result.Succeeded;
                            }
                        }
                    }
                }
            }
            return Result.Cancelled;
        }

        /// <summary>
        /// The modify window (WPF), in a method of its own: the command runs up to it where WPF
        /// cannot load, and what follows its answer runs without it.
        /// </summary>
        protected virtual bool? ShowModifyForm(ColumnReinforcementRepositoryModifyInstance repositoryConfig, OwnerProperty owner)
        {
            return ColumnReinforcementView.ShowForm(_uiApp, Ac.Mui.Localization.GetString("titleModifyColumnReinforcementConfiguration", "Modify Column Reinforcement Configuration"), repositoryConfig, false, true, owner);
        }
        #endregion




        #region Update Column Reinforcement
        /// <summary>
        /// Rebuilds every stored entry on each selected column from that entry's own saved
        /// configuration, without reading the type link. Each column gets its own SubTransaction,
        /// so a warning rolls back only that column and the loop moves on. The method returns
        /// Succeeded whenever a column was selected, even if every column was rolled back.
        /// </summary>
        public Result UpdateColumnReinforcement()
        {
            //If no preselected element, then prompt for selection
            if (_selectedElements.Count == 0)
            {
                _selectedElements = ColumnSelectionFilter.SelectElements(_uiApp);
            }

            //If selected try drawing
            if (ElementSelected())
            {
                foreach (var element in _selectedElements)
                {
                    _selectedElement = element;
                    //Get rebar data of host
                    _columnReinforcementObject = _reinforcementSchemaProvider.Provide().GetInfo(_selectedElement);

                    // Columns without a stored record are skipped silently.
                    if (_columnReinforcementObject != null)
                    {
                        using (var SubTrans = new SubTransaction(_doc))
                        {
                            SubTrans.Start();
                            foreach (ColumnReinforcementInfo columnReinforcementInfo in _columnReinforcementObject.ColumnReinforcementData)
                            {
                                _columnReinforcementData = columnReinforcementInfo.ColumnRebarConfiguration;
                                if (_columnReinforcementData != null)
                                {
                                    UpdateRebarAndInfo(columnReinforcementInfo);
                                }
                            }
                            // Checked once after all entries of the column, so a warning raised in
                            // any entry undoes the whole column.
                            if (MessageGenerator.WarningCount != 0)
                            {
                                SubTrans.RollBack();
                                MessageGenerator.WarningCount = 0;
                                continue;
                            }
                            else
                            {
                                _reinforcementSchemaProvider.Provide().SaveInfo(_selectedElement, _columnReinforcementObject);
                                SubTrans.Commit();
                            }
                        }
                    }
                }
                return Result.Succeeded;
            }
            return Result.Cancelled;
        }
        #endregion




        #region Partial Update Column Reinforcement
        /// <summary>
        /// Lets the user choose which parts, main bars, stirrups or corbel bars, to rebuild, then
        /// runs the link-based update in partial mode. The view model is created once and kept in
        /// the static property, so earlier choices are shown again next time.
        /// </summary>
        public Result PartialUpdateColumnReinforcement()
        {
            if (PartialUpdateVM == null)
            {
                PartialUpdateVM = new PartialUpdateVM(_partialUpdateModel);
            }
            if (ShowPartialUpdateForm() != true)
            {
                return Result.Cancelled;
            }

            // The ticked parts reach the deletion step through PartialUpdateVM, which
            // GetPartialRebarIdsToDelete reads.
            return UpdateByColumnLinkReinforcement(partialUpdate: true);
        }

        /// <summary>
        /// The partial update window (WPF), in a method of its own for the same reason as
        /// ShowModifyForm. The choices are left in PartialUpdateVM.
        /// </summary>
        protected virtual bool? ShowPartialUpdateForm()
        {
            return PartialUpdateView.GetInstance(PartialUpdateVM).ShowDialog();
        }
        #endregion




        #region Update by column link

        /// <summary>
        /// Like CreateColumnReinforcement, but it only touches columns that already have a stored
        /// record, and it takes the configuration from the type link. In full mode the old rebar
        /// and records are deleted and replaced. In partial mode only the stored entry whose
        /// configuration GUID matches the link is changed, and only for the ticked parts.
        /// </summary>
        public Result UpdateByColumnLinkReinforcement(bool partialUpdate = false)
        {
            Result result = Result.Cancelled;
            //If no preselected element, then prompt for selection
            if (_selectedElements.Count == 0)
            {
                _selectedElements = ColumnSelectionFilter.SelectElements(_uiApp);
            }

            //If selected try drawing
            if (ElementSelected())
            {
                var dialogResult = false;
                var columnReinforcementProvider = new ColumnReinforcementConfigurationProvider(ColumnReinforcementRepository.GetRepository(_doc));
                foreach (var element in _selectedElements)
                {
                    _selectedElement = element;
                    // Loaded per column; a null result sends the column to the else-if below,
                    // which skips it without a warning.
                    _columnReinforcementObject = _reinforcementSchemaProvider.Provide().GetInfo(_selectedElement);

                    FamilySymbol symbol = (element as FamilyInstance).Symbol;
                    RebarHostAndConfigInfo info = _reinforcementLinkSchemaProvider.Provide().GetInfo(symbol);
                    bool wrongLink = info != null && info.ConfigInfo.Configuration.Id != "-1" && columnReinforcementProvider.GetLinkConfig(info.ConfigInfo.Configuration.Id) == null;
                    string labelReinforcement = Ac.Mui.Localization.GetString("labelColumn", "column");
                    if (info == null || info.ConfigInfo.Configuration.Id == "-1" || wrongLink)
                    {
                        string labelType = Ac.Mui.Localization.GetString("labelColumnLink", "Column Link");
                        TaskDialog td = MessageGenerator.EmptyConfigWarning(labelReinforcement, labelType);
                        if (!dialogResult) { td.Show(); dialogResult = td.WasVerificationChecked(); }
                    }
                    else if (info != null && _columnReinforcementObject != null)
                    {
                        _columnReinforcementData = columnReinforcementProvider.GetLinkConfig(info.ConfigInfo.Configuration.Id);
                        if (_columnReinforcementData != null)
                        {
                            // deleteOld is passed as true, but CreateRebarAndInfo skips its full
                            // deletion when partialUpdate is true.
                            result = CreateRebarAndInfo(deleteOld: true, partialUpdate);
                            if (result == Result.Cancelled) { return result; }
                        }
                    }
                }
            }

            return result;
        }
        #endregion




        #region Tools

        /// <summary>
        /// Thin wrappers that pass the active UI document and _selectedElement to the part tools.
        /// Each returns rebar grouped in lists of lists, which GetCreatedRebarTypeAndId flattens to
        /// ids.
        /// </summary>
        private List<List<Rebar>> CreateMainRebar(
            ColumnReinforcementConfig rebarConfig,
            bool partialUpdate = false)
        {
            return ColumnMainReinforcementTool.CreateMainRebar(_uiApp.ActiveUIDocument, _selectedElement, rebarConfig, partialUpdate);
        }

        //Create stirrup rebar
        private List<List<Rebar>> CreateStirrupRebar(
            ColumnReinforcementConfig rebarConfig,
            bool partialUpdate = false)
        {
            return ColumnStirrupReinforcementTool.CreateStirrupRebar(_uiApp.ActiveUIDocument, _selectedElement, rebarConfig, partialUpdate);
        }

        //Create corbel rebar
        private List<List<Rebar>> CreateCorbelRebar(
            ColumnReinforcementConfig rebarConfig,
            bool partialUpdate = false)
        {
            return ColumnCorbelReinforcementTool.CreateCorbelRebar(_uiApp.ActiveUIDocument, _selectedElement, rebarConfig, partialUpdate);
        }

        /// <summary>
        /// False for both a null list and an empty one; a cancelled selection prompt can leave
        /// either.
        /// </summary>
        private bool ElementSelected()
        {
            if (_selectedElements != null && _selectedElements.Count != 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
       
        /// <summary>
        /// Tags every rebar id in the nested lists with the same owner part. Example: two groups
        /// holding 4 and 8 bars, tagged ColumnStirrup, give 12 entries.
        /// </summary>
        private List<RebarKeyAndValue<long, OwnerProperty>> GetCreatedRebarTypeAndId(
            List<List<Rebar>> allRebar, OwnerProperty owner)
        {
            List<RebarKeyAndValue<long, OwnerProperty>> rebarTypeAndIds = new List<RebarKeyAndValue<long, OwnerProperty>>();
            RebarCreator.GetRebrIdList(allRebar)
                .ForEach(x => rebarTypeAndIds.Add(new RebarKeyAndValue<long, OwnerProperty>()
                {
                    Key = x,
                    Value = owner
                }));
            return rebarTypeAndIds;
        }

        /// <summary>
        /// Puts entries in a fixed order, main bars first, then stirrups, then corbel bars; any
        /// part whose tool made no rebar adds nothing.
        /// </summary>
        private List<RebarKeyAndValue<long, OwnerProperty>> GetCreatedRebarTypeAndIds(
            List<List<Rebar>> mainRebar, List<List<Rebar>> stirrupRebar, List<List<Rebar>> corbelRebar)
        {
            List<RebarKeyAndValue<long, OwnerProperty>> rebarTypeAndId = new List<RebarKeyAndValue<long, OwnerProperty>>();
            rebarTypeAndId.AddRange(GetCreatedRebarTypeAndId(mainRebar, OwnerProperty.ColumnMainBar));
            rebarTypeAndId.AddRange(GetCreatedRebarTypeAndId(stirrupRebar, OwnerProperty.ColumnStirrup));
            rebarTypeAndId.AddRange(GetCreatedRebarTypeAndId(corbelRebar, OwnerProperty.ColumnCorbel));

            return rebarTypeAndId;
        }

        /// <summary>
        /// Reads the host's record again instead of trusting _columnReinforcementObject, so after a
        /// full deletion a fresh record is started. The new entry is appended, so repeated
        /// CreateColumnReinforcement runs pile up entries on the same column.
        /// </summary>
        private void SaveRebarDataInfo(
            List<List<Rebar>> mainRebar, List<List<Rebar>> stirrupRebar, List<List<Rebar>> corbelRebar)
        {
            List<RebarKeyAndValue<long, OwnerProperty>> rebarTypeAndIds = GetCreatedRebarTypeAndIds(mainRebar, stirrupRebar, corbelRebar);

            ColumnReinforcementInfo columnReinforcementInfo 
                = new ColumnReinforcementInfo(_columnReinforcementData, rebarTypeAndIds);

            _columnReinforcementObject = _reinforcementSchemaProvider.Provide().GetInfo(_selectedElement);

            if (_columnReinforcementObject == null)
            {
                _columnReinforcementObject = new ColumnReinforcementObject();
            }
            _columnReinforcementObject.AddReinforcementData(columnReinforcementInfo);

            _reinforcementSchemaProvider.Provide().SaveInfo(_selectedElement, _columnReinforcementObject);
        }

        /// <summary>
        /// Deletes only the rebar ids listed in stored entries that still have a configuration,
        /// then clears the whole record. Rebar placed by hand in the same host is left alone.
        /// </summary>
        private void DeleteRebarAndInfoCreatedByTool()
        {
            var columnReinforcementData = _columnReinforcementObject.ColumnReinforcementData;
            for (int i = 0; i < columnReinforcementData.Count; i++)
            {
                if (columnReinforcementData[i].ColumnRebarConfiguration != null)
                {
                    List<RebarKeyAndValue<long, OwnerProperty>> rebarKeyAndValues = columnReinforcementData[i].RebarTypeAndIds;
                    List<long> oldRebarIds = new List<long>();
                    rebarKeyAndValues.ForEach(x => oldRebarIds.Add(x.Key));

                    RebarCreator.DeleteRebarsInHostById(_doc, _selectedElement, oldRebarIds);
                }
            }
            _reinforcementSchemaProvider.Provide().DeleteAllFrom(_selectedElement);

            // Clears the host rebar list that GetRebarDataInHost filled just before this call.
            RebarCreator.RebarsToUpdateInHost = null;

        }

        /// <summary>
        /// Checks the column's section against the configuration, then builds main, stirrup and
        /// corbel rebar in one SubTransaction and records their ids. It returns Cancelled if a
        /// section dialog is cancelled and Failed if it is answered No. Otherwise it returns
        /// Succeeded, also when warnings caused a rollback, so the calling loop goes on.
        /// </summary>
        private Result CreateRebarAndInfo(
            bool deleteOld = false, bool partialUpdate = false)
        {
            // Both flags are local and start false on each call, so each dialog below is shown
            // every time its condition holds.
            var dialogResult = false;
            var mediumSectionWarning = false;

            // Stays true unless a section dialog gets an answer other than Yes; a false value
            // skips all rebar work and leads to Failed.
            bool checkForSection = true;

            //Check and warn user when section shape is not match with configuration selected.
            string labelReinforcement = Ac.Mui.Localization.GetString("labelColumn", "column");
            ColumnDataCollector columnDataCollector = new ColumnDataCollector(_selectedElement, false);
            // A section shape that differs from the configuration's BType triggers the general
            // section warning; only when the shapes match is the diamond check below made.
            if (columnDataCollector.SectionType != _columnReinforcementData.BType)
            {
                TaskDialog td = MessageGenerator.ElementSectionWarning(labelReinforcement);
                if (!dialogResult) 
                { 
                    TaskDialogResult taskDialogResult = td.Show(); 
                    checkForSection = taskDialogResult == TaskDialogResult.Yes;
                    dialogResult = td.WasVerificationChecked();
                    if(taskDialogResult == TaskDialogResult.Cancel)
                    {
                        return Result.Cancelled;
                    }
                }

            }
            else
            {
                bool checkForMediumSection = true;
                // A rectangle whose width and height differ, for example 300 by 600 giving a ratio
                // of 0.5, does not suit OShape45 stirrups; a 400 by 400 square gives 1 and passes.
                if (columnDataCollector.SectionType == SectionShape.Rect
                    && !DoubleUtilities.IsDoublesEqual(columnDataCollector.Width / columnDataCollector.Height, 1))
                {
                    if (_columnReinforcementData.StirrupBarConfig.Items.Exists(x => x.BarShape == BarShape.OShape45))
                    {
                        checkForMediumSection = false;
                    }
                }

                if (!checkForMediumSection)
                {
                    TaskDialog td = MessageGenerator.DiamondShapeSectionWarning(labelReinforcement);
                    if (!mediumSectionWarning) 
                    { 
                        TaskDialogResult taskDialogResult = td.Show(); 
                        checkForSection = taskDialogResult == TaskDialogResult.Yes;
                        mediumSectionWarning = td.WasVerificationChecked();
                        if (taskDialogResult == TaskDialogResult.Cancel)
                        {
                            return Result.Cancelled;
                        }
                    }
                }
            }

            if (checkForSection)
            {
                // Loads the host's current rebar into RebarCreator.RebarsToUpdateInHost before
                // anything is deleted or created; the partial delete step checks ids against that
                // list.
                RebarCreator.GetRebarDataInHost(_selectedElement);
                using (var t = new SubTransaction(_doc))
                {
                    t.Start();
                    // Full deletion runs only for apply and full link updates on hosts that
                    // already have a record; partial mode removes old rebar later, part by part.
                    if (deleteOld && !partialUpdate && _columnReinforcementObject != null)
                    {
                        DeleteRebarAndInfoCreatedByTool();
                    }

                    List<List<Rebar>> mainRebar = CreateMainRebar(_columnReinforcementData, partialUpdate);
                    List<List<Rebar>> stirrupRebar = CreateStirrupRebar(_columnReinforcementData, partialUpdate);
                    List<List<Rebar>> corbelRebar = CreateCorbelRebar(_columnReinforcementData, partialUpdate);

                    //Save rebar config and rebar to host element if no warning
                    if (MessageGenerator.WarningCount != 0)
                    {
                        // Removes the new rebar and any deletion together, leaving the column as
                        // it was before the call.
                        t.RollBack();
                        MessageGenerator.WarningCount = 0;
                    }
                    else
                    {
                        if (partialUpdate)
                        {
                            // The entry to change is the one whose saved configuration has the
                            // same GUID as the link's configuration.
                            ColumnReinforcementInfo reinforcementInfo =
                            _columnReinforcementObject.ColumnReinforcementData.Find(x => x.ColumnRebarConfiguration?.GUID == _columnReinforcementData.GUID);

                            // With no matching entry, the method returns before Commit is reached
                            // and nothing is recorded for this column.
                            if (reinforcementInfo == null) { return Result.Succeeded; }

                            List<long> rebarIdsToDelete = new List<long>();
                            // Old ids are worked out and deleted after the new rebar exists, and
                            // then swapped for the new ids in the entry.
                            rebarIdsToDelete.AddRange(GetPartialRebarIdsToDelete(reinforcementInfo));
                            RebarCreator.DeleteRebarsInHostById(_doc, _selectedElement, rebarIdsToDelete);
                            reinforcementInfo.RemoveRebarTypeAndIdsById(rebarIdsToDelete);

                            List<RebarKeyAndValue<long, OwnerProperty>> rebarTypeAndIds = GetCreatedRebarTypeAndIds(mainRebar, stirrupRebar, corbelRebar);
                            reinforcementInfo.AddRebarTypeAndIds(rebarTypeAndIds);
                            // The entry now holds the link's current configuration, so later
                            // updates rebuild from it.
                            reinforcementInfo.ColumnRebarConfiguration = _columnReinforcementData;
                            _reinforcementSchemaProvider.Provide().SaveInfo(_selectedElement, _columnReinforcementObject);
                            t.Commit();
                        }
                        else
                        {
                            SaveRebarDataInfo(mainRebar, stirrupRebar, corbelRebar);
                            t.Commit();
                        }
                    }
                }
                return Result.Succeeded;
            }
            return Result.Failed;
        }

        /// <summary>
        /// Rebuilds one stored entry from _columnReinforcementData without its own transaction or
        /// save; the caller wraps it in a SubTransaction and saves the record. New rebar is made
        /// first, then the ids RebarCreator reports for deletion are removed from the model and
        /// from the entry, and the new ids are added.
        /// </summary>
        private void UpdateRebarAndInfo(ColumnReinforcementInfo columnReinforcementInfo)
        {
            //Create new main and stirrup rebar with new config below
            RebarCreator.GetRebarDataInHost(_selectedElement);

            List<List<Rebar>> mainRebar = CreateMainRebar(_columnReinforcementData);
            List<List<Rebar>> stirrupRebar = CreateStirrupRebar(_columnReinforcementData);
            List<List<Rebar>> corbelRebar = CreateCorbelRebar(_columnReinforcementData);

            List<RebarKeyAndValue<long, OwnerProperty>> rebarTypeAndIds = GetCreatedRebarTypeAndIds(mainRebar, stirrupRebar, corbelRebar);
            // Asked for only after the three create calls, with RebarsToUpdateInHost loaded before
            // them by GetRebarDataInHost.
            List<long> rebarIdsToDelete = RebarCreator.GetRebarIdsToDelete();
            RebarCreator.DeleteRebarsInHostById(_doc, _selectedElement, rebarIdsToDelete);
            columnReinforcementInfo.RemoveRebarTypeAndIdsById(rebarIdsToDelete);
            columnReinforcementInfo.AddRebarTypeAndIds(rebarTypeAndIds);
        }

        /// <summary>
        /// Example: with main bars and stirrups ticked and corbel rebar unticked, ids tagged
        /// ColumnMainBar or ColumnStirrup are collected. Ids not found in RebarsToUpdateInHost are
        /// then dropped. RebarsToUpdateInHost must be filled by GetRebarDataInHost before this
        /// runs.
        /// </summary>
        private List<long> GetPartialRebarIdsToDelete(ColumnReinforcementInfo reinforcementInfo)
        {
            List<long> rebarIdsToDeleteByOwner = new List<long>();
            List<long> rebarIdsToDelete = new List<long>();
            List<OwnerProperty> ownerProperties = new List<OwnerProperty>();

            // Reads the static PartialUpdateVM, which PartialUpdateColumnReinforcement sets up
            // before this partial path runs.
            if (PartialUpdateVM.UpdateMainRebar)
            {
                ownerProperties.Add(OwnerProperty.ColumnMainBar);
            }
            if (PartialUpdateVM.UpdateStirrups)
            {
                ownerProperties.Add(OwnerProperty.ColumnStirrup);
            }
            if (PartialUpdateVM.UpdateCorbelRebar)
            {
                ownerProperties.Add(OwnerProperty.ColumnCorbel);
            }

            foreach (OwnerProperty owner in ownerProperties)
            {
                reinforcementInfo.RebarTypeAndIds.FindAll(x => x.Value == owner)
                    .ForEach(x => rebarIdsToDeleteByOwner.Add(x.Key));
            }

            foreach (long id in rebarIdsToDeleteByOwner)
            {
                // Requires RebarsToUpdateInHost to be non-null; the full deletion step sets it to
                // null, but that step is skipped in partial mode.
                if (RebarCreator.RebarsToUpdateInHost.Exists(x => x.Id.IntOrLong() == id))
                {
                    rebarIdsToDelete.Add(id);
                }
            }
            return rebarIdsToDelete;
        }
        #endregion
    }
}
