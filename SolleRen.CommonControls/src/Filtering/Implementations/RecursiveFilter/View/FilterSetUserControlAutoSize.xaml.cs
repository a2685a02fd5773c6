using System.Windows.Controls;

namespace SolleRen.CommonControls.Filtering.Implementations.RecursiveFilter.View
{
    /// <summary>
    /// Interaction logic for FilterSetUserControlAutoSize.xaml
    /// </summary>
    public partial class FilterSetUserControlAutoSize : UserControl
    {
        /// <summary>
        /// Loads the paired XAML markup; named elements are null before this call.
        /// </summary>
        public FilterSetUserControlAutoSize()
        {
            InitializeComponent();
        }
    }
}
