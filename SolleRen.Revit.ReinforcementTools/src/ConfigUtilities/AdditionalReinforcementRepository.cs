using SolleRen.CommonControls.UI.RepositoriesUI.RepositoryPath.Model;
using System.IO;
using Autodesk.Revit.DB;
using SolleRen.Repository.Repositories.Implementations;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Additional;
using SolleRen.Utilities.AppDomainUtils;

namespace SolleRen.Revit.ReinforcementTools.ConfigUtilities;

/// <summary>
/// The saved additional stirrup configurations: one XML file each in the folder GetPathToConfigs gives, read
/// once when the repository is made.
/// </summary>
public class AdditionalReinforcementRepository : XmlFolderConfigurationRepository<AdditionalReinforcementConfig>
{
    private const string ConfigsFolderName = "Additional Reinforcement Configurations";

    public AdditionalReinforcementRepository() : base(GetPathToConfigs())
    {
    }

    /// <summary>
    /// The configurations are kept for the user, not in the document, so every document gets the
    /// same ones.
    /// </summary>
    public static AdditionalReinforcementRepository GetRepository(Document doc)
    {
        return new AdditionalReinforcementRepository();
    }

    public static string GetPathToConfigs()
    {
        return Path.Combine(RepositoryPathSettings.GetRepositoryPath(), ConfigsFolderName);
    }
}
