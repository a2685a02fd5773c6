/*
 * Image tab for siding trimming settings. Its constructor sets the tag, a caption looked up by key
 * with "Siding Trimming" as the default, the CNC image folder and the SidingTrimming_Tab base
 * name. It then calls SetDefaultImages once those are in place.
 */
using SolleRen.Revit.FramingExtensions4D.Classes.CNC.ExportConfig;
using SolleRen.Revit.FramingExtensions4D.Classes.Utils;

namespace SolleRen.Revit.FramingExtensions4D.Forms.PartConfiguration.VM.Tabs.Cnc
{
    public class SidingTrimmingConfigTab : MouseMoveChangeImageTabBase
    {
        public SidingTrimmingConfigTab()
        {
            TAG = "SidingTrimmingConfigTab";
            DisplayName = FramingLocalizationUtils.GetString("globalCaptionSidingTrimming","Siding Trimming");
            BaseImagePath = "pack://application:,,,/SolleRen.Revit.FramingExtensions4D;component\\Forms\\PartConfiguration\\Resources\\Images\\Tabs\\CNC\\";
            BaseImageName = "SidingTrimming_Tab";
            SetDefaultImages();
        }
        public void RefreshTabImages(AdvancedConfigVM settings)
        {
        }

    }
}
