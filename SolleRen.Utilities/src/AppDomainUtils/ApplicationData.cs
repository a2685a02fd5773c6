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
        /// %AppData%\&lt;product&gt;\&lt;sub product&gt;, the names that ConfigAppDomain.InitAppDomain put in
        /// the application domain (SolleRen.Product, SolleRen.SubProduct); a name not set is left
        /// out. The folder is not created here.
        /// </summary>
        public static string GetApplicationDataPath()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                AppDomain.CurrentDomain.GetData("SolleRen.Product") as string ?? string.Empty,
                AppDomain.CurrentDomain.GetData("SolleRen.SubProduct") as string ?? string.Empty);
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
