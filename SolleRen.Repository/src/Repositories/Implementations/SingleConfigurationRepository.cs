using SolleRen.Repository.Common;
using SolleRen.Repository.Configuration;

namespace SolleRen.Repository.Repositories.Implementations
{
    /// <summary>
    /// A repository of exactly one configuration held in memory, such as the one stored with
    /// existing reinforcement that is being modified. It is the default configuration, and it is
    /// not tied to a file.
    /// </summary>
    public class SingleConfigurationRepository<T> : ConfigurationRepository<T> where T : ConfigurationNameAndGuid
    {
        public SingleConfigurationRepository(T configuration)
            : base(new[] { new DeserializedObjectFromFile<T>(configuration, null) })
        {
            Configuration = configuration;
        }

        public T Configuration { get; }

        public override DefaultConfigurationNameProvider DefaultConfigInfo =>
            new DefaultConfigurationNameProvider { ConfigurationName = Configuration.ConfigurationName };
    }
}
