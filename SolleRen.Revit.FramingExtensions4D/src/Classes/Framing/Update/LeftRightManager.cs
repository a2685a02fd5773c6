namespace SolleRen.Revit.FramingExtensions4D.Classes.Framing.Update
{
    /// <summary>
    /// Odpowiada za określanie warunków lewej i prawej segmentacji
    /// </summary>
    public class LeftRightManager
    {
        private int _leftSegmentsCount;
        private int _rightSegmentsCount;

        public LeftRightManager(int leftSegmentsCount, int rightSegmentsCount)
        {
            _leftSegmentsCount = leftSegmentsCount;
            _rightSegmentsCount = rightSegmentsCount;
        }

        /// <summary>
        /// Sprawdza czy to jest pojedynczy segment górny lub dolny
        /// </summary>
        public bool IsTopOrBottomSegmentSingleOne()
        {
            try
            {
                // True only when exactly one side holds one segment and the other holds none; one
                // segment on each side gives false.
                if (_leftSegmentsCount == 1 && _rightSegmentsCount == 0)
                {
                    return true;
                }

                if (_leftSegmentsCount == 0 && _rightSegmentsCount == 1)
                {
                    return true;
                }
            }
            catch
            {
            }

            // Every other pair of counts returns false, including zero on both sides, negative
            // counts, and more than one segment on either side.
            return false;
        }
    }
}
