using System;
using System.Linq;
using System.Windows;
using Localization = Ac.Mui.Localization;
using SolleRen.CommonControls.UI.TreeConfiguration.Classes;

namespace SolleRen.CommonControls.UI.TreeConfiguration
{
    /// <summary>
    /// Window of a tree configuration: a list of configurations (cbConfigsA) with its menu, a tree
    /// of the selected configuration's parts (DataContext: a TreeWindowVM) and the tabs of the
    /// selected part. A tab is shown with the DataTemplate whose key is its TAG, from the
    /// dictionaries merged into Resources. The menu buttons only raise events; the shower that
    /// opens the window does the work.
    /// </summary>
    public partial class TreeConfigMainWindow : Window
    {
        public static readonly DependencyProperty NodeDataProperty =
            DependencyProperty.Register(nameof(NodeData), typeof(object), typeof(TreeConfigMainWindow), new PropertyMetadata(null, OnNodeDataChanged));

        public TreeConfigMainWindow()
        {
            InitializeComponent();
            labelConfiguration.Text = Localization.GetString("labelConfiguration", "Configuration");
            buttonNew.Content = Localization.GetString("buttonNew", "New");
            buttonCopy.Content = Localization.GetString("buttonCopy", "Copy");
            buttonDelete.Content = Localization.GetString("buttonDelete", "Delete");
            buttonSave.Content = Localization.GetString("buttonSave", "Save");
            buttonOK.Content = Localization.GetString("buttonOK", "OK");
            buttonCancel.Content = Localization.GetString("buttonCancel", "Cancel");
            DataContextChanged += OnDataContextChanged;
        }

        public event EventHandler NewRequested;
        public event EventHandler CopyRequested;
        public event EventHandler DeleteRequested;
        public event EventHandler SaveRequested;

        /// <summary>
        /// Raised by OK; the handler sets DialogResult when the window may close.
        /// </summary>
        public event EventHandler OkRequested;

        /// <summary>
        /// The selected tree node (a TreeViewNodeProvider); its tabs fill tc.
        /// </summary>
        public object NodeData
        {
            get => GetValue(NodeDataProperty);
            set => SetValue(NodeDataProperty, value);
        }

        /// <summary>
        /// Hides the new, copy and delete buttons, for a window that edits one given configuration.
        /// </summary>
        public void SetConfigurationsEditable(bool editable)
        {
            var visibility = editable ? Visibility.Visible : Visibility.Collapsed;
            buttonNew.Visibility = visibility;
            buttonCopy.Visibility = visibility;
            buttonDelete.Visibility = visibility;
            buttonSave.Visibility = visibility;
            cbConfigsA.IsEnabled = editable;
        }

        /// <summary>
        /// Shows the node with the given TAG; an unknown or empty tag shows the first node.
        /// </summary>
        public void SelectNode(string tag)
        {
            var nodes = (DataContext as TreeWindowVM)?.TreeNodes;
            if (nodes == null)
            {
                NodeData = null;
                return;
            }

            NodeData = nodes.FirstOrDefault(x => !string.IsNullOrEmpty(tag) && x.TAG == tag) ?? nodes.FirstOrDefault();
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var previous = NodeData as TreeViewNodeProvider;
            SelectNode(previous?.TAG);
        }

        private static void OnNodeDataChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var window = (TreeConfigMainWindow)d;
            var node = e.NewValue as TreeViewNodeProvider;
            window.tc.ItemsSource = node?.TabsProvider;
            if (node != null && node.TabsProvider.Count > 0)
            {
                window.tc.SelectedIndex = 0;
            }
        }

        private void TreeSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (e.NewValue is TreeViewNodeProvider node)
            {
                NodeData = node;
            }
        }

        private void NewClick(object sender, RoutedEventArgs e) => NewRequested?.Invoke(this, EventArgs.Empty);

        private void CopyClick(object sender, RoutedEventArgs e) => CopyRequested?.Invoke(this, EventArgs.Empty);

        private void DeleteClick(object sender, RoutedEventArgs e) => DeleteRequested?.Invoke(this, EventArgs.Empty);

        private void SaveClick(object sender, RoutedEventArgs e) => SaveRequested?.Invoke(this, EventArgs.Empty);

        private void OkClick(object sender, RoutedEventArgs e) => OkRequested?.Invoke(this, EventArgs.Empty);
    }
}
