namespace SolleRen.ElementExtentions.StorageClasses
{
    /// <summary>
    /// A key with its value as text, as kept in stored settings.
    /// </summary>
    public class KeyValue
    {
        public string Key { get; set; }
        public string Value { get; set; }

        public KeyValue()
        {
        }

        public KeyValue(string key, string value)
        {
            Key = key;
            Value = value;
        }
    }
}
