/*
 * Code-behind for a data grid view that shows one-based row numbers in its row headers and exposes
 * a PropertyChanged event raised through OnPropertyChanged.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace SolleRen.Revit.ReinforcementTools.Forms.WallReinforcement.AdditionalReinforcement;

/// <summary>
///     Interaction logic for AddItemInConfigData.xaml
/// </summary>
public partial class AddItemInConfigData
{
    public AddItemInConfigData()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Numbers the loading row (index 0 shows "1"), then renumbers every realized row so headers
    /// stay in sequence after inserts or removals; rows without a container are skipped and any
    /// exception is ignored.
    /// </summary>
    private void DataGrid_LoadingRow(object? sender, DataGridRowEventArgs e)
    {
        e.Row.Header = (e.Row.GetIndex() + 1).ToString();
        try
        {
            for (var a = 0; a < dg.Items.Count; a++)
            {
                var r = (DataGridRow)dg.ItemContainerGenerator.ContainerFromIndex(a);
                if (r != null) r.Header = (r.GetIndex() + 1).ToString();
            }
        }
        catch
        {
        }
    }

    public event PropertyChangedEventHandler? PropertyChanged;

    protected virtual void OnPropertyChanged(string propertyName)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
