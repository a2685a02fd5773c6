/*
 * Wraps single-side fabric sheet settings for the UI and builds the nested side view model once,
 * at construction.
 */
using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Revit.ReinforcementTools.Forms.UI.Base;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Common;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.FabricSheet;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall.FabricSheet;

/// <summary>
/// The view model for the one wall face settings component
/// </summary>
public class FabricSheetReinfSettingsVM : ModelWrapperSimple<SingleSideSettings<FabricSheetItemInConfig>>
{
    public FabricSheetReinfSettingsVM(SingleSideSettings<FabricSheetItemInConfig> model) : base(model)
    {
        // The owner is fixed to StructuralFabricArea rather than passed in, and it flows on to
        // each item view model's type-mismatch warning.
        SideSettings = new OneSideFabricSheetReinfSettingsVM(model.SideSettings, OwnerProperty.StructuralFabricArea);
    }

    public OneSideFabricSheetReinfSettingsVM SideSettings { get; set; }
}
