namespace SolleRen.Wpf.Styles
{
    /// <summary>
    /// Creating one makes the runtime load this assembly (see SolleRen.Wpf.Preload.Preloader).
    /// </summary>
    public class WpfStylesPreload
    {
    }
}
