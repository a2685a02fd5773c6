namespace SolleRen.Revit.FramingDimensioning.BusinessLogic.Model.ConfigurationTypes
{
    /// <summary>
    /// Which elements of a view a row of dimensions covers: those in front, those at the back, or
    /// those at the sides.
    /// </summary>
    public enum DimensionElementsInViewPosition
    {
        Front,
        Back,
        Sides
    }
}
