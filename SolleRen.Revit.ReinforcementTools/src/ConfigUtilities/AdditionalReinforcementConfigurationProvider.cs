using SolleRen.Repository.Repositories.Interfaces;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Additional;

namespace SolleRen.Revit.ReinforcementTools.ConfigUtilities;

public class AdditionalReinforcementConfigurationProvider : ReinforcementConfigurationProvider<AdditionalReinforcementConfig>
{
    public AdditionalReinforcementConfigurationProvider(IGetRepositoryWithMaybe<AdditionalReinforcementConfig> repository) : base(repository)
    {
    }
}
