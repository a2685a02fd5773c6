/*
 * Exposes two door reinforcement switches of the wrapped settings for WPF binding. Each one is
 * written through SetProperty straight into its model field, so the model always holds the current
 * choice.
 */
using SolleRen.Revit.ReinforcementTools.Forms.UI.Base;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Common;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall.Common
{
    public class DoorCommonSettingsVM : ModelWrapperSimple<DoorCommonSettings>
    {
        public DoorCommonSettingsVM(DoorCommonSettings model) : base(model)
        {
        }

        public bool CreatePerimeterDoorRebar
        {
            get => Model.CreatePerimeterDoorRebar;
            set => SetProperty(ref Model.CreatePerimeterDoorRebar, value);
        }

        public bool CreateOpeningDoorRebar
        {
            get => Model.CreateOpeningDoorRebar;
            set => SetProperty(ref Model.CreateOpeningDoorRebar, value);
        }
    }
}
