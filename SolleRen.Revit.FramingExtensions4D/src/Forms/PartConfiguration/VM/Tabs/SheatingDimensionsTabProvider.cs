/*
 * Sets up the sheathing-dimensions tab with a caption looked up by localization key, the
 * SheatingDimensions image folder and the SheathingDimensionsTree_Tab1 stem, which is also its
 * tag.
 */
using SolleRen.Revit.FramingExtensions4D;
using SolleRen.Revit.FramingExtensions4D.Forms.PartConfiguration.View;
using SolleRen.Revit.FramingExtensions4D.Forms.PartConfiguration.VM.Tabs;
using System.Text;

namespace SolleRen.Revit.FramingExtensions4D.Forms.PartConfiguration.VM.Tabs
{
    public class SheatingDimensionsTabProvider : SolleRen.Revit.FramingExtensions4D.Forms.PartConfiguration.VM.Tabs.MouseMoveChangeImageTabBase
    {


        public SheatingDimensionsTabProvider()
        {
            TAG = "SheathingDimensionsTree_Tab1";
            DisplayName = Ac.Mui.Localization.GetString("globalCaptionSheatingDimensions");
            BaseImagePath = @"pack://application:,,,/SolleRen.Revit.FramingExtensions4D;component\Forms\PartConfiguration\Resources\Images\Tabs\SheatingDimensions\";
            BaseImageName = "SheathingDimensionsTree_Tab1";
            // Must follow the assignments above, or the default paths would be built before the
            // folder and stem are set.
            SetDefaultImages();
        }

        /// <summary>
        /// Accepts the configuration but leaves the images as they are.
        /// </summary>
        public void RefreshTabImages(SheathingConfigurationVM settings)
        {

        }

    }
}
