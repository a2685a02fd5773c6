/*
 * Describes a beam's main bars as a list of bar items plus the common settings applied to them.
 * Each item places its bars by horizontal and vertical position, layout rule and direction. It
 * also holds crank distances at top and bottom, and coupler and hook types at both ends.
 */
using System.Collections.Generic;
using Mui = Ac.Mui;
using SolleRen.Revit.FramingExtensions4D.Forms.SmartDetails.WorkShop;
using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Common;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Beam;

public class BeamMainBarConfig
{
    public bool IsBeamReinforcement = true;
    public List<MainItemInConfig> Items = new();
    public CommonSettings CommonSettings = new();
}

public class MainItemInConfig : ItemInConfig
{
    public HorizontalPosition HorPos;
    public VerticalPosition VerPos;
    public BarShape BarShape = BarShape.Straight;
    public BarLayoutRule HorLayoutRule;
    public LayoutDirection LayoutDirection = LayoutDirection.TopDown;
    public int Count;
    public double HorDist;
    public double VerDist;
    public double L1;
    public double C1;
    public double C2 = 0.082020997375;
    public double L2;
    public double DistFromTop;
    public double CrankTopHorDist;
    public double CrankTopVerDist;
    public double DistFromBot;
    public double CrankBotHorDist;
    public double CrankBotVerDist;
    /// <summary>
    /// Couplers start with Id "-1" and the localized None label, and hooks with Id "-1" and the No
    /// Hook label, so a fresh item selects neither.
    /// </summary>
    public PersistModel StartCoupler = new() { Id = "-1", Name = Mui.Localization.GetString("labelNone", "None") };
    public PersistModel EndCoupler = new() { Id = "-1", Name = Mui.Localization.GetString("labelNone", "None") };
    public PersistModel StartHookType = new() { Id = "-1", Name = Mui.Localization.GetString("labelNoHook", "No Hook") };
    public PersistModel EndHookType = new() { Id = "-1", Name = Mui.Localization.GetString("labelNoHook", "No Hook") };
}
