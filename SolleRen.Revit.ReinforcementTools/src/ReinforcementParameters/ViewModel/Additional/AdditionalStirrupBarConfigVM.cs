/*
 * Edits the ordered list of additional stirrup items in an AdditionalStirrupBarConfig and keeps a
 * list of item view models in step with Model.Items. Items rebuilds its wrappers from the model
 * whenever the two lists differ in count. The add, remove and move actions change both lists at
 * the same index, so the lists stay parallel. Selection comes from each wrapper's IsSelectedInUi
 * flag, and the CanX checks decide when each command is enabled. Shared settings and four
 * localized image paths are exposed alongside the list.
 */
using System.Linq;
using System.Windows.Input;
using SolleRen.Revit.ReinforcementTools.ConfigUtilities;
using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Revit.ReinforcementTools.Forms.UI.Base;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Additional;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Common;
using SolleRen.Wpf.Extensions.Base;
using SolleRen.Wpf.Extensions.ObservableCollections;
using Visibility = System.Windows.Visibility;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Additional;
public class AdditionalStirrupBarConfigVM : ModelWrapperSimple<AdditionalStirrupBarConfig>
{
    /// <summary>
    /// This list holds the view models shown in the UI. Entry i wraps Model.Items[i], and every
    /// index-based operation below relies on that.
    /// </summary>
    private ObservableCollectionEx<AdditionalStirrupItemInConfigVM> _items = [];
    private ICommand _newItemCommand;
    private ICommand _removeItemCommand;
    private ICommand _moveItemUpCommand;
    private ICommand _moveItemDownCommand;

    public AdditionalStirrupBarConfigVM(AdditionalStirrupBarConfig model) : base(model)
    {
        CommonSettings = new CommonSettingsBaseVM(model.CommonSettings, OwnerProperty.AdditionalBar);
    }

    public CommonSettingsBaseVM CommonSettings { get; set; }

    public ObservableCollectionEx<AdditionalStirrupItemInConfigVM> Items
    {
        get
        {
            // A rebuild creates new wrappers, so any IsSelectedInUi flags on the old wrappers are
            // lost. When Model.Items is empty, this branch runs on every read and leaves the list
            // empty.
            if (_items.Count == 0 || _items.Count != Model.Items.Count)
            {
                _items.Clear();
                foreach (var model in Model.Items)
                {
                    _items.Add(new AdditionalStirrupItemInConfigVM(model, OwnerProperty.AdditionalStirrup));
                }
            }
            return _items;
        }
        // Assigning a collection does not touch Model.Items. If the counts then differ, the next
        // read replaces the assigned contents with a rebuild.
        set => SetProperty(ref _items, value);
    }

    /// <summary>
    /// Each path is the shared image base followed by the localized variant of the file name.
    /// </summary>
    public string ImageTopLeft { get; } = $"{LocalizedResourcePathProvider.GetImagePathBase()}{LocalizedResourcePathProvider.GetLocalizedFileName("BR_layout_OneStepFrame.png")}";
    public string ImageTopRight { get; } = $"{LocalizedResourcePathProvider.GetImagePathBase()}{LocalizedResourcePathProvider.GetLocalizedFileName("BR_layout_3StepsFrame.png")}";
    public string ImageBotLeft { get; } =  $"{LocalizedResourcePathProvider.GetImagePathBase()}{LocalizedResourcePathProvider.GetLocalizedFileName("BR_layout_OneBarFrame.png")}";
    public string ImageBotRight { get; } = $"{LocalizedResourcePathProvider.GetImagePathBase()}{LocalizedResourcePathProvider.GetLocalizedFileName("BR_stirrup_shapesFrame.png")}";

    /// <summary>
    /// The value is fixed at Collapsed, so this view never shows the copy-from control.
    /// </summary>
    public Visibility CopyFromVisibility { get; } = Visibility.Collapsed;

    public ICommand NewItemCommand
    {
        get
        {
            // The command is created on first access and the same instance is returned from then
            // on. The three commands below work the same way.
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
                _moveItemDownCommand = new RelayCommandWithRS(param => MoveItemDown(), param => CanMoveItemDown());
            }
            return _moveItemDownCommand;
        }
    }

    private bool CanRemoveItem()
    {
        // IsAnyItemSelected can only be true when at least one item exists, so the count test adds
        // nothing beyond it.
        return IsAnyItemSelected() && Items.Count > 0;
    }

    private bool CanMoveItemUp()
    {
        // No selection gives -1, and the first row gives 0, so both cases disable moving up.
        return GetSelectedItemIndex() > 0;
    }

    private bool CanMoveItemDown()
    {
        // With 3 items and the last one selected (index 2), 2 < 2 is false, so the command is
        // disabled.
        return IsAnyItemSelected() && GetSelectedItemIndex() < Items.Count - 1;
    }
    private void AddNewItem()
    {
        var newItem = new AdditionalStirrupItemInConfig();

        if (Items.Count > 0)
        {
            // The template is the selected row if there is one, otherwise the last row. The new
            // item is still appended at the end, not after the selection.
            var index = GetSelectedItemIndex();

            var lastModel = index != -1
                ? Items[index]
                : Items.Last();

            var lastItem = lastModel;


            newItem.BarShape = lastItem.BarShape;
            // New PersistModel instances are built from the template's Id and Name, so the new
            // item is not handed the template's objects.
            newItem.RebarBarType = new PersistModel { Id = lastItem.RebarBarType.Id, Name = lastItem.RebarBarType.Name };
            newItem.StartHookType = new PersistModel { Id = lastItem.StartHookType.Id, Name = lastItem.StartHookType.Name };
            newItem.EndHookType = new PersistModel { Id = lastItem.EndHookType.Id, Name = lastItem.EndHookType.Name };
            newItem.Length = lastItem.Length;
            newItem.Cover = lastItem.Cover;
            newItem.LayoutType = lastItem.LayoutType;
            newItem.L1 = lastItem.L1;
            newItem.L2 = lastItem.L2;
            newItem.L3 = lastItem.L3;
            newItem.StepL1 = lastItem.StepL1;
            newItem.StepL2 = lastItem.StepL2;
            newItem.StepL3 = lastItem.StepL3;
            newItem.StartOffset = lastItem.StartOffset;
            newItem.EndOffset = lastItem.EndOffset;
            newItem.Centered = lastItem.Centered;
        }

        // The item is added to the model first and then wrapped directly into _items. Going
        // through the field instead of the Items getter avoids the count check and a rebuild in
        // between.
        Model.Items.Add(newItem);
        _items.Add(new AdditionalStirrupItemInConfigVM(newItem, OwnerProperty.AdditionalStirrup));
    }

    private void RemoveItem()
    {
        var index = GetSelectedItemIndex();
        if (index != -1)
        {
            // The same index is removed from both lists, which is only correct while they are
            // parallel.
            Model.Items.RemoveAt(index);
            _items.RemoveAt(index);
        }
    }

    private void MoveItemUp()
    {
        if(CanMoveItemUp())
        {
            var index = GetSelectedItemIndex();

            // With the selection at index 2, the wrapper moves to 1 and the model item is taken
            // out of 2 and reinserted at 1. Both lists end in the same order.
            Items.Move(index, index - 1);

            AdditionalStirrupItemInConfig itemToMove = Model.Items[index];
            Model.Items.RemoveAt(index);
            Model.Items.Insert(index - 1, itemToMove);
        }
    }

    private void MoveItemDown()
    {
        if(CanMoveItemDown())
        {
            var index = GetSelectedItemIndex();

            // This mirrors MoveItemUp: index 0 becomes 1 in both the view-model list and
            // Model.Items.
            Items.Move(index, index + 1);

            AdditionalStirrupItemInConfig itemToMove = Model.Items[index];
            Model.Items.RemoveAt(index);
            Model.Items.Insert(index + 1, itemToMove);
        }
    }

    private bool IsAnyItemSelected()
    {
        var result = GetSelectedItemIndex();

        return result != -1;
    }

    private int GetSelectedItemIndex()
    {
        // The scan returns the first selected row, so if several are flagged, the earliest one is
        // used. It returns -1 when none is selected.
        for (int i = 0; i < Items.Count; i++)
        {
            if (Items[i].IsSelectedInUi)
                return i;
        }
        return -1;
    }
}
