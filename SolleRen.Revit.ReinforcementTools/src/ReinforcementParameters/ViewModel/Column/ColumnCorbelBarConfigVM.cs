/*
 * Backs the column corbel bar settings view. It keeps rows that mirror the model's Types list,
 * along with pickers for a corbel category and a corbel type. The category feeds an OptionProvider
 * that supplies the type choices, so changing the category makes the view re-read both the type
 * list and the chosen type. Adding appends a model entry and lets the Types getter rebuild its
 * wrappers. Removing deletes the first selected row from both lists at the same index.
 */
using SolleRen.Common.Model;
using SolleRen.Revit.FramingExtensions4D.Classes.Utils;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Column;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Common;
using SolleRen.Wpf.Extensions.Base;
using SolleRen.Wpf.Extensions.ObservableCollections;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using SolleRen.Revit.ReinforcementTools.Enums;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Column
{
    public class ColumnCorbelBarConfigVM : Forms.UI.Base.ModelWrapperSimple<ColumnCorbelBarConfig>
    {
        ICommand? _newItemCommand;
        ICommand? _removeItemCommand;
        private List<DisplayModel>? _corbelCategories;
        private DisplayModel? _cType;
        private List<DisplayModel>? _corbelTypes;
        private bool _isItemsEnabled;
        public CommonSettingsVM CommonSettings { get; set; }

        private ObservableCollectionEx<ColumnCorbelTypeConfigVM> _types = new ObservableCollectionEx<ColumnCorbelTypeConfigVM>();
        /// <summary>
        /// This is the starting selection. The CorbelCategory getter swaps it for the list entry
        /// that matches by Id or Name.
        /// </summary>
        private DisplayModel _corbelCategory = new DisplayModel
        {
            Id = "OST_StructConnections",
            Name = "StructConnections"
        };
        public Visibility CopyFromVisibility { get; } = Visibility.Collapsed;

        public ColumnCorbelBarConfigVM(ColumnCorbelBarConfig model) : base(model)
        {
            CommonSettings = new CommonSettingsVM(model.CommonSettings, Revit.ReinforcementTools.Enums.OwnerProperty.ColumnCorbel);
        }

        public List<DisplayModel> CorbelTypes
        {
            get
            {
                // A new OptionProvider is built for the current category on every read. Its list
                // is cached in _corbelTypes so CType can reuse it.
                OptionProvider op = new OptionProvider(CorbelCategory);
                return _corbelTypes = op.CorbelTypes;
            }
        }

        public List<DisplayModel> CorbelCategories
        {
            get
            {
                // Built once, on the first read. Each display name falls back to the English text
                // when no localized string is found.
                _corbelCategories ??= new List<DisplayModel>
                {
                    new()
                    {
                        Id = "OST_StructConnections",
                        Name = FramingLocalizationUtils.GetString("globalCaptionStructConnections", "Struct Connections."),
                    },
                    new()
                    {
                        Id = "OST_StructuralFraming",
                        Name = FramingLocalizationUtils.GetString("globalCaptionStructuralFraming", "Structural Framing."),
                    },
                    new()
                    {
                        Id = "OST_GenericModel",
                        Name = FramingLocalizationUtils.GetString("globalCaptionGenericModel", "Generic Model."),
                    }
                };
                return _corbelCategories;
            }
        }

        public DisplayModel CorbelCategory
        {
            get
            {
                List<DisplayModel> cc = _corbelCategories ?? CorbelCategories;
                // Matches the stored selection by Id or by Name, falling back to the first entry,
                // and writes the match back. For example, the initial OST_StructConnections object
                // resolves to the first list entry.
                var item = cc.FirstOrDefault(x => x.Id == _corbelCategory?.Id || x.Name == _corbelCategory?.Name) ?? cc.FirstOrDefault();
                return _corbelCategory = item;
            }
            set
            {
                SetProperty(ref _corbelCategory, value);
                // The type choices depend on the category, so CorbelTypes and then CType must be
                // re-read against the new list.
                OnPropertyChanged(nameof(CorbelTypes));
                OnPropertyChanged(nameof(CType));
            }
        }

        public DisplayModel? CType
        {
            get
            {
                List<DisplayModel> cc = (_corbelTypes ?? CorbelTypes)!;
                // A type kept from an earlier category stays selected only if the new list has the
                // same Id or Name. Otherwise the first entry is taken, or null when the list is
                // empty.
                var item = cc.FirstOrDefault(x => x.Id == _cType?.Id || x.Name == _cType?.Name) ?? cc.FirstOrDefault();
                return _cType = item;
            }
            set
            {
                SetProperty(ref _cType, value);
            }
        }

        public bool IsItemsEnabled
        {
            get { return _isItemsEnabled; }
            set { SetProperty(ref _isItemsEnabled, value); }
        }
        public ObservableCollectionEx<ColumnCorbelTypeConfigVM> Types
        {
            get
            {
                // Wrappers are rebuilt whenever the counts differ, which is how AddNewItem's model
                // entry appears. A rebuild drops any IsSelectedInUi flags set on the old wrappers.
                if (_types.Count == 0 || _types.Count != Model.Types.Count)
                {
                    _types.Clear();
                    foreach (var type in Model.Types)
                    {
                        _types.Add(new(type));
                    }
                }
                IsItemsEnabled = _types.Count != 0;
                return _types;
            }
            set => SetProperty(ref _types, value);
        }
        public ICommand NewItemCommand
        {
            get
            {
                _newItemCommand ??= new RelayCommandWithRS(param =>
                {
                    AddNewItem();
                }, param =>
                {
                    return CanAddItem();
                });

                return _newItemCommand;
            }
        }
        public ICommand RemoveItemCommand
        {
            get
            {
                _removeItemCommand ??= new RelayCommandWithRS(param =>
                {
                    RemoveItem();
                }, param =>
                {
                    return CanRemoveItem();
                });
                return _removeItemCommand;
            }
        }

        private bool CanRemoveItem()
        {
            return IsAnyItemSelected() && Types.Count > 0;
        }
        private bool CanAddItem()
        {
            // Adding is blocked when a row already holds the chosen type by Id or Name, or when
            // the chosen Id is "-1".
            bool exist = _types.ToList().Exists(x => x.CorbelType.Id == CType.Id || x.CorbelType.Name == CType.Name);
            bool unknownType = CType.Id != "-1";
            return unknownType && !exist;
        }

        private void AddNewItem()
        {
            ColumnCorbelTypeConfig corbel = new ColumnCorbelTypeConfig();
            corbel.CorbelType = new PersistModel { Id = CType.Id, Name = CType.Name };
            // Only the model changes here. Raising Types makes the getter's count check create the
            // new wrapper.
            Model.Types.Add(corbel);
            OnPropertyChanged(nameof(Types));
        }

        private void RemoveItem()
        {
            var index = GetSelectedItemIndex();
            if (index != -1)
            {
                // Removing at the same index in both lists keeps wrapper i paired with model entry
                // i, so no full rebuild follows.
                Types.RemoveAt(index);
                Model.Types.RemoveAt(index);
            }
        }
        private bool IsAnyItemSelected()
        {
            return !(GetSelectedItemIndex() == -1);
        }
        /// <summary>
        /// Returns the first row with IsSelectedInUi set, or -1 when none is. Only one row is
        /// removed per command, even if several are selected.
        /// </summary>
        private int GetSelectedItemIndex()
        {
            for (int i = 0; i < Types.Count; i++)
            {
                if (Types[i].IsSelectedInUi)
                {
                    return i;
                }
            };
            return -1;
        }
    }
}
