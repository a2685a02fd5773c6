namespace SolleRen.Revit.ColumnReinforcement.Commands
{
    using Ac.AppApi.Controllers.Interfaces;
    using SolleRen.Revit.ColumnReinforcement.Core;
    using SolleRen.Utilities.AppDomainUtils;
    using Autodesk.Revit.Attributes;
    using Autodesk.Revit.UI;

    /// <summary>
    /// Update ColumnReinforcement command
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class cUpdateColumnReinforcement : IExternalCommand, ISmartRevitAppWithResult
    {
        #region IExternalCommand Members
        /// <summary>
        /// Execute method
        /// </summary>
        /// <param name="commandData">External command data</param>
        /// <param name="message">Error message</param>
        /// <param name="elements">Element set</param>
        /// <returns>External command result</returns>
        public Result Execute(ExternalCommandData commandData, ref string message, Autodesk.Revit.DB.ElementSet elements)
        {
            // Both entry points lead to the same instance Start, so the result is the same whether
            // Revit or another caller runs the command.
            return Execute(commandData.Application);
        }
        #endregion

        /// <summary>
        /// Execution method
        /// </summary>
        /// <param name="UiApp">Revit UiApplication</param>
        /// <returns>External command result</returns>
        public static Result Execute(UIApplication UiApp)
        {
            // A fresh instance per call keeps no state between runs.
            var cmd = new cUpdateColumnReinforcement();
            return cmd.Start(UiApp);
        }

        /// <summary>
        /// Execution method
        /// </summary>
        /// <param name="UiApp">Revit UiApplication</param>
        /// <returns>External command result</returns>
        public Result Start(UIApplication UiApp)
        {
            // Core picks its work from the Action string, so renaming this class changes the
            // action that is sent.
            Core core = new Core
            {
                UiApp = UiApp,
                Action = nameof(cUpdateColumnReinforcement),
                ActionParam = string.Empty,
            };
            // Start must run before Result is read, since Result is the outcome of this run.
            core.Start();
            return core.Result;
        }


    }
}
