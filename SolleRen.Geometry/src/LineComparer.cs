/*
 * Lets Revit lines serve as keys in hashed collections, deferring equality to LineUtils and
 * hashing the joined text of both endpoints, start first.
 */
using Autodesk.Revit.DB;
using System.Collections.Generic;

namespace SolleRen.Geometry
{
    public class LineComparer : IEqualityComparer<Line>
    {
        public bool Equals(Line x, Line y)
        {
            return LineUtils.AreLinesEqual(x, y);
        }

        public int GetHashCode(Line obj)
        {
            try
            {
                return (CurveUtils.GetEndPoint(obj, 0).ToString() + CurveUtils.GetEndPoint(obj, 1).ToString()).GetHashCode();
            }
            catch
            {
                //do nothing
            }
            // Any exception while reading or formatting an endpoint falls through to the line
            // object's own hash.
            return obj.GetHashCode();
        }
    }
}
