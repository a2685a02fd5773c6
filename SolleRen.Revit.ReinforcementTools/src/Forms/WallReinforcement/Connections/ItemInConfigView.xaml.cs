/*
 * User control for connection settings whose constructor only loads its XAML layout; nothing else
 * is defined here.
 */
using System.Windows;
using System.Windows.Controls;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModelHybrid;

namespace SolleRen.Revit.ReinforcementTools.Forms.WallReinforcement.Connections;

/// <summary>
///     Interaction logic for ItemInConfigView.xaml
/// </summary>
public partial class ItemInConfigView : UserControl
{
    public ItemInConfigView()
    {
        InitializeComponent();
    }
}
