using Newtonsoft.Json;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

namespace SolleRen.CommonControls.HelperClasses
{
    public class JsonDeserializer<T>
    {
        /// <summary>
        /// Download errors reach the caller; only a parse failure returns default.
        /// </summary>
        public static T DeserializeJsonFromUrl(string url)
        {
            using (var webClient = new WebClient())
            {
                var json = webClient.DownloadData(url);
                // Bytes are decoded as UTF-8 whatever encoding the server reports.
                var jsonString = Encoding.UTF8.GetString(json);
                try
                {
                    return JsonConvert.DeserializeObject<T>(jsonString);
                }
                catch (System.Exception e)
                {
                    return default;
                }
            }
        }

        /// <summary>
        /// Neither path method catches read or parse errors; both throw.
        /// </summary>
        public static List<T> DeserializeJsonFromPathList(string path) =>
            JsonConvert.DeserializeObject<List<T>>(File.ReadAllText(path));

        public static T DeserializeJsonFromPath(string path) =>
            JsonConvert.DeserializeObject<T>(File.ReadAllText(path));

        public static T DeserializeJson(string json)
        {
            try
            {
                return JsonConvert.DeserializeObject<T>(json);
            }
            catch
            {
                return default;
            }
        }

        /// <summary>
        /// Returns null rather than throwing when serialization fails.
        /// </summary>
        public static string Serialize(object json)
        {
            try
            {
                return JsonConvert.SerializeObject(json);
            }
            catch
            {
                return null;
            }
        }
    }
}
