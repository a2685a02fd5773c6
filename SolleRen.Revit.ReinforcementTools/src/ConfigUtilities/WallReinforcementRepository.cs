using SolleRen.CommonControls.UI.RepositoriesUI.RepositoryPath.Model;
using System.IO;
using Autodesk.Revit.DB;
using SolleRen.Repository.Repositories.Implementations;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall;
using SolleRen.Utilities.AppDomainUtils;

namespace SolleRen.Revit.ReinforcementTools.ConfigUtilities;

/// <summary>
/// The saved wall configurations: one XML file each in the folder GetPathToConfigs gives, read
/// once when the repository is made.
/// </summary>
public class WallReinforcementRepository : XmlFolderConfigurationRepository<WallReinforcementConfiguration>
{
    private const string ConfigsFolderName = "Wall Reinforcement Configurations";

    public WallReinforcementRepository() : base(GetPathToConfigs())
    {
    }

    /// <summary>
    /// The configurations are kept for the user, not in the document, so every document gets the
    /// same ones.
    /// </summary>
    public static WallReinforcementRepository GetRepository(Document doc)
    {
        return new WallReinforcementRepository();
    }

    public static string GetPathToConfigs()
    {
        return Path.Combine(RepositoryPathSettings.GetRepositoryPath(), ConfigsFolderName);
    }
}
