namespace SolleRen.Revit.FramingExtensions4D.Classes.Joins.CustomFramingJoins.Model
{
    /// <summary>
    /// How an item of a custom join is lined up with the items before it.
    /// </summary>
    public enum JoinItemAllignType
    {
        None,
        Vertical,
        Horizontal
    }
}
