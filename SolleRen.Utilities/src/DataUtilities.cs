namespace SolleRen.Utilities
{
    /// <summary>
    /// Unit conversions between the millimetres shown to the user and Revit's internal feet.
    /// </summary>
    public static partial class DataUtilities
    {
        public const double MilimetersInFoot = 304.8;

        public static double MilimeterToFoot(double milimeters)
        {
            return milimeters / MilimetersInFoot;
        }
    }
}
