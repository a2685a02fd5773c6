using SolleRen.Repository.Repositories.Implementations;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Column;

namespace SolleRen.Revit.ReinforcementTools.ConfigUtilities;

/// <summary>
/// A repository of the one column configuration recorded with existing reinforcement, so that it can
/// be modified in place. It is not tied to a file.
/// </summary>
public class ColumnReinforcementRepositoryModifyInstance : SingleConfigurationRepository<ColumnReinforcementConfig>
{
    public ColumnReinforcementRepositoryModifyInstance(ColumnReinforcementConfig configuration) : base(configuration)
    {
    }

    public static ColumnReinforcementRepositoryModifyInstance GetRepository(ColumnReinforcementConfig configuration)
    {
        return new ColumnReinforcementRepositoryModifyInstance(configuration);
    }
}
