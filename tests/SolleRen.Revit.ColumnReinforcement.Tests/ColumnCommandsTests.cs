using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using SolleRen.Revit.ColumnReinforcement.Commands;
using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Column;
using Xunit;

namespace SolleRen.Revit.ColumnReinforcement.Tests
{
    /// <summary>The column commands behind the licence check, on stand-in projects.</summary>
    public class ColumnCommandsTests
    {
        private const double Mm = StandInProject.Mm;

        [Fact]
        public void CreateBuildsMainBarsStirrupsAndCorbelBarsAndRecordsThemOnTheColumn()
        {
            var uiApp = StandInProject.Open();
            var corbel = ColumnJobs.AddCorbel(uiApp.Column());
            ColumnJobs.Link(uiApp.Column().Symbol, ColumnJobs.Config().WithCorbelBars(corbel.Symbol));
            // A generic model on the column whose family has no component code is no corbel, and takes none from the corbel.
            var anchor = StandIn.AddFamily(uiApp.Column().Document, "Anchor", BuiltInCategory.OST_GenericModel, StructuralMaterialType.Concrete);
            StandIn.AddFamilyInstance(StandIn.AddFamilySymbol(anchor, "Anchor", StandIn.RectangleProfile(50 * Mm, 50 * Mm)),
                new XYZ(0, 0, 1000 * Mm), XYZ.BasisX, 50 * Mm, uiApp.Column());

            var shown = ColumnJobs.Run(uiApp, nameof(cCreateColumnReinforcement), out var result, uiApp.Column());

            Assert.Equal(Result.Succeeded, result);
            Assert.Empty(shown);
            var recorded = uiApp.Column().Recorded();
            Assert.Equal(uiApp.Rebars().Select(r => r.Id.Value).OrderBy(x => x), recorded.Keys.OrderBy(x => x));
            Assert.Equal(new[] { 2, 2, 3 }, new[] { OwnerProperty.ColumnMainBar, OwnerProperty.ColumnStirrup, OwnerProperty.ColumnCorbel }
                .Select(g => recorded.Values.Count(v => v == g)));
        }

        [Fact]
        public void CreateWarnsOnAColumnWhoseTypeHasNoLinkAndGivesItNothing()
        {
            var uiApp = ColumnJobs.Linked();
            var linked = uiApp.Column();
            var level = (Level)linked.Document.GetElement(linked.LevelId);
            var unlinkedType = StandIn.AddFamilySymbol(linked.Symbol.Family, "500 x 500mm", StandIn.RectangleProfile(500 * Mm, 500 * Mm));
            var unlinked = StandIn.AddColumn(unlinkedType, new XYZ(3000 * Mm, 0, 0), 3000 * Mm, level);

            var shown = ColumnJobs.Run(uiApp, nameof(cCreateColumnReinforcement), out var result, unlinked, linked);

            Assert.Equal(1, Dialogs(shown));
            Assert.Empty(unlinked.Recorded());
            Assert.Equal(4, linked.Recorded().Count);
            Assert.All(uiApp.Rebars(), r => Assert.Equal(linked.Id, r.GetHostId()));
        }

        [Fact]
        public void ASectionUnlikeTheConfigurationsAsksFirstAndCancelStopsTheBatch()
        {
            var config = ColumnJobs.Config();
            config.BType = SectionShape.TSym;
            foreach (var answers in new[] { new[] { TaskDialogResult.No, TaskDialogResult.Yes }, new[] { TaskDialogResult.Cancel } })
            {
                var uiApp = ColumnJobs.Linked(config);
                var first = uiApp.Column();
                var second = StandIn.AddColumn(first.Symbol, new XYZ(3000 * Mm, 0, 0), 3000 * Mm, (Level)first.Document.GetElement(first.LevelId));
                foreach (var answer in answers) TaskDialog.QueueAnswer(answer);

                var shown = ColumnJobs.Run(uiApp, nameof(cCreateColumnReinforcement), out var result, first, second);

                Assert.Equal(answers.Length, Dialogs(shown));
                Assert.Empty(first.Recorded());
                Assert.Equal(answers.Length == 1 ? 0 : 4, second.Recorded().Count);
                Assert.Equal(answers.Length == 1 ? Result.Cancelled : Result.Succeeded, result);
            }
        }

        [Fact]
        public void UpdateRebuildsTheRecordedBarsWithTheRecordedConfigurationAfterTheColumnChangedSize()
        {
            var uiApp = ColumnJobs.Linked();
            var column = uiApp.Column();
            ColumnJobs.Run(uiApp, nameof(cCreateColumnReinforcement), out _, column);
            StandIn.SetProfile(column.Symbol, StandIn.RectangleProfile(500 * Mm, 500 * Mm));
            // The type's link changes too: Update keeps to the configuration recorded with the bars.
            ColumnJobs.Link(column.Symbol, ColumnJobs.Config("Column 500", barsPerRow: 3));

            ColumnJobs.Run(uiApp, nameof(cUpdateColumnReinforcement), out var result, column);

            Assert.Equal(Result.Succeeded, result);
            // 250 mm half width less cover 20, stirrup 10 and half its bend 20 (across), or half the bar 8 (up).
            Assert.Equal(new[] { "-200 -212", "-200 212", "200 -212", "200 212" },
                uiApp.Group(OwnerProperty.ColumnMainBar).SelectMany(r => r.BarPoints()).Select(p => $"{p.X:0} {p.Y:0}").OrderBy(x => x, StringComparer.Ordinal));
            Assert.Equal(uiApp.Rebars().Select(r => r.Id.Value).OrderBy(x => x), column.Recorded().Keys.OrderBy(x => x));
        }

        [Fact]
        public void UpdateByColumnLinkRebuildsTheBarsFromTheTypesCurrentLink()
        {
            var uiApp = ColumnJobs.Linked();
            var column = uiApp.Column();
            ColumnJobs.Run(uiApp, nameof(cCreateColumnReinforcement), out _, column);
            ColumnJobs.Link(column.Symbol, ColumnJobs.Config("Column 400 dense", barsPerRow: 3, stepMm: 150));

            ColumnJobs.Run(uiApp, nameof(cUpdateByColumnLinkReinforcement), out var result, column);

            Assert.Equal(Result.Succeeded, result);
            Assert.All(uiApp.Group(OwnerProperty.ColumnMainBar), r => Assert.Equal(3, r.NumberOfBarPositions));
            Assert.Equal(150.0, uiApp.Group(OwnerProperty.ColumnStirrup).Max(r => r.MaxSpacing) / Mm, 3);
            Assert.Equal(uiApp.Rebars().Select(r => r.Id.Value).OrderBy(x => x), column.Recorded().Keys.OrderBy(x => x));
        }

        [Fact]
        public void DeleteRemovesTheBarsAndTheRecord()
        {
            var uiApp = ColumnJobs.Linked();
            ColumnJobs.Run(uiApp, nameof(cCreateColumnReinforcement), out _, uiApp.Column());

            ColumnJobs.Run(uiApp, nameof(cDeleteColumnReinforcement), out var result, uiApp.Column());

            Assert.Equal(Result.Succeeded, result);
            Assert.Empty(uiApp.Rebars());
            Assert.Empty(uiApp.Column().Recorded());
        }

        [Fact]
        public void ModifyRebuildsThePickedBarsRecordAsTheWindowLeftItsConfiguration()
        {
            var uiApp = ColumnJobs.Linked();
            ColumnJobs.Run(uiApp, nameof(cCreateColumnReinforcement), out _, uiApp.Column());
            var before = uiApp.Column().Recorded();
            var picked = uiApp.Group(OwnerProperty.ColumnMainBar)[0];

            var cancelled = ColumnJobs.RunWithWindows(uiApp, c => c.ModifyColumnReinforcement(), modifyWindow: _ => false, picks: picked);
            Assert.Equal(Result.Cancelled, cancelled);
            Assert.Equal(before, uiApp.Column().Recorded());

            var result = ColumnJobs.RunWithWindows(uiApp, c => c.ModifyColumnReinforcement(), modifyWindow: config =>
            {
                config.MainBarConfig.Items.ForEach(i => i.Count = 3);
                return true;
            }, picks: picked);

            Assert.Equal(Result.Succeeded, result);
            var main = uiApp.Group(OwnerProperty.ColumnMainBar);
            Assert.Equal(new[] { 3, 3 }, main.Select(r => r.NumberOfBarPositions));
            Assert.DoesNotContain(picked.Id.Value, uiApp.Column().Recorded().Keys);
            Assert.Equal(uiApp.Rebars().Select(r => r.Id.Value).OrderBy(x => x), uiApp.Column().Recorded().Keys.OrderBy(x => x));
        }

        [Fact]
        public void PartialUpdateRebuildsOnlyTheTickedGroups()
        {
            var uiApp = StandInProject.Open();
            var column = uiApp.Column();
            var config = ColumnJobs.Config().WithCorbelBars(ColumnJobs.AddCorbel(column).Symbol);
            ColumnJobs.Link(column.Symbol, config);
            ColumnJobs.Run(uiApp, nameof(cCreateColumnReinforcement), out _, column);
            var before = column.Recorded();
            // The linked configuration is edited and saved again: more main bars, denser stirrups.
            config.MainBarConfig.Items.ForEach(i => i.Count = 3);
            config.StirrupBarConfig.Items[0].StepL2 = 150 * Mm;
            config.Persist();

            var cancelled = ColumnJobs.RunWithWindows(uiApp, c => c.PartialUpdateColumnReinforcement(), partialUpdateWindow: _ => false, picks: column);
            Assert.Equal(Result.Cancelled, cancelled);
            Assert.Equal(before, column.Recorded());

            var result = ColumnJobs.RunWithWindows(uiApp, c => c.PartialUpdateColumnReinforcement(), partialUpdateWindow: vm =>
            {
                vm.UpdateMainRebar = false;
                vm.UpdateStirrups = true;
                vm.UpdateCorbelRebar = false;
                return true;
            }, picks: column);

            Assert.Equal(Result.Succeeded, result);
            var after = column.Recorded();
            IEnumerable<long> Ids(Dictionary<long, OwnerProperty> record, OwnerProperty group) =>
                record.Where(x => x.Value == group).Select(x => x.Key).OrderBy(x => x);
            Assert.Equal(Ids(before, OwnerProperty.ColumnMainBar), Ids(after, OwnerProperty.ColumnMainBar));
            Assert.Equal(Ids(before, OwnerProperty.ColumnCorbel), Ids(after, OwnerProperty.ColumnCorbel));
            Assert.NotEqual(Ids(before, OwnerProperty.ColumnStirrup), Ids(after, OwnerProperty.ColumnStirrup));
            Assert.Equal(150.0, uiApp.Group(OwnerProperty.ColumnStirrup).Max(r => r.MaxSpacing) / Mm, 3);
            Assert.Equal(uiApp.Rebars().Select(r => r.Id.Value).OrderBy(x => x), after.Keys.OrderBy(x => x));
        }

        /// <summary>
        /// A 400 mm round column (two half arcs), cover 20 mm: six 20M bars around the axis, as the window leaves a
        /// Round item (FromCenter, Center), 20 + 10 + 20/2 mm in from the face; stirrups 10M every 150 mm from 50 mm
        /// above the base and one 50 mm below the top, their centerline 20 + 10/2 mm in.
        /// </summary>
        [Fact]
        public void CreateOnARoundColumnPlacesTheMainBarsAroundTheAxisAndTheStirrupsInsideTheCover()
        {
            var uiApp = StandInProject.Open();
            var column = uiApp.Column();
            StandIn.AddRebarBarType(column.Document, "20M", 20 * Mm, 120 * Mm, 80 * Mm);
            StandIn.SetProfile(column.Symbol, CurveLoop.Create(new List<Curve>
            {
                Arc.Create(XYZ.Zero, 200 * Mm, 0, Math.PI, XYZ.BasisX, XYZ.BasisY),
                Arc.Create(XYZ.Zero, 200 * Mm, Math.PI, 2 * Math.PI, XYZ.BasisX, XYZ.BasisY),
            }));
            var config = ColumnJobs.Config(stepMm: 150);
            config.BType = SectionShape.Round;
            config.MainBarConfig.Items.Clear();
            config.MainBarConfig.Items.Add(new ColumnMainItemInConfig
            {
                RowPos = RowPosition.Center, HorPos = HorizontalPosition.FromCenter, VerPos = VerticalPosition.Center,
                Count = 6, RebarBarType = ColumnJobs.Bar("20M"),
            });
            ColumnJobs.Link(column.Symbol, config);

            var shown = ColumnJobs.Run(uiApp, nameof(cCreateColumnReinforcement), out var result, column);

            Assert.Equal(Result.Succeeded, result);
            Assert.Empty(shown);
            var main = uiApp.Group(OwnerProperty.ColumnMainBar).SelectMany(r => r.BarPoints()).ToList();
            Assert.Equal(6, main.Count);
            Assert.All(main, p => Assert.Equal(160.0, Math.Sqrt(p.X * p.X + p.Y * p.Y), 3));
            Assert.Equal(6, main.Select(p => Math.Round(Math.Atan2(p.Y, p.X) * 180 / Math.PI)).Distinct().Count());
            var stirrups = uiApp.Group(OwnerProperty.ColumnStirrup).SelectMany(r => r.BarPoints()).ToList();
            Assert.All(stirrups, p => Assert.Equal(175.0, Math.Sqrt(p.X * p.X + p.Y * p.Y), 3));
            Assert.Equal(Enumerable.Range(0, 20).Select(i => 50.0 + 150 * i).Append(2950), stirrups.Select(p => Math.Round(p.Z)).OrderBy(z => z));
        }

        internal static int Dialogs(string shown) => shown.Split('\n').Count(line => line.StartsWith("TaskDialog"));
    }
}
