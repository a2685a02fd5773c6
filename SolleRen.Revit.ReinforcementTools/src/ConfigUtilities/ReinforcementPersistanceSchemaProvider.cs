using SolleRen.Common.ValueProviders.Providers;
using SolleRen.ElementUtils.PersistanceUtils;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall;

namespace SolleRen.Revit.ReinforcementTools.ConfigUtilities;

/// <summary>
/// The storage of the reinforcement record on a wall: its configurations and the ids of the bars
/// made with them.
/// </summary>
public class ReinforcementPersistanceSchemaProvider : SingleInstanceProvider<GeneralElementSchema<WallReinforcementObject>>
{
    protected override GeneralElementSchema<WallReinforcementObject> Create()
    {
        return new GeneralElementSchema<WallReinforcementObject>("96D83AAA-F8C3-4097-A3C0-069B1B230BF0", "SolleRenWallReinforcement");
    }
}
