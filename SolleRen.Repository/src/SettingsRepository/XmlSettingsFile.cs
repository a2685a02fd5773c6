using System.IO;
using SolleRen.Utilities.AppDomainUtils;

namespace SolleRen.Repository.SettingsRepository
{
    /// <summary>
    /// One settings object kept in one XML file.
    /// </summary>
    public class XmlSettingsFile<T> where T : class, new()
    {
        public XmlSettingsFile(string filePath)
        {
            FilePath = filePath;
        }

        public string FilePath { get; }

        /// <summary>
        /// The stored settings, or new settings when the file does not exist.
        /// </summary>
        public T Load()
        {
            return File.Exists(FilePath) ? ApplicationData.DeserializeXmlWithPath<T>(FilePath) : new T();
        }

        public void Save(T settings)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            ApplicationData.SerializeXmlWithPath(settings, FilePath);
        }
    }
}
