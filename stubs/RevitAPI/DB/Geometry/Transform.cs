// Stand-in for Revit's API: Transform, an affine map given by its origin and three basis vectors.
using System;

namespace Autodesk.Revit.DB
{
    public partial class Transform : APIObject
    {
        public Transform(Transform source)
        {
            Origin = source.Origin;
            BasisX = source.BasisX;
            BasisY = source.BasisY;
            BasisZ = source.BasisZ;
        }

        private Transform(XYZ origin, XYZ basisX, XYZ basisY, XYZ basisZ)
        {
            Origin = origin;
            BasisX = basisX;
            BasisY = basisY;
            BasisZ = basisZ;
        }

        public static Transform Identity => new Transform(XYZ.Zero, XYZ.BasisX, XYZ.BasisY, XYZ.BasisZ);

        public static Transform CreateTranslation(XYZ vector) => new Transform(vector, XYZ.BasisX, XYZ.BasisY, XYZ.BasisZ);

        /// <summary>The rotation by angle (radians, counterclockwise looking against axis) about the axis through the origin.</summary>
        public static Transform CreateRotation(XYZ axis, double angle) => CreateRotationAtPoint(axis, angle, XYZ.Zero);

        public static Transform CreateRotationAtPoint(XYZ axis, double angle, XYZ origin)
        {
            var k = axis.Normalize();
            if (k.IsZeroLength()) throw new ArgumentException("The axis is a zero-length vector.", nameof(axis));
            XYZ Rotate(XYZ v) => v * Math.Cos(angle) + k.CrossProduct(v) * Math.Sin(angle) + k * (k.DotProduct(v) * (1 - Math.Cos(angle)));
            var t = new Transform(XYZ.Zero, Rotate(XYZ.BasisX), Rotate(XYZ.BasisY), Rotate(XYZ.BasisZ));
            t.Origin = origin - t.OfVector(origin);
            return t;
        }

        public static Transform CreateReflection(Plane plane)
        {
            var n = plane.Normal;
            XYZ Reflect(XYZ v) => v - n * (2 * v.DotProduct(n));
            var t = new Transform(XYZ.Zero, Reflect(XYZ.BasisX), Reflect(XYZ.BasisY), Reflect(XYZ.BasisZ));
            t.Origin = n * (2 * n.DotProduct(plane.Origin));
            return t;
        }

        public XYZ Origin { get; set; }
        public XYZ BasisX { get; set; }
        public XYZ BasisY { get; set; }
        public XYZ BasisZ { get; set; }

        public XYZ get_Basis(int direction) => direction == 0 ? BasisX : direction == 1 ? BasisY : direction == 2 ? BasisZ
            : throw new ArgumentOutOfRangeException(nameof(direction));

        public void set_Basis(int direction, XYZ basis)
        {
            if (direction == 0) BasisX = basis;
            else if (direction == 1) BasisY = basis;
            else if (direction == 2) BasisZ = basis;
            else throw new ArgumentOutOfRangeException(nameof(direction));
        }

        public XYZ OfPoint(XYZ point) => Origin + OfVector(point);

        public XYZ OfVector(XYZ vec) => BasisX * vec.X + BasisY * vec.Y + BasisZ * vec.Z;

        public double Determinant => BasisX.DotProduct(BasisY.CrossProduct(BasisZ));

        public bool HasReflection => Determinant < 0;

        public double Scale => Math.Pow(Math.Abs(Determinant), 1.0 / 3.0);

        public bool IsIdentity => IsTranslation && Origin.IsAlmostEqualTo(XYZ.Zero);

        public bool IsTranslation =>
            BasisX.IsAlmostEqualTo(XYZ.BasisX) && BasisY.IsAlmostEqualTo(XYZ.BasisY) && BasisZ.IsAlmostEqualTo(XYZ.BasisZ);

        /// <summary>Whether the transform keeps angles (an orthogonal basis of equal lengths).</summary>
        public bool IsConformal
        {
            get
            {
                var s = BasisX.GetLength();
                return Math.Abs(BasisY.GetLength() - s) < 1.0e-9 && Math.Abs(BasisZ.GetLength() - s) < 1.0e-9
                    && Math.Abs(BasisX.DotProduct(BasisY)) < 1.0e-9 && Math.Abs(BasisY.DotProduct(BasisZ)) < 1.0e-9
                    && Math.Abs(BasisZ.DotProduct(BasisX)) < 1.0e-9;
            }
        }

        public Transform Inverse
        {
            get
            {
                var det = Determinant;
                if (Math.Abs(det) < 1.0e-300) throw new InvalidOperationException("The transform is not invertible.");
                // The rows of the inverse of the basis matrix are the cross products of its columns over the determinant.
                var r0 = BasisY.CrossProduct(BasisZ) / det;
                var r1 = BasisZ.CrossProduct(BasisX) / det;
                var r2 = BasisX.CrossProduct(BasisY) / det;
                var t = new Transform(XYZ.Zero, new XYZ(r0.X, r1.X, r2.X), new XYZ(r0.Y, r1.Y, r2.Y), new XYZ(r0.Z, r1.Z, r2.Z));
                t.Origin = -t.OfVector(Origin);
                return t;
            }
        }

        /// <summary>This transform applied after right.</summary>
        public Transform Multiply(Transform right) =>
            new Transform(OfPoint(right.Origin), OfVector(right.BasisX), OfVector(right.BasisY), OfVector(right.BasisZ));

        public static Transform operator *(Transform left, Transform right) => left.Multiply(right);

        public Transform ScaleBasis(double scale) => new Transform(Origin, BasisX * scale, BasisY * scale, BasisZ * scale);

        public Transform ScaleBasisAndOrigin(double scale) => new Transform(Origin * scale, BasisX * scale, BasisY * scale, BasisZ * scale);

        public bool AlmostEqual(Transform right) =>
            Origin.IsAlmostEqualTo(right.Origin) && BasisX.IsAlmostEqualTo(right.BasisX)
            && BasisY.IsAlmostEqualTo(right.BasisY) && BasisZ.IsAlmostEqualTo(right.BasisZ);
    }
}
