using System.Windows.Media;

namespace SolleRen.Wpf.Styles.Utilities
{
    public static class ColorUtils
    {
        /// <summary>
        /// A new brush painting the colour; it is frozen, so it can be shared between threads.
        /// </summary>
        public static SolidColorBrush SolidColorBrushFromColor(Color color)
        {
            var brush = new SolidColorBrush(color);
            brush.Freeze();
            return brush;
        }
    }
}
