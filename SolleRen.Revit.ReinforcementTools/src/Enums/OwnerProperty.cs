namespace SolleRen.Revit.ReinforcementTools.Enums;

/// <summary>
/// The bar group a created rebar belongs to; recorded with the bar ids on the host.
/// </summary>
public enum OwnerProperty
{
    ColumnMainBar,
    ColumnStirrup,
    ColumnCorbel,
    BeamMainBar,
    BeamStirrup,
    BeamSupport,
    ExternalLayerVerticalBar,
    ExternalLayerHorizontalBar,
    InternalLayerVerticalBar,
    InternalLayerHorizontalBar,
    OpeningEdge,
    OpeningTopEdgeBar,
    OpeningBottomEdgeBar,
    OpeningLeftEdgeBar,
    OpeningRightEdgeBar,
    OpeningDiagonal,
    OpeningDiagonalEdgeBar,
    OpeningUStirrup,
    DoorEdge,
    DoorDiagonal,
    DoorUStirrup,
    WindowEdge,
    WindowDiagonal,
    WindowUStirrup,
    PerimeterEdge,
    PerimeterDiagonal,
    HorizontalPerimeterUStirrup,
    VerticalPerimeterUStirrup,
    AdditionalEdge,
    LInner,
    LOuter,
    BInner,
    BOuter,
    TConnection,
    AdditionalBar,
    AdditionalStirrup,
    StructuralFabricArea
}
