/*
 * Image tab whose constructor sets the same tag, caption key, image folder and base name as
 * ElementIdNameConfigTab, so TAG does not tell the two apart. They differ only in the settings
 * type that their RefreshTabImages method accepts.
 */
using SolleRen.Revit.FramingExtensions4D.Classes.CNC.ExportConfig;
using SolleRen.Revit.FramingExtensions4D.Classes.Utils;

namespace SolleRen.Revit.FramingExtensions4D.Forms.PartConfiguration.VM.Tabs.Cnc
{
    public class ElementNamingConfigTab : MouseMoveChangeImageTabBase
    {
        public ElementNamingConfigTab()
        {
            TAG = "ElementIdNameConfigTab";
            DisplayName = FramingLocalizationUtils.GetString("globalCaptionElementIdentification","Element Identification");
            BaseImagePath = "pack://application:,,,/SolleRen.Revit.FramingExtensions4D;component\\Forms\\PartConfiguration\\Resources\\Images\\Tabs\\CNC\\";
            BaseImageName = "CNC_Mark_Tab";
            SetDefaultImages();
        }

        public void RefreshTabImages(AdvancedConfigVM settings)
        {
        }
    }
}
