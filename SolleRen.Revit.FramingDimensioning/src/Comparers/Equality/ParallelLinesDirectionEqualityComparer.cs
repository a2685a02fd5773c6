/*
 * Groups Revit lines by direction alone: two lines count as equal when a parallel-vector comparer
 * accepts their Direction vectors, so position and length are ignored. The constructor sets up
 * that comparer through Initialize.
 */
namespace SolleRen.Revit.FramingDimensioning.BusinessLogic.Comparers.Equality;

using Autodesk.Revit.DB;

using System.Collections.Generic;

public class ParallelLinesDirectionEqualityComparer : IEqualityComparer<Line> {
    #region Private fields
    private IEqualityComparer<XYZ> _parallelVectorEqualityComparer;
    #endregion

    #region Constructors
    public ParallelLinesDirectionEqualityComparer() {
        Initialize();
    }
    #endregion


    #region Public methods
    /// <summary>
    /// Creates a new vector comparer; Equals and GetHashCode both read this field, so it must be
    /// set before either runs.
    /// </summary>
    public void Initialize() {
        _parallelVectorEqualityComparer = new ParallelVectorEqualityComparer();
    }
    #endregion  


    #region IEqualityComparer<Line> implementation
    public bool Equals(
        Line line1,
        Line line2) {
        //// 1. Проверяем направление на паралильность
        if(!_parallelVectorEqualityComparer.Equals( line1.Direction, line2.Direction ) )
            return false;
        return true;
    }

    /// <summary>
    /// Hashes only the Direction, through the same comparer Equals uses.
    /// </summary>
    public int GetHashCode(Line line) {
        return _parallelVectorEqualityComparer.GetHashCode(line.Direction);
    }
    #endregion
}
