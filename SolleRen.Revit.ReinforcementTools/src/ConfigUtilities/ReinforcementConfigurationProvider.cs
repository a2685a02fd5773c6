using SolleRen.Repository.Configuration;
using SolleRen.Repository.Repositories.Interfaces;

namespace SolleRen.Revit.ReinforcementTools.ConfigUtilities;

/// <summary>
/// Resolves the configuration that a type link names by its GUID.
/// </summary>
public abstract class ReinforcementConfigurationProvider<T> where T : ConfigurationNameAndGuid
{
    private readonly IGetRepositoryWithMaybe<T> _repository;

    protected ReinforcementConfigurationProvider(IGetRepositoryWithMaybe<T> repository)
    {
        _repository = repository;
    }

    /// <summary>
    /// The configuration whose GUID is the id, or null when the repository has none.
    /// </summary>
    public T GetLinkConfig(string id)
    {
        var configuration = _repository.Get(id);
        return configuration.HasValue ? configuration.Value : null;
    }
}
