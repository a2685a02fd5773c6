/*
 * Wraps a column main-bar item model for editing, offering only the choices the parent config's
 * section shape allows and keeping the stored values within them. The row and horizontal position
 * lists are rebuilt from the section shape each time they are read. The RowPos, HorPos and RebarNr
 * getters write back to the model any stored value missing from the current list, replacing it
 * with the list's first entry. Changing RowPos re-raises the dependent position and enable
 * properties and publishes an update-settings event with RowPosUpdate set. The crank vertical
 * distances are clamped on read to the matching top or bottom distance, and the distance setters
 * re-raise them so the clamp runs again.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Revit.ReinforcementTools.Events;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Beam;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Column;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Beam;

#endregion

namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Column {
    public class ColumnMainItemInConfigVM : MainItemInConfigVM {
        private List<RowPosition> _rowPositions;
        private List<HorizontalPosition> _horPositions;

        /// <summary>
        /// Parent column config; its model's BType decides which row and horizontal positions are
        /// offered.
        /// </summary>
        private ColumnReinforcementConfigVM _config;

        /// <summary>
        /// The model passed in must be a ColumnMainItemInConfig, since the properties below cast
        /// Model to that type.
        /// </summary>
        public ColumnMainItemInConfigVM(ColumnMainItemInConfig model, OwnerProperty owner,
            ColumnReinforcementConfigVM config) : base(model, owner) {
            ks = owner;
            _config = config;
        }

        /// <summary>
        ///     Enable user to edit bottom offset
        /// </summary>
        public bool IsBotOffsetEnabled => ((ColumnMainItemInConfig) Model).AnchorTop == 0;

        /// <summary>
        ///     Enable user to edit sidesOffset and addOffset
        /// </summary>
        public bool IsAddOffsetEnabled => ((ColumnMainItemInConfig) Model).RebarNr > 0;

        /// <summary>
        ///     Enum list of row positions
        /// </summary>
        public List<RowPosition> RowPositions {
            // Builds a new list on every read and also stores it in _rowPositions, which the
            // RowPos getter reuses. Rect adds the two protrusion rows, Round offers only None and
            // Center, and any other shape adds the three seat-top rows instead.
            get {
                if (_config.Model.BType == SectionShape.Rect) {
                    _rowPositions = new List<RowPosition>() {
                        RowPosition.None, RowPosition.Bot1, RowPosition.Bot2, RowPosition.Bot3,
                        RowPosition.Center, RowPosition.Center2, RowPosition.Center3, RowPosition.Center4,
                        RowPosition.Top1, RowPosition.Top2, RowPosition.Top3, RowPosition.BotProtrusion,
                        RowPosition.TopProtrusion
                    };
                } else if (_config.Model.BType == SectionShape.Round) {
                    _rowPositions = new List<RowPosition>() {
                        RowPosition.None, RowPosition.Center,
                    };
                } else {
                    _rowPositions = new List<RowPosition>() {
                        RowPosition.None, RowPosition.Bot1, RowPosition.Bot2, RowPosition.Bot3,
                        RowPosition.Center, RowPosition.Center2, RowPosition.Center3, RowPosition.Center4,
                        RowPosition.Top1, RowPosition.Top2, RowPosition.Top3, RowPosition.SeatTop1,
                        RowPosition.SeatTop2,
                        RowPosition.SeatTop3
                    };
                }

                return _rowPositions;
            }
        }


        /// <summary>
        ///     Type of row position of rebar in cross section
        /// </summary>
        public RowPosition RowPos {
            get {
                // The list is fetched only when none has been built yet, so after a shape change
                // the cached list stays as it was until RowPositions is read again. A stored row
                // that is not allowed is replaced by the first entry, None; for example, a Round
                // section with a stored Top1 becomes None, and that value is written to the model.
                _rowPositions = _rowPositions ?? RowPositions;
                Model.RowPos = _rowPositions.Exists(x => x == Model.RowPos)
                    ? _rowPositions.FirstOrDefault(x => x == Model.RowPos)
                    : _rowPositions.FirstOrDefault();
                return Model.RowPos;
            }
            set {
                SetProperty(ref Model.RowPos, value);

                // With None, vertical distance is disabled and the position lists are not
                // re-raised. Any other row enables it and re-raises the horizontal and vertical
                // positions, because for shapes other than Rect and Round, HorPositions depends on
                // the current row.
                if (value == RowPosition.None) {
                    IsVerDistEnabled = false;
                } else {
                    IsVerDistEnabled = true;

                    OnPropertyChanged("HorPositions");
                    OnPropertyChanged("HorPos");
                    OnPropertyChanged("VerPositions");
                    OnPropertyChanged("VerPos");
                }

                OnPropertyChanged("IsEnabled");
                OnPropertyChanged("IsHorDistEnabled");
                OnPropertyChanged("IsVerDistEnabled");

                // Subscribers to UpdateSettingsEvent learn that a row position changed, after all
                // the property notifications above have been raised.
                RaiseUpdateSettingsEvent(true, new UpdateSettingsPayload {
                    RowPosUpdate = true
                });
            }
        }

        /// <summary>
        ///     Rotate rebar in cross section
        /// </summary>
        public double Rotate {
            get { return ((ColumnMainItemInConfig) Model).Rotate; }
            set { SetProperty(ref ((ColumnMainItemInConfig) Model).Rotate, value); }
        }


        /// <summary>
        ///     Enum list of horizontal positions
        /// </summary>
        public List<HorizontalPosition> HorPositions {
            // For shapes other than Rect and Round, the list depends on the current row: Top1 to
            // Top3 drop FromLeftByTop, so a row change can leave the stored HorPos outside the
            // list.
            get {
                if (_config.Model.BType == SectionShape.Rect) {
                    _horPositions = new List<HorizontalPosition>() {
                        HorizontalPosition.FromLeft, HorizontalPosition.FromRight,
                        HorizontalPosition.FromCenter
                    };
                } else if (_config.Model.BType == SectionShape.Round) {
                    _horPositions = new List<HorizontalPosition>() {
                        HorizontalPosition.FromCenter
                    };
                } else if (Model.RowPos == RowPosition.Top1 || Model.RowPos == RowPosition.Top2 ||
                           Model.RowPos == RowPosition.Top3) {
                    _horPositions = new List<HorizontalPosition>() {
                        HorizontalPosition.FromLeft, HorizontalPosition.FromRight, HorizontalPosition.FromCenter,
                    };
                } else {
                    _horPositions = new List<HorizontalPosition>() {
                        HorizontalPosition.FromLeft, HorizontalPosition.FromRight, HorizontalPosition.FromCenter,
                        HorizontalPosition.FromLeftByTop
                    };
                }

                return _horPositions;
            }
        }


        /// <summary>
        ///     Type of horizontal position of rebar in cross section
        /// </summary>
        public HorizontalPosition HorPos {
            get {
                // Same coercion as RowPos: a stored position missing from the list becomes the
                // first entry, so a Round section turns a stored FromLeft into FromCenter and
                // writes it back.
                _horPositions = _horPositions ?? HorPositions;
                return ((MainItemInConfig) Model).HorPos = _horPositions.Exists(x =>
                    x == ((MainItemInConfig) Model).HorPos)
                    ? _horPositions.FirstOrDefault(x => x == ((MainItemInConfig) Model).HorPos)
                    : _horPositions.FirstOrDefault();
            }
            set {
                SetProperty(ref ((MainItemInConfig) Model).HorPos, value);
                OnPropertyChanged(nameof(IsHorDistEnabled));
            }
        }


        /// <summary>
        ///     Side offset in cross section
        /// </summary>
        public double SidesOffset {
            get { return ((ColumnMainItemInConfig) Model).SidesOffset; }
            set { SetProperty(ref ((ColumnMainItemInConfig) Model).SidesOffset, value); }
        }


        private List<int> _rebarNrs;

        /// <summary>
        ///     List of rebar numbers
        /// </summary>
        public List<int> RebarNrs {
            get {
                // Builds Count + 1 choices from 0 through Count inclusive, so Count 3 gives 0, 1,
                // 2 and 3, and a zero Count leaves only 0.
                var bars = new List<int>();

                for (var i = 0; i <= Count; i++)
                    bars.Add(i);

                return _rebarNrs = bars;
            }
            set { SetProperty(ref _rebarNrs, value); }
        }

        /// <summary>
        ///     Number of rebar in cross section
        /// </summary>
        public int RebarNr {
            get {
                // A stored count outside 0..Count is written back as 0, the first entry. With
                // Count 2, a stored 5 becomes 0, which also makes IsAddOffsetEnabled false.
                _rebarNrs = _rebarNrs ?? RebarNrs;
                ((ColumnMainItemInConfig) Model).RebarNr = RebarNrs.Exists(x =>
                    x == ((ColumnMainItemInConfig) Model).RebarNr)
                    ? RebarNrs.FirstOrDefault(x => x == ((ColumnMainItemInConfig) Model).RebarNr)
                    : RebarNrs.FirstOrDefault();
                return ((ColumnMainItemInConfig) Model).RebarNr;
            }
            set { SetProperty(ref ((ColumnMainItemInConfig) Model).RebarNr, value); }
        }


        /// <summary>
        ///     Additional offset in cross section
        /// </summary>
        public double AdditionalOffset {
            get { return ((ColumnMainItemInConfig) Model).AdditionalOffset; }
            set { SetProperty(ref ((ColumnMainItemInConfig) Model).AdditionalOffset, value); }
        }


        /// <summary>
        ///     If value == 1 then rebar will be anchored from top reference
        /// </summary>
        public double AnchorTop {
            get { return ((ColumnMainItemInConfig) Model).AnchorTop; }
            set { SetProperty(ref ((ColumnMainItemInConfig) Model).AnchorTop, value); }
        }

        /// <summary>
        ///     Distance from top offset
        /// </summary>
        public double DistFromTop {
            get { return ((ColumnMainItemInConfig) Model).DistFromTop; }
            set {
                // Each distance setter passes the value through MakeValuePositive before storing
                // it.
                value = MakeValuePositive(value);
                SetProperty(ref ((ColumnMainItemInConfig) Model).DistFromTop, value);
                // Re-raised so the view reads CrankTopVerDist again and its getter re-applies the
                // clamp against the new distance.
                OnPropertyChanged(nameof(CrankTopVerDist));
            }
        }

        /// <summary>
        ///     Crank top horizontal distance
        /// </summary>
        public double CrankTopHorDist {
            get { return ((ColumnMainItemInConfig) Model).CrankTopHorDist; }
            set {
                value = MakeValuePositive(value);
                SetProperty(ref ((ColumnMainItemInConfig) Model).CrankTopHorDist, value);
            }
        }

        /// <summary>
        ///     Crank top vertical distance
        /// </summary>
        public double CrankTopVerDist {
            get {
                // Clamps on read and writes the clamped value back to the model: with DistFromTop
                // 100 and a stored CrankTopVerDist 150, the model is set to 100 and 100 is
                // returned. The setter does not clamp, so a stored value only shrinks when the
                // getter next runs.
                if (((ColumnMainItemInConfig) Model).DistFromTop < ((ColumnMainItemInConfig) Model).CrankTopVerDist) {
                    ((ColumnMainItemInConfig) Model).CrankTopVerDist = ((ColumnMainItemInConfig) Model).DistFromTop;
                }

                return ((ColumnMainItemInConfig) Model).CrankTopVerDist;
            }
            set {
                value = MakeValuePositive(value);
                SetProperty(ref ((ColumnMainItemInConfig) Model).CrankTopVerDist, value);
            }
        }

        /// <summary>
        ///     Distance from bottom offset
        /// </summary>
        public double DistFromBot {
            get { return ((ColumnMainItemInConfig) Model).DistFromBot; }
            set {
                value = MakeValuePositive(value);
                SetProperty(ref ((ColumnMainItemInConfig) Model).DistFromBot, value);
                // Re-raised for the same reason as with DistFromTop: the bottom crank getter
                // clamps against DistFromBot.
                OnPropertyChanged(nameof(CrankBotVerDist));
            }
        }

        /// <summary>
        ///     Crank bottom horizontal distance
        /// </summary>
        public double CrankBotHorDist {
            get { return ((ColumnMainItemInConfig) Model).CrankBotHorDist; }
            set {
                value = MakeValuePositive(value);
                SetProperty(ref ((ColumnMainItemInConfig) Model).CrankBotHorDist, value);
            }
        }


        /// <summary>
        ///     Crank bottom vertical distance
        /// </summary>
        public double CrankBotVerDist {
            get {
                // Bottom counterpart of the top clamp: a vertical crank larger than DistFromBot is
                // reduced to DistFromBot and stored.
                if (((ColumnMainItemInConfig) Model).DistFromBot <
                    ((ColumnMainItemInConfig) Model).CrankBotVerDist) {
                    ((ColumnMainItemInConfig) Model).CrankBotVerDist = ((ColumnMainItemInConfig) Model).DistFromBot;
                }

                return ((ColumnMainItemInConfig) Model).CrankBotVerDist;
            }
            set {
                value = MakeValuePositive(value);
                SetProperty(ref ((ColumnMainItemInConfig) Model).CrankBotVerDist, value);
            }
        }
    }
}
