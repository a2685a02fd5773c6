/*
 * Holds a named, GUID-identified beam reinforcement setup made of covers, main, stirrup and
 * support bar settings and a section shape, and saves it as XML into the beam config folder. The
 * folder is created on first save. The file is named after the given name or, if that is blank,
 * after ConfigurationName.
 */
using System.IO;
using SolleRen.Repository.Configuration;
using SolleRen.Revit.ReinforcementTools.ConfigUtilities;
using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Revit.ReinforcementTools.Services;
using SolleRen.Utilities.AppDomainUtils;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Beam;

public class BeamReinforcementConfig : ConfigurationNameAndGuid, IXmlConfigurationWithPersistance<BeamReinforcementConfig>
{
    public BeamCover BeamCovers = new();

    public BeamMainBarConfig MainBarConfig = new();

    public BeamStirrupBarConfig StirrupBarConfig = new();

    public BeamSupportBarConfig SupportBarConfig = new();

    public SectionShape BType = SectionShape.Rect;

    // Whether config is predefined
    public bool IsPedefinedConfig { get; set; }

    // ConfigurationNameAndGUID has already ConfigurationName property
    public bool Persist(string name = "")
    {
        MessageGenerator.AcceptAllWarnings = true;
        string path = BeamReinforcementRepository.GetPathToConfigs();
        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }
        // A whitespace-only name counts as blank, so Persist(" ") writes ConfigurationName.xml.
        if (string.IsNullOrWhiteSpace(name))
            ApplicationData.SerializeXmlWithPath(this, Path.Combine(path, $"{ConfigurationName}.xml"));
        else
            ApplicationData.SerializeXmlWithPath(this, Path.Combine(path, $"{name}.xml"));
        return true;
    }
}
