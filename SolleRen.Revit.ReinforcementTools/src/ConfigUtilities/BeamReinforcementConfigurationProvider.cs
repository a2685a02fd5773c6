using SolleRen.Repository.Repositories.Interfaces;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Beam;

namespace SolleRen.Revit.ReinforcementTools.ConfigUtilities;

public class BeamReinforcementConfigurationProvider : ReinforcementConfigurationProvider<BeamReinforcementConfig>
{
    public BeamReinforcementConfigurationProvider(IGetRepositoryWithMaybe<BeamReinforcementConfig> repository) : base(repository)
    {
    }
}
