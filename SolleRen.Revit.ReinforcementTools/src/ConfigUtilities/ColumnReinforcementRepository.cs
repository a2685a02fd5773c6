using SolleRen.CommonControls.UI.RepositoriesUI.RepositoryPath.Model;
using System.IO;
using Autodesk.Revit.DB;
using SolleRen.Repository.Repositories.Implementations;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Column;
using SolleRen.Utilities.AppDomainUtils;

namespace SolleRen.Revit.ReinforcementTools.ConfigUtilities;

/// <summary>
/// The saved column configurations: one XML file each in the folder GetPathToConfigs gives, read
/// once when the repository is made.
/// </summary>
public class ColumnReinforcementRepository : XmlFolderConfigurationRepository<ColumnReinforcementConfig>
{
    private const string ConfigsFolderName = "Column Reinforcement Configurations";

    public ColumnReinforcementRepository() : base(GetPathToConfigs())
    {
    }

    /// <summary>
    /// The configurations are kept for the user, not in the document, so every document gets the
    /// same ones.
    /// </summary>
    public static ColumnReinforcementRepository GetRepository(Document doc)
    {
        return new ColumnReinforcementRepository();
    }

    public static string GetPathToConfigs()
    {
        return Path.Combine(RepositoryPathSettings.GetRepositoryPath(), ConfigsFolderName);
    }
}
