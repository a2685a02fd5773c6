using Mui = Ac.Mui;
using SolleRen.Revit.FramingExtensions4D.Forms.SmartDetails.WorkShop;
using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Common;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Additional;

/// <summary>
/// Represents item in configuration for additional bar reinforcement.
/// </summary>
public class AdditionalBarItemInConfig : BarItemInConfigBase
{
    /// <summary>
    /// Lengths in this class are in Revit internal units (feet). Zero means the search starts right
    /// at the element.
    /// </summary>
    public double MinSearchDist;
    /// <summary>
    /// 6.561679795 ft is 2000 mm, the default upper limit of the search distance.
    /// </summary>
    public double MaxSearchDist = 6.561679795;
    public BarShape BarShape = BarShape.UShape;
    /// <summary>
    /// Id "-1" means no hook is selected. The name is only the localized text shown for that
    /// choice.
    /// </summary>
    public PersistModel RebarHookType = new() { Id = "-1", Name = Mui.Localization.GetString("labelNoHook", "No Hook") };
    public PersistModel StartRebarHookType = new() { Id = "-1", Name = Mui.Localization.GetString("labelNoHook", "No Hook") };
    public PersistModel EndRebarHookType = new() { Id = "-1", Name = Mui.Localization.GetString("labelNoHook", "No Hook") };
    /// <summary>
    /// 1.968503937 ft is 600 mm. The anchorage length below has the same default.
    /// </summary>
    public double BarLength = 1.968503937007874;
    public double ExtendDist;
    public double AnchorageLength = 1.968503937007874;
    public bool Flip = false;
    /// <summary>
    /// 0.49212598425 ft is 150 mm between bars. 0.16404199475 ft is 50 mm for each end offset.
    /// </summary>
    public double Spacing = 0.49212598425;
    public LayoutDirection LayoutDirection;
    public double StartOffset = 0.16404199475;
    public double EndOffset = 0.16404199475;
    /// <summary>
    /// Defines the shape of the hook.
    /// <para>First bit (0x01) = Normal Hook (default)</para>
    /// <para>Second bit (0x02) = J-Hook</para>
    /// <para>Third bit (0x04) = Unsquared bends</para>
    /// <para>Fourth bit (0x08) = IsHook</para>
    /// <para>Fifth bit (0x10) = Seismic Beam</para>
    /// </summary>
    public int HookPosition = 1;
    /// <summary>
    /// This is the wall edge the additional bars are placed along. The default is the top edge.
    /// </summary>
    public PositionName WallEdge = PositionName.Top;
    public bool WholeWallCover = false;
    public bool CreateOShape = false;
    public bool DeleteNotFit = false;
}
