using System;
using System.Collections.Generic;
using System.Linq;
using SolleRen.Common.Model;
using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Revit.ReinforcementTools.Forms.UI.Base;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model;
using SolleRen.Revit.ReinforcementTools.Services;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModel
{
    /// <summary>
    /// Base of the view models of one bar entry (a row of main bars, a stirrup, a connection bar):
    /// the bar type, and the owner the entry belongs to.
    /// </summary>
    public class ItemInConfigVM : ModelWrapperSimple<ItemInConfig>, IRebarBarType
    {
        /// <summary>
        /// The owner of the entry; derived view models read it to tell beams, columns and walls
        /// apart.
        /// </summary>
        protected OwnerProperty ks;

        private bool _isRebarReset;
        private bool _isSelectedInUi;
        private List<DisplayModel> _rebarBarTypes;

        public ItemInConfigVM(ItemInConfig model, OwnerProperty owner) : base(model)
        {
            ks = owner;
            OptionsCollection = new OptionProvider();
        }

        public OptionProvider OptionsCollection { get; }

        public OwnerProperty Owner
        {
            get => ks;
            set => SetProperty(ref ks, value);
        }

        public bool IsRebarReset
        {
            get => _isRebarReset;
            set => SetProperty(ref _isRebarReset, value);
        }

        public bool IsSelectedInUi
        {
            get => _isSelectedInUi;
            set => SetProperty(ref _isSelectedInUi, value);
        }

        /// <summary>
        /// True while the entry still has the "Select from list" placeholder.
        /// </summary>
        public bool RebarNotSelected =>
            Model.RebarBarType?.Name == Ac.Mui.Localization.GetString("labelSelectFromList", "Select from list");

        /// <summary>
        /// The stored bar type among the document's bar types, matched by Id or Name. With no
        /// match the first type is shown, the entry is flagged as reset and the mismatch warning is
        /// shown, unless the user already accepted all warnings.
        /// </summary>
        public DisplayModel RebarBarType
        {
            get
            {
                _rebarBarTypes = _rebarBarTypes ?? OptionsCollection.RebarBarTypes;

                DisplayModel result = _rebarBarTypes.FirstOrDefault(x =>
                    x.Id == Model.RebarBarType?.Id || x.Name == Model.RebarBarType?.Name);

                if (result == null)
                {
                    result = _rebarBarTypes.FirstOrDefault();
                    IsRebarReset = true;

                    if (!MessageGenerator.AcceptAllWarnings)
                    {
                        var warning = MessageGenerator.ShowTypeNoMatchWarning(Owner);
                        warning.Show();
                        MessageGenerator.AcceptAllWarnings = warning.WasVerificationChecked();
                    }
                }

                OnPropertyChanged(nameof(RebarNotSelected));
                return result;
            }
            set
            {
                if (value == null)
                {
                    return;
                }

                var changed = Model.RebarBarType?.Id != value.Id || Model.RebarBarType?.Name != value.Name;
                SetProperty(ref Model.RebarBarType, new PersistModel { Id = value.Id, Name = value.Name });
                // A bar type picked by the user is no longer a reset one.
                IsRebarReset = !changed && IsRebarReset;
                OnPropertyChanged(nameof(RebarNotSelected));
            }
        }

        public double StartOffset
        {
            get => Model.StartOffset;
            set => SetProperty(ref Model.StartOffset, value);
        }

        public double EndOffset
        {
            get => Model.EndOffset;
            set => SetProperty(ref Model.EndOffset, value);
        }

        /// <summary>
        /// Negative input is flipped rather than rejected, e.g. -25 becomes 25.
        /// </summary>
        protected double MakeValuePositive(double value)
        {
            return Math.Abs(value);
        }
    }
}
