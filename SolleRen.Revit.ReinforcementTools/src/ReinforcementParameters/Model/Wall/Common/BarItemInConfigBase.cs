/*
 * Base settings for one bar item: a count, a bar type, edge bending, four covers, and the layer
 * side and cover side. The diagonal and edge item classes extend it.
 */
using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Utilities.AppDomainUtils;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Common
{
    public class BarItemInConfigBase
    {
        public int Count;
        /// <summary>
        /// Starts as a PersistModel with Id "-1" and a name taken from the "labelSelectFromList"
        /// localization key.
        /// </summary>
        public PersistModel RebarBarType = new PersistModel() { Id = "-1", Name = Ac.Mui.Localization.GetString("labelSelectFromList", "Select from list") };
        public bool BendBarsAtEdge = true;
        public double EdgeCover = 0.12467191601049868;
        public double InteriorCover = 0.19685039370078738;
        public double ExteriorCover = 0.19685039370078738;
        public double EndCover = 0.09842519685039369;
        public LayerSideName LayerSide = LayerSideName.External;

        public LayerSideName CoverSide = LayerSideName.Default;
    }
}
