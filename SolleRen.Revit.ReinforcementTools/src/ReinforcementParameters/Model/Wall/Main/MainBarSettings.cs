/*
 * Settings for one direction of main bars: a create flag, off by default, plus bar, length and
 * cover settings, all created on construction.
 */
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Common;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Main
{
    public class MainBarSettings
    {
        public bool CreateRebar = false;
        public RebarBarSettings RebarBar = new RebarBarSettings();
        public WallMainBarLengthSettings MainBarLength = new WallMainBarLengthSettings();
        public WallMainBarCoverSettings MainBarCover = new WallMainBarCoverSettings();
    }
}
