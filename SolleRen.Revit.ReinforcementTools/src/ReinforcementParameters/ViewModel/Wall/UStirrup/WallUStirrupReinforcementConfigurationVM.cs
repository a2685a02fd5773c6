using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Revit.ReinforcementTools.Forms.UI.Base;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.UStirrup;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall.UStirrup
{
    /// <summary>
    /// The U-stirrups of a wall: at openings, doors and windows, and along the perimeter.
    /// </summary>
    public class WallUStirrupReinforcementConfigurationVM : ModelWrapperSimple<WallUStirrupReinforcementConfiguration>
    {
        public WallUStirrupReinforcementConfigurationVM(WallUStirrupReinforcementConfiguration model) : base(model)
        {
            OpeningSettings = new UStirrupSettingsVM(model.OpeningSettings, OwnerProperty.OpeningUStirrup);
            DoorSettings = new UStirrupSettingsVM(model.DoorSettings, OwnerProperty.DoorUStirrup);
            WindowSettings = new UStirrupSettingsVM(model.WindowSettings, OwnerProperty.WindowUStirrup);
            PerimeterUStirrupSettings = new PerimeterUStirrupSettingsVM(model.PerimeterUStirrupSettings);
        }

        public UStirrupSettingsVM OpeningSettings { get; }

        public UStirrupSettingsVM DoorSettings { get; }

        public UStirrupSettingsVM WindowSettings { get; }

        public PerimeterUStirrupSettingsVM PerimeterUStirrupSettings { get; }
    }
}
