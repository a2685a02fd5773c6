using System.Linq;
using Autodesk.Revit.UI;
using SolleRen.Revit.ColumnReinforcement.Applications;
using Xunit;

namespace SolleRen.Revit.ColumnReinforcement.Tests
{
    public class StartUpTests
    {
        [Fact]
        public void OnStartupBuildsTheRibbonInCreateMenusOrder()
        {
            var application = new UIControlledApplication();

            Assert.Equal(Result.Succeeded, new StartUp().OnStartup(application));

            Assert.Equal(new[] { "SolleRen" }, application.Tabs);
            var panel = Assert.Single(application.GetRibbonPanels("SolleRen"));
            Assert.Equal("Column Reinforcement", panel.Name);

            string Layout(RibbonEntry e) => e.IsSeparator ? "|" : string.Join(",", e.Items.Select(i => i.Name));
            Assert.Equal(new[]
            {
                "cCreateColumnReinforcement", "|", "cModifyColumnReinforcement", "|",
                "cUpdateColumnReinforcement,cUpdateByColumnLinkReinforcement,cDeleteColumnReinforcement", "|",
                "cColumnReinforcementConfigurator,cColumnLink,settingsPullDown",
            }, panel.Entries.Select(Layout));

            var create = (PushButton)panel.Entries[0].Items[0];
            Assert.Equal("SolleRen.Revit.ColumnReinforcement.Commands.cCreateColumnReinforcement", create.ClassName);
            Assert.Equal("Insert Column Reinforcements", create.ItemText);
            Assert.StartsWith("Place structural reinforcement in precast concrete columns", create.ToolTip);
            Assert.NotNull(create.LargeImage);
            Assert.Equal("https://docs.toolsuite.example/3d-modeling-and-design/precast-concrete/column-reinforcement", create.GetContextualHelp().HelpPath);

            var pulldown = (PulldownButton)panel.Entries[6].Items[2];
            Assert.Equal("Settings", pulldown.ItemText);
            Assert.NotNull(pulldown.Image);
            Assert.Equal(new[] { "cConfigurePaths", "|", "cLoadFamilies", "|", "cEHelp" },
                pulldown.Entries.Select(Layout));
            Assert.Equal("Load Families", pulldown.GetItems()[1].ItemText);

            // The menu hides "Logs" and "logSeparator", which this panel does not hold: every item stays shown.
            Assert.All(panel.GetItems(), i => Assert.True(i.Visible));
            Assert.DoesNotContain(panel.GetItems(), i => i.Name == "Logs");
        }
    }
}
