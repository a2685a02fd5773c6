using SolleRen.Common.ValueProviders.Providers;
using SolleRen.ElementUtils.PersistanceUtils;
using SolleRen.Revit.ReinforcementTools.RebarHost.Model;

namespace SolleRen.Revit.ReinforcementTools.ConfigUtilities;

/// <summary>
/// The storage of the link from a column type to its reinforcement configuration, kept on the type.
/// </summary>
public class ColumnLinkPersistanceSchemaProvider : SingleInstanceProvider<GeneralElementSchema<RebarHostAndConfigInfo>>
{
    protected override GeneralElementSchema<RebarHostAndConfigInfo> Create()
    {
        return new GeneralElementSchema<RebarHostAndConfigInfo>("B66A39B8-7AFA-44BA-A271-6D3F168A0FF9", "SolleRenColumnReinforcementLink");
    }
}
