/*
 * Merges a XAML resource dictionary of reinforcement tab templates (wall, beam, column or
 * additional) into a TreeConfigMainWindow's resources. Each method builds one dictionary from a
 * pack URI and appends it to the window's merged dictionaries, so the window's own resources stay
 * in place. Nothing checks for an existing entry, so a method called twice on the same window adds
 * its dictionary twice.
 */
using System;
using SolleRen.CommonControls.UI.TreeConfiguration;
using System.Windows;

public static class TreeConfigWindowHelperRebar
{
    public static void SetWallTemplateDictionaries(TreeConfigMainWindow window)
    {
        // The pack URI resolves inside the SolleRen.Revit.ReinforcementTools assembly, so the XAML
        // must stay in that assembly at this folder path.
        var dict1 = new ResourceDictionary { Source = new Uri("pack://application:,,,/SolleRen.Revit.ReinforcementTools;component\\View\\Wall\\WallReinforcementTabTemplates.xaml", UriKind.RelativeOrAbsolute) };
        // Setting Source loads the XAML, and a bad path throws here and not later. For equal keys,
        // a dictionary merged later takes precedence over one merged earlier.
        window.Resources.MergedDictionaries.Add(dict1);
    }

    public static void SetBeamTemplateDictionaries(TreeConfigMainWindow window)
    {
        var dict1 = new ResourceDictionary { Source = new Uri("pack://application:,,,/SolleRen.Revit.ReinforcementTools;component\\View\\Beam\\BeamReinforcementTabTemplates.xaml", UriKind.RelativeOrAbsolute) };
        window.Resources.MergedDictionaries.Add(dict1);
    }

    public static void SetColumnTemplateDictionaries(TreeConfigMainWindow window)
    {
        var dict1 = new ResourceDictionary { Source = new Uri("pack://application:,,,/SolleRen.Revit.ReinforcementTools;component\\View\\Column\\ColumnReinforcementTabTemplates.xaml", UriKind.RelativeOrAbsolute) };
        window.Resources.MergedDictionaries.Add(dict1);
    }

    public static void SetAdditionalTemplateDictionaries(TreeConfigMainWindow window)
    {
        var dict1 = new ResourceDictionary { Source = new Uri("pack://application:,,,/SolleRen.Revit.ReinforcementTools;component\\View\\Additional\\AdditionalReinforcementTabTemplates.xaml", UriKind.RelativeOrAbsolute) };
        window.Resources.MergedDictionaries.Add(dict1);
    }
}
