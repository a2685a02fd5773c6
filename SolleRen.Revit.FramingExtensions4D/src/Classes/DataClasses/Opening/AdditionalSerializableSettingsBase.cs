using System.Collections.Generic;
using SolleRen.ElementExtentions.StorageClasses;
using SolleRen.ElementUtils.PersistanceUtils.Serializing;

namespace SolleRen.Revit.FramingExtensions4D.Classes.DataClasses.Opening
{
    /// <summary>
    /// Extra settings of a framing element, each kept under its key as XML text, so that settings of
    /// any type fit in one serializable list.
    /// </summary>
    public class AdditionalSerializableSettingsBase
    {
        public List<KeyValue> SerializedSettings { get; set; } = new List<KeyValue>();

        /// <summary>
        /// Stores the value as XML text under the key, replacing what the key held before.
        /// </summary>
        public void SetSerializedSetting<T>(string key, T value)
        {
            string xml = XmlStringSerializer.Serialize(value);
            KeyValue setting = SerializedSettings.Find(s => s.Key == key);
            if (setting == null)
            {
                SerializedSettings.Add(new KeyValue(key, xml));
            }
            else
            {
                setting.Value = xml;
            }
        }
    }
}
