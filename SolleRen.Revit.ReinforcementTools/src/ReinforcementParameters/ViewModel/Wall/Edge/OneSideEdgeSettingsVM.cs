/*
 * Backs the editor for one side's list of edge bar items, keeping Model.Items and a list of item
 * view models parallel. Lazily created commands add, remove, move up and move down the selected
 * entry, changing both lists at the same index. The selection comes from the first wrapper whose
 * IsSelectedInUi is set. Owner decides whether the search distance fields or the L-shape leg
 * length is shown.
 */
using System.Linq;
using System.Windows;
using System.Windows.Input;
using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Revit.ReinforcementTools.Forms.UI.Base;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Edge;
using SolleRen.Wpf.Extensions.Base;
using SolleRen.Wpf.Extensions.ObservableCollections;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall.Edge;

using Common = SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Common;

public class OneSideEdgeSettingsVM : ModelWrapperSimple<Common.SideSettings<EdgeItemInConfig>>
{
	/// <summary>
	/// Wrappers in model order, created with the same Owner as this view model.
	/// </summary>
	private ObservableCollectionEx<EdgeItemInConfigVM> _items;
	private ICommand _newItemCommand;
	private ICommand _removeItemCommand;
	private ICommand _moveItemUpCommand;
	private ICommand _moveItemDownCommand;

	public OwnerProperty Owner { get; }
	public OneSideEdgeSettingsVM( Common.SideSettings<EdgeItemInConfig> model, OwnerProperty owner ) : base( model )
	{
		this.Owner = owner;
	}
	/// <summary>
	/// The shared min/max search fields are labelled as opening widths for this variant.
	/// </summary>
	public string MinSearchName { get; } = Ac.Mui.Localization.GetString( "labelMinOpeningWidth", "Min opening width" );
	public string MaxSearchName { get; } = Ac.Mui.Localization.GetString( "labelMaxOpeningWidth", "Max opening width" );
	/// <summary>
	/// These parts of the shared layout stay hidden but keep their space; copy-from is collapsed.
	/// </summary>
	public Visibility BarShapeVisibility { get; } = Visibility.Hidden;
	public Visibility WallEdgeVisibility { get; } = Visibility.Hidden;
	public Visibility ExtensionVisibility { get; } = Visibility.Hidden;
	public Visibility BarLengthVisibility { get; } = Visibility.Hidden;
	public Visibility CopyFromVisibility { get; } = Visibility.Collapsed;

	public Visibility StartCoverVisibility { get; } = Visibility.Hidden;

	#region Items

	public ObservableCollectionEx<EdgeItemInConfigVM> Items
	{
		get
		{
			// Equal counts reuse the cached wrappers; a count mismatch rebuilds them all from
			// Model.Items.
			if( _items is null || _items.Count != Model.Items.Count )
			{
				_items = new ObservableCollectionEx<EdgeItemInConfigVM>( );
				foreach( EdgeItemInConfig item in Model.Items )
				{
					_items.Add( new EdgeItemInConfigVM( item, Owner ) );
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

	private bool CanMoveItemUp( ) => GetSelectedItemIndex( ) > 0;

	private bool CanMoveItemDown( ) => IsAnyItemSelected( ) && GetSelectedItemIndex( ) < Items.Count - 1;

	/// <summary>
	/// A new item copies count, bar type, anchorage, leg length, layer side and covers from the
	/// selected item, or from the last item when none is selected. Bar shape, wall edge and search
	/// distances are not copied and keep the defaults of a new EdgeItemInConfig.
	/// </summary>
	private void AddNewItem( )
	{
		EdgeItemInConfig cfg = new EdgeItemInConfig( );
		if( _items.Count > 0 )
		{
			var selectedIndex = GetSelectedItemIndex( );

			var first = selectedIndex != -1 ? _items[ selectedIndex ] : _items.Last( );
			cfg.Count = first.Count;
			cfg.RebarBarType = new PersistModel( )
			{
				Id = first.RebarBarType.Id,
				Name = first.RebarBarType.Name
			};
			cfg.AnchorageLength = first.AnchorageLength;
			cfg.LShapeLegLength = first.LShapeLegLength;
			cfg.LayerSide = first.LayerSide;

			cfg.EdgeCover = first.EdgeCover;
			cfg.ExteriorCover = first.ExteriorCover;
			cfg.InteriorCover = first.InteriorCover;
			cfg.EndCover = first.EndCover;
			cfg.CoverSide = first.CoverSide;
		}

		// Appended at the end of both lists so their indices keep matching.
		Model.Items.Add( cfg );
		_items.Add( new EdgeItemInConfigVM(  cfg, Owner) );
	}

	private void RemoveItem( )
	{
		int selectedIndex = GetSelectedItemIndex( );
		if( selectedIndex != -1 )
		{
			// Removes the entry at the same index from the model and from the wrappers.
			Model.Items.RemoveAt( selectedIndex );
			_items.RemoveAt( selectedIndex );
		}
	}

	private void MoveItemUp( )
	{
		if( CanMoveItemUp( ) )
		{
			var selectedIndex = GetSelectedItemIndex( );
			// For index 3, the wrapper moves to 2 and the model entry at 3 is reinserted at 2. The
			// counts stay equal, so Items does not rebuild.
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
			// Moving the wrapper first and then the model entry to index + 1 keeps both orders the
			// same.
			Items.Move(selectedIndex,selectedIndex+1);

			var toMove = Model.Items[ selectedIndex ];
			Model.Items.RemoveAt( selectedIndex);
			Model.Items.Insert(selectedIndex + 1, toMove);
		}
	}

	private bool IsAnyItemSelected( ) => GetSelectedItemIndex( ) != -1;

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
	/// PerimeterEdge hides the search distances and shows the L-shape leg length; any other owner
	/// does the opposite.
	/// </summary>
	public Visibility SearchDistVisibility => Owner == OwnerProperty.PerimeterEdge ? Visibility.Hidden : Visibility.Visible;
	/// <summary>
	/// These have no initializer, so they keep the default value Visible.
	/// </summary>
	public Visibility AnchorageVisibility { get; }
	public Visibility LShapeLegVisibility => Owner == OwnerProperty.PerimeterEdge ? Visibility.Visible : Visibility.Hidden;
	public Visibility PreviewVisibility { get; }

	#endregion
}
