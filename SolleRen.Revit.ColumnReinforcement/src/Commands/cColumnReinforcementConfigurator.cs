/*
 * Revit command that opens the column reinforcement configurations window through Core. The Revit
 * entry point and the static Execute both create a fresh instance and go through Start. Start
 * builds a Core keyed by this class name with an empty ActionParam and returns the Result that
 * Core leaves.
 */
using System;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Ac.AppApi.Controllers.Interfaces;
using SolleRen.Revit.ColumnReinforcement.Core;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters;
using Ac.Mui;
using Ac.Products;
using SolleRen.Licensing;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Column;
using SolleRen.Repository.Repositories.Implementations;
using SolleRen.Utilities.AppDomainUtils;

namespace SolleRen.Revit.ColumnReinforcement.Commands
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class cColumnReinforcementConfigurator : IExternalCommand, ISmartRevitAppWithResult
    {
        #region IExternalCommand

        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            return Execute(commandData.Application);
        }

        #endregion

        #region ISmartRevitAppWithResult
        /// <summary>
        /// Static entry that needs only a UIApplication, so a caller without ExternalCommandData
        /// can run the command. Both paths end in Start.
        /// </summary>
        public static Result Execute(UIApplication UiApp)
        {
            var controller = new cColumnReinforcementConfigurator();
            return controller.Start(UiApp);
        }
        public Result Start(UIApplication UiApp)
        {
            var mwp = new Core.Core
            {
                UiApp = UiApp,
                Action = nameof(cColumnReinforcementConfigurator),
                ActionParam = ""
            };

            mwp.Start();
            return mwp.Result;
        }
        #endregion
    }
}
