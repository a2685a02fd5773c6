namespace Ac.WpfControls
{
    /// <summary>
    /// The integer spin box of these controls. The tools only construct it, so that this assembly
    /// is loaded before their windows' XAML looks for it; no window here places it, so it holds
    /// nothing else.
    /// </summary>
    public class IntegerUpDown
    {
    }
}
