/*
 * U and O stirrup settings around openings: a master create flag, a search distance range, and the
 * NotAsTop and NotAsLeft flags. It also has per-side create flags for U and for O stirrups, and
 * one OneSideUStirrupSettings per side. All create flags start false.
 */
using SolleRen.Utilities.AppDomainUtils;
using System.Xml.Serialization;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.UStirrup
{
    public class OpeningUStirrupSettings
    {
        public bool CreateOpeningsUStirrups = false;

        public double MinSearchDist;
        public double MaxSearchDist = 6.561679795;

        public bool NotAsTop;
        public bool NotAsLeft;

        /// <summary>
        /// XmlIgnore keeps this flag out of XML output. A deserialized instance therefore starts
        /// with it false, so it holds runtime state only.
        /// </summary>
        [XmlIgnore] public bool IsRebarStyleUpdated;

        public bool CreateTopOpeningUStirrups = false;
        public bool CreateBottomOpeningUStirrups = false;
        public bool CreateLeftOpeningUStirrups = false;
        public bool CreateRightOpeningUStirrups = false;

        /// <summary>
        /// One O stirrup flag per side, set independently of the U stirrup flags above.
        /// </summary>
        public bool CreateTopOpeningOStirrups = false;
        public bool CreateBottomOpeningOStirrups = false;
        public bool CreateLeftOpeningOStirrups = false;
        public bool CreateRightOpeningOStirrups = false;

        public OneSideUStirrupSettings TopOpeningUStirrupSettings = new OneSideUStirrupSettings();
        public OneSideUStirrupSettings BottomOpeningUStirrupSettings = new OneSideUStirrupSettings();
        public OneSideUStirrupSettings LeftOpeningUStirrupSettings = new OneSideUStirrupSettings();
        public OneSideUStirrupSettings RightOpeningUStirrupSettings = new OneSideUStirrupSettings();
    }
}
