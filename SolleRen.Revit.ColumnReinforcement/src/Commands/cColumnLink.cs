/*
 * Revit external command that hands the column link action to Core. It fills a new Core with the
 * UI application and its own class name as both Action and ActionParam, runs Start, and returns
 * the Result that Core set.
 */
using System;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Ac.Gui.Controls;
using Ac.Mui;
using SolleRen.Revit.ColumnReinforcement.Core;
using SolleRen.Utilities.AppDomainUtils;
using SolleRen.Licensing;

namespace SolleRen.Revit.ColumnReinforcement.Commands
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class cColumnLink : IExternalCommand
    {
        #region IExternalCommand

        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            Core.Core mwp = new Core.Core()
            {
                UiApp = commandData.Application,
                Action = nameof(cColumnLink),
                ActionParam = nameof(cColumnLink)
            };
            mwp.Start();
            return mwp.Result;
        }

        #endregion
    }
}
