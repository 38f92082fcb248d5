using System;
using System.Data;

namespace Lantedor.QualaZo.Data.Extensions
{
    /// <summary>
    /// Set of extensions to IDataReader to retrieve current values safetly
    /// </summary>
    public static class DataReaderExtensions
    {
        /// <summary>
        /// Extension to the <see cref="IDataReader"/> class to get a value of type <see cref="string"/> that checks if value at <paramref name="columnIndex"/> is DBNull
        /// </summary>
        /// <param name="reader">This Datareader</param>
        /// <param name="columnIndex">Index of the column</param>
        /// <param name="defaultValue">Default value to return if we get a DBNull from the database</param>
        /// <returns><paramref name="defaultValue"/> if the value at <paramref name="columnIndex"/> is DBNull, the native value otherwise.</returns>
        public static string GetStringOrDefault(this IDataReader reader, int columnIndex, string defaultValue = "")
        {
            if (reader == null)
                throw new ArgumentNullException("reader");

            if (!reader.IsDBNull(columnIndex))
                return reader.GetString(columnIndex);

            return defaultValue;
        }

        /// <summary>
        /// Extension to the <see cref="IDataReader"/> class to get a value of type <see cref="double"/> that checks if value at <paramref name="columnIndex"/> is DBNull
        /// </summary>
        /// <param name="reader">This Datareader</param>
        /// <param name="columnIndex">Index of the column</param>
        /// <param name="defaultValue">Default value to return if we get a DBNull from the database</param>
        /// <returns><paramref name="defaultValue"/> if the value at <paramref name="columnIndex"/> is DBNull, the native value otherwise.</returns>
        public static double GetDoubleOrDefault(this IDataReader reader, int columnIndex, double defaultValue = 0)
        {
            if (reader == null)
                throw new ArgumentNullException("reader");

            if (!reader.IsDBNull(columnIndex))
                return reader.GetDouble(columnIndex);

            return defaultValue;
        }

        /// <summary>
        /// Extension to the <see cref="IDataReader"/> class to get a value of type <see cref="int"/> that checks if value at <paramref name="columnIndex"/> is DBNull
        /// </summary>
        /// <param name="reader">This Datareader</param>
        /// <param name="columnIndex">Index of the column</param>
        /// <param name="defaultValue">Default value to return if we get a DBNull from the database</param>
        /// <returns><paramref name="defaultValue"/> if the value at <paramref name="columnIndex"/> is DBNull, the native value otherwise.</returns>
        public static int GetInt32OrDefault(this IDataReader reader, int columnIndex, int defaultValue = 0)
        {
            if (reader == null)
                throw new ArgumentNullException("reader");

            if (!reader.IsDBNull(columnIndex))
                return reader.GetInt32(columnIndex);

            return defaultValue;
        }
    }
}
