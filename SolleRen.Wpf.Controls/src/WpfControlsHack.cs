/*
 * Declares a public class with no members, so it adds no behavior of its own.
 */
namespace SolleRen.Wpf.Controls
{
    public class WpfControlsHack
    {
    }
}
