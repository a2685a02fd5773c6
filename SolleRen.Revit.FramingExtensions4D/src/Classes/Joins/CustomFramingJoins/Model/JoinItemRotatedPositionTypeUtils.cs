namespace SolleRen.Revit.FramingExtensions4D.Classes.Joins.CustomFramingJoins.Model
{
    public static class JoinItemRotatedPositionTypeUtils
    {
        public static bool IsPositionNearConnectedWall(JoinItemRotatedPositionType position)
        {
            return position == JoinItemRotatedPositionType.NearConnectedWall ||
                   position == JoinItemRotatedPositionType.NearConnectedWallInternalOutside;
        }

        /// <summary>
        /// A near-wall item on the outside that the preview draws as an internal one.
        /// </summary>
        public static bool IsInternalOutsideForDrawReasons(JoinItemRotatedPositionType position)
        {
            return position == JoinItemRotatedPositionType.NearConnectedWallInternalOutside;
        }
    }
}
