// Stand-in for Revit's API: Line (parameter = distance along Direction from its origin) and Arc (parameter = angle from XDirection towards YDirection).
using System;
using Autodesk.Revit.Exceptions;

namespace Autodesk.Revit.DB
{
    public partial class Line : Curve
    {
        private XYZ _origin;
        private XYZ _direction;

        internal Line(XYZ origin, XYZ unitDirection, double startParameter, double endParameter, bool bound)
        {
            _origin = origin;
            _direction = unitDirection;
            StartParameter = startParameter;
            EndParameter = endParameter;
            Bound = bound;
        }

        /// <summary>A bound line without Revit's short-curve check (for pieces the stand-in computes itself).</summary>
        internal static Line Between(XYZ endpoint1, XYZ endpoint2)
        {
            var length = endpoint1.DistanceTo(endpoint2);
            return new Line(endpoint1, (endpoint2 - endpoint1) / length, 0.0, length, true);
        }

        public static Line CreateBound(XYZ endpoint1, XYZ endpoint2)
        {
            if (endpoint1 == null || endpoint2 == null) throw new ArgumentNullException(endpoint1 == null ? nameof(endpoint1) : nameof(endpoint2));
            if (endpoint1.DistanceTo(endpoint2) < ShortCurveTolerance)
                throw new ArgumentsInconsistentException("Curve length is too small for Revit's tolerance (as identified by Application.ShortCurveTolerance).");
            return Between(endpoint1, endpoint2);
        }

        public static Line CreateUnbound(XYZ origin, XYZ direction)
        {
            if (direction.IsZeroLength()) throw new ArgumentsInconsistentException("The direction is a zero-length vector.");
            return new Line(origin, direction.Normalize(), 0.0, 0.0, false);
        }

        /// <summary>The start point of a bound line, else the line's origin.</summary>
        public XYZ Origin => Bound ? PointAt(StartParameter) : _origin;

        public XYZ Direction => _direction;

        internal override XYZ PointAt(double parameter) => _origin + _direction * parameter;

        internal override XYZ DerivativeAt(double parameter, int order) => order == 1 ? _direction : XYZ.Zero;

        internal override Curve Copy() => new Line(_origin, _direction, StartParameter, EndParameter, Bound);

        internal override Curve TransformedCopy(Transform transform)
        {
            var d = transform.OfVector(_direction);
            var scale = d.GetLength();
            return new Line(transform.OfPoint(_origin), d / scale, StartParameter * scale, EndParameter * scale, Bound);
        }

        internal override Curve ReversedCopy() => new Line(_origin, -_direction, -EndParameter, -StartParameter, Bound);

        internal override double ClosestParameterUnbound(XYZ point) => (point - _origin).DotProduct(_direction);
    }

    public partial class Arc : Curve
    {
        private XYZ _center;
        private XYZ _xDirection;
        private XYZ _yDirection;
        private double _radius;

        internal Arc(XYZ center, double radius, XYZ unitX, XYZ unitY, double startAngle, double endAngle, bool bound)
        {
            _center = center;
            _radius = radius;
            _xDirection = unitX;
            _yDirection = unitY;
            StartParameter = startAngle;
            EndParameter = endAngle;
            Bound = bound;
        }

        /// <summary>The arc from end0 through pointOnArc to end1.</summary>
        public static Arc Create(XYZ end0, XYZ end1, XYZ pointOnArc)
        {
            var n = (pointOnArc - end0).CrossProduct(end1 - pointOnArc);
            if (n.GetLength() < 1.0e-12 || end0.DistanceTo(end1) < ShortCurveTolerance)
                throw new ArgumentsInconsistentException("The points are collinear or too close to define an arc.");
            n = n.Normalize();
            // The center is where the perpendicular bisectors of the two chords meet, in the plane of the three points.
            var a = end0 - pointOnArc;
            var b = end1 - pointOnArc;
            var axb = a.CrossProduct(b);
            var center = pointOnArc + (b * a.DotProduct(a) - a * b.DotProduct(b)).CrossProduct(axb) / (2 * axb.DotProduct(axb));
            var radius = center.DistanceTo(end0);
            var x = (end0 - center).Normalize();
            var y = n.CrossProduct(x);
            var sweep = (end0 - center).AngleOnPlaneTo(end1 - center, n);
            return new Arc(center, radius, x, y, 0.0, sweep, true);
        }

        public static Arc Create(Plane plane, double radius, double startAngle, double endAngle) =>
            Create(plane.Origin, radius, startAngle, endAngle, plane.XVec, plane.YVec);

        public static Arc Create(XYZ center, double radius, double startAngle, double endAngle, XYZ xAxis, XYZ yAxis)
        {
            if (radius <= 0 || radius * (endAngle - startAngle) < ShortCurveTolerance || endAngle - startAngle > 2 * Math.PI + 1.0e-9)
                throw new ArgumentsInconsistentException("The radius or the angles do not define a valid arc.");
            var x = xAxis.Normalize();
            var y = (yAxis - x * yAxis.DotProduct(x)).Normalize();
            return new Arc(center, radius, x, y, startAngle, endAngle, true);
        }

        public XYZ Center => _center;
        public double Radius => _radius;
        public XYZ Normal => _xDirection.CrossProduct(_yDirection);
        public XYZ XDirection => _xDirection;
        public XYZ YDirection => _yDirection;

        public override bool IsCyclic => true;
        public override double Period => 2 * Math.PI;

        internal override XYZ PointAt(double parameter) =>
            _center + (_xDirection * Math.Cos(parameter) + _yDirection * Math.Sin(parameter)) * _radius;

        internal override XYZ DerivativeAt(double parameter, int order)
        {
            var c = Math.Cos(parameter);
            var s = Math.Sin(parameter);
            switch (order % 4)
            {
                case 1: return (_xDirection * -s + _yDirection * c) * _radius;
                case 2: return (_xDirection * -c + _yDirection * -s) * _radius;
                case 3: return (_xDirection * s + _yDirection * -c) * _radius;
                default: return (_xDirection * c + _yDirection * s) * _radius;
            }
        }

        internal override Curve Copy() => new Arc(_center, _radius, _xDirection, _yDirection, StartParameter, EndParameter, Bound);

        internal override Curve TransformedCopy(Transform transform)
        {
            var x = transform.OfVector(_xDirection);
            var y = transform.OfVector(_yDirection);
            var scale = x.GetLength();
            return new Arc(transform.OfPoint(_center), _radius * scale, x / scale, y / scale, StartParameter, EndParameter, Bound);
        }

        internal override Curve ReversedCopy()
        {
            // Running backwards means turning about the opposite normal: x stays at the angle that was the end.
            var x = (PointAt(EndParameter) - _center).Normalize();
            var y = (-Normal).CrossProduct(x);
            return new Arc(_center, _radius, x, y, 0.0, EndParameter - StartParameter, Bound);
        }

        internal override double ClosestParameterUnbound(XYZ point)
        {
            var v = point - _center;
            var angle = Math.Atan2(v.DotProduct(_yDirection), v.DotProduct(_xDirection));
            return NormalizeAngle(angle);
        }

        /// <summary>The angle moved by whole turns into [StartParameter, StartParameter + 2 PI), or just below the start when within a hair of it.</summary>
        internal double NormalizeAngle(double angle)
        {
            while (angle < StartParameter - 1.0e-9) angle += 2 * Math.PI;
            while (angle >= StartParameter + 2 * Math.PI - 1.0e-9) angle -= 2 * Math.PI;
            // An angle past the end and closer to the start (going round) belongs just before the start.
            if (Bound && angle > EndParameter && angle - EndParameter > StartParameter + 2 * Math.PI - angle)
                angle -= 2 * Math.PI;
            return angle;
        }

        internal override int TessellationCount() => GeometryKernel.ArcSegmentCount(_radius, EndParameter - StartParameter);
    }
}
