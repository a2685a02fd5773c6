using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Markup;
using SolleRen.Wpf.Extensions.Attributes;

namespace SolleRen.Wpf.Extensions.Enums
{
    /// <summary>
    /// Markup extension giving the members of an enum as an EnumerationMember[] for a combo box's
    /// ItemsSource. The text of a member comes from its LocalizationKeyAttribute, else its
    /// DescriptionAttribute, else its name.
    /// </summary>
    public class EnumerationExtension : MarkupExtension
    {
        public EnumerationExtension()
        {
        }

        public EnumerationExtension(Type enumType)
        {
            EnumType = enumType;
        }

        public Type EnumType { get; set; }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return GetMembers(EnumType);
        }

        public static EnumerationMember[] GetMembers(Type enumType)
        {
            var type = Nullable.GetUnderlyingType(enumType) ?? enumType;
            return Enum.GetValues(type).Cast<object>()
                .Select(value => new EnumerationMember { Value = value, Description = GetDescription(type, value) })
                .ToArray();
        }

        private static string GetDescription(Type enumType, object value)
        {
            var field = enumType.GetField(value.ToString());
            if (field == null)
            {
                return value.ToString();
            }

            if (field.GetCustomAttributes(typeof(LocalizationKeyAttribute), false).FirstOrDefault() is LocalizationKeyAttribute key)
            {
                return Ac.Mui.Localization.GetString(key.Key, key.DefaultValue);
            }

            if (field.GetCustomAttributes(typeof(DescriptionAttribute), false).FirstOrDefault() is DescriptionAttribute description)
            {
                return description.Description;
            }

            return value.ToString();
        }
    }
}
