namespace SolleRen.Revit.FramingExtensions4D.FramingJoins.JoinTypes
{
    public static class WallJoinTypeExtensions
    {
        public static bool IsLJoin(this WallJoinType joinType)
        {
            return joinType == WallJoinType.LJoinLeft || joinType == WallJoinType.LJoinRight;
        }

        public static bool IsVJoin(this WallJoinType joinType)
        {
            return joinType == WallJoinType.VJoin;
        }

        /// <summary>
        /// A corner where one wall butts against the other's end.
        /// </summary>
        public static bool IsButtLJoin(this WallJoinType joinType)
        {
            return joinType == WallJoinType.CornersOrButtLeftOutside ||
                   joinType == WallJoinType.CornersOrButtLeftInside ||
                   joinType == WallJoinType.CornersOrButtRightOutside ||
                   joinType == WallJoinType.CornersOrButtRightInside;
        }

        public static bool IsTJoin(this WallJoinType joinType)
        {
            return joinType == WallJoinType.TJoinLeft || joinType == WallJoinType.TJoinRight;
        }

        /// <summary>
        /// The other wall joins the main wall's right end.
        /// </summary>
        public static bool IsRightJoin(this WallJoinType joinType)
        {
            return joinType == WallJoinType.CornersOrButtRightOutside ||
                   joinType == WallJoinType.CornersOrButtRightInside ||
                   joinType == WallJoinType.LJoinRight ||
                   joinType == WallJoinType.TJoinRight;
        }
    }
}
