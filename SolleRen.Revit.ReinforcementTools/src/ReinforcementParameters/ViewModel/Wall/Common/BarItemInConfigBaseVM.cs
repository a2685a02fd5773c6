/*
 * Adapts one bar configuration record for WPF binding. Plain properties read and write fields of
 * the wrapped model through SetProperty. The visibility and state flags are recomputed from model
 * fields on every read. Those computed properties have no setters that notify, so the setters of
 * Count, LayerSide and CoverSide raise change notifications for them and the view reads them
 * again. RebarBarType maps the stored id and name onto the option list from OptionProvider. When
 * nothing matches, it falls back to the first option, flags the reset and warns the user.
 */
using SolleRen.Common.Model;
using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Revit.ReinforcementTools.Forms.UI.Base;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Common;
using SolleRen.Revit.ReinforcementTools.Services;
using Autodesk.Revit.UI;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;


namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall.Common
{
    public class BarItemInConfigBaseVM : ModelWrapperSimple<BarItemInConfigBase>, IRebarBarType, INotifyPropertyChanged
    {
        /// <summary>
        /// Set in the constructor without notification, and passed to the warning dialog builder
        /// each time RebarBarType is read.
        /// </summary>
        private OwnerProperty _owner;
        private bool _isRebarReset;
        private bool _rebarNotSelected;
        private bool _isSelectedInUi;
        private bool _isEnabled;
        private Visibility _layerSideVisibility;
        private Visibility _layerSideTextVisibility;
        private Visibility _interiorCoverVisibility;
        private Visibility _exteriorCoverVisibility;
        /// <summary>
        /// Cached option list, filled from OptionsCollection on the first read of RebarBarType and
        /// reused after that.
        /// </summary>
        private List<DisplayModel> _rebarBarTypes;
        public OptionProvider OptionsCollection { get; }

        public OwnerProperty Owner
        {
            get { return _owner; }
            set { SetProperty(ref _owner, value); }
        }

        public bool IsRebarReset
        {
            get { return _isRebarReset; }
            set { SetProperty(ref _isRebarReset, value); }
        }

        public bool RebarNotSelected
        {
            get
            {
                // True when the stored type name equals the localized "Select from list"
                // placeholder. The getter overwrites the backing field on every read, so a value
                // written through the setter lasts only until the next read.
                if (Model.RebarBarType.Name == Ac.Mui.Localization.GetString("labelSelectFromList", "Select from list"))
                {
                    _rebarNotSelected = true;
                }
                else
                {
                    _rebarNotSelected = false;
                }
                return _rebarNotSelected;
            }
            set { SetProperty(ref _rebarNotSelected, value); }
        }

        public bool IsSelectedInUi
        {
            get
            {
                return _isSelectedInUi;
            }
            set { SetProperty(ref _isSelectedInUi, value); }
        }        

        public bool IsEnabled
        {
            get
            {
                // A bar count of zero disables the item, and any other count enables it, negatives
                // included; the result is recomputed on each read.
                if (Model.Count == 0)
                {
                    _isEnabled = false;
                }
                else
                {
                    _isEnabled = true;
                }
                return _isEnabled;
            }
            set { SetProperty(ref _isEnabled, value); }
        }

        public Visibility LayerSideVisibility
        {
            get
            {
                // At a count of 2 the side picker is hidden, and LayerSideTextVisibility, its
                // exact inverse, shows the fixed "External and Internal" text instead.
                if (Model.Count == 2)
                {
                    _layerSideVisibility = Visibility.Hidden;
                }
                else
                {
                    _layerSideVisibility = Visibility.Visible;
                }
                return _layerSideVisibility;
            }
        }

        public Visibility LayerSideTextVisibility
        {
            get
            {
                if (Model.Count == 2)
                {
                    _layerSideTextVisibility = Visibility.Visible;
                }
                else
                {
                    _layerSideTextVisibility = Visibility.Hidden;
                }
                return _layerSideTextVisibility;
            }
        }

        public Visibility InteriorCoverVisibility
        {
            get
            {
                // In effect, this is shown for a count of 2 or when LayerSide or CoverSide is
                // Internal. Example: with count 1, LayerSide External and CoverSide Internal, both
                // the interior and the exterior covers are shown.
                if (Model.Count == 2)
                {
                    _interiorCoverVisibility = Visibility.Visible;
                }
                else if (Model.LayerSide == LayerSideName.Internal || Model.CoverSide == LayerSideName.Internal
                      || (Model.LayerSide == LayerSideName.Internal && Model.CoverSide == LayerSideName.Default))
                {
                    _interiorCoverVisibility = Visibility.Visible;
                }
                else
                {
                    _interiorCoverVisibility = Visibility.Hidden;
                }
                return _interiorCoverVisibility;
            }
        }

        public Visibility ExteriorCoverVisibility
        {
            get
            {
                // Mirrors InteriorCoverVisibility for External. With count 1 and both sides
                // Default, both covers are hidden.
                if (Model.Count == 2)
                {
                    _exteriorCoverVisibility = Visibility.Visible;
                }
                else if (Model.LayerSide == LayerSideName.External || Model.CoverSide == LayerSideName.External
                      || (Model.LayerSide == LayerSideName.External && Model.CoverSide == LayerSideName.Default))
                {
                    _exteriorCoverVisibility = Visibility.Visible;
                }
                else
                {
                    _exteriorCoverVisibility = Visibility.Hidden;
                }
                return _exteriorCoverVisibility;
            }
        }

        public int Count
        {
            get { return Model.Count; }
            set
            {
                // Model.Count is a model field passed by reference, so SetProperty writes it
                // directly. The five notifications follow because those properties are computed
                // from Count only when they are read.
                SetProperty(ref Model.Count, value);
                OnPropertyChanged(nameof(IsEnabled));
                OnPropertyChanged(nameof(LayerSideVisibility));
                OnPropertyChanged(nameof(LayerSideTextVisibility));
                OnPropertyChanged(nameof(InteriorCoverVisibility));
                OnPropertyChanged(nameof(ExteriorCoverVisibility));
            }
        }

        public DisplayModel RebarBarType
        {
            get
            {
                // Options are fetched once and cached. The dialog is built on every read but shown
                // only on a mismatch.
                _rebarBarTypes = _rebarBarTypes ?? OptionsCollection.RebarBarTypes;
                TaskDialog message = MessageGenerator.ShowTypeNoMatchWarning(Owner);

                // Matches on id or name, so a stored type whose id differs still resolves by name.
                // With a null stored type, both comparisons are made against null.
                DisplayModel selectedRebarType = _rebarBarTypes.FirstOrDefault(x => (x.Id == Model.RebarBarType?.Id) || (x.Name == Model.RebarBarType?.Name));
                if (selectedRebarType == null)
                {
                    // With no match, this falls back to the first option (null if the list is
                    // empty) and flags the reset. After the user ticks the dialog's verification
                    // box, MessageGenerator.AcceptAllWarnings stays true and later mismatches skip
                    // the dialog.
                    selectedRebarType = _rebarBarTypes.FirstOrDefault();
                    IsRebarReset = true;

                    if (!MessageGenerator.AcceptAllWarnings)
                    {
                        message.Show();
                        MessageGenerator.AcceptAllWarnings = message.WasVerificationChecked();
                    }
                }
                // RebarNotSelected depends on the stored type name, so the view is told to read it
                // again after each resolution.
                OnPropertyChanged(nameof(RebarNotSelected));
                return selectedRebarType;
            }

            set
            {
                // Id and name are copied into a new PersistModel, so the model never holds the
                // DisplayModel instance. A null value throws here.
                PersistModel newRebarBarType = new PersistModel { Id = value.Id, Name = value.Name };
                // IsRebarReset receives the negation of this comparison, so it is true only when
                // the comparison reports the new type as equal to the stored one.
                bool isRebarReset = Model.RebarBarType != newRebarBarType;
                SetProperty(ref Model.RebarBarType, newRebarBarType);

                IsRebarReset = !isRebarReset;
                OnPropertyChanged(nameof(RebarNotSelected));
            }
        }

        public bool BendBarsAtEdge
        {
            get => Model.BendBarsAtEdge;
            set => SetProperty(ref Model.BendBarsAtEdge, value);
        }
        public string LayerSideExtInt
        {
            get
            {
                return Ac.Mui.Localization.GetString("globalCaptionExternalAndInternal", "External and Internal");
            }
        }

        public LayerSideName LayerSide
        {
            get => Model.LayerSide;
            set
            {
                SetProperty(ref Model.LayerSide, value);
                OnPropertyChanged(nameof(InteriorCoverVisibility));
                OnPropertyChanged(nameof(ExteriorCoverVisibility));
            }
        }
        public double EdgeCover
        {
            get => Model.EdgeCover;
            set
            {
                // Only EdgeCover is normalized in this class: -25 is stored as 25, while
                // InteriorCover, ExteriorCover and EndCover are stored as given.
                value = MakeValuePositive(value);
                SetProperty(ref Model.EdgeCover, value);
            }
        }
        public double InteriorCover
        {
            get => Model.InteriorCover;
            set => SetProperty(ref Model.InteriorCover, value);
        }

        public double ExteriorCover
        {
            get => Model.ExteriorCover;
            set => SetProperty(ref Model.ExteriorCover, value);
        }

        public double EndCover
        {
            get => Model.EndCover;
            set => SetProperty(ref Model.EndCover, value);
        }

        public LayerSideName CoverSide
        {
            get => Model.CoverSide;
            set
            {
                SetProperty(ref Model.CoverSide, value);
                OnPropertyChanged(nameof(InteriorCoverVisibility));
                OnPropertyChanged(nameof(ExteriorCoverVisibility));
            }
        }

        public BarItemInConfigBaseVM(BarItemInConfigBase model, OwnerProperty owner) : base(model)
        {
            // Each view model gets its own OptionProvider. The owner is assigned to the field
            // directly, so no change notification is raised during construction.
            OptionsCollection = new OptionProvider();
            _owner = owner;
        }
        protected double MakeValuePositive(double value)
        {
            return Math.Abs(value);
        }

    }
}
