/*
 * Revit command that creates column reinforcement by passing its class name as Action to a new
 * Core and returning Core's Result. Revit calls Execute with command data; other code can call the
 * static Execute with just the UIApplication. Both paths build a new instance and run Start.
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
    public class cCreateColumnReinforcement : IExternalCommand, ISmartRevitAppWithResult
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
            var controller = new cCreateColumnReinforcement();
            return controller.Start(UiApp);
        }

        /// <summary>
        /// Action must equal the class name because Core's switch matches on nameof. Renaming the
        /// class keeps both sides in step, while a literal string would not.
        /// </summary>
        public Result Start(UIApplication UiApp)
        {
            var mwp = new Core.Core
            {
                UiApp = UiApp,
                Action = nameof(cCreateColumnReinforcement),
                ActionParam = ""
            };


            mwp.Start();
            return mwp.Result;
        }

        #endregion
    }
}
