using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Revit.ReinforcementTools.Forms.UI.Base;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.UStirrup;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall.UStirrup
{
    /// <summary>
    /// The U- and O-stirrups along the wall perimeter, vertical and horizontal.
    /// </summary>
    public class PerimeterUStirrupSettingsVM : ModelWrapperSimple<PerimeterUStirrupSettings>
    {
        public PerimeterUStirrupSettingsVM(PerimeterUStirrupSettings model) : base(model)
        {
            VerticalPerimeterUStirrupSettings = new OneSideUStirrupSettingsVM(model.VerticalPerimeterUStirrupSettings, OwnerProperty.VerticalPerimeterUStirrup);
            HorizontalPerimeterUStirrupSettings = new OneSideUStirrupSettingsVM(model.HorizontalPerimeterUStirrupSettings, OwnerProperty.HorizontalPerimeterUStirrup);
        }

        public OneSideUStirrupSettingsVM VerticalPerimeterUStirrupSettings { get; }

        public OneSideUStirrupSettingsVM HorizontalPerimeterUStirrupSettings { get; }

        public bool CreatePerimeterUStirrups
        {
            get => Model.CreatePerimeterUStirrups;
            set => SetProperty(ref Model.CreatePerimeterUStirrups, value);
        }

        public bool CreateVerticalOStirrups
        {
            get => Model.CreateVerticalOStirrups;
            set => SetProperty(ref Model.CreateVerticalOStirrups, value);
        }

        public bool CreateHorizontalOStirrups
        {
            get => Model.CreateHorizontalOStirrups;
            set => SetProperty(ref Model.CreateHorizontalOStirrups, value);
        }
    }
}
