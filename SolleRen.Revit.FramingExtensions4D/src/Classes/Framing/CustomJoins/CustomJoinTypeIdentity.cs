using SolleRen.Revit.FramingExtensions4D.FramingJoins.JoinTypes;
using static SolleRen.Revit.FramingExtensions4D.Classes.DataClasses.DefaultConfig.Config;

namespace SolleRen.Revit.FramingExtensions4D.Classes.Framing.CustomJoins
{
    /// <summary>
    /// What a custom join is for: the kind of wall join, wood or steel, and the kind of
    /// configuration.
    /// </summary>
    public class CustomJoinTypeIdentity
    {
        public WallJoinType ConnectionType { get; set; }

        public bool IsWood { get; set; }

        public ConfigurationType ConfigurationType { get; set; }

        public CustomJoinTypeIdentity()
        {

        }

        public CustomJoinTypeIdentity(WallJoinType connectionType, bool isWood, ConfigurationType configurationType)
        {
            ConnectionType = connectionType;
            IsWood = isWood;
            ConfigurationType = configurationType;
        }

        public bool IsLikeT()
        {
            return ConnectionType.IsTJoin();
        }

        /// <summary>
        /// Items are placed from the main wall's right end when the other wall joins there.
        /// </summary>
        public bool IsPlacementFromRightToLeft()
        {
            return ConnectionType.IsRightJoin();
        }
    }
}
