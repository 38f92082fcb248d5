using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Reflection;
using Lantedor.QualaZo.Configuration;

namespace Lantedor.QualaZo.Patroller.Core.Configuration
{
    /// <summary>
    /// Represents a validation attribute.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public abstract class ValidationAttribute : Attribute
    {
        /// <summary>
        /// Determines whether the specified value is valid.
        /// </summary>
        /// <param name="value">Value to check.</param>
        /// <param name="fieldName">Name of the value being validated.</param>
        /// <exception cref="ConfigurationException">Thrown when the value is not valid.</exception>
        public abstract void Validate(object value, string fieldName);

        /// <summary>
        /// Determines whether the members within the specified object satisfy the validation rules.
        /// </summary>
        /// <param name="o">Object to check. Can be null.</param>
        public static void ValidateObject(object o)
        {
            ValidateObject(o, new List<object>());
        }

        private static void ValidateObject(object o, List<object> visited)
        {
            if (o == null)
            {
                return;
            }

            var type = o.GetType();

            if (visited.Exists(v => ReferenceEquals(v, o) || (type.IsValueType && o.Equals(v))))
            {
                return;
            }

            visited.Add(o);

            var fields = type.GetFields();
            foreach (var field in fields)
            {
                // Attributes are looked up on the member itself and not inherited.
                var attributes = field.GetCustomAttributes(typeof(ValidationAttribute), false);
                if (attributes.Length != 0)
                {
                    foreach (ValidationAttribute attribute in attributes)
                    {
                        attribute.Validate(field.GetValue(o), field.Name);
                    }
                }
                else if (!field.IsStatic && !field.FieldType.IsPrimitive && !field.FieldType.IsArray && !field.FieldType.IsEnum && field.FieldType != typeof(string))
                {
                    ValidateObject(field.GetValue(o), visited);
                }
            }

            var properties = type.GetProperties();
            foreach (var property in properties)
            {
                var attributes = property.GetCustomAttributes(typeof(ValidationAttribute), false);
                if (attributes.Length != 0)
                {
                    foreach (ValidationAttribute attribute in attributes)
                    {
                        attribute.Validate(property.GetValue(o, null), property.Name);
                    }
                }
                else if (property.GetIndexParameters().Length == 0 && property.GetGetMethod()?.IsStatic != true && !type.IsPrimitive && !type.IsArray && !type.IsEnum && !(o is string))
                {
                    ValidateObject(property.GetValue(o, null), visited);
                }
            }
        }
    }

    /// <summary>
    /// Specifies that the string value represents a connection string to an SQL database
    /// that the currenly logged on user can connect to.
    /// </summary>
    public sealed class ConnectionStringAttribute : ValidationAttribute
    {
        /// <summary>
        /// Determines whether the specified value is valid.
        /// </summary>
        /// <param name="value">Value to check.</param>
        /// <param name="fieldName">Name of the value being validated.</param>
        /// <exception cref="ConfigurationException">Thrown when the value is not a valid connection string.</exception>
        public override void Validate(object value, string fieldName)
        {
            try
            {
                var connectionStringBuilder = new SqlConnectionStringBuilder(value as string)
                {
                    InitialCatalog = "master",
                    ConnectTimeout = 2
                };

                var connection = new SqlConnection(connectionStringBuilder.ToString());
                using (connection)
                {
                    connection.Open();
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a null or malformed connection string, is reported as a
                // configuration error for this field.
                throw new ConfigurationException($"Could not connect to the SQL server specified by {fieldName}.", ex);
            }
        }
    }

    /// <summary>
    /// Specifies that the string value represents a folder that the currenly logged on user can read and write to.
    /// </summary>
    public sealed class FolderIsAccessibleAttribute : ValidationAttribute
    {
        /// <summary>
        /// Determines whether the specified value is valid.
        /// </summary>
        /// <param name="value">Value to check.</param>
        /// <param name="fieldName">Name of the value being validated.</param>
        /// <exception cref="ConfigurationException">Thrown when the value is not a valid folder.</exception>
        public override void Validate(object value, string fieldName)
        {
            var path = value as string;
            if (string.IsNullOrWhiteSpace(path))
            {
                throw new ConfigurationException($"Value {fieldName} does not represent a valid folder path.");
            }

            try
            {
                if (!Directory.Exists(path))
                {
                    // A missing folder is created, so this validation has a side effect on disk.
                    Directory.CreateDirectory(path);
                }

                // Write access is proved by actually writing a random temporary file, which is
                // removed when the stream closes.
                using (FileStream fs = File.Create(Path.Combine(path, Path.GetRandomFileName()), 1024, FileOptions.DeleteOnClose))
                {
                    fs.WriteByte(0);
                    fs.Flush();
                }
            }
            catch (Exception ex)
            {
                throw new ConfigurationException($"Folder specified by {fieldName} is not accessible.", ex);
            }
        }
    }

    /// <summary>
    /// Specifies that the string value cannot be null or empty.
    /// </summary>
    public sealed class NotEmptyAttribute : ValidationAttribute
    {
        /// <summary>
        /// Determines whether the specified value is valid.
        /// </summary>
        /// <param name="value">Value to check.</param>
        /// <param name="fieldName">Name of the value being validated.</param>
        /// <exception cref="ConfigurationException">Thrown when the value is not valid.</exception>
        public override void Validate(object value, string fieldName)
        {
            // Non-string values also fail, because the cast yields null.
            if (string.IsNullOrEmpty(value as string))
            {
                throw new ConfigurationException($"Value of {fieldName ?? "<?>"} cannot be null or empty.");
            }
        }
    }

    /// <summary>
    /// Specifies that the value cannot be null.
    /// </summary>
    public sealed class NotNullAttribute : ValidationAttribute
    {
        /// <summary>
        /// Determines whether the specified value is valid.
        /// </summary>
        /// <param name="value">Value to check.</param>
        /// <param name="fieldName">Name of the value being validated.</param>
        /// <exception cref="ConfigurationException">Thrown when the value is not valid.</exception>
        public override void Validate(object value, string fieldName)
        {
            if (value == null)
            {
                throw new ConfigurationException($"Value of {fieldName ?? "<?>"} cannot be null.");
            }
        }
    }

    /// <summary>
    /// Specifies that the value is either a positive number or a TimeSpan that is not a negative TimeSpan.
    /// </summary>
    public sealed class PositiveAttribute : ValidationAttribute
    {
        /// <summary>
        /// Determines whether the specified value is valid.
        /// </summary>
        /// <param name="value">Value to check.</param>
        /// <param name="fieldName">Name of the value being validated.</param>
        /// <exception cref="ConfigurationException">Thrown when the value is not a positive number.</exception>
        public override void Validate(object value, string fieldName)
        {
            try
            {
                if (value is TimeSpan)
                {
                    var ts = (TimeSpan)value;
                    if (ts < TimeSpan.Zero)
                    {
                        throw new ConfigurationException($"Value {fieldName} cannot be negative.");
                    }
                }
                else
                {
                    // Zero passes; null converts to 0 and also passes. Non-convertible values
                    // throw InvalidCastException and an unparsable string throws FormatException;
                    // both are rewrapped below.
                    var numericValue = Convert.ToDouble(value);
                    if (numericValue < 0)
                    {
                        throw new ConfigurationException($"Value {fieldName} cannot be negative.");
                    }
                }
            }
            catch (InvalidCastException ex)
            {
                throw new ConfigurationException($"Value {fieldName} does not represent a numeric value.", ex);
            }
            catch (FormatException ex)
            {
                throw new ConfigurationException($"Value {fieldName} does not represent a numeric value.", ex);
            }
        }
    }
}
