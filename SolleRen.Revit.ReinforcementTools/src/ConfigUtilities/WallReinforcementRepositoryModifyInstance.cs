using SolleRen.Repository.Repositories.Implementations;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall;

namespace SolleRen.Revit.ReinforcementTools.ConfigUtilities;

/// <summary>
/// A repository of the one wall configuration recorded with existing reinforcement, so that it can
/// be modified in place. It is not tied to a file.
/// </summary>
public class WallReinforcementRepositoryModifyInstance : SingleConfigurationRepository<WallReinforcementConfiguration>
{
    public WallReinforcementRepositoryModifyInstance(WallReinforcementConfiguration configuration) : base(configuration)
    {
    }

    public static WallReinforcementRepositoryModifyInstance GetRepository(WallReinforcementConfiguration configuration)
    {
        return new WallReinforcementRepositoryModifyInstance(configuration);
    }
}
