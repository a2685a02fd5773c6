using System.Windows.Controls;

namespace SolleRen.CommonControls.Filtering.Implementations.RecursiveFilter.View
{
    /// <summary>
    /// Interaction logic for FilterRuleUserControl.xaml
    /// </summary>
    public partial class FilterRuleUserControl : UserControl
    {
        /// <summary>
        /// Loads the paired XAML; named elements are null before this call.
        /// </summary>
        public FilterRuleUserControl()
        {
            InitializeComponent();
        }
    }
}
