using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Revit.ReinforcementTools.Forms.UI.Base;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Diagonal;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall.Diagonal;
/// <summary>
/// Root view model holding one settings view model per category; it passes itself to each so they
/// can copy rules between categories.
/// </summary>
public class WallDiagReinforcementConfigurationVM : ModelWrapperSimple<WallDiagReinforcementConfiguration>
{
    public WallDiagReinforcementConfigurationVM(WallDiagReinforcementConfiguration model) : base(model)
    {
        // Each category gets its owner here, which drives its labels, images, visibility and copy
        // source; the perimeter owner has no copy actions.
        OpeningSettings = new DiagonalSettingsVM(model.OpeningSettings, OwnerProperty.OpeningDiagonal, this);
        PerimeterSettings = new DiagonalSettingsVM(model.PerimeterSettings, OwnerProperty.PerimeterDiagonal, this);
        DoorSettings = new DiagonalSettingsVM(model.DoorSettings, OwnerProperty.DoorDiagonal, this);
        WindowSettings = new DiagonalSettingsVM(model.WindowSettings, OwnerProperty.WindowDiagonal, this);
    }

    /// <summary>
    /// Gets or sets the opening settings view model.
    /// </summary>
    public DiagonalSettingsVM OpeningSettings { get; set; }

    /// <summary>
    /// Gets or sets the perimeter settings view model.
    /// </summary>
    public DiagonalSettingsVM PerimeterSettings { get; set; }

    /// <summary>
    /// Gets or sets the door settings view model.
    /// </summary>
    public DiagonalSettingsVM DoorSettings { get; set; }

    /// <summary>
    /// Gets or sets the window settings view model.
    /// </summary>
    public DiagonalSettingsVM WindowSettings { get; set; }
}
