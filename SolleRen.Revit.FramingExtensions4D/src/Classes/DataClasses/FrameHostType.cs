namespace SolleRen.Revit.FramingExtensions4D.Classes.DataClasses
{
    /// <summary>
    /// The kind of host the tools work on. The name is also used as a folder name (ToString()).
    /// </summary>
    public enum FrameHostType
    {
        WallFrame,
        FloorFrame,
        RoofFrame,
        /// <summary>
        /// Floor, ceiling or roof types, taken together.
        /// </summary>
        FloorOrCeilingOrRoof
    }
}
