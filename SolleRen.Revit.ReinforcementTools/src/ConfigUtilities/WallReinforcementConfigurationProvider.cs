using SolleRen.Repository.Repositories.Interfaces;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall;

namespace SolleRen.Revit.ReinforcementTools.ConfigUtilities;

public class WallReinforcementConfigurationProvider : ReinforcementConfigurationProvider<WallReinforcementConfiguration>
{
    public WallReinforcementConfigurationProvider(IGetRepositoryWithMaybe<WallReinforcementConfiguration> repository) : base(repository)
    {
    }
}
