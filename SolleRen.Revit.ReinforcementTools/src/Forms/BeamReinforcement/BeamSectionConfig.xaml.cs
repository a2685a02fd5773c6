using System.Windows.Controls;

namespace SolleRen.Revit.ReinforcementTools.Forms.BeamReinforcement
{
    /// <summary>
    /// The section shape buttons of the beam window (rectangular, L, inverted T).
    /// </summary>
    public partial class BeamSectionConfig : UserControl
    {
        public BeamSectionConfig()
        {
            InitializeComponent();
        }
    }
}
