using Autodesk.Revit.UI;

namespace Ac.AppApi.Controllers.Interfaces
{
    /// <summary>
    /// A tool that an application launcher can start with only the Revit application.
    /// </summary>
    public interface ISmartRevitAppWithResult
    {
        Result Start(UIApplication UiApp);
    }
}
