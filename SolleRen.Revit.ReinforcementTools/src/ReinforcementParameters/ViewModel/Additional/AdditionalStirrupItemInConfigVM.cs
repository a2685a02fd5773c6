/*
 * Lets a view edit an additional stirrup model by casting the shared Model to
 * AdditionalStirrupItemInConfig and writing its fields through SetProperty. The layout type
 * controls three fractions, L1, L2 and L3. Choosing a layout resets them to fixed presets. Editing
 * L1 or L2 under ThreeSteps or OneStep recomputes the others, so the three stay within 0..1 and
 * add up to one. Hook types are looked up against OptionProvider's list on every read, and the
 * first option is used when the stored hook has no match. Setters that write dependent model
 * fields directly raise the change notifications for those properties themselves.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Additional;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Additional
{
    public class AdditionalStirrupItemInConfigVM : ItemInConfigVM
    {
        #region Fields

        private List<SolleRen.Common.Model.DisplayModel> _rebarHookTypes;

        #endregion Fields

        /// <summary>
        /// These are the only shapes offered for selection: OShape and UShape.
        /// </summary>
        public List<BarShape> BarShapes { get; } = new List<BarShape> { BarShape.OShape, BarShape.UShape };

        // Constructors
        public AdditionalStirrupItemInConfigVM(AdditionalStirrupItemInConfig model, OwnerProperty owner) : base(model, owner)
        {
        }

        public bool IsL3Enabled { get; }
        /// <summary>
        /// These flags are computed from the model on each read, so the LayoutType setter has to
        /// raise notifications for them. Step L1 and Step L3 are enabled only for ThreeSteps, and
        /// Centered only for OneStep.
        /// </summary>
        public bool IsStepL1Enabled => ((AdditionalStirrupItemInConfig)Model).LayoutType == BarLayoutType.ThreeSteps;
        public bool IsStepL3Enabled => ((AdditionalStirrupItemInConfig)Model).LayoutType == BarLayoutType.ThreeSteps;
        public bool IsCenteredEnabled => ((AdditionalStirrupItemInConfig)Model).LayoutType == BarLayoutType.OneStep;

        // Properties
        public SolleRen.Common.Model.DisplayModel RebarBarTypeShow => new SolleRen.Common.Model.DisplayModel() { Id = Model.RebarBarType.Id, Name = Model.RebarBarType.Name };

        public BarShape BarShape
        {
            get => ((AdditionalStirrupItemInConfig)Model).BarShape;
            set => SetProperty(ref ((AdditionalStirrupItemInConfig)Model).BarShape, value);
        }

        /// <summary>
        /// The getter calls OptionProvider on every read, so the list always reflects the current
        /// options.
        /// </summary>
        public List<SolleRen.Common.Model.DisplayModel> RebarHookTypes
        {
            get => GetRebarHookTypes();
            set => SetProperty(ref _rebarHookTypes, value);
        }

        public SolleRen.Common.Model.DisplayModel StartHookType
        {
            get => GetRebarHookType("StartHookType");
            // The setter copies Id and Name into a new PersistModel, so the model keeps its own
            // record rather than the option object shown in the list.
            set => SetProperty(ref ((AdditionalStirrupItemInConfig)Model).StartHookType, new PersistModel() { Id = value.Id, Name = value.Name });
        }

        public SolleRen.Common.Model.DisplayModel EndHookType
        {
            get => GetRebarHookType("EndHookType");
            set => SetProperty(ref ((AdditionalStirrupItemInConfig)Model).EndHookType, new PersistModel() { Id = value.Id, Name = value.Name });
        }

        public double Length
        {
            get => ((AdditionalStirrupItemInConfig)Model).Length;
            set
            {
                // MakeValuePositive from the base class normalizes the input before it is stored.
                // The Cover and step properties work the same way.
                value = MakeValuePositive(value);
                SetProperty(ref ((AdditionalStirrupItemInConfig)Model).Length, value);
            }
        }

        public double Cover
        {
            get => ((AdditionalStirrupItemInConfig)Model).Cover;
            set
            {
                value = MakeValuePositive(value);
                SetProperty(ref ((AdditionalStirrupItemInConfig)Model).Cover, value);
            }
        }

        public BarLayoutType LayoutType
        {
            get => ((AdditionalStirrupItemInConfig)Model).LayoutType;
            set
            {
                // The layout is stored first, and then the fractions are overwritten with a
                // preset. They are written straight to the model fields, so the clamping and
                // rebalancing in the L1 and L2 setters does not run here.
                SetProperty(ref ((AdditionalStirrupItemInConfig)Model).LayoutType, value);

                // Presets are ThreeSteps 0.25/0.50/0.25 and OneStep 0/1/0. Any other layout, such
                // as OneBar, gets 1/1/0.
                if (value == BarLayoutType.ThreeSteps)
                {
                    ((AdditionalStirrupItemInConfig)Model).L1 = 0.25;
                    ((AdditionalStirrupItemInConfig)Model).L2 = 0.50;
                    ((AdditionalStirrupItemInConfig)Model).L3 = 0.25;
                }
                else if (value == BarLayoutType.OneStep)
                {
                    ((AdditionalStirrupItemInConfig)Model).L1 = 0;
                    ((AdditionalStirrupItemInConfig)Model).L2 = 1;
                    ((AdditionalStirrupItemInConfig)Model).L3 = 0;
                }
                else
                {
                    ((AdditionalStirrupItemInConfig)Model).L1 = 1;
                    ((AdditionalStirrupItemInConfig)Model).L2 = 1;
                    ((AdditionalStirrupItemInConfig)Model).L3 = 0;
                }
                // These notifications are needed because L1 to L3 and Centered changed without
                // passing through their own setters, and the enabled flags depend on the new
                // layout.
                OnPropertyChanged(nameof(IsStepL1Enabled));
                OnPropertyChanged(nameof(IsStepL3Enabled));
                OnPropertyChanged(nameof(L1));
                OnPropertyChanged(nameof(L2));
                OnPropertyChanged(nameof(L3));
                OnPropertyChanged(nameof(IsCenteredEnabled));
                OnPropertyChanged(nameof(Centered));
            }
        }

        public double L1
        {
            get => ((AdditionalStirrupItemInConfig)Model).L1;
            set
            {
                // For OneBar, any positive input snaps to 1 and clears L3. Zero or a negative
                // input is kept as is and sets L3 to 1. L2 is not touched.
                if (LayoutType == BarLayoutType.OneBar)
                {
                    if (value > 0)
                    {
                        value = 1;
                        ((AdditionalStirrupItemInConfig)Model).L3 = 0;
                    }
                    else
                    {
                        ((AdditionalStirrupItemInConfig)Model).L3 = 1;
                    }
                }
                else if (LayoutType == BarLayoutType.ThreeSteps)
                {
                    // For ThreeSteps, the value is clamped and the remainder is split between L2
                    // and L3. L3 takes whatever rounding leaves over. For example, L1 = 0.25 gives
                    // L2 = Math.Round(0.375, 2) = 0.38 and L3 = 0.37.
                    value = CheckNumberRange(value);

                    // A full-length L1 leaves no room, so both other segments become zero.
                    if (value == 1)
                    {
                        ((AdditionalStirrupItemInConfig)Model).L2 = 0;
                        ((AdditionalStirrupItemInConfig)Model).L3 = 0;
                    }
                    else
                    {
                        ((AdditionalStirrupItemInConfig)Model).L2 = Math.Round((double)(1 - value) / 2, 2);
                        ((AdditionalStirrupItemInConfig)Model).L3 = Math.Round((double)(1 - value - L2), 2);
                    }
                }
                else
                {
                    // For OneStep and any other layout, L2 takes the whole remainder. L3 is then
                    // computed as 1 - value - L2, which rounds to 0.
                    value = CheckNumberRange(value);

                    if (value == 1)
                    {
                        ((AdditionalStirrupItemInConfig)Model).L2 = 0;
                        ((AdditionalStirrupItemInConfig)Model).L3 = 0;
                    }
                    else
                    {
                        ((AdditionalStirrupItemInConfig)Model).L2 = Math.Round((double)(1 - value), 2);
                        ((AdditionalStirrupItemInConfig)Model).L3 = Math.Round((double)(1 - value - L2), 2);
                    }
                }
                // L1 is stored last. The L2 and L3 calculations above use the incoming value, not
                // the stored L1. L2 and L3 were written directly, so their notifications are
                // raised here.
                SetProperty(ref ((AdditionalStirrupItemInConfig)Model).L1, value);
                OnPropertyChanged(nameof(L2));
                OnPropertyChanged(nameof(L3));
            }
        }

        public double L2
        {
            get => ((AdditionalStirrupItemInConfig)Model).L2;
            set
            {
                // For ThreeSteps, L2 is capped so that L1 + L2 does not exceed 1, and L3 takes the
                // remainder. For example, L1 = 0.7 with an input of 0.5 stores L2 = 0.3 and L3 =
                // 0.
                if (LayoutType == BarLayoutType.ThreeSteps)
                {
                    value = CheckNumberRange(value);
                    if (L1 + value > 1)
                    {
                        value = 1 - L1;
                        ((AdditionalStirrupItemInConfig)Model).L3 = 0;
                    }
                    else
                    {
                        ((AdditionalStirrupItemInConfig)Model).L3 = Math.Round((double)(1 - value - L1), 2);
                    }
                }
                else if (LayoutType == BarLayoutType.OneStep)
                {
                    value = CheckNumberRange(value);

                    // In OneStep, choosing the full length for L2 clears both L1 and L3.
                    if (value == 1)
                    {
                        ((AdditionalStirrupItemInConfig)Model).L1 = 0;
                        ((AdditionalStirrupItemInConfig)Model).L3 = 0;
                    }
                    else if (L1 + value > 1)
                    {
                        // Here the value is capped at 1 - L1, so the L3 computed below comes out
                        // as 0.
                        value = 1 - L1;
                        ((AdditionalStirrupItemInConfig)Model).L3 = Math.Round((double)(1 - value - L1), 2);
                    }
                    else
                    {
                        ((AdditionalStirrupItemInConfig)Model).L3 = Math.Round((double)(1 - value - L1), 2);
                    }
                }
                else
                {
                    // For other layouts, L2 is only rounded to a whole number. L1 and L3 stay as
                    // they are.
                    value = Math.Round(value, 0);
                }
                SetProperty(ref ((AdditionalStirrupItemInConfig)Model).L2, value);
                // L1 is notified as well as L3 because the OneStep branch can set L1 to zero.
                OnPropertyChanged(nameof(L1));
                OnPropertyChanged(nameof(L3));
            }
        }

        public double L3
        {
            get => ((AdditionalStirrupItemInConfig)Model).L3;
            // Setting L3 stores it as given and does not rebalance L1 or L2.
            set => SetProperty(ref ((AdditionalStirrupItemInConfig)Model).L3, value);
        }

        public double StepL1
        {
            get => ((AdditionalStirrupItemInConfig)Model).StepL1;
            set
            {
                value = MakeValuePositive(value);
                SetProperty(ref ((AdditionalStirrupItemInConfig)Model).StepL1, value);
            }
        }

        public double StepL2
        {
            get => ((AdditionalStirrupItemInConfig)Model).StepL2;
            set
            {
                value = MakeValuePositive(value);
                SetProperty(ref ((AdditionalStirrupItemInConfig)Model).StepL2, value);
            }
        }

        public double StepL3
        {
            get => ((AdditionalStirrupItemInConfig)Model).StepL3;
            set
            {
                value = MakeValuePositive(value);
                SetProperty(ref ((AdditionalStirrupItemInConfig)Model).StepL3, value);
            }
        }

        public bool Centered
        {
            get => ((AdditionalStirrupItemInConfig)Model).Centered;
            set => SetProperty(ref ((AdditionalStirrupItemInConfig)Model).Centered, value);
        }

        //Methods
        private List<SolleRen.Common.Model.DisplayModel> GetRebarHookTypes()
        {
            return OptionProvider.GetStirrupTieHookTypes();
        }

        private SolleRen.Common.Model.DisplayModel GetRebarHookType(string property)
        {
            if (property == "StartHookType")
            {
                // The stored hook matches an option by either Id or Name. When nothing matches,
                // the first option is returned, or null if the list is empty.
                return GetRebarHookTypes().FirstOrDefault(x => x.Id == ((AdditionalStirrupItemInConfig)Model).StartHookType?.Id || x.Name == ((AdditionalStirrupItemInConfig)Model).StartHookType?.Name) ?? GetRebarHookTypes().FirstOrDefault();
            }
            else
            {
                return GetRebarHookTypes().FirstOrDefault(x => x.Id == ((AdditionalStirrupItemInConfig)Model).EndHookType?.Id || x.Name == ((AdditionalStirrupItemInConfig)Model).EndHookType?.Name) ?? GetRebarHookTypes().FirstOrDefault();
            }
        }

        /// <summary>
        /// Clamps the value to the range 0..1 and rounds it to two decimals. Only in-range values
        /// are rounded: -0.2 becomes 0, 1.234 becomes 1, and 0.456 becomes 0.46.
        /// </summary>
        private double CheckNumberRange(double value)
        {
            double valueMax = 1;
            double valueMin = 0;

            if (value < valueMin)
            {
                value = valueMin;
            }
            else if (value > valueMax)
            {
                value = valueMax;
            }
            else
            {
                value = Math.Round(value, 2);
            }
            return value;
        }
    }
}
