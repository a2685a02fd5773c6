/*
 * Settings for stirrups along one side: a create flag (off by default), O stirrup hook settings,
 * bar settings, and length and cover settings.
 */
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Common;
using Autodesk.Revit.DB.Structure;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.UStirrup
{
    public class OneSideUStirrupSettings
    {
        public bool CreateUStirrups = false;
        public OStirrupHookSettings OStirrupHook = new OStirrupHookSettings();
        /// <summary>
        /// RebarStyle is set to StirrupTie when the object is created.
        /// </summary>
        public RebarBarSettings RebarBar = new RebarBarSettings()
        { RebarStyle = RebarStyle.StirrupTie };
        public WallUStirrupLengthSettings UStirrupLength = new WallUStirrupLengthSettings();
        public WallUStirrupCoverSettings UStirrupCover = new WallUStirrupCoverSettings();
    }
}
