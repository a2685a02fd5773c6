namespace SolleRen.Revit.ColumnReinforcement.Applications
{
    using SolleRen.Revit.ColumnReinforcement.Menu;
    using Autodesk.Revit.Attributes;
    using Autodesk.Revit.UI;

    /// <summary>
    /// External applications StartUp
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class StartUp : IExternalApplication
    {
        /// <summary>
        /// Start revit add-in
        /// </summary>
        /// <param name="application">Revit application</param>
        /// <returns>Result onStartup</returns>
        public Result OnStartup(UIControlledApplication application)
        {
            // The culture is reset before the package check so the check and localization start
            // from the original culture.
            Ac.Mui.Utils.Culture.ResetCurrentCultureToOriginal();

            // If the package check fails, no language is set and no ribbon is built, and Revit
            // reports a failed startup.
            if (!CheckCurrentPackageAndSoftware.Check())
            {
                return Result.Failed;
            }

            Ac.Mui.Localization.Language = SolleRen.Utilities.AppDomainUtils.ConfigAppDomain.GetDesiredLanguage("en");

            // The flag is set before Create runs, so code reached from Create can tell this is a
            // startup load.
            CreateMenu.InitializedFromRevitStartUp = true;
            CreateMenu.Create(application);

            return Result.Succeeded;
        }

        /// <summary>
        /// On Revit application's shut down.
        /// </summary>
        /// <param name="application">Revit application</param>
        /// <returns>External application result</returns>
        public Result OnShutdown(UIControlledApplication application)
        {
            // Nothing is released on shutdown, since startup allocates nothing that needs cleanup.
            return Result.Succeeded;
        }
    }
}
