/*
 * Holds the bar type, the start and end hook types, and the hook orientations and rotations for
 * one rebar, using Revit's RebarStyle and RebarHookOrientation types.
 */
using Mui = Ac.Mui;
using Autodesk.Revit.DB.Structure;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Common;

public class RebarBarSettings
{
    public PersistModel RebarBarType = new() { Id = "-1", Name = Mui.Localization.GetString("labelSelectFromList", "Select from list") };
    public PersistModel RebarStartHookType = new() { Id = "-1", Name = Mui.Localization.GetString("labelNoHook", "No Hook") };
    public PersistModel RebarEndHookType = new() { Id = "-1", Name = Mui.Localization.GetString("labelNoHook", "No Hook") };
    public RebarStyle RebarStyle;
    /// <summary>
    /// Both hook orientations start as Right, while the hook rotations and RebarStyle keep their
    /// zero defaults.
    /// </summary>
    public RebarHookOrientation RebarStartHookOrientation = RebarHookOrientation.Right;
    public RebarHookOrientation RebarEndHookOrientation = RebarHookOrientation.Right;
    public double HookRotationAtStart;
    public double HookRotationAtEnd;
}
