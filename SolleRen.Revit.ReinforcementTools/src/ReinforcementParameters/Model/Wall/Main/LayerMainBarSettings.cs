/*
 * Main bar settings for one wall layer: a cover and the major bar direction (horizontal by
 * default). It also holds separate vertical and horizontal bar settings and the cover side.
 */
using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Utilities.AppDomainUtils;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Main
{
    public class LayerMainBarSettings
    {
        public double Cover = 0.09842519685039369;
        public MajorRebar MajorBar = MajorRebar.Horizontal;
        public MainBarSettings VerticalBarSettings = new MainBarSettings();
        public MainBarSettings HorizontalBarSettings = new MainBarSettings();

        public LayerSideName CoverSide = LayerSideName.Default;
    }
}
