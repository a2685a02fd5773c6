/*
 * Holds a named, GUID-identified column reinforcement setup made of covers, main, stirrup and
 * corbel bar settings and a section shape, and writes it as XML to the column config folder.
 * Persist creates the folder if it is missing. The file is named after the argument, or after
 * ConfigurationName when the argument is blank.
 */
using System.IO;
using SolleRen.Repository.Configuration;
using SolleRen.Revit.ReinforcementTools.ConfigUtilities;
using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Revit.ReinforcementTools.Services;
using SolleRen.Utilities.AppDomainUtils;

namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters.Model.Column;

public class ColumnReinforcementConfig : ConfigurationNameAndGuid, IXmlConfigurationWithPersistance<ColumnReinforcementConfig>
{
    public ColumnCover Covers = new();

    public ColumnMainBarConfig MainBarConfig = new();

    public ColumnStirrupBarConfig StirrupBarConfig = new();

    public ColumnCorbelBarConfig CorbelBarConfig = new();

    public SectionShape BType = SectionShape.Rect;

    // Whether config is predefined
    public bool IsPedefinedConfig { get; set; }

    // ConfigurationNameAndGUID has already ConfigurationName property
    public bool Persist(string name = "")
    {
        MessageGenerator.AcceptAllWarnings = true;
        string path = ColumnReinforcementRepository.GetPathToConfigs();
        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }
        // Passing a name saves a copy under that file name without changing the ConfigurationName
        // inside the written data.
        if (string.IsNullOrWhiteSpace(name))
            ApplicationData.SerializeXmlWithPath(this, Path.Combine(path, $"{ConfigurationName}.xml"));
        else
            ApplicationData.SerializeXmlWithPath(this, Path.Combine(path, $"{name}.xml"));
        return true;
    }
}
