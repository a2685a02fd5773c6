using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Revit.FramingExtensions4D.Classes.Joins.CustomFramingJoins.Model;
using SolleRen.Wpf.Extensions.Base;
using Localization = Ac.Mui.Localization;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall.Edge
{
    /// <summary>
    /// Preview Configuration View Model for Wall Edge Reinforcement.
    /// </summary>
    public class WallEdgeReinforcementPreviewConfigurationVM : BindableBase
    {
        /// <summary>
        /// The titles are fixed from the reinforcement type when the object is built.
        /// </summary>
        public WallEdgeReinforcementPreviewConfigurationVM(ReinforcementType reinforcementType)
        {
            LoadViewModel(reinforcementType);
        }

        private string _openingRightEdgeBarTitle;
        private string _openingTopEdgeBarTitle;
        private string _openingBottomEdgeBarTitle;
        private string _openingLeftEdgeBarTitle;
        private CustomConnectionBase _openingTopEdgeBarSettings = new CustomConnectionBase();
        private CustomConnectionBase _openingBottomEdgeBarSettings = new CustomConnectionBase();
        private CustomConnectionBase _openingLeftEdgeBarSettings = new CustomConnectionBase();
        private CustomConnectionBase _openingRightEdgeBarSettings = new CustomConnectionBase();

        /// <summary>
        /// Gets or sets the custom connection settings for the opening top edge bar.
        /// </summary>
        public CustomConnectionBase OpeningTopEdgeBarSettings
        {
            get => _openingTopEdgeBarSettings;
            set => SetProperty(ref _openingTopEdgeBarSettings, value);
        }

        /// <summary>
        /// Gets or sets the custom connection settings for the opening bottom edge bar.
        /// </summary>
        public CustomConnectionBase OpeningBottomEdgeBarSettings
        {
            get => _openingBottomEdgeBarSettings;
            set => SetProperty(ref _openingBottomEdgeBarSettings, value);
        }

        /// <summary>
        /// Gets or sets the custom connection settings for the opening left edge bar.
        /// </summary>
        public CustomConnectionBase OpeningLeftEdgeBarSettings
        {
            get => _openingLeftEdgeBarSettings;
            set => SetProperty(ref _openingLeftEdgeBarSettings, value);
        }

        /// <summary>
        /// Gets or sets the custom connection settings for the opening right edge bar.
        /// </summary>
        public CustomConnectionBase OpeningRightEdgeBarSettings
        {
            get => _openingRightEdgeBarSettings;
            set => SetProperty(ref _openingRightEdgeBarSettings, value);
        }

        /// <summary>
        /// Gets or sets the title for the top edge bar in opening region.
        /// </summary>
        public string OpeningTopEdgeBarTitle
        {
            get => _openingTopEdgeBarTitle;
            set => SetProperty(ref _openingTopEdgeBarTitle, value);
        }
        /// <summary>
        /// Gets or sets the title for the bottom edge bar in opening region.
        /// </summary>
        public string OpeningBottomEdgeBarTitle
        {
            get => _openingBottomEdgeBarTitle;
            set => SetProperty(ref _openingBottomEdgeBarTitle, value);
        }

        /// <summary>
        /// Gets or sets the title for the left edge bar in opening region.
        /// </summary>
        public string OpeningLeftEdgeBarTitle
        {
            get => _openingLeftEdgeBarTitle;
            set => SetProperty(ref _openingLeftEdgeBarTitle, value);
        }

        public string OpeningRightEdgeBarTitle
        {
            get => _openingRightEdgeBarTitle;
            set => SetProperty(ref _openingRightEdgeBarTitle, value);
        }

        /// <summary>
        /// Loads the view model based on the specified reinforcement type.
        /// </summary>
        /// <param name="reinforcementType">The type of reinforcement.</param>
        private void LoadViewModel(ReinforcementType reinforcementType)
        {
            if (reinforcementType == ReinforcementType.Edge)
            {
                OpeningTopEdgeBarTitle = Localization.GetString("labelTopEdgeBarConfiguration", "Top Edge Bar Configuration");
                OpeningBottomEdgeBarTitle = Localization.GetString("labelBottomEdgeBarConfiguration", "Bottom Edge Bar Configuration");
                OpeningLeftEdgeBarTitle = Localization.GetString("labelLeftEdgeBarConfiguration", "Left Edge Bar Configuration");
                OpeningRightEdgeBarTitle = Localization.GetString("labelRightEdgeBarConfiguration", "Right Edge Bar Configuration");
            }
            else if (reinforcementType == ReinforcementType.UStirrup)
            {
                OpeningTopEdgeBarTitle = Localization.GetString("labelTopUStirrupBarConfiguration", "Top U-Stirrup Bar Configuration");
                OpeningBottomEdgeBarTitle = Localization.GetString("labelBottomUStirrupBarConfiguration", "Bottom U-Stirrup Bar Configuration");
                OpeningLeftEdgeBarTitle = Localization.GetString("labelLeftEdgeUStirrupConfiguration", "Left Edge U-Stirrup Configuration");
                // This uses the same key as the Edge case, so wherever a translation exists it
                // replaces the U-stirrup fallback with the edge bar text.
                OpeningRightEdgeBarTitle = Localization.GetString("labelRightEdgeBarConfiguration", "Right Edge U-Stirrup Configuration");
            }
        }
    }
}
