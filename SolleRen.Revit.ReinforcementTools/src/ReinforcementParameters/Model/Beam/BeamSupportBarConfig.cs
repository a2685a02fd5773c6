/*
 * Describes a beam's support bars as a list of items plus the common settings for them. Each item
 * starts as a U-shape with no bar type chosen and a search range from MinSearchDist to
 * MaxSearchDist. It sets its layout by spacing or count and has separate top, bottom, left and
 * right covers.
 */
using System.Collections.Generic;
using Mui = Ac.Mui;
using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Common;
using SolleRen.Revit.FramingExtensions4D.Forms.SmartDetails.WorkShop;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Beam;


public class BeamSupportBarConfig
{
    public List<SupportItemInConfig> Items = new();
    public CommonSettings CommonSettings = new();
}

public class SupportItemInConfig
{
    public BarShape BarShape = BarShape.UShape;
    /// <summary>
    /// Id "-1" with the localized Select from list label means no bar type is picked yet.
    /// </summary>
    public PersistModel RebarBarType = new() { Id = "-1", Name = Mui.Localization.GetString("labelSelectFromList", "Select from list") };
    public double BarLength = 1.968503937007874;
    public double EndCover = 0.12467191601049868;
    public double MinSearchDist;
    public double ExtendDist;
    public double Spacing = 0.49212598425;
    public double AnchorageLength;
    public double MaxSearchDist = 6.561679795;
    public PositionName FacePosition = PositionName.Start;
    public LayoutDirection LayoutDirection;
    public int Count;
    //Global vertical (along local Z axes)
    public double TopCover = 0.16404199475;
    public double BottomCover = 0.16404199475;
    //Global horizontal (along local X axes)
    public double LeftCover = 0.16404199475;
    public double RightCover = 0.16404199475;
}
