/*
 * Settings for one fabric sheet area item: a bar type chosen from a list, which direction is
 * major, and lap splice position and lengths for both directions. It also holds exterior and
 * interior cover, horizontal and vertical sheet alignment (centred by default), cover side and
 * sheet layout direction. InteriorCover starts at zero, while ExteriorCover has a non-zero
 * default.
 */
using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Utilities.AppDomainUtils;
using Autodesk.Revit.DB.Structure;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.FabricSheet
{
    public class FabricSheetItemInConfig
    {
        public PersistModel RebarBarType = new PersistModel() { Id = "-1", Name = Ac.Mui.Localization.GetString("labelSelectFromList", "Select from list") };
        public MajorRebar MajorBar;
        public FabricLapSplicePosition LapSplicePosition;

        public double ExteriorCover = 0.19685039370078738;
        public double InteriorCover;
        public double MajorLapSpliceLength = 1.968503937;
        public double MinorLapSpliceLength = 1.968503937;

        public FabricSheetAlignment HorLayoutRule = FabricSheetAlignment.Center;
        public FabricSheetAlignment VerLayoutRule = FabricSheetAlignment.Center;
        public LayerSideName CoverSide = LayerSideName.Default;

        public MajorRebar SheetLayoutDirection;
    }
}
