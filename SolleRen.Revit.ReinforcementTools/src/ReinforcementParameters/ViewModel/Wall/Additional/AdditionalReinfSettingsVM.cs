/*
 * View models for the additional wall bar settings: the outer wrapper builds a one-side view model
 * tagged with the AdditionalBar owner, and that view model keeps a list of item view models in
 * step with the model's item list. The add, remove and move commands change both lists at the same
 * index, so a position in one always names the same bar item in the other. The selected row is the
 * first item view model whose IsSelectedInUi flag is set, and every command finds it by scanning
 * the list again.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using SolleRen.Revit.InsertExtensions;
using SolleRen.Revit.ReinforcementTools.ConfigUtilities;
using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Revit.ReinforcementTools.Forms.UI.Base;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Additional;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Common;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Common;
using SolleRen.Revit.UnitUtilities;
using SolleRen.Utilities;
using SolleRen.Wpf.Extensions.Base;
using SolleRen.Wpf.Extensions.ObservableCollections;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall.Additional
{
    /// <summary>
    /// ViewModel for AdditionalReinfSettings
    /// </summary>
    public class AdditionalReinfSettingsVM : ModelWrapperSimple<SingleSideSettings<AdditionalBarItemInConfig>>
    {
        public AdditionalReinfSettingsVM(SingleSideSettings<AdditionalBarItemInConfig> model) : base(model)
        {
            // Passes OwnerProperty.AdditionalBar down, so every item view model created by the
            // one-side view model carries that owner.
            SideSettings = new OneSideAdditionalReinfSettingsVM(model.SideSettings, OwnerProperty.AdditionalBar);
        }

        /// <summary>
        /// Side settings VM
        /// </summary>
        public OneSideAdditionalReinfSettingsVM SideSettings { get; set; }
    }

    /// <summary>
    /// VM for <see cref="SideSettings{AdditionalBarItemInConfig}"/>
    /// </summary>
    public class OneSideAdditionalReinfSettingsVM : ModelWrapperSimple<SideSettings<AdditionalBarItemInConfig>>
    {
        /// <summary>
        /// Cache of item view models; the Items getter builds it, and the commands then edit it in
        /// place alongside Model.Items.
        /// </summary>
        private ObservableCollectionEx<AdditionalBarItemInConfigVM> _items;
        private readonly OwnerProperty _owner;
        private ICommand _newItemCommand;
        private ICommand _removeItemCommand;
        private ICommand _moveItemUpCommand;
        private ICommand _moveItemDownCommand;
        /// <summary>
        /// The path is fixed at construction: the image base path followed by the localized file
        /// name for Add_bars.png.
        /// </summary>
        public string Image { get; } = 
            $"{LocalizedResourcePathProvider.GetImagePathBase()}{LocalizedResourcePathProvider.GetLocalizedFileName("Add_bars.png")}";

        /// <summary>
        /// Has no setter, so the copy-from controls stay collapsed for this view model.
        /// </summary>
        public Visibility CopyFromVisibility { get; } = Visibility.Collapsed;

        public OneSideAdditionalReinfSettingsVM(SideSettings<AdditionalBarItemInConfig> model, OwnerProperty owner) : base(model)
        {
            _owner = owner;
        }

        public ObservableCollectionEx<AdditionalBarItemInConfigVM> Items
        {
            get
            {
                // Rebuilds the wrappers when nothing is cached or the counts differ, for example
                // after the model list was changed elsewhere; the old wrappers and their selection
                // flags are then discarded.
                if (_items == null || _items.Count != Model.Items.Count)
                {
                    _items = new ObservableCollectionEx<AdditionalBarItemInConfigVM>();
                    foreach (AdditionalBarItemInConfig model in Model.Items)
                    {
                        _items.Add(new AdditionalBarItemInConfigVM(model, _owner));
                    }
                }

                return _items;
            }
            set => SetProperty(ref _items, value);
        }

        public ICommand NewItemCommand => _newItemCommand ??= 
            new RelayCommandWithRS(_ => AddNewItem());

        public ICommand RemoveItemCommand => _removeItemCommand ??= 
            new RelayCommandWithRS(_ => RemoveItem(), _ => CanRemoveItem());

        public ICommand MoveItemUpCommand => _moveItemUpCommand ??= 
            new RelayCommandWithRS(_ => MoveItemUp(), _ => CanMoveItemUp());
      
        public ICommand MoveItemDownCommand => _moveItemDownCommand ??= 
            new RelayCommandWithRS(_ => MoveItemDown(), _ => CanMoveItemDown());

        private bool CanRemoveItem()
        {
            return IsAnyItemSelected() && Items.Count > 0;
        }

        private bool CanMoveItemUp()
        {
            // An index above zero means an item is selected and it is not the first; with no
            // selection the index is -1 and the check fails.
            return GetSelectedItemIndex() > 0;
        }

        private bool CanMoveItemDown()
        {
            // The selection check is needed because -1 is also below Count - 1; with 3 items only
            // indices 0 and 1 pass.
            return IsAnyItemSelected() && GetSelectedItemIndex() < Items.Count - 1;
        }

        /// <summary>
        /// The new item copies the settings of the selected item, or of the last item when nothing
        /// is selected; with an empty list it keeps the defaults of a new
        /// AdditionalBarItemInConfig.
        /// </summary>
        private void AddNewItem()
        {
            AdditionalBarItemInConfig newItem = new();
            // Reads the _items cache directly, which the Items getter fills.
            if (_items.Count > 0)
            {
                int index = GetSelectedItemIndex();
                AdditionalBarItemInConfigVM selectedItemVm = index != -1 ? _items[index] : _items.Last();

                newItem.WallEdge = selectedItemVm.WallEdge;
                newItem.MinSearchDist = selectedItemVm.MinSearchDist;
                newItem.MaxSearchDist = selectedItemVm.MaxSearchDist;
                newItem.BarShape = selectedItemVm.BarShape;
                // Bar and hook types are copied into new PersistModel objects, so the new item
                // does not share these objects with the item it was copied from.
                newItem.RebarBarType = new PersistModel
                {
                    Id = selectedItemVm.RebarBarType.Id,
                    Name = selectedItemVm.RebarBarType.Name
                };
                newItem.BarLength = selectedItemVm.BarLength;
                newItem.ExtendDist = selectedItemVm.ExtendDist;
                newItem.AnchorageLength = selectedItemVm.AnchorageLength;
                newItem.EdgeCover = selectedItemVm.EdgeCover;
                newItem.InteriorCover = selectedItemVm.InteriorCover;
                newItem.ExteriorCover = selectedItemVm.ExteriorCover;
                newItem.EndCover = selectedItemVm.EndCover;
                newItem.Flip = selectedItemVm.Flip;
                newItem.LayoutDirection = selectedItemVm.LayoutDirection;
                newItem.Count = selectedItemVm.Count;
                newItem.Spacing = selectedItemVm.Spacing;
                newItem.StartOffset = selectedItemVm.StartOffset;
                newItem.EndOffset = selectedItemVm.EndOffset;
                newItem.WholeWallCover = selectedItemVm.WholeWallCover;
                newItem.CreateOShape = selectedItemVm.CreateOShape;
                newItem.DeleteNotFit = selectedItemVm.DeleteNotFit;
                newItem.RebarHookType = new PersistModel
                {
                    Id = selectedItemVm.RebarHookType.Id,
                    Name = selectedItemVm.RebarHookType.Name
                };
                newItem.StartRebarHookType = new PersistModel
                {
                    Id = selectedItemVm.StartRebarHookType.Id,
                    Name = selectedItemVm.StartRebarHookType.Name
                };
                newItem.EndRebarHookType = new PersistModel
                {
                    Id = selectedItemVm.EndRebarHookType.Id,
                    Name = selectedItemVm.EndRebarHookType.Name
                };
                newItem.LayerSide = selectedItemVm.LayerSide;
                newItem.CoverSide = selectedItemVm.CoverSide;
            }

            // Adding to both lists keeps their counts equal, so the Items getter keeps this cache
            // instead of rebuilding it.
            Model.Items.Add(newItem);
            _items.Add(new AdditionalBarItemInConfigVM(newItem, _owner));
        }

        private void RemoveItem()
        {
            int selectedIndex = GetSelectedItemIndex();
            if (selectedIndex == -1)
            {
                return;
            }

            // The same index is removed from both lists, which is valid only because the two lists
            // are kept in the same order.
            Model.Items.RemoveAt(selectedIndex);
            _items.RemoveAt(selectedIndex);
        }

        private void MoveItemUp()
        {
            if (!CanMoveItemUp())
            {
                return;
            }

            // The index is read before the move; for example, a selection at index 2 moves the
            // view model to 1, then the model item at 2 is removed and reinserted at 1.
            int selectedIndex = GetSelectedItemIndex();
            Items.Move(selectedIndex, selectedIndex - 1);

            var item = Model.Items[selectedIndex];
            Model.Items.RemoveAt(selectedIndex);
            Model.Items.Insert(selectedIndex - 1, item);
        }

        private void MoveItemDown()
        {
            if (!CanMoveItemDown())
            {
                return;
            }

            // Mirrors the upward move: a selection at index 0 moves to 1 in both lists.
            int selectedIndex = GetSelectedItemIndex();
            Items.Move(selectedIndex, selectedIndex + 1);

            var item = Model.Items[selectedIndex];
            Model.Items.RemoveAt(selectedIndex);
            Model.Items.Insert(selectedIndex + 1, item);
        }

        private bool IsAnyItemSelected()
        {
            return GetSelectedItemIndex() != -1;
        }

        private int GetSelectedItemIndex()
        {
            // Scans through the Items getter, so a count mismatch rebuilds the cache first; when
            // several items are flagged, only the topmost counts.
            for (int i = 0; i < Items.Count; i++)
            {
                if (Items[i].IsSelectedInUi)
                {
                    return i;
                }
            }

            return -1;
        }
    }
}
