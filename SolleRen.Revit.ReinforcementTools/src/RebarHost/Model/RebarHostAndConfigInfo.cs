/*
 * Plain data holders that pair a rebar host type's identity and section shape with a chosen
 * configuration entry.
 */
using SolleRen.Common.Model;
using SolleRen.Revit.ReinforcementTools.Enums;
using Ac.Mui;

namespace SolleRen.Revit.ReinforcementTools.RebarHost.Model
{
    public class RebarHostAndConfigInfo
    {
        public RebarHostInfo RebartHostTypeInfo = new RebarHostInfo();

        public RebarHostConfig ConfigInfo = new RebarHostConfig();
    }

    public class RebarHostConfig
    {
        /// <summary>
        /// Starts as a placeholder entry with key "-1" and a localized "None" label until a real
        /// configuration is chosen.
        /// </summary>
        public DisplayModel Configuration = new DisplayModel("-1", Localization.GetString("ListItemNone", "-- None --"));
    }

    public class RebarHostInfo
    {
        public string GUID;
        public string TypeName;
        public string FamilyName;
        public SectionShape BType;
    }
}
