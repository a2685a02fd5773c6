using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using SolleRen.Revit.ColumnReinforcement.Applications;
using SolleRen.Revit.ColumnReinforcement.Commands;
using SolleRen.Revit.ColumnReinforcement.Menu;
using Xunit;

namespace SolleRen.Revit.ColumnReinforcement.Tests
{
    public class CoreTests
    {
        private static Core.Core Core(UIApplication uiApp, string action) =>
            new Core.Core { UiApp = uiApp, Action = action, ActionParam = "" };

        [Fact]
        public void EveryRibbonCommandButHelpIsRefusedByTheLicenceServerAndRunsNothing()
        {
            var ribbon = new UIControlledApplication();
            new StartUp().OnStartup(ribbon);
            var buttons = ribbon.GetRibbonPanels("SolleRen").SelectMany(p => p.GetItems())
                .SelectMany(i => i is PulldownButton p ? p.GetItems().Cast<RibbonItem>() : new[] { i })
                .OfType<PushButton>().Where(b => b.Name != nameof(cEHelp)).ToList();
            Assert.Equal(9, buttons.Count);

            foreach (var button in buttons)
            {
                // Past the check, this document would show the rebar shape family warning.
                var uiApp = StandInProject.Open(rebarShapes: false);
                var command = (IExternalCommand)Activator.CreateInstance(typeof(StartUp).Assembly.GetType(button.ClassName, true));
                var message = string.Empty;

                var shown = StandInProject.Shown(() => command.Execute(new ExternalCommandData(uiApp), ref message, new ElementSet()));

                Assert.Contains("TaskDialog: Licence / The licence server refused the request", shown);
                Assert.Single(Regex.Matches(shown, "TaskDialog:").Cast<object>());
            }
        }

        [Fact]
        public void HelpOpensTheComponentsHelpLinkWithoutALicenceCheck()
        {
            var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
            var opened = Path.Combine(folder, "opened");
            File.WriteAllText(Path.Combine(folder, "xdg-open"), "#!/bin/sh\necho \"$1\" > '" + opened + "'\n");
            System.Diagnostics.Process.Start("chmod", "+x \"" + Path.Combine(folder, "xdg-open") + "\"").WaitForExit();
            var path = Environment.GetEnvironmentVariable("PATH");
            Environment.SetEnvironmentVariable("PATH", folder + ":" + path);
            try
            {
                Assert.Equal(Result.Succeeded, cEHelp.Execute(StandInProject.Open()));
                for (var i = 0; i < 50 && !File.Exists(opened); i++)
                    System.Threading.Thread.Sleep(100);
                Assert.Equal("https://docs.toolsuite.example/3d-modeling-and-design/precast-concrete/column-reinforcement", File.ReadAllText(opened).Trim());
            }
            finally
            {
                Environment.SetEnvironmentVariable("PATH", path);
            }
        }

        [Fact]
        public void WithoutTheRebarShapeFamilyTheFamilyWarningFailsTheCommandWithNoTransactionLeftOpen()
        {
            var uiApp = StandInProject.Open(rebarShapes: false);
            var core = Core(uiApp, nameof(cCreateColumnReinforcement));

            var shown = StandInProject.Shown(() => core.StartProtected());

            Assert.Contains("rebar shape", shown, StringComparison.OrdinalIgnoreCase);
            Assert.Equal(Result.Failed, core.Result);
            Assert.False(uiApp.ActiveUIDocument.Document.IsModifiable);
        }

        [Fact]
        public void WithoutAConcreteColumnFamilyNoFailsTheCommandAndYesTurnsItIntoLoadFamilies()
        {
            var no = Core(StandInProject.Open(concreteColumns: false), nameof(cCreateColumnReinforcement));
            var shownOnNo = StandInProject.Shown(() => no.StartProtected());
            Assert.Contains("columns", shownOnNo);
            Assert.Equal(Result.Failed, no.Result);
            Assert.Equal("", no.Action);

            // The family library is looked for in the tests' application data folder, which holds no family.
            var library = Path.Combine(ColumnJobs.AppData, Properties.Resources.ApplicationData_ProductF24, "Reinforcement & Structural Families");
            var uiApp = StandInProject.Open(concreteColumns: false);
            var yes = Core(uiApp, nameof(cCreateColumnReinforcement));
            TaskDialog.QueueAnswer(TaskDialogResult.Yes);
            var shownOnYes = StandInProject.Shown(() => yes.StartProtected());

            Assert.Equal("cLoadFamilies", yes.Action);
            // The service says the library holds no family, and nothing is loaded.
            Assert.Contains("No families were found in the family library", shownOnYes);
            Assert.Contains(library, shownOnYes);
            Assert.Equal(Result.Cancelled, yes.Result);
            Assert.False(uiApp.ActiveUIDocument.Document.IsModifiable);
        }

        [Fact]
        public void TheDockableMenuHoldsTheInsertAndConfigurationGroups()
        {
            var menu = new DocableAppLauncher().CreateDocableAplicationMenus(StandInProject.Open());

            Assert.Equal(new[] { "Insert, Modify, and Update", "Configuration" }, menu.MenuGroups.Select(g => g.Definition.Text));
            Assert.Equal(new[] { nameof(cCreateColumnReinforcement), nameof(cModifyColumnReinforcement), nameof(cUpdateColumnReinforcement), nameof(cUpdateByColumnLinkReinforcement), nameof(cDeleteColumnReinforcement) },
                menu.MenuGroups[0].MenuItems.Select(i => i.ClassName.Split('.').Last()));
            var configurator = menu.MenuGroups[1].MenuItems[0];
            Assert.Equal(typeof(cColumnReinforcementConfigurator).FullName, configurator.Id);
            Assert.Equal("Manage reinforcement settings for precast columns, including transportation bracing options", configurator.ToolTip);
            Assert.Equal(new[] { nameof(cColumnLink), nameof(cConfigurePaths) }, menu.MenuGroups[1].MenuItems.Skip(1).Select(i => i.Text == null ? null : i.ClassName.Split('.').Last()));
            Assert.All(menu.MenuGroups.SelectMany(g => g.MenuItems), i => Assert.Equal(typeof(StartUp).Assembly.Location, i.AssemblyPath));
        }

        [Fact]
        public void ACancelledRunRollsBackTheTransactionAndItsGroup()
        {
            // The first column matches the configuration and gets its bars inside the command's
            // transaction; Cancel on the second column's section warning ends the run Cancelled.
            var config = ColumnJobs.Config();
            var uiApp = ColumnJobs.Linked(config);
            var first = uiApp.Column();
            XYZ P(double x, double y) => new XYZ(x * StandInProject.Mm, y * StandInProject.Mm, 0);
            var tType = StandIn.AddFamilySymbol(first.Symbol.Family, "T 600 x 600", StandIn.PolygonProfile(P(-150, -300), P(150, -300),
                P(150, 100), P(300, 100), P(300, 300), P(-300, 300), P(-300, 100), P(-150, 100)));
            ColumnJobs.Link(tType, config);
            var second = StandIn.AddColumn(tType, new XYZ(3000 * StandInProject.Mm, 0, 0), 3000 * StandInProject.Mm, (Level)first.Document.GetElement(first.LevelId));
            TaskDialog.QueueAnswer(TaskDialogResult.Cancel);

            var shown = ColumnJobs.Run(uiApp, nameof(cCreateColumnReinforcement), out var result, first, second);

            Assert.Contains("TaskDialog", shown);
            Assert.Equal(Result.Cancelled, result);
            Assert.Empty(uiApp.Rebars());
            Assert.Empty(first.Recorded());
            Assert.False(first.Document.IsModifiable);
        }
    }
}
