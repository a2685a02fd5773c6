using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using SolleRen.Revit.ColumnReinforcement.Commands;
using SolleRen.Revit.ReinforcementTools.ConfigUtilities;
using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Revit.ReinforcementTools.ReinforcementCreator.DataCollectors;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Column;
using SolleRen.Revit.FramingExtensions4D.Forms.SmartDetails.WorkShop;
using Xunit;

namespace SolleRen.Revit.ColumnReinforcement.Tests
{
    /// <summary>The rules the column commands rest on: sections, bar geometry, warnings.</summary>
    public class ColumnRulesTests
    {
        private const double Mm = StandInProject.Mm;

        /// <summary>
        /// Covers: 20 mm, stirrups 10M (bend 40 mm), main bars 16M. Main bars sit 20 + 10 + 40/2 mm in from the sides
        /// and 20 + 10 + 16/2 mm in from top and bottom; stirrup centerlines 20 + 10/2 mm in, their first and last
        /// legs 5 mm longer; stirrups from 50 mm above the base every 200 mm, and one 50 mm below the top.
        /// L 600 x 500 (LLeft): the flange is the full width, 250 high at the bottom (y -250..0), the web 300 wide on
        /// the right (x 0..300) up to the top; the top left corner is cut. Bottom bars x ±(300 - 50) = ±250,
        /// y -250 + 38 = -212; top bars in the web x 0 + 50 = 50 and 300 - 50 = 250, y 212. Web loop x 25..275,
        /// y -225..225: 2 × (250 + 450) + 10 = 1410; flange loop x -275..275, y -225..-25: 2 × (550 + 200) + 10 = 1510.
        /// </summary>
        [Theory]
        [InlineData("400 x 400", "Rect 400 400", "-150 -162|-150 162|150 -162|150 162", "1410 1410")]
        [InlineData("T 600 x 600, web 300, flange 200", "TSym 600 600", "-100 -262|-250 262|100 -262|250 262", "1410 1410 1610 1610")]
        [InlineData("L 600 x 500, web 300, flange 250", "LLeft 600 500", "-250 -212|250 -212|250 212|50 212", "1410 1410 1510 1510")]
        public void MainBarsAndStirrupsSitInsideTheSectionWithTheCover(string section, string collected, string mainBars, string stirrupLengths)
        {
            var uiApp = StandInProject.Open();
            var column = uiApp.Column();
            if (section.StartsWith("T"))
            {
                StandIn.SetProfile(column.Symbol, StandIn.PolygonProfile(P(-150, -300), P(150, -300), P(150, 100), P(300, 100),
                    P(300, 300), P(-300, 300), P(-300, 100), P(-150, 100)));
            }
            else if (section.StartsWith("L"))
            {
                StandIn.SetProfile(column.Symbol, LSection());
            }
            var data = new ColumnDataCollector(column);
            Assert.Equal(collected, $"{data.SectionType} {data.Width / Mm:0} {data.Height / Mm:0}");
            var config = ColumnJobs.Config();
            config.BType = data.SectionType;
            ColumnJobs.Link(column.Symbol, config);

            ColumnJobs.Run(uiApp, nameof(cCreateColumnReinforcement), out _, column);

            Assert.Equal(mainBars, string.Join("|", uiApp.Group(OwnerProperty.ColumnMainBar).SelectMany(r => r.BarPoints())
                .Select(p => $"{p.X:0} {p.Y:0}").OrderBy(p => p, StringComparer.Ordinal)));
            var stirrups = uiApp.Group(OwnerProperty.ColumnStirrup);
            Assert.Equal(stirrupLengths, string.Join(" ", stirrups.Select(r => Math.Round(r.BarLength / Mm)).OrderBy(x => x)));
            foreach (var loop in stirrups.GroupBy(r => Math.Round(r.BarLength / Mm)))
            {
                var heights = loop.SelectMany(r => r.BarPoints()).Select(p => p.Z).OrderBy(z => z).ToList();
                Assert.Equal(16, heights.Count);
                Assert.InRange(heights.First(), 50 - 1e-6, 70 + 1e-6);
                Assert.Equal(200.0, heights[1] - heights[0], 3);
                Assert.InRange(heights.Last(), 2930 - 1e-6, 2950 + 1e-6);
            }
        }

        /// <summary>
        /// An end zone (L3, a tenth of the 3000 mm column) longer than the end offset: in both loops of the L section
        /// the closing stirrup stands below that zone, 300 mm and a bar a loop under the top, not at the end offset.
        /// </summary>
        [Fact]
        public void TheClosingStirrupOfEveryLoopStandsBelowAnEndZoneLongerThanTheEndOffset()
        {
            var uiApp = StandInProject.Open();
            var column = uiApp.Column();
            StandIn.SetProfile(column.Symbol, LSection());
            var config = ColumnJobs.Config();
            config.BType = SectionShape.LLeft;
            config.StirrupBarConfig.Items[0].L3 = 0.1;
            ColumnJobs.Link(column.Symbol, config);

            ColumnJobs.Run(uiApp, nameof(cCreateColumnReinforcement), out _, column);

            var loops = uiApp.Group(OwnerProperty.ColumnStirrup).GroupBy(r => Math.Round(r.BarLength / Mm)).ToList();
            Assert.Equal(2, loops.Count);
            foreach (var loop in loops)
            {
                Assert.InRange(loop.SelectMany(r => r.BarPoints()).Max(p => p.Z), 2680 - 1e-6, 2700 + 1e-6);
            }
        }

        /// <summary>
        /// A centre row of three 16M bars with only the end leg (L2 200 mm): its outer bars are bent at the top, the
        /// middle one stays straight, each a set of its own, all three across the middle of the section.
        /// </summary>
        [Fact]
        public void ACentreRowWithOnlyAnEndLegBendsItsOuterBarsApartFromTheStraightMiddleBar()
        {
            var config = ColumnJobs.Config();
            config.MainBarConfig.Items.Clear();
            config.MainBarConfig.Items.Add(new ColumnMainItemInConfig
            {
                RowPos = RowPosition.Center, HorPos = HorizontalPosition.FromLeft, VerPos = VerticalPosition.Center,
                Count = 3, L2 = 200 * Mm, LayoutDirection = LayoutDirection.FromTop, RebarBarType = ColumnJobs.Bar("16M"),
            });
            var uiApp = ColumnJobs.Linked(config);

            ColumnJobs.Run(uiApp, nameof(cCreateColumnReinforcement), out _, uiApp.Column());

            // Each bar: where it starts, and how many curves it has (two with the leg).
            Assert.Equal(new[] { "-162 0 2", "0 0 1", "162 0 2" }, uiApp.Group(OwnerProperty.ColumnMainBar).Select(r =>
                    $"{r.BarPoints()[0].X:0} {r.BarPoints()[0].Y:0} {r.GetCenterlineCurves(false, true, true, MultiplanarOption.IncludeOnlyPlanarCurves, 0).Count}")
                .OrderBy(b => b, StringComparer.Ordinal));
        }

        [Fact]
        public void ADiamondStirrupInANonSquareSectionAsksFirstAndNoBuildsNothing()
        {
            var config = ColumnJobs.Config();
            config.StirrupBarConfig.Items[0].BarShape = BarShape.OShape45;
            var uiApp = StandInProject.Open();
            StandIn.SetProfile(uiApp.Column().Symbol, StandIn.RectangleProfile(400 * Mm, 600 * Mm));
            ColumnJobs.Link(uiApp.Column().Symbol, config);
            TaskDialog.QueueAnswer(TaskDialogResult.No);

            var shown = ColumnJobs.Run(uiApp, nameof(cCreateColumnReinforcement), out var result, uiApp.Column());

            Assert.Equal(1, ColumnCommandsTests.Dialogs(shown));
            Assert.Equal(Result.Failed, result);
            Assert.Empty(uiApp.Rebars());
        }

        [Fact]
        public void AWarningRollsTheColumnBackAndNothingOfItRemains()
        {
            // The stirrups name a bar type the project lacks: the main bars are made first, then the warning.
            var uiApp = ColumnJobs.Linked(ColumnJobs.Config(stirrupBar: "12M"));

            var shown = ColumnJobs.Run(uiApp, nameof(cCreateColumnReinforcement), out _, uiApp.Column());

            Assert.Equal(1, ColumnCommandsTests.Dialogs(shown));
            Assert.Empty(uiApp.Rebars());
            Assert.Empty(uiApp.Column().Recorded());
        }

        /// <summary>Core sets the UI culture from the package's language; French and Japanese name the settings images by ResourcesFr and ResourcesJa.</summary>
        [Theory]
        [InlineData("fr")]
        [InlineData("ja")]
        public void UnderFrenchAndJapaneseTheSettingsImagesAreNamedByTheirResources(string culture)
        {
            var uiCulture = Thread.CurrentThread.CurrentUICulture;
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(culture);
            try
            {
                Assert.Equal("BR_Rect main bar settings_970x320.png", LocalizedResourcePathProvider.GetLocalizedFileName("BR_Rect main bar settings_970x320.png"));
            }
            finally
            {
                Thread.CurrentThread.CurrentUICulture = uiCulture;
            }
        }

        private static XYZ P(double x, double y) => new XYZ(x * Mm, y * Mm, 0);

        /// <summary>The L 600 x 500 (LLeft) of MainBarsAndStirrupsSitInsideTheSectionWithTheCover.</summary>
        private static CurveLoop LSection() =>
            StandIn.PolygonProfile(P(-300, -250), P(300, -250), P(300, 250), P(0, 250), P(0, 0), P(-300, 0));
    }
}
