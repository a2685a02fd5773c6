using System;
using System.ComponentModel;
using System.Linq;

namespace SolleRen.Revit.FramingExtensions4D.Classes.Utils
{
    public static class EnumHellper
    {
        /// <summary>
        /// The text of the member's DescriptionAttribute, or the member's name when it has none.
        /// </summary>
        public static string GetDescription(Enum value)
        {
            var field = value.GetType().GetField(value.ToString());
            var description = field?.GetCustomAttributes(typeof(DescriptionAttribute), false)
                .OfType<DescriptionAttribute>().FirstOrDefault();
            return description != null ? description.Description : value.ToString();
        }
    }
}
