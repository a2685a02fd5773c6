/*
 * WPF user control code-behind that only loads its XAML-defined layout.
 */
using System.Windows.Controls;

namespace SolleRen.Revit.ReinforcementTools.Forms.Common
{
    public partial class CoversView : UserControl
    {
        public CoversView()
        {
            InitializeComponent();
        }
    }
}
