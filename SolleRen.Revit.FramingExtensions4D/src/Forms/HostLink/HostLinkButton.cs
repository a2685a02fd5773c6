using System.Windows.Controls;

namespace SolleRen.Revit.FramingExtensions4D.Forms.HostLink
{
    /// <summary>
    /// The button of a configuration window that shows or hides its host link panel: expanding it
    /// (IsExpanded) shows the panel bound to it.
    /// </summary>
    public class HostLinkButton : Expander
    {
        public HostLinkButton()
        {
        }

        public HostLinkButton(string caption) : this()
        {
            Header = caption;
        }
    }
}
