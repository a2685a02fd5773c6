/*
 * Supplies localized display texts for the Revit FabricSheetAlignment values. It extends
 * LocalizedEnum with that enum type and overrides the text lookup.
 */
using System;
using SolleRen.Revit.FramingExtensions4D.Forms.MarkupExtensions;

namespace SolleRen.Revit.ReinforcementTools.Converters
{
    public class HorFabricAlignmentEnumConverter : LocalizedEnum
    {
        public HorFabricAlignmentEnumConverter() : base(typeof(Autodesk.Revit.DB.Structure.FabricSheetAlignment)) { }
        /// <summary>
        /// Accepts either an enum value or its name, because the value is parsed from its string
        /// form. Null gives an empty string, and text naming no member makes Enum.Parse throw,
        /// since nothing here catches it.
        /// </summary>
        public override string GetMultilanguageString(Object enumValue)
        {
            if (enumValue != null)
            {
                switch ((Autodesk.Revit.DB.Structure.FabricSheetAlignment)Enum.Parse(typeof(Autodesk.Revit.DB.Structure.FabricSheetAlignment), enumValue.ToString()))
                {
                    case Autodesk.Revit.DB.Structure.FabricSheetAlignment.FromStart:
                        // Each case passes a resource key together with an English text to the
                        // localization provider.
                        return SolleRen.Revit.ReinforcementTools.ConfigUtilities.LocalizedResourcePathProvider.GetLocalizedString("labelFromStart", "From start");
                    case Autodesk.Revit.DB.Structure.FabricSheetAlignment.FromEnd:
                        return SolleRen.Revit.ReinforcementTools.ConfigUtilities.LocalizedResourcePathProvider.GetLocalizedString("labelFromEnd", "From end");
                    case Autodesk.Revit.DB.Structure.FabricSheetAlignment.FromBoth:
                        return SolleRen.Revit.ReinforcementTools.ConfigUtilities.LocalizedResourcePathProvider.GetLocalizedString("labelFromBoth", "From both");
                    case Autodesk.Revit.DB.Structure.FabricSheetAlignment.None:
                        return SolleRen.Revit.ReinforcementTools.ConfigUtilities.LocalizedResourcePathProvider.GetLocalizedString("labelNone", "None");
                    // A numeric value outside the named members parses successfully, lands here
                    // and shows as empty.
                    default:
                        return string.Empty;
                }
            }
            return string.Empty;
        }
    }


}
