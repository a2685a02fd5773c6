// Stand-in for Revit's API: XYZ and UV, immutable points and vectors (internal units are feet).
using System;
using System.Globalization;

namespace Autodesk.Revit.DB
{
    public partial class XYZ
    {
        public XYZ() { }

        public XYZ(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public static XYZ Zero => new XYZ(0, 0, 0);
        public static XYZ BasisX => new XYZ(1, 0, 0);
        public static XYZ BasisY => new XYZ(0, 1, 0);
        public static XYZ BasisZ => new XYZ(0, 0, 1);

        public double X { get; }
        public double Y { get; }
        public double Z { get; }

        public double this[int idx] => idx == 0 ? X : idx == 1 ? Y : idx == 2 ? Z : throw new ArgumentOutOfRangeException(nameof(idx));

        public static XYZ operator +(XYZ a, XYZ b) => new XYZ(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        public static XYZ operator -(XYZ a, XYZ b) => new XYZ(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        public static XYZ operator -(XYZ a) => new XYZ(-a.X, -a.Y, -a.Z);
        public static XYZ operator *(XYZ a, double value) => new XYZ(a.X * value, a.Y * value, a.Z * value);
        public static XYZ operator *(double value, XYZ a) => a * value;
        public static XYZ operator /(XYZ a, double value) => new XYZ(a.X / value, a.Y / value, a.Z / value);

        public XYZ Add(XYZ source) => this + source;
        public XYZ Subtract(XYZ source) => this - source;
        public XYZ Multiply(double value) => this * value;
        public XYZ Divide(double value) => this / value;
        public XYZ Negate() => -this;

        public double GetLength() => Math.Sqrt(X * X + Y * Y + Z * Z);
        public double DotProduct(XYZ source) => X * source.X + Y * source.Y + Z * source.Z;
        public XYZ CrossProduct(XYZ source) =>
            new XYZ(Y * source.Z - Z * source.Y, Z * source.X - X * source.Z, X * source.Y - Y * source.X);
        public double DistanceTo(XYZ source) => (this - source).GetLength();

        /// <summary>The unit vector of this one; a zero-length vector stays zero.</summary>
        public XYZ Normalize()
        {
            var length = GetLength();
            return length < 1.0e-300 ? new XYZ(0, 0, 0) : this / length;
        }

        public bool IsZeroLength() => GetLength() < 1.0e-9;
        public bool IsUnitLength() => Math.Abs(GetLength() - 1.0) < 1.0e-9;

        /// <summary>The angle between the two vectors, from 0 to PI.</summary>
        public double AngleTo(XYZ source)
        {
            var a = Normalize();
            var b = source.Normalize();
            return Math.Atan2(a.CrossProduct(b).GetLength(), a.DotProduct(b));
        }

        /// <summary>The angle from this vector to right, counterclockwise about normal, both projected to the plane of normal; from 0 to 2 PI.</summary>
        public double AngleOnPlaneTo(XYZ right, XYZ normal)
        {
            var n = normal.Normalize();
            var a = (this - n * DotProduct(n)).Normalize();
            var b = (right - n * right.DotProduct(n)).Normalize();
            var angle = Math.Atan2(n.DotProduct(a.CrossProduct(b)), a.DotProduct(b));
            if (angle < 0) angle += 2 * Math.PI;
            return angle >= 2 * Math.PI ? 0.0 : angle;
        }

        public bool IsAlmostEqualTo(XYZ source, double tolerance) =>
            Math.Abs(X - source.X) <= tolerance && Math.Abs(Y - source.Y) <= tolerance && Math.Abs(Z - source.Z) <= tolerance;

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F9}, {1:F9}, {2:F9})", X, Y, Z);
    }

    public partial class UV
    {
        public UV() { }

        public UV(double u, double v)
        {
            U = u;
            V = v;
        }

        public static UV Zero => new UV(0, 0);

        public double U { get; }
        public double V { get; }

        public double this[int idx] => idx == 0 ? U : idx == 1 ? V : throw new ArgumentOutOfRangeException(nameof(idx));

        public static UV operator +(UV a, UV b) => new UV(a.U + b.U, a.V + b.V);
        public static UV operator -(UV a, UV b) => new UV(a.U - b.U, a.V - b.V);
        public static UV operator -(UV a) => new UV(-a.U, -a.V);
        public static UV operator *(UV a, double value) => new UV(a.U * value, a.V * value);
        public static UV operator *(double value, UV a) => a * value;
        public static UV operator /(UV a, double value) => new UV(a.U / value, a.V / value);

        public UV Add(UV source) => this + source;
        public UV Subtract(UV source) => this - source;
        public UV Multiply(double value) => this * value;
        public UV Divide(double value) => this / value;
        public UV Negate() => -this;

        public double GetLength() => Math.Sqrt(U * U + V * V);
        public double DotProduct(UV source) => U * source.U + V * source.V;
        public double CrossProduct(UV source) => U * source.V - V * source.U;
        public double DistanceTo(UV source) => (this - source).GetLength();

        public UV Normalize()
        {
            var length = GetLength();
            return length < 1.0e-300 ? new UV(0, 0) : this / length;
        }

        public bool IsZeroLength() => GetLength() < 1.0e-9;
        public bool IsUnitLength() => Math.Abs(GetLength() - 1.0) < 1.0e-9;

        public double AngleTo(UV source)
        {
            var angle = Math.Atan2(CrossProduct(source), DotProduct(source));
            return angle < 0 ? angle + 2 * Math.PI : angle;
        }

        public bool IsAlmostEqualTo(UV source) => IsAlmostEqualTo(source, 1.0e-9);

        public bool IsAlmostEqualTo(UV source, double tolerance) =>
            Math.Abs(U - source.U) <= tolerance && Math.Abs(V - source.V) <= tolerance;

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F9}, {1:F9})", U, V);
    }
}
