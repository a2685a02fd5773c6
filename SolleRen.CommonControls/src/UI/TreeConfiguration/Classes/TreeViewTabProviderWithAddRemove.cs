using System.Windows.Input;
using SolleRen.Wpf.Extensions.Base;
using SolleRen.Wpf.Extensions.EventsHandlers.WeakAction;

namespace SolleRen.CommonControls.UI.TreeConfiguration.Classes
{
    /// <summary>
    /// A tab whose template offers buttons that add a copy of the tab or remove it; the owner of
    /// the node does the work through the two actions.
    /// </summary>
    public class TreeViewTabProviderWithAddRemove : TreeViewTabProviderBase
    {
        public TreeViewTabProviderWithAddRemove(WeakAction<TreeViewTabProviderWithAddRemove> addTabAction,
            WeakAction<TreeViewTabProviderWithAddRemove> removeTabAction)
        {
            AddTabCommand = new RelayCommandWithRS(_ => addTabAction?.Execute(this), _ => addTabAction != null && addTabAction.IsAlive);
            RemoveTabCommand = new RelayCommandWithRS(_ => removeTabAction?.Execute(this), _ => removeTabAction != null && removeTabAction.IsAlive);
        }

        public ICommand AddTabCommand { get; }

        public ICommand RemoveTabCommand { get; }
    }
}
