using System;

namespace SolleRen.Repository.Configuration
{
    /// <summary>
    /// Name and identity of a saved configuration. The name is also its file name; links to the
    /// configuration keep the GUID, so they survive a rename.
    /// </summary>
    public class ConfigurationNameAndGuid
    {
        public string ConfigurationName { get; set; }

        /// <summary>
        /// A new configuration gets a fresh GUID; a configuration read from XML keeps the stored one.
        /// </summary>
        public string GUID { get; set; } = Guid.NewGuid().ToString();
    }
}
