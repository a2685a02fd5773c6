using System.Windows;
using System.Windows.Controls;

namespace SolleRen.Revit.ReinforcementTools.Forms.WallReinforcement.FabricSheet;

/// <summary>
///     Interaction logic for AreaFabricSheetItemInConfigView.xaml
/// </summary>
public partial class AreaFabricSheetItemInConfigView : UserControl
{
    /// <summary>
    /// Fabric sheet user control whose constructor only loads its XAML layout; no further logic
    /// lives here.
    /// </summary>
    public AreaFabricSheetItemInConfigView()
    {
        InitializeComponent();
    }
}
