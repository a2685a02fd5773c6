/*
 * A tab for the tree window, built from a display name and a tag that is stored in the base's TAG.
 */
using System.Windows;
using SolleRen.Revit.FramingExtensions4D.Forms.PartConfiguration.VM.Tabs;
using Prism.Commands;

namespace SolleRen.Revit.ReinforcementTools.View
{
    public class TreeWindowTabs : MouseMoveChangeImageTabBase
    {
        public TreeWindowTabs(string displayName, string tag)
        {
            this.TAG = tag;
            this.DisplayName = displayName;
        }
    }
}
