/*
 * Edits one corbel bar row, exposing the bar type, hook types, row position, count, offsets and
 * lengths of a ColumnCorbelItemInConfig and writing edits straight into its fields. Each type
 * picker matches the stored Id or Name against a list from OptionProvider and falls back to the
 * first entry when nothing matches. Reading RowPos normalizes the stored position and sets the
 * Is...Enabled flags that decide which inputs can be edited, so those flags are only current after
 * RowPos has been read. A bar type mismatch shows a warning whose verification checkbox state is
 * kept in the shared MessageGenerator.AcceptAllWarnings.
 */
using SolleRen.Common.Model;
using SolleRen.Revit.FramingExtensions4D.Classes.Utils;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Column;
using SolleRen.Revit.ReinforcementTools.Services;
using Autodesk.Revit.UI;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using SolleRen.Revit.ReinforcementTools.Enums;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Column
{
    public class ColumnCorbelItemInConfigVM : Forms.UI.Base.ModelWrapperSimple<ColumnCorbelItemInConfig>, INotifyPropertyChanged, IRebarBarType
    {
        private bool _isRebarReset = false;
        private bool _rebarNotSelected;
        private bool _isSelectedInUi;
        private bool _isEnabled;
        private bool _isCountEnabled;
        private bool _isBOffsetEnabled;
        private bool _isBotOffsetEnabled;
        private bool _isL1Enabled;
        private bool _isL2Enabled;
        private bool _isHookEnabled;
        private OwnerProperty _owner;
        private List<RowPosition>? _rowPositions;
        private List<DisplayModel>? _rebarHookTypes;
        public ColumnCorbelItemInConfigVM(ColumnCorbelItemInConfig model, OwnerProperty owner) : base(model)
        {
            _owner = owner;
        }

        /// <summary>
        /// A new OptionProvider is created on every access, so each RebarBarType read fetches the
        /// bar type list again.
        /// </summary>
        public OptionProvider OptionsCollection => new OptionProvider();

        public bool IsEnabled
        {
            get { return _isEnabled; }
            set { SetProperty(ref _isEnabled, value); }
        }
        public bool IsCountEnabled
        {
            get { return _isCountEnabled; }
            set { SetProperty(ref _isCountEnabled, value); }
        }

        public bool IsBOffsetEnabled
        {
            get { return _isBOffsetEnabled; }
            set { SetProperty(ref _isBOffsetEnabled, value); }
        }

        public bool IsBotOffsetEnabled
        {
            get { return _isBotOffsetEnabled; }
            set { SetProperty(ref _isBotOffsetEnabled, value); }
        }

        public bool IsL1Enabled
        {
            get { return _isL1Enabled; }
            set { SetProperty(ref _isL1Enabled, value); }
        }

        public bool IsL2Enabled
        {
            get { return _isL2Enabled; }
            set { SetProperty(ref _isL2Enabled, value); }
        }
        public bool IsHookEnabled
        {
            get { return _isHookEnabled; }
            set { SetProperty(ref _isHookEnabled, value); }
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
                // True when the stored name equals the placeholder text, either the literal
                // English text or its localized form. Each read recomputes the field, so a value
                // given to the setter lasts only until the next read.
                _rebarNotSelected = (Model.RebarBarType.Name == "Select from list" || Model.RebarBarType.Name == Ac.Mui.Localization.GetString("labelSelectFromList", "Select from list"));
                return _rebarNotSelected;
            }
            set
            {
                SetProperty(ref _rebarNotSelected, value);
            }
        }
        public bool IsSelectedInUi
        {
            get => _isSelectedInUi;
            set => SetProperty(ref _isSelectedInUi, value);
        }
        public OwnerProperty Owner
        {
            get => _owner;
            set
            {
                _owner = value;
                OnPropertyChanged(nameof(Owner));
            }
        }
        public DisplayModel RebarBarType
        {
            get
            {
                // Matches the stored bar type by Id or by Name. When nothing matches, the first
                // type is returned but not written into the model, and IsRebarReset turns on. The
                // warning is shown unless AcceptAllWarnings is already set, and its checkbox state
                // then becomes AcceptAllWarnings, so one checked box silences the warning for
                // every later row. The dialog object is built on every read, even when it is not
                // shown.
                var list = OptionsCollection.RebarBarTypes;
                TaskDialog td = MessageGenerator.ShowTypeNoMatchWarning(Owner);
                var item = list.FirstOrDefault(x => x.Id == Model.RebarBarType?.Id || x.Name == Model.RebarBarType?.Name);
                if (item is null)
                {
                    item = list.FirstOrDefault();
                    IsRebarReset = true;
                    if (!MessageGenerator.AcceptAllWarnings)
                    {
                        td.Show();
                        MessageGenerator.AcceptAllWarnings = td.WasVerificationChecked();
                    }
                }
                OnPropertyChanged(nameof(RebarNotSelected));
                return item;
            }
            set
            {
                // The selection is stored as an Id and Name PersistModel. RebarBarTypeShow and
                // RebarNotSelected read this model field directly, so both are raised after the
                // change.
                PersistModel vv = new PersistModel { Id = value.Id, Name = value.Name };
                bool changed = Model.RebarBarType != vv;
                SetProperty(ref Model.RebarBarType, vv);
                IsRebarReset = !changed;
                OnPropertyChanged(nameof(RebarBarTypeShow));
                OnPropertyChanged(nameof(RebarNotSelected));
            }
        }
        /// <summary>
        /// Shows the stored bar type as saved, without RebarBarType's fallback, so an unmatched or
        /// placeholder name stays visible.
        /// </summary>
        public DisplayModel RebarBarTypeShow
        {
            get
            {
                return new DisplayModel
                {
                    Id = Model.RebarBarType.Id,
                    Name = Model.RebarBarType.Name
                };
            }
        }
        public List<DisplayModel>? RebarHookTypes { get => GetRebarHookTypes(); set => SetProperty(ref _rebarHookTypes, value); }
        public DisplayModel StartHookType
        {
            get => GetRebarBarType(nameof(StartHookType));
            set => SetProperty(ref Model.StartHookType, new PersistModel { Id = value.Id, Name = value.Name });
        }
        public DisplayModel EndHookType
        {
            get => GetRebarBarType(nameof(EndHookType));
            set => SetProperty(ref Model.EndHookType, new PersistModel { Id = value.Id, Name = value.Name });
        }
        private List<DisplayModel> GetRebarHookTypes()
        {
            return OptionProvider.GetStirrupTieHookTypes();
        }
        /// <summary>
        /// Any property name other than nameof(StartHookType) reads the end hook. The stored hook
        /// is matched by Id or Name, otherwise the first hook type is returned, or null if the list
        /// is empty.
        /// </summary>
        private DisplayModel? GetRebarBarType(string property)
        {
            if (property == nameof(StartHookType))
            {
                return GetRebarHookTypes().FirstOrDefault(x => x.Id == Model.StartHookType?.Id || x.Name == Model.StartHookType?.Name) ?? GetRebarHookTypes().FirstOrDefault();
            }
            return GetRebarHookTypes().FirstOrDefault(x => x.Id == Model.EndHookType?.Id || x.Name == Model.EndHookType?.Name) ?? GetRebarHookTypes().FirstOrDefault();
        }

        public List<RowPosition> RowPositions
        {
            get
            {
                // A fresh list is built on every read. None comes first because RowPos uses the
                // first entry as its fallback.
                _rowPositions = new List<RowPosition>
                {
                    RowPosition.None,
                    RowPosition.Bar1,
                    RowPosition.Bar2,
                    RowPosition.Bar3,
                    RowPosition.Bar4,
                    RowPosition.Bar5,
                    RowPosition.Bar6,
                    RowPosition.Bar7,
                    RowPosition.Bar8,
                };
                return _rowPositions;
            }
        }
        public RowPosition RowPos
        {
            get
            {
                _rowPositions ??= RowPositions;
                // A stored position not in the list becomes None and is written back to the model.
                // The None branch then disables every input.
                Model.RowPos = _rowPositions.Exists(x => x == Model.RowPos)
                    ? _rowPositions.FirstOrDefault(x => x == Model.RowPos)
                    : _rowPositions.FirstOrDefault();



                // Flags per position: Bar1 enables everything except the hook. Bar2 turns off
                // IsBotOffsetEnabled. Bar3 also turns off IsL1Enabled. Bar4 turns off
                // IsBOffsetEnabled and IsL2Enabled. Bar5 keeps only IsEnabled. Every remaining
                // position (Bar6 to Bar8) enables count, both offsets and the hook, but not L1 or
                // L2.
                if (Model.RowPos == RowPosition.None)
                {
                    IsEnabled = false;
                    IsCountEnabled = false;
                    IsBOffsetEnabled = false;
                    IsBotOffsetEnabled = false;
                    IsL1Enabled = false;
                    IsL2Enabled = false;
                    IsHookEnabled = false;
                }
                else if (Model.RowPos == RowPosition.Bar1)
                {
                    IsEnabled = true;
                    IsCountEnabled = true;
                    IsBOffsetEnabled = true;
                    IsBotOffsetEnabled = true;
                    IsL1Enabled = true;
                    IsL2Enabled = true;
                    IsHookEnabled = false;
                }
                else if (Model.RowPos == RowPosition.Bar2)
                {
                    IsEnabled = true;
                    IsCountEnabled = true;
                    IsBOffsetEnabled = true;
                    IsBotOffsetEnabled = false;
                    IsL1Enabled = true;
                    IsL2Enabled = true;
                    IsHookEnabled = false;
                }
                else if (Model.RowPos == RowPosition.Bar3)
                {
                    IsEnabled = true;
                    IsCountEnabled = true;
                    IsBOffsetEnabled = true;
                    IsBotOffsetEnabled = false;
                    IsL1Enabled = false;
                    IsL2Enabled = true;
                    IsHookEnabled = false;
                }
                else if (Model.RowPos == RowPosition.Bar4)
                {
                    IsEnabled = true;
                    IsCountEnabled = true;
                    IsBOffsetEnabled = false;
                    IsBotOffsetEnabled = true;
                    IsL1Enabled = true;
                    IsL2Enabled = false;
                    IsHookEnabled = false;
                }
                else if (Model.RowPos == RowPosition.Bar5)
                {
                    IsEnabled = true;
                    IsCountEnabled = false;
                    IsBOffsetEnabled = false;
                    IsBotOffsetEnabled = false;
                    IsL1Enabled = false;
                    IsL2Enabled = false;
                    IsHookEnabled = false;
                    // Bar5 pins Count to one through the Count setter while the count input is
                    // disabled.
                    Count = 1;
                }
                else
                {
                    IsEnabled = true;
                    IsCountEnabled = true;
                    IsBOffsetEnabled = true;
                    IsBotOffsetEnabled = true;
                    IsL1Enabled = false;
                    IsL2Enabled = false;
                    IsHookEnabled = true;
                }
                // Raised after every branch so the view picks up the model count, including the
                // value forced for Bar5.
                OnPropertyChanged(nameof(Count));
                return Model.RowPos;

            }
            set => SetProperty(ref Model.RowPos, value);
        }
        public int Count { get => Model.Count; set => SetProperty(ref Model.Count, value); }
        /// <summary>
        /// Negative spacing and offset values are clamped to zero before storing, so entering -5
        /// stores 0. Count, L1 and L2 are stored as given.
        /// </summary>
        public double Spacing { get => Model.Spacing; set { value = CheckNumberIsPositive(value); SetProperty(ref Model.Spacing, value); } }
        public double FOffset { get => Model.FOffset; set { value = CheckNumberIsPositive(value); SetProperty(ref Model.FOffset, value); } }
        public double BOffset { get => Model.BOffset; set { value = CheckNumberIsPositive(value); SetProperty(ref Model.BOffset, value); } }
        public double LOffset { get => Model.LOffset; set { value = CheckNumberIsPositive(value); SetProperty(ref Model.LOffset, value); } }
        public double ROffset { get => Model.ROffset; set { value = CheckNumberIsPositive(value); SetProperty(ref Model.ROffset, value); } }
        public double StartOffset { get => Model.StartOffset; set { value = CheckNumberIsPositive(value); SetProperty(ref Model.StartOffset, value); } }
        public double EndOffset { get => Model.EndOffset; set { value = CheckNumberIsPositive(value); SetProperty(ref Model.EndOffset, value); } }
        public double L1 { get => Model.L1; set => SetProperty(ref Model.L1, value); }
        public double L2 { get => Model.L2; set => SetProperty(ref Model.L2, value); }
        private double CheckNumberIsPositive(double value)
        {
            if (value < 0)
            {
                return 0;
            }
            return value;
        }
    }
}
