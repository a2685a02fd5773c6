// The host example: a console program that does Revit's part of loading an add-in, and no more.
// It reads the add-in's manifest (.addin), loads the assembly, calls OnStartup, prints the ribbon
// it got and, when asked (--press <button name>), presses a button: it creates the button's command
// class and calls Execute on an open stand-in document, printing the Result.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace RevitHost
{
    public static class Program
    {
        public const string DefaultManifest = "SolleRen.Revit.ColumnReinforcement.addin";

        public static int Main(string[] args)
        {
            var manifest = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, DefaultManifest);
            var presses = new List<string>();
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--press" && i + 1 < args.Length)
                    presses.Add(args[++i]);
                else if (args[i] == "--manifest" && i + 1 < args.Length)
                    manifest = args[++i];
            }

            var application = new UIControlledApplication();
            var addIn = LoadApplication(manifest);
            var result = addIn.OnStartup(application);
            Console.WriteLine("OnStartup: " + result);
            PrintRibbon(application, Console.Out);

            foreach (var name in presses)
            {
                var button = FindButton(application, name);
                if (button == null)
                {
                    Console.WriteLine("No button named " + name);
                    return 2;
                }

                Console.WriteLine("Press " + name + " (" + button.ClassName + ")");
                Console.WriteLine("Result: " + Press(button, DemoDocument.Open()));
            }

            addIn.OnShutdown(application);
            return result == Result.Succeeded ? 0 : 1;
        }

        /// <summary>Reads the manifest's application entry and creates its class.</summary>
        public static IExternalApplication LoadApplication(string manifestPath)
        {
            var entry = XDocument.Load(manifestPath).Descendants("AddIn").First(a => (string)a.Attribute("Type") == "Application");
            var assemblyPath = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(manifestPath)), (string)entry.Element("Assembly"));
            var type = Assembly.LoadFrom(assemblyPath).GetType((string)entry.Element("FullClassName"), true);
            return (IExternalApplication)Activator.CreateInstance(type);
        }

        /// <summary>Creates the button's command class and runs it as Revit does.</summary>
        public static Result Press(PushButton button, UIApplication uiApplication)
        {
            var type = Assembly.LoadFrom(button.AssemblyName).GetType(button.ClassName, true);
            var command = (IExternalCommand)Activator.CreateInstance(type);
            var message = string.Empty;
            var result = command.Execute(new ExternalCommandData(uiApplication), ref message, new ElementSet());
            if (!string.IsNullOrEmpty(message))
                Console.WriteLine("Message: " + message);
            return result;
        }

        public static PushButton FindButton(UIControlledApplication application, string name)
        {
            return application.Tabs.SelectMany(application.GetRibbonPanels)
                .SelectMany(p => p.GetItems())
                .SelectMany(i => i is PulldownButton pulldown ? pulldown.GetItems().Cast<RibbonItem>() : new[] { i })
                .OfType<PushButton>()
                .FirstOrDefault(b => b.Name == name);
        }

        public static void PrintRibbon(UIControlledApplication application, TextWriter output)
        {
            foreach (var tab in application.Tabs)
            {
                output.WriteLine("Tab: " + tab);
                foreach (var panel in application.GetRibbonPanels(tab))
                {
                    output.WriteLine("  Panel: " + panel.Name);
                    PrintEntries(panel.Entries, "    ", output);
                }
            }
        }

        private static void PrintEntries(IEnumerable<RibbonEntry> entries, string indent, TextWriter output)
        {
            foreach (var entry in entries)
            {
                if (entry.IsSeparator)
                {
                    output.WriteLine(indent + "----");
                    continue;
                }

                var itemIndent = indent;
                if (entry.IsStack)
                {
                    output.WriteLine(indent + "[stack]");
                    itemIndent += "  ";
                }

                foreach (var item in entry.Items)
                {
                    output.WriteLine(itemIndent + Describe(item));
                    if (item is PulldownButton pulldown)
                        PrintEntries(pulldown.Entries, itemIndent + "  ", output);
                }
            }
        }

        private static string Describe(RibbonItem item)
        {
            var kind = item is PulldownButton ? "pulldown" : "button";
            var image = (item.LargeImage ?? item.Image) != null ? "image loaded" : "no image";
            var visible = item.Visible ? string.Empty : " (hidden)";
            var toolTip = (item.ToolTip ?? string.Empty).Replace(Environment.NewLine, " ").Replace("\n", " ");
            return kind + " " + item.Name + ": \"" + item.ItemText + "\" | tooltip: \"" + toolTip + "\" | " + image + visible;
        }
    }
}
