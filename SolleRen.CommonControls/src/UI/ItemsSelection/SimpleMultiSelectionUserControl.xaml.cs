/*
 * WPF user control code-behind whose constructor only builds the interface declared in its XAML
 * markup.
 */
using System.Windows.Controls;
using SolleRen.ElementExtentions;
using SolleRen.Wpf.Extensions.Controls.DataGridEx;

namespace SolleRen.CommonControls.UI.ItemsSelection
{
    /// <summary>
    /// Логика взаимодействия для SimpleMultiSelectionUserControl.xaml
    /// </summary>
    public partial class SimpleMultiSelectionUserControl : UserControl
    {
        public SimpleMultiSelectionUserControl()
        {
            // Loads the XAML-defined elements; named markup elements are null until this call
            // returns.
            InitializeComponent();
        }
    }
}
