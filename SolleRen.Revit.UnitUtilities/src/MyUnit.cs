using System;
using System.Globalization;
using Autodesk.Revit.DB;

namespace SolleRen.Revit.UnitUtilities
{
    /// <summary>
    /// Lengths as the user types them.
    /// </summary>
    public static class MyUnit
    {
        /// <summary>
        /// Reads a length typed by the user — a number, with a point or a comma, optionally followed by a unit (mm,
        /// cm, m, ft or ', in or ") — and returns it in Revit's internal unit, feet. A number without a unit is in
        /// the document's display unit of length; unitChanged tells whether the text named another unit. Text that
        /// is no length throws a FormatException.
        /// </summary>
        public static double ConvertLengthToApiFromVisibleStringValue(string value, Document doc, ref bool unitChanged)
        {
            string text = (value ?? string.Empty).Trim();
            int numberEnd = text.Length;
            while (numberEnd > 0 && !char.IsDigit(text[numberEnd - 1]))
            {
                numberEnd--;
            }
            double number = double.Parse(text.Substring(0, numberEnd).Trim().Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture);

            ForgeTypeId displayUnit = doc.GetUnits().GetFormatOptions(SpecTypeId.Length).GetUnitTypeId();
            ForgeTypeId unit;
            switch (text.Substring(numberEnd).Trim().ToLowerInvariant())
            {
                case "": unit = displayUnit; break;
                case "mm": unit = UnitTypeId.Millimeters; break;
                case "cm": unit = UnitTypeId.Centimeters; break;
                case "m": unit = UnitTypeId.Meters; break;
                case "ft": case "'": unit = UnitTypeId.Feet; break;
                case "in": case "\"": unit = UnitTypeId.Inches; break;
                default: throw new FormatException("The text names no known unit of length.");
            }
            unitChanged = unit != displayUnit;
            return UnitUtils.ConvertToInternalUnits(number, unit);
        }
    }
}
