/*
 * A WPF view model that lets the user edit the list of support bar items in a beam support bar
 * configuration while keeping that list in step with the model's Items. The Items getter rebuilds
 * wrapper view models from Model.Items when they are out of step, and the add, remove and move
 * commands change the wrappers and the model items together so both stay in the same order. The
 * selection is read from each wrapper's IsSelectedInUi flag, and the first flagged wrapper is the
 * one acted on. A new item copies its settings from the selected item, or from the last item when
 * nothing is selected.
 */
using SolleRen.Revit.ReinforcementTools.ConfigUtilities;
using SolleRen.Revit.ReinforcementTools.Enums;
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
    public class BeamSupportBarConfigVM : ModelWrapperSimple<BeamSupportBarConfig>
    {
        #region Fields
        private ICommand _newItemCommand;
        private ICommand _removeItemCommand;
        private ICommand _moveItemUpCommand;
        private ICommand _moveItemDownCommand;
        #endregion
        #region Props 
        /// <summary>
        /// Built once when the object is created, by joining the image base path with the localized
        /// name of the beam support picture.
        /// </summary>
        public string Image { get; } = LocalizedResourcePathProvider.GetImagePathBase() + LocalizedResourcePathProvider.GetLocalizedFileName("BeamSupport.png");
        public CommonSettingsVM CommonSettings { get; set; }
        public Visibility CopyFromVisibility { get; } = Visibility.Collapsed;

        /// <summary>
        /// Wrapper cache whose order must match Model.Items index for index, because the remove and
        /// move methods use one index on both lists.
        /// </summary>
        private ObservableCollectionEx<SupportItemInConfigVM> _items = new ObservableCollectionEx<SupportItemInConfigVM>();
        #endregion
        public BeamSupportBarConfigVM(BeamSupportBarConfig model) : base(model)
        {
            // Tagged with OwnerProperty.BeamSupport, the same tag given to each item wrapper.
            CommonSettings = new CommonSettingsVM(model.CommonSettings, OwnerProperty.BeamSupport);
        }

        #region Public Properties
        public ObservableCollectionEx<SupportItemInConfigVM> Items
        {
            get 
            {
                // Only the counts are compared: with 2 wrappers and 3 model items, the cache is
                // cleared and all 3 wrappers are created again, which also gives fresh wrappers
                // for rows that were already shown.
                if (_items.Count == 0 || _items.Count != Model.Items.Count)
                {
                    _items.Clear();
                    foreach (var item in Model.Items)
                    {
                        _items.Add(new SupportItemInConfigVM(item, OwnerProperty.BeamSupport));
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
                // The command is created on first read and the same instance is returned
                // afterwards; the other command getters follow this pattern.
                if (_newItemCommand == null)
                {
                    _newItemCommand = new RelayCommandWithRS(
                        param => AddNewItem()
                    );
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
                        param => CanRemoveItem()
                    );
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
                        param => CanMoveItemUp()
                    );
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
                        param => CanMoveItemDown()
                    );
                }
                return _moveItemDownCommand;
            }
        }
        #endregion

        #region Command Methods
        /// <summary>
        /// Enabled only while some wrapper is flagged as selected.
        /// </summary>
        private bool CanRemoveItem() => IsAnyItemSelected() && Items.Count > 0;
        /// <summary>
        /// GetSelectedItemIndex returns -1 when nothing is selected, so the test against 0 also
        /// rules out an empty selection as well as the first row.
        /// </summary>
        private bool CanMoveItemUp() => GetSelectedItemIndex() > 0;
        /// <summary>
        /// With 4 items, index 3 is rejected because the last row cannot move further down.
        /// </summary>
        private bool CanMoveItemDown() => IsAnyItemSelected() && GetSelectedItemIndex() < Items.Count - 1;

        private void AddNewItem()
        {
            var newItemInConfig = new SupportItemInConfig();
            // When the list is empty, the new item keeps the default values of
            // SupportItemInConfig.
            if (Items.Count > 0)
            {
                int selectedItemIndex = GetSelectedItemIndex();
                SupportItemInConfigVM selectedItem;
                if (selectedItemIndex != -1)
                {
                    // Якщо вибрано елемент, беремо його
                    selectedItem = Items[selectedItemIndex];
                }
                else
                {
                    // Якщо жоден елемент не вибраний, беремо останній доданий
                    selectedItem = Items.Last();
                }

                // Копіюємо властивості з вибраного елемента
                newItemInConfig.FacePosition = selectedItem.FacePosition;
                newItemInConfig.MinSearchDist = selectedItem.MinSearchDist;
                newItemInConfig.MaxSearchDist = selectedItem.MaxSearchDist;
                newItemInConfig.BarShape = selectedItem.BarShape;
                // A new PersistModel is built from Id and Name, so the new item holds its own
                // object rather than the reference from the source item.
                newItemInConfig.RebarBarType = new PersistModel()
                {
                    Id = selectedItem.RebarBarType.Id,
                    Name = selectedItem.RebarBarType.Name,
                };
                newItemInConfig.BarLength = selectedItem.BarLength;
                newItemInConfig.ExtendDist = selectedItem.ExtendDist;
                newItemInConfig.AnchorageLength = selectedItem.AnchorageLength;
                newItemInConfig.EndCover = selectedItem.EndCover;
                newItemInConfig.LayoutDirection = selectedItem.LayoutDirection;
                newItemInConfig.Count = selectedItem.Count;
                newItemInConfig.Spacing = selectedItem.Spacing;
                newItemInConfig.TopCover = selectedItem.TopCover;
                newItemInConfig.BottomCover = selectedItem.BottomCover;
                newItemInConfig.LeftCover = selectedItem.LeftCover;
                newItemInConfig.RightCover = selectedItem.RightCover;

            }
            // The wrapper is added to _items directly. Reading Items at this point would see the
            // model one item ahead and rebuild the cache, and this Add would then leave the cache
            // one longer than the model.
            Model.Items.Add(newItemInConfig);
            _items.Add(new SupportItemInConfigVM(newItemInConfig, OwnerProperty.BeamSupport));
        }
        private void RemoveItem()
        {
            // When nothing is selected, neither list is changed.
            int selectedItemIndex = GetSelectedItemIndex();
            if (selectedItemIndex != -1)
            {
                Model.Items.RemoveAt(selectedItemIndex);
                _items.RemoveAt(selectedItemIndex);
            }

        }
        private void MoveItemUp()
        {
            // The guard repeats the command's CanExecute test before anything is moved.
            if (CanMoveItemUp())
            {
                int selectedItemIndex = GetSelectedItemIndex();
                // The wrapper is moved first, then the model item is taken out and put back one
                // place earlier, so a selection at index 2 ends at index 1 in both lists.
                Items.Move(selectedItemIndex, selectedItemIndex - 1);
                var selectedItem = Model.Items[selectedItemIndex];
                Model.Items.RemoveAt(selectedItemIndex);
                Model.Items.Insert(selectedItemIndex - 1, selectedItem);
            }
        }
        private void MoveItemDown()
        {
            if (CanMoveItemDown())
            {
                int selectedItemIndex = GetSelectedItemIndex();
                // This mirrors MoveItemUp: with 4 items, a selection at index 1 ends at index 2 in
                // both the wrappers and Model.Items.
                Items.Move(selectedItemIndex, selectedItemIndex + 1);
                var selectedItem = Model.Items[selectedItemIndex];
                Model.Items.RemoveAt(selectedItemIndex);
                Model.Items.Insert(selectedItemIndex + 1, selectedItem);
            }
        }
        private bool IsAnyItemSelected()
        {
            return GetSelectedItemIndex() != -1;
        }

        /// <summary>
        /// Scans in order and returns the index of the first wrapper flagged as selected, or -1
        /// when none is. Reading Items here can rebuild the cache first.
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

        #endregion
    }
}
