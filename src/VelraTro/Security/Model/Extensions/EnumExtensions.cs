using System;
using System.ComponentModel;
using System.Reflection;

namespace VelraTro.Security.Model.Extensions
{
    public static class EnumExtensions
    {
        /// <summary>
        /// Whether the two values are the same member.
        /// </summary>
        public static bool IsEquals(this Enum value, Enum other)
        {
            return Equals(value, other);
        }

        /// <summary>
        /// The member's [Description] text, or its name where it has none.
        /// </summary>
        public static string GetText(this Enum value)
        {
            FieldInfo field = value.GetType().GetField(value.ToString());
            return field?.GetCustomAttribute<DescriptionAttribute>()?.Description ?? value.ToString();
        }
    }
}
