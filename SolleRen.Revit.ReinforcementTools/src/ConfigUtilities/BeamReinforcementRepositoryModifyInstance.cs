using SolleRen.Repository.Repositories.Implementations;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Beam;

namespace SolleRen.Revit.ReinforcementTools.ConfigUtilities;

/// <summary>
/// A repository of the one beam configuration recorded with existing reinforcement, so that it can
/// be modified in place. It is not tied to a file.
/// </summary>
public class BeamReinforcementRepositoryModifyInstance : SingleConfigurationRepository<BeamReinforcementConfig>
{
    public BeamReinforcementRepositoryModifyInstance(BeamReinforcementConfig configuration) : base(configuration)
    {
    }

    public static BeamReinforcementRepositoryModifyInstance GetRepository(BeamReinforcementConfig configuration)
    {
        return new BeamReinforcementRepositoryModifyInstance(configuration);
    }
}
