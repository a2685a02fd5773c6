/*
 * Holds a named, GUID-identified set of additional stirrup settings and writes it as an XML file
 * into the repository's config folder. Persist creates that folder when it is missing, then takes
 * the file name from its argument or, when that is blank, from ConfigurationName.
 */
using System.IO;
using SolleRen.Repository.Configuration;
using SolleRen.Revit.ReinforcementTools.ConfigUtilities;
using SolleRen.Revit.ReinforcementTools.Services;
using SolleRen.Utilities.AppDomainUtils;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Additional;

public class AdditionalReinforcementConfig : ConfigurationNameAndGuid, IXmlConfigurationWithPersistance<AdditionalReinforcementConfig>
{
    public AdditionalStirrupBarConfig StirrupBarConfig = new();

    // Whether config is predefined
    public bool IsPedefinedConfig { get; set; }

    // ConfigurationNameAndGUID has already ConfigurationName property
    public bool Persist(string name = "")
    {
        MessageGenerator.AcceptAllWarnings = true;
        string path = AdditionalReinforcementRepository.GetPathToConfigs();
        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }
        // A null, empty or whitespace name falls back to ConfigurationName, and saving under
        // another name leaves the ConfigurationName written inside the file unchanged.
        if (string.IsNullOrWhiteSpace(name))
            ApplicationData.SerializeXmlWithPath(this, Path.Combine(path, $"{ConfigurationName}.xml"));
        else
            ApplicationData.SerializeXmlWithPath(this, Path.Combine(path, $"{name}.xml"));
        return true;
    }
}
