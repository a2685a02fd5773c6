using System.Windows;
using Localization = Ac.Mui.Localization;

namespace SolleRen.CommonControls.LoadFamilies;

/// <summary>
/// Lets the user check the library families to load. OK closes with true.
/// </summary>
public partial class LoadFamiliesWindow : Window
{
    public LoadFamiliesWindow(LoadFamiliesVM viewModel)
    {
        InitializeComponent();
        DataContext = viewModel;
        buttonLoad.Content = Localization.GetString("buttonLoad", "Load");
        buttonCancel.Content = Localization.GetString("buttonCancel", "Cancel");
    }

    private void LoadClick(object sender, RoutedEventArgs e)
    {
        DialogResult = true;
    }
}
