/*
 * Column main bar settings: a list of rows, each a beam main bar row with extra column fields,
 * plus common settings and flags shared by all rows.
 */
using System.Collections.Generic;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Beam;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Common;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Column;

public class ColumnMainBarConfig
{
    public List<ColumnMainItemInConfig> Items = new();
    public CommonSettings CommonSettings = new();
    /// <summary>
    /// These three flags apply to every item in the list.
    /// </summary>
    public bool UseRatioForCrank;
    public bool RotateCornerBars45;
    public bool MeasureFromBarEnd = false;
}

/// <summary>
/// Inherits every beam main bar field and default, so column rows also start with C2 at 25 mm and
/// no couplers or hooks.
/// </summary>
public class ColumnMainItemInConfig : MainItemInConfig
{
    public double SidesOffset;
    public double AnchorTop;
    public double AdditionalOffset;
    public int RebarNr;
    public double Rotate;
}
