/*
 * Wraps a beam reinforcement model for the UI; BType reads and writes the model's own field, and
 * the constructor builds the cover, main-bar, stirrup and support-bar view models from the model's
 * matching parts.
 */
using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Revit.ReinforcementTools.Forms.UI.Base;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Beam;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Beam
{
    public class BeamReinforcementConfigVM : ModelWrapperSimple<BeamReinforcementConfig>
    {
        /// <summary>
        /// Gets or sets the section shape of the beam.
        /// </summary>
        public SectionShape BType
        {
            get => Model.BType;
            // The main-bar view model reads BType through its owner reference for its image and
            // visibility; Round, for example, hides the main column.
            set => SetProperty(ref Model.BType, value);
        }

        public BeamCoverVM BeamCovers { get; set; }
        public BeamMainBarConfigVM MainBarConfig { get; set; }
        public BeamStirrupBarConfigVM StirrupBarConfig { get; set; }
        public BeamSupportBarConfigVM SupportBarConfig { get; set; }

        public BeamReinforcementConfigVM(BeamReinforcementConfig model) : base(model)
        {
            BeamCovers = new BeamCoverVM(model.BeamCovers, this);
            MainBarConfig = new BeamMainBarConfigVM(model.MainBarConfig, this);
            // Runs after MainBarConfig is assigned, since the stirrup view model keeps that
            // reference; reversing the two lines would pass it null.
            StirrupBarConfig = new BeamStirrupBarConfigVM(model.StirrupBarConfig, MainBarConfig);
            SupportBarConfig = new BeamSupportBarConfigVM(model.SupportBarConfig);
        }
    }
}
