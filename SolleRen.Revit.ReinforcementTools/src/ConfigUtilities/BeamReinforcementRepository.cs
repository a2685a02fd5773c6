using SolleRen.CommonControls.UI.RepositoriesUI.RepositoryPath.Model;
using System.IO;
using Autodesk.Revit.DB;
using SolleRen.Repository.Repositories.Implementations;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Beam;
using SolleRen.Utilities.AppDomainUtils;

namespace SolleRen.Revit.ReinforcementTools.ConfigUtilities;

/// <summary>
/// The saved beam configurations: one XML file each in the folder GetPathToConfigs gives, read
/// once when the repository is made.
/// </summary>
public class BeamReinforcementRepository : XmlFolderConfigurationRepository<BeamReinforcementConfig>
{
    private const string ConfigsFolderName = "Beam Reinforcement Configurations";

    public BeamReinforcementRepository() : base(GetPathToConfigs())
    {
    }

    /// <summary>
    /// The configurations are kept for the user, not in the document, so every document gets the
    /// same ones.
    /// </summary>
    public static BeamReinforcementRepository GetRepository(Document doc)
    {
        return new BeamReinforcementRepository();
    }

    public static string GetPathToConfigs()
    {
        return Path.Combine(RepositoryPathSettings.GetRepositoryPath(), ConfigsFolderName);
    }
}
