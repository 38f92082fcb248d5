using System;

namespace Lantedor
{
    /// <summary>
    /// Argument checks shared by every assembly; each throws when its condition does not hold.
    /// </summary>
    public static class Guard
    {
        public static void ArgumentNotNull(object argumentValue, string argumentName)
        {
            if (argumentValue == null)
            {
                throw new ArgumentNullException(argumentName);
            }
        }

        public static void NotNull(object value, string name)
        {
            ArgumentNotNull(value, name);
        }

        public static void ArgumentNotNullOrEmptyString(string argumentValue, string argumentName)
        {
            ArgumentNotNull(argumentValue, argumentName);

            if (argumentValue.Length == 0)
            {
                throw new ArgumentException("The string must not be empty.", argumentName);
            }
        }

        public static void NotEmptyGuid(Guid value, string name)
        {
            if (value == Guid.Empty)
            {
                throw new ArgumentException("The identifier must not be empty.", name);
            }
        }

        /// <summary>Throws when <paramref name="value"/> equals <paramref name="notExpected"/>.</summary>
        public static void IsNot<T>(T value, T notExpected, string name)
        {
            if (Equals(value, notExpected))
            {
                throw new ArgumentException($"The value must not be '{notExpected}'.", name);
            }
        }

        public static void ArgumentInRange<T>(T minimum, T maximum, T value, string name)
            where T : IComparable<T>
        {
            if (value.CompareTo(minimum) < 0 || value.CompareTo(maximum) > 0)
            {
                throw new ArgumentOutOfRangeException(name, value, $"The value must be between '{minimum}' and '{maximum}'.");
            }
        }

        public static void EnumValueIsDefined(Type enumType, object value, string name)
        {
            if (!Enum.IsDefined(enumType, value))
            {
                throw new ArgumentOutOfRangeException(name, value, $"The value is not defined in '{enumType.Name}'.");
            }
        }

        public static void IsEnumDefined<T>(T value, string name)
            where T : struct, Enum
        {
            EnumValueIsDefined(typeof(T), value, name);
        }
    }
}
