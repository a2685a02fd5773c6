using SolleRen.Wpf.Extensions.Base;
using SolleRen.Wpf.Extensions.ObservableCollections;

namespace SolleRen.CommonControls.UI.TreeConfiguration.Classes
{
    /// <summary>
    /// View model of a tree configuration window: the configuration being edited and the tree of
    /// nodes that edit its parts. Derived view models fill TreeNodes.
    /// </summary>
    public class TreeWindowVM : BindableBase
    {
        public TreeWindowVM(object configuration)
        {
            Configuration = configuration;
        }

        public object Configuration { get; }

        public ObservableCollectionEx<TreeViewNodeProvider> TreeNodes { get; } = new ObservableCollectionEx<TreeViewNodeProvider>();
    }
}
