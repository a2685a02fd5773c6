using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace SolleRen.Wpf.Extensions.ObservableCollections
{
    /// <summary>
    /// ObservableCollection that also relays its items' PropertyChanged: a change of a property of
    /// any item raises this collection's public PropertyChanged with the item as sender.
    /// </summary>
    public class ObservableCollectionEx<T> : ObservableCollection<T>
    {
        /// <summary>
        /// Raised when a property of an item changes; sender is the item.
        /// </summary>
        public new event PropertyChangedEventHandler PropertyChanged;

        public ObservableCollectionEx()
        {
        }

        public ObservableCollectionEx(IEnumerable<T> collection) : base(collection)
        {
            foreach (var item in this)
            {
                Hook(item);
            }
        }

        public ObservableCollectionEx(List<T> list) : this((IEnumerable<T>)list)
        {
        }

        protected override void InsertItem(int index, T item)
        {
            Hook(item);
            base.InsertItem(index, item);
        }

        protected override void SetItem(int index, T item)
        {
            Unhook(this[index]);
            Hook(item);
            base.SetItem(index, item);
        }

        protected override void RemoveItem(int index)
        {
            Unhook(this[index]);
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            foreach (var item in this)
            {
                Unhook(item);
            }

            base.ClearItems();
        }

        private void Hook(T item)
        {
            if (item is INotifyPropertyChanged notifying)
            {
                notifying.PropertyChanged += ItemPropertyChanged;
            }
        }

        private void Unhook(T item)
        {
            if (item is INotifyPropertyChanged notifying)
            {
                notifying.PropertyChanged -= ItemPropertyChanged;
            }
        }

        private void ItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            PropertyChanged?.Invoke(sender, e);
        }
    }
}
