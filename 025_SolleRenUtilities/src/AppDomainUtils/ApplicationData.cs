using System;
using System.IO;
using System.Text;
using System.Xml.Serialization;

namespace SolleRen.Utilities.AppDomainUtils
{
    /// <summary>
    /// The add-in's data under the user's application data folder (%AppData%), and the XML files
    /// kept there.
    /// </summary>
    public static class ApplicationData
    {
        /// <summary>
        /// Product folder under %AppData%. ConfigAppDomain.InitAppDomain sets it; empty until then.
        /// </summary>
        public static string ProductFolderName { get; set; } = string.Empty;

        /// <summary>
        /// Folder of the running tool under the product folder. ConfigAppDomain.InitAppDomain sets
        /// it; empty until then.
        /// </summary>
        public static string SubProductFolderName { get; set; } = string.Empty;

        /// <summary>
        /// %AppData%\&lt;product&gt;\&lt;sub product&gt;, with empty names left out. The folder is not created here.
        /// </summary>
        public static string GetApplicationDataPath()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                ProductFolderName ?? string.Empty, SubProductFolderName ?? string.Empty);
        }

        /// <summary>
        /// Writes the object as XML (XmlSerializer of its runtime type, UTF-8) to the file at path,
        /// replacing any existing file. The folder must exist.
        /// </summary>
        public static void SerializeXmlWithPath(object obj, string path)
        {
            var serializer = new XmlSerializer(obj.GetType());
            using (var writer = new StreamWriter(path, false, new UTF8Encoding(false)))
            {
                serializer.Serialize(writer, obj);
            }
        }

        /// <summary>
        /// Reads a file written by SerializeXmlWithPath back into a T.
        /// </summary>
        public static T DeserializeXmlWithPath<T>(string path)
        {
            var serializer = new XmlSerializer(typeof(T));
            using (var reader = new StreamReader(path, Encoding.UTF8, true))
            {
                return (T)serializer.Deserialize(reader);
            }
        }
    }
}
