/*
 * Wraps a single-side perimeter edge model and exposes its one side as a child view model tagged
 * with the PerimeterEdge owner.
 */
using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Revit.ReinforcementTools.Forms.UI.Base;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Edge;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall.Edge
{
    /// <summary>
    /// Perimeter edges use one side setting for the whole perimeter.
    /// </summary>
    public class PerimeterEdgeSettingsVM : ModelWrapperSimple<Model.Wall.Common.SingleSideSettings<Model.Wall.Edge.EdgeItemInConfig>>
    {
        public PerimeterEdgeSettingsVM(Model.Wall.Common.SingleSideSettings<Model.Wall.Edge.EdgeItemInConfig> model) : base(model)
        {
            // Opening edges instead build four children, one tag per side.
            SideSettings = new OneSideEdgeSettingsVM(model.SideSettings, OwnerProperty.PerimeterEdge);
        }

        /// <summary>
        /// A plain auto-property, so assigning it raises no change notification.
        /// </summary>
        public OneSideEdgeSettingsVM SideSettings { get; set; }
    }
}
