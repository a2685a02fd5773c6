/*
 * Runs the family-loading ribbon command by giving Revit's UI application to a Core instance, with
 * this command's name as both action and parameter, and returning the result Core reports.
 */
namespace SolleRen.Revit.ColumnReinforcement.Commands
{
    using Ac.AppApi.Controllers.Interfaces;
    using SolleRen.Revit.ColumnReinforcement.Core;
    using SolleRen.Utilities.AppDomainUtils;
    using Autodesk.Revit.Attributes;
    using Autodesk.Revit.UI;
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class cLoadFamilies : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, Autodesk.Revit.DB.ElementSet elements)
        {
            // Unlike the other commands, ActionParam here repeats the command name instead of
            // being empty.
            Core core = new Core
            {
                UiApp = commandData.Application,
                Action = nameof(cLoadFamilies),
                ActionParam = nameof(cLoadFamilies),
            };
            core.Start();
            // Read only after Start so it reflects this run.
            return core.Result;
        }
    }
}
