/*
 * Adapts an AdditionalBarItemInConfig model for a WPF form that configures extra wall bars. The
 * getters and setters read and write the model's fields directly; SetProperty is passed those
 * fields by reference, so the view model keeps no copies of its own. BarShape drives most of the
 * form: it decides which controls are visible or enabled, which hook-type list is offered, and
 * which pairs of values may both be set. Several setters enforce mutual exclusions by clearing a
 * competing model field and then raising change notification for it. Some getters also write to
 * the model, so reading a property can change the stored configuration.
 */
using System.Linq;
using System.Windows;
using System.Collections.Generic;

using Prism.Mvvm;

using SolleRen.Common.Model;
using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Additional;


namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall.Additional
{
    /// <summary>
    /// Every member casts Model to AdditionalBarItemInConfig when it needs shape-specific data.
    /// EdgeCover, InteriorCover and ExteriorCover are read straight from Model without the cast, so
    /// those values live on the base model type.
    /// </summary>
    public class AdditionalBarItemInConfigVM
    : ViewModel.Wall.Common.BarItemInConfigBaseVM
    {
        #region Constructors

        /// <summary>
        /// All state comes from the model and owner, which are handed to the base class. This class
        /// adds only the hook-list holder below.
        /// </summary>
        public AdditionalBarItemInConfigVM(
            AdditionalBarItemInConfig model, OwnerProperty owner
        ) : base(model, owner) { }

        #endregion

        #region Fields

        /// <summary>
        /// Reassigned on every read of RebarHookTypes. It holds the list last returned and is not a
        /// cache that is reused.
        /// </summary>
        private List<DisplayModel> _rebarHookTypes;

        #endregion

        #region Properties

        /// <summary>
        /// Plain auto-property that raises no change notification. A change made after binding
        /// reaches the view only if something else refreshes it.
        /// </summary>
        public bool IsEnabled { get; set; } = true;
        /// <summary>
        /// Fixed option lists for the combo boxes. The order of the entries is the order in which
        /// they are shown.
        /// </summary>
        public List<PositionName> WallEdges { get; } =
            new List<PositionName>()
            {
                PositionName.Top, PositionName.Bottom, PositionName.Start,
                PositionName.End, PositionName.TopAndBottom, PositionName.StartAndEnd
            };
        public List<BarShape> BarShapes { get; } =
            new List<BarShape>()
            {
                BarShape.Straight, BarShape.Straight90, BarShape.LShape,
                BarShape.UShape, BarShape.UShape90, BarShape.OShape
            };
        /// <summary>
        /// Only these four layout directions are offered, even if the enum defines more.
        /// </summary>
        public List<FramingExtensions4D.Forms.SmartDetails.WorkShop.LayoutDirection> LayoutDirections { get; } =
            new()
            {
                FramingExtensions4D.Forms.SmartDetails.WorkShop.LayoutDirection.Even,
                FramingExtensions4D.Forms.SmartDetails.WorkShop.LayoutDirection.Equal,
                FramingExtensions4D.Forms.SmartDetails.WorkShop.LayoutDirection.Increasing,
                FramingExtensions4D.Forms.SmartDetails.WorkShop.LayoutDirection.Decreasing
            };
        /// <summary>
        /// HookPosition is picked from these values. Its setter does not check the value against
        /// this list.
        /// </summary>
        public List<int> HookPositions { get; } =
            new List<int>() { 1, 2, 3, 4 };
        /// <summary>
        /// Anchorage length is hidden only for Straight90. Every other shape shows it.
        /// </summary>
        public Visibility AnchorageLengthVisibility
        {
            get
            {
                if (
                    (Model as AdditionalBarItemInConfig).BarShape == BarShape.Straight90
                    )
                    return Visibility.Collapsed;
                return Visibility.Visible;
            }
        }
        /// <summary>
        /// InteriorCover, ExteriorCover and EndCover follow the same rule: they are collapsed for
        /// UShape90 and Straight90 and shown for every other shape.
        /// </summary>
        public Visibility InteriorCoverVisibility
        {
            get
            {
                if (
                    (Model as AdditionalBarItemInConfig).BarShape == BarShape.UShape90
                    || (Model as AdditionalBarItemInConfig).BarShape == BarShape.Straight90
                    )
                    return Visibility.Collapsed;
                return Visibility.Visible;
            }
        }
        public Visibility ExteriorCoverVisibility
        {
            get
            {
                if (
                    (Model as AdditionalBarItemInConfig).BarShape == BarShape.UShape90
                    || (Model as AdditionalBarItemInConfig).BarShape == BarShape.Straight90
                    )
                    return Visibility.Collapsed;
                return Visibility.Visible;
            }
        }
        public Visibility EndCoverVisibility
        {
            get
            {
                if (
                    (Model as AdditionalBarItemInConfig).BarShape == BarShape.UShape90
                    || (Model as AdditionalBarItemInConfig).BarShape == BarShape.Straight90
                    )
                    return Visibility.Collapsed;
                return Visibility.Visible;
            }
        }
        /// <summary>
        /// The create-O-shape option appears only for a plain UShape. It is not shown for UShape90.
        /// </summary>
        public Visibility CreateOShapeVisibility
        {
            get
            {
                if ((Model as AdditionalBarItemInConfig).BarShape != BarShape.UShape)
                    return Visibility.Collapsed;
                return Visibility.Visible;
            }
        }
        /// <summary>
        /// The O-shape hook type is shown for OShape and UShape. This is the reverse of
        /// RebarHookTypeVisibility, except that UShape shows both hook-type controls.
        /// </summary>
        public Visibility OShapeRebarHookTypeVisibility
        {
            get
            {
                if (
                    (Model as AdditionalBarItemInConfig).BarShape != BarShape.OShape
                    && (Model as AdditionalBarItemInConfig).BarShape != BarShape.UShape
                    )
                    return Visibility.Collapsed;
                return Visibility.Visible;
            }
        }
        public Visibility RebarHookTypeVisibility
        {
            get
            {
                if ((Model as AdditionalBarItemInConfig).BarShape == BarShape.OShape)
                    return Visibility.Collapsed;
                return Visibility.Visible;
            }
        }
        /// <summary>
        /// Hook position is shown for OShape, or for UShape when CreateOShape is on. For example,
        /// UShape with CreateOShape off gives Collapsed, and LShape always gives Collapsed.
        /// </summary>
        public Visibility HookPositionVisibility
        {
            get
            {
                if (
                    (Model as AdditionalBarItemInConfig).BarShape != BarShape.OShape
                    && (
                        (Model as AdditionalBarItemInConfig).BarShape != BarShape.UShape
                        || !CreateOShape
                        )
                    )
                    return Visibility.Collapsed;
                return Visibility.Visible;
            }
        }
        /// <summary>
        /// For UShape, CreateOShape and DeleteNotFit lock each other: each one is enabled only
        /// while the other is false. For other shapes DeleteNotFit is always enabled and
        /// CreateOShape never is.
        /// </summary>
        public bool IsCreateOShapeEnabled =>
            (Model as AdditionalBarItemInConfig).BarShape == BarShape.UShape
                && !(Model as AdditionalBarItemInConfig).DeleteNotFit;
        public bool IsDeleteNotFitEnabled =>
            (Model as AdditionalBarItemInConfig).BarShape == BarShape.UShape
                && !(Model as AdditionalBarItemInConfig).CreateOShape
                || (Model as AdditionalBarItemInConfig).BarShape != BarShape.UShape;
        /// <summary>
        /// Also true when CreateOShape is set while the shape is not UShape. The flag is not
        /// cleared when the shape changes.
        /// </summary>
        public bool IsOShapeRebarHookTypeEnabled =>
            (Model as AdditionalBarItemInConfig).BarShape == BarShape.OShape
            || CreateOShape;
        public bool IsRebarHookTypeEnabled =>
            (Model as AdditionalBarItemInConfig).BarShape != BarShape.OShape;
        /// <summary>
        /// Flipping is offered only for LShape and UShape90.
        /// </summary>
        public bool IsFlipEnabled =>
            (Model as AdditionalBarItemInConfig).BarShape == BarShape.LShape
            || (Model as AdditionalBarItemInConfig).BarShape == BarShape.UShape90;
        public PositionName WallEdge { 
            get => (Model as AdditionalBarItemInConfig).WallEdge;
            set => SetProperty(ref (Model as AdditionalBarItemInConfig).WallEdge, value);
        }
        /// <summary>
        /// Both search distances are normalized by MakeValuePositive before they are stored. They
        /// are stored independently of each other.
        /// </summary>
        public double MinSearchDist
        {
            get => (Model as AdditionalBarItemInConfig).MinSearchDist;
            set
            {
                value = MakeValuePositive(value);
                SetProperty(ref (Model as AdditionalBarItemInConfig).MinSearchDist, value);
            }
        }
        public double MaxSearchDist
        {
            get => (Model as AdditionalBarItemInConfig).MaxSearchDist;
            set
            {
                value = MakeValuePositive(value);
                SetProperty(ref (Model as AdditionalBarItemInConfig).MaxSearchDist, value);
            }
        }
        /// <summary>
        /// Most computed properties depend on the shape, so each one is re-announced here. This
        /// makes the view re-read visibility, enabled state, the hook lists and the
        /// exclusion-normalizing getters.
        /// </summary>
        public BarShape BarShape {
            get => (Model as AdditionalBarItemInConfig).BarShape;
            set
            {
                SetProperty(ref (Model as AdditionalBarItemInConfig).BarShape, value);

                // Re-raising BarLength and AnchorageLength makes the binding call their getters.
                // Those getters can zero the stored value when the new shape no longer allows it
                // next to ExtendDist or EdgeCover.
                OnPropertyChanged(nameof(BarLength));
                OnPropertyChanged(nameof(AnchorageLength));
                OnPropertyChanged(nameof(InteriorCover));
                OnPropertyChanged(nameof(ExteriorCover));
                OnPropertyChanged(nameof(CreateOShapeVisibility));
                OnPropertyChanged(nameof(IsCreateOShapeEnabled));
                OnPropertyChanged(nameof(IsDeleteNotFitEnabled));
                // RebarHookTypes is raised before the three hook-type selections, so the lists are
                // refreshed before the selected items are looked up again.
                OnPropertyChanged(nameof(RebarHookTypes));
                OnPropertyChanged(nameof(RebarHookType)); 
                OnPropertyChanged(nameof(StartRebarHookType)); 
                OnPropertyChanged(nameof(EndRebarHookType)); 
                OnPropertyChanged(nameof(OShapeRebarHookTypeVisibility));
                OnPropertyChanged(nameof(IsOShapeRebarHookTypeEnabled));
                OnPropertyChanged(nameof(RebarHookTypeVisibility));
                OnPropertyChanged(nameof(IsRebarHookTypeEnabled));
                OnPropertyChanged(nameof(IsFlipEnabled));
                OnPropertyChanged(nameof(InteriorCoverVisibility));
                OnPropertyChanged(nameof(ExteriorCoverVisibility));
                OnPropertyChanged(nameof(EndCoverVisibility));
                OnPropertyChanged(nameof(AnchorageLengthVisibility));
                OnPropertyChanged(nameof(HookPositionVisibility));
            }
        }
        /// <summary>
        /// For every shape except LShape and UShape90, a fixed bar length and an extension distance
        /// cannot coexist. For example, with shape Straight, ExtendDist 200 and BarLength 1500,
        /// reading returns 0 and stores 0. With LShape, 1500 is kept.
        /// </summary>
        public double BarLength
        {
            get
            {
                // The model is written without raising change notification, because this runs
                // inside the getter.
                if (
                    (Model as AdditionalBarItemInConfig).ExtendDist != 0
                    && (Model as AdditionalBarItemInConfig).BarShape != BarShape.LShape
                    && (Model as AdditionalBarItemInConfig).BarShape != BarShape.UShape90
                    )
                    (Model as AdditionalBarItemInConfig).BarLength = 0;

                return (Model as AdditionalBarItemInConfig).BarLength;
            }
            set
            {
                value = MakeValuePositive(value);
                SetProperty(ref (Model as AdditionalBarItemInConfig).BarLength, value);
                
                // A positive length on a shape other than LShape or UShape90 clears ExtendDist and
                // AnchorageLength. Those two are set on the model directly, bypassing SetProperty,
                // so notification is raised for them by hand.
                if (
                    value > 0
                    && (Model as AdditionalBarItemInConfig).BarShape != BarShape.LShape
                    && (Model as AdditionalBarItemInConfig).BarShape != BarShape.UShape90
                    )
                {
                    (Model as AdditionalBarItemInConfig).ExtendDist = 0;
                    (Model as AdditionalBarItemInConfig).AnchorageLength = 0;
                    OnPropertyChanged(nameof(ExtendDist));
                    OnPropertyChanged(nameof(AnchorageLength));
                }
            }
        }
        /// <summary>
        /// A positive extension clears EdgeCover for every shape except Straight90 and UShape90. It
        /// clears BarLength for every shape except LShape and UShape90. For example, Straight90
        /// with ExtendDist 100 keeps its EdgeCover but loses its BarLength.
        /// </summary>
        public double ExtendDist
        {
            get => (Model as AdditionalBarItemInConfig).ExtendDist;
            set
            {
                value = MakeValuePositive(value);
                SetProperty(ref (Model as AdditionalBarItemInConfig).ExtendDist, value);
                
                // A value of zero clears nothing, so resetting ExtendDist leaves the other fields
                // as they were.
                if (value > 0)
                {
                    if (
                        (Model as AdditionalBarItemInConfig).BarShape != BarShape.Straight90
                        && (Model as AdditionalBarItemInConfig).BarShape != BarShape.UShape90
                        )
                    {
                        Model.EdgeCover = 0;
                        OnPropertyChanged(nameof(EdgeCover));
                    }

                    if (
                        (Model as AdditionalBarItemInConfig).BarShape != BarShape.LShape
                        && (Model as AdditionalBarItemInConfig).BarShape != BarShape.UShape90
                        )
                    {
                        (Model as AdditionalBarItemInConfig).BarLength = 0;
                        OnPropertyChanged(nameof(BarLength));
                    }
                }
            }
        }
        /// <summary>
        /// Anchorage length and edge cover exclude each other for shapes other than LShape and
        /// UShape90. The getter enforces this by zeroing the anchorage whenever EdgeCover is
        /// non-zero.
        /// </summary>
        public double AnchorageLength
        {
            get
            {
                if (
                    Model.EdgeCover != 0
                    && (Model as AdditionalBarItemInConfig).BarShape != BarShape.LShape
                    && (Model as AdditionalBarItemInConfig).BarShape != BarShape.UShape90
                    )
                    (Model as AdditionalBarItemInConfig).AnchorageLength = 0;

                return (Model as AdditionalBarItemInConfig).AnchorageLength;
            }
            set
            {
                value = MakeValuePositive(value);
                SetProperty(ref (Model as AdditionalBarItemInConfig).AnchorageLength, value);
                
                // A positive anchorage clears EdgeCover and BarLength on those shapes. This keeps
                // the getter rule above from zeroing the value that was just entered.
                if (
                    value > 0
                    && (Model as AdditionalBarItemInConfig).BarShape != BarShape.LShape
                    && (Model as AdditionalBarItemInConfig).BarShape != BarShape.UShape90
                    )
                {
                    Model.EdgeCover = 0;
                    (Model as AdditionalBarItemInConfig).BarLength = 0;
                    OnPropertyChanged(nameof(EdgeCover));
                    OnPropertyChanged(nameof(BarLength));
                }
            }
        }
        /// <summary>
        /// A positive edge cover always clears ExtendDist, whatever the shape. Only for shapes
        /// other than LShape and UShape90 does it also clear AnchorageLength. The ExtendDist
        /// setter, by contrast, keeps EdgeCover for Straight90 and UShape90.
        /// </summary>
        public double EdgeCover
        {
            get => Model.EdgeCover;
            set
            {
                value = MakeValuePositive(value);
                SetProperty(ref Model.EdgeCover, value);

                
                if (value > 0)
                {
                    (Model as AdditionalBarItemInConfig).ExtendDist = 0;
                    OnPropertyChanged(nameof(ExtendDist));

                    if (
                        (Model as AdditionalBarItemInConfig).BarShape != BarShape.LShape
                        && (Model as AdditionalBarItemInConfig).BarShape != BarShape.UShape90
                        )
                    {
                        (Model as AdditionalBarItemInConfig).AnchorageLength = 0;
                        OnPropertyChanged(nameof(AnchorageLength));
                    }
                }
            }
        }
        /// <summary>
        /// For LShape and Straight, at most one of interior and exterior cover may be non-zero. If
        /// both are set, the getter called first zeroes its own field. For example, with Straight,
        /// interior 30 and exterior 25, reading InteriorCover stores 0; ExteriorCover then sees 0
        /// and keeps 25.
        /// </summary>
        public double InteriorCover
        {
            get
            {
                if (
                    (Model as AdditionalBarItemInConfig).BarShape == BarShape.LShape
                    || (Model as AdditionalBarItemInConfig).BarShape == BarShape.Straight
                    )
                    if (Model.ExteriorCover != 0)
                        Model.InteriorCover = 0;

                return Model.InteriorCover;
            }
            set
            {
                value = MakeValuePositive(value);
                SetProperty(ref Model.InteriorCover, value);

                // For LShape or Straight, entering a positive interior cover clears the exterior
                // cover, so the most recent entry wins.
                if (value > 0)
                    if (
                        (Model as AdditionalBarItemInConfig).BarShape == BarShape.LShape
                        || (Model as AdditionalBarItemInConfig).BarShape == BarShape.Straight
                        )
                    {
                        Model.ExteriorCover = 0;
                        OnPropertyChanged(nameof(ExteriorCover));
                    }
            }
        }
        /// <summary>
        /// Mirror of InteriorCover: the exterior value is dropped on read while the interior value
        /// is non-zero, for LShape and Straight only.
        /// </summary>
        public double ExteriorCover
        {
            get
            {
                if (
                    (Model as AdditionalBarItemInConfig).BarShape == BarShape.LShape
                    || (Model as AdditionalBarItemInConfig).BarShape == BarShape.Straight
                    )
                    if (Model.InteriorCover != 0)
                        Model.ExteriorCover = 0; 

                return Model.ExteriorCover;
            }
            set
            {
                value = MakeValuePositive(value);
                SetProperty(ref Model.ExteriorCover, value);

                if (value > 0)
                    if (
                        (Model as AdditionalBarItemInConfig).BarShape == BarShape.LShape
                        || (Model as AdditionalBarItemInConfig).BarShape == BarShape.Straight
                        )
                    {
                        Model.InteriorCover = 0;
                        OnPropertyChanged(nameof(InteriorCover));
                    }
            }
        }
        /// <summary>
        /// Simple pass-through. The view uses IsFlipEnabled to gate it, but the setter itself
        /// accepts any value.
        /// </summary>
        public bool Flip {
            get => (Model as AdditionalBarItemInConfig).Flip;
            set => SetProperty(ref (Model as AdditionalBarItemInConfig).Flip, value);
        }
        public FramingExtensions4D.Forms.SmartDetails.WorkShop.LayoutDirection LayoutDirection
        {
            get => (Model as AdditionalBarItemInConfig).LayoutDirection;
            set => SetProperty(ref (Model as AdditionalBarItemInConfig).LayoutDirection, value);
        }
        /// <summary>
        /// Spacing and both offsets are normalized by MakeValuePositive before they are stored.
        /// </summary>
        public double Spacing
        {
            get => (Model as AdditionalBarItemInConfig).Spacing;
            set
            {
                value = MakeValuePositive(value);
                SetProperty(ref (Model as AdditionalBarItemInConfig).Spacing, value);
            }
        }
        public double StartOffset
        {
            get => (Model as AdditionalBarItemInConfig).StartOffset;
            set
            {
                value = MakeValuePositive(value);
                SetProperty(ref (Model as AdditionalBarItemInConfig).StartOffset, value);
            }
        }
        public double EndOffset
        {
            get => (Model as AdditionalBarItemInConfig).EndOffset;
            set
            {
                value = MakeValuePositive(value);
                SetProperty(ref (Model as AdditionalBarItemInConfig).EndOffset, value);
            }
        }
        public bool WholeWallCover
        {
            get => (Model as AdditionalBarItemInConfig).WholeWallCover;
            set => SetProperty(ref (Model as AdditionalBarItemInConfig).WholeWallCover, value);
        }
        /// <summary>
        /// CreateOShape changes which hook controls apply and whether DeleteNotFit is enabled, so
        /// those dependents are re-raised.
        /// </summary>
        public bool CreateOShape
        {
            get => (Model as AdditionalBarItemInConfig).CreateOShape;
            set
            {
                SetProperty(ref (Model as AdditionalBarItemInConfig).CreateOShape, value);

                OnPropertyChanged(nameof(IsOShapeRebarHookTypeEnabled));
                OnPropertyChanged(nameof(IsDeleteNotFitEnabled));
                OnPropertyChanged(nameof(HookPositionVisibility));
            }
        }
        /// <summary>
        /// Only IsCreateOShapeEnabled depends on DeleteNotFit, so that is the only extra
        /// notification.
        /// </summary>
        public bool DeleteNotFit
        {
            get => (Model as AdditionalBarItemInConfig).DeleteNotFit;
            set
            {
                SetProperty(ref (Model as AdditionalBarItemInConfig).DeleteNotFit, value);

                OnPropertyChanged(nameof(IsCreateOShapeEnabled));
            }
        }

        /// <summary>
        /// Straight and LShape bars are offered the standard hook types. Every other shape,
        /// including the U and O shapes, gets the stirrup hook types. The list is chosen afresh on
        /// each read from the current shape.
        /// </summary>
        public List<DisplayModel> RebarHookTypes {
            get {
                _rebarHookTypes = (Model as AdditionalBarItemInConfig).BarShape == BarShape.Straight
                ||  (Model as AdditionalBarItemInConfig).BarShape == BarShape.LShape
                ? OptionsCollection.RebarStandardHookTypes
                : OptionsCollection.RebarStirrupHookTypes;

                return _rebarHookTypes;
            }
        }
        /// <summary>
        /// For OShape and UShape, the stored hook type is looked up in the current list. For other
        /// shapes the getter overwrites the model with the first list entry on every read, so a
        /// stored choice is replaced whenever the shape is anything else.
        /// </summary>
        public DisplayModel RebarHookType {
            get
            {
                if (
                    (Model as AdditionalBarItemInConfig).BarShape == BarShape.OShape
                    || (Model as AdditionalBarItemInConfig).BarShape == BarShape.UShape
                )
                {
                    // Matching on Id or Name lets a stored hook type whose Id no longer matches
                    // still be found by its name. If neither matches, the first entry of the list
                    // is returned, but it is not written back to the model.
                    return RebarHookTypes.FirstOrDefault(
                        x => x.Id == (Model as AdditionalBarItemInConfig).RebarHookType?.Id
                        || x.Name == (Model as AdditionalBarItemInConfig).RebarHookType?.Name
                    ) ?? RebarHookTypes.FirstOrDefault();
                }
                else
                {
                    // This branch reads Id and Name from the first entry, so it relies on the
                    // selected hook list having at least one item.
                    DisplayModel defaultRebarHookType = RebarHookTypes.FirstOrDefault();
                    (Model as AdditionalBarItemInConfig).RebarHookType = new PersistModel()
                    { Id = defaultRebarHookType.Id, Name = defaultRebarHookType.Name };
                    return defaultRebarHookType;
                }
            }
            // A new PersistModel holding only Id and Name is stored, not the DisplayModel itself.
            // This keeps the model independent of the display objects.
            set => SetProperty(
                    ref (Model as AdditionalBarItemInConfig).RebarHookType,
                    new PersistModel() { Id = value.Id, Name = value.Name }
                );
        }
        /// <summary>
        /// This uses the reverse branch of RebarHookType. Start and end hooks are looked up for
        /// every shape except OShape. For OShape they are forced to the first list entry and that
        /// entry is written to the model on each read.
        /// </summary>
        public DisplayModel StartRebarHookType
        {
            get
            {
                if ((Model as AdditionalBarItemInConfig).BarShape != BarShape.OShape)
                {
                    return RebarHookTypes.FirstOrDefault(
                        x => x.Id == (Model as AdditionalBarItemInConfig).StartRebarHookType?.Id
                        || x.Name == (Model as AdditionalBarItemInConfig).StartRebarHookType?.Name
                    ) ?? RebarHookTypes.FirstOrDefault();
                }
                else
                {
                    DisplayModel defaultStartRebarHookType =
                        RebarHookTypes.FirstOrDefault();
                    (Model as AdditionalBarItemInConfig).StartRebarHookType = new PersistModel()
                    {
                        Id = defaultStartRebarHookType.Id,
                        Name = defaultStartRebarHookType.Name
                    };
                    return defaultStartRebarHookType;
                }
            }
            set => SetProperty(
                    ref (Model as AdditionalBarItemInConfig).StartRebarHookType,
                    new PersistModel() { Id = value.Id, Name = value.Name }
                );
        }
        /// <summary>
        /// Same rule as StartRebarHookType, applied to the end hook field of the model.
        /// </summary>
        public DisplayModel EndRebarHookType
        {
            get
            {
                if ((Model as AdditionalBarItemInConfig).BarShape != BarShape.OShape)
                {
                    return RebarHookTypes.FirstOrDefault(
                        x => x.Id == (Model as AdditionalBarItemInConfig).EndRebarHookType?.Id
                        || x.Name == (Model as AdditionalBarItemInConfig).EndRebarHookType?.Name
                    ) ?? RebarHookTypes.FirstOrDefault();
                }
                else
                {
                    DisplayModel defaultEndRebarHookType = RebarHookTypes.FirstOrDefault();
                    (Model as AdditionalBarItemInConfig).EndRebarHookType = new PersistModel()
                    {
                        Id = defaultEndRebarHookType.Id,
                        Name = defaultEndRebarHookType.Name
                    };
                    return defaultEndRebarHookType;
                }
            }
            set => SetProperty(
                    ref (Model as AdditionalBarItemInConfig).EndRebarHookType,
                    new PersistModel() { Id = value.Id, Name = value.Name }
                );
        }
        /// <summary>
        /// Visible only under the HookPositionVisibility rule, but the value is stored whatever the
        /// shape.
        /// </summary>
        public int HookPosition
        {
            get => (Model as AdditionalBarItemInConfig).HookPosition;
            set => SetProperty(ref (Model as AdditionalBarItemInConfig).HookPosition, value);
        }

        #endregion
    }
}
