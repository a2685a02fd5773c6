/*
 * Extends the base common settings with cover choices, a minimal rebar length, a minimal distance
 * between bars and an on/off flag for each rebar set.
 */
using Mui = Ac.Mui;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Common;

public class CommonSettings : CommonSettingsBase
{
    public double MinCover = 0.03280839895;
    // If bool is false then use values from settings of beam/column/wall
    public bool UseModelCovers = false;
    /// <summary>
    /// The three cover choices start with Id "-1" and the localized Select from list label, so none
    /// is picked until one is chosen.
    /// </summary>
    public PersistModel ExteriorCover = new() { Id = "-1", Name = Mui.Localization.GetString("labelSelectFromList", "Select from list")};
    public PersistModel InteriorCover = new() { Id = "-1", Name = Mui.Localization.GetString("labelSelectFromList", "Select from list")};
    public PersistModel OtherCover = new() { Id = "-1", Name = Mui.Localization.GetString("labelSelectFromList", "Select from list")};

    public double MinimalRebarLength = 0.082020997375;
    public double MinimalDistanceBetweenBars = 0.11482939633;

    /// <summary>
    /// Every set flag starts true, so each set begins switched on.
    /// </summary>
    public bool AllRebarSet = true;
    public bool ExternalSet = true;
    public bool InternalSet = true;
    public bool OpenEdgeSet = true;
    public bool OpenDiagonalSet = true;
    public bool OpenStirrupSet = true;
    public bool PerimEdgeSet = true;
    public bool PerimDiagonalSet = true;
    public bool PerimStirrupSet = true;
    public bool DoorSet = true;
    public bool WindowSet = true;
    public bool ConnectionSet = true;
    public bool AdditionalSet = true;
}
