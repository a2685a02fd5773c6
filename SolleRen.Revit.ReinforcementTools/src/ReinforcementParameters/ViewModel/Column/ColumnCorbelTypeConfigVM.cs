/*
 * Edits the ordered list of corbel bar items in a column corbel configuration and keeps that list
 * in step with the model's own item list. The Items getter builds a wrapper for each model item,
 * and it rebuilds all of them whenever the two counts differ. The add, remove and move commands
 * act on whichever item is flagged IsSelectedInUi, and they change the wrapper list and the model
 * list at the same index so that position i in one always matches position i in the other. A new
 * item copies its settings from the selected item, or from the last item if none is selected.
 */
using Ac.Mui;
using SolleRen.Revit.ReinforcementTools.Forms.UI.Base;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Column;
using SolleRen.Wpf.Extensions.Base;
using SolleRen.Wpf.Extensions.ObservableCollections;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Column
{
    public class ColumnCorbelTypeConfigVM : ModelWrapperSimple<ColumnCorbelTypeConfig>
    {
        private ICommand _newItemCommand;
        private ICommand _removeItemCommand;
        private ICommand _moveItemUpCommand;
        private ICommand _moveItemDownCommand;
        private bool _isSelectedInUi;
        /// <summary>
        /// Cache of item wrappers. The Items getter fills it lazily from Model.Items, so it starts
        /// empty and stays that way until Items is first read.
        /// </summary>
        private ObservableCollectionEx<ColumnCorbelItemInConfigVM> _items = new ObservableCollectionEx<ColumnCorbelItemInConfigVM>();
        /// <summary>
        /// Fixed at Collapsed for this configuration and never changed afterwards.
        /// </summary>
        public Visibility CopyFromVisibility { get; } = Visibility.Collapsed;

        public ColumnCorbelTypeConfigVM(ColumnCorbelTypeConfig model) : base(model) { }

        /// <summary>
        /// Returns a new DisplayModel on every read, built from the model's corbel type Id and
        /// Name. It is a snapshot, and editing it does not change the model.
        /// </summary>
        public SolleRen.Common.Model.DisplayModel CorbelType
        {
            get => new SolleRen.Common.Model.DisplayModel()
            {
                Id = Model.CorbelType.Id,
                Name = Model.CorbelType.Name
            };
        }

        public ObservableCollectionEx<ColumnCorbelItemInConfigVM> Items
        {
            get
            {
                // Rebuilds when the cache is empty or its count differs from the model's, e.g.
                // after AddNewItem has added only to Model.Items. A reorder that keeps the count
                // the same does not trigger a rebuild.
                if (_items.Count == 0 || _items.Count != Model.Items.Count)
                {
                    _items.Clear();
                    foreach (var item in Model.Items)
                    {
                        _items.Add(new ColumnCorbelItemInConfigVM(item, Enums.OwnerProperty.ColumnCorbel));
                    }
                }
                return _items;
            }


            // Replaces the cache outright. The next get still compares its count with Model.Items
            // and rebuilds if they differ.
            set => SetProperty(ref _items, value);
        }

        public ICommand NewItemCommand
        {
            get
            {
                // Each command is created once on first access, and later reads return the same
                // instance.
                if (_newItemCommand == null)
                {
                    _newItemCommand = new RelayCommandWithRS(param => AddNewItem());
                }
                return _newItemCommand;
            }
        }
        public ICommand RemoveItemCommand
        {
            get
            {
                if (_removeItemCommand == null)
                {
                    _removeItemCommand = new RelayCommandWithRS(
                        param => RemoveItem(),
                        param => CanRemoveItem());
                }
                return _removeItemCommand;
            }
        }
        public ICommand MoveItemUpCommand
        {
            get
            {
                if (_moveItemUpCommand == null)
                {
                    _moveItemUpCommand = new RelayCommandWithRS(
                        param => MoveItemUp(),
                        param => CanMoveItemUp());
                }
                return _moveItemUpCommand;
            }
        }
        public ICommand MoveItemDownCommand
        {
            get
            {
                if (_moveItemDownCommand == null)
                {
                    _moveItemDownCommand = new RelayCommandWithRS(
                        param => MoveItemDown(),
                        param => CanMoveItemDown());
                }
                return _moveItemDownCommand;
            }
        }

        private bool CanRemoveItem()
        {
            // IsAnyItemSelected already means the list is not empty, so the count test adds
            // nothing when it is true.
            return IsAnyItemSelected() && Items.Count > 0;
        }
        private bool CanMoveItemUp()
        {
            // An index above 0 implies that an item is selected, because GetSelectedItemIndex
            // returns -1 when none is.
            return GetSelectedItemIndex() > 0;
        }
        private bool CanMoveItemDown()
        {
            // With 3 items and index 1 selected, 1 < 2 allows the move. With index 2 selected, the
            // last item cannot move down.
            return IsAnyItemSelected() && GetSelectedItemIndex() < Items.Count - 1;
        }

        /// <summary>
        /// Builds a new model item. When the list is empty, the item keeps the
        /// ColumnCorbelItemInConfig defaults.
        /// </summary>
        private void AddNewItem()
        {
            var newSettings = new ColumnCorbelItemInConfig();
            if (Items.Count > 0)
            {
                var index = GetSelectedItemIndex();
                // The selected item is the source if there is one. Otherwise the last item is
                // used, e.g. with 4 items and nothing selected, Items[3] is copied.
                var item = index != -1 ? Items[index] : Items.Last();
                newSettings.RowPos = item.RowPos;
                // New PersistModel instances copy Id and Name, so the new item does not share
                // these objects with its source.
                newSettings.RebarBarType = new PersistModel()
                {
                    Id = item.RebarBarType.Id,
                    Name = item.RebarBarType.Name
                };
                newSettings.Count = item.Count;
                newSettings.Spacing = item.Spacing;
                newSettings.FOffset = item.FOffset;
                newSettings.BOffset = item.BOffset;
                newSettings.ROffset = item.ROffset;
                newSettings.LOffset = item.LOffset;
                newSettings.StartOffset = item.StartOffset;
                newSettings.EndOffset = item.EndOffset;
                newSettings.L1 = item.L1;
                newSettings.L2 = item.L2;
                newSettings.StartHookType = new PersistModel
                {
                    Id = item.StartHookType.Id,
                    Name = item.StartHookType.Name,
                };
                newSettings.EndHookType = new PersistModel
                {
                    Id = item.EndHookType.Id,
                    Name = item.EndHookType.Name,
                };
            }
            // Only the model list grows here. The property change makes the view read Items again,
            // and the count mismatch then rebuilds every wrapper.
            Model.Items.Add(newSettings);
            OnPropertyChanged(nameof(Items));
        }
        private void RemoveItem()
        {
            // The model item is removed at the same index as the wrapper, which keeps both lists
            // aligned without a rebuild.
            var index = GetSelectedItemIndex();
            if (index != -1)
            {
                Items.RemoveAt(index);
                Model.Items.RemoveAt(index);
            }

        }
        private void MoveItemUp()
        {
            if (CanMoveItemUp())
            {
                var index = GetSelectedItemIndex();
                // With index 2 selected, the wrapper moves to 1, and the model item at 2 is taken
                // out and reinserted at 1. Both lists therefore swap the same pair.
                Items.Move(index, index - 1);
                var tmpItem = Model.Items[index];
                Model.Items.RemoveAt(index);
                Model.Items.Insert(index - 1, tmpItem);
            }
            // Raised even when CanMoveItemUp is false.
            OnPropertyChanged(nameof(Items));
        }
        private void MoveItemDown()
        {
            if (CanMoveItemDown())
            {
                var index = GetSelectedItemIndex();
                Items.Move(index, index + 1);
                var tmpItem = Model.Items[index];
                Model.Items.RemoveAt(index);
                Model.Items.Insert(index + 1, tmpItem);
            }
            OnPropertyChanged(nameof(Items));
        }
        private bool IsAnyItemSelected()
        {
            return GetSelectedItemIndex() != -1;
        }
        /// <summary>
        /// Returns the index of the first item flagged as selected, or -1. If several are flagged,
        /// commands act only on the first.
        /// </summary>
        private int GetSelectedItemIndex()
        {
            for (int i = 0; i < Items.Count; i++)
            {
                if (Items[i].IsSelectedInUi)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Selection flag for this configuration as a whole. It is separate from the per-item flags
        /// that GetSelectedItemIndex scans.
        /// </summary>
        public bool IsSelectedInUi
        {
            get => _isSelectedInUi;
            set => SetProperty(ref _isSelectedInUi, value);
        }
    }
}
