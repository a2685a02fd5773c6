using System.Collections.Generic;
using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Revit.ReinforcementTools.ReinforcementCreator.CommonTools;

namespace SolleRen.Revit.ReinforcementTools.Services;

/// <summary>
/// State shared by the tools of one command run: which tool runs, the document it works on and
/// the main bar points already taken in the current column.
/// </summary>
public static class GlobalToolHelper
{
    public static ToolType ToolType { get; set; }

    public static DocumentContainer DocContainer { get; set; }

    public static List<ColumnCheckPoint> CheckPts { get; set; } = [];
}
