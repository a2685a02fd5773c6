namespace SolleRen.Revit.FramingExtensions4D.Classes.Joins.CustomFramingJoins.Model
{
    /// <summary>
    /// Base of the custom framing connections; the top cover and bottom pad block events carry the
    /// connection whose block items changed.
    /// </summary>
    public class CustomConnectionBase
    {
    }
}
