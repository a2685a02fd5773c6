using SolleRen.Revit.ReinforcementTools.Forms.UI.Base;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.FabricSheet;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall.FabricSheet;

/// <summary>
/// View model that serves as a bridge between a WPF control (view) and a single item in the
/// FabricSheetReinfSettings List
/// </summary>
public class WallFabricSheetReinfConfigurationVM : ModelWrapperSimple<WallFabricSheetReinfConfiguration>
{
    /// <summary>
    /// .ctor
    /// </summary>
    public WallFabricSheetReinfConfigurationVM(WallFabricSheetReinfConfiguration model) : base(model)
    {
        // Builds the area settings wrapper from the model once; replacing the property later does
        // not update the model.
        AreaFabricSheetSettings = new FabricSheetReinfSettingsVM(model.AreaFabricSheetSettings);
    }

    /// <summary>
    /// The model for the structural fabric area config
    /// </summary>
    public FabricSheetReinfSettingsVM AreaFabricSheetSettings { get; set; }
}
