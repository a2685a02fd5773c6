/*
 * Runs every column reinforcement command through one licence-gated pipeline. A command sets UiApp
 * and Action, then calls Start. StartProtected sets up the app domain and culture and stops
 * without rebar shape families. OnCommandStarting then opens a transaction group plus an inner
 * transaction named after Action. The switch on Action dispatches to the reinforcement creator or
 * a dialog and stores Result, which PostCommandActions uses to commit and assimilate the group or
 * roll everything back.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Ac.Mui;
using SolleRen.CommonControls.LoadFamilies;
using Autodesk.Revit.DB;
using SolleRen.Revit.Extentions.Common.Culture;
using SolleRen.Utilities.AppDomainUtils;
using SolleRen.Licensing;
using Autodesk.Revit.DB.Structure;
using SolleRen.Survey.BusinessLogic;
using SolleRen.Revit.Extentions.InsertElements;
using SolleRen.Revit.ReinforcementTools;
using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Revit.ColumnReinforcement.Properties;
using SolleRen.Revit.ReinforcementTools.ReinforcementCreator.ColumnTools;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters;
using SolleRen.Revit.ReinforcementTools.RebarHost;
using SolleRen.Revit.ReinforcementTools.Services;
using SolleRen.Revit.ReinforcementTools.View.Column;
using Autodesk.Revit.UI;
using Ac.Mui.Descriptors;
using SolleRen.DataAnalytics.GoogleAnalytics;
using SolleRen.Revit.ColumnReinforcement.Commands;
using SolleRen.Revit.FramingExtensions4D;
using SolleRen.CommonControls.UI.RepositoriesUI.RepositoryPath.View;
using SolleRen.Utilities;
using Ac.WpfControls;

namespace SolleRen.Revit.ColumnReinforcement.Core
{
    partial class Core
    {
        #region Fields 
        /// <summary>
        /// Selects the branch in StartProtected's switch. OnCommandStarting may replace it with
        /// cLoadFamilies or clear it.
        /// </summary>
        public string Action;
        public string ActionParam;
        public UIApplication UiApp;
        /// <summary>
        /// Its default is Succeeded, so actions that only show a window commit their transaction.
        /// </summary>
        public Result Result;
        /// <summary>
        /// Created in OnCommandStarting, which runs before the switch uses it.
        /// </summary>
        private ColumnReinforcementCreator _columnReinforcementCreator;
        /// <summary>
        /// Opened in OnCommandStarting and shared through GlobalTransaction. PostCommandActions
        /// commits or rolls it back according to Result.
        /// </summary>
        private Transaction _transaction;
        private TransactionGroup _transactionGroup;
        #endregion


        #region Meths
        public void Start()
        {
            // The command body and the column reinforcement licence check are both handed to
            // LicencingValidation as delegates. StartProtected is not called directly from here.
            LicencingValidation.StartIfValid(() => this.StartProtected(), () => Licenses.CheckForColumnReinforcementLicense()
            );

        }
        public void StartProtected()
        {

            // Registers language, product folders, help address and display name with the app
            // domain. This must come before later ConfigAppDomain reads such as the error box
            // caption.
            ConfigAppDomain.InitAppDomain(Localization.Language, Properties.Resources.ApplicationData_ProductF24, Properties.Resources.ApplicationData_SubProductF24, cEHelp.GetHelpURL(), CurrentComponent.Component.DisplayName);

            ConfigAppDomain.SetComponentName(CurrentComponent.Component.Definition.Name);

            //Set culture
            CultureUtils.SetUiCulture(CurrentPackage.InstalledPackage.Language);

            GlobalToolHelper.ToolType = ToolType.ColumnReinforcement;
            // Without rebar shape families the command fails even if the user loads them now, so
            // the user has to run the command again afterwards.
            if (!OptionProvider.IsRebarShapeFamilyLoaded(UiApp.ActiveUIDocument.Document))
            {
                //Ask user if they want to load family.
                TaskDialogResult dia = MessageGenerator.ShowFamilyWarning();
                if (dia == TaskDialogResult.Yes)
                {
                    MessageGenerator.PromptToLoadShapes(UiApp);
                }

                // Returning here skips the try/finally. No transaction exists yet, and neither
                // PostCommandActions nor the survey runs.
                Result = Result.Failed;
                return;
            }
            OnCommandStarting();

            // OnCommandStarting sets Failed only when the user declines to load column families.
            // It returns before opening any transaction, so this exit leaves nothing to roll back.
            if (Result == Result.Failed)
            {
                return;
            }
            try
            {
                SetExecutor();

                // Cases compare against command class names via nameof. cLoadFamilies is the
                // literal that OnCommandStarting substitutes when families must be loaded.
                switch (Action)
                {

                    case nameof(cColumnReinforcementConfigurator):
                        // Result is not assigned in this case, so PostCommandActions works from
                        // whatever Result already holds, the Succeeded default unless earlier code
                        // changed it.
                        ColumnReinforcementView.ShowForm(UiApp, Localization.GetString("labelColumnReinforcementConfigurations", "Column Reinforcement Configurations"), null);
                        break;
                    case nameof(cCreateColumnReinforcement):
                        Result = _columnReinforcementCreator.CreateColumnReinforcement();
                        break;
                    case nameof(cDeleteColumnReinforcement):
                        Result = _columnReinforcementCreator.DeleteColumnReinforcement();
                        break;
                    case nameof(cModifyColumnReinforcement):
                        Result = _columnReinforcementCreator.ModifyColumnReinforcement();
                        break;                    
                    case nameof(cUpdateColumnReinforcement):
                        Result = _columnReinforcementCreator.UpdateColumnReinforcement();
                        break;
                    case "cPartialUpdateColumnReinforcement":
                        Result = _columnReinforcementCreator.PartialUpdateColumnReinforcement();
                        break;
                    case nameof(cUpdateByColumnLinkReinforcement):
                        Result = _columnReinforcementCreator.UpdateByColumnLinkReinforcement(false);
                        break;                    
                    case nameof(cConfigurePaths):
                        new ConfigurePathsShower().SetHelpUrl(cEHelp.GetHelpURL()).ShowDialog();
                        break;

                    case "cLoadFamilies":
                        // Reuses the transaction opened for this action, which is named
                        // cLoadFamilies after the substitution in OnCommandStarting.
                        LoadFramingTypesFromLibraryService lFromFirebase =
                            LoadFamiliesAndSchedulesConstructor(_transaction, UiApp);
                        Result = lFromFirebase.LoadFamiliesFromLibrary(false);
                        break;
                    case nameof(cColumnLink):
                        Result = LinkHostObjectLayers.ShowColumnLinkWindow(UiApp.ActiveUIDocument, Localization.GetString("cColumnLink"), RebarHostTypesConfig.GetAllLinkInfo);
                        break;
                }

                if (!string.IsNullOrWhiteSpace(Action) && Action != "default")
                {
                    Ga4Helper.SendCommandEventToGa(Localization.GetString(Action), Result.ToString(), "None");
                }
            }
            catch (Exception ex)
            {
                // Rolls back the inner transaction and marks failure, so PostCommandActions also
                // rolls back the group. The full exception text is then shown with the component
                // name as caption.
                if (_transaction.GetStatus() == TransactionStatus.Started) _transaction.RollBack();
                Result = Result.Failed;

                MessageBox.Show(ex.ToString(), ConfigAppDomain.GetComponentName(), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                // Runs after success, failure or exception, settling the transactions by Result
                // before the survey is set up.
                PostCommandActions();
                SurveyHelper.InitializeSurvey();

            }

            // Sits after the finally block, so analytics are sent only once the transactions are
            // already committed or rolled back.
            Ga4Helper.SendEvents();

        }
        private void OnCommandStarting()
        {
            // When the document has no concrete structural column family, Yes reroutes the command
            // to family loading instead of the chosen action. No clears Action and fails before
            // any transaction starts.
            if (!OptionProvider.IsConcreteStructuralFamilyLoaded(UiApp.ActiveUIDocument.Document,
                    BuiltInCategory.OST_StructuralColumns))
            {
                var dia = MessageGenerator.ShowStructuralFamilyWarning(Category
                    .GetCategory(UiApp.ActiveUIDocument.Document, BuiltInCategory.OST_StructuralColumns)?.Name,
                    "columns");
                if (dia == TaskDialogResult.Yes)
                {
                    Action = "cLoadFamilies";

                }
                else
                {
                    Action = "";
                    Result = Result.Failed;
                    return;
                }
            }
            InitalizeLibraryTypeByMetricImperial(UiApp.ActiveUIDocument.Document);
            _columnReinforcementCreator = new ColumnReinforcementCreator(UiApp);

            new IntegerUpDown();
            InitializeGA();

            // The group is started before the inner transaction and is closed after it in
            // PostCommandActions, so the command's work sits inside the group.
            _transactionGroup = new TransactionGroup(UiApp.ActiveUIDocument.Document);
            _transactionGroup.Start(CurrentComponent.Component.DisplayName);

            _transaction = new Transaction(UiApp.ActiveUIDocument.Document);
            _transaction.Start(Action);
            // Publishing the transaction lets reinforcement code outside this class work inside
            // it. PostCommandActions also checks it through GlobalTransaction.
            GlobalTransaction.Transaction = _transaction;
            RemoveOutsideOfHostWaring();
        }
        private void PostCommandActions()
        {
            // Finishes the inner transaction first, then the group. Success commits and
            // assimilates the group under the localized Action name; any other Result rolls both
            // back. Errors raised during this cleanup are caught and not reported.
            try
            {
                try {
                    if (_transaction != null && _transaction.GetStatus() == TransactionStatus.Started) {
                        if (Result == Result.Succeeded) {
                            _transaction.Commit();
                        }
                        else {
                            _transaction.RollBack();
                        }
                    }
                }
                catch { }

                if (Result == Result.Succeeded)
                {
                    _transactionGroup.SetName(Localization.GetString(Action));
                    // Explicitly commit any uncommitted transaction before assimilate
                    try {
                        // Commits through both references in case GlobalTransaction holds a
                        // different transaction than _transaction, so none is left open at
                        // Assimilate.
                        if (_transaction != null && _transaction.GetStatus() == TransactionStatus.Started)
                            _transaction.Commit();
                        if (GlobalTransaction.Transaction != null && GlobalTransaction.Transaction.GetStatus() == TransactionStatus.Started)
                            GlobalTransaction.Transaction.Commit();
                    }
                    catch { }
                    _transactionGroup.Assimilate();
                }
                else
                {

                    try
                    {
                        if (_transaction.GetStatus() == TransactionStatus.Started) _transaction.RollBack();
                        if (GlobalTransaction.Transaction.GetStatus() == TransactionStatus.Started) GlobalTransaction.Transaction.RollBack();
                    }
                    catch { }
                    // Rolling back the group also discards transactions inside it that had already
                    // committed.
                    _transactionGroup.RollBack();
                }
            }
            catch
            {

            }


        }
        /// <summary>
        /// Builds the family library loader from the component's LoadFamiliesWebUrl parameter and
        /// an icon resource, then calls RemoveYearAndMetricSystemFromDisplayNameStart. Its database
        /// folder is the roaming application data folder, then the product folder resource, then
        /// Reinforcement &amp; Structural Families.
        /// </summary>
        public LoadFramingTypesFromLibraryService LoadFamiliesAndSchedulesConstructor(Transaction transaction, UIApplication uiApp)
        {
            var functionUrl = CurrentComponent.Component.Parameters.GetValue("LoadFamiliesWebUrl");
            Uri uriSource = new Uri(@"pack://application:,,,/Ac.Revit.SmartDetails;component/Resources/SmartConnections16.png", UriKind.RelativeOrAbsolute);
            LoadFramingTypesFromLibraryService lFromV1 = new LoadFramingTypesFromLibraryService(uiApp, transaction, functionUrl, uriSource);
            lFromV1.RemoveYearAndMetricSystemFromDisplayNameStart();
            var applicationFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            var applicationExampleFolderName = Properties.Resources.ApplicationData_ProductF24;
            string folderName = Path.Combine(applicationFolder, applicationExampleFolderName, "Reinforcement & Structural Families");
            lFromV1.SetPathToFamilyLibraryDatabase(folderName);
            return lFromV1;
        }
        /// <summary>
        /// Assigns the type name prefix based on whether the document's unit system is imperial or metric.
        /// </summary>
        /// <param name="doc">The document whose unit system dictates the type name prefix.</param>
        private void InitalizeLibraryTypeByMetricImperial(Document doc)
        {
            // With a null document the prefix keeps whatever value an earlier call gave it.
            if (doc != null)
            {
                if (doc.DisplayUnitSystem == DisplayUnit.IMPERIAL)
                {
                    GLOBAL_PARAMETERS.CONF_PREFIX = "Imperial";


                }
                else
                {
                    GLOBAL_PARAMETERS.CONF_PREFIX = "Metric";
                }





            }
        }
        /// <summary>
        /// Installs RebarHostWarningRemoval as the failure preprocessor. OnCommandStarting calls
        /// this last, after the transaction has started.
        /// </summary>
        private void RemoveOutsideOfHostWaring()
        {
            FailureHandlingOptions failOpt =
                _transaction.GetFailureHandlingOptions();

            failOpt.SetFailuresPreprocessor(
                new RebarHostWarningRemoval());

            _transaction.SetFailureHandlingOptions(failOpt);
        }
        private void InitializeGA()
        {
            try
            {
                string userId = UiApp.Application.LoginUserId;
                string ga4MeasurementId = "YOUR_GA4_MEASUREMENT_ID"; // Retrieved from GA4 dashboard
                string ga4ApiSecret = "YOUR_GA4_API_SECRET"; // Retrieved from GA4 dashboard
                string appReleaseVersion = UiApp.Application.VersionNumber; // The version number of the application
                string appName = CurrentPackage.InstalledPackage.Name; // The name of the application, eg Blueprints
                string appVersion = CurrentPackage.Package.VersionMinor.ToString(); // The version of the application, eg 20200505 (YYMMDDNN) 

                Ga4Helper.InitializeGA4Tracking(userId, ga4MeasurementId, ga4ApiSecret, appReleaseVersion, appName, appVersion);
            }
            catch { } // Do nothing if unable to initialize tracking.
        }
        private void Parameter_OpenClicked()
        {
            PostCommandActions();
        }

        #endregion
    }



}
