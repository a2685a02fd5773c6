using Ac.AppApi.Models.Menu;
using Autodesk.Revit.UI;

namespace Ac.AppApi.Controllers.Interfaces
{
    /// <summary>
    /// An add-in that offers its commands to the dockable application launcher as a menu.
    /// </summary>
    public interface IDocableMenuCreator
    {
        DocableMenu CreateDocableAplicationMenus(UIApplication uiApp);
    }
}
