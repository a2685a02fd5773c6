using System;
using System.Linq;
using System.Windows.Markup;
using SolleRen.Wpf.Extensions.Enums;

namespace SolleRen.Revit.FramingExtensions4D.Forms.MarkupExtensions
{
    /// <summary>
    /// Markup extension giving the members of an enum as an EnumerationMember[] for a combo box's
    /// ItemsSource, each with the text GetMultilanguageString gives for it (in the user's language
    /// in derived classes).
    /// </summary>
    public class LocalizedEnum : MarkupExtension
    {
        public Type EnumType { get; set; }

        public LocalizedEnum(Type enumType)
        {
            EnumType = enumType;
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            var type = Nullable.GetUnderlyingType(EnumType) ?? EnumType;
            return Enum.GetValues(type).Cast<object>()
                .Select(value => new EnumerationMember { Value = value, Description = GetMultilanguageString(value) })
                .ToArray();
        }

        /// <summary>
        /// The text shown for the value; the member's name unless a derived class translates it.
        /// </summary>
        public virtual string GetMultilanguageString(object enumValue)
        {
            return enumValue?.ToString() ?? string.Empty;
        }
    }
}
