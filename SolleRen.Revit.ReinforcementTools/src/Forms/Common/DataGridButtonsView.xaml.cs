/*
 * WPF user control code-behind; all of its content comes from its XAML markup.
 */
using System.Windows.Controls;

namespace SolleRen.Revit.ReinforcementTools.Forms.Common
{
    /// <summary>
    /// Interaction logic for DataGridButtonsView.xaml
    /// </summary>
    public partial class DataGridButtonsView : UserControl
    {
        public DataGridButtonsView()
        {
            // Must run before any named element from the markup is accessed.
            InitializeComponent();
        }
    }
}
