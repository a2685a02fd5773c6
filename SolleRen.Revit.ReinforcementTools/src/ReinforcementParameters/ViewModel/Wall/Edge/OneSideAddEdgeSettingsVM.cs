/*
 * Backs the editor for one side's list of added edge bars by keeping Model.Items and an observable
 * list of item view models parallel, index for index. Lazily created commands add, remove and
 * reorder entries, and each edit changes both lists at the same position. The selection is read
 * from each wrapper's IsSelectedInUi flag instead of a bound selected item. Fixed Visibility
 * values switch parts of the shared edge layout on or off for this variant.
 */
using System.Linq;
using System.Windows;
using System.Windows.Input;
using SolleRen.Revit.ReinforcementTools.ConfigUtilities;
using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Revit.ReinforcementTools.Forms.UI.Base;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Edge;
using SolleRen.Wpf.Extensions.Base;
using SolleRen.Wpf.Extensions.ObservableCollections;
namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall.Edge;

using Common = SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Common;

public class OneSideAddEdgeSettingsVM : ModelWrapperSimple<Common.SideSettings<AddEdgeItemInConfig>>
{
	/// <summary>
	/// Cached wrappers, one per entry in Model.Items and in the same order; the edit methods change
	/// it in place rather than rebuilding it.
	/// </summary>
	private ObservableCollectionEx<AddEdgeItemInConfigVM> _items;
	private ICommand _newItemCommand;
	private ICommand _removeItemCommand;
	private ICommand _moveItemUpCommand;
	private ICommand _moveItemDownCommand;

	public OwnerProperty Owner { get; }
	public OneSideAddEdgeSettingsVM( Common.SideSettings<AddEdgeItemInConfig> model, OwnerProperty owner ) : base( model ) 
	{
		this.Owner = owner;
	}

	/// <summary>
	/// Joins the localized image base path with the localized file name of the picture.
	/// </summary>
	public string Image { get; } = LocalizedResourcePathProvider.GetImagePathBase( ) + LocalizedResourcePathProvider.GetLocalizedFileName( "Edge_add_bars.png" );
	public string MinSearchName { get; } = Ac.Mui.Localization.GetString( "labelMinSearchDist", "Min search distance" );
	public string MaxSearchName { get; } = Ac.Mui.Localization.GetString( "labelMaxSearchDist", "Max search distance" );

	/// <summary>
	/// Hidden hides a control but keeps its layout space; Collapsed, used for copy-from, also
	/// removes the space.
	/// </summary>
	public Visibility ExtensionVisibility { get; } = Visibility.Hidden;
	public Visibility BarLengthVisibility { get; } = Visibility.Hidden;
	public Visibility BendBarsVisibility { get; } = Visibility.Hidden;
	public Visibility PreviewVisibility { get; } = Visibility.Hidden;
	public Visibility CopyFromVisibility { get; } = Visibility.Collapsed;

	
	#region Items

	public ObservableCollectionEx<AddEdgeItemInConfigVM> Items
	{
		get
		{
			// Rebuilds when there is no cache or the counts differ, for example after Model.Items
			// changed elsewhere; equal counts reuse the existing wrappers as they are.
			if( _items is null || _items.Count != Model.Items.Count )
			{
				_items = new ObservableCollectionEx<AddEdgeItemInConfigVM>( );
				foreach( AddEdgeItemInConfig item in Model.Items )
				{
					_items.Add( new AddEdgeItemInConfigVM( item, Owner ) );
				}
			}
			return _items;
		}
		set => SetProperty( ref _items, value );

	}

	#endregion

	#region Commands

	public ICommand NewItemCommand
	{
		get
		{
			if( _newItemCommand is null )
			{
				_newItemCommand = new RelayCommandWithRS( param =>
				{
					AddNewItem( );
				} );
			}

			return _newItemCommand;
		}
	}

	public ICommand RemoveItemCommand
	{
		get
		{
			if( _removeItemCommand is null )
			{
				_removeItemCommand = new RelayCommandWithRS( param =>
				{
					RemoveItem( );
				}, param => CanRemoveItem( ) );
			}

			return _removeItemCommand;
		}
	}

	public ICommand MoveItemUpCommand
	{
		get
		{
			if( _moveItemUpCommand is null )
			{
				_moveItemUpCommand = new RelayCommandWithRS( param =>
				{
					MoveItemUp( );
				}, param => CanMoveItemUp( ) );
			}

			return _moveItemUpCommand;
		}
	}

	public ICommand MoveItemDownCommand
	{
		get
		{
			if( _moveItemDownCommand is null )
			{
				_moveItemDownCommand = new RelayCommandWithRS( param =>
				{
					MoveItemDown( );
				}, param => CanMoveItemDown( ) );
			}
			return _moveItemDownCommand;
		}
	}

	private bool CanRemoveItem( ) => IsAnyItemSelected( ) && Items.Count > 0;

	/// <summary>
	/// Both -1 (nothing selected) and 0 (already first) fail, so this test also requires a
	/// selection.
	/// </summary>
	private bool CanMoveItemUp( ) => GetSelectedItemIndex( ) > 0;

	/// <summary>
	/// The selection test comes first because -1 would otherwise pass the upper bound check.
	/// </summary>
	private bool CanMoveItemDown( ) => IsAnyItemSelected( ) && GetSelectedItemIndex( ) < Items.Count - 1;

	/// <summary>
	/// Reads _items directly, so Items must have been built before this runs. A new entry copies
	/// the selected item, or the last item when none is selected; with three items and none
	/// selected, it copies index 2. An empty list gives a default item.
	/// </summary>
	private void AddNewItem( )
	{
		AddEdgeItemInConfig cfg = new AddEdgeItemInConfig( );
		if( _items.Count > 0 )
		{
			var selectedIndex = GetSelectedItemIndex( );

			var first = selectedIndex != -1 ? _items[ selectedIndex ] : _items.Last( );
			cfg.Count = first.Count;
			// A new PersistModel holding the copied Id and Name, so the new item does not share
			// the bar-type object of its source.
			cfg.RebarBarType = new PersistModel( )
			{
				Id = first.RebarBarType.Id,
				Name = first.RebarBarType.Name
			};
			cfg.BarShape = first.BarShape;

			cfg.WallEdge = first.WallEdge;
			cfg.MaxSearchDist = first.MaxSearchDist;
			cfg.MinSearchDist = first.MinSearchDist;

			cfg.AnchorageLength = first.AnchorageLength;
			cfg.LShapeLegLength = first.LShapeLegLength;
			cfg.LayerSide = first.LayerSide;

			cfg.EdgeCover = first.EdgeCover;
			cfg.ExteriorCover = first.ExteriorCover;
			cfg.InteriorCover = first.InteriorCover;
			cfg.EndCover = first.EndCover;
			cfg.CoverSide = first.CoverSide;
		}

		// Both lists are appended at the end, which keeps their indices matched.
		Model.Items.Add( cfg );
		_items.Add( new AddEdgeItemInConfigVM(  cfg, Owner) );
	}

	private void RemoveItem( )
	{
		int selectedIndex = GetSelectedItemIndex( );
		if( selectedIndex != -1 )
		{
			// The same index is removed from the model and from the wrappers, which relies on the
			// two lists being parallel.
			Model.Items.RemoveAt( selectedIndex );
			_items.RemoveAt( selectedIndex );
		}
	}

	private void MoveItemUp( )
	{
		if( CanMoveItemUp( ) )
		{
			// Read before Move, because afterwards the selected wrapper sits at its new position.
			// With index 2 selected, the wrapper moves to 1, then the model entry at 2 is taken
			// out and inserted at 1.
			var selectedIndex = GetSelectedItemIndex( );
			Items.Move(selectedIndex,selectedIndex-1);

			var toMove = Model.Items[ selectedIndex ];
			Model.Items.RemoveAt( selectedIndex);
			Model.Items.Insert(selectedIndex-1,toMove);
		}
	}

	private void MoveItemDown( )
	{
		if( CanMoveItemDown( ) )
		{
			var selectedIndex = GetSelectedItemIndex( );
			Items.Move(selectedIndex,selectedIndex+1);

			var toMove = Model.Items[ selectedIndex ];
			Model.Items.RemoveAt( selectedIndex);
			Model.Items.Insert(selectedIndex + 1, toMove);
		}
	}

	private bool IsAnyItemSelected( ) => GetSelectedItemIndex( ) != -1;

	/// <summary>
	/// Returns the first selected wrapper's index; any later selected wrappers are ignored, and -1
	/// means none is selected.
	/// </summary>
	private int GetSelectedItemIndex( )
	{
		for( int i = 0; i < Items.Count; i++ )
		{
			if( Items[ i ].IsSelectedInUi )
			{
				return i;
			}
		}
		return -1;
	}

	#endregion

	#region OwnerVisibility

	/// <summary>
	/// Without an initializer these keep the default Visibility value, Visible.
	/// </summary>
	public Visibility BarShapeVisibility { get; }
	public Visibility WallEdgeVisibility { get; }
	public Visibility SearchDistVisibility { get; }
	public Visibility AnchorageVisibility { get; }
	public Visibility LShapeLegVisibility { get; }

	public Visibility StartCoverVisibility { get; }

	#endregion
}
