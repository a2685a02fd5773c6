using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Revit.ReinforcementTools.Forms.UI.Base;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Common;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall.Additional;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall.Common;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall.Connections;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall.Diagonal;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall.Edge;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall.FabricSheet;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall.Main;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall.UStirrup;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall
{
    /// <summary>
    /// Root view model of a wall reinforcement configuration: one child view model per part of
    /// the model.
    /// </summary>
    public class WallReinforcementConfigurationVM : ModelWrapperSimple<WallReinforcementConfiguration>
    {
        public WallReinforcementConfigurationVM(WallReinforcementConfiguration model) : base(model)
        {
            CommonSettings = new CommonSettingsVM(model.CommonSettings, OwnerProperty.ExternalLayerVerticalBar);
            DoorCommonSettings = new DoorCommonSettingsVM(model.DoorCommonSettings);
            WallMainBars = new WallMainReinforcementConfigurationVM(model.WallMainBars);
            WallUStirrups = new WallUStirrupReinforcementConfigurationVM(model.WallUStirrups);
            WallEdgeBars = new WallEdgeReinforcementConfigurationVM(model.WallEdgeBars);
            WallDiagBars = new WallDiagReinforcementConfigurationVM(model.WallDiagBars);
            WallConnections = new WallConnectionsConfigurationVM(model.WallConnections);
            WallAdditionalBars = new WallAdditionalReinfConfigurationVM(model.WallAdditionalBars);
            WallFabricSheets = new WallFabricSheetReinfConfigurationVM(model.WallFabricSheets);
        }

        public CommonSettingsVM CommonSettings { get; }

        public DoorCommonSettingsVM DoorCommonSettings { get; }

        public WallMainReinforcementConfigurationVM WallMainBars { get; }

        public WallUStirrupReinforcementConfigurationVM WallUStirrups { get; }

        public WallEdgeReinforcementConfigurationVM WallEdgeBars { get; }

        public WallDiagReinforcementConfigurationVM WallDiagBars { get; }

        public WallConnectionsConfigurationVM WallConnections { get; }

        public WallAdditionalReinfConfigurationVM WallAdditionalBars { get; }

        public WallFabricSheetReinfConfigurationVM WallFabricSheets { get; }
    }
}
