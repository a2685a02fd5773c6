namespace SolleRen.Revit.FramingExtensions4D.FramingJoins.JoinTypes
{
    /// <summary>
    /// How two walls meet. Left and Right tell at which end of the main wall the other wall joins;
    /// Outside and Inside tell which side of the corner the main wall's first side is on.
    /// </summary>
    public enum WallJoinType
    {
        /// <summary>
        /// A corner where the other wall butts against the main wall's left end.
        /// </summary>
        CornersOrButtLeftOutside,
        CornersOrButtLeftInside,
        CornersOrButtRightOutside,
        CornersOrButtRightInside,
        /// <summary>
        /// A corner where both walls end in the corner (mitred).
        /// </summary>
        LJoinLeft,
        LJoinRight,
        VJoin,
        /// <summary>
        /// The other wall ends against the side of the main wall.
        /// </summary>
        TJoinLeft,
        TJoinRight
    }
}
