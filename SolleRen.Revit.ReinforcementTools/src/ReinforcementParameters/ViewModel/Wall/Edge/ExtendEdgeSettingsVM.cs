/*
 * Wraps a single-side settings model and builds the per-side view model from its SideSettings,
 * passing the owner and the wall edge configuration view model through, so the view binds to
 * SideSettings for the editable content.
 */
using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Revit.ReinforcementTools.Forms.UI.Base;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Edge;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall.Edge;

using Common = SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Common;

public class ExtendEdgeSettingsVM : ModelWrapperSimple<Common.SingleSideSettings<ExtendEdgeItemInConfig>>
{
	public OneSideExtendEdgeSettingsVM SideSettings { get; set; }
	public ExtendEdgeSettingsVM( Common.SingleSideSettings<ExtendEdgeItemInConfig> model, OwnerProperty owner, WallEdgeReinforcementConfigurationVM config ) : base( model )
	{
		SideSettings = new OneSideExtendEdgeSettingsVM( model.SideSettings, owner, config );
	}
}
