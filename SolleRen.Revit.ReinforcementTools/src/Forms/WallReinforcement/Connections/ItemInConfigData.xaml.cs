/*
 * Code-behind for a connections data grid view that numbers rows from one in their headers and
 * exposes a PropertyChanged event raised through OnPropertyChanged.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace SolleRen.Revit.ReinforcementTools.Forms.WallReinforcement.Connections;

/// <summary>
///     Interaction logic for ItemInConfigData.xaml
/// </summary>
public partial class ItemInConfigData
{
    public ItemInConfigData()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Labels the loading row with its index plus one, then refreshes every realized row's header
    /// so numbering stays consecutive after rows move; unrealized rows return null and are skipped,
    /// and exceptions are swallowed.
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
