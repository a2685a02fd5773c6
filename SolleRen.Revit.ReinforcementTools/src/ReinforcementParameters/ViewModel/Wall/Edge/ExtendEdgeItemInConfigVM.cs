/*
 * Presents an extended wall-edge configuration item to a WPF view and keeps its extension choice
 * consistent with the wall edge. Changing WallEdge notifies Extensions and Extension, so the view
 * rebuilds the option list and re-reads the current choice. Reading Extension can rewrite the
 * model's value so that it is always one of the listed options.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Edge;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall.Edge
{
    /// <summary>
    /// Lớp đại diện cho từng ItemInConfig trong mục cấu hình Trong ReinforcementParameters
    /// </summary>
    public class ExtendEdgeItemInConfigVM : EdgeItemInConfigVM
    {
        /// <summary>
        /// Holds the list most recently built by Extensions, which the Extension getter checks
        /// against.
        /// </summary>
        private List<ExtensionName> _extensions;

        public ExtendEdgeItemInConfigVM(ExtendEdgeItemInConfig model, OwnerProperty owner) : base(model, owner)
        {

        }

        /// <summary>
        /// Hides the anchorage length only for the two options that span both ends, TopToBottom and
        /// LeftToRight.
        /// </summary>
        public Visibility AnchorageLengthVisibility
        {
            get 
            {
                if (Extension == ExtensionName.TopToBottom || Extension == ExtensionName.LeftToRight)
                {
                    _anchorageLengthVisibility = Visibility.Hidden;
                }
                else
                {
                    _anchorageLengthVisibility = Visibility.Visible;
                }
                return _anchorageLengthVisibility;
            }
        }

        public PositionName WallEdge
        {
            get => (Model as ExtendEdgeItemInConfig).WallEdge;

            set
            {
                SetProperty(ref (Model as ExtendEdgeItemInConfig).WallEdge, value);
                // Both notifications are needed because the option list depends on the edge, and
                // the current choice may no longer be in that list.
                OnPropertyChanged(nameof(Extensions));
                OnPropertyChanged(nameof(Extension));
            }
        }

        public List<ExtensionName> Extensions
        {
            get
            {
                // Top and bottom edges get left/right options, and every other edge gets
                // top/bottom options; each call builds a new list and caches it.
                if ((Model as ExtendEdgeItemInConfig).WallEdge == PositionName.Bottom || (Model as ExtendEdgeItemInConfig).WallEdge == PositionName.Top
                    || (Model as ExtendEdgeItemInConfig).WallEdge == PositionName.TopAndBottom)
                {
                    return _extensions = new List<ExtensionName> { ExtensionName.Extension, ExtensionName.ToLeft, ExtensionName.ToRight, ExtensionName.LeftToRight };
                }
                else
                {
                    return _extensions = new List<ExtensionName> { ExtensionName.Extension, ExtensionName.ToBottom, ExtensionName.ToTop, ExtensionName.TopToBottom };
                }
            }
        }

        public ExtensionName Extension
        {
            get
            {
                // Only builds a list if none is cached yet. Example: with edge Top and a model
                // value of ToBottom, ToBottom is not in the list, so the model is reset to the
                // first entry, Extension.
                _extensions = _extensions ?? Extensions;
                (Model as ExtendEdgeItemInConfig).Extension = _extensions.Exists(x => x == (Model as ExtendEdgeItemInConfig).Extension) ? _extensions.FirstOrDefault(x => x == (Model as ExtendEdgeItemInConfig).Extension) : _extensions.FirstOrDefault();
                return (Model as ExtendEdgeItemInConfig).Extension;
            }
            set
            {
                SetProperty(ref (Model as ExtendEdgeItemInConfig).Extension, value);
                // The visibility depends on this value, so the view must re-read it.
                OnPropertyChanged(nameof(AnchorageLengthVisibility));
            }
        }
    }
}
