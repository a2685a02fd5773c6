/*
 * Edits one set of rebar bar settings (bar type, start and end hook types, hook orientations and
 * rotations) on a RebarBarSettings model for the owner given at construction. Choices come from
 * OptionProvider lists, and a stored selection is matched to a list entry by Id or by Name,
 * falling back to the first entry when nothing matches. The hook-type list depends on RebarStyle,
 * so changing the style rebuilds the list and re-selects both hooks. Setters whose value really
 * changes publish an UpdateSettingsEvent through RebarEventAggregator when an aggregator exists.
 */
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using SolleRen.Common.Model;
using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Revit.ReinforcementTools.Events;
using SolleRen.Revit.ReinforcementTools.Forms.UI.Base;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.DataCollectors;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Common;
using SolleRen.Revit.ReinforcementTools.Services;
using System.Collections.Generic;
using System.Linq;
using OwnerProperty = SolleRen.Revit.ReinforcementTools.Enums.OwnerProperty;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Common
{
    public class RebarBarSettingsVM : ModelWrapperSimple<RebarBarSettings>, IRebarBarType
    {
        #region Private fields

        private List<DisplayModel> _rebarHookTypes;

        private bool _isRebarReset;

        private OwnerProperty _owner;

        #endregion

        /// <summary>
        /// A new OptionProvider is created on every read of this property.
        /// </summary>
        public OptionProvider OptionsCollection => new OptionProvider();

        public RebarBarSettingsVM(RebarBarSettings model, OwnerProperty owner) : base(model)
        {
            _owner = owner;
        }

        public RebarStyle RebarStyle
        {
            get => Model.RebarStyle;
            set
            {
                // Compared before SetProperty, because after the store the model already holds the
                // new value and the comparison would always come out false.
                var updated = Model.RebarStyle != value;

                _ = SetProperty(ref Model.RebarStyle, value);

                // Runs before the event so that the start and end hook selections already match
                // the new style. Their own setters may publish events as well.
                UpdateRebarHookTypes();

                RaiseUpdateSettingsEvent(updated);

                OnPropertyChanged(nameof(RebarHookTypes));
            }
        }

        public bool IsRebarReset
        {
            get => _isRebarReset;
            set => SetProperty(ref _isRebarReset, value);
        }
        /// <summary>
        /// Parses the running Revit version number; true for 2021 and later.
        /// </summary>
        public bool IsHookRotationEnabled => double.Parse(GlobalToolHelper.DocContainer.UiApp.Application.VersionNumber) >= 2021;
        public OwnerProperty Owner
        {
            get => _owner;
            set
            {
                _owner = value;
                OnPropertyChanged(nameof(Owner));
            }
        }

        #region Rebar bar settings

        public DisplayModel RebarBarType
        {
            get
            {
                var types = OptionsCollection.RebarBarTypes;

                // The dialog is built on every read, but it is shown below only when the stored
                // bar type is not found.
                var taskDialog = MessageGenerator.ShowTypeNoMatchWarning(Owner);

                // Matches by Id or by Name. When the model has no bar type, the ?. yields null in
                // both tests.
                var rebarBarType = types.FirstOrDefault(x => x.Id == Model.RebarBarType?.Id || x.Name == Model.RebarBarType?.Name);

                if (rebarBarType == null)
                {
                    // Falls back to the first offered type and sets the reset flag. If no types
                    // are offered, this is null and null is returned.
                    rebarBarType = types.FirstOrDefault();
                    IsRebarReset = true;
                    // Once the user ticks the dialog's verification box, AcceptAllWarnings stays
                    // true and later mismatches are reset without a dialog.
                    if (!MessageGenerator.AcceptAllWarnings)
                    {
                        taskDialog.Show();
                        MessageGenerator.AcceptAllWarnings = taskDialog.WasVerificationChecked();
                    }
                }

                return rebarBarType;
            }
            set
            {
                // value must not be null, because its Id and Name are copied into a new
                // PersistModel for both the comparison and the stored value.
                var updated = Model.RebarBarType != new PersistModel { Id = value.Id, Name = value.Name };
                _ = SetProperty(ref Model.RebarBarType, new PersistModel { Id = value.Id, Name = value.Name });
                IsRebarReset = !updated;
                RaiseUpdateSettingsEvent(updated);
            }
        }

        public DisplayModel RebarStartHookType
        {
            get
            {
                return GetRebarHookType(nameof(RebarStartHookType));
            }
            set
            {
                // Same copy-and-compare as the bar type setter; the event is published only when
                // the hook really changed.
                var updated = Model.RebarStartHookType != new PersistModel { Id = value.Id, Name = value.Name };
                _ = SetProperty(ref Model.RebarStartHookType, new PersistModel { Id = value.Id, Name = value.Name });
                RaiseUpdateSettingsEvent(updated);
            }
        }

        public DisplayModel RebarEndHookType
        {
            get
            {
                return GetRebarHookType(nameof(RebarEndHookType));
            }
            set
            {
                var updated = Model.RebarEndHookType != new PersistModel { Id = value.Id, Name = value.Name };
                _ = SetProperty(ref Model.RebarEndHookType, new PersistModel { Id = value.Id, Name = value.Name });
                RaiseUpdateSettingsEvent(updated);
            }
        }

        public RebarHookOrientation RebarStartHookOrientation
        {
            get => Model.RebarStartHookOrientation;
            set
            {
                var updated = Model.RebarStartHookOrientation != value;

                _ = SetProperty(ref Model.RebarStartHookOrientation, value);

                RaiseUpdateSettingsEvent(updated);
            }
        }

        public RebarHookOrientation RebarEndHookOrientation
        {
            get => Model.RebarEndHookOrientation;
            set
            {
                var updated = Model.RebarEndHookOrientation != value;

                _ = SetProperty(ref Model.RebarEndHookOrientation, value);

                RaiseUpdateSettingsEvent(updated);
            }
        }

        public double HookRotationAtStart
        {
            get => Model.HookRotationAtStart;
            set => SetProperty(ref Model.HookRotationAtStart, value);
        }

        public double HookRotationAtEnd
        {
            get => Model.HookRotationAtEnd;
            set => SetProperty(ref Model.HookRotationAtEnd, value);
        }

        /// <summary>
        /// The getter ignores _rebarHookTypes and rebuilds the list from RebarStyle on every read.
        /// </summary>
        public List<DisplayModel> RebarHookTypes
        {
            get
            {
                return GetRebarHookTypes();
            }
            set
            {
                _ = SetProperty(ref _rebarHookTypes, value);
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Example: Standard gives the standard hook list, StirrupTie gives the stirrup/tie list,
        /// and any other style gives a one-entry list holding only the no-hook value.
        /// </summary>
        private List<DisplayModel> GetRebarHookTypes()
        {
            if (Model.RebarStyle == RebarStyle.Standard)
            {
                return OptionProvider.GetStandardHookTypes();
            }
            else if (Model.RebarStyle == RebarStyle.StirrupTie)
            {
                return OptionProvider.GetStirrupTieHookTypes();
            }
            else
            {
                return new List<DisplayModel> { RebarBarCollector.NoHookValue };
            }
        }

        /// <summary>
        /// Any property name other than RebarStartHookType is treated as the end hook. When the
        /// stored hook is not in the current list, the first entry is returned, for example after a
        /// switch to a style whose list holds only the no-hook value.
        /// </summary>
        private DisplayModel GetRebarHookType(string property)
        {
            if (property == nameof(RebarStartHookType))
            {
                var types = GetRebarHookTypes();
                return types.FirstOrDefault(x => x.Id == Model.RebarStartHookType?.Id || x.Name == Model.RebarStartHookType?.Name)
                    ?? types.FirstOrDefault();
            }
            else
            {
                var types = GetRebarHookTypes();
                return types.FirstOrDefault(x => x.Id == Model.RebarEndHookType?.Id || x.Name == Model.RebarEndHookType?.Name) ?? types.FirstOrDefault();
            }
        }

        /// <summary>
        /// Assigning the start and end hooks through their setters writes the re-matched choices
        /// back into the model.
        /// </summary>
        private void UpdateRebarHookTypes()
        {
            RebarHookTypes = GetRebarHookTypes();
            RebarStartHookType = GetRebarHookType(nameof(RebarStartHookType));
            RebarEndHookType = GetRebarHookType(nameof(RebarEndHookType));
        }

        /// <summary>
        /// Does nothing when no aggregator is set or the value did not change, so re-assigning the
        /// same value publishes nothing.
        /// </summary>
        private void RaiseUpdateSettingsEvent(bool updated)
        {
            if (RebarEventAggregator.EventAggregator != null && updated)
            {
                RebarEventAggregator.EventAggregator.GetEvent<UpdateSettingsEvent>().Publish(new UpdateSettingsPayload { IsRebarBarSettingsUpdated = true });
            }
        }

        /// <summary>
        /// Publishes the model's current RebarStyle under the same two conditions.
        /// </summary>
        private void RaiseUpdateRebarStyleEvent(bool updated)
        {
            if (RebarEventAggregator.EventAggregator != null && updated)
            {
                RebarEventAggregator.EventAggregator.GetEvent<UpdateRebarStyleEvent>()
                    .Publish(new UpdateRebarStylePayload { RebarStyle = Model.RebarStyle });
            }
        }
        #endregion
    }
}
