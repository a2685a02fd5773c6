/*
 * O stirrup hook settings: a hook type that starts with Id "-1" and the "labelNoHook" label, Right
 * orientation, and HookPosition 1.
 */
using Autodesk.Revit.DB.Structure;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.UStirrup
{
    public class OStirrupHookSettings
    {
        public PersistModel RebarHookType = new PersistModel() { Id = "-1", Name = Ac.Mui.Localization.GetString("labelNoHook", "No Hook") };
        public RebarHookOrientation RebarHookOrientation = RebarHookOrientation.Right;
        public int HookPosition = 1;
    }
}
