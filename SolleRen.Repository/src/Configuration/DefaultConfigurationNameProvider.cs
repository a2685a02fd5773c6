namespace SolleRen.Repository.Configuration
{
    /// <summary>
    /// Names the configuration used by default among those of a repository. Null when none is set.
    /// </summary>
    public class DefaultConfigurationNameProvider
    {
        public string ConfigurationName { get; set; }
    }
}
