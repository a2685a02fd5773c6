/*
 * One stirrup item at a wall edge: the edge and shape (top and U shape by default), bar type,
 * search distance range, minimum length and bar length. It also holds covers, layout reference,
 * spacing with start and end offsets, hook type, cover side, and an optional O shape with width
 * and hook position.
 */
using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Utilities.AppDomainUtils;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.UStirrup
{
    public class UStirrupItemInConfig
    {
        public PositionName WallEdge = PositionName.Top;
        public BarShape BarShape = BarShape.UShape;

        /// <summary>
        /// RebarBarType and RebarHookType both start with Id "-1", named from the
        /// "labelSelectFromList" and "labelNoHook" localization keys.
        /// </summary>
        public PersistModel RebarBarType = new PersistModel() { Id = "-1", Name = Ac.Mui.Localization.GetString("labelSelectFromList", "Select from list") };
        public double MinSearchDist;
        public double MaxSearchDist = 6.561679795;
        public double MinLength = 0.49212598425;
        public double BarLength = 1.968503937007874;
        public bool EqualOffsets = false;
        public double EdgeCover = 0.12467191601049868;
        public double InteriorCover = 0.19685039370078738;
        public double ExteriorCover = 0.19685039370078738;
        public LayoutReference LayoutRef = LayoutReference.DoorEdge;
        public double Spacing = 0.49212598425;
        public double StartOffset = 0.16404199475;
        public double EndOffset = 0.16404199475;
        public PersistModel RebarHookType = new PersistModel() { Id = "-1", Name = Ac.Mui.Localization.GetString("labelNoHook", "No Hook") };
        public LayerSideName CoverSide = LayerSideName.Default;

        /// <summary>
        /// WidthForOShape defaults to zero, and CreateOShape starts false.
        /// </summary>
        public bool CreateOShape = false;
        public double WidthForOShape;
        public int HookPosition = 1;
    }
}
