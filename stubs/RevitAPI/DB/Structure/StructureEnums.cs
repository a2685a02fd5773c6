// Stand-in for Revit's API: the enumerations of Autodesk.Revit.DB.Structure that the add-in names.
namespace Autodesk.Revit.DB.Structure
{
    public enum StructuralType
    {
        NonStructural = 0,
        Beam = 1,
        Brace = 2,
        Column = 3,
        Footing = 4,
        UnknownFraming = 5,
    }

    public enum StructuralMaterialType
    {
        Undefined = 0,
        Steel = 1,
        Concrete = 2,
        Wood = 3,
        Other = 4,
        PrecastConcrete = 5,
        Generic = 6,
        Aluminum = 7,
        /// <summary>Not a value of Revit's enumeration: the add-in's name for precast concrete (the same value).</summary>
        Precast = PrecastConcrete,
    }

    public enum RebarStyle
    {
        Standard = 0,
        StirrupTie = 1,
    }

    public enum RebarHookOrientation
    {
        Right = -1,
        Left = 1,
    }

    public enum RebarLayoutRule
    {
        Single = 0,
        FixedNumber = 1,
        MaximumSpacing = 2,
        NumberWithSpacing = 3,
        MinimumClearSpacing = 4,
    }

    public enum MultiplanarOption
    {
        IncludeOnlyPlanarCurves = 0,
        IncludeAllMultiplanarCurves = 1,
    }

    public enum RebarHandleType
    {
        RebarPlane = 0,
        StartOfBar = 1,
        EndOfBar = 2,
        Edge = 3,
        OutOfPlaneExtent = 4,
        Custom = 5,
    }

    public enum RebarConstraintType
    {
        HostFace = 0,
        ToCover = 1,
        ToOtherRebar = 2,
    }

    public enum RebarCouplerError
    {
        ValidationSuccessfuly = 0,
        InvalidDiameter = 1,
        BarSegementsAreNotParallel = 2,
        BarSegmentsAreNotOnSameLine = 3,
        BarSegementSmallerThanEngagement = 4,
        BarsNotTouching = 5,
        CurvesOtherThanLine = 6,
        InconsistentTypes = 7,
        ErrorInGeneratingGeometry = 8,
        InvalidInputOrEngagement = 9,
    }

    public enum FabricLocation
    {
        TopOrExterior = 0,
        BottomOrInterior = 1,
    }

    public enum FabricSheetAlignment
    {
        None = 0,
        FabricStart = 1,
        FabricEnd = 2,
        Center = 3,
        FromStart = 4,
        FromEnd = 5,
        FromBoth = 6,
    }

    public enum FabricLapSplicePosition
    {
        Aligned = 0,
        MajorHalfwayStagger = 1,
        MinorHalfwayStagger = 2,
        MajorThirdwayStagger = 3,
        MinorThirdwayStagger = 4,
    }
}
