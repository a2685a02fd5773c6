/*
 * Builds the view model tree for the wall edge configuration, with one child per model section,
 * each wrapping the matching part of the model. The opening, door and window children also receive
 * this object, which lets code inside them reach the sibling settings. The second class only
 * exposes two flags written straight into its model.
 */
using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Revit.ReinforcementTools.Forms.UI.Base;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Edge;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall.Edge
{
    public class WallEdgeReinforcementConfigurationVM : ModelWrapperSimple<WallEdgeReinforcementConfiguration>
    {
        public WallEdgeReinforcementConfigurationVM(WallEdgeReinforcementConfiguration model) : base(model)
        {
            // This object is handed over before DoorSettings and WindowSettings are assigned, so
            // no child may read sibling settings during its own construction.
            OpeningsSettings = new ExtendEdgeSettingsVM(model.OpeningsSettings, OwnerProperty.OpeningEdge, this);
            DoorSettings = new ExtendEdgeSettingsVM(model.DoorSettings, OwnerProperty.DoorEdge, this);
            WindowSettings = new ExtendEdgeSettingsVM(model.WindowSettings, OwnerProperty.WindowEdge, this);
            // The perimeter and additional children get no reference to this object; only the
            // additional one gets an owner tag.
            PerimeterSettings = new PerimeterEdgeSettingsVM(model.PerimeterSettings);
            AdditionalSettings = new AddEdgeSettingsVM(model.AdditionalSettings, OwnerProperty.AdditionalEdge);
        }

        public ExtendEdgeSettingsVM OpeningsSettings { get; set; }
        public ExtendEdgeSettingsVM DoorSettings { get; set; }
        public ExtendEdgeSettingsVM WindowSettings { get; set; }
        public PerimeterEdgeSettingsVM PerimeterSettings { get; set; }
        public AddEdgeSettingsVM AdditionalSettings { get; set; }
    }

    public class WallEdgeReinforcementDifferentFromAnotherSideVM : ModelWrapperSimple<WallEdgeReinforcementDifferentFromAnotherSide>
    {
        public WallEdgeReinforcementDifferentFromAnotherSideVM(WallEdgeReinforcementDifferentFromAnotherSide model) : base(model)
        {
        }
        /// <summary>
        /// As in OpeningEdgeSettingsVM, the model field is passed by ref, so setting the flag
        /// writes the model directly.
        /// </summary>
        public bool NotAsTop
        {
            get => Model.NotAsTop;
            set => SetProperty(ref Model.NotAsTop, value);
        }

        public bool NotAsLeft
        {
            get => Model.NotAsLeft;
            set => SetProperty(ref Model.NotAsLeft, value);
        }
    }
}
