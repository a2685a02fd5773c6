using SolleRen.Common.ValueProviders.Providers;
using SolleRen.ElementUtils.PersistanceUtils;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Beam;

namespace SolleRen.Revit.ReinforcementTools.ConfigUtilities;

/// <summary>
/// The storage of the reinforcement record on a beam: its configurations and the ids of the bars
/// made with them.
/// </summary>
public class BeamReinforcementSchemaProvider : SingleInstanceProvider<GeneralElementSchema<BeamReinforcementObject>>
{
    protected override GeneralElementSchema<BeamReinforcementObject> Create()
    {
        return new GeneralElementSchema<BeamReinforcementObject>("EDF3BFCA-4E64-46B4-8F79-A521A2401B52", "SolleRenBeamReinforcement");
    }
}
