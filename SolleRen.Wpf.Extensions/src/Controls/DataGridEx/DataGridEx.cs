using System.Collections;
using System.Windows;
using System.Windows.Controls;

namespace SolleRen.Wpf.Extensions.Controls.DataGridEx
{
    /// <summary>
    /// DataGrid whose selected rows can be bound: SelectedItemsList follows the selection.
    /// </summary>
    public class DataGridEx : DataGrid
    {
        public static readonly DependencyProperty SelectedItemsListProperty =
            DependencyProperty.Register(nameof(SelectedItemsList), typeof(IList), typeof(DataGridEx), new PropertyMetadata(null));

        public IList SelectedItemsList
        {
            get => (IList)GetValue(SelectedItemsListProperty);
            set => SetValue(SelectedItemsListProperty, value);
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            SelectedItemsList = SelectedItems;
        }
    }
}
