using SolleRen.CommonControls.UI.TreeConfiguration.Classes.Interfaces;
using SolleRen.Wpf.Extensions.Base;
using SolleRen.Wpf.Extensions.ObservableCollections;

namespace SolleRen.CommonControls.UI.TreeConfiguration.Classes
{
    /// <summary>
    /// One node of the settings tree: a caption with a picture, and the tabs shown when the node
    /// is selected.
    /// </summary>
    public class TreeViewNodeProvider : BindableBase
    {
        private string _displayName;
        private string _imageResourceName;
        private object _data;

        public TreeViewNodeProvider(string displayName, ObservableCollectionEx<ITreeViewTabProvider> tabsProvider, string tag)
        {
            _displayName = displayName;
            TabsProvider = tabsProvider ?? new ObservableCollectionEx<ITreeViewTabProvider>();
            TAG = tag;
        }

        public string DisplayName
        {
            get => _displayName;
            set => SetProperty(ref _displayName, value);
        }

        /// <summary>
        /// Identifies the node, e.g. to open the window on it.
        /// </summary>
        public string TAG { get; }

        public ObservableCollectionEx<ITreeViewTabProvider> TabsProvider { get; }

        /// <summary>
        /// Pack URI of the node's picture.
        /// </summary>
        public string ImageResourceName
        {
            get => _imageResourceName;
            set => SetProperty(ref _imageResourceName, value);
        }

        public object Data
        {
            get => _data;
            set => SetProperty(ref _data, value);
        }
    }
}
