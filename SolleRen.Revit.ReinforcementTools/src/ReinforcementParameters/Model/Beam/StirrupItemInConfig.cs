using Mui = Ac.Mui;
using SolleRen.Revit.ReinforcementTools.Enums;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Beam;

/// <summary>
/// One stirrup row. Lengths are in feet.
/// </summary>
public class StirrupItemInConfig : ItemInConfig
{
    public BarShape BarShape = BarShape.OShape;
    public BarLayoutType LayoutType;
    public PersistModel StartHookType = new() { Id = "-1", Name = Mui.Localization.GetString("labelNoHook", "No Hook") };
    public PersistModel EndHookType = new() { Id = "-1", Name = Mui.Localization.GetString("labelNoHook", "No Hook") };
    // Indexes of start and end bar to consider in scale for stirrup distance
    public int FirstBar = 0;
    public int SecondBar;
    public double TopExtension = 0;
    public double L1;
    /// <summary>
    /// L2 defaults to 1, unlike L1 and L3.
    /// </summary>
    public double L2 = 1;
    public double L3;
    /// <summary>
    /// Each step defaults to 0.656 ft, which is 200 mm.
    /// </summary>
    public double StepL1 = 0.6561679790026247;
    public double StepL2 = 0.6561679790026247;
    public double StepL3 = 0.6561679790026247;
    public double Offset;
    public bool Centered = false;
    public double WeldOffset = 0;
    /// <summary>
    /// 0.8202099738 ft is 250 mm.
    /// </summary>
    public double UShapeLength = 0.8202099738;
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
    /// Position of bar to which Hook will be attached<br/>
    /// Start, Mid, End etc.
    /// </summary>
    public PositionName HookSide = PositionName.Left;
    public double LeftOffset = 0;
    public double RightOffset = 0;
    public double BottomOffset = 0;
    public double TopOffset = 0;
}
