/*
 * User control whose constructor only loads its XAML-defined layout through InitializeComponent;
 * no other logic is defined here.
 */
using System.Windows;
using System.Windows.Controls;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModelHybrid;

namespace SolleRen.Revit.ReinforcementTools.Forms.WallReinforcement.AdditionalReinforcement;

/// <summary>
///     Interaction logic for AddItemInConfigView.xaml
/// </summary>
public partial class AddItemInConfigView : UserControl
{
    public AddItemInConfigView()
    {
        InitializeComponent();
    }
}
