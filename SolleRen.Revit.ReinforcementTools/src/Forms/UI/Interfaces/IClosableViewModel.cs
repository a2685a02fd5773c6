namespace SolleRen.Revit.ReinforcementTools.Forms.UI.Interfaces
{
    /// <summary>
    /// A view model that can ask its view to close; the argument is the dialog result.
    /// </summary>
    public interface IClosableViewModel
    {
        event System.Action<bool> Close;

        void CloseView(bool result);
    }
}
