/*
 * Revit command that modifies existing column reinforcement by delegating to Core. Both Execute
 * overloads lead to Start, which fills a Core with the UI application and this class name as
 * Action. The command then returns whatever Result Core computed.
 */
using System;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Ac.AppApi.Controllers.Interfaces;
using SolleRen.Revit.ColumnReinforcement.Core;
using Ac.Mui;
using SolleRen.Licensing;

namespace SolleRen.Revit.ColumnReinforcement.Commands
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class cModifyColumnReinforcement : IExternalCommand, ISmartRevitAppWithResult
    {
        #region IExternalCommand

        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            return Execute(commandData.Application);
        }

        #endregion

        #region ISmartRevitAppWithResult
        public static Result Execute(UIApplication UiApp)
        {
            var controller = new cModifyColumnReinforcement();
            return controller.Start(UiApp);
        }
        /// <summary>
        /// Core opens the transactions and commits or rolls them back from the Result that
        /// ModifyColumnReinforcement returns, so nothing document-related happens here.
        /// </summary>
        public Result Start(UIApplication UiApp)
        {
            var mwp = new Core.Core
            {
                UiApp = UiApp,
                Action = nameof(cModifyColumnReinforcement),
                ActionParam = ""
            };

            mwp.Start();
            return mwp.Result;
        }
        #endregion
    }
}
