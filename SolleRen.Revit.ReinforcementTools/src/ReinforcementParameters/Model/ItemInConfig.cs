/*
 * Holds the stored settings for one configured item: a bar type that starts as a placeholder with
 * Id "-1", start and end offsets, and a row position.
 */
using SolleRen.Revit.ReinforcementTools.Enums;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model
{
    public class ItemInConfig
    {
        public PersistModel RebarBarType = new PersistModel() { Id = "-1", Name = Ac.Mui.Localization.GetString("labelSelectFromList", "Select from list") };
        public double StartOffset = 0.16404199475;
        public double EndOffset = 0.16404199475;
        public RowPosition RowPos;
    }
}
