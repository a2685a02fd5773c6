/*
 * Backs one stirrup entry of a reinforcement configuration form by wrapping a StirrupItemInConfig
 * model. It derives the entry's choice lists and its enabled or visible flags from the bar shape,
 * the layout type and the parent beam main-bar or column configuration. Several getters also
 * coerce the model, writing back a valid shape, row, bar number or hook side when the stored one
 * is no longer offered, so binding the view alone can change the model. Setters clamp or rebalance
 * values, then raise notifications for each dependent property, which is how a shape, row or
 * layout change cascades through the form. The cached lists _barShapes, _refBars, _verDists and
 * _mainBarCount are shared between getters, so the order in which getters run decides when each
 * cache is filled.
 */
using SolleRen.Common.Model;
using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Beam;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Column;
using SolleRen.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Beam
{
    /// <summary>
    /// Each instance is built against either a beam main-bar configuration or a column
    /// configuration, and the other reference stays null. Members that read _mainBarConfig rely on
    /// the beam constructor, while the shape list and hook-position visibility reach _columnConfig
    /// through null-conditional access.
    /// </summary>
    public class StirrupItemInConfigVM : ItemInConfigVM
    {
        private List<DisplayModel> _rebarHookTypes;
        private List<int> _mainBarCount;
        /// <summary>
        /// Built together with _verDists by RefBars as parallel lists: the VerDist at index i
        /// belongs to the row at index i, and IsTopExtensionEnabled relies on that pairing.
        /// </summary>
        private List<RowPosition> _refBars;
        private List<BarShape> _barShapes;
        private List<double> _verDists;
        private BeamMainBarConfigVM _mainBarConfig;
        private ColumnReinforcementConfigVM _columnConfig;
        /// <summary>
        /// Fixed choices offered for HookPosition; the HookPosition setter stores whatever it is
        /// given without checking it against this list.
        /// </summary>
        public List<int> HookPositions { get; } = new List<int>() { 1, 2, 3, 4 };

        /// <summary>
        /// Beam form: RefBars and GetMainBarCountByRowPos read their rows and bar counts from this
        /// main-bar configuration.
        /// </summary>
        public StirrupItemInConfigVM(StirrupItemInConfig model, OwnerProperty owner, BeamMainBarConfigVM mainBarConfig) : base(model, owner)
        {
            _mainBarConfig = mainBarConfig;
        }
        /// <summary>
        /// Column form: BarShapes, CanOShape45BeEnabled and HookPositionVisibility read the section
        /// type and main bars from this configuration.
        /// </summary>
        public StirrupItemInConfigVM(StirrupItemInConfig model, OwnerProperty owner, ColumnReinforcementConfigVM columnConfig) : base(model, owner)
        {
            _columnConfig = columnConfig;
        }
        public bool IsL3Enabled { get; }
        /// <summary>
        /// Both step flags are true only for the ThreeSteps layout; the LayoutType setter
        /// re-notifies them.
        /// </summary>
        public bool IsStepL1Enabled { get => (Model as StirrupItemInConfig).LayoutType == BarLayoutType.ThreeSteps; }
        public bool IsStepL3Enabled { get => (Model as StirrupItemInConfig).LayoutType == BarLayoutType.ThreeSteps; }
        public bool IsRefBarsEnabled { get => (Model as StirrupItemInConfig).BarShape != BarShape.OShape45; }
        /// <summary>
        /// The first bar needs a real reference row and is disabled for IShape90 and OShape45; the
        /// second bar is also disabled for IShape, whose SecondBar getter mirrors FirstBar.
        /// </summary>
        public bool IsFirstBarEnabled { get => (Model as StirrupItemInConfig).RowPos != RowPosition.None && (Model as StirrupItemInConfig).BarShape != BarShape.IShape90 && (Model as StirrupItemInConfig).BarShape != BarShape.OShape45; }
        public bool IsSecondBarEnabled { get => (Model as StirrupItemInConfig).RowPos != RowPosition.None && (Model as StirrupItemInConfig).BarShape != BarShape.IShape && (Model as StirrupItemInConfig).BarShape != BarShape.IShape90 && (Model as StirrupItemInConfig).BarShape != BarShape.OShape45; }
        public bool IsUShapeLengthEnabled { get => (Model as StirrupItemInConfig).BarShape == BarShape.UShapeInverted; }
        public bool IsCenteredEnabled { get => (Model as StirrupItemInConfig).LayoutType == BarLayoutType.OneStep; }
        public bool IsAdditionalCoverEnabled { get => (Model as StirrupItemInConfig).BarShape != BarShape.OShape45; }
        /// <summary>
        /// Hook type pickers are hidden only for Welded stirrups.
        /// </summary>
        public Visibility HooksVisibility => (Model as StirrupItemInConfig).BarShape != BarShape.Welded ? Visibility.Visible : Visibility.Collapsed;
        /// <summary>
        /// For a beam instance _columnConfig is null, so the null-conditional comparison is true
        /// and the hook position shows for any OShape or OShape45; for columns it is hidden on
        /// round sections.
        /// </summary>
        public Visibility HookPositionVisibility => ((Model as StirrupItemInConfig).BarShape == BarShape.OShape || (Model as StirrupItemInConfig).BarShape == BarShape.OShape45) && _columnConfig?.BType != SectionShape.Round ? Visibility.Visible : Visibility.Collapsed;
        public Visibility HookSideVisibility => (Model as StirrupItemInConfig).BarShape == BarShape.IShape || (Model as StirrupItemInConfig).BarShape == BarShape.IShape90 || (Model as StirrupItemInConfig).BarShape == BarShape.Welded ? Visibility.Visible : Visibility.Collapsed;
        public Visibility WeldOffsetVisibility => (Model as StirrupItemInConfig).BarShape == BarShape.Welded ? Visibility.Visible : Visibility.Collapsed;
        /// <summary>
        /// Builds a new DisplayModel on each read from the Id and Name of the model's bar type.
        /// </summary>
        public DisplayModel RebarBarTypeShow => new DisplayModel() { Id = Model.RebarBarType.Id, Name = Model.RebarBarType.Name };

        /// <summary>
        /// The getter fetches from OptionProvider through GetRebarHookTypes on each read.
        /// </summary>
        public List<DisplayModel> RebarHookTypes { get => GetRebarHookTypes(); set => SetProperty(ref _rebarHookTypes, value); }

        /// <summary>
        /// The getter resolves the stored hook by Id or Name against the current hook list; the
        /// setter stores a new PersistModel that copies only the Id and Name of the chosen item.
        /// </summary>
        public DisplayModel StartHookType { get => GetRebarBarType(nameof(StartHookType)); set => SetProperty(ref (Model as StirrupItemInConfig).StartHookType, new PersistModel() { Id = value.Id, Name = value.Name }); }
        public DisplayModel EndHookType { get => GetRebarBarType(nameof(EndHookType)); set => SetProperty(ref (Model as StirrupItemInConfig).EndHookType, new PersistModel() { Id = value.Id, Name = value.Name }); }

        #region Bar
        /// <summary>
        /// Rebuilds the allowed shapes on every read and caches them in _barShapes for the BarShape
        /// getter. Beam stirrups get UShapeInverted, round columns get only OShape, and rectangular
        /// columns get OShape45 only when CanOShape45BeEnabled passes.
        /// </summary>
        public List<BarShape> BarShapes
        {
            get
            {
                if (ks == OwnerProperty.BeamStirrup)
                {
                    _barShapes = new List<BarShape>()
                    {
                        BarShape.OShape, BarShape.UShape, BarShape.UShapeInverted,
                        BarShape.IShape, BarShape.IShape90,
                        BarShape.Welded
                    };
                }
                else if(_columnConfig?.BType == SectionShape.Round)
                {
                    _barShapes = new List<BarShape>()
                    {
                        BarShape.OShape,
                    };
                }
                else if (_columnConfig?.BType == SectionShape.Rect && CanOShape45BeEnabled())
                {
                    _barShapes = new List<BarShape>()
                    {
                        BarShape.OShape, BarShape.OShape45, BarShape.UShape,
                        BarShape.IShape, BarShape.IShape90,
                        BarShape.Welded
                    };
                }
                else
                {
                    _barShapes = new List<BarShape>()
                    {
                        BarShape.OShape, BarShape.UShape,
                        BarShape.IShape, BarShape.IShape90,
                        BarShape.Welded
                    };
                }
                return _barShapes;
            }
        }

        public BarShape BarShape
        {
            get
            {
                // Fills the cache from BarShapes only when it is empty; after that it keeps
                // whichever list the latest BarShapes read built.
                _barShapes = _barShapes ?? BarShapes;
                // A stored shape missing from the list, such as OShape45 after the column no
                // longer qualifies, is replaced in the model by the first entry, which is OShape
                // in every branch.
                if (!_barShapes.Exists(x => x == (Model as StirrupItemInConfig).BarShape)) (Model as StirrupItemInConfig).BarShape = _barShapes.FirstOrDefault();
                return (Model as StirrupItemInConfig).BarShape;
            }
            set
            {
                // A new shape changes which rows are offered and which inputs apply, so every
                // dependent list, selection and flag is re-notified; the bound getters then
                // re-coerce RowPos, SecondBar and HookSide.
                SetProperty(ref (Model as StirrupItemInConfig).BarShape, value);
                OnPropertyChanged(nameof(RefBars));
                OnPropertyChanged(nameof(RowPos));
                OnPropertyChanged(nameof(SecondBar));
                OnPropertyChanged(nameof(HookSides));
                OnPropertyChanged(nameof(HookSide));
                OnPropertyChanged(nameof(IsRefBarsEnabled));
                OnPropertyChanged(nameof(IsFirstBarEnabled));
                OnPropertyChanged(nameof(IsSecondBarEnabled));
                OnPropertyChanged(nameof(IsUShapeLengthEnabled));
                OnPropertyChanged(nameof(IsTopExtensionEnabled));
                OnPropertyChanged(nameof(HooksVisibility));
                OnPropertyChanged(nameof(HookPositionVisibility));
                OnPropertyChanged(nameof(HookSideVisibility));
                OnPropertyChanged(nameof(WeldOffsetVisibility));
                OnPropertyChanged(nameof(IsAdditionalCoverEnabled));
            }
        }

        public BarLayoutType LayoutType
        {
            get => (Model as StirrupItemInConfig).LayoutType;
            set
            {
                SetProperty(ref (Model as StirrupItemInConfig).LayoutType, value);
                // Each layout resets the three fractions to a preset: ThreeSteps gives
                // 0.25/0.5/0.25, OneStep gives 0/1/0, and any other layout gives 1/1/0. The model
                // fields are written directly, bypassing the rebalancing in the L1 and L2 setters.
                if (value == BarLayoutType.ThreeSteps)
                {
                    (Model as StirrupItemInConfig).L1 = 0.25;
                    (Model as StirrupItemInConfig).L2 = 0.5;
                    (Model as StirrupItemInConfig).L3 = 0.25;
                }
                else if (value == BarLayoutType.OneStep)
                {
                    (Model as StirrupItemInConfig).L1 = 0;
                    (Model as StirrupItemInConfig).L2 = 1;
                    (Model as StirrupItemInConfig).L3 = 0;
                }
                else
                {
                    (Model as StirrupItemInConfig).L1 = 1;
                    (Model as StirrupItemInConfig).L2 = 1;
                    (Model as StirrupItemInConfig).L3 = 0;
                }
                // Raised after the presets are written so the view reads the new fractions and the
                // new flags together.
                OnPropertyChanged(nameof(IsStepL1Enabled));
                OnPropertyChanged(nameof(IsStepL3Enabled));
                OnPropertyChanged(nameof(L1));
                OnPropertyChanged(nameof(L2));
                OnPropertyChanged(nameof(L3));
                OnPropertyChanged(nameof(IsCenteredEnabled));
                OnPropertyChanged(nameof(Centered));
            }
        }

        /// <summary>
        /// Rebuilds both _refBars and _verDists on each read from the beam main bars, starting with
        /// None paired with a VerDist of 0.
        /// </summary>
        public List<RowPosition> RefBars
        {
            get
            {
                _refBars = new List<RowPosition> { RowPosition.None };
                _verDists = new List<double>() { 0 };
                if (_mainBarConfig.Items.Count != 0)
                {
                    foreach (var item in _mainBarConfig.Items)
                    {
                        // For IShape90, Bot, Top and SeatTop rows qualify when their VerPos is
                        // None, SeatTopStirrup or TopStirrup, and the four Center rows qualify
                        // whatever their VerPos. Rows already listed are skipped, so the VerDist
                        // of the first matching item wins.
                        if (
                            (Model as StirrupItemInConfig).BarShape == BarShape.IShape90
                            &&
                            (
                            (
                            item.RowPos == RowPosition.Bot1 ||
                            item.RowPos == RowPosition.Bot2 ||
                            item.RowPos == RowPosition.Bot3 ||
                            item.RowPos == RowPosition.Top1 ||
                            item.RowPos == RowPosition.Top2 ||
                            item.RowPos == RowPosition.Top3 ||
                            item.RowPos == RowPosition.SeatTop1 ||
                            item.RowPos == RowPosition.SeatTop2 ||
                            item.RowPos == RowPosition.SeatTop3
                            ) && (
                            item.VerPos == VerticalPosition.None ||
                            item.VerPos == VerticalPosition.SeatTopStirrup ||
                            item.VerPos == VerticalPosition.TopStirrup)
                            ||
                            (
                            item.RowPos == RowPosition.Center ||
                            item.RowPos == RowPosition.Center2 ||
                            item.RowPos == RowPosition.Center3 ||
                            item.RowPos == RowPosition.Center4
                            )
                            )
                            &&
                            !_refBars.Exists(x => x == item.RowPos)
                            )
                        {
                            _refBars.Add(item.RowPos);
                            _verDists.Add(item.VerDist);
                        }
                        else if (
                            item.RowPos == RowPosition.Bot1 ||
                            item.RowPos == RowPosition.Bot2 ||
                            item.RowPos == RowPosition.Bot3 ||
                            item.RowPos == RowPosition.Top1 ||
                            item.RowPos == RowPosition.Top2 ||
                            item.RowPos == RowPosition.Top3 ||
                            item.RowPos == RowPosition.SeatTop1 ||
                            item.RowPos == RowPosition.SeatTop2 ||
                            item.RowPos == RowPosition.SeatTop3
                            )
                        {
                            if ((
                            item.VerPos == VerticalPosition.None ||
                            item.VerPos == VerticalPosition.SeatTopStirrup ||
                            item.VerPos == VerticalPosition.TopStirrup))
                            {
                                if (!_refBars.Exists(x => x == item.RowPos))
                                {
                                    _refBars.Add(item.RowPos);
                                    _verDists.Add(item.VerDist);
                                }
                            }
                        }
                    }
                }
                return _refBars;
            }
            // The setter stores a list, but the getter rebuilds it on the next read.
            set => SetProperty(ref _refBars, value);
        }
        /// <summary>
        /// Looks up the VerDist paired with the current row through the shared index of _refBars
        /// and _verDists, and enables the extension when that distance is zero or more; the None
        /// row, paired with 0, enables it. IShape90 also enables it when ks equals
        /// OwnerProperty.BeamStirrup.
        /// </summary>
        public bool IsTopExtensionEnabled { get => _verDists != null && _refBars != null && _verDists[_refBars.IndexOf(Model.RowPos)] >= 0 || (Model as StirrupItemInConfig).BarShape == BarShape.IShape90 && ks == OwnerProperty.BeamStirrup; }
        public RowPosition RowPos
        {
            get
            {
                // Builds the row list only when it is empty; later reads reuse whatever RefBars
                // last built.
                _refBars = _refBars ?? RefBars;
                // A stored row missing from the current options falls back to the first entry,
                // None, and that fallback is written into the model.
                Model.RowPos = _refBars.Exists(x => x == Model.RowPos) ? _refBars.FirstOrDefault(x => x == Model.RowPos) : _refBars.FirstOrDefault();
                return Model.RowPos;
            }
            set
            {
                // GetMainBarCountByRowPos is called for its side effect of replacing
                // _mainBarCount, so FirstBar and SecondBar re-coerce against the new row's counts
                // when they are notified.
                SetProperty(ref Model.RowPos, value);
                GetMainBarCountByRowPos();
                OnPropertyChanged(nameof(MainBarCount));
                OnPropertyChanged(nameof(FirstBar));
                OnPropertyChanged(nameof(SecondBar));
                OnPropertyChanged(nameof(IsFirstBarEnabled));
                OnPropertyChanged(nameof(IsSecondBarEnabled));
                OnPropertyChanged(nameof(IsTopExtensionEnabled));
            }
        }
        /// <summary>
        /// Computes the count list when the cache is empty and keeps it; later it changes only
        /// through this setter or a call to GetMainBarCountByRowPos.
        /// </summary>
        public List<int> MainBarCount { get => _mainBarCount = _mainBarCount ?? GetMainBarCountByRowPos(); set => SetProperty(ref _mainBarCount, value); }
        /// <summary>
        /// Offers bar numbers 1 to n, where n is the sum of Count over every main-bar item on the
        /// current row, or just 0 when that sum is zero. Items of 3 and 2 bars on Bot1 give n = 5
        /// and the list 1, 2, 3, 4, 5.
        /// </summary>
        public List<int> GetMainBarCountByRowPos()
        {
            // The None row returns a new list holding only 0 and does not assign _mainBarCount, so
            // the cache keeps its previous list in that case.
            if (Model.RowPos == RowPosition.None)
            {
                return new List<int>() { 0 };
            }
            List<int> countFromRow = new List<int>();
            if (_mainBarConfig.Items.Count != 0)
                foreach (var item in _mainBarConfig.Items)
                {
                    // Compares against the RowPos property, whose getter first coerces
                    // Model.RowPos against the reference rows.
                    if (item.RowPos == RowPos)
                        countFromRow.Add(item.Count);
                }

            // Starts with 0 so that a row without bars still yields a one-element list; the 0 is
            // removed once any real bar number is present.
            _mainBarCount = new List<int>() { 0 };
            for (int i = 1; i <= countFromRow.Sum(); i++)
            {
                _mainBarCount.Add(i);
            }
            if (_mainBarCount.Count > 1) _mainBarCount.Remove(0);
            return _mainBarCount;
        }

        public int FirstBar
        {
            get
            {
                _mainBarCount = _mainBarCount ?? MainBarCount;
                int ret;
                // Keeps the stored bar number when it is offered; otherwise it clamps a too-high
                // value to the last entry and anything else to the first. With the list 1 to 5, a
                // stored 7 becomes 5 and a stored 0 becomes 1.
                if (_mainBarCount.Exists(x => x == (Model as StirrupItemInConfig).FirstBar))
                {
                    ret = _mainBarCount.FirstOrDefault(x => x == (Model as StirrupItemInConfig).FirstBar);
                }
                else
                {
                    ret = (Model as StirrupItemInConfig).FirstBar > _mainBarCount.LastOrDefault()
                        ? _mainBarCount.LastOrDefault()
                        : _mainBarCount.FirstOrDefault();
                }
                // The coerced value is written back, so reading this property can change the
                // model.
                return (Model as StirrupItemInConfig).FirstBar = ret;
            }
            set
            {
                SetProperty(ref (Model as StirrupItemInConfig).FirstBar, value);
                // For IShape SecondBar copies FirstBar, so it is re-notified here.
                OnPropertyChanged(nameof(SecondBar));
            }
        }
        public int SecondBar
        {
            get
            {
                // For IShape the second bar takes the model's FirstBar, and that value is stored
                // back into SecondBar.
                if ((Model as StirrupItemInConfig).BarShape == BarShape.IShape)
                {
                    return (Model as StirrupItemInConfig).SecondBar = (Model as StirrupItemInConfig).FirstBar;
                }
                _mainBarCount = _mainBarCount ?? MainBarCount;
                int ret;
                // Same clamping as FirstBar, against the shared _mainBarCount list.
                if (_mainBarCount.Exists(x => x == (Model as StirrupItemInConfig).SecondBar))
                {
                    ret = _mainBarCount.FirstOrDefault(x => x == (Model as StirrupItemInConfig).SecondBar);
                }
                else
                {
                    ret = (Model as StirrupItemInConfig).SecondBar > _mainBarCount.LastOrDefault()
                        ? _mainBarCount.LastOrDefault()
                        : _mainBarCount.FirstOrDefault();
                }
                return (Model as StirrupItemInConfig).SecondBar = ret;
            }
            set => SetProperty(ref (Model as StirrupItemInConfig).SecondBar, value);
        }
        public double TopExtension
        {
            get => (Model as StirrupItemInConfig).TopExtension;
            set
            {
                // MakeValuePositive is applied before storing, as it is for UShapeLength and the
                // three step lengths.
                value = MakeValuePositive(value);
                SetProperty(ref (Model as StirrupItemInConfig).TopExtension, value);
            }
        }
        public double UShapeLength { get => (Model as StirrupItemInConfig).UShapeLength; set
            {
                value = MakeValuePositive(value);
                SetProperty(ref (Model as StirrupItemInConfig).UShapeLength, value);
            }
        }
        public int HookPosition { get => (Model as StirrupItemInConfig).HookPosition; set => SetProperty(ref (Model as StirrupItemInConfig).HookPosition, value); }
        public List<PositionName> HookSides
        {
            get
            {
                // Welded offers all four sides, IShape only left and right, and every other shape
                // bottom and top; the list is built again on each read.
                if ((Model as StirrupItemInConfig).BarShape == BarShape.Welded)
                    return new List<PositionName>() { PositionName.Top, PositionName.Bottom, PositionName.Left, PositionName.Right };
                else if ((Model as StirrupItemInConfig).BarShape == BarShape.IShape)
                    return new List<PositionName>() { PositionName.Left, PositionName.Right };
                else return new List<PositionName>() { PositionName.Bottom, PositionName.Top };
            }
        }
        public PositionName HookSide
        {
            get
            {
                // A side not in the current list, such as Left after a switch from IShape to
                // OShape, falls back to the first entry (Bottom in that case) and is written back
                // into the model.
                var ret = HookSides.Contains((Model as StirrupItemInConfig).HookSide) ? (Model as StirrupItemInConfig).HookSide : HookSides.FirstOrDefault();
                return (Model as StirrupItemInConfig).HookSide = ret;
            }
            set => SetProperty(ref (Model as StirrupItemInConfig).HookSide, value);
        }
        public double WeldOffset { get => (Model as StirrupItemInConfig).WeldOffset; set => SetProperty(ref (Model as StirrupItemInConfig).WeldOffset, value); }
        /// <summary>
        /// Setting L1 recomputes L2 and L3 directly in the model according to the layout, then
        /// notifies both.
        /// </summary>
        public double L1
        {
            get => (Model as StirrupItemInConfig).L1;
            set
            {
                // In the OneBar layout L1 acts as a switch: any positive value becomes 1 with L3
                // set to 0, while zero or less is stored unchanged and sets L3 to 1; L2 keeps its
                // value.
                if (LayoutType == BarLayoutType.OneBar)
                {
                    if (value > 0)
                    {
                        value = 1;
                        (Model as StirrupItemInConfig).L3 = 0;
                    }
                    else
                    {
                        (Model as StirrupItemInConfig).L3 = 1;
                    }
                }
                else if (LayoutType == BarLayoutType.ThreeSteps)
                {
                    // The value is clamped to 0..1 and rounded, and the remainder is split evenly
                    // between L2 and L3: for 0.3, L2 = 0.35 and L3 = 1 - 0.3 - 0.35 = 0.35. L3
                    // reads L2 through the property, which returns the model value just assigned,
                    // so L2 must be written first.
                    value = CheckNumberRange(value);
                    if (value == 1)
                    {
                        (Model as StirrupItemInConfig).L2 = 0;
                        (Model as StirrupItemInConfig).L3 = 0;
                    }
                    else
                    {
                        (Model as StirrupItemInConfig).L2 = Math.Round((1.0 - value) / 2, 2);
                        (Model as StirrupItemInConfig).L3 = Math.Round(1.0 - value - L2, 2);
                    }
                }
                else
                {
                    // The remaining layouts give the whole remainder to L2, leaving L3 at about
                    // zero: 0.2 yields L2 = 0.8 and L3 = 0.
                    value = CheckNumberRange(value);
                    if (value == 1)
                    {
                        (Model as StirrupItemInConfig).L2 = 0;
                        (Model as StirrupItemInConfig).L3 = 0;
                    }
                    else
                    {
                        (Model as StirrupItemInConfig).L2 = Math.Round(1.0 - value, 2);
                        (Model as StirrupItemInConfig).L3 = Math.Round(1.0 - value - L2, 2);
                    }
                }
                // The model's L2 and L3 were already written above, so only their notifications
                // are needed after L1 is stored.
                SetProperty(ref (Model as StirrupItemInConfig).L1, value);
                OnPropertyChanged(nameof(L2));
                OnPropertyChanged(nameof(L3));
            }
        }

        public double L2
        {
            get => (Model as StirrupItemInConfig).L2;
            set
            {
                // In ThreeSteps the value is clamped and capped at 1 - L1, and L3 takes the rest.
                // With L1 = 0.25, entering 0.9 stores 0.75 with L3 = 0, and entering 0.5 leaves L3
                // = 0.25.
                if (LayoutType == BarLayoutType.ThreeSteps)
                {
                    value = CheckNumberRange(value);
                    if (L1 + value > 1)
                    {
                        value = 1 - L1;
                        (Model as StirrupItemInConfig).L3 = 0;
                    }
                    else
                    {
                        (Model as StirrupItemInConfig).L3 = Math.Round(1.0 - value - L1, 2);
                    }
                }
                else if (LayoutType == BarLayoutType.OneStep)
                {
                    // In OneStep a full 1 zeroes L1 and L3; otherwise the same cap at 1 - L1
                    // applies and L3 = 1 - L2 - L1, rounded to two decimals.
                    value = CheckNumberRange(value);
                    if (value == 1)
                    {
                        (Model as StirrupItemInConfig).L1 = 0;
                        (Model as StirrupItemInConfig).L3 = 0;
                    }
                    else if (L1 + value > 1)
                    {
                        value = 1 - L1;
                        (Model as StirrupItemInConfig).L3 = Math.Round(1.0 - value - L1, 2);
                    }
                    else
                    {
                        (Model as StirrupItemInConfig).L3 = Math.Round(1.0 - value - L1, 2);
                    }
                }
                else value = Math.Round(value, 0);
                // Any other layout only rounds L2 to a whole number. L1 is re-notified because the
                // OneStep branch may have set it to zero.
                SetProperty(ref (Model as StirrupItemInConfig).L2, value);
                OnPropertyChanged(nameof(L1));
                OnPropertyChanged(nameof(L3));
            }
        }

        public double L3
        {
            get => (Model as StirrupItemInConfig).L3;
            // Stored as given, without clamping and without rebalancing L1 or L2.
            set => SetProperty(ref (Model as StirrupItemInConfig).L3, value);
        }

        public double StepL1
        {
            get => (Model as StirrupItemInConfig).StepL1;
            set
            {
                value = MakeValuePositive(value);
                SetProperty(ref (Model as StirrupItemInConfig).StepL1, value);
            }
        }

        public double StepL2
        {
            get => (Model as StirrupItemInConfig).StepL2;
            set
            {
                value = MakeValuePositive(value);
                SetProperty(ref (Model as StirrupItemInConfig).StepL2, value);
            }
        }

        public double StepL3
        {
            get => (Model as StirrupItemInConfig).StepL3;
            set
            {
                value = MakeValuePositive(value);
                SetProperty(ref (Model as StirrupItemInConfig).StepL3, value);
            }
        }
        /// <summary>
        /// Its editor is enabled only for OneStep through IsCenteredEnabled, which the LayoutType
        /// setter re-notifies.
        /// </summary>
        public bool Centered { get => (Model as StirrupItemInConfig).Centered; set => SetProperty(ref (Model as StirrupItemInConfig).Centered, value); }
        public double LeftOffset { get => (Model as StirrupItemInConfig).LeftOffset; set => SetProperty(ref (Model as StirrupItemInConfig).LeftOffset, value); }
        public double RightOffset { get => (Model as StirrupItemInConfig).RightOffset; set => SetProperty(ref (Model as StirrupItemInConfig).RightOffset, value); }
        public double BottomOffset { get => (Model as StirrupItemInConfig).BottomOffset; set => SetProperty(ref (Model as StirrupItemInConfig).BottomOffset, value); }
        public double TopOffset { get => (Model as StirrupItemInConfig).TopOffset; set => SetProperty(ref (Model as StirrupItemInConfig).TopOffset, value); }
        #endregion
        /// 
        /// Private Methods
        /// 
        private List<DisplayModel> GetRebarHookTypes()
        {
            // Fetched from OptionProvider on each call; GetRebarBarType calls this up to twice per
            // lookup.
            return (OptionProvider.GetStirrupTieHookTypes());
        }
        private DisplayModel GetRebarBarType(string property)
        {
            // Matches the stored hook by Id or by Name, and falls back to the first available hook
            // type when nothing matches or no hook is stored.
            return property == nameof(StartHookType)
                ? (GetRebarHookTypes()).FirstOrDefault(x => x.Id == (Model as StirrupItemInConfig).StartHookType?.Id || x.Name == (Model as StirrupItemInConfig).StartHookType?.Name) ?? GetRebarHookTypes().FirstOrDefault()
                : (GetRebarHookTypes()).FirstOrDefault(x => x.Id == (Model as StirrupItemInConfig).EndHookType?.Id || x.Name == (Model as StirrupItemInConfig).EndHookType?.Name) ?? GetRebarHookTypes().FirstOrDefault();
        }
        /// <summary>
        /// Clamps to 0..1 and rounds values inside that range to two decimals, so -0.2 becomes 0,
        /// 1.3 becomes 1 and 0.456 becomes 0.46.
        /// </summary>
        private double CheckNumberRange(double value)
        {
            double one = 1;
            double zero = 0;
            if (value < 0) value = zero;
            else if (value > 1) value = one;
            else value = Math.Round(value, 2);
            return value;
        }
        /// <summary>
        /// Allows OShape45 only when two things hold: some Center row has bars with a zero VerDist,
        /// and some other row that is not None either has an odd Count of at least 3 or is placed
        /// FromCenter with a zero HorDist.
        /// </summary>
        private bool CanOShape45BeEnabled()
        {
            try
            {
                bool firstCondition = _columnConfig.MainBarConfig.Items.Where(x => x.RowPos == RowPosition.Center || x.RowPos == RowPosition.Center2 || x.RowPos == RowPosition.Center3 || x.RowPos == RowPosition.Center4).Any(x => x.Count > 0 && x.VerDist.IsZero());
                bool secondCondition = _columnConfig.MainBarConfig.Items.Where(x => x.RowPos != RowPosition.Center && x.RowPos != RowPosition.Center2 && x.RowPos != RowPosition.Center3 && x.RowPos != RowPosition.Center4 && x.RowPos != RowPosition.None).Any(x => x.Count % 2 != 0 && x.Count >= 3 || x.HorPos == HorizontalPosition.FromCenter && x.HorDist.IsZero());
                return firstCondition && secondCondition;
            }
            catch
            {
                // Any exception, including one caused by the null _columnConfig of a beam
                // instance, makes OShape45 unavailable.
                return false;
            }
        }
        /// <summary>
        /// Lets outside code raise a change notification for any property name, so getters that
        /// derive from the parent configurations are read again.
        /// </summary>
        public void ChangeProperty(string name)
        {
            OnPropertyChanged(name);
        }
    }
}
