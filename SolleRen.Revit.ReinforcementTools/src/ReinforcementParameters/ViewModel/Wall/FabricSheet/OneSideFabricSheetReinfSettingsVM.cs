using System;
using System.Linq;
using System.Windows.Input;
using System.Windows;
using SolleRen.Revit.ReinforcementTools.ConfigUtilities;
using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Common;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.FabricSheet;
using SolleRen.Wpf.Extensions.Base;
using SolleRen.Wpf.Extensions.ObservableCollections;
using SolleRen.Revit.ReinforcementTools.Forms.UI.Base;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall.FabricSheet;

/// <summary>
/// The view model for the fabric sheet items of one wall face
/// </summary>
public class OneSideFabricSheetReinfSettingsVM : ModelWrapperSimple<SideSettings<FabricSheetItemInConfig>>
{
    #region Private Fields

    private readonly OwnerProperty _owner;
    private ObservableCollectionEx<FabricSheetItemInConfigVM>? _items;

    private ICommand? _newItemCommand;
    private ICommand? _removeItemCommand;
    private ICommand? _moveItemUpCommand;
    private ICommand? _moveItemDownCommand;

    #endregion

    #region Public Properties
    
    /// <summary>
    /// Gets or sets path to image which shows cover side of reinforcement
    /// </summary>
    public string Image { get; } = LocalizedResourcePathProvider.GetImagePathBase() +
                                                              LocalizedResourcePathProvider
                                                                  .GetLocalizedFileName("FabricArea.png");
    
    /// <summary>
    /// Gets or sets visibility of copy from config ui element
    /// </summary>
    public Visibility CopyFromVisibility { get; } = Visibility.Collapsed;

    #endregion

    #region Constructor
    
    public OneSideFabricSheetReinfSettingsVM(SideSettings<FabricSheetItemInConfig> model, OwnerProperty owner) : base(model)
    {
        _owner = owner;
    }
    
    #endregion

    #region Commands

    /// <summary>
    /// Gets or sets the items displayed in the datagrid. Added for the purpose of sustaining consistency 
    /// with the rebar schedule components.
    /// </summary>
    public ObservableCollectionEx<FabricSheetItemInConfigVM> Items
    {
        get
        {
            // The wrapper list is rebuilt whenever its count differs from the model list, which
            // also drops every item's UI selection. Add and remove must therefore change both
            // lists together so the counts stay equal.
            if (_items is null || _items.Count != Model.Items.Count)
            {
                _items = new ObservableCollectionEx<FabricSheetItemInConfigVM>();
                foreach (var item in Model.Items)
                {
                    _items.Add(new FabricSheetItemInConfigVM(item, _owner));
                }
            }

            return _items;
        }
        set => SetProperty(ref _items, value);
    }

    /// <summary>
    /// Gets or sets a command that sets the new rebar schedule element 
    /// </summary>
    public ICommand? NewItemCommand
    {
        get
        {
            if (_newItemCommand is null)
            {
                _newItemCommand = new RelayCommandWithRS(param => AddNewItem());
            }

            return _newItemCommand;
        }
    }

    /// <summary>
    /// Gets or sets a command that removes the selected item from the schedule
    /// </summary>
    public ICommand? RemoveItemCommand
    {
        get
        {
            if (_removeItemCommand is null)
            {
                _removeItemCommand = new RelayCommandWithRS(param => RemoveItem(), param => CanRemoveItem());
            }

            return _removeItemCommand;
        }
    }

    /// <summary>
    /// Gets or sets a command that moves the selected item up in the schedule collection
    /// </summary>
    public ICommand? MoveItemUpCommand
    {
        get
        {
            if (_moveItemUpCommand is null)
            {
                _moveItemUpCommand = new RelayCommandWithRS(param => MoveItemUp(), param => CanMoveItemUp());
            }

            return _moveItemUpCommand;
        }
    }

    /// <summary>
    /// Gets or sets a command that moves the selected item down in the schedule collection
    /// </summary>
    public ICommand? MoveItemDownCommand
    {
        get
        {
            if (_moveItemDownCommand is null)
            {
                _moveItemDownCommand = new RelayCommandWithRS(param => MoveItemDown(), param => CanMoveItemDown());
            }

            return _moveItemDownCommand;
        }
    }

    /// <summary>
    /// Gets a value indicating whether the selected element can be removed
    /// </summary>
    /// <returns>Whether the selected element can be removed</returns>
    private bool CanRemoveItem()
    {
        // The count check is implied by a selection existing, since a selected index can only come
        // from a non-empty list.
        return IsAnyItemSelected() && Items.Count > 0;
    }

    /// <summary>
    /// Gets a value indicating whether the selected item can be moved up (is not the first element)
    /// </summary>
    /// <returns>Whether the selected item can be moved up</returns>
    private bool CanMoveItemUp()
    {
        // -1 (nothing selected) and 0 both fail, so no separate selection check is needed here.
        return GetSelectedItemIndex() > 0;
    }

    /// <summary>
    /// Gets a value indicating whether the selected item can be moved down (is not the last element)
    /// </summary>
    /// <returns>Whether the selected item can be moved down</returns>
    private bool CanMoveItemDown()
    {
        // The selection check is needed because -1 would otherwise pass the upper bound test.
        return IsAnyItemSelected() && GetSelectedItemIndex() < Items.Count - 1;
    }

    #endregion

    #region Methods

    /// <summary>
    /// Add a new item to the collection with properties of the selected one
    /// </summary>
    private void AddNewItem()
    {
        var item = new FabricSheetItemInConfig();

        // Relies on Items having been read before, since _items is only created in the Items
        // getter.
        if (_items!.Count > 0)
        {
            var selectedIndex = GetSelectedItemIndex();
            // A new item copies the selected item, or the last one when nothing is selected; with
            // an empty list it keeps the model defaults.
            var selectedItem = selectedIndex != -1 ? _items[selectedIndex] : _items.Last();
            
            // A fresh persisted type object is created so the new item does not share the source's
            // instance.
            item.RebarBarType =new PersistModel{Id = selectedItem.RebarBarType.Id, Name = selectedItem.RebarBarType.Name};
            item.MajorBar = selectedItem.MajorBar;
            item.LapSplicePosition = selectedItem.LapSplicePosition;
            item.ExteriorCover = selectedItem.ExteriorCover;
            item.InteriorCover = selectedItem.InteriorCover;
            item.MajorLapSpliceLength = selectedItem.MajorLapSpliceLength;
            item.MinorLapSpliceLength = selectedItem.MinorLapSpliceLength;
            item.HorLayoutRule = selectedItem.HorLayoutRule;
            item.VerLayoutRule = selectedItem.VerLayoutRule;
            item.CoverSide = selectedItem.CoverSide;
        }

        // Model and wrapper lists are appended together so their counts stay equal and the
        // wrappers are not rebuilt.
        Model.Items.Add(item);
        _items.Add(new FabricSheetItemInConfigVM(item, _owner));
    }
    
    /// <summary>
    /// Remove the selected item from the collection
    /// </summary>
    private void RemoveItem()
    {
        var selectedIndex = GetSelectedItemIndex();

        if (selectedIndex != -1)
        {
            // Both lists are removed at the same index, which holds because they are kept in the
            // same order.
            Model.Items.RemoveAt(selectedIndex);
            _items!.RemoveAt(selectedIndex);
        }
    }
    
    /// <summary>
    /// Move the selected item up in the collection
    /// </summary>
    private void MoveItemUp()
    {
        if (CanMoveItemUp())
        {
            var selectedIndex = GetSelectedItemIndex();
            // The wrapper list is moved first, then the model list is reordered the same way, so
            // both keep the same order.
            Items.Move(selectedIndex, selectedIndex - 1);
            
            // Extra operations to sync the object indices.
            var item = Model.Items[selectedIndex];
            // For example, selected index 2 moves to 1 in both lists.
            Model.Items.RemoveAt(selectedIndex);
            Model.Items.Insert(selectedIndex - 1, item);
        }
    }
    
    /// <summary>
    /// Move the selected item down in the collection
    /// </summary>
    private void MoveItemDown()
    {
        if (CanMoveItemDown())
        {
            var selectedIndex = GetSelectedItemIndex();
            // The wrapper list is moved first, then the model list is reordered the same way, so
            // both keep the same order.
            Items.Move(selectedIndex, selectedIndex + 1);
            
            // Extra operations to sync the object indices.
            var item = Model.Items[selectedIndex];
            // For example, selected index 1 moves to 2 in both lists.
            Model.Items.RemoveAt(selectedIndex);
            Model.Items.Insert(selectedIndex + 1, item);
        }
    }

    /// <summary>
    /// Check whether there is a selected item in the datagrid
    /// </summary>
    /// <returns>Selected elements</returns>
    private bool IsAnyItemSelected()
    {
        return GetSelectedItemIndex() != -1;
    }

    /// <summary>
    /// Get the index of the selected element
    /// </summary>
    /// <returns>The index of the selected element</returns>
    private int GetSelectedItemIndex()
    {
        // Returns the first flagged item, so if several are flagged only the topmost is acted on.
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
