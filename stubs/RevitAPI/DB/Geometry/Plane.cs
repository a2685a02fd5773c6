// Stand-in for Revit's API: Surface and Plane, the bounding boxes and the intersection results.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public abstract partial class Surface : APIObject
    {
        /// <summary>The closest point of the surface: its UV parameters and its (unsigned) distance.</summary>
        public abstract void Project(XYZ point, out UV uv, out double distance);
    }

    public partial class Plane : Surface
    {
        private Plane(XYZ origin, XYZ xVec, XYZ yVec)
        {
            Origin = origin;
            XVec = xVec;
            YVec = yVec;
            Normal = xVec.CrossProduct(yVec).Normalize();
        }

        public XYZ Origin { get; }
        public XYZ XVec { get; }
        public XYZ YVec { get; }
        public XYZ Normal { get; }

        public static Plane CreateByOriginAndBasis(XYZ origin, XYZ basisX, XYZ basisY)
        {
            var x = basisX.Normalize();
            var y = (basisY - x * basisY.DotProduct(x)).Normalize();
            if (x.IsZeroLength() || y.IsZeroLength()) throw new ArgumentException("The basis vectors must be non-zero and not parallel.");
            return new Plane(origin, x, y);
        }

        /// <summary>The plane through origin normal to normal; its X axis follows the arbitrary-axis rule (world X for a horizontal plane).</summary>
        public static Plane CreateByNormalAndOrigin(XYZ normal, XYZ origin)
        {
            var n = normal.Normalize();
            if (n.IsZeroLength()) throw new ArgumentException("The normal is a zero-length vector.", nameof(normal));
            var x = GeometryKernel.ArbitraryXAxis(n);
            return new Plane(origin, x, n.CrossProduct(x));
        }

        public override void Project(XYZ point, out UV uv, out double distance)
        {
            var v = point - Origin;
            uv = new UV(v.DotProduct(XVec), v.DotProduct(YVec));
            distance = Math.Abs(v.DotProduct(Normal));
        }
    }

    public partial class BoundingBoxUV : APIObject
    {
        public BoundingBoxUV() { }

        public BoundingBoxUV(double minU, double minV, double maxU, double maxV)
        {
            Min = new UV(minU, minV);
            Max = new UV(maxU, maxV);
        }

        public UV Min { get; set; } = new UV();
        public UV Max { get; set; } = new UV();
    }

    public partial class BoundingBoxXYZ : APIObject
    {
        public BoundingBoxXYZ() { }

        public XYZ Min { get; set; } = new XYZ();
        public XYZ Max { get; set; } = new XYZ();
        public Transform Transform { get; set; } = Transform.Identity;
        public bool Enabled { get; set; } = true;
    }

    public partial class IntersectionResult : APIObject
    {
        public XYZ XYZPoint { get; internal set; }
        public UV UVPoint { get; internal set; }
        public double Parameter { get; internal set; }
        public double Distance { get; internal set; }
    }

    public partial class IntersectionResultArray : APIObject, IEnumerable
    {
        private readonly List<IntersectionResult> _items = new List<IntersectionResult>();

        public IntersectionResultArray() { }

        public int Size => _items.Count;
        public bool IsEmpty => _items.Count == 0;
        [System.Runtime.CompilerServices.IndexerName("Element")]
        public IntersectionResult this[int index] => _items[index];
        public IntersectionResult get_Item(int index) => _items[index];
        public void Append(IntersectionResult item) => _items.Add(item);
        public void Clear() => _items.Clear();

        public IEnumerator GetEnumerator() => _items.GetEnumerator();
    }
}
