using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Common;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Diagonal;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall.Common;
using System.Collections.Generic;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall.Diagonal;
/// <summary>
/// Diagonal bar rule row; it adds search distances, bar length and wall edge to the common bar item
/// fields by writing straight into the model fields.
/// </summary>
public class DiagItemInConfigVM(DiagItemInConfig model, OwnerProperty owner) : BarItemInConfigBaseVM(model, owner)
{
    /// <summary>
    /// Gets the wall edges.
    /// </summary>
    public List<PositionName> WallEdges { get; } = new List<PositionName>
    {
        PositionName.Top,
        PositionName.Bottom,
        PositionName.TopAndBottom
    };

    /// <summary>
    /// Gets or sets the minimum distance from wall edge to Door, Window, Opening or Perimeter border.
    /// </summary>
    public double MinSearchDist
    {
        get => ((DiagItemInConfig)Model).MinSearchDist;
        // Passes the model field by reference, so the model updates and change notification fires
        // in one step.
        set => SetProperty(ref ((DiagItemInConfig)Model).MinSearchDist, value);
    }

    /// <summary>
    /// Gets or sets the maximum distance from wall edge to Door, Window, Opening or Perimeter border.
    /// </summary>
    public double MaxSearchDist
    {
        get => ((DiagItemInConfig)Model).MaxSearchDist;
        set => SetProperty(ref ((DiagItemInConfig)Model).MaxSearchDist, value);
    }

    /// <summary>
    /// Gets or sets the length of the bar between two lay bars on opening and two corner bars on perimeter.
    /// </summary>
    public double BarLength
    {
        get => ((DiagItemInConfig)Model).BarLength;
        set => SetProperty(ref ((DiagItemInConfig)Model).BarLength, value);
    }

    /// <summary>
    /// Gets or sets the wall edge.
    /// </summary>
    public PositionName WallEdge
    {
        get => ((DiagItemInConfig)Model).WallEdge;
        set => SetProperty(ref ((DiagItemInConfig)Model).WallEdge, value);
    }
}
