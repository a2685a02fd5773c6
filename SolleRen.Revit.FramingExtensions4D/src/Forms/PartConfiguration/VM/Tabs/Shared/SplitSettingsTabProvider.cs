/*
 * Sets up the special-layout tab with a localized caption that falls back to "Special Layout", the
 * sheathing-layout image folder and the Sheathing_LayoutTree_Tab2 stem, then shows its default
 * images.
 */
using SolleRen.Revit.FramingExtensions4D.Classes.Utils;
using SolleRen.Revit.FramingExtensions4D.Forms.PartConfiguration.VM.Tabs;

namespace SolleRen.Revit.FramingExtensions4D.Forms.PartConfiguration.VM.Tabs.Shared
{
    public class SplitSettingsTabProvider : SolleRen.Revit.FramingExtensions4D.Forms.PartConfiguration.VM.Tabs.MouseMoveChangeImageTabBase
    {

        public SplitSettingsTabProvider()
        {
            TAG = "SplitSettingsTab";
            DisplayName = FramingLocalizationUtils.GetString("globalCaptionSpecialLayout", "Special Layout");
            BaseImagePath = @"pack://application:,,,/SolleRen.Revit.FramingExtensions4D;component\Forms\PartConfiguration\Resources\Images\Tabs\SheathingLayout\";
            BaseImageName = "Sheathing_LayoutTree_Tab2";
            SetDefaultImages();

        }

        /// <summary>
        /// Accepts the sheathing configuration but leaves the images as they are, whatever is
        /// passed.
        /// </summary>
        public void RefreshTabImages(SheathingConfigurationVM settings)
        {

        }
    }
}
