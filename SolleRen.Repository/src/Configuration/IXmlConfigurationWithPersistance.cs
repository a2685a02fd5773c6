namespace SolleRen.Repository.Configuration
{
    /// <summary>
    /// A configuration of type T that saves itself as one XML file in its configurations folder.
    /// </summary>
    public interface IXmlConfigurationWithPersistance<T>
    {
        /// <summary>
        /// Saves under the given name, or under the configuration's own name when none is given.
        /// </summary>
        bool Persist(string name = "");
    }
}
