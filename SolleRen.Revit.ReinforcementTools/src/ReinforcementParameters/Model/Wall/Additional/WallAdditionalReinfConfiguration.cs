using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Common;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Additional;

/// <summary>
/// Represents configuration for additional wall reinforcement.
/// </summary>
public class WallAdditionalReinfConfiguration
{
    /// <summary>
    /// Additional wall bars are configured through one single-side settings block, not separate
    /// face settings.
    /// </summary>
    public SingleSideSettings<AdditionalBarItemInConfig> AdditionalBarSettings = new();
}
