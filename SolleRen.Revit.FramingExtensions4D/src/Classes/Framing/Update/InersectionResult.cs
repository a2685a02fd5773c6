/*
 * Pairs a Revit XYZ intersection point with a boolean flag about protection-box elements; the
 * constructor sets both public fields, which stay writable afterwards.
 */
using Autodesk.Revit.DB;

namespace SolleRen.Revit.FramingExtensions4D.Classes.Framing.Update
{
    /// <summary>
    /// Reprezentuje wynik określania punktu przecięcia
    /// </summary>
    public class InersectionResult
    {
        public XYZ Point;

        public bool DoNotDeleteElementCreatedInThisPositionByOpeningProtectionBoxes;

        /// <summary>
        /// Stores both arguments as given, with no null check, so a null point is accepted.
        /// </summary>
        public InersectionResult(XYZ point, bool doNotDeleteElementCreatedInThisPositionByOpeningProtectionBoxes)
        {
            Point = point;

            DoNotDeleteElementCreatedInThisPositionByOpeningProtectionBoxes = doNotDeleteElementCreatedInThisPositionByOpeningProtectionBoxes;
        }
    }
}
