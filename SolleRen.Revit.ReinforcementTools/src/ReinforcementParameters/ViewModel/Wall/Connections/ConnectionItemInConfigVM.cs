/*
 * Presents one configured connection bar row to a WPF view. It reads and writes fields of the
 * LConnectionItemInConfig held as Model by the base class, and derives enablement, Hidden/Visible
 * states and option lists from the selected BarShape and the owner tag given at construction.
 * Choosing a BarShape re-announces every dependent property and publishes an UpdateSettingsEvent
 * through RebarEventAggregator. For certain shapes, several numeric pairs are kept mutually
 * exclusive: a setter that stores a positive value zeroes its partner. The partner's getter also
 * clears its own stored value when the other is non-zero, so the model is corrected even when it
 * is read first.
 */
using SolleRen.Revit.FramingExtensions4D.Forms.SmartDetails.WorkShop;
using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Revit.ReinforcementTools.Events;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Connections;
using System.Collections.Generic;
using System.Windows;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall.Connections
{
    public class ConnectionItemInConfigVM : ItemInConfigVM
    {
        /// <summary>
        /// Owner tag kept here as well as passed to the base; it selects the option list in
        /// BarShapes and decides which cover, DistA and DistB rules apply.
        /// </summary>
        private OwnerProperty _owner;

        public ConnectionItemInConfigVM(LConnectionItemInConfig model, OwnerProperty owner) : base(model, owner)
        {
            _owner = owner;
        }

        //-------------------------------------------------------------------
        // Visibility section
        public bool IsEnabled
        {
            // A row counts as enabled only once a shape other than None is chosen; the BarShape
            // setter re-raises this so bound controls follow.
            get { return BarShape != RowPosition.None; }
        }

        public bool IsDeleteNotFitEnabled
        {
            // Only a Bar5 row under a TConnection owner enables DeleteNotFit; Model.RowPos is the
            // same field BarShape returns.
            get { return _owner == OwnerProperty.TConnection && Model.RowPos == RowPosition.Bar5; }
        }

        public Visibility InteriorCoverVisibility
        {
            get
            {
                // Bar6 hides the interior cover on the LOuter side only; every other shape and
                // owner combination shows it.
                if (BarShape == RowPosition.Bar6 && _owner == OwnerProperty.LOuter)
                    return Visibility.Hidden;
                return Visibility.Visible;
            }
        }

        public Visibility ExteriorCoverVisibility
        {
            get
            {
                // Mirror of InteriorCoverVisibility: Bar6 hides the exterior cover only on the
                // LInner side.
                if (BarShape == RowPosition.Bar6 && _owner == OwnerProperty.LInner)
                    return Visibility.Hidden;
                return Visibility.Visible;
            }
        }

        public Visibility LIVisibility
        {
            get
            {
                if (BarShape == RowPosition.Bar2)
                    return Visibility.Hidden;
                return Visibility.Visible;
            }
        }

        public Visibility LEVisibility
        {
            get
            {
                // Unlike LIVisibility, this is shown only for Bar1 and Bar4; None, Bar2, Bar3,
                // Bar5 and Bar6 hide it.
                if (BarShape == RowPosition.Bar1 || BarShape == RowPosition.Bar4)
                    return Visibility.Visible;
                return Visibility.Hidden;
            }
        }

        public Visibility DistAVisibility
        {
            get
            {
                if (BarShape == RowPosition.Bar2)
                    return Visibility.Hidden;
                return Visibility.Visible;
            }
        }

        public Visibility DistBVisibility
        {
            get
            {
                // DistB is shown for Bar1, Bar4 and Bar5, so Bar5 shows both DistA and DistB, and
                // the setters below keep those two mutually exclusive.
                if (BarShape == RowPosition.Bar1 || BarShape == RowPosition.Bar4 || BarShape == RowPosition.Bar5)
                    return Visibility.Visible;
                return Visibility.Hidden;
            }
        }

        public Visibility RebarTypeVisibility
        {
            get
            {
                // RebarType, LayoutDirection, Spacing and StartOffset share this rule: hidden for
                // Bar1 and Bar2, visible for every other shape including None.
                if (BarShape == RowPosition.Bar1 || BarShape == RowPosition.Bar2)
                    return Visibility.Hidden;
                return Visibility.Visible;
            }
        }

        public Visibility LayoutDirectionVisibility
        {
            get
            {
                if (BarShape == RowPosition.Bar1 || BarShape == RowPosition.Bar2)
                    return Visibility.Hidden;
                return Visibility.Visible;
            }
        }

        public Visibility SpacingVisibility
        {
            get
            {
                if (BarShape == RowPosition.Bar1 || BarShape == RowPosition.Bar2)
                    return Visibility.Hidden;
                return Visibility.Visible;
            }
        }

        public Visibility StartOffsetVisibility
        {
            get
            {
                if (BarShape == RowPosition.Bar1 || BarShape == RowPosition.Bar2)
                    return Visibility.Hidden;
                return Visibility.Visible;
            }
        }

        public Visibility EndOffsetVisibility
        {
            get
            {
                // Also depends on LayoutDirection, which is why that setter re-raises this
                // property; for example Bar3 with LayoutDirection.None is hidden.
                if (BarShape == RowPosition.Bar1 || BarShape == RowPosition.Bar2 || LayoutDirection == LayoutDirection.None)
                    return Visibility.Hidden;
                return Visibility.Visible;
            }
        }

        //-------------------------------------------------------------------
        // Options section
        // If Bar1 or Bar2 is already selected, Bar1 and Bar2 are not offered
        public bool Bar1OrBar2Exists { get; set; }

        public List<RowPosition> BarShapes
        {
            get
            {
                // A fresh list is built on each read. L-side owners offer Bar1 to Bar6,
                // TConnection never offers Bar1 or Bar6, and any other owner stops at Bar4;
                // Bar1OrBar2Exists removes Bar1 and Bar2 from whichever list applies. That flag
                // raises no change notification itself, so a bound list refreshes only when a
                // BarShapes change is raised, for example through ChangeProperty.
                if (_owner == OwnerProperty.LOuter || _owner == OwnerProperty.LInner)
                {
                    if (Bar1OrBar2Exists)
                        return new List<RowPosition> { RowPosition.None, RowPosition.Bar3, RowPosition.Bar4, RowPosition.Bar5, RowPosition.Bar6 };
                    else
                        return new List<RowPosition> { RowPosition.None, RowPosition.Bar1, RowPosition.Bar2, RowPosition.Bar3, RowPosition.Bar4, RowPosition.Bar5, RowPosition.Bar6 };
                }
                else if (_owner == OwnerProperty.TConnection)
                {
                    if (Bar1OrBar2Exists)
                        return new List<RowPosition> { RowPosition.None, RowPosition.Bar3, RowPosition.Bar4, RowPosition.Bar5 };
                    else
                        return new List<RowPosition> { RowPosition.None, RowPosition.Bar2, RowPosition.Bar3, RowPosition.Bar4, RowPosition.Bar5 };
                }
                else
                {
                    if (Bar1OrBar2Exists)
                        return new List<RowPosition> { RowPosition.None, RowPosition.Bar3, RowPosition.Bar4 };
                    else
                        return new List<RowPosition> { RowPosition.None, RowPosition.Bar1, RowPosition.Bar2, RowPosition.Bar3, RowPosition.Bar4 };
                }
            }
        }

        public RowPosition BarShape
        {
            get { return Model.RowPos; }
            set
            {
                // SetProperty writes by reference into the model's RowPos field, so BarShape and
                // Model.RowPos are one value.
                SetProperty(ref Model.RowPos, value);
                // All visibilities, both enablement flags and the four cover and distance values
                // are re-announced, because their getters depend on BarShape and the value getters
                // may zero a stored number under the new shape.
                OnPropertyChanged(nameof(IsEnabled));
                OnPropertyChanged(nameof(InteriorCoverVisibility));
                OnPropertyChanged(nameof(ExteriorCoverVisibility));
                OnPropertyChanged(nameof(LIVisibility));
                OnPropertyChanged(nameof(LEVisibility));
                OnPropertyChanged(nameof(DistAVisibility));
                OnPropertyChanged(nameof(DistBVisibility));
                OnPropertyChanged(nameof(RebarTypeVisibility));
                OnPropertyChanged(nameof(LayoutDirectionVisibility));
                OnPropertyChanged(nameof(SpacingVisibility));
                OnPropertyChanged(nameof(StartOffsetVisibility));
                OnPropertyChanged(nameof(EndOffsetVisibility));
                OnPropertyChanged(nameof(InteriorCover));
                OnPropertyChanged(nameof(ExteriorCover));
                OnPropertyChanged(nameof(DistA));
                OnPropertyChanged(nameof(DistB));
                OnPropertyChanged(nameof(IsDeleteNotFitEnabled));

                // Published after the notifications; the payload flags that the row position
                // changed.
                RaiseUpdateSettingsEvent(true, new UpdateSettingsPayload { RowPosUpdate = true });
            }
        }

        public double InteriorCover
        {
            // Reading has a side effect: for a Bar5 row on the LOuter side with a non-zero
            // ExteriorCover, the stored InteriorCover is set to 0 before it is returned, so the
            // pair cannot both hold values even if the model arrived that way.
            get 
            {
                // For safety.Reseting the InteriorCover value if Extericor cover exists
                if (BarShape == RowPosition.Bar5 && _owner == OwnerProperty.LOuter && (Model as LConnectionItemInConfig).ExteriorCover != 0)
                    (Model as LConnectionItemInConfig).InteriorCover = 0;
                return (Model as LConnectionItemInConfig).InteriorCover; 
            }
            set 
            {
                // Every numeric setter in this class passes its input through MakeValuePositive
                // before storing it.
                value = MakeValuePositive(value);
                SetProperty(ref (Model as LConnectionItemInConfig).InteriorCover, value);
                // Storing a positive value clears the partner: ExteriorCover for Bar5 on LOuter,
                // DistA for Bar1. Example: a Bar1 row with DistA 50 that gets InteriorCover 30
                // ends with DistA 0.
                if (value > 0 && BarShape == RowPosition.Bar5 && _owner == OwnerProperty.LOuter)
                {
                    ExteriorCover = 0;
                    OnPropertyChanged(nameof(ExteriorCover));
                }
                else if (value > 0 && BarShape == RowPosition.Bar1)
                {
                    DistA = 0;
                    OnPropertyChanged(nameof(DistA));
                }
            }
        }

        public double ExteriorCover
        {
            // Mirror of the InteriorCover getter on the LInner side: a non-zero InteriorCover
            // zeroes the stored ExteriorCover when this is read.
            get
            {
                // For safety.Reseting the ExteriorCover value if Interior cover exists
                if (BarShape == RowPosition.Bar5 && _owner == OwnerProperty.LInner && (Model as LConnectionItemInConfig).InteriorCover != 0)
                    (Model as LConnectionItemInConfig).ExteriorCover = 0;
                return (Model as LConnectionItemInConfig).ExteriorCover; 
            }
            set 
            {
                value = MakeValuePositive(value);
                SetProperty(ref (Model as LConnectionItemInConfig).ExteriorCover, value);
                // Positive input clears InteriorCover for Bar5 on LInner, or DistB for Bar1.
                if (value > 0 && BarShape == RowPosition.Bar5 && _owner == OwnerProperty.LInner)
                {
                    InteriorCover = 0;
                    OnPropertyChanged(nameof(InteriorCover));
                }
                else if (value > 0 && BarShape == RowPosition.Bar1)
                {
                    DistB = 0;
                    OnPropertyChanged(nameof(DistB));
                }
            }
        }

        public double LInterior
        {
            get { return (Model as LConnectionItemInConfig).LInterior; }
            set 
            {
                value = MakeValuePositive(value);
                // LInterior and LExterior only store the value; whether they are shown is decided
                // by LIVisibility and LEVisibility.
                SetProperty(ref (Model as LConnectionItemInConfig).LInterior, value);
            }
        }

        public double LExterior
        {
            get { return (Model as LConnectionItemInConfig).LExterior; }
            set 
            {
                value = MakeValuePositive(value);
                SetProperty(ref (Model as LConnectionItemInConfig).LExterior, value);
            }
        }

        public double DistA
        {
            // For Bar5 on LOuter a non-zero DistB, and for Bar1 a non-zero InteriorCover, zeroes
            // the stored DistA when it is read.
            get 
            {
                // For safety
                if ((BarShape == RowPosition.Bar5 && _owner == OwnerProperty.LOuter && (Model as LConnectionItemInConfig).DistB != 0) ||
                    (BarShape == RowPosition.Bar1 && (Model as LConnectionItemInConfig).InteriorCover != 0))
                    (Model as LConnectionItemInConfig).DistA = 0;
                return (Model as LConnectionItemInConfig).DistA; 
            }
            set 
            {
                value = MakeValuePositive(value);
                SetProperty(ref (Model as LConnectionItemInConfig).DistA, value);
                // Here the Bar5 clearing of DistB applies for any owner, while the getters test
                // for LOuter or LInner; for Bar1 the partner is InteriorCover.
                if (value > 0 && BarShape == RowPosition.Bar5)
                {
                    DistB = 0;
                    OnPropertyChanged(nameof(DistB));
                }
                else if (value > 0 && BarShape == RowPosition.Bar1)
                {
                    InteriorCover = 0;
                    OnPropertyChanged(nameof(InteriorCover));
                }
            }
        }

        public double DistB
        {
            // For Bar5 on LInner a non-zero DistA, and for Bar1 a non-zero ExteriorCover, zeroes
            // the stored DistB when it is read.
            get 
            {
                // For safety
                if ((BarShape == RowPosition.Bar5 && _owner == OwnerProperty.LInner && (Model as LConnectionItemInConfig).DistA != 0) ||
                    (BarShape == RowPosition.Bar1 && (Model as LConnectionItemInConfig).ExteriorCover != 0))
                    (Model as LConnectionItemInConfig).DistB = 0;
                return (Model as LConnectionItemInConfig).DistB; 
            }
            set 
            {
                value = MakeValuePositive(value);
                SetProperty(ref (Model as LConnectionItemInConfig).DistB, value);
                // Positive input clears DistA for Bar5, or ExteriorCover for Bar1, completing the
                // Bar1 pairing of DistA with InteriorCover and DistB with ExteriorCover.
                if (value > 0 && BarShape == RowPosition.Bar5)
                {
                    DistA = 0;
                    OnPropertyChanged(nameof(DistA));
                }
                else if (value > 0 && BarShape == RowPosition.Bar1)
                {
                    ExteriorCover = 0;
                    OnPropertyChanged(nameof(ExteriorCover));
                }
            }
        }

        public double Spacing
        {
            get { return (Model as LConnectionItemInConfig).Spacing; }
            set 
            {
                value = MakeValuePositive(value);
                SetProperty(ref (Model as LConnectionItemInConfig).Spacing, value);
            }
        }

        public List<LayoutDirection> LayoutDirections
        {
            // Rebuilt on each read; None is offered last, and choosing it hides the end offset.
            get { return new List<LayoutDirection> { LayoutDirection.FixedNumber, LayoutDirection.Overall, LayoutDirection.MaxLength, LayoutDirection.None }; }
        }

        public LayoutDirection LayoutDirection
        {
            get { return (Model as LConnectionItemInConfig).LayoutDirection; }
            set
            {
                // EndOffsetVisibility is re-raised because its getter reads LayoutDirection.
                SetProperty(ref (Model as LConnectionItemInConfig).LayoutDirection, value);
                OnPropertyChanged(nameof(EndOffsetVisibility));
            }
        }

        public double MaxSearchDist
        {
            get { return (Model as LConnectionItemInConfig).MaxSearchDist; }
            set 
            {
                value = MakeValuePositive(value);
                SetProperty(ref (Model as LConnectionItemInConfig).MaxSearchDist, value);
            }
        }

        public bool DeleteNotFit
        {
            get { return (Model as LConnectionItemInConfig).DeleteNotFit; }
            set 
            {
                // The flag is stored without any shape or owner check; IsDeleteNotFitEnabled is
                // the only related condition in this class.
                SetProperty(ref (Model as LConnectionItemInConfig).DeleteNotFit, value);
            }
        }

        private void RaiseUpdateSettingsEvent(bool updated, UpdateSettingsPayload payload)
        {
            // Nothing is published when no aggregator is set or when updated is false; the
            // BarShape setter always passes true.
            if (RebarEventAggregator.EventAggregator != null && updated)
                RebarEventAggregator.EventAggregator.GetEvent<UpdateSettingsEvent>().Publish(payload);
        }

        public void ChangeProperty(string name)
        {
            // Lets outside code raise a change notification for any property name, for example to
            // refresh BarShapes after Bar1OrBar2Exists changes.
            OnPropertyChanged(name);
        }
    }
}
