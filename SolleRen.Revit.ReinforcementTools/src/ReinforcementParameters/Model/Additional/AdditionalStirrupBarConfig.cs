/*
 * Groups the additional stirrup items with the base common settings shared by all of them.
 */
using System.Collections.Generic;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Common;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Additional;

public class AdditionalStirrupBarConfig
{
    public List<AdditionalStirrupItemInConfig> Items = new();
    public CommonSettingsBase CommonSettings = new();
}
