using System.Windows.Controls;

namespace SolleRen.CommonControls.Filtering.Implementations.RecursiveFilter.View
{
    /// <summary>
    /// Interaction logic for FilterSetUserControl.xaml
    /// </summary>
    public partial class FilterSetUserControl : UserControl
    {
        /// <summary>
        /// Builds the control from its XAML; named parts exist only afterward.
        /// </summary>
        public FilterSetUserControl()
        {
            InitializeComponent();
        }
    }
}
