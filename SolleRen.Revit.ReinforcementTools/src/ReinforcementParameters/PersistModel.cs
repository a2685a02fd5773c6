namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters;

/// <summary>
/// Reference to a document element (bar type, hook, coupler, cover ...) as it is saved in a
/// configuration: its UniqueId and its name. Id "-1" means nothing is chosen.
/// </summary>
public class PersistModel
{
    public string Id { get; set; }
    public string Name { get; set; }
}
