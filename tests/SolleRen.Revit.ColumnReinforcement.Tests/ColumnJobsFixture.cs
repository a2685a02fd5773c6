using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using SolleRen.Common.Model;
using SolleRen.Revit.ReinforcementTools.ConfigUtilities;
using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Revit.ReinforcementTools.RebarHost.Model;
using SolleRen.Revit.ReinforcementTools.ReinforcementCreator.ColumnTools;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Column;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Common;
using SolleRen.Revit.ReinforcementTools.Services;
using SolleRen.Utilities.AppDomainUtils;

namespace SolleRen.Revit.ColumnReinforcement.Tests
{
    /// <summary>
    /// Stand-in projects whose column types are linked to stored column configurations, and the column commands run
    /// on them. The user's application data folder, where the configurations are kept, is a folder beside the tests.
    /// </summary>
    internal static class ColumnJobs
    {
        private const double Mm = StandInProject.Mm;

        /// <summary>The user's application data folder in the tests: beside them, emptied for each run.</summary>
        public static readonly string AppData = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AppData");

        static ColumnJobs()
        {
            // Mono's application data folder (%AppData%) is $XDG_CONFIG_HOME.
            if (Directory.Exists(AppData)) Directory.Delete(AppData, true);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", AppData);
            // The names Core gives the application domain, so that configurations persist where the commands look.
            ConfigAppDomain.InitAppDomain("en", Properties.Resources.ApplicationData_ProductF24,
                Properties.Resources.ApplicationData_SubProductF24, null, "tests");
        }

        public static FamilyInstance Column(this UIApplication uiApp, int index = 0) =>
            new FilteredElementCollector(uiApp.ActiveUIDocument.Document).OfCategory(BuiltInCategory.OST_StructuralColumns)
                .OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>().ElementAt(index);

        public static List<Rebar> Rebars(this UIApplication uiApp) =>
            new FilteredElementCollector(uiApp.ActiveUIDocument.Document).OfClass(typeof(Rebar)).Cast<Rebar>().ToList();

        /// <summary>The bars recorded on the column (rebar id → group), empty when it has no record.</summary>
        public static Dictionary<long, OwnerProperty> Recorded(this Element column) =>
            (new ColumnReinforcementSchemaProvider().Provide().GetInfo(column)?.ColumnReinforcementData
                ?? new List<ColumnReinforcementInfo>())
            .SelectMany(i => i.RebarTypeAndIds).ToDictionary(x => x.Key, x => x.Value);

        public static List<Rebar> Group(this UIApplication uiApp, OwnerProperty group) =>
            uiApp.Rebars().Where(r => uiApp.Column().Recorded().TryGetValue(r.Id.Value, out var g) && g == group).ToList();

        /// <summary>The first point of every bar of the set, in millimetres.</summary>
        public static List<XYZ> BarPoints(this Rebar rebar) =>
            Enumerable.Range(0, rebar.NumberOfBarPositions)
                .Select(i => rebar.GetCenterlineCurves(false, true, true, MultiplanarOption.IncludeOnlyPlanarCurves, i)[0].GetEndPoint(0) / Mm)
                .ToList();

        /// <summary>Two rows of corner bars (bottom and top, measured to the stirrup) and closed stirrups every step.</summary>
        public static ColumnReinforcementConfig Config(string name = "Column 400", int barsPerRow = 2, double stepMm = 200,
            string stirrupBar = "10M")
        {
            var config = new ColumnReinforcementConfig { ConfigurationName = name };
            config.MainBarConfig.Items.Add(new ColumnMainItemInConfig
                { RowPos = RowPosition.Bot1, VerPos = VerticalPosition.Bottom, Count = barsPerRow, RebarBarType = Bar("16M") });
            config.MainBarConfig.Items.Add(new ColumnMainItemInConfig
                { RowPos = RowPosition.Top1, VerPos = VerticalPosition.TopStirrup, Count = barsPerRow, RebarBarType = Bar("16M") });
            config.StirrupBarConfig.Items.Add(new ColumnStirrupItemInConfig
            {
                RowPos = RowPosition.None, BarShape = BarShape.OShape, LayoutType = BarLayoutType.OneStep,
                StepL2 = stepMm * Mm, RebarBarType = Bar(stirrupBar),
            });
            return config;
        }

        /// <summary>The configuration with three bar groups for corbels of the type: U bars, top bars, closed loops.</summary>
        public static ColumnReinforcementConfig WithCorbelBars(this ColumnReinforcementConfig config, FamilySymbol corbelType)
        {
            var type = new ColumnCorbelTypeConfig { CorbelType = new PersistModel { Id = corbelType.UniqueId, Name = corbelType.Name } };
            foreach (var row in new[] { RowPosition.Bar1, RowPosition.Bar5, RowPosition.Bar7 })
            {
                type.Items.Add(new ColumnCorbelItemInConfig { RowPos = row, Count = 3, RebarBarType = Bar("10M") });
            }
            config.CorbelBarConfig.Types.Add(type);
            return config;
        }

        /// <summary>A 400 × 400 × 300 mm precast corbel on the column's +Y face, 2000 mm up.</summary>
        public static FamilyInstance AddCorbel(FamilyInstance column)
        {
            var family = StandIn.AddFamily(column.Document, "Corbel", BuiltInCategory.OST_StructConnections, StructuralMaterialType.PrecastConcrete);
            var type = StandIn.AddFamilySymbol(family, "400 x 400 x 300", StandIn.RectangleProfile(400 * Mm, 400 * Mm));
            return StandInFaceBased.AddFaceBasedInstance(type, new XYZ(0, 200 * Mm, 2000 * Mm), XYZ.BasisX, -XYZ.BasisZ, 300 * Mm, column);
        }

        /// <summary>A stand-in project whose column type is linked to the configuration (by default Config()).</summary>
        public static UIApplication Linked(ColumnReinforcementConfig config = null)
        {
            var uiApp = StandInProject.Open();
            Link(uiApp.Column().Symbol, config ?? Config());
            return uiApp;
        }

        /// <summary>Saves the configuration in the repository and links the type to it, as the link window does.</summary>
        public static void Link(FamilySymbol symbol, ColumnReinforcementConfig config)
        {
            config.Persist();
            var info = new RebarHostAndConfigInfo();
            info.ConfigInfo.Configuration = new DisplayModel(config.GUID, config.ConfigurationName);
            info.RebartHostTypeInfo.GUID = symbol.UniqueId;
            info.RebartHostTypeInfo.FamilyName = symbol.FamilyName;
            info.RebartHostTypeInfo.TypeName = symbol.Name;
            info.RebartHostTypeInfo.BType = config.BType;
            using (var transaction = new Transaction(symbol.Document, "Column Link"))
            {
                transaction.Start();
                new ColumnLinkPersistanceSchemaProvider().Provide().SaveInfo(symbol, info);
                transaction.Commit();
            }
        }

        /// <summary>Runs the command behind the licence check on the picked elements; returns what it showed.</summary>
        public static string Run(UIApplication uiApp, string action, out Result result, params Element[] picks)
        {
            var core = new Core.Core { UiApp = uiApp, Action = action, ActionParam = "" };
            uiApp.ActiveUIDocument.Selection.QueuePick(picks);
            var shown = StandInProject.Shown(() => core.StartProtected());
            result = core.Result;
            return shown;
        }

        /// <summary>
        /// Runs a job of the creator whose windows (WPF, which cannot open here) answer as given, in a transaction
        /// as Core runs it; commits on success.
        /// </summary>
        public static Result RunWithWindows(UIApplication uiApp, Func<ColumnReinforcementCreator, Result> job,
            Func<ColumnReinforcementConfig, bool?> modifyWindow = null, Func<PartialUpdateVM, bool?> partialUpdateWindow = null,
            params Element[] picks)
        {
            GlobalToolHelper.DocContainer = new DocumentContainer(uiApp);
            uiApp.ActiveUIDocument.Selection.QueuePick(picks);
            using (var transaction = new Transaction(uiApp.ActiveUIDocument.Document, "Job"))
            {
                transaction.Start();
                var result = job(new AnsweredWindows(uiApp, modifyWindow, partialUpdateWindow));
                if (result == Result.Succeeded) transaction.Commit();
                else transaction.RollBack();
                return result;
            }
        }

        public static PersistModel Bar(string name) => new PersistModel { Id = "-1", Name = name };

        private class AnsweredWindows : ColumnReinforcementCreator
        {
            private readonly Func<ColumnReinforcementConfig, bool?> _modifyWindow;
            private readonly Func<PartialUpdateVM, bool?> _partialUpdateWindow;

            public AnsweredWindows(UIApplication uiApp, Func<ColumnReinforcementConfig, bool?> modifyWindow,
                Func<PartialUpdateVM, bool?> partialUpdateWindow) : base(uiApp)
            {
                _modifyWindow = modifyWindow;
                _partialUpdateWindow = partialUpdateWindow;
            }

            protected override bool? ShowModifyForm(ColumnReinforcementRepositoryModifyInstance repositoryConfig, OwnerProperty owner) =>
                _modifyWindow(repositoryConfig.Configuration);

            protected override bool? ShowPartialUpdateForm() => _partialUpdateWindow(PartialUpdateVM);
        }
    }
}
