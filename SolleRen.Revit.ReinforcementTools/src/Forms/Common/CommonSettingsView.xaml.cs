/*
 * WPF user control code-behind; its constructor only builds the visual tree from XAML.
 */
using System.Windows.Controls;

namespace SolleRen.Revit.ReinforcementTools.Forms.Common
{
    /// <summary>
    /// Interaction logic for CommonSettingsView.xaml
    /// </summary>
    public partial class CommonSettingsView : UserControl
    {
        public CommonSettingsView()
        {
            // Named XAML elements stay null until this call assigns them.
            InitializeComponent();
        }
    }
}
