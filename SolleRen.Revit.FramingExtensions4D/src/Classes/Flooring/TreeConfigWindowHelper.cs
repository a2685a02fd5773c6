/*
 * Merges into a tree configuration window the XAML resource dictionaries it needs for its tabs,
 * headers, combo boxes and configuration pages, each loaded from a pack URI in this assembly.
 * SetTemplateDictionaries adds the general set. SetTrussNumberingTemplateDictionaries adds only
 * the truss member mark tab templates. Each call appends to the window's existing merged
 * dictionaries without clearing them.
 */
using System;
using System.Windows;
using SolleRen.CommonControls.UI.TreeConfiguration;


namespace SolleRen.Revit.FramingExtensions4D.Classes.Flooring;

public static class TreeConfigWindowHelper
{
    /// <summary>
    /// The dictionaries go into the window's own Resources, so they apply to this window only and
    /// not to the whole application; ten are added below.
    /// </summary>
    public static void SetTemplateDictionaries(TreeConfigMainWindow window)
    {
        // Assigning Source loads and parses the XAML at once, so a wrong path or a missing
        // resource throws here rather than later, when a template is looked up.
        ResourceDictionary resourceDictionaryComboBox = new ResourceDictionary { Source = new Uri("pack://application:,,,/SolleRen.Revit.FramingExtensions4D;component\\Forms\\Dictionaries\\ComboBox.xaml", UriKind.RelativeOrAbsolute) };
        ResourceDictionary resourceDictionaryHeader = new ResourceDictionary { Source = new Uri("pack://application:,,,/SolleRen.Revit.FramingExtensions4D;component\\Forms\\Dictionaries\\HeaderTemplates.xaml", UriKind.RelativeOrAbsolute) };
        ResourceDictionary resourceDictionaryTab = new ResourceDictionary { Source = new Uri("pack://application:,,,/SolleRen.Revit.FramingExtensions4D;component\\Forms\\SmartAssemblies\\Templates.xaml", UriKind.RelativeOrAbsolute) };
        ResourceDictionary frameConfigConstTemplates = new ResourceDictionary { Source = new Uri("pack://application:,,,/SolleRen.Revit.FramingExtensions4D;component\\Forms\\SmartAssemblies\\ConfigTemplates.xaml", UriKind.RelativeOrAbsolute) };
        ResourceDictionary partConfigTabsTemplates = new ResourceDictionary { Source = new Uri("pack://application:,,,/SolleRen.Revit.FramingExtensions4D;component\\Forms\\PartConfiguration\\View\\TabTemplates.xaml", UriKind.RelativeOrAbsolute) };
        ResourceDictionary customJoinTabsTemplates = new ResourceDictionary { Source = new Uri("pack://application:,,,/SolleRen.Revit.FramingExtensions4D;component\\Classes\\Joins\\CustomFramingJoins\\ViewModel\\CustomJoinVmTabTemplates.xaml", UriKind.RelativeOrAbsolute) };
        ResourceDictionary hipValleyTabsTemplates = new ResourceDictionary { Source = new Uri("pack://application:,,,/SolleRen.Revit.FramingExtensions4D;component\\Classes\\Roof\\HipValley\\HipValleyConfigVmTabTemplates.xaml", UriKind.RelativeOrAbsolute) };
        ResourceDictionary framingDimensioningSettingsTabsTemplates = new ResourceDictionary { Source = new Uri("pack://application:,,,/SolleRen.Revit.FramingExtensions4D;component\\Forms\\FramingDimensioning\\UI\\Resources\\TemplateResources\\TabTemplates.xaml", UriKind.RelativeOrAbsolute) };
        ResourceDictionary cncTemplates = new ResourceDictionary { Source = new Uri("pack://application:,,,/SolleRen.Revit.FramingExtensions4D;component\\Classes\\CNC\\MarkingConfig\\Templates.xaml", UriKind.RelativeOrAbsolute) };
        ResourceDictionary markNumberingTemplates = new ResourceDictionary { Source = new Uri("pack://application:,,,/SolleRen.Revit.FramingExtensions4D;component\\Classes\\Mark\\NumberingSetup\\View\\NumberingSetupTabTemplates.xaml", UriKind.RelativeOrAbsolute) };
        ResourceDictionary trussMemberMarkTemplates = new ResourceDictionary { Source = new Uri("pack://application:,,,/SolleRen.Revit.FramingExtensions4D;component\\TrussRT\\TrussMemberMark\\View\\TrussMemberMarkTabTemplates.xaml", UriKind.RelativeOrAbsolute) };

        // Order matters: WPF searches merged dictionaries from the last added to the first, so
        // when two of these define the same key, the later one wins.
        window.Resources.MergedDictionaries.Add(resourceDictionaryComboBox);
        window.Resources.MergedDictionaries.Add(resourceDictionaryHeader);
        window.Resources.MergedDictionaries.Add(resourceDictionaryTab);
        window.Resources.MergedDictionaries.Add(frameConfigConstTemplates);
        window.Resources.MergedDictionaries.Add(partConfigTabsTemplates);
        window.Resources.MergedDictionaries.Add(customJoinTabsTemplates);
        window.Resources.MergedDictionaries.Add(hipValleyTabsTemplates);
        window.Resources.MergedDictionaries.Add(framingDimensioningSettingsTabsTemplates);
        window.Resources.MergedDictionaries.Add(cncTemplates);
        window.Resources.MergedDictionaries.Add(markNumberingTemplates);
    }
    public static void SetTrussNumberingTemplateDictionaries(TreeConfigMainWindow window)
    {
        // Despite the variable name, this loads the truss member mark tab templates.
        ResourceDictionary cncTemplates = new ResourceDictionary { Source = new Uri("pack://application:,,,/SolleRen.Revit.FramingExtensions4D;component\\TrussRT\\TrussMemberMark\\View\\TrussMemberMarkTabTemplates.xaml", UriKind.RelativeOrAbsolute) };
        window.Resources.MergedDictionaries.Add(cncTemplates);
    }
}
