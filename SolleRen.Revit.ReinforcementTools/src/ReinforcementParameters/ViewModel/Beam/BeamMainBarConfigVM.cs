using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Revit.ReinforcementTools.Events;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Beam;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Common;
using SolleRen.Wpf.Extensions.Base;
using SolleRen.Wpf.Extensions.ObservableCollections;
using System.Windows;
using System.Windows.Input;
using SolleRen.CollectionExtensions;
using SolleRen.Revit.ReinforcementTools.Forms.UI.Base;
using SolleRen.Revit.ReinforcementTools.Services;
using SolleRen.Revit.ReinforcementTools.ConfigUtilities;
using System.Linq;
using System.Collections.Generic;
using Ac.Mui;
using Localization = Ac.Mui.Localization;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Beam
{
    /// <summary>
    /// Represents the view model for the main bar configuration of a beam in the reinforcement parameters.
    /// </summary>
    public class BeamMainBarConfigVM : ModelWrapperSimple<BeamMainBarConfig>
    {
        public string LabelL { get; } = Localization.GetString("labelL1", "L1");
        public string LabelL2 { get; } = Localization.GetString("labelL2", "L2");

        public CommonSettingsVM CommonSettings { get; set; }
        private string _image;
        private Visibility _copyFromVisibility = Visibility.Collapsed;
        private BeamReinforcementConfigVM _config;

        private ObservableCollectionEx<MainItemInConfigVM> _items = new ObservableCollectionEx<MainItemInConfigVM>();
        private ICommand _newItemCommand;
        private ICommand _removeItemCommand;
        private ICommand _moveItemUpCommand;
        private ICommand _moveItemDownCommand;

        /// <summary>
        /// Initializes a new instance of the <see cref="BeamMainBarConfigVM"/> class.
        /// </summary>
        /// <param name="model">The main bar configuration model.</param>
        /// <param name="_config">The owning beam reinforcement configuration.</param>
        public BeamMainBarConfigVM(BeamMainBarConfig model, BeamReinforcementConfigVM _config) : base(model)
        {
            CommonSettings = new CommonSettingsVM(model.CommonSettings, OwnerProperty.BeamMainBar);
            this._config = _config;

            // Subscribing to the shared aggregator ties this instance to the event for as long as
            // the subscription holds it.
            RebarEventAggregator.EventAggregator.GetEvent<UpdateSettingsEvent>().Subscribe(payloadChanged);
        }

        /// <summary>
        /// Gets the visibility of the end column of the beam main bar configuration.
        /// </summary>
        public Visibility EndColumnVisibility =>
            GlobalToolHelper.ToolType == ToolType.BeamReinforcement ? Visibility.Visible : Visibility.Hidden;

        /// <summary>
        /// Gets the visibility of the main column for the beam main bar configuration.
        /// </summary>
        /// <remarks>
        /// The visibility is determined based on the shape of the beam.
        /// If the beam shape is round, the main column is hidden in the UI.
        /// </remarks>
        public Visibility MainColumnVisibility
        {
            get
            {

                // Every shape other than Round shows the main column.
                if (_config.BType != SectionShape.Round)
                {
                    return Visibility.Visible;
                }
                else
                    return Visibility.Hidden;
            }
        }

        /// <summary>
        /// Gets a property for [IsRotateCornerBars45Enabled] controls enabled or not
        /// </summary>
        public bool IsRotateCornerBars45Enabled => _config.BType != SectionShape.Round;


        /// <summary>
        /// Gets the image path of the main bar based on the beam shape.
        /// </summary>
        public string Image
        {
            get
            {
               if (_config.BType == SectionShape.Rect)
                    _image = LocalizedResourcePathProvider.GetImagePathBase() + 
                        LocalizedResourcePathProvider.GetLocalizedFileName("BR_Rect main bar settings_970x320.png");
                else if(_config.BType == SectionShape.LRight)
                    _image = LocalizedResourcePathProvider.GetImagePathBase() +
                        LocalizedResourcePathProvider.GetLocalizedFileName("BR_L main bar expl_970x320.png");
                else if(_config.BType == SectionShape.TInvertSym)
                    _image = LocalizedResourcePathProvider.GetImagePathBase() + 
                        LocalizedResourcePathProvider.GetLocalizedFileName("BR_IT_main bar expl_970x320.png");
                else
                    _image = "-1";
                return _image;
            }
        }

        public string Image2
        {
            get
            {
                return LocalizedResourcePathProvider.GetImagePathBase() +
                        LocalizedResourcePathProvider.GetLocalizedFileName("MainEnds.png");
            }
        }

        public Visibility CopyFromVisibility => _copyFromVisibility;

        /// <summary>
        /// Gets or sets the collection of items in the main bar configuration.
        /// </summary>

        public ObservableCollectionEx<MainItemInConfigVM> Items
        {
            get
            {
                // Items are rebuilt from Model.Items whenever the counts differ, so the view-model
                // list stays index-aligned with the model list; every index-based edit below
                // relies on that alignment.
                if (_items.Count == 0 || _items.Count != Model.Items.Count)
                {
                    // Clearing discards the existing item view models, so selection and any state
                    // held only in them are lost on rebuild.
                    _items.Clear();
                    foreach (var item in Model.Items)
                    {
                        _items.Add(new MainItemInConfigVM(item, OwnerProperty.BeamMainBar, this._config));
                    }
                    // After a rebuild, the row rules are reapplied so that rows sharing a position
                    // get the same vertical spacing again.
                    CheckRowPosAllItems();
                }
                return _items;
            }
            set { SetProperty(ref _items, value); }
        }

        /// <summary>
        /// Gets the command for adding a new item to the collection.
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
        /// Gets the command to remove an item from the collection.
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
        /// Gets the command to move the selected item up in the collection.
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
        /// Gets the command to move the selected item down in the collection.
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
        /// Determines whether an item can be removed from the collection.
        /// </summary>
        /// <returns><c>true</c> if an item can be removed; otherwise, <c>false</c>.</returns>
        private bool CanRemoveItem()
        {
            return IsAnyItemSelected() && Items.Count > 0;
        }

        /// <summary>
        /// Determines whether an item can be moved up in the collection.
        /// </summary>
        /// <returns><c>true</c> if an item can be moved up; otherwise, <c>false</c>.</returns>
        private bool CanMoveItemUp()
        {
            // A result of -1 means no selection, so this also disables moving when nothing is
            // selected.
            return GetSelectedItemIndex() > 0;
        }

        /// <summary>
        /// Determines whether an item can be moved down in the collection.
        /// </summary>
        /// <returns><c>true</c> if an item can be moved down; otherwise, <c>false</c>.</returns>
        private bool CanMoveItemDown()
        {
            return IsAnyItemSelected() && GetSelectedItemIndex() < Items.Count - 1;
        }

        /// <summary>
        /// Adds a new item to the collection.
        /// </summary>
        private void AddNewItem()
        {
            var item = new MainItemInConfig();
            if (Items.Count > 0)
            {
                var index = GetSelectedItemIndex();
                // Get the selected item, or last item if no item is selected
                var selectedOrLast = index != -1 ? Items[index] : Items.Last();

                // Copy property values to new item (except ModelId due to 1:1 mapping)
                item.RowPos = selectedOrLast.RowPos;
                // New PersistModel instances are created so that the copy does not share reference
                // objects with its source row.
                item.RebarBarType = new PersistModel() { Id = selectedOrLast.RebarBarType.Id, Name = selectedOrLast.RebarBarType.Name };
                item.Count = selectedOrLast.Count;
                item.StartCoupler = new PersistModel() { Id = selectedOrLast.StartCoupler.Id, Name = selectedOrLast.StartCoupler.Name };
                item.EndCoupler = new PersistModel() { Id = selectedOrLast.EndCoupler.Id, Name = selectedOrLast.EndCoupler.Name };
                item.StartHookType = new PersistModel() { Id = selectedOrLast.StartHookType.Id, Name = selectedOrLast.StartHookType.Name };
                item.EndHookType = new PersistModel() { Id = selectedOrLast.EndHookType.Id, Name = selectedOrLast.EndHookType.Name };
                item.HorPos = selectedOrLast.HorPos;
                item.VerPos = selectedOrLast.VerPos;
                item.HorLayoutRule = selectedOrLast.HorLayoutRule;
                item.HorDist = selectedOrLast.HorDist;
                item.VerDist = selectedOrLast.VerDist;
                item.StartOffset = selectedOrLast.StartOffset;
                item.EndOffset = selectedOrLast.EndOffset;
                item.BarShape = selectedOrLast.BarShape;
                item.L1 = selectedOrLast.L1;
                item.C1 = selectedOrLast.C1;
            }

            // The item is added to both lists directly so that they stay the same length;
            // otherwise the Items getter would rebuild the view models.
            Model.Items.Add(item);
            _items.Add(new MainItemInConfigVM(item, OwnerProperty.BeamMainBar, this._config));
            // Only the new item's row is re-checked. A copied item joins the same row as its
            // source and, being last, becomes a follower unless it is alone.
            CheckRowPos(item.RowPos);
        }

        /// <summary>
        /// Removes the selected item from the collection.
        /// </summary>
        private void RemoveItem()
        {
            var selectedIndex = GetSelectedItemIndex();
            if (selectedIndex != -1)
            {
                // The model and view-model entries are removed at the same index; this relies on
                // both lists having the same order.
                Model.Items.RemoveAt(selectedIndex);
                _items.RemoveAt(selectedIndex);
                // All rows are re-checked because removing a leader promotes the next item in that
                // row, which may then need spacing editing turned back on.
                CheckRowPosAllItems();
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
                // The view-model list and the model list are reordered with the same indices,
                // which keeps them aligned. The selected index is read once before either list
                // changes.
                Items.Move(selectedIndex, selectedIndex - 1);
                var itemToMove = Model.Items[selectedIndex];
                Model.Items.RemoveAt(selectedIndex);
                Model.Items.Insert(selectedIndex - 1, itemToMove);
                // After a move the order within the row can change, so the row is re-checked and
                // the new first item becomes the leader. For example, moving item 2 above item 1
                // in the same row makes item 2's spacing the shared one.
                CheckRowPos(Model.Items[selectedIndex - 1].RowPos);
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
                // The view-model list is moved first and the model list second, both with the
                // index captured before the move.
                Items.Move(selectedIndex, selectedIndex + 1);
                var itemToMove = Model.Items[selectedIndex];
                Model.Items.RemoveAt(selectedIndex);
                Model.Items.Insert(selectedIndex + 1, itemToMove);
                CheckRowPos(Model.Items[selectedIndex + 1].RowPos);
            }
        }

        /// <summary>
        /// Determines whether any item is selected in the collection.
        /// </summary>
        /// <returns><c>true</c> if any item is selected; otherwise, <c>false</c>.</returns>
        private bool IsAnyItemSelected()
        {
            return GetSelectedItemIndex() != -1;
        }

        /// <summary>
        /// Gets the index of the selected item in the collection.
        /// </summary>
        /// <returns>The index of the selected item, or -1 if no item is selected.</returns>
        private int GetSelectedItemIndex()
        {
            for (int i = 0; i < Items.Count; i++)
            {
                // Only the first selected item counts; any later selected items are ignored by
                // every command.
                if (Items[i].IsSelectedInUi)
                {
                    return i;
                }
            }
            return -1;
        }


        private void payloadChanged(UpdateSettingsPayload payload)
        {
            // Row checks run only for payloads flagged RowPosUpdate. Reading Items here may first
            // rebuild the list from the model.
            if (payload.RowPosUpdate && Items.Count != 0)
            {
                CheckRowPosAllItems();
            }
        }

        private void CheckRowPosAllItems()
        {
            foreach(var item in _items)
            {
                CheckRowPos(item.Model.RowPos);
            }
        }

        private void CheckRowPos(RowPosition rowPos)
        {
            // A row is a group of items with equal RowPos. The first of them in list order is the
            // leader; the others take its VerDist and VerPos and have vertical spacing editing
            // turned off.
            var toEdit = _items.FindAllExt(x => x.Model.RowPos == rowPos).ToList();
            List<int> indices = new List<int>();

            foreach (var item in toEdit)
            {
                int index = _items.IndexOf(item);
                indices.Add(index);
            }
            if (toEdit.Count > 0)
            {
                if (toEdit.Count == 1)
                {
                    // A lone item in its row can edit vertical spacing unless it is in the Bottom
                    // row, where editing is always off.
                    _items[indices[0]].IsVerDistEnabled = (_items[indices[0]].Model.RowPos == RowPosition.Bottom) ? false : true;
                    _items[indices[0]].ChangeProperty(nameof(MainItemInConfigVM.IsVerDistEnabled));
                }
                else
                {
                    for (int i = 0; i < indices.Count; i++)
                    {
                        int index = indices[i];
                        // Followers copy the leader's values straight into the model, so their own
                        // earlier VerDist and VerPos are overwritten without a prompt.
                        if (index != indices[0] && _items[index].Model.RowPos == rowPos)
                        {
                            (_items[index].Model as MainItemInConfig).VerDist = (toEdit[0].Model as MainItemInConfig).VerDist;
                            (_items[index].Model as MainItemInConfig).VerPos = (toEdit[0].Model as MainItemInConfig).VerPos;
                            _items[index].IsVerDistEnabled = false;
                            _items[index].ChangeProperty(nameof(MainItemInConfigVM.VerDist));
                            _items[index].ChangeProperty(nameof(MainItemInConfigVM.VerPos));
                            _items[index].ChangeProperty(nameof(MainItemInConfigVM.IsVerDistEnabled));
                        }
                        else if (index == indices[0] && _items[index].Model.RowPos == rowPos && _items[index].Model.RowPos != RowPosition.Bottom)
                        {
                            _items[index].IsVerDistEnabled = true;
                            _items[index].ChangeProperty(nameof(MainItemInConfigVM.IsVerDistEnabled));
                        }
                    }
                }
            }
        }
    }
}
