using SolleRen.Common.ValueProviders.Providers;
using SolleRen.ElementUtils.PersistanceUtils;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Column;

namespace SolleRen.Revit.ReinforcementTools.ConfigUtilities;

/// <summary>
/// The storage of the reinforcement record on a column: its configurations and the ids of the bars
/// made with them.
/// </summary>
public class ColumnReinforcementSchemaProvider : SingleInstanceProvider<GeneralElementSchema<ColumnReinforcementObject>>
{
    protected override GeneralElementSchema<ColumnReinforcementObject> Create()
    {
        return new GeneralElementSchema<ColumnReinforcementObject>("3F4657B1-2A8A-412B-91A9-C24FB6C15A5B", "SolleRenColumnReinforcement");
    }
}
