using System;
using System.Data.SqlTypes;

namespace Lantedor.QualaZo.DataSharing
{
    /// <summary>
    /// Extention methods for class <see cref="DateTime"/>
    /// </summary>
    internal static class DateTimeExtensions
    {
        /// <summary>
        /// Returns a DateTime that is compatible with the SQL Server DateTime.
        /// </summary>
        public static DateTime ToLocalSQLCompatible(this DateTime timestampUtc)
        {
            // DateTime.MinValue is below the SQL Server datetime range, so it becomes
            // SqlDateTime.MinValue (1753-01-01); every other value is converted to local time.
            return timestampUtc == DateTime.MinValue ? SqlDateTime.MinValue.Value : timestampUtc.ToLocalTime();
        }
    }
}
