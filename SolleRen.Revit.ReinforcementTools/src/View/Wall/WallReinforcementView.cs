using Autodesk.Revit.UI;
using SolleRen.CommonControls.UI.TreeConfiguration;
using SolleRen.CommonControls.UI.TreeConfiguration.Classes;
using SolleRen.Revit.ReinforcementTools.ConfigUtilities;
using SolleRen.Revit.ReinforcementTools.Enums;

namespace SolleRen.Revit.ReinforcementTools.View.Wall
{
    /// <summary>
    /// The wall reinforcement configuration window, like the column one: on the saved wall
    /// configurations when no repository is given, or on the configuration of existing
    /// reinforcement (modify), at the node of the bars picked.
    /// </summary>
    public class WallReinforcementView : TMainWindow2Shower<WallReinforcementTreeWindowVm>
    {
        public WallReinforcementView() : base("0F4B8E52-7C1D-4A6B-9E2F-3D5A6C7B8E91")
        {
        }

        protected override ConfigurationManagerBase CreateConfigManager(UIApplication uiApp, object repository)
        {
            if (repository == null)
            {
                repository = WallReinforcementRepository.GetRepository(uiApp.ActiveUIDocument.Document);
            }

            return base.CreateConfigManager(uiApp, repository);
        }

        protected override void SetTemplateDictionaries(TreeConfigMainWindow form)
        {
            TreeConfigWindowHelperRebar.SetWallTemplateDictionaries(form);
        }

        /// <summary>
        /// The node that edits the bars of the owner; the common settings for any other owner.
        /// </summary>
        protected override string GetNodeTag(object owner)
        {
            switch (owner)
            {
                case OwnerProperty.ExternalLayerVerticalBar:
                case OwnerProperty.ExternalLayerHorizontalBar:
                    return "External";
                case OwnerProperty.InternalLayerVerticalBar:
                case OwnerProperty.InternalLayerHorizontalBar:
                    return "Internal";
                case OwnerProperty.OpeningEdge:
                case OwnerProperty.OpeningTopEdgeBar:
                case OwnerProperty.OpeningBottomEdgeBar:
                case OwnerProperty.OpeningLeftEdgeBar:
                case OwnerProperty.OpeningRightEdgeBar:
                case OwnerProperty.OpeningDiagonal:
                case OwnerProperty.OpeningDiagonalEdgeBar:
                case OwnerProperty.OpeningUStirrup:
                    return "Opening";
                case OwnerProperty.DoorEdge:
                case OwnerProperty.DoorDiagonal:
                case OwnerProperty.DoorUStirrup:
                    return "Door";
                case OwnerProperty.WindowEdge:
                case OwnerProperty.WindowDiagonal:
                case OwnerProperty.WindowUStirrup:
                    return "Window";
                case OwnerProperty.PerimeterEdge:
                case OwnerProperty.PerimeterDiagonal:
                case OwnerProperty.HorizontalPerimeterUStirrup:
                case OwnerProperty.VerticalPerimeterUStirrup:
                case OwnerProperty.AdditionalEdge:
                    return "Perimeter";
                case OwnerProperty.LInner:
                case OwnerProperty.LOuter:
                case OwnerProperty.BInner:
                case OwnerProperty.BOuter:
                    return "L connection";
                case OwnerProperty.TConnection:
                    return "T connection";
                case OwnerProperty.AdditionalBar:
                    return "Additional";
                case OwnerProperty.StructuralFabricArea:
                    return "Fabric sheet";
                default:
                    return null;
            }
        }
    }
}
