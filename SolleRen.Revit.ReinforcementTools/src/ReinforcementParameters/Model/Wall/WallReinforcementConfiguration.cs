/*
 * Root of a wall reinforcement configuration. It joins common and door settings with the main,
 * stirrup, edge, diagonal, connection, additional and fabric sheet groups, all created on
 * construction. Optional preview blocks start null, and each is paired with a ShouldSerialize
 * method. Persist writes the whole object as XML into the repository config folder.
 */
using SolleRen.Repository.Configuration;
using SolleRen.Revit.ReinforcementTools.ConfigUtilities;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Common;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Additional;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Common;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Connections;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Diagonal;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Edge;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.FabricSheet;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Main;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.UStirrup;
using SolleRen.Revit.ReinforcementTools.Services;
using SolleRen.Utilities.AppDomainUtils;
using System.IO;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall
{
    /// <summary>
    /// Name and GUID come from ConfigurationNameAndGuid. WallReinforcementObject matches on this
    /// GUID when it removes entries.
    /// </summary>
    public class WallReinforcementConfiguration : ConfigurationNameAndGuid, IXmlConfiguration, IXmlConfigurationWithPersistance<WallReinforcementConfiguration>
    {
        public bool IsPedefinedConfig { get; set; }

        public CommonSettings CommonSettings = new CommonSettings();
        public DoorCommonSettings DoorCommonSettings = new DoorCommonSettings();
        public WallMainReinforcementConfiguration WallMainBars = new WallMainReinforcementConfiguration();
        public WallUStirrupReinforcementConfiguration WallUStirrups = new WallUStirrupReinforcementConfiguration();
        public WallEdgeReinforcementConfiguration WallEdgeBars = new WallEdgeReinforcementConfiguration();
        public WallDiagReinforcementConfiguration WallDiagBars = new WallDiagReinforcementConfiguration();
        public WallConnectionsConfiguration WallConnections = new WallConnectionsConfiguration();
        public WallAdditionalReinfConfiguration WallAdditionalBars = new WallAdditionalReinfConfiguration();
        public WallFabricSheetReinfConfiguration WallFabricSheets = new WallFabricSheetReinfConfiguration();

        /// <summary>
        /// Returns true whenever it completes. Failures from directory creation or serialization
        /// are not caught here.
        /// </summary>
        public bool Persist(string name = "")
        {
            // Sets a static switch before writing and does not reset it, so it stays on after the
            // call.
            MessageGenerator.AcceptAllWarnings = true;
            var path = WallReinforcementRepository.GetPathToConfigs();
            // Creates the folder when it is missing, so the write below has a target directory.
            if (!Directory.Exists(path)) Directory.CreateDirectory(path);
            // Null, empty or whitespace names fall back to ConfigurationName. With name "" and
            // ConfigurationName "Wall A" the file is "Wall A.xml"; name "Copy" gives "Copy.xml".
            if (string.IsNullOrWhiteSpace(name))
            {
                ApplicationData.SerializeXmlWithPath(this,Path.Combine(path, ConfigurationName+".xml"));
            }
            else
            {
                ApplicationData.SerializeXmlWithPath(this, Path.Combine(path, name + ".xml"));
            }
            return true;
        }

        /// <summary>
        /// These blocks are auto-properties with no initializer, so they start null, unlike the
        /// settings fields above.
        /// </summary>
        public WallEdgeReinforcementDifferentFromAnotherSide OpeningEdgeDifferentFromAnotherSideConfigBlock { get; set; }
        public WallEdgeReinforcementPreviewConfiguration OpeningEdgeConfigBlock { get; set; }
        public CustomConfigBaseBase OpeningDiagonalConfigBlock { get; set; }
        public CustomConfigBaseBase PerimEdgeConfigBlock { get; set; }
        public CustomConfigBaseBase PerimDiagonalConfigBlock { get; set; }


        /// <summary>
        /// Each of these methods returns false only while its block is null. They follow the
        /// ShouldSerialize{Property} naming, so they must match the property names.
        /// </summary>
        private bool ShouldSerializeOpeningEdgeDifferentFromAnotherSideConfigBlock()
        {
            return OpeningEdgeDifferentFromAnotherSideConfigBlock != null;
        }

        private bool ShouldSerializeOpeningEdgeConfigBlock()
        {
            return OpeningEdgeConfigBlock != null;
        }

        private bool ShouldSerializeOpeningDiagonalConfigBlock()
        {
            return OpeningDiagonalConfigBlock != null;
        }

        private bool ShouldSerializePerimEdgeConfigBlock()
        {
            return PerimEdgeConfigBlock != null;
        }

        private bool ShouldSerializePerimDiagonalConfigBlock()
        {
            return PerimDiagonalConfigBlock != null;
        }
    }

}
