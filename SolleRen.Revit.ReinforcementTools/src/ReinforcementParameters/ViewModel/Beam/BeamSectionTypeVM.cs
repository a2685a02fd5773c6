using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Wpf.Extensions.Base;
using System.Windows;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Beam
{
    /// <summary>
    /// Represents the view model for the beam section type.
    /// </summary>
    public class BeamSectionTypeVM : BindableBase
    {
        /// <summary>
        /// A new section defaults to Rect until a shape is chosen.
        /// </summary>
        private SectionShape _bType = SectionShape.Rect;

        /// <summary>
        /// Initializes a new instance of the <see cref="BeamSectionTypeVM"/> class.
        /// </summary>
        public BeamSectionTypeVM()
        {
           
        }

        /// <summary>
        /// Gets or sets the visibility of the L-shaped section.
        /// </summary>
        public Visibility LShapeSectionVisibility { get; set; }

        /// <summary>
        /// Gets or sets the visibility of the IT-shaped section.
        /// </summary>
        public Visibility ITShapeSectionVisibility { get; set; }

        /// <summary>
        /// Gets or sets the visibility of the round section.
        /// </summary>
        public Visibility RoundSectionVisibility { get; set; }

        /// <summary>
        /// Gets or sets the shape type of the section.
        /// </summary>
        public SectionShape BType
        {
            get => _bType;
            set { SetProperty(ref _bType, value); }
        }
    }

}
