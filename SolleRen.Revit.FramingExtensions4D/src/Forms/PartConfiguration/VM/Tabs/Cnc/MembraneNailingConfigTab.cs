/*
 * Image tab for membrane nailing settings. Its constructor sets the tag, a localized caption with
 * a default string, the CNC tab image folder and the MembraneNailing_Tab base name, and it calls
 * SetDefaultImages only once those are in place. No group box caption is assigned.
 */
using SolleRen.Revit.FramingExtensions4D.Classes.CNC.ExportConfig;
using SolleRen.Revit.FramingExtensions4D.Classes.Utils;

namespace SolleRen.Revit.FramingExtensions4D.Forms.PartConfiguration.VM.Tabs.Cnc
{
    public class MembraneNailingConfigTab : MouseMoveChangeImageTabBase
    {
        public MembraneNailingConfigTab()
        {
            TAG = "MembraneNailingConfigTab";
            DisplayName = FramingLocalizationUtils.GetString("globalCaptionMembraneNailing","Membrane Nailing");
            BaseImagePath = "pack://application:,,,/SolleRen.Revit.FramingExtensions4D;component\\Forms\\PartConfiguration\\Resources\\Images\\Tabs\\CNC\\";
            BaseImageName = "MembraneNailing_Tab";
            SetDefaultImages();
        }

        public void RefreshTabImages(AdvancedConfigVM settings)
        {
        }
    }
}
