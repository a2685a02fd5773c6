/*
 * Revit command that updates column reinforcement by handing its class name to Core as Action.
 * Either Execute overload creates an instance and runs Start, which returns the Result Core set
 * after its licence check and transactions.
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
    public class cUpdateColumnReinforcement : IExternalCommand, ISmartRevitAppWithResult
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
            var controller = new cUpdateColumnReinforcement();
            return controller.Start(UiApp);
        }
        /// <summary>
        /// The name must match a case in Core's switch. An Action with no matching case dispatches
        /// nothing and leaves Result as it was.
        /// </summary>
        public Result Start(UIApplication UiApp)
        {
            var mwp = new Core.Core
            {
                UiApp = UiApp,
                Action = nameof(cUpdateColumnReinforcement),
                ActionParam = ""
            };

            mwp.Start();
            return mwp.Result;
        }
        #endregion
    }
}
