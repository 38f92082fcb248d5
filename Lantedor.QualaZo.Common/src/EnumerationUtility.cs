/*
 * Attaches display and logging metadata to enum members through EnumerationAttribute and reads it
 * back by reflection. GetValues filters all values of an enum type by a condition on each member's
 * attribute. The Extension methods fetch the attribute for one value by finding the field whose
 * name equals the value's ToString, and list the public static fields of the enum type. Values
 * that are not a single named member, such as combined flags, have no matching field and yield
 * null.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using Lantedor.QualaZo.Resource.Images;

// ReSharper disable CheckNamespace
namespace Lantedor.QualaZo.Common
// ReSharper restore CheckNamespace
{
    /// <summary>
    /// Class is designed to hold various information about a single <see cref="Enum"/> member.
    /// This class is used in conjunction with the <see cref="EnumerationAttribute"/> when calling <see cref="Enum"/> members.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = false)]
    public class EnumerationAttribute : Attribute
    {
        /// <summary>
        /// An integer value which dictates the display priority of the element in an list.
        /// </summary>
        public int Priority
        {
            get;
            set;
        }

        /// <summary>
        /// Contains the string ID value used to lookup the object's non localized string to use within a user interface.
        /// </summary>
        public string ResourceId
        {
            get;
            set;
        }

        /// <summary>
        /// Contains the string ID value used to lookup the object's detailed(explanation) non localized string.
        /// </summary>
        public string ResourceIdDetails
        {
            get;
            set;
        }

        /// <summary>
        /// An Enum TraceLevel value used to log the specific Enum type based on the severity of the value.
        /// </summary>
        public TraceLevel TraceLevel
        {
            get;
            set;
        }

        /// <summary>
        /// A boolean property which dictates whether or not an enum member is visible in a user interface.
        /// </summary>
        public bool Visible
        {
            get;
            set;
        }
        /// <summary>
        /// Represents the Small Icons associated with an enum
        /// </summary>
        public SmallImage SmallImage
        {
            get;
            set;
        }

        /// <summary>
        /// Represents the large Icons associated with an enum
        /// </summary>
        public LargeImage LargeImage
        {
            get;
            set;
        }

        /// <summary>
        /// Initializes a default "visible" value of <c>true</c> and a default priority <c>-1</c>
        /// </summary>
        public EnumerationAttribute()
        {
            // Only members that carry the attribute get these defaults (visible, Priority -1, no
            // images); members without it have no attribute at all.
            Visible = true;
            Priority = -1;
            SmallImage = SmallImage.None;
            LargeImage = LargeImage.None;
        }

        /// <summary>
        /// Gets the values.
        /// </summary>
        /// <typeparam name="T">Enum to get values for</typeparam>
        /// <param name="condition">condition for the values to get</param>
        /// <returns>Enum values of that type</returns>
        public static IEnumerable<T> GetValues<T>(Func<EnumerationAttribute, bool> condition) where T:Enum
        {
            // ToString gives the member name, and FirstOrDefault keeps only the member declared by
            // T. The condition receives null when the member carries no attribute, so it must
            // handle null. When T has two names for one value, both entries read the attribute of
            // whichever name ToString returns.
            return Enum.GetValues(typeof(T)).OfType<T>().ToList()
                .Where(e => condition(typeof(T).GetMember(e.ToString()).FirstOrDefault(m => m.DeclaringType == typeof(T))?.GetCustomAttribute(typeof(EnumerationAttribute)) as EnumerationAttribute));
        }
    }

    /// <summary>
    /// Contains helper methods for handling <see cref="Enum"/> member attributes.
    /// </summary>
    public static class Extension
    {
        /// <summary>
        /// Returns the <see cref="Enum"/> member's custom <see cref="EnumerationAttribute"/>
        /// </summary>
        /// <param name="enumeration">The <see cref="Enum"/> instance passed in.</param>
        /// <returns>The <see cref="Enum"/> member's custom <see cref="EnumerationAttribute"/></returns>
        public static EnumerationAttribute GetEnumerationAttribute(this Enum enumeration)
        {
            // The assert runs in debug builds only; in release a null value fails with
            // NullReferenceException inside GetFieldAttributes.
            Debug.Assert(!ReferenceEquals(enumeration, null));

            EnumerationAttribute attribute = null;
            var attributes = enumeration.GetFieldAttributes<EnumerationAttribute>();
            if (attributes != null && attributes.Length > 0)
            {
                // AllowMultiple is false on EnumerationAttribute, so the first entry is the only
                // one.
                attribute = attributes[0];
            }

            return attribute;
        }

        /// <summary>
        /// Returns a list of objects that contain the requested attribute.
        /// </summary>
        /// <typeparam name="T">The <see cref="Attribute"/> type to search for.</typeparam>
        /// <param name="enumerationField">The <see cref="Enum"/> member to search for attributes in.</param>
        /// <returns>An array of <typeparam name="T"/> containing any attributes associated with the current <see cref="Enum"/> member passed in, or null if the member is not a single field.</returns>
        public static T[] GetFieldAttributes<T>(this Enum enumerationField) where T : Attribute
        {
            var type = enumerationField.GetType();
            // The field is looked up by ToString, so a combined flags value such as A, B, or an
            // undefined number, has no field of that name and null is returned.
            var enumField = type.GetField(enumerationField.ToString());

            if (enumField != null)
            {
                // An empty array means the member exists but carries no T.
                return enumField.GetCustomAttributes(typeof(T), false) as T[];
            }
            return null;
        }

        /// <summary>
        /// Returns an array of all the values in the specified enum type.
        /// </summary>
        /// <param name="enumValue">An instance of an enum, it doesn't matter which value.</param>
        /// <returns>
        /// An array of all the values in the specified enum type.
        /// </returns>
        public static Array GetValues(this Enum enumValue)
        {
            var type = enumValue.GetType();
            // An enum's public static fields are exactly its named members; the instance field
            // holding the value is excluded. Reflection doesn't promise field order, unlike
            // Enum.GetValues, which sorts by value.
            var fields = type.GetFields(BindingFlags.Public | BindingFlags.Static);
            var values = Array.CreateInstance(type, fields.Length);
            for (var ri = 0; ri < fields.Length; ri++)
            {
                var rvalue = fields[ri].GetValue(null);
                values.SetValue(rvalue, ri);
            }
            return values;

        }
    }

    /// <summary>
    /// Use this attribute on Enum types that need to be serialized and thus share a
    /// similar Enum member type throughout the code (i.e. char or int as underlying value type)
    /// </summary>
    public class EnumerationTypeAttribute : Attribute
    {
        /// <summary>
        /// Inidcates whether an Enum element type should be represented by a numeric value through serialization,
        /// rather than a string value (the default case).
        /// </summary>
        public bool IsNumeric
        {
            get;
            set;
        }
    }
}
