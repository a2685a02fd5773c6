using System.Linq;
using System.Windows;
using System.Windows.Input;
using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Revit.ReinforcementTools.Forms.UI.Base;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Common;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.UStirrup;
using SolleRen.Wpf.Extensions.Base;
using SolleRen.Wpf.Extensions.ObservableCollections;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall.UStirrup
{
    /// <summary>
    /// The U-stirrup entries of one edge kind, with the commands of the list. Items mirrors
    /// Model.Items one to one and in order, as in the edge bar lists.
    /// </summary>
    public class OneSideUStirrupItemsSettingsVM : ModelWrapperSimple<SideSettings<UStirrupItemInConfig>>
    {
        private ObservableCollectionEx<UStirrupItemInConfigVM> _items;

        public OneSideUStirrupItemsSettingsVM(SideSettings<UStirrupItemInConfig> model, OwnerProperty owner) : base(model)
        {
            Owner = owner;
            NewItemCommand = new RelayCommandWithRS(_ => AddNewItem());
            RemoveItemCommand = new RelayCommandWithRS(_ => RemoveItem(), _ => GetSelectedItemIndex() != -1);
            MoveItemUpCommand = new RelayCommandWithRS(_ => MoveItem(-1), _ => GetSelectedItemIndex() > 0);
            MoveItemDownCommand = new RelayCommandWithRS(_ => MoveItem(1), _ => GetSelectedItemIndex() != -1 && GetSelectedItemIndex() < Items.Count - 1);
        }

        public OwnerProperty Owner { get; }

        public Visibility CopyFromVisibility { get; } = Visibility.Collapsed;

        public ObservableCollectionEx<UStirrupItemInConfigVM> Items
        {
            get
            {
                if (_items is null || _items.Count != Model.Items.Count)
                {
                    _items = new ObservableCollectionEx<UStirrupItemInConfigVM>(Model.Items.Select(x => new UStirrupItemInConfigVM(x, Owner)));
                }

                return _items;
            }
        }

        public ICommand NewItemCommand { get; }

        public ICommand RemoveItemCommand { get; }

        public ICommand MoveItemUpCommand { get; }

        public ICommand MoveItemDownCommand { get; }

        /// <summary>
        /// A new entry copies the bar type, covers and edge of the selected entry (or the last one).
        /// </summary>
        private void AddNewItem()
        {
            var item = new UStirrupItemInConfig();
            if (Items.Count > 0)
            {
                var index = GetSelectedItemIndex();
                var source = (index != -1 ? Items[index] : Items.Last()).Model;
                item.RebarBarType = new PersistModel { Id = source.RebarBarType.Id, Name = source.RebarBarType.Name };
                item.WallEdge = source.WallEdge;
                item.BarShape = source.BarShape;
                item.EdgeCover = source.EdgeCover;
                item.InteriorCover = source.InteriorCover;
                item.ExteriorCover = source.ExteriorCover;
                item.CoverSide = source.CoverSide;
            }

            Model.Items.Add(item);
            _items.Add(new UStirrupItemInConfigVM(item, Owner));
        }

        private void RemoveItem()
        {
            var index = GetSelectedItemIndex();
            if (index != -1)
            {
                Model.Items.RemoveAt(index);
                _items.RemoveAt(index);
            }
        }

        private void MoveItem(int step)
        {
            var index = GetSelectedItemIndex();
            var target = index + step;
            if (index == -1 || target < 0 || target >= Items.Count)
            {
                return;
            }

            Items.Move(index, target);
            var moved = Model.Items[index];
            Model.Items.RemoveAt(index);
            Model.Items.Insert(target, moved);
        }

        private int GetSelectedItemIndex()
        {
            for (var i = 0; i < Items.Count; i++)
            {
                if (Items[i].IsSelectedInUi)
                {
                    return i;
                }
            }

            return -1;
        }
    }
}
