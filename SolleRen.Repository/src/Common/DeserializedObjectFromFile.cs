namespace SolleRen.Repository.Common
{
    /// <summary>
    /// An object read from a file, with the path it came from (null for one that was never saved).
    /// </summary>
    public class DeserializedObjectFromFile<T>
    {
        public T Item { get; set; }

        public string FilePath { get; set; }

        public DeserializedObjectFromFile()
        {
        }

        public DeserializedObjectFromFile(T item, string filePath)
        {
            Item = item;
            FilePath = filePath;
        }
    }
}
