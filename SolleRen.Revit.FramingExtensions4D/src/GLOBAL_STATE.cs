using Autodesk.Revit.DB.Structure;
using SolleRen.Revit.FramingExtensions4D.Classes.DataClasses;
using SolleRen.Revit.FramingExtensions4D.Classes.Utils;

namespace SolleRen.Revit.FramingExtensions4D
{
    /// <summary>
    /// State of the running tool, shared by everything in the session: the kind of host it works
    /// on (wall, floor, roof) and the structural material of the tool (wood, steel, concrete).
    /// </summary>
    public static class GLOBAL_STATE
    {
        /// <summary>
        /// Names of the host kinds, to compare FRAME_HOST_TYPE with.
        /// </summary>
        public static class FRAME_HOST_TYPE_VALUES
        {
            public const FrameHostType WALL = FrameHostType.WallFrame;
            public const FrameHostType FLOOR = FrameHostType.FloorFrame;
            public const FrameHostType ROOF = FrameHostType.RoofFrame;
        }

        /// <summary>
        /// The kind of host the running tool works on; walls unless the tool sets another.
        /// </summary>
        public static FrameHostType FRAME_HOST_TYPE = FRAME_HOST_TYPE_VALUES.WALL;

        /// <summary>
        /// The structural material of the running tool; the reinforcement tools work on concrete.
        /// </summary>
        public static StructuralMaterialType TOOL_MATERIAL = StructuralMaterialType.Concrete;

        public static bool IsSteelTool()
        {
            return TOOL_MATERIAL == StructuralMaterialType.Steel;
        }

        public static bool IsWoodTool()
        {
            return TOOL_MATERIAL == StructuralMaterialType.Wood;
        }

        public static bool IsConcreteTool()
        {
            return TOOL_MATERIAL == StructuralMaterialType.Concrete ||
                   TOOL_MATERIAL == StructuralMaterialType.PrecastConcrete;
        }

        public static bool IsRoof()
        {
            return FRAME_HOST_TYPE == FrameHostType.RoofFrame;
        }

        /// <summary>
        /// True for every host kind that is not a wall.
        /// </summary>
        public static bool IsFloorRoof()
        {
            return FRAME_HOST_TYPE == FrameHostType.FloorFrame ||
                   FRAME_HOST_TYPE == FrameHostType.RoofFrame ||
                   FRAME_HOST_TYPE == FrameHostType.FloorOrCeilingOrRoof;
        }

        /// <summary>
        /// The host kind as shown to the user, e.g. "Wall" (in the user's language).
        /// </summary>
        public static string GetFrameHostString()
        {
            switch (FRAME_HOST_TYPE)
            {
                case FrameHostType.FloorFrame:
                    return FramingLocalizationUtils.GetString("globalCaptionFloor", "Floor");
                case FrameHostType.RoofFrame:
                    return FramingLocalizationUtils.GetString("globalCaptionRoof", "Roof");
                case FrameHostType.FloorOrCeilingOrRoof:
                    return FramingLocalizationUtils.GetString("globalCaptionFloorOrCeilingOrRoof", "Floor, Ceiling or Roof");
                default:
                    return FramingLocalizationUtils.GetString("globalCaptionWall", "Wall");
            }
        }
    }
}
