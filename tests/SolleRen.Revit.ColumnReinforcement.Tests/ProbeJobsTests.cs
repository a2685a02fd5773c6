using System;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using SolleRen.Revit.ReinforcementTools.ReinforcementCreator.ColumnTools;
using Xunit;
using Xunit.Abstractions;

namespace SolleRen.Revit.ColumnReinforcement.Tests
{
    public class ProbeJobsTests
    {
        private readonly ITestOutputHelper _out;
        public ProbeJobsTests(ITestOutputHelper o) { _out = o; }

        [Fact]
        public void ProbeCreate()
        {
            var uiApp = ColumnJobs.Linked();
            var doc = uiApp.Document();
            SolleRen.Revit.ReinforcementTools.Services.GlobalToolHelper.DocContainer = new SolleRen.Revit.ReinforcementTools.Services.DocumentContainer(uiApp);
            SolleRen.Revit.ReinforcementTools.Services.GlobalToolHelper.ToolType = SolleRen.Revit.ReinforcementTools.Enums.ToolType.ColumnReinforcement;
            uiApp.ActiveUIDocument.Selection.QueuePick(uiApp.Column());
            string shown = null;
            try
            {
                shown = StandInProject.Shown(() =>
                {
                    using (var t = new Transaction(doc, "probe"))
                    {
                        t.Start();
                        var r = new ColumnReinforcementCreator(uiApp).CreateColumnReinforcement();
                        Console.WriteLine("RESULT " + r);
                        t.Commit();
                    }
                });
            }
            catch (Exception ex) { _out.WriteLine(ex.ToString()); throw; }
            _out.WriteLine(shown);
            _out.WriteLine("rebars: " + uiApp.Rebars().Count);
            foreach (var r in uiApp.Rebars())
            {
                _out.WriteLine($"rebar {r.Id} style? n={r.NumberOfBarPositions} layout={r.LayoutRule} arr={r.ArrayLength*304.8:F1} type={doc.GetElement(r.GetTypeId())?.Name} normal={r.GetShapeDrivenAccessor().Normal}");
                foreach (var c in r.GetCenterlineCurves(false, false, false, Autodesk.Revit.DB.Structure.MultiplanarOption.IncludeOnlyPlanarCurves, 0))
                    _out.WriteLine($"   {c.GetEndPoint(0)*304.8} -> {c.GetEndPoint(1)*304.8}");
            }
            var rec = new SolleRen.Revit.ReinforcementTools.ConfigUtilities.ColumnReinforcementSchemaProvider().Provide().GetInfo(uiApp.Column());
            _out.WriteLine("record: " + (rec == null ? "null" : string.Join(";", rec.ColumnReinforcementData.Select(i => i.ColumnRebarConfiguration?.ConfigurationName + ":" + string.Join(",", i.RebarTypeAndIds.Select(k => k.Key + "=" + k.Value))))));
        }

        [Fact]
        public void ProbeCoreCreate()
        {
            var uiApp = ColumnJobs.Linked();
            var shown = ColumnJobs.Run(uiApp, "cCreateColumnReinforcement", out var result, uiApp.Column());
            _out.WriteLine(shown);
            _out.WriteLine(result + " rebars: " + uiApp.Rebars().Count + " modifiable " + uiApp.Document().IsModifiable);
        }

        [Fact]
        public void ProbeModifyAndPartial()
        {
            var uiApp = ColumnJobs.Linked();
            ColumnJobs.Run(uiApp, "cCreateColumnReinforcement", out var result, uiApp.Column());
            var doc = uiApp.Document();
            SolleRen.Revit.ReinforcementTools.Services.GlobalToolHelper.DocContainer = new SolleRen.Revit.ReinforcementTools.Services.DocumentContainer(uiApp);
            foreach (var which in new[] { "modify", "partial" })
            try
            {
                using (var t = new Transaction(doc, "probe"))
                {
                    t.Start();
                    uiApp.ActiveUIDocument.Selection.QueuePick(uiApp.Rebars()[0]);
                    var c = new ColumnReinforcementCreator(uiApp);
                    var r = which == "modify" ? c.ModifyColumnReinforcement() : c.PartialUpdateColumnReinforcement();
                    _out.WriteLine(which + " RESULT " + r);
                    t.RollBack();
                }
            }
            catch (Exception ex) { _out.WriteLine(which + ": " + ex.ToString().Substring(0, Math.Min(1500, ex.ToString().Length))); }
        }

        [Fact]
        public void ProbeCorbel()
        {
            var uiApp = StandInProject.Open();
            var doc = uiApp.Document();
            var mm = StandInProject.Mm;
            var fam = StandIn.AddFamily(doc, "Corbel", BuiltInCategory.OST_StructConnections, Autodesk.Revit.DB.Structure.StructuralMaterialType.PrecastConcrete);
            var sym = StandIn.AddFamilySymbol(fam, "400x300", StandIn.RectangleProfile(400 * mm, 300 * mm));
            StandIn.AddFamilyInstance(sym, new XYZ(0, 350 * mm, 2000 * mm), XYZ.BasisX, 400 * mm, uiApp.Column());
            var config = ColumnJobs.Config();
            var t = new SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Column.ColumnCorbelTypeConfig();
            t.CorbelType = new SolleRen.Revit.ReinforcementTools.ReinforcementParameters.PersistModel { Id = sym.UniqueId, Name = "Corbel\n400x300" };
            foreach (var row in new[] { SolleRen.Revit.ReinforcementTools.Enums.RowPosition.Bar1, SolleRen.Revit.ReinforcementTools.Enums.RowPosition.Bar5, SolleRen.Revit.ReinforcementTools.Enums.RowPosition.Bar7 })
                t.Items.Add(new SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Column.ColumnCorbelItemInConfig { RowPos = row, Count = 3, Spacing = 100 * mm, RebarBarType = new SolleRen.Revit.ReinforcementTools.ReinforcementParameters.PersistModel { Id = "-1", Name = "10M" } });
            config.CorbelBarConfig.Types.Add(t);
            config.Persist();
            ColumnJobs.Link(uiApp.Column().Symbol, config);
            var shown = ColumnJobs.Run(uiApp, "cCreateColumnReinforcement", out var result, uiApp.Column());
            _out.WriteLine(shown + result);
            foreach (var r in uiApp.Rebars())
            {
                _out.WriteLine($"rebar {r.Id} n={r.NumberOfBarPositions} layout={r.LayoutRule} arr={r.ArrayLength*304.8:F1} type={doc.GetElement(r.GetTypeId())?.Name} normal={r.GetShapeDrivenAccessor().Normal}");
                foreach (var c in r.GetCenterlineCurves(false, false, false, Autodesk.Revit.DB.Structure.MultiplanarOption.IncludeOnlyPlanarCurves, 0))
                    _out.WriteLine($"   {c.GetEndPoint(0)*304.8} -> {c.GetEndPoint(1)*304.8}");
            }
        }
    }
}
