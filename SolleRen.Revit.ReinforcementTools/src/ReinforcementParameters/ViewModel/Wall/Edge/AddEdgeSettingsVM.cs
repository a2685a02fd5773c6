/*
 * Wraps single-side add-edge settings for the UI and, at construction, builds the view model for
 * the nested side settings, passing the caller's owner down to it.
 */
using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Revit.ReinforcementTools.Forms.UI.Base;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Common;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Edge;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall.Edge;

/// <summary>
/// The view model for the one wall face settings component
/// </summary>
public class AddEdgeSettingsVM : ModelWrapperSimple<SingleSideSettings<AddEdgeItemInConfig>>
{
    public AddEdgeSettingsVM(SingleSideSettings<AddEdgeItemInConfig> model, OwnerProperty owner) : base(model)
    {
        // Built once here, so replacing model.SideSettings afterwards does not rebuild this child
        // view model.
        SideSettings = new OneSideAddEdgeSettingsVM(model.SideSettings, owner);
    }

    public OneSideAddEdgeSettingsVM SideSettings { get; set; }
}
