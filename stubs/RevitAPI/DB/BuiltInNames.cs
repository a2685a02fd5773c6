// Stand-in for Revit's API: the display names Revit gives its built-in categories and parameters (English UI).
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    internal static class BuiltInCategoryNames
    {
        private static readonly Dictionary<BuiltInCategory, string> Names = new Dictionary<BuiltInCategory, string>
        {
            { BuiltInCategory.OST_Walls, "Walls" },
            { BuiltInCategory.OST_Windows, "Windows" },
            { BuiltInCategory.OST_Doors, "Doors" },
            { BuiltInCategory.OST_StackedWalls, "Stacked Walls" },
            { BuiltInCategory.OST_Floors, "Floors" },
            { BuiltInCategory.OST_Roofs, "Roofs" },
            { BuiltInCategory.OST_Ceilings, "Ceilings" },
            { BuiltInCategory.OST_GenericModel, "Generic Models" },
            { BuiltInCategory.OST_Levels, "Levels" },
            { BuiltInCategory.OST_Views, "Views" },
            { BuiltInCategory.OST_Materials, "Materials" },
            { BuiltInCategory.OST_Cornices, "Wall Sweeps" },
            { BuiltInCategory.OST_Parts, "Parts" },
            { BuiltInCategory.OST_StructuralFraming, "Structural Framing" },
            { BuiltInCategory.OST_StructuralColumns, "Structural Columns" },
            { BuiltInCategory.OST_StructuralFoundation, "Structural Foundations" },
            { BuiltInCategory.OST_Rebar, "Structural Rebar" },
            { BuiltInCategory.OST_PathRein, "Structural Path Reinforcement" },
            { BuiltInCategory.OST_AreaRein, "Structural Area Reinforcement" },
            { BuiltInCategory.OST_FabricAreas, "Structural Fabric Areas" },
            { BuiltInCategory.OST_FabricReinforcement, "Structural Fabric Reinforcement" },
            { BuiltInCategory.OST_Coupler, "Structural Rebar Couplers" },
            { BuiltInCategory.OST_RebarShape, "Rebar Shape" },
            { BuiltInCategory.OST_StructConnections, "Structural Connections" },
        };

        public static string Get(BuiltInCategory category) => Names.TryGetValue(category, out var name) ? name : category.ToString();
    }

    internal static class BuiltInParameterNames
    {
        private static readonly Dictionary<BuiltInParameter, string> Names = new Dictionary<BuiltInParameter, string>
        {
            { BuiltInParameter.ALL_MODEL_MARK, "Mark" },
            { BuiltInParameter.ALL_MODEL_TYPE_NAME, "Type Name" },
            { BuiltInParameter.SYMBOL_NAME_PARAM, "Type Name" },
            { BuiltInParameter.ELEM_FAMILY_PARAM, "Family" },
            { BuiltInParameter.ELEM_TYPE_PARAM, "Type" },
            { BuiltInParameter.LEVEL_ELEV, "Elevation" },
            { BuiltInParameter.FAMILY_BASE_LEVEL_PARAM, "Base Level" },
            { BuiltInParameter.FAMILY_BASE_LEVEL_OFFSET_PARAM, "Base Offset" },
            { BuiltInParameter.FAMILY_TOP_LEVEL_PARAM, "Top Level" },
            { BuiltInParameter.FAMILY_TOP_LEVEL_OFFSET_PARAM, "Top Offset" },
            { BuiltInParameter.INSTANCE_LENGTH_PARAM, "Length" },
            { BuiltInParameter.INSTANCE_REFERENCE_LEVEL_PARAM, "Reference Level" },
            { BuiltInParameter.FAMILY_STRUCT_MATERIAL_TYPE, "Material for Model Behavior" },
            { BuiltInParameter.FAMILY_CAN_HOST_REBAR, "Can Host Rebar" },
            { BuiltInParameter.STRUCTURAL_MATERIAL_PARAM, "Structural Material" },
            { BuiltInParameter.STRUCTURAL_FRAMING_CUT_BEHAVIOR_PARAM, "Cut Behavior" },
            { BuiltInParameter.STRUCTURAL_LEVER_ARM_RULE, "Column Style" },
            { BuiltInParameter.COMPONENT_CODE, "Component Code" },
            { BuiltInParameter.CLEAR_COVER_EXTERIOR, "Rebar Cover - Exterior Face" },
            { BuiltInParameter.CLEAR_COVER_INTERIOR, "Rebar Cover - Interior Face" },
            { BuiltInParameter.CLEAR_COVER_OTHER, "Rebar Cover - Other Faces" },
            { BuiltInParameter.CLEAR_COVER_TOP, "Rebar Cover - Top Face" },
            { BuiltInParameter.CLEAR_COVER_BOTTOM, "Rebar Cover - Bottom Face" },
            { BuiltInParameter.REBAR_ELEM_MARK, "Mark" },
            { BuiltInParameter.REBAR_ELEM_QUANTITY_OF_BARS, "Quantity" },
            { BuiltInParameter.REBAR_ELEM_LAYOUT_RULE, "Layout Rule" },
            { BuiltInParameter.REBAR_ELEM_BAR_SPACING, "Spacing" },
            { BuiltInParameter.REBAR_ELEM_LENGTH, "Bar Length" },
            { BuiltInParameter.REBAR_ELEM_TOTAL_LENGTH, "Total Bar Length" },
            { BuiltInParameter.REBAR_BAR_DIAMETER, "Bar Diameter" },
            { BuiltInParameter.REBAR_SHAPE, "Shape" },
            { BuiltInParameter.REBAR_ELEM_HOOK_START_TYPE, "Hook At Start" },
            { BuiltInParameter.REBAR_ELEM_HOOK_END_TYPE, "Hook At End" },
            { BuiltInParameter.REBAR_NUMBER, "Rebar Number" },
            { BuiltInParameter.NUMBER_PARTITION_PARAM, "Partition" },
            { BuiltInParameter.REBAR_ELEM_HOST_MARK, "Host Mark" },
        };

        public static string Get(BuiltInParameter parameter) => Names.TryGetValue(parameter, out var name) ? name : parameter.ToString();
    }
}
