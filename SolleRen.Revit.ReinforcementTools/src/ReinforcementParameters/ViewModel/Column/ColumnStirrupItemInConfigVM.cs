/*
 * Works out, for one column stirrup row in the configuration UI, which main-bar rows it can hang
 * on and which bar numbers in that row it can start and end at, from the shared main-bar
 * configuration. RefBars builds the row list from the stirrup's bar shape. RowPos snaps the stored
 * row onto that list. GetMainBarCountByRowPos then turns the chosen row's bar counts into
 * selectable numbers, which FirstBar and SecondBar clamp against. Changing RowPos refreshes the
 * bar list and raises change notices for the properties that depend on it.
 */
using System.Collections.Generic;
using System.Linq;
using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Beam;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Beam;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Column;
namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Column;

/// <summary>
/// Represents a single item in the column stirrup reinforcement configuration.
/// Handles properties and logic for displaying and managing individual stirrup items in the UI.
/// </summary>
public class ColumnStirrupItemInConfigVM : StirrupItemInConfigVM
{
    /// <summary>
    /// Cached bar numbers for the current row; filled lazily by FirstBar and SecondBar and
    /// refreshed whenever RowPos is set.
    /// </summary>
    private List<int> _mainBarCount;
    private List<RowPosition> _refBars;
    /// <summary>
    /// Runs parallel to _refBars: entry i holds the VerDist of the main-bar item that added row i,
    /// with 0 for the leading None.
    /// </summary>
    private List<double> _verDists;
    private ColumnMainBarConfigVM _mainBarConfig;

    /// <summary>
    /// Initializes a new instance of the ColumnStirrupItemInConfigVM class.
    /// </summary>
    public ColumnStirrupItemInConfigVM(ColumnStirrupItemInConfig model, OwnerProperty owner, ColumnMainBarConfigVM mainBarConfig, ColumnReinforcementConfigVM config) : base(model, owner, config)
    {
        ks = owner;
        _mainBarConfig = mainBarConfig;
    }

    /// <summary>
    /// Gets or sets the list of reference bars for the stirrup.
    /// </summary>
    public List<RowPosition> RefBars
    {
        // Rebuilt from scratch on every read, so any value stored through the setter is replaced
        // on the next get; None is always the first choice.
        get
        {
            _refBars = new List<RowPosition>() { RowPosition.None };
            _verDists = new List<double>() { 0 };

            if (_mainBarConfig.Items.Count != 0)
            {
                foreach (var item in _mainBarConfig.Items)
                {
                    // Closed and single-leg shapes only accept outer rows (Bot, Top, SeatTop 1 to
                    // 3) whose vertical position is Default, SeatTopStirrup or TopStirrup.
                    if ((Model as ColumnStirrupItemInConfig).BarShape == BarShape.OShape ||
                        (Model as ColumnStirrupItemInConfig).BarShape == BarShape.UShape ||
                        (Model as ColumnStirrupItemInConfig).BarShape == BarShape.IShape ||
                        (Model as ColumnStirrupItemInConfig).BarShape == BarShape.Welded ||
                        (Model as ColumnStirrupItemInConfig).BarShape == BarShape.OShape45)
                    {
                        // The Exists check keeps only the first item per row, so a later item's
                        // VerDist for the same row is never recorded.
                        if ((item.RowPos == RowPosition.Bot1 || item.RowPos == RowPosition.Bot2 || item.RowPos == RowPosition.Bot3 ||
                        item.RowPos == RowPosition.Top1 || item.RowPos == RowPosition.Top2 || item.RowPos == RowPosition.Top3 || item.RowPos == RowPosition.SeatTop1 || item.RowPos == RowPosition.SeatTop2 || item.RowPos == RowPosition.SeatTop3) &&
                        (item.VerPos == VerticalPosition.Default || item.VerPos == VerticalPosition.SeatTopStirrup || item.VerPos == VerticalPosition.TopStirrup) &&
                        !_refBars.Exists(x => x == item.RowPos))
                        {
                            _refBars.Add(item.RowPos);
                            _verDists.Add(item.VerDist);
                        }
                    }
                    else if ((Model as ColumnStirrupItemInConfig).BarShape == BarShape.IShape90)
                    {
                        // IShape90 additionally accepts the four Center rows whatever their
                        // vertical position; any other shape leaves the list as just None.
                        if (((item.RowPos == RowPosition.Bot1 || item.RowPos == RowPosition.Bot2 || item.RowPos == RowPosition.Bot3 ||
                              item.RowPos == RowPosition.Top1 || item.RowPos == RowPosition.Top2 || item.RowPos == RowPosition.Top3 || item.RowPos == RowPosition.SeatTop1 || item.RowPos == RowPosition.SeatTop2 || item.RowPos == RowPosition.SeatTop3) &&
                              (item.VerPos == VerticalPosition.Default || item.VerPos == VerticalPosition.SeatTopStirrup || item.VerPos == VerticalPosition.TopStirrup)) ||
                              (item.RowPos == RowPosition.Center || item.RowPos == RowPosition.Center2 || item.RowPos == RowPosition.Center3 || item.RowPos == RowPosition.Center4))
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

        set => SetProperty(ref _refBars, value);
    }

    /// <summary>
    /// Gets or sets the row position for the main bar.
    /// </summary>
    public new RowPosition RowPos
    {
        get
        {
            if (_refBars == null)
            {
                _refBars = RefBars;
            }

            // Snaps a stale stored row onto the current list, writing the result back to the
            // model; a row no longer offered falls back to the first entry, None.
            Model.RowPos = _refBars.Exists(x => x == Model.RowPos) ? _refBars.FirstOrDefault(x => x == Model.RowPos) : _refBars.FirstOrDefault();
            return Model.RowPos;
        }

        set
        {
            SetProperty(ref Model.RowPos, value);
            // Recomputes the bar list before the notices below, so bound views rebind against the
            // new row.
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
    /// Gets or sets the selectable main bar numbers.
    /// </summary>
    public List<int> MainBarCount
    {
        get
        {
            _mainBarCount = GetMainBarCountByRowPos();
            return _mainBarCount;
        }

        set => SetProperty(ref _mainBarCount, value);
    }

    /// <summary>
    /// Builds the list of selectable main bar numbers for the current row position.
    /// </summary>
    public List<int> GetMainBarCountByRowPos()
    {
        // A None row offers only bar 0; this early return does not update the _mainBarCount cache.
        if (Model.RowPos == RowPosition.None)
            return new List<int>() { 0 };

        var counts = new List<int>();
        if (_mainBarConfig.Items.Count != 0)
        {
            foreach (var item in _mainBarConfig.Items)
            {
                // Compares against the RowPos property, whose getter may first snap Model.RowPos
                // onto the allowed rows.
                if (item.RowPos == RowPos)
                    counts.Add(item.Count);
            }
        }

        // Counts of all items on the row are summed: for example, items of 3 and 2 bars on Top1
        // give 5, so the list becomes 0 to 5 and then 1 to 5 once the 0 is dropped.
        _mainBarCount = new List<int>() { 0 };
        for (int i = 1; i <= counts.Sum(); i++)
            _mainBarCount.Add(i);

        // The 0 placeholder survives only when the row has no bars, so the list is never empty.
        if (_mainBarCount.Count > 1)
            _mainBarCount.Remove(0);

        return _mainBarCount;
    }

    /// <summary>
    /// Gets or sets the number of first bar.
    /// </summary>
    public new int FirstBar
    {
        get
        {
            _mainBarCount = _mainBarCount == null ? MainBarCount : _mainBarCount;
            // Clamps the stored number into the list and writes it back: with choices 1 to 5, a
            // stored 7 becomes 5 and a stored 0 becomes 1.
            return (Model as StirrupItemInConfig).FirstBar = _mainBarCount.Exists(x => x == (Model as StirrupItemInConfig).FirstBar) ? _mainBarCount.FirstOrDefault(x => x == (Model as StirrupItemInConfig).FirstBar) : (Model as StirrupItemInConfig).FirstBar > _mainBarCount.LastOrDefault() ? _mainBarCount.LastOrDefault() : _mainBarCount.FirstOrDefault();
        }

        set
        {
            SetProperty(ref (Model as StirrupItemInConfig).FirstBar, value);
            OnPropertyChanged(nameof(SecondBar));
        }
    }

    /// <summary>
    /// Gets or sets the number of second bar.
    /// </summary>
    public new int SecondBar
    {
        get
        {
            // An IShape has one leg, so the second bar mirrors the model's raw FirstBar value
            // rather than being clamped on its own.
            if ((Model as StirrupItemInConfig).BarShape == BarShape.IShape)
            {
                (Model as StirrupItemInConfig).SecondBar = (Model as StirrupItemInConfig).FirstBar;
                return (Model as StirrupItemInConfig).SecondBar;
            }

            _mainBarCount = _mainBarCount == null ? MainBarCount : _mainBarCount;
            return (Model as StirrupItemInConfig).SecondBar = _mainBarCount.Exists(x => x == (Model as StirrupItemInConfig).SecondBar) ? _mainBarCount.FirstOrDefault(x => x == (Model as StirrupItemInConfig).SecondBar) : (Model as StirrupItemInConfig).SecondBar > _mainBarCount.LastOrDefault() ? _mainBarCount.LastOrDefault() : _mainBarCount.FirstOrDefault();
        }

        set => SetProperty(ref (Model as StirrupItemInConfig).SecondBar, value);
    }

    public new double Offset
    {
        get
        {
            // A non-zero combined offset is moved onto the four side offsets as its negative, then
            // cleared. For example, 25 sets each side to -25 and leaves Offset at 0.
            var to = (Model as StirrupItemInConfig).Offset;
            if (to != 0)
            {
                LeftOffset = -to;
                RightOffset = -to;
                BottomOffset = -to;
                TopOffset = -to;
                to = 0;
            }
            return (Model as StirrupItemInConfig).Offset = to;
        }
        set
        {
            // Negative input is stored as 0.
            value = CheckNumberIsPositive(value);
            SetProperty(ref (Model as StirrupItemInConfig).Offset, value);
        }
    }

    private double CheckNumberIsPositive(double value)
    {
        return value < 0 ? 0 : value;
    }

    /// <summary>
    /// Lets outside code raise a change notice for any property name, for example after the shared
    /// main-bar configuration changes.
    /// </summary>
    public void ChangeProperty(string name)
    {
        OnPropertyChanged(name);
    }
}
