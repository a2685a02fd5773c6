/*
 * Revit command that opens the help page without going through Core, so it skips Core's licence
 * check and transactions. GetHelpURL picks an address in priority order: the help address
 * configured for the component, then the component's EHelpUrl parameter, then a fixed fallback.
 * Core also calls it to register help with the app domain and the paths dialog.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Ac.Gui.Controls;
using Ac.AppApi.Controllers.Interfaces;
using SolleRen.Licensing;
using SolleRen.Utilities.AppDomainUtils;

namespace SolleRen.Revit.ColumnReinforcement.Commands
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class cEHelp : IExternalCommand, ISmartRevitAppWithResult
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
            var controller = new cEHelp();
            return controller.Start(UiApp);
        }
        #endregion
        public static string GetHelpURL()
        {
            // A whitespace-only configured address counts as missing, while the parameter branch
            // accepts any non-null value, including an empty one.
            if (!string.IsNullOrWhiteSpace(ConfigAppDomain.GetHelpAdress(CurrentComponent.Component)))
            {
                return ConfigAppDomain.GetHelpAdress(CurrentComponent.Component);
            }
            else if (CurrentComponent.Component.Parameters.GetValue("EHelpUrl") != null)
            {
                return CurrentComponent.Component.Parameters.GetValue("EHelpUrl");
            }
            else
                return "https://docs.toolsuite.example/3d-modeling-and-design/precast-concrete/column-reinforcement";
        }
        public Result Start(UIApplication UiApp)
        {

            HttpLinkLauncher.OpenLink(GetHelpURL());
            return Result.Succeeded;

        }
    }
}
