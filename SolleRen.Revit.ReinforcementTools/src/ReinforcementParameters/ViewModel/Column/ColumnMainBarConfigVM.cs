/*
 * Edits the main-bar configuration of a column: shape-dependent images and visibilities, crank and
 * rotation options, and an ordered list of main bar items. As in the corbel editor, item wrappers
 * and model items are kept at matching indexes through add, remove and move. This editor also
 * enforces a row-position rule: among items that share a RowPosition, the first match sets VerDist
 * and VerPos and the others copy them with their VerDist input disabled. The rule is rechecked
 * after each list change and whenever an UpdateSettingsEvent arrives with RowPosUpdate set.
 */
using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Revit.ReinforcementTools.Events;
using SolleRen.Revit.ReinforcementTools.Forms.UI.Base;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Beam;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Column;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Common;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Common;
using SolleRen.Revit.ReinforcementTools.Services;
using SolleRen.Wpf.Extensions.Base;
using SolleRen.Wpf.Extensions.ObservableCollections;
using Ac.Mui;
using Localization = Ac.Mui.Localization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using Autodesk.Revit.UI.Events;
using SolleRen.Revit.ReinforcementTools.ConfigUtilities;
using SolleRen.CollectionExtensions;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Column
{
    public class ColumnMainBarConfigVM : ModelWrapperSimple<ColumnMainBarConfig>
    {
        private string _image;
        private ColumnReinforcementConfigVM _config;
        private ICommand _newItemCommand;
        private ICommand _removeItemCommand;
        private ICommand _moveItemUpCommand;
        private ICommand _moveItemDownCommand;
        /// <summary>
        /// Built in the constructor from the model's CommonSettings and tagged with the
        /// ColumnMainBar owner.
        /// </summary>
        public CommonSettingsVM CommonSettings { get; set; }

        /// <summary>
        /// Path to the localized crank explanation image. It is computed once, when the instance is
        /// created.
        /// </summary>
        public string ImageCrank { get; } = LocalizedResourcePathProvider.GetImagePathBase()
                        + LocalizedResourcePathProvider.GetLocalizedFileName("Cranked_rebar_270x260.jpg");
        public string LabelL { get; } = Localization.GetString("labelBL", "B_L");
        public string LabelL2 { get; } = Localization.GetString("labelTL", "T_L");
        private ObservableCollectionEx<ColumnMainItemInConfigVM> _items = new ObservableCollectionEx<ColumnMainItemInConfigVM>();
        public Visibility CopyFromVisibility { get; } = Visibility.Collapsed;

        public ColumnMainBarConfigVM(ColumnMainBarConfig model, ColumnReinforcementConfigVM config) : base(model)
        {
            CommonSettings = new CommonSettingsVM(model.CommonSettings, Enums.OwnerProperty.ColumnMainBar);
            _config = config;            
            // Subscribes to the shared event aggregator, so any publisher of UpdateSettingsEvent
            // can trigger a recheck of row positions here.
            RebarEventAggregator.EventAggregator.GetEvent<UpdateSettingsEvent>()
                .Subscribe(payloadChanged);
        }

        public Visibility EndColumnVisibility
        {
            get
            {
                // Visible only when the active tool is beam reinforcement, and hidden for every
                // other tool.
                if (GlobalToolHelper.ToolType != ToolType.BeamReinforcement)
                {
                    return Visibility.Hidden;
                }
                else
                {
                    return Visibility.Visible;
                }
            }
        }
        public Visibility MainColumnVisibility
        {
            get
            {
                // MainColumnVisibility and RotateVisibility are opposites: a Round section hides
                // the main column and shows the rotate control.
                if (_config.BType != SectionShape.Round)
                {
                    return Visibility.Visible;
                }
                else
                {
                    return Visibility.Hidden;
                }
            }
        }
        public Visibility RotateVisibility
        {
            get
            {
                if (_config.BType != SectionShape.Round)
                {
                    return Visibility.Hidden;
                }
                else
                {
                    return Visibility.Visible;
                }
            }
        }
        public bool IsRotateCornerBars45Enabled
        {
            get
            {
                // The 45-degree corner rotation option is enabled for every shape except Round.
                return !(_config.BType == SectionShape.Round);
            }
        }

        public string Image
        {
            get
            {
                // Round has its own main-bar image here, unlike the cover editor. Any shape not
                // listed returns "-1".
                if (_config.BType == SectionShape.Rect)
                {
                    _image = LocalizedResourcePathProvider.GetImagePathBase()
                        + LocalizedResourcePathProvider.GetLocalizedFileName("CR_rect_main_bar_settings.png");
                }
                else if (_config.BType == SectionShape.LRight)
                {
                    _image = LocalizedResourcePathProvider.GetImagePathBase()
                        + LocalizedResourcePathProvider.GetLocalizedFileName("BR_L main bar expl_970x320.png");
                }
                else if (_config.BType == SectionShape.TInvertSym)
                {
                    _image = LocalizedResourcePathProvider.GetImagePathBase()
                        + LocalizedResourcePathProvider.GetLocalizedFileName("BR_IT_main bar expl_970x320.png");
                }
                else if (_config.BType == SectionShape.Round)
                {
                    _image = LocalizedResourcePathProvider.GetImagePathBase()
                        + LocalizedResourcePathProvider.GetLocalizedFileName("Round_main_rebar_270x260.png");
                }
                else
                {
                    _image = "-1";
                }
                return _image;
            }
        }

        public string Image2
        {
            get
            {
                return LocalizedResourcePathProvider.GetImagePathBase()
                        + LocalizedResourcePathProvider.GetLocalizedFileName("ColumnEnd.png");

            }
        }
        public ObservableCollectionEx<ColumnMainItemInConfigVM> Items
        {
            get
            {
                // Rebuilds all wrappers when the cache is empty or its count differs from
                // Model.Items, then applies the row-position rule to the fresh wrappers.
                if (_items.Count == 0 || _items.Count != Model.Items.Count)
                {
                    _items.Clear();
                    foreach (var settings in Model.Items)
                    {
                        // Each wrapper gets the parent config, which the cover and main-bar
                        // getters here also read for the section shape.
                        _items.Add(new ColumnMainItemInConfigVM(settings, Enums.OwnerProperty.ColumnMainBar, _config));
                    }
                    CheckRowPosAllItems();
                }
                return _items;
            }
            set => SetProperty(ref _items, value);
        }
        public bool UseRatioForCrank
        {
            get => Model.UseRatioForCrank;
            // Writes directly into the model's field through ref, as the other flag properties
            // below do.
            set { SetProperty(ref Model.UseRatioForCrank, value); }
        }
        public bool RotateCornerBars45
        {
            get => Model.RotateCornerBars45;
            set { SetProperty(ref Model.RotateCornerBars45, value); }
        }
        public bool MeasureFromBarEnd
        {
            get => Model.MeasureFromBarEnd;
            set { SetProperty(ref Model.MeasureFromBarEnd, value); }
        }
        //RelayCommand
        public RelayCommandWithRS InteractiveHelpCommand
        {
            // Creates a new command object on every read, unlike the cached item commands below.
            get => new RelayCommandWithRS(InteractiveHelpExecute);
        }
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
            return IsAnyItemSelected() && Items.Count > 0;
        }
        private bool CanMoveItemUp()
        {
            return GetSelectedItemIndex() > 0;
        }
        private bool CanMoveItemDown()
        {
            return IsAnyItemSelected() && GetSelectedItemIndex() < Items.Count - 1;
        }

        /// <summary>
        /// Copies the selected item, or the last item if none is selected, into a new model item.
        /// It then adds the item to both lists at the end and applies the rule for its row only.
        /// </summary>
        private void AddNewItem()
        {
            var newSettings = new ColumnMainItemInConfig();
            // Reading Items here first syncs the cache with the model, so the index used below
            // refers to up-to-date wrappers.
            if (Items.Count > 0)
            {
                var index = GetSelectedItemIndex();
                var item = index != -1 ? Items[index] : Items.Last();
                newSettings.RowPos = item.RowPos;
                newSettings.RebarBarType = new PersistModel()
                {
                    Id = item.RebarBarType.Id,
                    Name = item.RebarBarType.Name
                };
                newSettings.Count = item.Count;
                newSettings.Rotate = item.Rotate;
                // Coupler and bar type values are copied into new PersistModel objects, so the new
                // item does not share them with its source.
                newSettings.StartCoupler = new PersistModel()
                {
                    Id = item.StartCoupler.Id,
                    Name = item.StartCoupler.Name
                };
                newSettings.EndCoupler = new PersistModel()
                {
                    Id = item.EndCoupler.Id,
                    Name = item.EndCoupler.Name
                };
                newSettings.HorPos = item.HorPos;
                newSettings.VerPos = item.VerPos;
                newSettings.HorLayoutRule = item.HorLayoutRule;
                newSettings.HorDist = item.HorDist;
                newSettings.VerDist = item.VerDist;
                newSettings.StartOffset = item.StartOffset;
                newSettings.EndOffset = item.EndOffset;
                newSettings.DistFromTop = item.DistFromTop;
                newSettings.CrankTopHorDist = item.CrankTopHorDist;
                newSettings.CrankTopVerDist = item.CrankTopVerDist;
                newSettings.DistFromBot = item.DistFromBot;
                newSettings.CrankBotHorDist = item.CrankBotHorDist;
                newSettings.CrankBotVerDist = item.CrankBotVerDist;
                newSettings.LayoutDirection = item.LayoutDirection;
                newSettings.L1 = item.L1;
            }
            Model.Items.Add(newSettings);
            _items.Add(new ColumnMainItemInConfigVM(newSettings, Enums.OwnerProperty.ColumnMainBar, _config));
            // Because the new item is last, an existing item with the same row stays first. The
            // new item then takes VerDist and VerPos from that item and is disabled.
            CheckRowPos(newSettings.RowPos);            
        }
        private void RemoveItem()
        {
            var index = GetSelectedItemIndex();
            if (index != -1)
            {
                // The item is removed from both lists at the same index. Every row is then
                // rechecked, because removing the first item of a row makes the next match with
                // that row the source.
                Model.Items.RemoveAt(index);                
                _items.RemoveAt(index);
                CheckRowPosAllItems();
            }

        }
        private void InteractiveHelpExecute(object param)
        {
        }
        private void MoveItemUp()
        {
            if (CanMoveItemUp())
            {
                var index = GetSelectedItemIndex();
                // Both lists move by the same step. Order matters for the row-position rule, so
                // every position is rechecked after the move.
                Items.Move(index, index - 1);
                var tmpItem = Model.Items[index];
                Model.Items.RemoveAt(index);
                Model.Items.Insert(index - 1, tmpItem);
                CheckRowPosAllItems();
            }
            OnPropertyChanged(nameof(Items));
        }
        /// <summary>
        /// Mirrors MoveItemUp one step down. Moving a row's source item below another item with the
        /// same row changes which item the others copy from.
        /// </summary>
        private void MoveItemDown()
        {
            if (CanMoveItemDown())
            {
                var index = GetSelectedItemIndex();
                Items.Move(index, index + 1);
                var tmpItem = Model.Items[index];
                Model.Items.RemoveAt(index);
                Model.Items.Insert(index + 1, tmpItem);
                CheckRowPosAllItems();
            }
            OnPropertyChanged(nameof(Items));
        }
        private bool IsAnyItemSelected()
        {
            return GetSelectedItemIndex() != -1;
        }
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
            // Skips the recheck for payloads without RowPosUpdate. Reading Items here may also
            // rebuild the cache first.
            if (payload.RowPosUpdate && Items.Count != 0)
            {
                CheckRowPosAllItems();
            }
        }
        /// <summary>
        /// Runs the rule once per wrapper, so a row shared by n items is processed n times. Each
        /// pass gives the same result, because the copied values come from that row's first match.
        /// </summary>
        private void CheckRowPosAllItems()
        {
            foreach (var item in _items)
            {
                CheckRowPos(item.Model.RowPos);
            }
        }
        private void CheckRowPos(RowPosition rowPos)
        {
            // Collects the wrappers with this row and their indexes in _items. The first entry in
            // list becomes the row's source of VerDist and VerPos.
            List<ColumnMainItemInConfigVM> list = _items.FindAllExt(x => x.Model.RowPos == rowPos).ToList();
            List<int> indexes = new List<int>();
            foreach (var item in list)
            {
                var index = _items.IndexOf(item);
                indexes.Add(index);
            }
            if (list.Count > 0)
            {
                if (list.Count == 1)
                {
                    // An item that is alone in its row has VerDist enabled unless its row is
                    // Middle.
                    _items[indexes[0]].IsVerDistEnabled = _items[indexes[0]].Model.RowPos != RowPosition.Middle ? true : false;
                    _items[indexes[0]].ChangeProperty(nameof(ColumnMainItemInConfigVM.IsVerDistEnabled));
                }
                else
                {
                    for (int i = 0; i < indexes.Count; i++)
                    {
                        var index = indexes[i];
                        // With rows [Top, Middle, Top] and rowPos Top, indexes are [0, 2]. Item 2
                        // takes VerDist and VerPos from item 0 and is disabled.
                        if (index != indexes[0] && _items[index].Model.RowPos == rowPos)
                        {
                            (_items[index].Model as ColumnMainItemInConfig).VerDist = (list[0].Model as ColumnMainItemInConfig).VerDist;
                            (_items[index].Model as ColumnMainItemInConfig).VerPos = (list[0].Model as ColumnMainItemInConfig).VerPos;
                            _items[index].IsVerDistEnabled = false;
                            _items[index].ChangeProperty(nameof(ColumnMainItemInConfig.VerDist));
                            _items[index].ChangeProperty(nameof(ColumnMainItemInConfig.VerPos));
                            _items[index].ChangeProperty(nameof(ColumnMainItemInConfigVM.IsVerDistEnabled));
                        }
                        else if (index == indexes[0] && _items[index].Model.RowPos == rowPos && _items[index].Model.RowPos != RowPosition.Middle)
                        {
                            _items[index].IsVerDistEnabled = true;
                            _items[index].ChangeProperty(nameof(ColumnMainItemInConfigVM.IsVerDistEnabled));
                        }
                    }
                }
            }
        }
    }
}
