using System.Collections.ObjectModel;
using SolleRen.Wpf.Extensions.Base;

namespace SolleRen.Common.Model
{
    /// <summary>
    /// State of a combo box: the items offered, each carrying its value, and the value chosen.
    /// Derived classes may keep the chosen value elsewhere by overriding CurrentItem.
    /// </summary>
    public class ComboBoxVm<T> : BindableBase
    {
        private ObservableCollection<DisplayModel<T>> _availableItems = new ObservableCollection<DisplayModel<T>>();
        private T _currentItem;

        public ObservableCollection<DisplayModel<T>> AvailableItems
        {
            get => _availableItems;
            set => SetProperty(ref _availableItems, value);
        }

        public virtual T CurrentItem
        {
            get => _currentItem;
            set => SetProperty(ref _currentItem, value);
        }
    }
}
