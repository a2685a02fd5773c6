/*
 * One bar item at a wall connection, used for both L and T connections. It extends ItemInConfig
 * with a layout direction, a flag to delete bars that do not fit, two distances, a search limit,
 * interior and exterior covers, interior and exterior lengths, and spacing.
 */
using SolleRen.Revit.FramingExtensions4D.Forms.SmartDetails.WorkShop;
using SolleRen.Utilities.AppDomainUtils;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Connections
{
    public class LConnectionItemInConfig : ItemInConfig
    {
        public LayoutDirection LayoutDirection;
        public bool DeleteNotFit = false;
        public double DistA;
        public double DistB;

        public double MaxSearchDist;

        public double InteriorCover = 0.082020997375;
        public double ExteriorCover = 0.082020997375;

        public double LInterior = 0.656167979;
        public double LExterior = 0.656167979;

        public double Spacing = 0.49212598425;
    }
}
