namespace SolleRen.Revit.ReinforcementTools.ReinforcementParameters;

/// <summary>
/// A serializable key and value pair, e.g. a created rebar id and the bar group that owns it.
/// </summary>
public class RebarKeyAndValue<TKey, TValue>
{
    public TKey Key { get; set; }
    public TValue Value { get; set; }
}
