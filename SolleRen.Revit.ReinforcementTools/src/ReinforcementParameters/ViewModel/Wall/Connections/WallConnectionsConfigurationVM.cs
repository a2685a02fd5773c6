/*
 * Wraps the model's L and T connection settings in their own view models. Both are built once in
 * the constructor from those model objects, and assigning the child properties later replaces only
 * the view models, without changing the model.
 */
using SolleRen.Revit.ReinforcementTools.Forms.UI.Base;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Connections;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall.Common;


namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall.Connections
{
    public class WallConnectionsConfigurationVM : ModelWrapperSimple<WallConnectionsConfiguration>
    {
        public LConnectionSettingsVM LConnectionSettings { get; set; }
        public TConnectionSettingsVM TConnectionSettings { get; set; }

        public WallConnectionsConfigurationVM(WallConnectionsConfiguration model) : base(model)
        {
            LConnectionSettings = new LConnectionSettingsVM(model.LConnectionSettings);
            TConnectionSettings = new TConnectionSettingsVM(model.TConnectionSettings);
        }
    }
}
