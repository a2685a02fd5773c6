namespace SolleRen.Revit.FramingExtensions4D.Classes.Joins.CustomFramingJoins.Model
{
    /// <summary>
    /// Where an item of a custom join sits in its cell, for placing it and drawing its preview.
    /// Saved by name with the configurations.
    /// </summary>
    public enum JoinItemRotatedPositionType
    {
        None,
        TopCenter,
        BottomCenter,
        OutsideCorner,
        InteriorCorner,
        LJoinToPreviousCenter,
        YRotatedJoinToPrevious,
        /// <summary>
        /// Next to the connected wall.
        /// </summary>
        NearConnectedWall,
        /// <summary>
        /// Next to the connected wall, on its outside: drawn like an internal item.
        /// </summary>
        NearConnectedWallInternalOutside,
        /// <summary>
        /// On the middle line of the layer.
        /// </summary>
        LiniaStrednia,
        /// <summary>
        /// On the inner line of the layer.
        /// </summary>
        LiniaWewnetrzena
    }
}
