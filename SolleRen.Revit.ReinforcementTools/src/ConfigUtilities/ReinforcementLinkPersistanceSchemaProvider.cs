using SolleRen.Common.ValueProviders.Providers;
using SolleRen.ElementUtils.PersistanceUtils;
using SolleRen.Revit.ReinforcementTools.RebarHost.ViewModelHybrid;

namespace SolleRen.Revit.ReinforcementTools.ConfigUtilities;

/// <summary>
/// The storage of the links from a wall type's layers to reinforcement configurations, kept on
/// the type. It replaces the schema 94A6F138-80B4-4D02-B7DE-19306A7C81A7, which is still read and
/// is removed from a type when the type is saved again.
/// </summary>
public class ReinforcementLinkPersistanceSchemaProvider : SingleInstanceProvider<GeneralElementSchema<HostObjectAttrbutesAndLayerInfo>>
{
    protected override GeneralElementSchema<HostObjectAttrbutesAndLayerInfo> Create()
    {
        return new GeneralElementSchema<HostObjectAttrbutesAndLayerInfo>("61B43D63-B93E-4F78-AC62-9B40F8E70C15", "SolleRenWallReinforcementLink", "94A6F138-80B4-4D02-B7DE-19306A7C81A7");
    }
}
