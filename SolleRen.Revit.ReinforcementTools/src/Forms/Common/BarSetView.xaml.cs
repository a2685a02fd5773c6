/*
 * WPF user control code-behind whose only work is loading its XAML-defined layout.
 */
using System.Windows.Controls;

namespace SolleRen.Revit.ReinforcementTools.Forms.Common
{
    public partial class BarSetView : UserControl
    {
        public BarSetView()
        {
            InitializeComponent();
        }
    }
}
