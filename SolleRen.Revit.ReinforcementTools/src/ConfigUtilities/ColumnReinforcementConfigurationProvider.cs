using SolleRen.Repository.Repositories.Interfaces;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Column;

namespace SolleRen.Revit.ReinforcementTools.ConfigUtilities;

public class ColumnReinforcementConfigurationProvider : ReinforcementConfigurationProvider<ColumnReinforcementConfig>
{
    public ColumnReinforcementConfigurationProvider(IGetRepositoryWithMaybe<ColumnReinforcementConfig> repository) : base(repository)
    {
    }
}
