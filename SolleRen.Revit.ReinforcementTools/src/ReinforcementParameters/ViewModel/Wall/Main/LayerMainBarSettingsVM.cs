using System;
using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Revit.ReinforcementTools.Forms.UI.Base;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Main;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall.Main
{
    /// <summary>
    /// The main bars of the external or the internal wall layer.
    /// </summary>
    public class LayerMainBarSettingsVM : ModelWrapperSimple<LayerMainBarSettings>
    {
        public LayerMainBarSettingsVM(LayerMainBarSettings model, OwnerProperty verticalOwner, OwnerProperty horizontalOwner) : base(model)
        {
            VerticalBarSettings = new MainBarSettingsVM(model.VerticalBarSettings, verticalOwner);
            HorizontalBarSettings = new MainBarSettingsVM(model.HorizontalBarSettings, horizontalOwner);
        }

        public MainBarSettingsVM VerticalBarSettings { get; }

        public MainBarSettingsVM HorizontalBarSettings { get; }

        public double Cover
        {
            get => Model.Cover;
            set => SetProperty(ref Model.Cover, Math.Abs(value));
        }

        public MajorRebar MajorBar
        {
            get => Model.MajorBar;
            set => SetProperty(ref Model.MajorBar, value);
        }

        public LayerSideName CoverSide
        {
            get => Model.CoverSide;
            set => SetProperty(ref Model.CoverSide, value);
        }
    }
}
