/*
 * Plain tree-window tab that only stores the given tag and caption, without the image switching of
 * the other tabs.
 */
namespace SolleRen.Revit.FramingExtensions4D.Forms.PartConfiguration.VM.Tabs
{
    public class TreeWindowTab : SolleRen.CommonControls.UI.TreeConfiguration.Classes.TreeViewTabProviderBase
    {

        public TreeWindowTab(string displayName,string tag)
        {
            TAG = tag;
            DisplayName= displayName;
        }
    }
}
