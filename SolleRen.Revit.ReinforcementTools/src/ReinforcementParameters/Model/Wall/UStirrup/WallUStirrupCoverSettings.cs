/*
 * Cover values for U stirrups: two edge covers, plus external and internal covers. Each pair has
 * equal defaults, and the cover side starts as Default.
 */
using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Utilities.AppDomainUtils;
using System.Xml.Serialization;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.UStirrup
{
    public class WallUStirrupCoverSettings
    {
        public double EdgeCover = 0.09842519685039369;
        public double EdgeCover2 = 0.09842519685039369;
        public double ExternalCover = 0.12467191601049868;
        public double InternalCover = 0.12467191601049868;

        public LayerSideName CoverSide = LayerSideName.Default;
    }

}
