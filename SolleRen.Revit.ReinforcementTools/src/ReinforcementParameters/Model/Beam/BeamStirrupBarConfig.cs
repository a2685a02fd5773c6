/*
 * Groups the beam stirrup items with the common settings that apply to all of them.
 */
using System.Collections.Generic;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Common;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Beam;

public class BeamStirrupBarConfig
{
    public List<StirrupItemInConfig> Items = new();
    public CommonSettings CommonSettings = new();
}
