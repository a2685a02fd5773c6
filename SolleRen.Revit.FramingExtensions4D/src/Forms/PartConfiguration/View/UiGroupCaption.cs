using System.Windows;
using System.Windows.Controls;

namespace SolleRen.Revit.FramingExtensions4D.Forms.PartConfiguration.View
{
    /// <summary>
    /// Caption of a group of settings on a configuration tab. DisplayImage and
    /// DisplayImageSecondary name the pictures (2D and 3D) the tab shows while the mouse is over
    /// the group (see MouseMoveChangeImageTabBase).
    /// </summary>
    public class UiGroupCaption : GroupBox
    {
        public static readonly DependencyProperty DisplayImageProperty =
            DependencyProperty.Register(nameof(DisplayImage), typeof(string), typeof(UiGroupCaption), new PropertyMetadata(null));

        public static readonly DependencyProperty DisplayImageSecondaryProperty =
            DependencyProperty.Register(nameof(DisplayImageSecondary), typeof(string), typeof(UiGroupCaption), new PropertyMetadata(null));

        public string DisplayImage
        {
            get => (string)GetValue(DisplayImageProperty);
            set => SetValue(DisplayImageProperty, value);
        }

        public string DisplayImageSecondary
        {
            get => (string)GetValue(DisplayImageSecondaryProperty);
            set => SetValue(DisplayImageSecondaryProperty, value);
        }
    }
}
