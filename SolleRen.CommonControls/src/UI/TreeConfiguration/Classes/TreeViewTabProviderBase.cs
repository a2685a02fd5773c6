using SolleRen.CommonControls.UI.TreeConfiguration.Classes.Interfaces;
using SolleRen.Wpf.Extensions.Base;

namespace SolleRen.CommonControls.UI.TreeConfiguration.Classes
{
    /// <summary>
    /// Base of the tabs shown in a tree configuration window. The tab's template (found by TAG)
    /// gets the tab itself as DataContext, so it can bind to Data as well as to the tab pictures.
    /// </summary>
    public class TreeViewTabProviderBase : BindableBase, ITreeViewTabProvider
    {
        private string _tag;
        private string _displayName;
        private object _data;
        private string _tabInnerImage;
        private string _tabOutterImage;
        private bool _tabOutterImageVisible;
        private string _groupBoxDisplayName;

        public string TAG
        {
            get => _tag;
            set => SetProperty(ref _tag, value);
        }

        public string DisplayName
        {
            get => _displayName;
            set => SetProperty(ref _displayName, value);
        }

        public object Data
        {
            get => _data;
            set => SetProperty(ref _data, value);
        }

        /// <summary>
        /// Pack URI of the main (2D) picture of the tab.
        /// </summary>
        public string TabInnerImage
        {
            get => _tabInnerImage;
            set => SetProperty(ref _tabInnerImage, value);
        }

        /// <summary>
        /// Pack URI of the secondary (3D) picture of the tab.
        /// </summary>
        public string TabOutterImage
        {
            get => _tabOutterImage;
            set => SetProperty(ref _tabOutterImage, value);
        }

        public bool TabOutterImageVisible
        {
            get => _tabOutterImageVisible;
            set => SetProperty(ref _tabOutterImageVisible, value);
        }

        public string GroupBoxDisplayName
        {
            get => _groupBoxDisplayName;
            set => SetProperty(ref _groupBoxDisplayName, value);
        }
    }
}
