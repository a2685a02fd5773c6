using System;

namespace SolleRen.Utilities
{
    /// <summary>
    /// Comparisons of lengths and angles (feet, radians) with a fixed tolerance, so that float noise
    /// from geometry computations does not decide a test.
    /// </summary>
    public static partial class DoubleUtilities
    {
        public const double Tolerance = 1e-6;

        public static bool IsZero(this double value)
        {
            return Math.Abs(value) < Tolerance;
        }

        public static bool IsDoublesEqual(this double value1, double value2)
        {
            return Math.Abs(value1 - value2) < Tolerance;
        }

        public static bool IsMoreOrEqual(this double value1, double value2)
        {
            return value1 > value2 || IsDoublesEqual(value1, value2);
        }

        public static bool IsLessOrEqual(this double value1, double value2)
        {
            return value1 < value2 || IsDoublesEqual(value1, value2);
        }

        public static bool IsLessAndNotEqual(this double value1, double value2)
        {
            return value1 < value2 && !IsDoublesEqual(value1, value2);
        }

        public static bool IsMoreThenZero(this double value)
        {
            return value > 0 && !IsZero(value);
        }

        /// <summary>
        /// True when the value lies between the two bounds, bounds included, whichever is the larger.
        /// </summary>
        public static bool IsBetween(this double value, double bound1, double bound2)
        {
            return IsMoreOrEqual(value, Math.Min(bound1, bound2)) && IsLessOrEqual(value, Math.Max(bound1, bound2));
        }
    }
}
