/*
 * Wraps an AdditionalReinforcementConfig for the UI. The constructor builds the stirrup bar child
 * view model once from model.StirrupBarConfig, so bindings reach the nested settings through
 * StirrupBarConfig.
 */
using SolleRen.Common.Model;
using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Revit.ReinforcementTools.Forms.UI.Base;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Additional;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Common;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Additional;
public class AdditionalReinforcementConfigVM : ModelWrapperSimple<AdditionalReinforcementConfig>
{
    public AdditionalReinforcementConfigVM(AdditionalReinforcementConfig model) : base(model)
    {
        StirrupBarConfig = new AdditionalStirrupBarConfigVM(model.StirrupBarConfig);
    }

    /// <summary>
    /// This is a plain auto-property, so assigning a new view model here does not change
    /// Model.StirrupBarConfig.
    /// </summary>
    public AdditionalStirrupBarConfigVM StirrupBarConfig { get; set; }
}
