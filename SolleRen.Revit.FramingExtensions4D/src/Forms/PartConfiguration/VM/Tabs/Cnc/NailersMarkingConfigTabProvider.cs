/*
 * Image tab whose caption is looked up under the nailers marking key, with "Position Marking" as
 * the default string. Its constructor also sets the tag, the CNC tab image folder and the
 * NailersMarking_Tab base name, and it calls SetDefaultImages after all of them.
 */
using SolleRen.Revit.FramingExtensions4D.Classes.CNC.ExportConfig;
using SolleRen.Revit.FramingExtensions4D.Classes.Utils;

namespace SolleRen.Revit.FramingExtensions4D.Forms.PartConfiguration.VM.Tabs.Cnc
{

    public class NailersMarkingConfigTabProvider : MouseMoveChangeImageTabBase
    {

        public NailersMarkingConfigTabProvider()
        {
            TAG = "NailersMarkingConfigTab";
            DisplayName = FramingLocalizationUtils.GetString("globalCaptionNailersMarking","Position Marking");
            BaseImagePath = "pack://application:,,,/SolleRen.Revit.FramingExtensions4D;component\\Forms\\PartConfiguration\\Resources\\Images\\Tabs\\CNC\\";
            BaseImageName = "NailersMarking_Tab";
            SetDefaultImages();
        }

        public void RefreshTabImages(AdvancedConfigVM settings)
        {
        }
    }
}
