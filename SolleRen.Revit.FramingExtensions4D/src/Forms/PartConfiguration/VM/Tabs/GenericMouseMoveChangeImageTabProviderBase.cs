/*
 * Gives a tab whose tag, caption, image folder and file-name stem come from constructor arguments,
 * then shows the default 2D and 3D images built from them.
 */
namespace SolleRen.Revit.FramingExtensions4D.Forms.PartConfiguration.VM.Tabs
{
    public class GenericMouseMoveChangeImageTabProviderBase : SolleRen.Revit.FramingExtensions4D.Forms.PartConfiguration.VM.Tabs.MouseMoveChangeImageTabBase
    {
        public GenericMouseMoveChangeImageTabProviderBase(string tag, string displayName, string baseImagePath, string baseImageName)
        {
            TAG = tag;
            DisplayName = displayName;
            BaseImagePath = baseImagePath;
            BaseImageName = baseImageName;
            SetDefaultImages();
        }
    }
}
