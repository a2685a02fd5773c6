using System.Collections.Generic;
using System.Windows;
using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Edge;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall.Edge;

/// <summary>
/// The wrapper that serves as a bridge between the existing AddEdgeItemInConfig class and any potential WPF UI.
/// </summary>
public class AddEdgeItemInConfigVM : EdgeItemInConfigVM
{
    /// <summary>
    /// .ctor
    /// </summary>
    public AddEdgeItemInConfigVM(AddEdgeItemInConfig model, OwnerProperty owner) : base(model, owner) { }

    /// <summary>
    /// The list of values from BarShape enum, potentially set for the add edge item
    /// </summary>
    public List<BarShape> BarShapes { get; } = new List<BarShape>
    {
        BarShape.Straight,
        BarShape.UShape,
        BarShape.LShape,
        BarShape.LShapeCW,
        BarShape.LShapeCCW
    };

    /// <summary>
    /// The start cover is enabled only for the clockwise and counterclockwise L-shapes.
    /// </summary>
    public bool IsStartCoverEnabled
    {
        get
        {
            // The model is expected to be an AddEdgeItemInConfig, which the constructor
            // guarantees.
            return (Model as AddEdgeItemInConfig)!.BarShape == BarShape.LShapeCW ||
                   (Model as AddEdgeItemInConfig)!.BarShape == BarShape.LShapeCCW;
        }
    }

    /// <summary>
    /// Add edge anchor length is hidden for u-shapes.
    /// </summary>
    public new Visibility AnchorageLengthVisibility
    {
        get
        {
            // U-shapes hide the anchorage length field; every other shape shows it.
            if (BarShape == BarShape.UShape)
            {
                // Hidden, not Collapsed, so the layout keeps the field's space.
                _anchorageLengthVisibility = Visibility.Hidden;
            }
            else
            {
                _anchorageLengthVisibility = Visibility.Visible;
            }
            
            return _anchorageLengthVisibility;
        }
    }
    
    /// <summary>
    /// Add edge lShape leg length is hidden for straights.
    /// </summary>
    public new Visibility LShapeLegLengthVisibility
    {
        get
        {
            // Straight bars hide the leg length field; every other shape shows it.
            if (BarShape == BarShape.Straight)
            {
                _lShapeLegLengthVisibility = Visibility.Hidden;
            }
            else
            {
                _lShapeLegLengthVisibility = Visibility.Visible;
            }
            
            return _lShapeLegLengthVisibility;
        }
    }
    
    /// <summary>
    /// One of the values of the AddEdgeBarShape
    /// </summary>
    public BarShape BarShape
    {
        get => (Model as AddEdgeItemInConfig)!.BarShape;
        set
        {
            // Changing the shape re-raises the dependent visibility and enabled properties,
            // because they are computed and have no setters of their own.
            SetProperty(ref (Model as AddEdgeItemInConfig)!.BarShape, value);

            OnPropertyChanged(nameof(AnchorageLengthVisibility));
            OnPropertyChanged(nameof(LShapeLegLengthVisibility));
            OnPropertyChanged(nameof(IsStartCoverEnabled));
        }
    }

    /// <summary>
    /// The selected value from the list of values from PositionName enum, 
    /// set by the user to define where to place a reinforcement on the existing slab edges
    /// </summary>
    public PositionName WallEdge
    {
        get => (Model as AddEdgeItemInConfig)!.WallEdge;
        set => SetProperty(ref (Model as AddEdgeItemInConfig)!.WallEdge, value);
    }

    /// <summary>
    /// Start cover is the cover for the shorter leg
    /// </summary>
    public double StartCover
    {
        get => (Model as AddEdgeItemInConfig)!.StartCover;
        set => SetProperty(ref (Model as AddEdgeItemInConfig)!.StartCover, value);
    }
}
