using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Revit.ReinforcementTools.Forms.UI.Base;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Main;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall.Main
{
    /// <summary>
    /// The main bars of both wall layers.
    /// </summary>
    public class WallMainReinforcementConfigurationVM : ModelWrapperSimple<WallMainReinforcementConfiguration>
    {
        public WallMainReinforcementConfigurationVM(WallMainReinforcementConfiguration model) : base(model)
        {
            ExternalLayerMainBarSettings = new LayerMainBarSettingsVM(model.ExternalLayerMainBarSettings,
                OwnerProperty.ExternalLayerVerticalBar, OwnerProperty.ExternalLayerHorizontalBar);
            InternalLayerMainBarSettings = new LayerMainBarSettingsVM(model.InternalLayerMainBarSettings,
                OwnerProperty.InternalLayerVerticalBar, OwnerProperty.InternalLayerHorizontalBar);
        }

        public LayerMainBarSettingsVM ExternalLayerMainBarSettings { get; }

        public LayerMainBarSettingsVM InternalLayerMainBarSettings { get; }
    }
}
