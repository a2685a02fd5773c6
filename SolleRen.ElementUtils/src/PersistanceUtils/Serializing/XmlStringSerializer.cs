using System.IO;
using System.Xml.Serialization;

namespace SolleRen.ElementUtils.PersistanceUtils.Serializing
{
    /// <summary>
    /// Turns an object into XML text and back with XmlSerializer.
    /// </summary>
    public static class XmlStringSerializer
    {
        public static string Serialize<T>(T obj)
        {
            using (var writer = new StringWriter())
            {
                new XmlSerializer(typeof(T)).Serialize(writer, obj);
                return writer.ToString();
            }
        }

        public static T Deserialize<T>(string xml)
        {
            using (var reader = new StringReader(xml))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
            }
        }
    }
}
