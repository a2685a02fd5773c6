using System.Windows.Controls;

namespace SolleRen.CommonControls.Filtering.Implementations.RecursiveFilter.View
{
    /// <summary>
    /// Interaction logic for FilterSetUserControlFixedSize.xaml
    /// </summary>
    public partial class FilterSetUserControlFixedSize : UserControl
    {
        /// <summary>
        /// Builds the control from its XAML markup; named parts exist only afterward.
        /// </summary>
        public FilterSetUserControlFixedSize()
        {
            InitializeComponent();
        }
    }
}
