/*
 * Revit command that routes to Core with its class name as Action, where it opens the repository
 * path dialog, and returns the Result Core sets. Core owns the licence check and the transaction
 * handling around the dialog.
 */
using System;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using SolleRen.Revit.ColumnReinforcement.Core;
using Ac.Mui;
using SolleRen.Licensing;

namespace SolleRen.Revit.ColumnReinforcement.Commands
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class cConfigurePaths : IExternalCommand
    {
        #region IExternalCommand

        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            Core.Core mwp = new Core.Core()
            {
                UiApp = commandData.Application,
                Action = nameof(cConfigurePaths), ActionParam = nameof(cConfigurePaths)
            };
            mwp.Start();
            return mwp.Result;
        }

        #endregion
    }
}
