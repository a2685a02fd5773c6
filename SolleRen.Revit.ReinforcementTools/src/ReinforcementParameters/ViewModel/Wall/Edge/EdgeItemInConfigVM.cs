using System.Collections.Generic;
using System.Windows;
using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Edge;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall.Common;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall.Edge;

/// <summary>
/// The wrapper that serves as a bridge between the existing EdgeItemInConfig class and any potential WPF UI.
/// </summary>
public class EdgeItemInConfigVM : BarItemInConfigBaseVM
{
    /// <summary>
    /// These fields back the computed visibilities here and in derived classes, which hide these
    /// properties with their own rules.
    /// </summary>
    protected Visibility _anchorageLengthVisibility;
    protected Visibility _lShapeLegLengthVisibility;

    /// <summary>
    /// .ctor
    /// </summary>
    public EdgeItemInConfigVM(EdgeItemInConfig model, OwnerProperty owner) : base(model, owner) { }
    
    /// <summary>
    /// Edge anchor length is always visible.
    /// </summary>
    public Visibility AnchorageLengthVisibility
    { 
        // The base edge item always shows the field; the add edge item hides this property with
        // shape-dependent rules.
        get => _anchorageLengthVisibility = Visibility.Visible;
    }

    /// <summary>
    /// Edge lShape leg length is always visible.
    /// </summary>
    public Visibility LShapeLegLengthVisibility
    {
        // The base edge item always shows the leg length field, whatever the shape.
        get => _lShapeLegLengthVisibility = Visibility.Visible;
    }
    
    /// <summary>
    /// The list of values from PositionName enum, potentially set for the edge item
    /// </summary>
    public List<PositionName> WallEdges { get; } = new List<PositionName>
    {
        PositionName.Top,
        PositionName.Bottom,
        PositionName.Left,
        PositionName.Right,
        PositionName.TopAndBottom,
        PositionName.LeftAndRight
    };
    
    /// <summary>
    /// Minimum edge detect length in case the distance between the the ends of the first bar and any potential rebar
    /// end point is less than the value provided.
    /// </summary>
    public double MinSearchDist
    {
        // Only the lower bound of the search distance; no ordering against MaxSearchDist is
        // enforced here.
        get => (Model as EdgeItemInConfig)!.MinSearchDist;
        set => SetProperty(ref (Model as EdgeItemInConfig)!.MinSearchDist, value);
    }

    /// <summary>
    /// Maximum edge detect length in case the distance between the the ends of the first bar and any potential rebar
    /// end point is more than the value provided.
    /// </summary>
    public double MaxSearchDist
    {
        get => (Model as EdgeItemInConfig)!.MaxSearchDist;
        // Only the upper bound of the search distance; no ordering against MinSearchDist is
        // enforced here.
        set => SetProperty(ref (Model as EdgeItemInConfig)!.MaxSearchDist, value);
    }

    /// <summary>
    /// Edge anchor length (for U shapes)
    /// </summary>
    public double AnchorageLength
    {
        get => (Model as EdgeItemInConfig)!.AnchorageLength;
        set => SetProperty(ref (Model as EdgeItemInConfig)!.AnchorageLength, value);
    }

    /// <summary>
    /// Edge lShape leg length
    /// </summary>
    public double LShapeLegLength
    {
        get => (Model as EdgeItemInConfig)!.LShapeLegLength;
        set => SetProperty(ref (Model as EdgeItemInConfig)!.LShapeLegLength, value);
    }
}
