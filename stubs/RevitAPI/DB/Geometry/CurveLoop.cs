// Stand-in for Revit's API: CurveLoop (a chain of contiguous curves) and the CurveArray/CurveArrArray collections.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.Exceptions;

namespace Autodesk.Revit.DB
{
    public partial class CurveLoop : IEnumerable<Curve>, IDisposable
    {
        /// <summary>Revit's vertex tolerance (Application.VertexTolerance) in feet: ends closer than this are joined.</summary>
        internal const double VertexTolerance = 0.0005233832795;

        private readonly List<Curve> _curves = new List<Curve>();

        public CurveLoop() { }

        public static CurveLoop Create(IList<Curve> curves)
        {
            var loop = new CurveLoop();
            foreach (var curve in curves) loop.Append(curve);
            return loop;
        }

        public static CurveLoop CreateViaCopy(CurveLoop original) => Create(original._curves.Select(c => c.Clone()).ToList());

        public static CurveLoop CreateViaTransform(CurveLoop loop, Transform transform) =>
            Create(loop._curves.Select(c => c.CreateTransformed(transform)).ToList());

        /// <summary>
        /// The loop with each curve moved by offsetDist towards (tangent x normal) and rejoined at the new corners.
        /// A loop counterclockwise about normal grows for a positive distance and shrinks for a negative one.
        /// </summary>
        public static CurveLoop CreateViaOffset(CurveLoop original, double offsetDist, XYZ normal) =>
            CreateViaOffset(original, Enumerable.Repeat(offsetDist, original.NumberOfCurves()).ToList(), normal);

        public static CurveLoop CreateViaOffset(CurveLoop original, IList<double> offsetDists, XYZ normal)
        {
            if (offsetDists.Count != original.NumberOfCurves())
                throw new ArgumentsInconsistentException("There must be one offset distance for each curve.");
            return Create(CurveOffsetter.OffsetChain(original._curves, offsetDists, normal, !original.IsOpen()));
        }

        public void Append(Curve curve)
        {
            if (curve == null) throw new ArgumentNullException(nameof(curve));
            if (!curve.IsBound) throw new ArgumentsInconsistentException("The curve is unbound.");
            if (_curves.Count > 0)
            {
                var last = _curves[_curves.Count - 1].GetEndPoint(1);
                if (last.DistanceTo(curve.GetEndPoint(0)) > VertexTolerance)
                    throw new ArgumentsInconsistentException("This curve will make the loop discontinuous.");
                if (!IsOpen())
                    throw new ArgumentsInconsistentException("The loop is already closed.");
            }
            _curves.Add(curve);
        }

        public int NumberOfCurves() => _curves.Count;

        public double GetExactLength() => _curves.Sum(c => c.Length);

        public bool IsOpen() =>
            _curves.Count == 0 || _curves[_curves.Count - 1].GetEndPoint(1).DistanceTo(_curves[0].GetEndPoint(0)) > VertexTolerance;

        public void Flip()
        {
            var reversed = _curves.Select(c => c.CreateReversed()).Reverse().ToList();
            _curves.Clear();
            _curves.AddRange(reversed);
        }

        public void Transform(Transform transform)
        {
            for (var i = 0; i < _curves.Count; i++) _curves[i] = _curves[i].CreateTransformed(transform);
        }

        public bool HasPlane() => GeometryKernel.LoopPlaneNormal(_curves) != null;

        /// <summary>The plane of the loop; its normal makes the loop counterclockwise (right-hand rule), its origin is the start of the first curve.</summary>
        public Plane GetPlane()
        {
            var normal = GeometryKernel.LoopPlaneNormal(_curves);
            if (normal == null) throw new ArgumentsInconsistentException("The curve loop is not planar.");
            var first = _curves[0];
            var x = first.ComputeDerivatives(first.GetEndParameter(0), false).BasisX;
            x = (x - normal * x.DotProduct(normal)).Normalize();
            return Plane.CreateByOriginAndBasis(first.GetEndPoint(0), x, normal.CrossProduct(x));
        }

        public IEnumerator<Curve> GetEnumerator() => _curves.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public void Dispose() { }
    }

    public partial class CurveArray : APIObject, IEnumerable
    {
        private readonly List<Curve> _items = new List<Curve>();

        public CurveArray() { }

        public int Size => _items.Count;
        public bool IsEmpty => _items.Count == 0;

        [System.Runtime.CompilerServices.IndexerName("Element")]
        public Curve this[int index]
        {
            get => _items[index];
            set => _items[index] = value;
        }

        public Curve get_Item(int index) => _items[index];
        public void set_Item(int index, Curve item) => _items[index] = item;
        public void Append(Curve item) => _items.Add(item);
        public void Insert(Curve item, int index) => _items.Insert(index, item);
        public void Clear() => _items.Clear();

        public IEnumerator GetEnumerator() => _items.GetEnumerator();
    }

    public partial class CurveArrArray : APIObject, IEnumerable
    {
        private readonly List<CurveArray> _items = new List<CurveArray>();

        public CurveArrArray() { }

        public int Size => _items.Count;
        public bool IsEmpty => _items.Count == 0;

        [System.Runtime.CompilerServices.IndexerName("Element")]
        public CurveArray this[int index]
        {
            get => _items[index];
            set => _items[index] = value;
        }

        public CurveArray get_Item(int index) => _items[index];
        public void set_Item(int index, CurveArray item) => _items[index] = item;
        public void Append(CurveArray item) => _items.Add(item);
        public void Insert(CurveArray item, int index) => _items.Insert(index, item);
        public void Clear() => _items.Clear();

        public IEnumerator GetEnumerator() => _items.GetEnumerator();
    }
}
