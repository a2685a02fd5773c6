namespace SolleRen.Revit.InsertExtensions.Model.Types
{
    /// <summary>
    /// The part of a host's location line a connection search looks at: its start, its end, the line between them,
    /// or both ends.
    /// </summary>
    public enum ConnectionDirection
    {
        HorizontalStart,
        HorizontalEnd,
        HorizontalMiddle,
        HorizontalBoth
    }
}
