/*
 * Wraps the wall additional reinforcement configuration and exposes its additional bar settings as
 * a view model that is built once in the constructor.
 */
using SolleRen.Revit.ReinforcementTools.Forms.UI.Base;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Additional;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall.Additional
{
    /// <summary>
    /// VM for <see cref="WallAdditionalReinfConfiguration"/>
    /// </summary>
    public class WallAdditionalReinfConfigurationVM : ModelWrapperSimple<WallAdditionalReinfConfiguration>
    {
        /// <summary>
        /// AdditionalReinf settings
        /// </summary>
        public AdditionalReinfSettingsVM AdditionalBarSettings { get; set; }
        public WallAdditionalReinfConfigurationVM(WallAdditionalReinfConfiguration model) : base(model)
        {
            // Built only here; assigning the property later replaces the view model but leaves
            // model.AdditionalBarSettings unchanged.
            AdditionalBarSettings = new AdditionalReinfSettingsVM(model.AdditionalBarSettings);
        }
    }
}
