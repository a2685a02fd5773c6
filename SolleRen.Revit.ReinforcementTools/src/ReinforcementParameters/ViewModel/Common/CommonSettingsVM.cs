using System.Collections.Generic;
using System.Linq;
using System.Windows;
using SolleRen.Common.Model;
using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Common;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Common
{
    /// <summary>
    /// Settings shared by one bar group (main bars, stirrups, corbel bars, a wall): covers, minimal
    /// lengths and distances, and which bar sets are included, besides the display options of the
    /// base. The tree windows hide the fields that do not apply to the group.
    /// </summary>
    public class CommonSettingsVM : CommonSettingsBaseVM
    {
        private Visibility _barLayoutVisibility;
        private List<DisplayModel> _rebarCovers;

        public CommonSettingsVM(CommonSettings model, OwnerProperty owner) : base(model, owner)
        {
        }

        private CommonSettings Settings => (CommonSettings)Model;

        public Visibility BarLayoutVisibility
        {
            get => _barLayoutVisibility;
            set => SetProperty(ref _barLayoutVisibility, value);
        }

        public double MinCover
        {
            get => Settings.MinCover;
            set => SetProperty(ref Settings.MinCover, System.Math.Abs(value));
        }

        public double MinimalRebarLength
        {
            get => Settings.MinimalRebarLength;
            set => SetProperty(ref Settings.MinimalRebarLength, System.Math.Abs(value));
        }

        public double MinimalDistanceBetweenBars
        {
            get => Settings.MinimalDistanceBetweenBars;
            set => SetProperty(ref Settings.MinimalDistanceBetweenBars, System.Math.Abs(value));
        }

        /// <summary>
        /// True uses the covers set on the host element; false the three covers below.
        /// </summary>
        public bool UseModelCovers
        {
            get => Settings.UseModelCovers;
            set
            {
                SetProperty(ref Settings.UseModelCovers, value);
                OnPropertyChanged(nameof(IsCoverSelectionEnabled));
            }
        }

        public bool IsCoverSelectionEnabled => !Settings.UseModelCovers;

        /// <summary>
        /// The document's rebar cover types.
        /// </summary>
        public List<DisplayModel> RebarCovers => _rebarCovers ??= OptionsCollection.RebarCovers;

        public DisplayModel ExteriorCover
        {
            get => FindCover(Settings.ExteriorCover);
            set => SetProperty(ref Settings.ExteriorCover, ToPersistModel(value));
        }

        public DisplayModel InteriorCover
        {
            get => FindCover(Settings.InteriorCover);
            set => SetProperty(ref Settings.InteriorCover, ToPersistModel(value));
        }

        public DisplayModel OtherCover
        {
            get => FindCover(Settings.OtherCover);
            set => SetProperty(ref Settings.OtherCover, ToPersistModel(value));
        }

        public bool AllRebarSet
        {
            get => Settings.AllRebarSet;
            set => SetProperty(ref Settings.AllRebarSet, value);
        }

        public bool ExternalSet
        {
            get => Settings.ExternalSet;
            set => SetProperty(ref Settings.ExternalSet, value);
        }

        public bool InternalSet
        {
            get => Settings.InternalSet;
            set => SetProperty(ref Settings.InternalSet, value);
        }

        public bool OpenEdgeSet
        {
            get => Settings.OpenEdgeSet;
            set => SetProperty(ref Settings.OpenEdgeSet, value);
        }

        public bool OpenDiagonalSet
        {
            get => Settings.OpenDiagonalSet;
            set => SetProperty(ref Settings.OpenDiagonalSet, value);
        }

        public bool OpenStirrupSet
        {
            get => Settings.OpenStirrupSet;
            set => SetProperty(ref Settings.OpenStirrupSet, value);
        }

        public bool PerimEdgeSet
        {
            get => Settings.PerimEdgeSet;
            set => SetProperty(ref Settings.PerimEdgeSet, value);
        }

        public bool PerimDiagonalSet
        {
            get => Settings.PerimDiagonalSet;
            set => SetProperty(ref Settings.PerimDiagonalSet, value);
        }

        public bool PerimStirrupSet
        {
            get => Settings.PerimStirrupSet;
            set => SetProperty(ref Settings.PerimStirrupSet, value);
        }

        public bool DoorSet
        {
            get => Settings.DoorSet;
            set => SetProperty(ref Settings.DoorSet, value);
        }

        public bool WindowSet
        {
            get => Settings.WindowSet;
            set => SetProperty(ref Settings.WindowSet, value);
        }

        public bool ConnectionSet
        {
            get => Settings.ConnectionSet;
            set => SetProperty(ref Settings.ConnectionSet, value);
        }

        public bool AdditionalSet
        {
            get => Settings.AdditionalSet;
            set => SetProperty(ref Settings.AdditionalSet, value);
        }

        /// <summary>
        /// The stored cover among the document's cover types, by Id or Name; the first one when
        /// the stored cover is not there (e.g. still "Select from list").
        /// </summary>
        private DisplayModel FindCover(PersistModel stored)
        {
            return RebarCovers.FirstOrDefault(x => x.Id == stored?.Id || x.Name == stored?.Name) ?? RebarCovers.FirstOrDefault();
        }

        private static PersistModel ToPersistModel(DisplayModel value)
        {
            return value == null ? null : new PersistModel { Id = value.Id, Name = value.Name };
        }
    }
}
