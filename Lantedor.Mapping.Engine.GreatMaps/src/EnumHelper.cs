using System;
using System.Linq;

namespace Lantedor.Mapping.Engine.GreatMaps
{
    /// <summary>
    /// Reads the custom attributes placed on an enum member.
    /// </summary>
    public static class EnumHelper
    {
        /// <summary>
        /// All attributes of type T on the member, in declaration order; empty when it has none or
        /// when the value names no member.
        /// </summary>
        public static T[] GetAttributesOfType<T>(Enum value) where T : Attribute
        {
            var member = value.GetType().GetField(value.ToString());
            if (member == null)
            {
                return new T[0];
            }

            return member.GetCustomAttributes(typeof(T), false).Cast<T>().ToArray();
        }

        /// <summary>
        /// The first attribute of type T on the member, or null.
        /// </summary>
        public static T GetAttributeOfType<T>(Enum value) where T : Attribute
        {
            return GetAttributesOfType<T>(value).FirstOrDefault();
        }
    }
}
