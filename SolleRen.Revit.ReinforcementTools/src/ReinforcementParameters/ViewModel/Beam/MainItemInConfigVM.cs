/*
 * Wraps a MainItemInConfig model for a WPF settings form that describes one row of main bars in a
 * beam reinforcement configuration. Each bindable property reads and writes a field of the model
 * through SetProperty. The choice lists for rows, vertical positions, horizontal positions and bar
 * shapes are rebuilt on each read from the section shape and the current row or vertical position.
 * The getters of the selected values snap the stored model value to an entry of the current list,
 * so changing an upstream choice and then raising change notifications for the dependent
 * properties keeps the model consistent. Hooks and couplers at each end exclude each other, and
 * row, count and vertical changes publish an UpdateSettingsEvent.
 */
using SolleRen.Common.Model;
using SolleRen.Revit.FramingExtensions4D.Forms.SmartDetails.WorkShop;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Beam;
using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Revit.ReinforcementTools.Events;
using SolleRen.Wpf.Extensions;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Ac.Mui;
using Localization = Ac.Mui.Localization;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Beam
{
    public class MainItemInConfigVM : ItemInConfigVM
    {
        /// <summary>
        /// These lists are filled by the selected-value getters through ??= only while they are
        /// still null. The matching list properties overwrite them with a fresh list on every read.
        /// </summary>
        private List<RowPosition> _rowPositions;
        private List<VerticalPosition> _verPositions;
        private List<HorizontalPosition> _horPositions;
        private List<BarShape> _barShapes;
        /// <summary>
        /// Set only by the first constructor. RowPositions and HorPositions read its section type.
        /// </summary>
        private BeamReinforcementConfigVM _beamConfig;
        private List<DisplayModel> _rebarHookTypes;

        public MainItemInConfigVM(MainItemInConfig model, OwnerProperty owner, 
            BeamReinforcementConfigVM beamConfig) : base(model, owner)
        {
            _beamConfig = beamConfig;
        }
        public MainItemInConfigVM(MainItemInConfig model, OwnerProperty owner) : base(model, owner)
        {
        }

        /// <summary>
        /// False only while the row is None. The RowPos setter raises the change for this property,
        /// because nothing else notifies it.
        /// </summary>
        public bool IsEnabled
        {
            get => Model.RowPos != RowPosition.None;
        }
        /// <summary>
        /// Plain auto property with no notification of its own. The RowPos setter assigns it and
        /// then raises "IsVerDistEnabled" itself.
        /// </summary>
        public bool IsVerDistEnabled { get; set; }
        public bool IsHorDistEnabled
        {
            // True only when a row is chosen and the horizontal position is FromCenter. The HorPos
            // and RowPos setters both raise this name.
            get => Model.RowPos != RowPosition.None && ((MainItemInConfig)Model).HorPos == HorizontalPosition.FromCenter;
        }
        public Visibility IsStartCouplerVisible
        {
            // The coupler choice shows only while the hook at that end has Id "-1". That is the Id
            // this class assigns together with the "No Hook" label.
            get => ((MainItemInConfig)Model).StartHookType.Id == "-1" ? Visibility.Visible : Visibility.Hidden;
        }
        public Visibility IsEndCouplerVisible
        {
            get => ((MainItemInConfig)Model).EndHookType.Id == "-1" ? Visibility.Visible : Visibility.Hidden;
        }
        public Visibility IsStartHookVisible
        {
            // The hook choice shows only for straight bars that have no coupler at that end, where
            // a coupler of Id "-1" is the "None" entry.
            get => ((MainItemInConfig)Model).BarShape == BarShape.Straight && ((MainItemInConfig)Model).StartCoupler.Id == "-1" ? Visibility.Visible : Visibility.Hidden;
        }
        public Visibility IsEndHookVisible
        {
            get => ((MainItemInConfig)Model).BarShape == BarShape.Straight && ((MainItemInConfig)Model).EndCoupler.Id == "-1" ? Visibility.Visible : Visibility.Hidden;
        }
        public Visibility IsEndVisible
        {
            // Hidden only for a straight bar when ks differs from OwnerProperty.ColumnMainBar.
            // Every other shape makes it visible.
            get => ((MainItemInConfig)Model).BarShape == BarShape.Straight && ks != OwnerProperty.ColumnMainBar ? Visibility.Hidden : Visibility.Visible;
        }
        public Visibility IsC2Visible
        {
            get => ((MainItemInConfig)Model).BarShape == BarShape.Type2 ? Visibility.Visible : Visibility.Hidden;
        }
        public List<RowPosition> RowPositions
        {
            get
            {
                // A rectangular section gets 11 rows. Any other section shape adds the three
                // SeatTop rows, for 14.
                if (_beamConfig.Model.BType == SectionShape.Rect)
                {
                    _rowPositions = new List<RowPosition>() { RowPosition.None, RowPosition.Bot1, RowPosition.Bot2, RowPosition.Bot3,
                        RowPosition.Center, RowPosition.Center2, RowPosition.Center3, RowPosition.Center4,
                        RowPosition.Top1, RowPosition.Top2, RowPosition.Top3};
                }
                else
                {
                    _rowPositions = new List<RowPosition>() { RowPosition.None, RowPosition.Bot1, RowPosition.Bot2, RowPosition.Bot3,
                        RowPosition.Center, RowPosition.Center2, RowPosition.Center3, RowPosition.Center4,
                        RowPosition.Top1, RowPosition.Top2, RowPosition.Top3,
                        RowPosition.SeatTop1, RowPosition.SeatTop2, RowPosition.SeatTop3};
                }
                return _rowPositions;
            }
        }
        public RowPosition RowPos
        {
            get
            {
                // Snaps the stored row to the current list and writes it back into the model. For
                // example, a model holding SeatTop1 on a rectangular section is not in the list,
                // so it becomes the first entry, None.
                _rowPositions ??= RowPositions;
                Model.RowPos = _rowPositions.Exists(x => x == Model.RowPos) ?
                               _rowPositions.FirstOrDefault(x => x == Model.RowPos) :
                               _rowPositions.FirstOrDefault();
                return Model.RowPos;
            }
            set 
            {
                // The model field is written before the notifications below, so dependent getters
                // read the new row.
                SetProperty(ref Model.RowPos, value);

                if (value == RowPosition.None) 
                { 
                    IsVerDistEnabled = false;
                }
                else
                {
                    // The vertical and horizontal lists depend on the row. Raising both the list
                    // names and the selection names makes their getters re-snap the stored
                    // positions to the new lists.
                    IsVerDistEnabled = true; 
                    OnPropertyChanged("HorPositions");
                    OnPropertyChanged("HorPos");
                    OnPropertyChanged("VerPositions");
                    OnPropertyChanged("VerPos");
                }

                OnPropertyChanged("IsEnabled");
                OnPropertyChanged("IsHorDistEnabled");
                OnPropertyChanged("IsVerDistEnabled");

                // Listeners receive RowPosUpdate, including when the row is cleared to None.
                RaiseUpdateSettingsEvent(true, new UpdateSettingsPayload() { 
                    RowPosUpdate = true 
                });
            }
        }
        public int Count
        {
            get => ((MainItemInConfig)Model).Count;
            set 
            {
                SetProperty(ref ((MainItemInConfig)Model).Count, value);
                RaiseUpdateSettingsEvent(true, new UpdateSettingsPayload()
                {
                    MainBarCountChanged = true
                });
            }
        }
        public List<VerticalPosition> VerPositions
        {
            get
            {
                // Top rows offer the stirrup and cover options for the top, SeatTop rows offer the
                // seat-top pair, and Bot rows offer the bottom pair. Center rows and None offer
                // only Center.
                if (Model.RowPos == RowPosition.Top1 || Model.RowPos == RowPosition.Top2 || 
                    Model.RowPos == RowPosition.Top3) 
                {
                    _verPositions = new List<VerticalPosition>() { VerticalPosition.TopStirrup, VerticalPosition.TopCover };
                }
                else if(Model.RowPos == RowPosition.SeatTop1 || Model.RowPos == RowPosition.SeatTop2 ||
                        Model.RowPos == RowPosition.SeatTop3)
                {
                    _verPositions = new List<VerticalPosition>() { VerticalPosition.SeatTopStirrup, VerticalPosition.SeatTopCover };
                }
                else if (Model.RowPos == RowPosition.Bot1 || Model.RowPos == RowPosition.Bot2 || 
                         Model.RowPos == RowPosition.Bot3) 
                {
                    _verPositions = new List<VerticalPosition>() { VerticalPosition.BottomStirrup, VerticalPosition.BottomCover };
                }
                else 
                {
                    _verPositions = new List<VerticalPosition>() { VerticalPosition.Center };
                }
                
                return _verPositions;
            }
        }
        
        public VerticalPosition VerPos
        {
            get
            {
                _verPositions ??= VerPositions;
                // The getter also writes the snapped value back. For example, BottomCover stored
                // while the row is Top1 becomes TopStirrup.
                return ((MainItemInConfig)Model).VerPos = _verPositions.Exists(x => x == ((MainItemInConfig)Model).VerPos) ? 
                                                          _verPositions.FirstOrDefault(x => x == ((MainItemInConfig)Model).VerPos) : 
                                                          _verPositions.FirstOrDefault();
            }
            set 
            {
                SetProperty(ref ((MainItemInConfig)Model).VerPos, value);
                RaiseUpdateSettingsEvent(true, new UpdateSettingsPayload()
                {
                    RowPosUpdate = true
                });
                // Bar shapes depend on the vertical position, so the shape list and the shape
                // selection are refreshed here.
                OnPropertyChanged("BarShapes");
                OnPropertyChanged("BarShape");
            }
        }
        public double VerDist
        {
            get => ((MainItemInConfig)Model).VerDist;
            set 
            {
                SetProperty(ref ((MainItemInConfig)Model).VerDist, value);
                RaiseUpdateSettingsEvent(true, new UpdateSettingsPayload()
                {
                    RowPosUpdate = true
                });
            }
        }
        public List<HorizontalPosition> HorPositions
        {
            get
            {
                // FromLeftByTop is offered only on non-rectangular sections for rows other than
                // Top1 to Top3. For example, Bot1 on such a section gets four entries, while every
                // rectangular row gets three.
                if (_beamConfig.Model.BType == SectionShape.Rect)
                {
                    _horPositions = new List<HorizontalPosition>() { HorizontalPosition.FromLeft, HorizontalPosition.FromRight, HorizontalPosition.FromCenter };
                }
                else if(Model.RowPos == RowPosition.Top1 || Model.RowPos == RowPosition.Top2 ||
                        Model.RowPos == RowPosition.Top3)
                {
                    _horPositions = new List<HorizontalPosition>() { HorizontalPosition.FromLeft, HorizontalPosition.FromRight, HorizontalPosition.FromCenter };
                }
                else
                {
                    _horPositions = new List<HorizontalPosition>() { HorizontalPosition.FromLeft, HorizontalPosition.FromRight, HorizontalPosition.FromCenter, HorizontalPosition.FromLeftByTop };
                }
                return _horPositions;
            }
        }
        public HorizontalPosition HorPos
        {
            get
            {
                _horPositions ??= HorPositions;
                // Writes back like VerPos: a FromLeftByTop value left over after switching to a
                // Top row falls back to FromLeft.
                return ((MainItemInConfig)Model).HorPos = _horPositions.Exists(x => x == ((MainItemInConfig)Model).HorPos) ?
                                                          _horPositions.FirstOrDefault(x => x == ((MainItemInConfig)Model).HorPos) :
                                                          _horPositions.FirstOrDefault();
            }
            set 
            { 
                SetProperty(ref ((MainItemInConfig)Model).HorPos, value);
                OnPropertyChanged("IsHorDistEnabled");
            }
        }
        public BarLayoutRule HorLayoutRule
        {
            get => ((MainItemInConfig)Model).HorLayoutRule;
            set
            {
                SetProperty(ref ((MainItemInConfig)Model).HorLayoutRule, value);
            }
        }
        public double HorDist
        {
            get 
            {
                // The read path rewrites the stored value through MakeValuePositive, so only the
                // FromCenter case keeps the value exactly as it was entered.
                if (((MainItemInConfig)Model).HorPos != HorizontalPosition.FromCenter) 
                {
                    ((MainItemInConfig)Model).HorDist = MakeValuePositive(((MainItemInConfig)Model).HorDist);
                }
                return ((MainItemInConfig)Model).HorDist;   
            }
            set 
            {
                if (((MainItemInConfig)Model).HorPos != HorizontalPosition.FromCenter)
                {
                    value = MakeValuePositive(value);
                }
                SetProperty(ref ((MainItemInConfig)Model).HorDist, value);
            }
        }

        public List<DisplayModel> RebarHookTypes
        {
            // Fetched fresh from OptionProvider on each read rather than from the backing field.
            get => GetRebarHookTypes();
            set => SetProperty(ref _rebarHookTypes, value);
        }
        public DisplayModel StartHookType
        {
            get => GetRebarBarType("StartHookType");
            set
            {
                // Stores a new PersistModel holding only the Id and Name of the chosen display
                // item.
                SetProperty(ref ((MainItemInConfig)Model).StartHookType, new PersistModel() { Id = value.Id, Name = value.Name });
                
                // A real hook clears the coupler at the same end. Setting the coupler to "-1" does
                // not set the hook back, so the two setters do not recurse.
                if (value.Id != "-1") 
                {
                    StartCoupler = new DisplayModel() { Id = "-1", Name = Localization.GetString("labelNone", "None") };
                }
                OnPropertyChanged("IsStartCouplerVisible");
            }
        }
        public DisplayModel EndHookType
        {
            get => GetRebarBarType("EndHookType");
            set
            {
                SetProperty(ref ((MainItemInConfig)Model).EndHookType, new PersistModel() { Id = value.Id, Name = value.Name });
                
                if (value.Id != "-1")
                {
                    EndCoupler = new DisplayModel() { Id = "-1", Name = Localization.GetString("labelNone", "None") };
                }
                OnPropertyChanged("IsEndCouplerVisible");
            }
        }
        public DisplayModel StartCoupler
        {
            // Matches the stored coupler by Id or by Name. If no entry matches, it falls back to
            // the first coupler in OptionsCollection.
            get => OptionsCollection.RebarCouplers.FirstOrDefault(x => x.Id == ((MainItemInConfig)Model).StartCoupler?.Id || x.Name == ((MainItemInConfig)Model).StartCoupler?.Name) ??
                   OptionsCollection.RebarCouplers.FirstOrDefault();
            set 
            {
                SetProperty(ref ((MainItemInConfig)Model).StartCoupler, new PersistModel() { Id = value.Id, Name = value.Name });
                // Mirror of the hook rule: a real coupler forces this end to the "-1" "No Hook"
                // entry.
                if (value.Id != "-1")
                {
                    StartHookType = new DisplayModel() { Id = "-1", Name = Localization.GetString("labelNoHook", "No Hook") };
                }
                OnPropertyChanged("IsStartHookVisible");
            }
        }
        public DisplayModel EndCoupler
        {
            get => OptionsCollection.RebarCouplers.FirstOrDefault(x => x.Id == ((MainItemInConfig)Model).EndCoupler?.Id || x.Name == ((MainItemInConfig)Model).EndCoupler?.Name) ??
                   OptionsCollection.RebarCouplers.FirstOrDefault();
            set 
            {
                SetProperty(ref ((MainItemInConfig)Model).EndCoupler, new PersistModel() { Id = value.Id, Name = value.Name });
                if (value.Id != "-1")
                {
                    EndHookType = new DisplayModel() { Id = "-1", Name = Localization.GetString("labelNoHook", "No Hook") };
                }
                OnPropertyChanged("IsEndHookVisible");
            }
        }
        public double StartOffset
        {
            get => Model.StartOffset;
            // StartOffset and EndOffset are plain pass-throughs to fields of the base model, with
            // no events.
            set => SetProperty(ref Model.StartOffset, value);
        }
        public double EndOffset
        {
            get => Model.EndOffset;
            set => SetProperty(ref Model.EndOffset, value);
        }

        public DisplayModel RebarBarTypeShow
        {
            // A new DisplayModel copy of the model's bar type is built on each read. Nothing
            // writes through it.
            get => new DisplayModel() { Id = Model.RebarBarType.Id, Name = Model.RebarBarType.Name };
        }

        public List<BarShape> BarShapes
        {
            get
            {
                // Type2 is offered only for BottomCover or Center vertical positions. Every other
                // position gets Straight and Type1.
                if (((MainItemInConfig)Model).VerPos == VerticalPosition.BottomCover || ((MainItemInConfig)Model).VerPos == VerticalPosition.Center) 
                {
                    _barShapes = new List<BarShape>() { BarShape.Straight, BarShape.Type1, BarShape.Type2 };
                }
                else 
                {
                    _barShapes = new List<BarShape>() { BarShape.Straight, BarShape.Type1 };
                }
                return _barShapes;
            }
        }
        public BarShape BarShape
        {
            get
            {
                _barShapes ??= BarShapes;
                // Falls back to Straight when, for example, Type2 was stored and the vertical
                // position moves to TopCover.
                return ((MainItemInConfig)Model).BarShape = _barShapes.Exists(x => x == ((MainItemInConfig)Model).BarShape) ?
                                                            _barShapes.FirstOrDefault(x => x == ((MainItemInConfig)Model).BarShape) :
                                                            _barShapes.FirstOrDefault();
            }
            set 
            {
                SetProperty(ref ((MainItemInConfig)Model).BarShape, value);

                // Any bent shape sets both ends to the "-1" hook. Those setters leave the couplers
                // as they are, because the Id is "-1".
                if (value != BarShape.Straight)
                {
                    StartHookType = new DisplayModel() { Id = "-1", Name = Localization.GetString("labelNoHook", "No Hook") };
                    EndHookType = new DisplayModel() { Id = "-1", Name = Localization.GetString("labelNoHook", "No Hook") };
                }
                // Every visibility flag derived from the shape, hooks or couplers is raised here,
                // since this setter can change all of them.
                OnPropertyChanged("IsEndVisible");
                OnPropertyChanged("IsC2Visible");
                OnPropertyChanged("IsStartHookVisible");
                OnPropertyChanged("IsEndHookVisible");
                OnPropertyChanged("IsStartCouplerVisible");
                OnPropertyChanged("IsEndCouplerVisible");
            }
        }
        public List<LayoutDirection> LayoutDirections
        {
            // A fixed list of three directions that does not depend on the row or the section.
            get => new List<LayoutDirection>() { LayoutDirection.HorAndVertical,
                                                 LayoutDirection.Vertical, 
                                                 LayoutDirection.DiagonalHoriz }; 
        }
        public LayoutDirection LayoutDirection
        {
            get => ((MainItemInConfig)Model).LayoutDirection;
            set 
            {
                SetProperty(ref ((MainItemInConfig)Model).LayoutDirection, value);
            }
        }
        public double L1
        {
            get => ((MainItemInConfig)Model).L1;
            set 
            {
                value = MakeValuePositive(value);
                SetProperty(ref ((MainItemInConfig)Model).L1, value);
                // L1 and C1 exclude each other. For example, entering L1 = 500 sets C1 to 0
                // directly in the model and notifies C1, while entering 0 leaves C1 unchanged.
                if (value > 0)
                {
                    ((MainItemInConfig)Model).C1 = 0;
                    OnPropertyChanged("C1");
                }
            }
        }
        public double C1
        {
            get => ((MainItemInConfig)Model).C1;
            set 
            { 
                value = MakeValuePositive(value);
                SetProperty(ref ((MainItemInConfig)Model).C1, value);
                // Same rule in reverse: a positive C1 zeroes L1.
                if (value > 0)
                {
                    ((MainItemInConfig)Model).L1 = 0;
                    OnPropertyChanged("L1");
                }
            }
        }
        public double L2
        {
            get => ((MainItemInConfig)Model).L2;
            set 
            {
                // Unlike L1 and C1, L2 and C2 do not clear each other.
                value = MakeValuePositive(value);
                SetProperty(ref ((MainItemInConfig)Model).L2, value);
            }
        }
        public double C2
        {
            get => ((MainItemInConfig)Model).C2;
            set 
            {
                value = MakeValuePositive(value);
                SetProperty(ref ((MainItemInConfig)Model).C2, value);
            }
        }

        private List<DisplayModel> GetRebarHookTypes()
        {
            return OptionProvider.GetStandardHookTypes();
        }
        private DisplayModel GetRebarBarType(string property)
        {
            // Any name other than "StartHookType" reads the end hook. When nothing matches by Id
            // or Name, the first standard hook type is returned, which means the hook list is
            // fetched a second time.
            if (property == "StartHookType")
            {
                return GetRebarHookTypes().FirstOrDefault(x => x.Id == ((MainItemInConfig)Model).StartHookType?.Id || x.Name == ((MainItemInConfig)Model).StartHookType?.Name) ??
                       GetRebarHookTypes().FirstOrDefault();
            }
            else
            {
                return GetRebarHookTypes().FirstOrDefault(x => x.Id == ((MainItemInConfig)Model).EndHookType?.Id || x.Name == ((MainItemInConfig)Model).EndHookType?.Name) ??
                       GetRebarHookTypes().FirstOrDefault();
            }
        }

        /// <summary>
        /// Lets outside code raise a change notification for any property name of this view model.
        /// </summary>
        public void ChangeProperty(string name)
        {
            OnPropertyChanged(name);
        }
        protected void RaiseUpdateSettingsEvent(bool updated, UpdateSettingsPayload payload)
        {
            // Publishes only when the aggregator exists and updated is true. Every caller in this
            // class passes true.
            if (RebarEventAggregator.EventAggregator != null && updated)
            {
                RebarEventAggregator.EventAggregator.GetEvent<UpdateSettingsEvent>().Publish(payload);
            }
        }
    }
}
