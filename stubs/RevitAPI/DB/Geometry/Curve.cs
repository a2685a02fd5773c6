// Stand-in for Revit's API: Curve, the parametric curve that Line and Arc derive from.
using System;
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public abstract partial class Curve : GeometryObject
    {
        /// <summary>Revit's short curve tolerance (Application.ShortCurveTolerance) in feet.</summary>
        internal const double ShortCurveTolerance = 0.00256026455729167;

        /// <summary>The distance under which two points of curves count as one in intersections.</summary>
        internal const double PointTolerance = 1.0e-7;

        internal double StartParameter;
        internal double EndParameter;
        internal bool Bound;

        public bool IsBound => Bound;

        public virtual bool IsCyclic => false;

        public virtual double Period => throw new InvalidOperationException("The curve is not cyclic.");

        /// <summary>The point at a raw parameter.</summary>
        internal abstract XYZ PointAt(double parameter);

        /// <summary>The derivative of the given order (1 to 3) at a raw parameter.</summary>
        internal abstract XYZ DerivativeAt(double parameter, int order);

        /// <summary>A copy of this curve with the same parameterization.</summary>
        internal abstract Curve Copy();

        internal abstract Curve TransformedCopy(Transform transform);

        internal abstract Curve ReversedCopy();

        /// <summary>The raw parameter of the point of the underlying unbound curve closest to point.</summary>
        internal abstract double ClosestParameterUnbound(XYZ point);

        public XYZ GetEndPoint(int index)
        {
            if (index != 0 && index != 1) throw new ArgumentOutOfRangeException(nameof(index));
            if (!Bound) throw new InvalidOperationException("The curve is unbound.");
            return PointAt(index == 0 ? StartParameter : EndParameter);
        }

        public double GetEndParameter(int index)
        {
            if (index != 0 && index != 1) throw new ArgumentOutOfRangeException(nameof(index));
            if (!Bound) throw new InvalidOperationException("The curve is unbound.");
            return index == 0 ? StartParameter : EndParameter;
        }

        public virtual double Length => Bound ? (EndParameter - StartParameter) * DerivativeAt(StartParameter, 1).GetLength() : double.PositiveInfinity;

        public double ApproximateLength => Length;

        public double ComputeRawParameter(double normalizedParameter)
        {
            if (!Bound) throw new InvalidOperationException("The curve is unbound.");
            return StartParameter + normalizedParameter * (EndParameter - StartParameter);
        }

        public XYZ Evaluate(double parameter, bool normalized) => PointAt(normalized ? ComputeRawParameter(parameter) : parameter);

        /// <summary>Origin: the point; BasisX: first derivative; BasisY: second derivative; BasisZ: their cross product.</summary>
        public Transform ComputeDerivatives(double parameter, bool normalized)
        {
            var raw = normalized ? ComputeRawParameter(parameter) : parameter;
            var scale = normalized ? EndParameter - StartParameter : 1.0;
            var t = Transform.Identity;
            t.Origin = PointAt(raw);
            t.BasisX = DerivativeAt(raw, 1) * scale;
            t.BasisY = DerivativeAt(raw, 2) * (scale * scale);
            t.BasisZ = t.BasisX.CrossProduct(t.BasisY);
            return t;
        }

        public bool IsInside(double parameter) => !Bound || (parameter >= StartParameter - 1.0e-9 && parameter <= EndParameter + 1.0e-9);

        /// <summary>The closest point of the curve (within its bounds) to point.</summary>
        public IntersectionResult Project(XYZ point)
        {
            var t = ClosestParameter(point);
            var p = PointAt(t);
            return new IntersectionResult { XYZPoint = p, Parameter = t, Distance = p.DistanceTo(point) };
        }

        public double Distance(XYZ point) => Project(point).Distance;

        internal double ClosestParameter(XYZ point)
        {
            var t = ClosestParameterUnbound(point);
            if (!Bound || IsInside(t)) return Bound ? Math.Max(StartParameter, Math.Min(EndParameter, t)) : t;
            return PointAt(StartParameter).DistanceTo(point) <= PointAt(EndParameter).DistanceTo(point) ? StartParameter : EndParameter;
        }

        public Curve CreateReversed() => ReversedCopy();

        public Curve CreateTransformed(Transform transform) => TransformedCopy(transform);

        public Curve Clone() => Copy();

        public void MakeUnbound() => Bound = false;

        /// <summary>Points along the curve, ends included; an arc is split finely enough that its chords stay within 1e-4 ft of it.</summary>
        public IList<XYZ> Tessellate()
        {
            if (!Bound) throw new InvalidOperationException("The curve is unbound.");
            var count = TessellationCount();
            var points = new List<XYZ>();
            for (var i = 0; i <= count; i++)
                points.Add(PointAt(StartParameter + (EndParameter - StartParameter) * i / count));
            return points;
        }

        internal virtual int TessellationCount() => 1;

        public SetComparisonResult Intersect(Curve curve) => Intersect(curve, out _);

        public SetComparisonResult Intersect(Curve curve, out IntersectionResultArray resultArray) =>
            CurveIntersector.Intersect(this, curve, out resultArray);

        /// <summary>
        /// The curve offset by offsetDist towards the cross product of its tangent with referenceVector
        /// (for a loop counterclockwise about referenceVector, a positive distance goes outwards).
        /// </summary>
        public Curve CreateOffset(double offsetDist, XYZ referenceVector) => CurveOffsetter.Offset(this, offsetDist, referenceVector);
    }
}
