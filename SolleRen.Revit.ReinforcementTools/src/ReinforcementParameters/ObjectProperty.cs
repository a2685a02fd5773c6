namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters
{
    /// <summary>
    /// One property met while a configuration view model is walked by reflection: its depth in
    /// the walk, its name (or, for a collection element, its type name) and its value.
    /// </summary>
    public class ObjectProperty
    {
        public int Level { get; set; }
        public string Name { get; set; }
        public object Value { get; set; }
    }
}
