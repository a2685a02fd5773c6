namespace SolleRen.Revit.FramingDimensioning.BusinessLogic.Comparers.Equality;

using Autodesk.Revit.DB;

using System;
using System.Collections.Generic;

/// <summary>
/// Vectors are equal when they are parallel, pointing the same way or opposite ways; their lengths
/// do not count. A zero vector equals only another zero vector.
/// </summary>
public class ParallelVectorEqualityComparer : IEqualityComparer<XYZ> {
    private const double Tolerance = 1e-9;

    public bool Equals(XYZ vector1, XYZ vector2) {
        if (ReferenceEquals(vector1, vector2))
            return true;
        if (vector1 is null || vector2 is null)
            return false;
        double length1 = Length(vector1.X, vector1.Y, vector1.Z);
        double length2 = Length(vector2.X, vector2.Y, vector2.Z);
        if (length1 < Tolerance || length2 < Tolerance)
            return length1 < Tolerance && length2 < Tolerance;
        // The cross product of two parallel vectors is zero; its length over the product of the
        // lengths is the sine of the angle between them.
        double crossLength = Length(
            vector1.Y * vector2.Z - vector1.Z * vector2.Y,
            vector1.Z * vector2.X - vector1.X * vector2.Z,
            vector1.X * vector2.Y - vector1.Y * vector2.X);
        return crossLength / (length1 * length2) < Tolerance;
    }

    /// <summary>
    /// Hashes the unit vector turned to point the same way for both directions, rounded, so that
    /// parallel vectors share a hash (adding 0.0 turns a rounded -0.0 into 0.0, which hashes alike).
    /// </summary>
    public int GetHashCode(XYZ vector) {
        double length = Length(vector.X, vector.Y, vector.Z);
        if (length < Tolerance)
            return 0;
        double x = vector.X / length, y = vector.Y / length, z = vector.Z / length;
        bool flip = Math.Abs(x) > Tolerance ? x < 0 : Math.Abs(y) > Tolerance ? y < 0 : z < 0;
        if (flip) {
            x = -x;
            y = -y;
            z = -z;
        }
        unchecked {
            int hash = (Math.Round(x, 6) + 0.0).GetHashCode();
            hash = hash * 397 ^ (Math.Round(y, 6) + 0.0).GetHashCode();
            return hash * 397 ^ (Math.Round(z, 6) + 0.0).GetHashCode();
        }
    }

    private static double Length(double x, double y, double z) => Math.Sqrt(x * x + y * y + z * z);
}
