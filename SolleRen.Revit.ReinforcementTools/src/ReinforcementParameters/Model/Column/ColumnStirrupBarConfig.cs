/*
 * Groups column stirrup items with shared common settings; the column stirrup item reuses every
 * beam stirrup field unchanged.
 */
using System.Collections.Generic;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Beam;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Common;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Column;

public class ColumnStirrupBarConfig
{
    public List<ColumnStirrupItemInConfig> Items = new();
    public CommonSettings CommonSettings = new();
}

public class ColumnStirrupItemInConfig : StirrupItemInConfig { }
