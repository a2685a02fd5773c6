/*
 * Edits the ordered list of stirrup items in a column config. Items exposes view models built from
 * Model.Items and rebuilds them whenever the two counts differ, while remove and move change both
 * lists at the same index so they stay aligned. The selected item is the first one whose
 * IsSelectedInUi is set, and the remove and move commands act on it. Adding copies the selected
 * item's settings, or the last item's when none is selected. Each instance subscribes to
 * UpdateSettingsEvent and, when the main bar count changes, recomputes the main bar count of every
 * item placed in a row.
 */
#region

using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Revit.ReinforcementTools.Events;
using SolleRen.Revit.ReinforcementTools.Forms.UI.Base;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Column;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Common;
using SolleRen.Wpf.Extensions.Base;
using SolleRen.Wpf.Extensions.ObservableCollections;

#endregion

namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Column
{
    public class ColumnStirrupBarConfigVM : ModelWrapperSimple<ColumnStirrupBarConfig>
    {
        public CommonSettingsVM CommonSettings { get; set; }
        private ICommand _newItemCommand;
        private ICommand _removeItemCommand;
        private ICommand _moveItemUpCommand;

        private ICommand _moveItemDownCommand;
        private ColumnMainBarConfigVM _mainBarConfig;
        private ColumnReinforcementConfigVM _config;

        private static bool _subscribedToEvent;

        /// <summary>
        /// Getter-only and initialised to Collapsed, so it stays collapsed for the life of the
        /// instance.
        /// </summary>
        public Visibility CopyFromVisibility { get; } = Visibility.Collapsed;

        /// <summary>
        /// View-model mirror of Model.Items; entry i here wraps Model.Items[i].
        /// </summary>
        private ObservableCollectionEx<ColumnStirrupItemInConfigVM> _items =
            new ObservableCollectionEx<ColumnStirrupItemInConfigVM>();

        public ColumnStirrupBarConfigVM(ColumnStirrupBarConfig model,
            ColumnMainBarConfigVM mainBarConfig,
            ColumnReinforcementConfigVM config) : base(model)
        {
            CommonSettings = new CommonSettingsVM(model.CommonSettings, OwnerProperty.ColumnStirrup);

            _mainBarConfig = mainBarConfig;
            _config = config;

            // Subscribes through the shared RebarEventAggregator, so every UpdateSettingsEvent
            // published there reaches payloadChanged on this instance.
            RebarEventAggregator.EventAggregator.GetEvent<UpdateSettingsEvent>()
                .Subscribe(payloadChanged);
        }

        public Visibility ColumnVisibility
        {
            get
            {
                if (_config.BType == SectionShape.Round)
                {
                    return Visibility.Hidden;
                }

                return Visibility.Visible;
            }
        }


        public ObservableCollectionEx<ColumnStirrupItemInConfigVM> Items
        {
            get
            {
                // Rebuilds on an empty list or a count mismatch, such as after AddNewItem appends
                // to Model.Items. The rebuild replaces every view model, not only the new one, and
                // an empty model is rebuilt on every read.
                if (_items.Count == 0 || _items.Count != Model.Items.Count)
                {
                    _items.Clear();
                    foreach (ColumnStirrupItemInConfig item in Model.Items)
                    {
                        _items.Add(new ColumnStirrupItemInConfigVM(item, OwnerProperty.ColumnStirrup, _mainBarConfig,
                            _config));
                    }
                }

                return _items;
            }
            set => SetProperty(ref _items, value);
        }


        public ICommand NewItemCommand
        {
            get
            {
                if (_newItemCommand == null)
                {
                    // Created once on first access and then reused, so every binding gets the same
                    // command instance.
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
                    // Each can-execute check rescans Items for the selected entry through
                    // GetSelectedItemIndex.
                    _removeItemCommand = new RelayCommandWithRS(param => RemoveItem(), param => CanRemoveItem());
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
                    _moveItemUpCommand = new RelayCommandWithRS(param => MoveItemUp(), param => CanMoveItemUp());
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
                    _moveItemDownCommand =
                        new RelayCommandWithRS(param => MoveItemDown(), param => CanMoveItemDown());
                }

                return _moveItemDownCommand;
            }
        }

        private bool CanRemoveItem()
        {
            return IsAnyItemSelected() && Items.Count > 0;
        }

        private bool CanMoveItemUp()
        {
            // No separate selection test is needed: an unselected list gives -1, which fails the >
            // 0 check, and the first item cannot move up.
            return GetSelectedItemIndex() > 0;
        }

        private bool CanMoveItemDown()
        {
            // The last item cannot move down; with three items, only indexes 0 and 1 pass.
            return IsAnyItemSelected() && GetSelectedItemIndex() < Items.Count - 1;
        }

        
        private void AddNewItem()
        {
            var newItem = new ColumnStirrupItemInConfig();

            if (Items.Count > 0)
            {
                // The template is the selected item, or the last one when nothing is selected.
                // With no items at all, the new item keeps its constructor defaults.
                int currentSelectedItemIndex = GetSelectedItemIndex();

                ColumnStirrupItemInConfigVM lastItem = currentSelectedItemIndex != -1 
                    ? Items[currentSelectedItemIndex] 
                    : Items.Last();

                newItem.RowPos = lastItem.RowPos;
                // The bar type, start hook and end hook are copied into new PersistModel instances
                // holding the template's Id and Name, so the new item does not share those objects
                // with the template.
                newItem.RebarBarType =
                    new PersistModel {Id = lastItem.RebarBarType.Id, Name = lastItem.RebarBarType.Name};
                newItem.BarShape = lastItem.BarShape;
                newItem.StartHookType =
                    new PersistModel {Id = lastItem.StartHookType.Id, Name = lastItem.StartHookType.Name};
                newItem.EndHookType = new PersistModel {Id = lastItem.EndHookType.Id, Name = lastItem.EndHookType.Name};
                newItem.LayoutType = lastItem.LayoutType;
                newItem.FirstBar = lastItem.FirstBar;
                newItem.SecondBar = lastItem.SecondBar;
                newItem.TopExtension = lastItem.TopExtension;
                newItem.Offset = lastItem.Offset;
                newItem.L1 = lastItem.L1;
                newItem.L2 = lastItem.L2;
                newItem.L3 = lastItem.L3;
                newItem.StepL1 = lastItem.StepL1;
                newItem.StepL2 = lastItem.StepL2;
                newItem.StepL3 = lastItem.StepL3;
                newItem.StartOffset = lastItem.StartOffset;
                newItem.EndOffset = lastItem.EndOffset;
                newItem.HookPosition = lastItem.HookPosition;
                newItem.HookSide = lastItem.HookSide;
                newItem.WeldOffset = lastItem.WeldOffset;
                newItem.LeftOffset = lastItem.LeftOffset;
                newItem.RightOffset = lastItem.RightOffset;
                newItem.BottomOffset = lastItem.BottomOffset;
                newItem.TopOffset = lastItem.TopOffset;
            }

            // Only the model list grows here; the next Items read after this notification sees the
            // count mismatch and rebuilds the view models.
            Model.Items.Add(newItem);
            OnPropertyChanged(nameof(Items));
        }

        private void RemoveItem()
        {
            int index = GetSelectedItemIndex();

            if (index != -1)
            {
                // Removing the same index from both lists keeps them aligned, so the Items getter
                // does not rebuild.
                Items.RemoveAt(index);
                Model.Items.RemoveAt(index);
            }
        }

        private void MoveItemUp()
        {
            if (CanMoveItemUp())
            {
                int index = GetSelectedItemIndex();
                // The view model is moved in place, and the model list is reordered by removing
                // and reinserting. With the selection at index 2, both lists end with that item at
                // index 1.
                Items.Move(index, index - 1);

                var selectedItem = Model.Items[index];
                Model.Items.RemoveAt(index);
                Model.Items.Insert(index - 1, selectedItem);
            }

            OnPropertyChanged(nameof(Items));
        }

        private void MoveItemDown()
        {
            if (CanMoveItemDown())
            {
                int index = GetSelectedItemIndex();

                // Mirror of MoveItemUp: with four items, the one at index 1 ends at index 2 in
                // both lists.
                Items.Move(index, index + 1);

                var selectedItem = Model.Items[index];
                Model.Items.RemoveAt(index);
                Model.Items.Insert(index + 1, selectedItem);
            }

            OnPropertyChanged(nameof(Items));
        }

        private bool IsAnyItemSelected()
        {
            return GetSelectedItemIndex() != -1;
        }

        private int GetSelectedItemIndex()
        {
            // Linear scan that returns the first selected index, so when several items are
            // flagged, only the topmost is removed or moved; -1 means none is selected.
            for (int i = 0; i < Items.Count; i++)
            {
                if (Items[i].IsSelectedInUi)
                {
                    return i;
                }
            }

            return -1;
        }

        private void payloadChanged(UpdateSettingsPayload payload)
        {
            // Reading Items first makes sure _items has been built from the model before the loop
            // walks the field directly.
            if (payload.MainBarCountChanged && Items.Count != 0)
            {
                foreach (var item in _items)
                {
                    // Items with RowPosition.None are skipped and keep their old MainBarCount.
                    if (item.RowPos != RowPosition.None)
                    {
                        item.MainBarCount = item.GetMainBarCountByRowPos();
                        // Assigning FirstBar and SecondBar to themselves runs their setters again
                        // after MainBarCount has changed.
                        item.FirstBar = item.FirstBar;
                        item.SecondBar = item.SecondBar;
                    }
                }
            }
        }
    }
}
