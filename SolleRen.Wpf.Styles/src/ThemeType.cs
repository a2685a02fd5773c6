namespace SolleRen.Wpf.Styles;

/// <summary>
/// The themes that have their own resource set in AvailableThemeResources.
/// </summary>
public enum ThemeType
{
    Light,
    Dark
}
