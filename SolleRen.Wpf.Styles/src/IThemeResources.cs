namespace SolleRen.Wpf.Styles;

/// <summary>
/// One set of style resources that AvailableThemeResources keeps: the common set or the set of one theme.
/// </summary>
public interface IThemeResources
{
}
