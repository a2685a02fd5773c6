/*
 * Describes one additional stirrup item: its shape, layout type with the lengths for each layout,
 * hook types and step values. A new item starts as an O-shape with no hooks.
 */
using Mui = Ac.Mui;
using SolleRen.Revit.ReinforcementTools.Enums;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Additional;

public class AdditionalStirrupItemInConfig : ItemInConfig
{
    public BarShape BarShape = BarShape.OShape;
    public BarLayoutType LayoutType;
    // For Normal Layout
    public double L1;
    // For PassOver Layout
    public double L3;
    public bool Centered = false;

    /// <summary>
    /// Each end starts with the placeholder pair Id "-1" and the localized No Hook label.
    /// </summary>
    public PersistModel StartHookType = new() { Id = "-1", Name = Mui.Localization.GetString("labelNoHook", "No Hook") };
    public PersistModel EndHookType = new() { Id = "-1", Name = Mui.Localization.GetString("labelNoHook", "No Hook") };

    //Selected Edge
    public double Length = 1.968503937;
    //Selected 2 Beam Bars
    public double Cover = 0.0984251969;
    //Ratio
    public double L2 = 1d;
    //For Insert Ratio
    public double StepL1 = 0.6561679790026247;
    public double StepL2 = 0.6561679790026247;
    public double StepL3 = 0.6561679790026247;
}
