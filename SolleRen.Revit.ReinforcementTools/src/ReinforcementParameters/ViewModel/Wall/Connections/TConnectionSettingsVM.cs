/*
 * Wraps the single side settings of a T connection in one OneSideConnectionSettingsVM with owner
 * TConnection. That owner switches the editor to its T labels and picture, hides DistB and counts
 * only Bar2 rows. The list header colour is fixed to deep purple.
 */
using SolleRen.CommonControls.UI.TreeConfiguration.Classes;
using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Revit.ReinforcementTools.Forms.UI.Base;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Common;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Connections;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall.Common;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall.Connections
{
    public class TConnectionSettingsVM : ModelWrapperSimple<SingleSideSettings<LConnectionItemInConfig>>
    {
        public OneSideConnectionSettingsVM SideSettings { get; set; }
        public TConnectionSettingsVM(SingleSideSettings<LConnectionItemInConfig> model) : base(model)
        {
            SideSettings = new OneSideConnectionSettingsVM(model.SideSettings, OwnerProperty.TConnection);
        }

        public CustomTabControlHeaderColor CustomListHeaderColor { get; } = CustomTabControlHeaderColor.DeepPurple;
    }
}
