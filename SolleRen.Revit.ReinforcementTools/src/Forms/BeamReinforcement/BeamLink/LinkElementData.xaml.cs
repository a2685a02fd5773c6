using System.Windows;
using System.Windows.Controls;
using Localization = Ac.Mui.Localization;
using SolleRen.Revit.ReinforcementTools.RebarHost;
using SolleRen.Revit.ReinforcementTools.RebarHost.ViewModel;

namespace SolleRen.Revit.ReinforcementTools.Forms.BeamReinforcement.BeamLink
{
    /// <summary>
    /// The link between the document's beam or column types and the reinforcement configurations:
    /// a list of the types, and for the selected one its section shape (HostTypeInformation) and
    /// its configuration (RebarConfigInfo). ConfigVM.Persist stores the links on the types.
    /// </summary>
    public partial class LinkElementData : UserControl
    {
        public LinkElementData(RebarHostTypesConfig config, RebarHostAndConfigInfoVM selectedInfo)
        {
            InitializeComponent();
            labelFamily.Text = Localization.GetString("labelFamily", "Family");
            labelType.Text = Localization.GetString("labelType", "Type");
            labelSection.Text = Localization.GetString("labelSection", "Section");
            labelConfiguration.Text = Localization.GetString("labelConfiguration", "Configuration");
            ConfigVM = config;
            SelectedInfo = selectedInfo;
            DataContext = config;
        }

        public RebarHostTypesConfig ConfigVM { get; }

        /// <summary>
        /// The type selected when the panel opens (the type of the selected element); null selects
        /// the first type.
        /// </summary>
        public RebarHostAndConfigInfoVM SelectedInfo { get; }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            if (ElementsListBox.Items.Count == 0)
            {
                return;
            }

            ElementsListBox.SelectedItem = SelectedInfo != null && ElementsListBox.Items.Contains(SelectedInfo)
                ? SelectedInfo
                : ElementsListBox.Items[0];
            ElementsListBox.ScrollIntoView(ElementsListBox.SelectedItem);
        }

        private void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only the list's own selection; changes bubbling up from the combo boxes are ignored.
            if (!ReferenceEquals(e.OriginalSource, ElementsListBox))
            {
                return;
            }

            var selected = ElementsListBox.SelectedItem as RebarHostAndConfigInfoVM;
            HostTypeInformation.DataContext = selected?.RebartHostTypeInfo;
            RebarConfigInfo.DataContext = selected?.ConfigInfo;
        }
    }
}
