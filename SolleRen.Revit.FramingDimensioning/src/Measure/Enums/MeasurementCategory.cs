namespace SolleRen.Revit.FramingDimensioning.BusinessLogic.Measure.Enums
{
    /// <summary>
    /// The kind of host element a measurement is placed on.
    /// </summary>
    public enum MeasurementCategory
    {
        Sloped
    }
}
