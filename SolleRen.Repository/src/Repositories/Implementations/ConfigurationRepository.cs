using System.Collections.Generic;
using System.Linq;
using SolleRen.Repository.Common;
using SolleRen.Repository.Configuration;
using SolleRen.Repository.Repositories.Interfaces;

namespace SolleRen.Repository.Repositories.Implementations
{
    /// <summary>
    /// The configurations of one kind, read once when the repository is made.
    /// </summary>
    public abstract class ConfigurationRepository<T> : IGetRepositoryWithMaybe<T> where T : ConfigurationNameAndGuid
    {
        private readonly List<DeserializedObjectFromFile<T>> _configurations;

        protected ConfigurationRepository(IEnumerable<DeserializedObjectFromFile<T>> configurations)
        {
            _configurations = configurations.ToList();
        }

        public IEnumerable<DeserializedObjectFromFile<T>> Configurations => _configurations;

        public abstract DefaultConfigurationNameProvider DefaultConfigInfo { get; }

        /// <summary>
        /// The first configuration whose GUID is the id.
        /// </summary>
        public Maybe<T> Get(string id)
        {
            var found = _configurations.FirstOrDefault(x => x.Item.GUID == id);
            return found == null ? Maybe<T>.None : new Maybe<T>(found.Item);
        }
    }
}
