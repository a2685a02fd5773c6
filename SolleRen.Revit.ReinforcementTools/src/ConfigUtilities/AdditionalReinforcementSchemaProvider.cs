using SolleRen.Common.ValueProviders.Providers;
using SolleRen.ElementUtils.PersistanceUtils;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Additional;

namespace SolleRen.Revit.ReinforcementTools.ConfigUtilities;

/// <summary>
/// The storage of the additional stirrups record on a host, apart from its main reinforcement
/// record.
/// </summary>
public class AdditionalReinforcementSchemaProvider : SingleInstanceProvider<GeneralElementSchema<AdditionalReinforcementObject>>
{
    protected override GeneralElementSchema<AdditionalReinforcementObject> Create()
    {
        return new GeneralElementSchema<AdditionalReinforcementObject>("646384A3-6366-484B-89DA-0A848736D8DD", "SolleRenAdditionalReinforcement");
    }
}
