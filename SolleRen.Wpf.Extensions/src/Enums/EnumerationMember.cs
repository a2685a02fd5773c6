namespace SolleRen.Wpf.Extensions.Enums
{
    /// <summary>
    /// One enum member as listed in a combo box: the value and the text shown for it.
    /// </summary>
    public class EnumerationMember
    {
        public string Description { get; set; }

        public object Value { get; set; }

        public override string ToString()
        {
            return Description;
        }
    }
}
