using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Ac.Mui;
using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Revit.ReinforcementTools.Forms.UI.Base;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.FabricSheet;
using SolleRen.Revit.ReinforcementTools.Services;
using Autodesk.Revit.DB.Structure;
using SolleRen.Common.Model;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall.FabricSheet;

/// <summary>
/// The wrapper that serves as a bridge between the existing FabricSheetItemInConfig class and any potential WPF UI.
/// </summary>
public class FabricSheetItemInConfigVM : ModelWrapperSimple<FabricSheetItemInConfig>, IRebarBarType, INotifyPropertyChanged
{
    private OwnerProperty _owner;
    private bool _isRebarReset;
    private bool _rebarNotSelected;
    private bool _isSelectedInUi;
    private List<DisplayModel>? _rebarBarTypes;

    /// <summary>
    /// .ctor
    /// </summary>
    public FabricSheetItemInConfigVM(FabricSheetItemInConfig model, OwnerProperty owner) : base(model)
    {
        OptionsCollection = new OptionProvider();
        _owner = owner;
    }

    /// <summary>
    /// Property holds the many Display model options that are used to display lists in the ui form
    /// </summary>
    public OptionProvider OptionsCollection { get; }

    /// <summary>
    /// Gets or sets owner of current item
    /// </summary>
    public OwnerProperty Owner
    {
        get => _owner;
        set => SetProperty(ref _owner, value);
    }

    /// <summary>
    /// Property indicate that rebar bar type is not match and must be reset.
    /// </summary>
    public bool IsRebarReset
    {
        get => _isRebarReset;
        set => SetProperty(ref _isRebarReset, value);
    }

    /// <summary>
    /// Property indicate that rebar has no suitable type and must be selected by the user
    /// </summary>
    public bool RebarNotSelected
    {
        get
        {
            // True only when the stored type name equals the localized placeholder text, so the
            // check follows the current UI language.
            if (Model.RebarBarType.Name == Localization.GetString("labelSelectFromList", "Select from list"))
            {
                _rebarNotSelected = true;
            }
            else
            {
                _rebarNotSelected = false;
            }
            
            return _rebarNotSelected;
        }
        set => SetProperty(ref _rebarNotSelected, value);
    }

    /// <summary>
    /// Property indicate that is selected by user in ui and eligible for editing
    /// </summary>
    public bool IsSelectedInUi
    {
        get => _isSelectedInUi;
        set => SetProperty(ref _isSelectedInUi, value);
    }

    /// <inheritdoc/>
    public DisplayModel RebarBarType
    {
        get
        {
            // The option list is fetched once and cached for the life of this item, so later
            // changes to the provider's list are not seen here.
            _rebarBarTypes ??= OptionsCollection.FabricSheetTypes!;
            var warnDialog = MessageGenerator.ShowTypeNoMatchWarning(Owner);

            // A stored type matches an option by id or by name, so a type whose id changed but
            // whose name survived is still found.
            var bt = _rebarBarTypes.FirstOrDefault(x => x.Id == Model.RebarBarType?.Id || x.Name == Model.RebarBarType?.Name);

            // With no match the first option is shown instead and the item is flagged as reset;
            // the stored model value is left as it was until the user picks a type.
            if (bt is null)
            {
                bt = _rebarBarTypes.FirstOrDefault(); 
                IsRebarReset = true;

                // Once the user ticks the verification box, later mismatches on any item skip the
                // dialog, because the flag is static on the generator.
                if (!MessageGenerator.AcceptAllWarnings)
                {
                    warnDialog.Show();
                    MessageGenerator.AcceptAllWarnings = warnDialog.WasVerificationChecked();
                }
            }

            // The "not selected" state depends on the stored name, so it is re-raised on every
            // read of the type.
            OnPropertyChanged("RebarNotSelected");

            return bt;
        }
        set
        {
            var val = new PersistModel { Id = value.Id, Name = value.Name };
            // A different stored value means the user made a real choice, which clears the reset
            // flag; re-selecting the same value leaves it set.
            var isReset = Model.RebarBarType != val; 

            SetProperty(ref Model.RebarBarType, val);

            IsRebarReset = !isReset;
            OnPropertyChanged("RebarNotSelected");
        }
    }
    
    /// <summary>
    /// Property holds the value of the major bar of the structural fabric area
    /// </summary>
    public MajorRebar MajorBar
    {
        get => Model.MajorBar;
        set => SetProperty(ref Model.MajorBar, value);
    }

    /// <summary>
    /// Position to lap splice the ends of the fabric sheet in relation to other sheets meets.
    /// Overlap: The sheet will lap spliced with the sheet above or to the right of it.
    /// Underlap: The sheet will lap spliced with the sheet below or to the left of it.
    /// </summary>
    public FabricLapSplicePosition LapSplicePosition
    {
        get => Model.LapSplicePosition;
        set => SetProperty(ref Model.LapSplicePosition, value);
    }

    /// <summary>
    /// Cover distance from the exterior reference face of the wall. Set either this property or the interior cover to
    /// properly position the shape visibility control. 
    /// </summary>
    public double ExteriorCover
    {
        get => Model.ExteriorCover;
        set
        {
            // Covers are kept non-negative: a typed -25 is stored as 25.
            value = MakeValuePositive(value);

            SetProperty(ref Model.ExteriorCover, value);

            // Exterior and interior cover are mutually exclusive: a positive value here zeroes the
            // other side and notifies the UI. Setting 0 leaves the other side unchanged.
            if (value > 0)
            {
                Model.InteriorCover = 0;
                OnPropertyChanged(nameof(InteriorCover));
            }
        }
    }

    /// <summary>
    /// Cover distance from the interior reference face of the wall. Set either this property or the exterior cover to 
    /// properly position the shape visibility control. 
    /// </summary>
    public double InteriorCover
    {
        get => Model.InteriorCover;
        set
        {
            value = MakeValuePositive(value);

            SetProperty(ref Model.InteriorCover, value);

            // Mirror of the exterior cover rule: a positive interior cover zeroes the exterior
            // cover.
            if (value > 0)
            {
                Model.ExteriorCover = 0;
                OnPropertyChanged(nameof(ExteriorCover));
            }
        }
    } 
    
    /// <summary>
    /// Lap splice length along the major direction wires; stored as entered, with no sign
    /// correction.
    /// </summary>
    public double MajorLapSpliceLength
    {
        get => Model.MajorLapSpliceLength;
        set => SetProperty(ref Model.MajorLapSpliceLength, value);
    }
    
    /// <summary>
    /// Lap splice length along the minor direction wires; stored as entered, with no sign
    /// correction.
    /// </summary>
    public double MinorLapSpliceLength
    {
        get => Model.MinorLapSpliceLength;
        set => SetProperty(ref Model.MinorLapSpliceLength, value);
    }
    
    /// <summary>
    /// Reinforcement type major direction
    /// </summary>
    public MajorRebar SheetLayoutDirection
    {
        get => Model.SheetLayoutDirection;
        set => SetProperty(ref Model.SheetLayoutDirection, value);
    }

    /// <summary>
    /// The horizontal (of major direction wires) spacing rule used to lay out the fabric sheets.
    /// </summary>
    public FabricSheetAlignment HorLayoutRule
    {
        get => Model.HorLayoutRule;
        set => SetProperty(ref Model.HorLayoutRule, value);
    }
    
    /// <summary>
    /// The vertical (of minor direction wires) spacing rule used to lay out the fabric sheets.
    /// </summary>
    public FabricSheetAlignment VerLayoutRule
    {
        get => Model.VerLayoutRule;
        set => SetProperty(ref Model.VerLayoutRule, value);
    }
    
    /// <summary>
    /// Reinforcement cover layer side name is interior or exterior
    /// </summary>
    public LayerSideName CoverSide
    {
        get => Model.CoverSide;
        set => SetProperty(ref Model.CoverSide, value);
    }

    /// <summary>
    /// Returns the absolute value, for example -12.5 becomes 12.5 and 0 stays 0.
    /// </summary>
    private double MakeValuePositive(double value)
    {
        return value = value >= 0 ? value : value * (-1);
    }
}
