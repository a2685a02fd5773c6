/*
 * Lets the user edit an ordered list of connection bar rows for one connection side, adding,
 * removing and reordering them through commands, with each row wrapped in a
 * ConnectionItemInConfigVM. The wrapper list and Model.Items must stay aligned by index, so every
 * edit applies the same index change to both. After edits, and when an UpdateSettingsEvent reports
 * a row position change, each row's Bar1OrBar2Exists flag is recomputed and the other rows refresh
 * BarShapes. A TConnection owner changes the labels, the picture, DistB visibility and which row
 * kinds count.
 */
using SolleRen.CollectionExtensions;
using SolleRen.Revit.ReinforcementTools.ConfigUtilities;
using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Revit.ReinforcementTools.Events;
using SolleRen.Revit.ReinforcementTools.Forms.UI.Base;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Common;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Connections;
using SolleRen.Wpf.Extensions.Base;
using SolleRen.Wpf.Extensions.ObservableCollections;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall.Connections
{
    public class OneSideConnectionSettingsVM : ModelWrapperSimple<SideSettings<LConnectionItemInConfig>>
    {
        private ObservableCollectionEx<ConnectionItemInConfigVM> _items;
        public OwnerProperty Owner { get; }
        /// <summary>
        /// Always collapsed for this view model, since it has no setter.
        /// </summary>
        public Visibility CopyFromVisibility { get; } = Visibility.Collapsed;
        public OneSideConnectionSettingsVM(SideSettings<LConnectionItemInConfig> model, OwnerProperty owner) : base(model)
        {
            Owner = owner;
            // Row position changes made elsewhere arrive through this event and are handled in
            // payloadChanged.
            RebarEventAggregator.EventAggregator.GetEvent<UpdateSettingsEvent>().Subscribe(payloadChanged);
        }

        public ObservableCollectionEx<ConnectionItemInConfigVM> Items
        {
            get
            {
                // The wrappers are rebuilt whenever their count differs from the model's. This
                // replaces every wrapper and so drops any IsSelectedInUi state, and the
                // Bar1OrBar2Exists flags are recomputed for the new set.
                if (_items == null || _items.Count != Model.Items.Count)
                {
                    _items = new ObservableCollectionEx<ConnectionItemInConfigVM>();
                    foreach (LConnectionItemInConfig item in Model.Items)
                    {
                        _items.Add(new ConnectionItemInConfigVM(item, Owner));
                    }
                    CheckIfBar1OrBar2Exists();
                }
                return _items;
            }
            set
            {
                SetProperty(ref _items, value);
            }
        }

        private ICommand _newItemCommand;
        public ICommand NewItemCommand
        {
            get
            {
                // Commands are created lazily and cached. Their can-execute delegates rescan the
                // rows for the selected index each time they are queried.
                return _newItemCommand ?? (_newItemCommand = new RelayCommandWithRS(param => AddNewItem()));
            }
        }

        private ICommand _removeItemCommand;
        public ICommand RemoveItemCommand
        {
            get
            {
                return _removeItemCommand ?? (_removeItemCommand = new RelayCommandWithRS(param => RemoveItem(), param => CanRemoveItem()));
            }
        }

        private ICommand _moveItemUpCommand;
        public ICommand MoveItemUpCommand
        {
            get
            {
                return _moveItemUpCommand ?? (_moveItemUpCommand = new RelayCommandWithRS(param => MoveItemUp(), param => CanMoveItemUp()));
            }
        }

        private ICommand _moveItemDownCommand;
        public ICommand MoveItemDownCommand
        {
            get
            {
                return _moveItemDownCommand ?? (_moveItemDownCommand = new RelayCommandWithRS(param => MoveItemDown(), param => CanMoveItemDown()));
            }
        }

        private bool CanRemoveItem()
        {
            // IsAnyItemSelected already implies that the list is not empty.
            return IsAnyItemSelected() && Items.Count > 0;
        }

        private bool CanMoveItemUp()
        {
            // GetSelectedItemIndex returns -1 when nothing is selected, so this check also
            // requires a selection.
            return GetSelectedItemIndex() > 0;
        }

        private bool CanMoveItemDown()
        {
            // The explicit selection check is needed because -1 is below Count - 1 for any list
            // that is not empty.
            return IsAnyItemSelected() && GetSelectedItemIndex() < Items.Count - 1;
        }

        private void AddNewItem()
        {
            LConnectionItemInConfig newItem = new LConnectionItemInConfig();
            // Works on _items, which must already have been built by a read of Items. An empty
            // list gets a default item. Otherwise the new row copies the selected row, or the last
            // row when none is selected.
            if (_items.Count > 0)
            {
                int selectedIndex = GetSelectedItemIndex();
                ConnectionItemInConfigVM selectedItem = (selectedIndex != -1) ? _items[selectedIndex] : _items.Last();
                // A source row of Bar1 or Bar2 gives a Bar3 row, and any other shape is copied.
                // Example: a selected Bar2 row produces a Bar3 row.
                newItem.RowPos = (selectedItem.BarShape == RowPosition.Bar1 || selectedItem.BarShape == RowPosition.Bar2) ? RowPosition.Bar3 : selectedItem.BarShape;
                // Id and name go into a new PersistModel rather than sharing the source row's
                // object.
                newItem.RebarBarType = new PersistModel
                {
                    Id = selectedItem.RebarBarType.Id,
                    Name = selectedItem.RebarBarType.Name,
                };
                newItem.InteriorCover = selectedItem.InteriorCover;
                newItem.ExteriorCover = selectedItem.ExteriorCover;
                newItem.LInterior = selectedItem.LInterior;
                newItem.LExterior = selectedItem.LExterior;
                newItem.DistA = selectedItem.DistA;
                newItem.DistB = selectedItem.DistB;
                newItem.LayoutDirection = selectedItem.LayoutDirection;
                newItem.Spacing = selectedItem.Spacing;
                newItem.StartOffset = selectedItem.StartOffset;
                newItem.EndOffset = selectedItem.EndOffset;
            }
            // The model item and its wrapper are appended at the same index, so the two lists stay
            // aligned.
            Model.Items.Add(newItem);
            _items.Add(new ConnectionItemInConfigVM(newItem, Owner));
            CheckIfBar1OrBar2Exists();
        }

        private void RemoveItem()
        {
            int selectedIndex = GetSelectedItemIndex();
            if (selectedIndex != -1)
            {
                // The same index is removed from both lists, and then every row except the
                // selected one refreshes BarShapes.
                Model.Items.RemoveAt(selectedIndex);
                _items.RemoveAt(selectedIndex);
                CheckIfBar1OrBar2Exists();
                ChangeProperty("BarShapes");
            }
        }

        private void MoveItemUp()
        {
            if (CanMoveItemUp())
            {
                // The index is taken before moving. The wrapper list moves with Move, and then the
                // model element is removed and reinserted one place earlier. Example: a selection
                // at 2 ends at 1 in both lists.
                int selectedIndex = GetSelectedItemIndex();
                Items.Move(selectedIndex, selectedIndex - 1);

                LConnectionItemInConfig itemToMove = Model.Items[selectedIndex];
                Model.Items.RemoveAt(selectedIndex);
                Model.Items.Insert(selectedIndex - 1, itemToMove);
            }
        }

        private void MoveItemDown()
        {
            if (CanMoveItemDown())
            {
                // Same as MoveItemUp but one place later: a selection at 0 ends at 1 in both
                // lists.
                int selectedIndex = GetSelectedItemIndex();
                Items.Move(selectedIndex, selectedIndex + 1);

                LConnectionItemInConfig itemToMove = Model.Items[selectedIndex];
                Model.Items.RemoveAt(selectedIndex);
                Model.Items.Insert(selectedIndex + 1, itemToMove);
            }
        }

        private bool IsAnyItemSelected()
        {
            return GetSelectedItemIndex() != -1;
        }

        private int GetSelectedItemIndex()
        {
            // Returns the first flagged row, so when several rows are flagged the lowest index
            // wins.
            for (int i = 0; i < Items.Count; i++)
            {
                if (Items[i].IsSelectedInUi)
                {
                    return i;
                }
            }
            return -1; // No item is currently selected
        }

        public string Image
        {
            get
            {
                // Picks the picture path by owner. Any owner other than the four listed,
                // TConnection included, gets the T connection picture.
                if (Owner == OwnerProperty.LOuter)
                    return LocalizedResourcePathProvider.GetImagePathBase() + LocalizedResourcePathProvider.GetLocalizedFileName("LOuter.png");
                else if (Owner == OwnerProperty.BOuter)
                    return LocalizedResourcePathProvider.GetImagePathBase() + LocalizedResourcePathProvider.GetLocalizedFileName("BOuter.png");
                else if (Owner == OwnerProperty.LInner)
                    return LocalizedResourcePathProvider.GetImagePathBase() + LocalizedResourcePathProvider.GetLocalizedFileName("LInner.png");
                else if (Owner == OwnerProperty.BInner)
                    return LocalizedResourcePathProvider.GetImagePathBase() + LocalizedResourcePathProvider.GetLocalizedFileName("BInner.png");
                else
                    return LocalizedResourcePathProvider.GetImagePathBase() + LocalizedResourcePathProvider.GetLocalizedFileName("T_connection.png");
            }
        }

        private void payloadChanged(UpdateSettingsPayload payload)
        {
            // Ignored for payloads that are not row position updates and for lists with a single
            // row.
            if (payload.RowPosUpdate && Items.Count > 1)
            {
                CheckIfBar1OrBar2Exists();
                ChangeProperty("BarShapes");
            }
        }

        private void CheckIfBar1OrBar2Exists()
        {
            // For TConnection only Bar2 rows count; for any other owner, Bar1 or Bar2 rows count.
            var matchingItems = (Owner == OwnerProperty.TConnection) ?
                _items.FindAllExt(x => x.BarShape == RowPosition.Bar2) :
                _items.FindAllExt(x => (x.BarShape == RowPosition.Bar1) || (x.BarShape == RowPosition.Bar2));

            // When some row matches, matching rows get false and all others get true; with no
            // match, every row gets false. Example, for a non-T owner with rows Bar1, Bar3, Bar3:
            // false, true, true.
            for (int i = 0; i < _items.Count; i++)
            {
                if (matchingItems.Count() != 0)
                {
                    if ((Owner == OwnerProperty.TConnection) ? (_items[i].BarShape == RowPosition.Bar2) : (_items[i].BarShape == RowPosition.Bar1) || (_items[i].BarShape == RowPosition.Bar2))
                        _items[i].Bar1OrBar2Exists = false;
                    else
                        _items[i].Bar1OrBar2Exists = true;

                }
                else
                    _items[i].Bar1OrBar2Exists = false;
            }
        }

        private void ChangeProperty(string propertyName)
        {
            // The selected row is skipped, and every other row is asked to raise the given
            // property change.
            int selectedItemIndex = GetSelectedItemIndex();
            for (int i = 0; i < _items.Count; i++)
            {
                if (i != selectedItemIndex)
                    _items[i].ChangeProperty(propertyName);
            }
        }

        public string LabelL1Name
        {
            get
            {
                // TConnection rows use the L1 and L2 labels while other owners use LI and LE, and
                // DistB is hidden only for TConnection.
                return (Owner == OwnerProperty.TConnection) ? Ac.Mui.Localization.GetString("labelL1", "L1") : Ac.Mui.Localization.GetString("labelLI", "LI");
            }
        }

        public string LabelL2Name
        {
            get
            {
                return (Owner == OwnerProperty.TConnection) ? Ac.Mui.Localization.GetString("labelL2", "L2") : Ac.Mui.Localization.GetString("labelLE", "LE");
            }
        }

        public Visibility DistBVisibility
        {
            get
            {
                return (Owner == OwnerProperty.TConnection) ? Visibility.Collapsed : Visibility.Visible;
            }
        }
    }
}
