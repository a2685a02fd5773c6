namespace SolleRen.Common.Model
{
    /// <summary>
    /// An item shown in a list: the Id identifies it, the Name is what the user sees. By convention
    /// the Id "-1" stands for "none".
    /// </summary>
    public class DisplayModel
    {
        public string Id { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// Parameterless constructor for serialization and object initializers.
        /// </summary>
        public DisplayModel()
        {
        }

        public DisplayModel(string id, string name)
        {
            Id = id;
            Name = name;
        }

        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>
    /// A list item that also carries the value it stands for.
    /// </summary>
    public class DisplayModel<T> : DisplayModel
    {
        public T Value { get; set; }

        public DisplayModel()
        {
        }

        public DisplayModel(string id, string name, T value) : base(id, name)
        {
            Value = value;
        }
    }
}
