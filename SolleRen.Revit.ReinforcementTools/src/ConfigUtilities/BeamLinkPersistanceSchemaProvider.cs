using SolleRen.Common.ValueProviders.Providers;
using SolleRen.ElementUtils.PersistanceUtils;
using SolleRen.Revit.ReinforcementTools.RebarHost.Model;

namespace SolleRen.Revit.ReinforcementTools.ConfigUtilities;

/// <summary>
/// The storage of the link from a beam type to its reinforcement configuration, kept on the type.
/// </summary>
public class BeamLinkPersistanceSchemaProvider : SingleInstanceProvider<GeneralElementSchema<RebarHostAndConfigInfo>>
{
    protected override GeneralElementSchema<RebarHostAndConfigInfo> Create()
    {
        return new GeneralElementSchema<RebarHostAndConfigInfo>("623EA541-F0D2-499F-8AE3-E0FF5A53DBFD", "SolleRenBeamReinforcementLink");
    }
}
