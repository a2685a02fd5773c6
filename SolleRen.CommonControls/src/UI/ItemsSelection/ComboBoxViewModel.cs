using SolleRen.Common.Model;
using System.Collections.ObjectModel;
using SolleRen.Wpf.Extensions.Base;
using System.Collections.Generic;

namespace SolleRen.CommonControls.UI.ItemsSelection
{
    /// <summary>
    /// ViewModel for ComboBox with available items and selected item.
    /// </summary>
    public class ComboBoxViewModel<T> : ViewModelBaseWithUIValidation
    {
        private ObservableCollection<DisplayModel<T>> _availableItems = new ObservableCollection<DisplayModel<T>>();
        private DisplayModel<T> _selectItem;

        /// <summary>
        /// The selected item
        /// </summary>
        public DisplayModel<T> SelectedItem
        {
            get => _selectItem;
            set => SetProperty(ref _selectItem, value);
        }

        /// <summary>
        /// ComboBox display item models available for selection
        /// </summary>
        public ObservableCollection<DisplayModel<T>> AvailableItems
        {
            get => _availableItems;
            set => SetProperty(ref _availableItems, value);
        }

        public ComboBoxViewModel(List<DisplayModel<T>> availableItems, DisplayModel<T> selectedItem)
        {
            // Copies the caller's list into a new collection, so later changes to that list do not
            // reach the view. A null list throws.
            AvailableItems = new ObservableCollection<DisplayModel<T>>(availableItems);
            // Items are assigned first, so the bound list is already filled when the selection
            // change is raised.
            SelectedItem = selectedItem;
        }
    }
}
