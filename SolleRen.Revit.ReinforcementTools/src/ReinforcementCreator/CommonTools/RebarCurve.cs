using System;
using Autodesk.Revit.DB;
using SolleRen.Revit.ReinforcementTools.Enums;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementCreator.CommonTools;

/// <summary>
/// Represents a curve path with additional vector and positioning data used for rebar generation
/// </summary>
public class RebarCurve : ICloneable
{
    /// <summary>
    /// Gets or sets the Revit curve representing the path element
    /// </summary>
    public Curve Curve { get; set; }

    /// <summary>
    /// Gets or sets the vector along the curve direction
    /// </summary>
    public XYZ CurVector { get; set; }

    /// <summary>
    /// Gets or sets the vector pointing towards the previous curve
    /// </summary>
    public XYZ PrevVector { get; set; }

    /// <summary>
    /// Gets or sets the vector pointing towards the next curve
    /// </summary>
    public XYZ NextVector { get; set; }

    /// <summary>
    /// Gets or sets the cross vector of the curve
    /// </summary>
    public XYZ CrossVector { get; set; }

    /// <summary>
    /// Gets or sets the cross vector related to the previous curve
    /// </summary>
    public XYZ PrevCrossVector { get; set; }

    /// <summary>
    /// Gets or sets the cross vector related to the next curve
    /// </summary>
    public XYZ NextCrossVector { get; set; }

    /// <summary>
    /// Gets or sets the original midpoint of the curve
    /// </summary>
    public XYZ OriginMidPoint { get; set; }

    /// <summary>
    /// Gets or sets the angle between current and previous curve vectors
    /// </summary>
    public double PrevAngle { get; set; }

    /// <summary>
    /// Gets or sets the angle between current and next curve vectors
    /// </summary>
    public double NextAngle { get; set; }

    /// <summary>
    /// Gets or sets whether an offset is needed for this curve
    /// </summary>
    public bool AddOffset { get; set; }

    /// <summary>
    /// Gets or sets the position name indicating which side of the structure this curve is on
    /// </summary>
    public PositionName Side { get; set; }

    /// <summary>
    /// Indicates whether this is the first curve in a path
    /// </summary>
    public bool IsFirst { get; set; }

    /// <summary>
    /// Indicates whether this is the last curve in a path
    /// </summary>
    public bool IsLast { get; set; }

    /// <summary>
    /// Indicates if this curve requires a bend at its start point
    /// </summary>
    public bool BendAtStart { get; set; }

    /// <summary>
    /// Indicates if this curve requires a bend at its end point
    /// </summary>
    public bool BendAtEnd { get; set; }

    /// <summary>
    /// Creates a copy of this RebarCurve instance
    /// </summary>
    /// <returns>A new RebarCurve instance with copied values</returns>
    public RebarCurve Clone()
    {
        // Only the curve is cloned, so edits to the copy's Curve leave the source path untouched.
        // The XYZ vectors and midpoint are shared references, which is harmless because XYZ values
        // cannot be changed after creation. Enum, bool and double members are copied by value. If
        // Curve is null, the Clone call throws NullReferenceException, so set it before cloning.
        return new RebarCurve
        {
            Curve = Curve.Clone(),
            CurVector = CurVector,
            PrevVector = PrevVector,
            NextVector = NextVector,
            CrossVector = CrossVector,
            PrevCrossVector = PrevCrossVector,
            NextCrossVector = NextCrossVector,
            OriginMidPoint = OriginMidPoint,
            PrevAngle = PrevAngle,
            NextAngle = NextAngle,
            AddOffset = AddOffset,
            Side = Side,
            IsFirst = IsFirst,
            IsLast = IsLast,
            BendAtStart = BendAtStart,
            BendAtEnd = BendAtEnd
        };
    }

    /// <summary>
    /// Explicit interface member, so callers holding an ICloneable get the same copy while direct
    /// callers get a typed RebarCurve without a cast.
    /// </summary>
    object ICloneable.Clone() => Clone();
}
