using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Revit.ReinforcementTools.Forms.UI.Base;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Common;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.UStirrup;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall.UStirrup
{
    /// <summary>
    /// The U-stirrups of the openings, the doors or the windows.
    /// </summary>
    public class UStirrupSettingsVM : ModelWrapperSimple<SingleSideSettings<UStirrupItemInConfig>>
    {
        public UStirrupSettingsVM(SingleSideSettings<UStirrupItemInConfig> model, OwnerProperty owner) : base(model)
        {
            SideSettings = new OneSideUStirrupItemsSettingsVM(model.SideSettings, owner);
        }

        public OneSideUStirrupItemsSettingsVM SideSettings { get; set; }
    }
}
