/*
 * Revit command that updates reinforcement by column link through Core. The Revit entry and the
 * static Execute both create an instance and call Start. Start builds a Core keyed by this class
 * name with an empty ActionParam and returns Core's Result.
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
    public class cUpdateByColumnLinkReinforcement : IExternalCommand, ISmartRevitAppWithResult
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
            var controller = new cUpdateByColumnLinkReinforcement();
            return controller.Start(UiApp);
        }
        /// <summary>
        /// Core maps this Action to UpdateByColumnLinkReinforcement with false as its argument. The
        /// licence check and transactions also happen inside Core.Start, not here.
        /// </summary>
        public Result Start(UIApplication UiApp)
        {
            var mwp = new Core.Core
            {
                UiApp = UiApp,
                Action = nameof(cUpdateByColumnLinkReinforcement),
                ActionParam = ""
            };

            mwp.Start();
            return mwp.Result;
        }
        #endregion
    }
}
