/*
 * Fabric sheet data grid control that keeps one-based row numbers in the row headers as rows load,
 * plus a PropertyChanged event that OnPropertyChanged raises for a given property name.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace SolleRen.Revit.ReinforcementTools.Forms.WallReinforcement.FabricSheet;

/// <summary>
///     Interaction logic for AreaFabricSheetItemInConfigData.xaml
/// </summary>
public partial class AreaFabricSheetItemInConfigData : UserControl
{
    public AreaFabricSheetItemInConfigData()
    {
        InitializeComponent();
    }
    
    /// <summary>
    /// The header shows GetIndex plus one, so index 2 reads "3"; every realized container is
    /// renumbered each time a row loads, because existing rows keep stale headers after insertions
    /// or deletions, and any exception is discarded.
    /// </summary>
    private void DataGrid_LoadingRow(object? sender, DataGridRowEventArgs e)
    {
        e.Row.Header = (e.Row.GetIndex() + 1).ToString();
        try
        {
            for (var a = 0; a < dg.Items.Count; a++)
            {
                var r = (DataGridRow)dg.ItemContainerGenerator.ContainerFromIndex(a);
                if (r != null)
                {
                    r.Header = (r.GetIndex() + 1).ToString();
                }
            }
        }
        catch { }
    }
    
    public event PropertyChangedEventHandler? PropertyChanged;

    protected virtual void OnPropertyChanged(string propertyName)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
