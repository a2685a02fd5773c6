using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using SolleRen.Common.Model;
using SolleRen.Revit.ColumnReinforcement.Commands;
using SolleRen.Revit.ReinforcementTools.ConfigUtilities;
using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Revit.ReinforcementTools.RebarHost.Model;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Column;
using SolleRen.Utilities.AppDomainUtils;

namespace SolleRen.Revit.ColumnReinforcement.Tests
{
    /// <summary>
    /// A stand-in project whose column type is linked to a stored column configuration, and the commands run on it
    /// behind the licence check. The user's application data folder (where the configurations are kept) is a
    /// temporary folder of the test run.
    /// </summary>
    internal static class ColumnJobs
    {
        public const double Mm = StandInProject.Mm;

        static ColumnJobs()
        {
            var appData = Path.Combine(Path.GetTempPath(), "column-jobs-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(appData);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", appData);
            ConfigAppDomain.InitAppDomain("en", Properties.Resources.ApplicationData_ProductF24,
                Properties.Resources.ApplicationData_SubProductF24, null, "tests");
        }

        public static Document Document(this UIApplication uiApp) => uiApp.ActiveUIDocument.Document;

        public static FamilyInstance Column(this UIApplication uiApp) =>
            new FilteredElementCollector(uiApp.Document()).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>().First();

        public static List<Rebar> Rebars(this UIApplication uiApp) =>
            new FilteredElementCollector(uiApp.Document()).OfClass(typeof(Rebar)).Cast<Rebar>().ToList();

        /// <summary>Four corner bars (two rows of two) and closed stirrups every 200 mm.</summary>
        public static ColumnReinforcementConfig Config(string name = "Column 400")
        {
            var config = new ColumnReinforcementConfig { ConfigurationName = name };
            var bar16 = new PersistModel { Id = "-1", Name = "16M" };
            var bar10 = new PersistModel { Id = "-1", Name = "10M" };
            config.MainBarConfig.Items.Add(new ColumnMainItemInConfig
                { RowPos = RowPosition.Bot1, VerPos = VerticalPosition.Bottom, Count = 2, RebarBarType = bar16 });
            config.MainBarConfig.Items.Add(new ColumnMainItemInConfig
                { RowPos = RowPosition.Top1, VerPos = VerticalPosition.TopStirrup, Count = 2, RebarBarType = bar16 });
            config.StirrupBarConfig.Items.Add(new ColumnStirrupItemInConfig
            {
                RowPos = RowPosition.None, BarShape = BarShape.OShape, LayoutType = BarLayoutType.OneStep, RebarBarType = bar10,
            });
            return config;
        }

        /// <summary>A project whose column type is linked to the configuration, saved in the repository.</summary>
        public static UIApplication Linked(ColumnReinforcementConfig config = null)
        {
            var uiApp = StandInProject.Open();
            config = config ?? Config();
            config.Persist();
            Link(uiApp.Column().Symbol, config);
            return uiApp;
        }

        public static void Link(FamilySymbol symbol, ColumnReinforcementConfig config)
        {
            var info = new RebarHostAndConfigInfo();
            info.ConfigInfo.Configuration = new DisplayModel(config.GUID, config.ConfigurationName);
            info.RebartHostTypeInfo.GUID = symbol.UniqueId;
            info.RebartHostTypeInfo.FamilyName = symbol.FamilyName;
            info.RebartHostTypeInfo.TypeName = symbol.Name;
            info.RebartHostTypeInfo.BType = config.BType;
            using (var t = new Transaction(symbol.Document, "Link"))
            {
                t.Start();
                new ColumnLinkPersistanceSchemaProvider().Provide().SaveInfo(symbol, info);
                t.Commit();
            }
        }

        /// <summary>Runs the command behind the licence check on the picked elements; returns what it showed.</summary>
        public static string Run(UIApplication uiApp, string action, out Result result, params Element[] picks)
        {
            var core = new Core.Core { UiApp = uiApp, Action = action, ActionParam = "" };
            if (picks.Length > 0) uiApp.ActiveUIDocument.Selection.QueuePick(picks);
            var shown = StandInProject.Shown(() => core.StartProtected());
            result = core.Result;
            return shown;
        }
    }
}
