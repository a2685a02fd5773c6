/*
 * Backs the editor row for one beam support reinforcement item and writes each edit straight into
 * the fields of the wrapped SupportItemInConfig. Distance setters replace negative input with its
 * absolute value. They also clear conflicting fields and raise change notices, so bar length,
 * extension, anchorage and end cover exclude one another, and top and bottom cover of a straight
 * bar cannot both stay above zero. The rebar type is looked up in a list from OptionProvider. If
 * no entry matches, the first entry is used, the item is flagged as reset, and a warning is shown
 * unless warnings were accepted earlier.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ac.Mui;
using SolleRen.Common.Model;
using SolleRen.Revit.FramingExtensions4D.Forms.SmartDetails.WorkShop;
using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Revit.ReinforcementTools.Forms.UI.Base;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Beam;
using SolleRen.Revit.ReinforcementTools.Services;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Beam;
public class SupportItemInConfigVM : ModelWrapperSimple<SupportItemInConfig>, IRebarBarType
{
    private OwnerProperty _owner;
    private bool _isRebarReset;
    private bool _rebarNotSelected;
    private bool _isSelectedInUi;
    /// <summary>
    /// This cache is filled from OptionsCollection on the first read of RebarBarType and reused
    /// afterwards.
    /// </summary>
    private List<DisplayModel> _rebarBarTypes;

    public List<PositionName> FacePositions { get; } =
    [
        PositionName.Start,
        PositionName.End,
        PositionName.StartAndEnd
    ];

    public List<BarShape> BarShapes { get; } =
    [
        BarShape.UShape,
        BarShape.UShape90,
        BarShape.Straight
    ];

    public SupportItemInConfigVM(SupportItemInConfig model, OwnerProperty owner) : base(model)
    {
        _owner = owner;
        OptionsCollection = new OptionProvider();
    }

    public OptionProvider OptionsCollection { get; }

    public OwnerProperty Owner
    {
        get => _owner;
        set => SetProperty(ref _owner, value);
    }

    public bool IsRebarReset
    {
        get => _isRebarReset;
        set => SetProperty(ref _isRebarReset, value);
    }

    public bool RebarNotSelected
    {
        get
        {
            // The flag is recomputed on every read, and the value stored by the setter is
            // overwritten. An item counts as unselected when its stored type name equals the
            // localized "Select from list" label.
            if (Model.RebarBarType.Name == Localization.GetString("labelSelectFromList", "Select from list"))
                _rebarNotSelected = true;
            else _rebarNotSelected = false;
            return _rebarNotSelected;
        }
        set => SetProperty(ref _rebarNotSelected, value);
    }

    public bool IsSelectedInUi
    {
        get => _isSelectedInUi;
        set => SetProperty(ref _isSelectedInUi, value);
    }

    public System.Windows.Visibility IsSpacingVisible
    {
        // Spacing is hidden only for the SingleId direction with a nonzero Count. Hidden keeps the
        // control's space in the layout, unlike Collapsed.
        get => Model.LayoutDirection != LayoutDirection.SingleId || Model.Count == 0
            ? System.Windows.Visibility.Visible
            : System.Windows.Visibility.Hidden;
    }

    public PositionName FacePosition
    {
        get => Model.FacePosition;
        set => SetProperty(ref Model.FacePosition, value);
    }

    public double MinSearchDist
    {
        get => Model.MinSearchDist;
        set
        {
            value = MakeValuePositive(value);
            SetProperty(ref Model.MinSearchDist, value);
        }
    }

    public double MaxSearchDist
    {
        get => Model.MaxSearchDist;
        set
        {
            value = MakeValuePositive(value);
            SetProperty(ref Model.MaxSearchDist, value);
        }
    }

    public BarShape BarShape
    {
        get => Model.BarShape;
        set
        {
            SetProperty(ref Model.BarShape, value);
            // When the shape switches to straight, TopCover and BottomCover are re-read so their
            // getters can enforce the one-cover rule.
            OnPropertyChanged(nameof(LayoutDirection));
            if (value == BarShape.Straight)
            {
                OnPropertyChanged(nameof(TopCover));
                OnPropertyChanged(nameof(BottomCover));
            }
        }
    }

    public DisplayModel RebarBarType
    {
        get
        {
            // The list is fetched only once and kept for later reads.
            _rebarBarTypes = _rebarBarTypes ?? OptionsCollection.RebarBarTypes;

            // The warning object is created on every read but shown only when no type matches.
            var warning = MessageGenerator.ShowTypeNoMatchWarning(Owner);

            // An entry matches on equal Id or equal Name, and the first match in list order wins.
            DisplayModel result = _rebarBarTypes.FirstOrDefault(x =>
                x.Id == Model.RebarBarType?.Id || x.Name == Model.RebarBarType?.Name);

            if (result == null)
            {
                // This is the fallback for a type that no longer exists. On an empty list the
                // result is null, and IsRebarReset is still set.
                result = _rebarBarTypes.FirstOrDefault();
                IsRebarReset = true;

                if (!MessageGenerator.AcceptAllWarnings)
                {
                    warning.Show();
                    // Once the user checks the verification box, AcceptAllWarnings stays true, and
                    // later mismatches are flagged without showing a dialog.
                    MessageGenerator.AcceptAllWarnings = warning.WasVerificationChecked();
                }
            }

            OnPropertyChanged(nameof(RebarNotSelected));

            return result;
        }
        set
        {
            var newModel = new PersistModel { Id = value.Id, Name = value.Name };
            // The result of the != comparison, taken before the store, drives IsRebarReset, which
            // ends up true when no change is reported.
            var changeStatus = Model.RebarBarType != newModel;

            SetProperty(ref Model.RebarBarType, newModel);

            IsRebarReset = !changeStatus;
            OnPropertyChanged(nameof(RebarNotSelected));
        }
    }

    public double BarLength
    {
        get => Model.BarLength;
        set
        {
            value = MakeValuePositive(value);
            SetProperty(ref Model.BarLength, value);

            // A positive fixed length clears ExtendDist and AnchorageLength. For example, setting
            // 1200 after an anchorage of 500 leaves the anchorage at 0.
            if (value > 0)
            {
                Model.ExtendDist = 0;
                Model.AnchorageLength = 0;
                OnPropertyChanged(nameof(ExtendDist));
                OnPropertyChanged(nameof(AnchorageLength));
            }
        }
    }

    public double ExtendDist
    {
        get => Model.ExtendDist;
        set
        {
            value = MakeValuePositive(value);
            SetProperty(ref Model.ExtendDist, value);

            // A positive extension clears EndCover. It also clears BarLength, except for L-shaped
            // bars, where both values are kept.
            if (value > 0)
            {
                Model.EndCover = 0;
                OnPropertyChanged(nameof(EndCover));

                if (Model.BarShape != BarShape.LShape)
                {
                    Model.BarLength = 0;
                    OnPropertyChanged(nameof(BarLength));
                }
            }
        }
    }

    public double AnchorageLength
    {
        get => Model.AnchorageLength;
        set
        {
            value = MakeValuePositive(value);
            SetProperty(ref Model.AnchorageLength, value);

            // A positive anchorage clears both EndCover and BarLength, whatever the bar shape.
            if (value > 0)
            {
                Model.EndCover = 0;
                Model.BarLength = 0;
                OnPropertyChanged(nameof(EndCover));
                OnPropertyChanged(nameof(BarLength));
            }
        }
    }

    public double EndCover
    {
        get => Model.EndCover;
        set
        {
            value = MakeValuePositive(value);
            SetProperty(ref Model.EndCover, value);

            // A positive end cover clears ExtendDist and AnchorageLength but leaves BarLength
            // unchanged.
            if (value > 0)
            {
                Model.ExtendDist = 0;
                Model.AnchorageLength = 0;
                OnPropertyChanged(nameof(ExtendDist));
                OnPropertyChanged(nameof(AnchorageLength));
            }
        }
    }

    public LayoutDirection LayoutDirection
    {
        get => Model.LayoutDirection;
        set
        {
            SetProperty(ref Model.LayoutDirection, value);
            OnPropertyChanged(nameof(IsSpacingVisible));
        }
    }

    public int Count
    {
        get => Model.Count;
        set
        {
            SetProperty(ref Model.Count, value);
            OnPropertyChanged(nameof(IsSpacingVisible));
        }
    }

    public double Spacing
    {
        get => Model.Spacing;
        set
        {
            value = MakeValuePositive(value);
            SetProperty(ref Model.Spacing, value);
        }
    }

    public double TopCover
    {
        get
        {
            //'Bottom Cover' jest nieaktywne, gdy wartość w polu kontrolnym 'Top cover' jest większa od 0 oraz wartość w polu kontrolnym 'Bar shape' jest równa '003_Straight'.
            if (Model.BottomCover > 0 && Model.BarShape == BarShape.Straight)
            {
                // This getter writes to the model. If both covers are above zero on a straight
                // bar, the cover whose getter runs first is zeroed and the other survives.
                Model.TopCover = 0;
            }
            return Model.TopCover;
        }
        set
        {
            value = MakeValuePositive(value);
            SetProperty(ref Model.TopCover, value);

            // Setting TopCover to 25 on a straight bar notifies BottomCover. The BottomCover
            // getter then sees TopCover > 0 and zeroes BottomCover.
            if (value > 0 && Model.BarShape == BarShape.Straight)
            {
                OnPropertyChanged(nameof(BottomCover));
            }

        }
    }

    public double BottomCover
    {
        get
        {
            //'Top Cover' jest nieaktywne, gdy wartość w polu kontrolnym 'Bottom cover' jest większa od 0 oraz wartość w polu kontrolnym 'Bar shape' jest równa '003_Straight'.
            if (Model.TopCover > 0 && Model.BarShape == BarShape.Straight)
            {
                Model.BottomCover = 0;
            }
            return Model.BottomCover;
        }
        set
        {
            value = MakeValuePositive(value);
            SetProperty(ref Model.BottomCover, value);

            // The same exchange happens in reverse: a positive bottom cover makes the TopCover
            // getter reset the top cover to 0.
            if (value > 0 && Model.BarShape == BarShape.Straight)
            {
                OnPropertyChanged(nameof(TopCover));
            }

        }
    }

    public double LeftCover
    {
        get => Model.LeftCover;
        set
        {
            value = MakeValuePositive(value);
            SetProperty(ref Model.LeftCover, value);
        }
    }

    public double RightCover
    {
        get => Model.RightCover;
        set
        {
            value = MakeValuePositive(value);
            SetProperty(ref Model.RightCover, value);
        }
    }

    private double MakeValuePositive(double value)
    {
        // The result is never negative: -40 becomes 40, and 0 stays 0, so zero still passes
        // through.
        return Math.Abs(value);
    }
}
