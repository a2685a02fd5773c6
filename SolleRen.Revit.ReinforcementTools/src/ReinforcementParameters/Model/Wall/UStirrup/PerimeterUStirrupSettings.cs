/*
 * Perimeter stirrup settings: a master create flag, separate vertical and horizontal side
 * settings, and an O stirrup flag for each direction. All flags start false.
 */
namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.UStirrup
{
    public class PerimeterUStirrupSettings
    {
        public bool CreatePerimeterUStirrups = false;

        public OneSideUStirrupSettings VerticalPerimeterUStirrupSettings = new OneSideUStirrupSettings();
        public OneSideUStirrupSettings HorizontalPerimeterUStirrupSettings = new OneSideUStirrupSettings();
        public bool CreateVerticalOStirrups = false;
        public bool CreateHorizontalOStirrups = false;
    }
}
