using SolleRen.CollectionExtensions;
using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Revit.ReinforcementTools.Events;
using SolleRen.Revit.ReinforcementTools.Forms.UI.Base;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Beam;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Common;
using SolleRen.Wpf.Extensions.Base;
using SolleRen.Wpf.Extensions.ObservableCollections;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Beam
{
    /// <summary>
    /// Represents the view model for the stirrup bar configuration of a beam.
    /// </summary>
    public class BeamStirrupBarConfigVM : ModelWrapperSimple<BeamStirrupBarConfig>
    {
        /// <summary>
        /// Gets or sets the common settings view model.
        /// </summary>
        public CommonSettingsVM CommonSettings { get; set; }

        private Visibility _copyFromVisibility = Visibility.Collapsed;
        private ObservableCollectionEx<StirrupItemInConfigVM> _items = new ObservableCollectionEx<StirrupItemInConfigVM>();
        private ICommand _newItemCommand;
        private ICommand _removeItemCommand;
        private ICommand _moveItemUpCommand;
        private ICommand _moveItemDownCommand;
        private BeamMainBarConfigVM _mainBarConfig;

        /// <summary>
        /// Initializes a new instance of the <see cref="BeamStirrupBarConfigVM"/> class.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="mainBarConfig">The main bar configuration of the same beam.</param>
        public BeamStirrupBarConfigVM(BeamStirrupBarConfig model, BeamMainBarConfigVM mainBarConfig) : base(model)
        {
            CommonSettings = new CommonSettingsVM(model.CommonSettings, OwnerProperty.BeamStirrup);
            _mainBarConfig = mainBarConfig;

            RebarEventAggregator.EventAggregator.GetEvent<UpdateSettingsEvent>().Subscribe(payloadChanged);
           
        }

        /// <summary>
        /// Gets the copy from visibility.
        /// </summary>
        public Visibility CopyFromVisibility => _copyFromVisibility;

        /// <summary>
        /// Gets or sets the collection of stirrup items.
        /// </summary>
        public ObservableCollectionEx<StirrupItemInConfigVM> Items
        {
            get
            {
                // Stirrup view models are rebuilt when the counts differ, which keeps them
                // index-aligned with Model.Items. Unlike main bars, no row rule is reapplied.
                if (_items.Count == 0 || _items.Count != Model.Items.Count)
                {
                    _items.Clear();
                    foreach (var item in Model.Items)
                    {
                        // Each stirrup gets the main bar view model so that it can look up the bar
                        // count for its row.
                        _items.Add(new StirrupItemInConfigVM(item, OwnerProperty.BeamStirrup, _mainBarConfig));
                    }
                }
                return _items;
            }
            set { SetProperty(ref _items, value); }
        }

        /// <summary>
        /// Gets the new item command.
        /// </summary>
        public ICommand NewItemCommand
        {
            get
            {
                if (_newItemCommand == null)
                {
                    _newItemCommand = new RelayCommandWithRS(param => AddNewItem());
                }
                return _newItemCommand;
            }
        }

        /// <summary>
        /// Gets the remove item command.
        /// </summary>
        public ICommand RemoveItemCommand
        {
            get
            {
                if (_removeItemCommand == null)
                {
                    _removeItemCommand = new RelayCommandWithRS(param => RemoveItem(), param => CanRemoveItem());
                }
                return _removeItemCommand;
            }
        }

        /// <summary>
        /// Gets the move item up command.
        /// </summary>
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

        /// <summary>
        /// Gets the move item down command.
        /// </summary>
        public ICommand MoveItemDownCommand
        {
            get
            {
                if (_moveItemDownCommand == null)
                {
                    _moveItemDownCommand = new RelayCommandWithRS(param => MoveItemDown(), param => CanMoveItemDown());
                }
                return _moveItemDownCommand;
            }
        }

        /// <summary>
        /// Determines whether an item can be removed.
        /// </summary>
        /// <returns><c>true</c> if an item can be removed; otherwise, <c>false</c>.</returns>
        private bool CanRemoveItem()
        {
            return IsAnyItemSelected() && Items.Count > 0;
        }

        /// <summary>
        /// Determines whether the selected item can be moved up.
        /// </summary>
        /// <returns><c>true</c> if the selected item can be moved up; otherwise, <c>false</c>.</returns>
        private bool CanMoveItemUp()
        {
            return GetSelectedItemIndex() > 0;
        }

        /// <summary>
        /// Determines whether the selected item can be moved down.
        /// </summary>
        /// <returns><c>true</c> if the selected item can be moved down; otherwise, <c>false</c>.</returns>
        private bool CanMoveItemDown()
        {
            return IsAnyItemSelected() && GetSelectedItemIndex() < Items.Count - 1;
        }

        /// <summary>
        /// Adds a new item to the collection.
        /// </summary>
        private void AddNewItem()
        {
            var item = new StirrupItemInConfig();
            if (Items.Count > 0)
            {
                var index = GetSelectedItemIndex();
                // Get the selected item, or last item if no item is selected
                var selectedItem = index != -1 ? Items[index] : Items.Last();

                // Copy property values to new item (except ModelId due to 1:1 mapping)
                item.RowPos = selectedItem.RowPos;
                // Reference settings are copied into new PersistModel objects so that the new
                // stirrup does not share them with its source.
                item.RebarBarType = new PersistModel() { Id = selectedItem.RebarBarType.Id, Name = selectedItem.RebarBarType.Name };
                item.BarShape = selectedItem.BarShape;
                item.StartHookType = new PersistModel() { Id = selectedItem.StartHookType.Id, Name = selectedItem.StartHookType.Name };
                item.EndHookType = new PersistModel() { Id = selectedItem.EndHookType.Id, Name = selectedItem.EndHookType.Name };
                item.LayoutType = selectedItem.LayoutType;
                item.FirstBar = selectedItem.FirstBar;
                item.SecondBar = selectedItem.SecondBar;
                item.TopExtension = selectedItem.TopExtension;
                item.L1 = selectedItem.L1;
                item.L2 = selectedItem.L2;
                item.L3 = selectedItem.L3;
                item.StepL1 = selectedItem.StepL1;
                item.StepL2 = selectedItem.StepL2;
                item.StepL3 = selectedItem.StepL3;
                item.StartOffset = selectedItem.StartOffset;
                item.EndOffset = selectedItem.EndOffset;
                item.HookSide = selectedItem.HookSide;
                item.WeldOffset = selectedItem.WeldOffset;
            }

            // The stirrup is added to both lists so that their counts stay equal and the Items
            // getter does not rebuild.
            Model.Items.Add(item);
            _items.Add(new StirrupItemInConfigVM(item, OwnerProperty.BeamStirrup, _mainBarConfig));
        }

        /// <summary>
        /// Removes the selected item from the collection.
        /// </summary>
        private void RemoveItem()
        {
            var selectedIndex = GetSelectedItemIndex();
            if (selectedIndex != -1)
            {
                // The entry is removed at the same index in both lists to keep them aligned.
                Model.Items.RemoveAt(selectedIndex);
                _items.RemoveAt(selectedIndex);
            }
        }

        /// <summary>
        /// Moves the selected item up in the collection.
        /// </summary>
        private void MoveItemUp()
        {
            if (CanMoveItemUp())
            {
                var selectedIndex = GetSelectedItemIndex();
                // The view-model list and the model list are reordered with the same index,
                // captured once before either moves.
                Items.Move(selectedIndex, selectedIndex - 1);
                var itemToMove = Model.Items[selectedIndex];
                Model.Items.RemoveAt(selectedIndex);
                Model.Items.Insert(selectedIndex - 1, itemToMove);
            }
        }

        /// <summary>
        /// Moves the selected item down in the collection.
        /// </summary>
        private void MoveItemDown()
        {
            if (CanMoveItemDown())
            {
                var selectedIndex = GetSelectedItemIndex();
                Items.Move(selectedIndex, selectedIndex + 1);
                var itemToMove = Model.Items[selectedIndex];
                Model.Items.RemoveAt(selectedIndex);
                Model.Items.Insert(selectedIndex + 1, itemToMove);
            }
        }

        /// <summary>
        /// Determines whether any item is currently selected.
        /// </summary>
        /// <returns><c>true</c> if any item is selected; otherwise, <c>false</c>.</returns>
        private bool IsAnyItemSelected()
        {
            return GetSelectedItemIndex() != -1;
        }

        /// <summary>
        /// Gets the index of the currently selected item.
        /// </summary>
        /// <returns>The index of the selected item, or -1 if no item is selected.</returns>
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

        private void payloadChanged(UpdateSettingsPayload payload)
        {
            // Stirrups react only when the payload reports a main bar count change.
            if (payload.MainBarCountChanged && Items.Count != 0)
            {
                foreach (StirrupItemInConfigVM item in _items)
                {
                    // Stirrups with RowPos None are not tied to a main bar row and keep their
                    // current count.
                    if (item.RowPos != RowPosition.None)
                    {
                        item.MainBarCount = item.GetMainBarCountByRowPos();
                        // Reassigning FirstBar and SecondBar to themselves pushes them through
                        // their setters again after MainBarCount has changed.
                        item.FirstBar = item.FirstBar;
                        item.SecondBar = item.SecondBar;
                    }
                }
            }
        }
    }
}
