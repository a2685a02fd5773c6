/*
 * Presents one side's list of diagonal reinforcement items for an opening, door, window or
 * perimeter setting, and keeps a list of item wrappers in step with the model's item list.
 * DiagonalSettingsVM only builds the OneSideDiagSettingsVM for its model's side settings. That
 * class exposes the items and commands to add, remove, reorder and copy them, plus labels, an
 * image and visibility values chosen by the owner kind. Each edit changes the model list and the
 * wrapper list at the same index, because the Items getter rebuilds every wrapper whenever the two
 * counts differ. The copy commands reach sibling settings through the shared configuration view
 * model, clear the target lists and refill them with fresh copies of the source items.
 */
using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Revit.ReinforcementTools.Forms.UI.Base;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Common;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Diagonal;
using SolleRen.Wpf.Extensions.Base;
using SolleRen.Wpf.Extensions.ObservableCollections;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall.Diagonal;
/// <summary>
/// Creates the side wrapper once, at construction, from model.SideSettings, passing on the same
/// owner and configuration.
/// </summary>
public class DiagonalSettingsVM(SingleSideSettings<DiagItemInConfig> model, OwnerProperty owner, WallDiagReinforcementConfigurationVM config) : ModelWrapperSimple<SingleSideSettings<DiagItemInConfig>>(model)
{
    /// <summary>
    /// Gets or sets the one side diagonal settings view model.
    /// </summary>
    public OneSideDiagSettingsVM SideSettings { get; set; } = new OneSideDiagSettingsVM(model.SideSettings, owner, config);
}

/// <summary>
/// Owner decides the labels, the image, the visibilities and which sibling lists the copy commands
/// use; config gives access to those sibling settings.
/// </summary>
public class OneSideDiagSettingsVM(SideSettings<DiagItemInConfig> model, OwnerProperty owner, WallDiagReinforcementConfigurationVM config) : ModelWrapperSimple<SideSettings<DiagItemInConfig>>(model)
{
    /// <summary>
    /// Gets the owner.
    /// </summary>
    public OwnerProperty Owner { get; } = owner;

    /// <summary>
    /// Gets the visibility of bar shape.
    /// </summary>
    public Visibility BarShapeVisibility { get; } = Visibility.Collapsed;

    /// <summary>
    /// Gets the visibility of extension.
    /// </summary>
    public Visibility ExtensionVisibility { get; } = Visibility.Collapsed;

    /// <summary>
    /// Gets the visibility of anchorage.
    /// </summary>
    public Visibility AnchorageVisibility { get; } = Visibility.Collapsed;

    /// <summary>
    /// Gets the visibility of LShape leg.
    /// </summary>
    public Visibility LShapeLegVisibility { get; } = Visibility.Collapsed;

    /// <summary>
    /// Gets the visibility of start cover.
    /// </summary>
    public Visibility StartCoverVisibility { get; } = Visibility.Collapsed;

    /// <summary>
    /// Gets or sets the items.
    /// </summary>
    public ObservableCollectionEx<DiagItemInConfigVM> Items
    {
        get
        {
            // Example: 3 model items and 2 wrappers gives 3 new wrappers. The new wrappers replace
            // the old ones, so any state held only on the old wrappers, such as the selection
            // flag, is not carried over.
            if (_items == null || _items.Count != Model.Items.Count)
            {
                _items = [];
                foreach (DiagItemInConfig item in Model.Items)
                {
                    _items.Add(new DiagItemInConfigVM(item, Owner));
                }
            }
            return _items;
        }
        set
        {
            // A collection set here is still replaced on the next get if its count differs from
            // Model.Items.Count.
            SetProperty(ref _items, value);
        }
    }

    /// <summary>
    /// Gets the new item command.
    /// </summary>
    public ICommand NewItemCommand => _newItemCommand ?? (_newItemCommand = new RelayCommandWithRS(
                                                                            param => AddNewItem()));

    /// <summary>
    /// Gets the remove item command.
    /// </summary>
    public ICommand RemoveItemCommand => _removeItemCommand ?? (_removeItemCommand = new RelayCommandWithRS
                                                                            (param => RemoveItem(),
                                                                            param => CanRemoveItem()));

    /// <summary>
    /// Gets the move item up command.
    /// </summary>
    public ICommand MoveItemUpCommand => _moveItemUpCommand ?? (_moveItemUpCommand = new RelayCommandWithRS
                                                                            (param => MoveItemUp(),
                                                                            param => CanMoveItemUp()));

    /// <summary>
    /// Gets the move item down command.
    /// </summary>
    public ICommand MoveItemDownCommand => _moveItemDownCommand ?? (_moveItemDownCommand = new RelayCommandWithRS
                                                                            (param => MoveItemDown(),
                                                                            param => CanMoveItemDown()));

    /// <summary>
    /// Gets the copy from Open or Door command.
    /// </summary>
    public ICommand CopyFromOpenOrDoorCommand => _copyFromOpenOrDoorCommand ?? (_copyFromOpenOrDoorCommand = new RelayCommandWithRS
                                                                            (param => CopyOpenOrDoorItems()));

    /// <summary>
    /// Gets the copy from Door or Window command.
    /// </summary>
    public ICommand CopyFromDoorOrWindowCommand => _copyFromDoorOrWindowCommand ?? (_copyFromDoorOrWindowCommand = new RelayCommandWithRS
                                                                            (param => CopyDoorOrWindowItems()));

    /// <summary>
    /// Gets the image.
    /// </summary>
    public string Image
    {
        get
        {
            // Door, window and opening owners share one door front-view image; other owners, such
            // as perimeter, get null.
            if (Owner == OwnerProperty.DoorDiagonal || Owner == OwnerProperty.WindowDiagonal || Owner == OwnerProperty.OpeningDiagonal)
                return ConfigUtilities.LocalizedResourcePathProvider.GetImagePathBase()
                                    + ConfigUtilities.LocalizedResourcePathProvider.GetLocalizedFileName("door_diagonal_front_view.png");
            return null;
        }
    }

    /// <summary>
    /// Gets the name of the min search.
    /// </summary>
    public string MinSearchName
    {
        get
        {
            if (Owner == OwnerProperty.DoorDiagonal)
                return ConfigUtilities.LocalizedResourcePathProvider.GetLocalizedString("labelMinDoorWidth", "Min door width");
            if (Owner == OwnerProperty.WindowDiagonal)
                return ConfigUtilities.LocalizedResourcePathProvider.GetLocalizedString("labelMinWindowWidth", "Min window width");
            // Any owner other than door or window, perimeter included, gets the opening label; for
            // perimeter SearchDistVisibility hides these fields.
            return ConfigUtilities.LocalizedResourcePathProvider.GetLocalizedString("labelMinOpeningWidth", "Min opening width");
        }
    }

    /// <summary>
    /// Gets the name of the max search.
    /// </summary>
    public string MaxSearchName
    {
        get
        {
            if (Owner == OwnerProperty.DoorDiagonal)
                return ConfigUtilities.LocalizedResourcePathProvider.GetLocalizedString("labelMaxDoorWidth", "Max door width");
            if (Owner == OwnerProperty.WindowDiagonal)
                return ConfigUtilities.LocalizedResourcePathProvider.GetLocalizedString("labelMaxWindowWidth", "Max window width");
            // Falls back to the opening label in the same way as MinSearchName.
            return ConfigUtilities.LocalizedResourcePathProvider.GetLocalizedString("labelMaxOpeningWidth", "Max opening width");
        }
    }

    /// <summary>
    /// Gets name of the copy Open Or Door name.
    /// </summary>
    public string CopyOpenOrDoorName
    {
        get
        {
            // The label names the source that CopyOpenOrDoorItems uses: an opening owner copies
            // from door, while door and window owners copy from opening.
            if (Owner == OwnerProperty.OpeningDiagonal)
                return ConfigUtilities.LocalizedResourcePathProvider.GetLocalizedString("labelCopyFromDoor", "Copy from Door");
            return ConfigUtilities.LocalizedResourcePathProvider.GetLocalizedString("labelCopyFromOpening", "Copy from Opening");
        }
    }

    /// <summary>
    /// Gets name of the copy Door Or Window name.
    /// </summary>
    public string CopyDoorOrWindowName
    {
        get
        {
            // Matches CopyDoorOrWindowItems: a window owner copies from door, while door and
            // opening owners copy from window.
            if (Owner == OwnerProperty.WindowDiagonal)
                return ConfigUtilities.LocalizedResourcePathProvider.GetLocalizedString("labelCopyFromDoor", "Copy from Door");
            return ConfigUtilities.LocalizedResourcePathProvider.GetLocalizedString("labelCopyFromWindow", "Copy from Window");
        }
    }

    /// <summary>
    /// Gets the visibility of wall edge.
    /// </summary>
    public Visibility WallEdgeVisibility
    {
        get
        {
            // The wall edge choice is shown for the same three owners that get an image and copy
            // buttons.
            if (Owner == OwnerProperty.DoorDiagonal || Owner == OwnerProperty.WindowDiagonal || Owner == OwnerProperty.OpeningDiagonal)
                return Visibility.Visible;
            return Visibility.Collapsed;
        }
    }

    /// <summary>
    /// Gets the visibility of search info.
    /// </summary>
    public Visibility SearchDistVisibility
    {
        get
        {
            // Perimeter items use no search range, so only that owner hides the min and max
            // fields.
            if (Owner == OwnerProperty.PerimeterDiagonal)
                return Visibility.Collapsed;
            return Visibility.Visible;
        }
    }

    /// <summary>
    /// Gets the visibility of bar length.
    /// </summary>
    public Visibility BarLengthVisibility { get; } = Visibility.Visible;

    /// <summary>
    /// Gets the visibility of bend bars.
    /// </summary>
    public Visibility BendBarsVisibility { get; } = Visibility.Visible;

    /// <summary>
    /// Gets the visibility of preview.
    /// </summary>
    public Visibility PreviewVisibility
    {
        get
        {
            // The preview shows only for owners without the front-view image, such as perimeter.
            if (Owner == OwnerProperty.DoorDiagonal || Owner == OwnerProperty.WindowDiagonal || Owner == OwnerProperty.OpeningDiagonal)
                return Visibility.Collapsed;
            return Visibility.Visible;
        }
    }

    /// <summary>
    /// Gets the visibility of copy buttons.
    /// </summary>
    public Visibility CopyFromVisibility
    {
        get
        {
            if (Owner == OwnerProperty.DoorDiagonal || Owner == OwnerProperty.WindowDiagonal || Owner == OwnerProperty.OpeningDiagonal)
                return Visibility.Visible;
            // Hidden, not Collapsed, so for other owners such as perimeter the buttons still take
            // up their layout space.
            return Visibility.Hidden;
        }
    }

    /// <summary>
    /// Removal needs a selected item; with none selected the command stays disabled.
    /// </summary>
    private bool CanRemoveItem() => IsAnyItemSelected() && Items.Count > 0;

    /// <summary>
    /// Both -1 (no selection) and 0 (first item) fail, so only a selected item below the first can
    /// move up.
    /// </summary>
    private bool CanMoveItemUp() => GetSelectedItemIndex() > 0;

    /// <summary>
    /// Example: with 4 items and index 3 selected, 3 &lt; 3 is false, so the last item cannot move
    /// down; no selection fails the first check.
    /// </summary>
    private bool CanMoveItemDown() => IsAnyItemSelected() && GetSelectedItemIndex() < Items.Count - 1;

    /// <summary>
    /// Appends one model item and its wrapper at the end of both lists. Example: with 3 items and
    /// index 1 selected, the new item copies index 1's values and lands at index 3.
    /// </summary>
    private void AddNewItem()
    {
        DiagItemInConfig DiagItem = new DiagItemInConfig();
        // With an empty list the new item keeps the defaults of DiagItemInConfig.
        if (_items.Count > 0)
        {
            int selectedItemIndex = GetSelectedItemIndex();
            // With no selection the last item serves as the template.
            DiagItemInConfigVM selectedItem = selectedItemIndex == -1 ? _items.Last() : _items[selectedItemIndex];

            DiagItem.MinSearchDist = selectedItem.MinSearchDist;
            DiagItem.MaxSearchDist = selectedItem.MaxSearchDist;
            DiagItem.Count = selectedItem.Count;
            DiagItem.WallEdge = selectedItem.WallEdge;
            // A new PersistModel, so the new item does not share its bar type object with the
            // template; a later change to one does not reach the other.
            DiagItem.RebarBarType = new PersistModel
            {
                Id = selectedItem.RebarBarType.Id,
                Name = selectedItem.RebarBarType.Name
            };
            DiagItem.BarLength = selectedItem.BarLength;
            DiagItem.LayerSide = selectedItem.LayerSide;
            DiagItem.EdgeCover = selectedItem.EdgeCover;
            DiagItem.ExteriorCover = selectedItem.ExteriorCover;
            DiagItem.InteriorCover = selectedItem.InteriorCover;
            DiagItem.EndCover = selectedItem.EndCover;
            DiagItem.BendBarsAtEdge = selectedItem.BendBarsAtEdge;
        }
        // Adding to both lists keeps their counts equal, so the Items getter keeps this collection
        // instead of rebuilding it.
        Model.Items.Add(DiagItem);
        _items.Add(new DiagItemInConfigVM(DiagItem, Owner));
    }

    private void RemoveItem()
    {
        int selectedItemIndex = GetSelectedItemIndex();
        if (selectedItemIndex != -1)
        {
            // The same index is valid in both lists only because every edit keeps them in the same
            // order.
            Model.Items.RemoveAt(selectedItemIndex);
            _items.RemoveAt(selectedItemIndex);
        }
    }

    private void MoveItemUp()
    {
        // Rechecked here, so an invalid index never reaches Move or Insert.
        if (CanMoveItemUp())
        {
            // Read before the move, while it still points at the selected item.
            int selectedItemIndex = GetSelectedItemIndex();
            Items.Move(selectedItemIndex, selectedItemIndex - 1);

            // The model repeats the wrapper move by remove and insert. Example: index 2 moves the
            // wrapper to 1, then the model item at 2 is removed and inserted at 1.
            var movedItem = Model.Items[selectedItemIndex];
            Model.Items.RemoveAt(selectedItemIndex);
            Model.Items.Insert(selectedItemIndex - 1, movedItem);
        }
    }

    private void MoveItemDown()
    {
        if (CanMoveItemDown())
        {
            int selectedItemIndex = GetSelectedItemIndex();

            Items.Move(selectedItemIndex, selectedItemIndex + 1);

            // Mirrors MoveItemUp: with index 1, the model item at 1 is removed and inserted at 2.
            var movedItem = Model.Items[selectedItemIndex];
            Model.Items.RemoveAt(selectedItemIndex);
            Model.Items.Insert(selectedItemIndex + 1, movedItem);
        }
    }

    private bool IsAnyItemSelected()
    {
        return GetSelectedItemIndex() != -1;
    }

    private int GetSelectedItemIndex()
    {
        // Reading Items may rebuild the wrappers first; the first flagged index wins, so if
        // several items are flagged only the first is used.
        for (int i = 0; i < Items.Count; i++)
        {
            if (Items[i].IsSelectedInUi)
                return i;
        }
        // -1 is the no-selection marker that the Can checks and AddNewItem test for.
        return -1;
    }

    /// <summary>
    /// Wrapper list, built lazily by the Items getter and then edited directly by the add, remove
    /// and copy methods.
    /// </summary>
    private ObservableCollectionEx<DiagItemInConfigVM> _items;
    /// <summary>
    /// Command fields are filled on first access and reused afterwards.
    /// </summary>
    private ICommand _newItemCommand;
    private ICommand _removeItemCommand;
    private ICommand _moveItemUpCommand;

    private ICommand _moveItemDownCommand;

    private ICommand _copyFromOpenOrDoorCommand;

    private ICommand _copyFromDoorOrWindowCommand;

    /// <summary>
    /// Holds the source list between a copy method and GetItems; it refers to a sibling's live
    /// Items collection, not to a snapshot.
    /// </summary>
    private ObservableCollectionEx<DiagItemInConfigVM> _copyItems;

    /// <summary>
    /// Parent configuration through which the sibling opening, door and window settings and their
    /// models are reached.
    /// </summary>
    private WallDiagReinforcementConfigurationVM _config = config;

    /// <summary>
    /// Replaces this owner's items with copies of another owner's list: opening takes door items,
    /// door and window take opening items.
    /// </summary>
    private void CopyOpenOrDoorItems()
    {
        switch (Owner)
        {
            case OwnerProperty.OpeningDiagonalEdgeBar:
            case OwnerProperty.OpeningDiagonal:
                // The source is captured before the target lists are cleared.
                _copyItems = _config.DoorSettings.SideSettings.Items;
                // Clearing both the wrapper list and the model list leaves both counts at zero, so
                // the Items getter keeps the same collection while GetItems fills it.
                _config.OpeningSettings.SideSettings.Items.Clear();
                _config.Model.OpeningSettings.SideSettings.Items.Clear();
                // GetItems adds through this instance's Model and _items, then the change notice
                // makes bindings read Items again.
                GetItems();
                OnPropertyChanged(nameof(Items));
                return;

            case OwnerProperty.DoorDiagonal:
                _copyItems = _config.OpeningSettings.SideSettings.Items;
                _config.DoorSettings.SideSettings.Items.Clear();
                _config.Model.DoorSettings.SideSettings.Items.Clear();
                GetItems();
                OnPropertyChanged(nameof(Items));
                return;

            case OwnerProperty.WindowDiagonal:
                _copyItems = _config.OpeningSettings.SideSettings.Items;
                _config.WindowSettings.SideSettings.Items.Clear();
                _config.Model.WindowSettings.SideSettings.Items.Clear();
                GetItems();
                OnPropertyChanged(nameof(Items));
                return;

            // Perimeter and any other owner leave the list unchanged.
            default:
                return;
        }
    }

    /// <summary>
    /// Same steps as CopyOpenOrDoorItems with other sources: opening and door take window items,
    /// and window takes door items.
    /// </summary>
    private void CopyDoorOrWindowItems()
    {
        switch (Owner)
        {
            case OwnerProperty.OpeningDiagonalEdgeBar:
            case OwnerProperty.OpeningDiagonal:
                _copyItems = _config.WindowSettings.SideSettings.Items;
                _config.OpeningSettings.SideSettings.Items.Clear();
                _config.Model.OpeningSettings.SideSettings.Items.Clear();
                GetItems();
                OnPropertyChanged(nameof(Items));
                return;

            case OwnerProperty.DoorDiagonal:
                // Door also copies from window, so CopyDoorOrWindowName shows the window label for
                // it.
                _copyItems = _config.WindowSettings.SideSettings.Items;
                _config.DoorSettings.SideSettings.Items.Clear();
                _config.Model.DoorSettings.SideSettings.Items.Clear();
                GetItems();
                OnPropertyChanged(nameof(Items));
                return;

            case OwnerProperty.WindowDiagonal:
                _copyItems = _config.DoorSettings.SideSettings.Items;
                _config.WindowSettings.SideSettings.Items.Clear();
                _config.Model.WindowSettings.SideSettings.Items.Clear();
                GetItems();
                OnPropertyChanged(nameof(Items));
                return;

            // Perimeter has no copy source here, matching its hidden copy buttons.
            default:
                return;
        }
    }

    /// <summary>
    /// Copies each source wrapper's values into a new model item and wraps that item; an empty
    /// source leaves the cleared list empty.
    /// </summary>
    private void GetItems()
    {
        foreach (DiagItemInConfigVM item in _copyItems)
        {
            // A fresh model item for each source, so later edits on either side do not affect the
            // other.
            DiagItemInConfig DiagItem = new DiagItemInConfig();
            DiagItem.MinSearchDist = item.MinSearchDist;
            DiagItem.MaxSearchDist = item.MaxSearchDist;
            DiagItem.Count = item.Count;
            DiagItem.WallEdge = item.WallEdge;
            // A new PersistModel, so the copied item does not share its bar type object with the
            // source item.
            DiagItem.RebarBarType = new PersistModel
            {
                Id = item.RebarBarType.Id,
                Name = item.RebarBarType.Name
            };
            DiagItem.BarLength = item.BarLength;
            DiagItem.LayerSide = item.LayerSide;
            DiagItem.EdgeCover = item.EdgeCover;
            DiagItem.ExteriorCover = item.ExteriorCover;
            DiagItem.InteriorCover = item.InteriorCover;
            DiagItem.EndCover = item.EndCover;
            DiagItem.BendBarsAtEdge = item.BendBarsAtEdge;
            // The model item first, then its wrapper, both appended, so the two lists keep
            // matching order and count.
            Model.Items.Add(DiagItem);
            _items.Add(new DiagItemInConfigVM(DiagItem, Owner));
        }
    }
}
