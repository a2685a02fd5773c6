/*
 * Keeps an ordered list of extend-edge bar items for one kind of edge in step with its model list;
 * Owner selects the door, window or opening variant. Items wraps each model item in a view model.
 * Every add, remove, move and copy changes both lists at the same index, so the wrapper at index i
 * stays paired with Model.Items[i]. Selection is read from the wrappers' IsSelectedInUi flags
 * rather than from a separate selected property. The copy commands reach the sibling door, window
 * and opening settings through the shared configuration view model, then clear this owner's lists
 * and refill them with copies.
 */
using SolleRen.Revit.ReinforcementTools.ConfigUtilities;
using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Revit.ReinforcementTools.Forms.UI.Base;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Common;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Edge;
using SolleRen.Wpf.Extensions.Base;
using SolleRen.Wpf.Extensions.ObservableCollections;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall.Edge
{
    public class OneSideExtendEdgeSettingsVM : ModelWrapperSimple<SideSettings<ExtendEdgeItemInConfig>>
    {
        /// <summary>
        /// The configuration reference is used only by the copy commands. Items are not wrapped
        /// here; they are wrapped on the first read of Items.
        /// </summary>
        public OneSideExtendEdgeSettingsVM(SideSettings<ExtendEdgeItemInConfig> model, OwnerProperty owner, WallEdgeReinforcementConfigurationVM config) : base(model)
        {
            Owner = owner;
            _config = config;
        }

        public OwnerProperty Owner { get; }

        /// <summary>
        /// AddNewItem reads this field directly, so Items must have been read once before the add
        /// command runs.
        /// </summary>
        private ObservableCollectionEx<ExtendEdgeItemInConfigVM> _items;
        public ObservableCollectionEx<ExtendEdgeItemInConfigVM> Items
        {
            get
            {
                // The cache is rebuilt whenever its count differs from the model's: 2 wrappers
                // against 3 model items gives 3 fresh wrappers. Only the count is compared, so if
                // the model list changes to different items of the same length, the old wrappers
                // are kept. A rebuild drops the old wrappers and any selection flags on them.
                if (_items == null || _items.Count != Model.Items.Count)
                {
                    _items = new ObservableCollectionEx<ExtendEdgeItemInConfigVM>();
                    foreach (var item in Model.Items)
                    {
                        _items.Add(new ExtendEdgeItemInConfigVM(item, Owner));
                    }
                }
                return _items;
            }
            set
            {
                // If the assigned list's count differs from Model.Items, the next read replaces it
                // with a rebuilt list.
                SetProperty(ref _items, value);
            }
        }

        private ICommand _newItemCommand;
        /// <summary>
        /// Built once when the object is created, from the image base path and the localized file
        /// name; it does not depend on Owner.
        /// </summary>
        public string NextImage { get; } = LocalizedResourcePathProvider.GetImagePathBase() + LocalizedResourcePathProvider.GetLocalizedFileName("door_edge_bar_in_plan.png");

        /// <summary>
        /// This and the following fixed visibilities stay Hidden for every owner.
        /// </summary>
        public System.Windows.Visibility BarShapeVisibility { get; } = Visibility.Hidden;

        public Visibility LShapeLegVisibility { get; } = Visibility.Hidden;
        public Visibility BarLengthVisibility { get; } = Visibility.Hidden;
        public Visibility PreviewVisibility { get; } = Visibility.Hidden;

        public Visibility StartCoverVisibility { get; } = Visibility.Hidden;

        /// <summary>
        /// Created on first read and cached. Only an execute action is passed, with no can-execute
        /// check.
        /// </summary>
        public ICommand NewItemCommand
        {
            get
            {
                if (_newItemCommand == null)
                {
                    _newItemCommand = new RelayCommandWithRS((param) =>
                    {
                        AddNewItem();
                    });
                }
                return _newItemCommand;
            }
        }

        private ICommand _removeItemCommand;

        /// <summary>
        /// Door edges get the door picture. Window and opening edges share the window picture. Any
        /// other owner gets null. The path is built again on every read.
        /// </summary>
        public string Image
        {
            get
            {
                if (Owner == OwnerProperty.DoorEdge)
                {
                    return $"{LocalizedResourcePathProvider.GetImagePathBase()}{LocalizedResourcePathProvider.GetLocalizedFileName("door_edge_front_view.png")}";
                }
                else if (Owner == OwnerProperty.WindowEdge || Owner == OwnerProperty.OpeningEdge)
                {

                    return $"{LocalizedResourcePathProvider.GetImagePathBase()}{LocalizedResourcePathProvider.GetLocalizedFileName("window_edge_front_view.png")}";
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Enabled through CanRemoveItem, so only while an item is selected.
        /// </summary>
        public ICommand RemoveItemCommand
        {
            get
            {
                if (_removeItemCommand == null)
                {
                    _removeItemCommand = new RelayCommandWithRS((param) =>
                    {
                        RemoveItem();
                    }, (param) => CanRemoveItem());
                }
                return _removeItemCommand;
            }
        }

        private ICommand _moveItemUpCommand;
        private ICommand _moveItemDownCommand;

        /// <summary>
        /// Door and window owners get their own labels. Every other owner, not only OpeningEdge,
        /// falls back to the opening label.
        /// </summary>
        public string MinSearchName
        {
            get
            {
                if (Owner == OwnerProperty.DoorEdge)
                {
                    return ConfigUtilities.LocalizedResourcePathProvider.GetLocalizedString("labelMinDoorWidth", "Min door width");
                }
                else if (Owner == OwnerProperty.WindowEdge)
                {
                    return ConfigUtilities.LocalizedResourcePathProvider.GetLocalizedString("labelMinWindowWidth", "Min window width");
                }
                return ConfigUtilities.LocalizedResourcePathProvider.GetLocalizedString("labelMinOpeningWidth", "Min opening width");
            }
        }



        /// <summary>
        /// Uses the same owner choice as MinSearchName.
        /// </summary>
        public string MaxSearchName
        {
            get
            {
                if (Owner == OwnerProperty.DoorEdge)
                {
                    return ConfigUtilities.LocalizedResourcePathProvider.GetLocalizedString("labelMaxDoorWidth", "Max door width");
                }
                else if (Owner == OwnerProperty.WindowEdge)
                {
                    return ConfigUtilities.LocalizedResourcePathProvider.GetLocalizedString("labelMaxWindowWidth", "Max window width");
                }
                return ConfigUtilities.LocalizedResourcePathProvider.GetLocalizedString("labelMaxOpeningWidth", "Max opening width");
            }
        }
        /// <summary>
        /// Enabled through CanMoveItemUp, so not when the first item is selected or nothing is
        /// selected.
        /// </summary>
        public ICommand MoveItemUpCommand
        {
            get
            {
                if (_moveItemUpCommand == null)
                {
                    _moveItemUpCommand = new RelayCommandWithRS((param) =>
                    {
                        MoveItemUp();
                    }, (param) => CanMoveItemUp());
                }
                return _moveItemUpCommand;
            }
        }

        /// <summary>
        /// Enabled through CanMoveItemDown, so not when the last item is selected or nothing is
        /// selected.
        /// </summary>
        public ICommand MoveItemDownCommand
        {
            get
            {
                if (_moveItemDownCommand == null)
                {
                    _moveItemDownCommand = new RelayCommandWithRS((param) =>
                    {
                        MoveItemDown();
                    }, (param) => CanMoveItemDown());
                }

                return _moveItemDownCommand;
            }
        }

        private bool CanRemoveItem()
        {
            return IsAnyItemSelected() && Items.Count > 0;
        }

        /// <summary>
        /// No selection gives -1, so the single test index &gt; 0 excludes both no selection and
        /// the first item.
        /// </summary>
        private bool CanMoveItemUp()
        {
            return GetSelectedItemIndex() > 0;
        }

        /// <summary>
        /// The selection test is needed: with nothing selected and 3 items, -1 &lt; 2 would pass on
        /// its own. With index 2 of 3 selected, 2 &lt; 2 fails, so the last item cannot move down.
        /// </summary>
        private bool CanMoveItemDown()
        {
            return IsAnyItemSelected() && GetSelectedItemIndex() < Items.Count - 1;
        }


        /// <summary>
        /// The new item copies every setting from the selected item, or from the last item when
        /// none is selected. It is always appended at the end, not placed after its source. For
        /// example, with 3 items and index 1 selected, it copies index 1 and lands at index 3. With
        /// an empty list it keeps the defaults of a new ExtendEdgeItemInConfig.
        /// </summary>
        private void AddNewItem()
        {
            var item = new ExtendEdgeItemInConfig();

            if (_items.Count > 0)
            {
                var itemIndex = GetSelectedItemIndex();
                var selected = itemIndex != -1 ? _items[itemIndex] : _items.Last();
                item.MinSearchDist = selected.MinSearchDist;
                item.MaxSearchDist = selected.MaxSearchDist;
                item.Count = selected.Count;
                // The bar type is copied into a new PersistModel, so the new item does not share
                // the source's bar type object. The source's RebarBarType must not be null.
                item.RebarBarType = new PersistModel { Id = selected.RebarBarType.Id, Name = selected.RebarBarType.Name };
                item.WallEdge = selected.WallEdge;
                item.Extension = selected.Extension;
                item.AnchorageLength = selected.AnchorageLength;
                item.LShapeLegLength = selected.LShapeLegLength;
                item.LayerSide = selected.LayerSide;
                item.EdgeCover = selected.EdgeCover;
                item.ExteriorCover = selected.ExteriorCover;
                item.InteriorCover = selected.InteriorCover;
                item.EndCover = selected.EndCover;
                item.BendBarsAtEdge = selected.BendBarsAtEdge;
                item.CoverSide = selected.CoverSide;
            }

            // Both lists are appended together so their indexes stay aligned.
            Model.Items.Add(item);
            _items.Add(new ExtendEdgeItemInConfigVM(item, Owner));
        }


        /// <summary>
        /// Removes the same index from the model and the wrapper list. With nothing selected it
        /// does nothing.
        /// </summary>
        private void RemoveItem()
        {
            //if any item is selected
            var itemIndex = GetSelectedItemIndex();
            if (itemIndex != -1)
            {
                Model.Items.RemoveAt(itemIndex);
                _items.RemoveAt(itemIndex);
            }
        }

        /// <summary>
        /// The index must be read before Items.Move, because afterwards the selected wrapper sits
        /// one place higher. Model.Items is still unmoved at that point, so the old index finds the
        /// matching model item. For example, with index 2 selected, both lists end with that item
        /// at index 1.
        /// </summary>
        private void MoveItemUp()
        {
            if (CanMoveItemUp())
            {
                var itemIndex = GetSelectedItemIndex();
                Items.Move(itemIndex, itemIndex - 1);
                var item = Model.Items[itemIndex];
                Model.Items.RemoveAt(itemIndex);
                Model.Items.Insert(itemIndex - 1, item);
            }
        }

        /// <summary>
        /// Mirrors MoveItemUp one place down. For example, with index 0 of 3 selected, both lists
        /// end with that item at index 1.
        /// </summary>
        private void MoveItemDown()
        {
            if (CanMoveItemDown())
            {
                var itemIndex = GetSelectedItemIndex();
                Items.Move(itemIndex, itemIndex + 1);
                var item = Model.Items[itemIndex];
                Model.Items.RemoveAt(itemIndex);
                Model.Items.Insert(itemIndex + 1, item);
            }
        }

        private bool IsAnyItemSelected()
        {
            return GetSelectedItemIndex() != -1;
        }

        /// <summary>
        /// Returns the index of the first wrapper flagged IsSelectedInUi, or -1 if none is flagged.
        /// When several are flagged, only the first counts. Reading Items here may rebuild the
        /// cache if its count differs from the model's.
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

        #region additional Features

        /// <summary>
        /// These five have no initializer, so they keep default(Visibility), which is Visible.
        /// </summary>
        public Visibility WallEdgeVisibility { get; }
        public Visibility ExtensionVisibility { get; }
        public Visibility SearchDistVisibility { get; }
        public Visibility AnchorageVisibility { get; }
        public Visibility BendBarsVisibility { get; }
        /// <summary>
        /// Shown only for door, window and opening owners; collapsed for every other owner.
        /// </summary>
        public Visibility CopyFromVisibility
        {
            get
            {
                if (Owner == OwnerProperty.OpeningEdge || Owner == OwnerProperty.DoorEdge || Owner == OwnerProperty.WindowEdge)
                {
                    return Visibility.Visible;
                }
                return Visibility.Collapsed;
            }
        }

        /// <summary>
        /// The source of the copy depends on Owner, as chosen in CopyOpenOrDoorItems; the button
        /// text comes from CopyOpenOrDoorName.
        /// </summary>
        public ICommand CopyFromOpenOrDoorCommand
        {
            get
            {
                if (_copyFromOpenOrDoorCommand == null)
                {
                    _copyFromOpenOrDoorCommand = new RelayCommandWithRS((param) =>
                    {
                        CopyOpenOrDoorItems();
                    });
                }
                return _copyFromOpenOrDoorCommand;
            }
        }

        /// <summary>
        /// The source of the copy depends on Owner, as chosen in CopyDoorOrWindowItems; the button
        /// text comes from CopyDoorOrWindowName.
        /// </summary>
        public ICommand CopyFromDoorOrWindowCommand
        {
            get
            {
                if (_copyFromDoorOrWindowCommand == null)
                {
                    _copyFromDoorOrWindowCommand = new RelayCommandWithRS((param) =>
                    {
                        CopyDoorOrWindowItems();
                    });
                }
                return _copyFromDoorOrWindowCommand;
            }
        }

        /// <summary>
        /// Holds the source's live wrapper list between a copy method and GetItems.
        /// </summary>
        private ObservableCollectionEx<ExtendEdgeItemInConfigVM> _copyItems;

        private ICommand _copyFromOpenOrDoorCommand;

        private ICommand _copyFromDoorOrWindowCommand;

        /// <summary>
        /// The label matches the source chosen in CopyOpenOrDoorItems: an opening copies from
        /// doors, and every other owner copies from openings.
        /// </summary>
        public string CopyOpenOrDoorName
        {
            get
            {
                if (Owner == OwnerProperty.OpeningEdge)
                {
                    return ConfigUtilities.LocalizedResourcePathProvider.GetLocalizedString("labelCopyFromDoor", "Copy from Door");
                }
                return ConfigUtilities.LocalizedResourcePathProvider.GetLocalizedString("labelCopyFromOpening", "Copy from Opening");
            }
        }

        /// <summary>
        /// The label matches CopyDoorOrWindowItems: a window copies from doors, and every other
        /// owner copies from windows.
        /// </summary>
        public string CopyDoorOrWindowName
        {
            get
            {
                if (Owner == OwnerProperty.WindowEdge)
                {
                    return ConfigUtilities.LocalizedResourcePathProvider.GetLocalizedString("labelCopyFromDoor", "Copy from Door");
                }
                return ConfigUtilities.LocalizedResourcePathProvider.GetLocalizedString("labelCopyFromWindow", "Copy from Window");
            }
        }

        /// <summary>
        /// Gives the copy methods access to the door, window and opening settings, both as view
        /// models and through Model.
        /// </summary>
        private WallEdgeReinforcementConfigurationVM _config;

        /// <summary>
        /// Points _copyItems at the source's wrappers, then clears this owner's wrappers and model
        /// items through _config before GetItems refills them. GetItems appends to this instance's
        /// lists, so the steps rely on _config's settings for Owner being this same instance.
        /// Owners other than the three listed do nothing.
        /// </summary>
        private void CopyOpenOrDoorItems()
        {
            switch (Owner)
            {
                case OwnerProperty.OpeningEdge:
                    _copyItems = _config.DoorSettings.SideSettings.Items;
                    _config.OpeningsSettings.SideSettings.Items.Clear();
                    _config.Model.OpeningsSettings.SideSettings.Items.Clear();
                    GetItems();
                    break;
                case OwnerProperty.DoorEdge:
                    _copyItems = _config.OpeningsSettings.SideSettings.Items;
                    _config.DoorSettings.SideSettings.Items.Clear();
                    _config.Model.DoorSettings.SideSettings.Items.Clear();
                    GetItems();
                    break;
                case OwnerProperty.WindowEdge:
                    _copyItems = _config.OpeningsSettings.SideSettings.Items;
                    _config.WindowSettings.SideSettings.Items.Clear();
                    _config.Model.WindowSettings.SideSettings.Items.Clear();
                    GetItems();
                    break;
            }
        }

        /// <summary>
        /// Follows the same steps as CopyOpenOrDoorItems, but with doors or windows as the source:
        /// openings and doors copy from windows, and windows copy from doors.
        /// </summary>
        private void CopyDoorOrWindowItems()
        {
            switch (Owner)
            {
                case OwnerProperty.OpeningEdge:
                    _copyItems = _config.WindowSettings.SideSettings.Items;
                    _config.OpeningsSettings.SideSettings.Items.Clear();
                    _config.Model.OpeningsSettings.SideSettings.Items.Clear();
                    GetItems();
                    break;
                case OwnerProperty.DoorEdge:
                    _copyItems = _config.WindowSettings.SideSettings.Items;
                    _config.DoorSettings.SideSettings.Items.Clear();
                    _config.Model.DoorSettings.SideSettings.Items.Clear();
                    GetItems();
                    break;
                case OwnerProperty.WindowEdge:
                    _copyItems = _config.DoorSettings.SideSettings.Items;
                    _config.WindowSettings.SideSettings.Items.Clear();
                    _config.Model.WindowSettings.SideSettings.Items.Clear();
                    GetItems();
                    break;
            }
        }

        /// <summary>
        /// Builds a fresh model item for each source wrapper using the same field copy as
        /// AddNewItem, then appends it and its wrapper to both lists. The source list is only read,
        /// so an empty source leaves this owner with no items.
        /// </summary>
        private void GetItems()
        {
            foreach (var selected in _copyItems)
            {
                var item = new ExtendEdgeItemInConfig();
                item.MinSearchDist = selected.MinSearchDist;
                item.MaxSearchDist = selected.MaxSearchDist;
                item.Count = selected.Count;
                item.RebarBarType = new PersistModel { Id = selected.RebarBarType.Id, Name = selected.RebarBarType.Name };
                item.WallEdge = selected.WallEdge;
                item.Extension = selected.Extension;
                item.AnchorageLength = selected.AnchorageLength;
                item.LShapeLegLength = selected.LShapeLegLength;
                item.LayerSide = selected.LayerSide;
                item.EdgeCover = selected.EdgeCover;
                item.ExteriorCover = selected.ExteriorCover;
                item.InteriorCover = selected.InteriorCover;
                item.EndCover = selected.EndCover;
                item.BendBarsAtEdge = selected.BendBarsAtEdge;
                item.CoverSide = selected.CoverSide;

                Model.Items.Add(item);
                _items.Add(new ExtendEdgeItemInConfigVM(item, Owner));
            }
        }
        #endregion
    }
}
