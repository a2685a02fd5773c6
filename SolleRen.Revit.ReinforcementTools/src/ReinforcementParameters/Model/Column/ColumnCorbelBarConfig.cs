/*
 * Configures a column's corbel bars as a list of corbel types, each with its own items, plus
 * shared common settings. Every item holds a count and spacing, hook types at both ends, and F, B,
 * L and R offsets.
 */
using System.Collections.Generic;
using Mui = Ac.Mui;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Common;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Column;

public class ColumnCorbelBarConfig
{
    public List<ColumnCorbelTypeConfig> Types = new();
    public CommonSettings CommonSettings = new();
}

public class ColumnCorbelTypeConfig
{
    /// <summary>
    /// Each type starts with no corbel type chosen, shown as Id "-1" and the localized Select from
    /// list label.
    /// </summary>
    public PersistModel CorbelType = new() { Id = "-1", Name = Mui.Localization.GetString("labelSelectFromList", "Select from list") };
    public List<ColumnCorbelItemInConfig> Items = new();
}

public class ColumnCorbelItemInConfig : ItemInConfig
{
    public int Count;
    public double Spacing;
    public PersistModel StartHookType = new() { Id = "-1", Name = Mui.Localization.GetString("labelNoHook", "No Hook") };
    public PersistModel EndHookType = new() { Id = "-1", Name = Mui.Localization.GetString("labelNoHook", "No Hook") };
    //F
    public double FOffset = 0.082020997375;
    //B
    public double BOffset = 0.082020997375;
    //L
    public double LOffset = 0.082020997375;
    //R
    public double ROffset = 0.082020997375;
    public double L1 = 0.082020997375;
    public double L2 = 0.082020997375;
}
