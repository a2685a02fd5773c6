/*
 * A description attribute that builds its Description on every read by looking up text for its key
 * and wrapping it in a prefix and postfix.
 */
using System.ComponentModel;

namespace SolleRen.SplitExtentions.HelperClasses;

public class LocalizedAttributeSplitExtensions : DescriptionAttribute
{
    string _defaultValue;
    string _postfix;
    string _prefix;

    public LocalizedAttributeSplitExtensions(string displayNameKey, string defaultValue, string prefix, string postfix)
        : base(displayNameKey)
    {
        _defaultValue = defaultValue;
        _prefix = prefix;
        _postfix = postfix;
    }

    /// <summary>
    /// Empty prefix and postfix leave Description as the looked-up text alone.
    /// </summary>
    public LocalizedAttributeSplitExtensions(string displayNameKey, string defaultValue)
        : this(displayNameKey, defaultValue, "", "") { }

    public override string Description
    {
        // DescriptionValue holds the key passed to the base constructor; with prefix "(" and
        // postfix ")", the result reads "(text)".
        get { return _prefix + Ac.Mui.Localization.GetString(DescriptionValue, _defaultValue) + _postfix; }
    }
}
