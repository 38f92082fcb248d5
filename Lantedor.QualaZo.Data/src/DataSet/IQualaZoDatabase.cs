using System;
using System.Data;
using System.Data.Common;

namespace Lantedor.QualaZo.Data.DataSet
{
    /// <summary>
    /// Management interface to interact with the current QualaZo database instance.
    /// </summary>
    public interface IQualaZoDatabase : IDisposable
    {
        #region Properties

        /// <summary>
        /// Gets the underlying SQL database.
        /// </summary>
        QualaZoSqlDatabase Database { get; }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Checks if a double is Infinity, NaN or outside the bounds of double.
        /// </summary>
        /// <param name="pDouble">Double to check</param>
        /// <returns>The given double, NaN or Infinity</returns>
        double CheckDouble(double pDouble);

        /// <summary>
        /// Creates a single connection to the QualaZo database.
        /// </summary>
        /// <returns>The new connection.</returns>
        /// <remarks>The connection has to be opened before being used.</remarks>
        IDbConnection CreateConnection();

        /// <summary>
        /// Gets the data reader state
        /// </summary>
        /// <param name="pReader">IDataReader</param>
        /// <returns>ReaderState</returns>
        ReaderState GetDataReaderState(IDataReader pReader);

        /// <summary>
        /// Gets a DbCommand from a string query.
        /// </summary>
        /// <param name="pCommandName">Command text</param>
        /// <returns>DbCommand represents a Transact-SQL statement or stored procedure to execute against the data source.</returns>
        DbCommand GetSqlCommand(string pCommandName);

        /// <summary>
        /// DbCommand represents a Transact-SQL statement or stored procedure to execute against the data source for store procedure commands.
        /// </summary>
        /// <param name="pCommandName">Command text</param>
        /// <returns>DbCommand represents a Transact-SQL statement or stored procedure to execute against the data source.</returns>
        DbCommand GetStoredProcedureCommand(string pCommandName);

        /// <summary>
        /// Reads the boolean.
        /// </summary>
        /// <param name="pReader">The IDataReader</param>
        /// <param name="pFieldIndex">Index</param>
        /// <returns>The boolean value</returns>
        bool ReadBoolean(IDataReader pReader, int pFieldIndex);

        /// <summary>
        /// Reads the boolean.
        /// </summary>
        /// <param name="pReader">The IDataReader</param>
        /// <param name="pFieldIndex">Index</param>
        /// <param name="pDefaultValue">The Default value.</param>
        /// <returns>The boolean value</returns>
        bool ReadBoolean(IDataReader pReader, int pFieldIndex, bool pDefaultValue);

        /// <summary>
        /// Reads the date time.
        /// </summary>
        /// <param name="pReader">The IDataReader</param>
        /// <param name="pFieldIndex">Index</param>
        /// <returns>The date time value</returns>
        DateTime ReadDateTime(IDataReader pReader, int pFieldIndex);

        /// <summary>
        /// Reads the date time.
        /// </summary>
        /// <param name="pReader">The IDataReader</param>
        /// <param name="pFieldIndex">Index</param>
        /// <param name="pDefaultValue">The Default value</param>
        /// <returns>The date time value</returns>
        DateTime ReadDateTime(IDataReader pReader, int pFieldIndex, DateTime pDefaultValue);

        /// <summary>
        /// Reads the double.
        /// </summary>
        /// <param name="pReader">The IDataReader</param>
        /// <param name="pFieldIndex">Index</param>
        /// <returns>The double value</returns>
        double ReadDouble(IDataReader pReader, int pFieldIndex);

        /// <summary>
        /// Reads the double.
        /// </summary>
        /// <param name="pReader">The IDataReader</param>
        /// <param name="pFieldIndex">Index</param>
        /// <param name="pDefaultValue">The Default value.</param>
        /// <returns>The double value</returns>
        double ReadDouble(IDataReader pReader, int pFieldIndex, double pDefaultValue);

        /// <summary>
        /// Reads the float.
        /// </summary>
        /// <param name="pReader">The IDataReader</param>
        /// <param name="pFieldIndex">Index</param>
        /// <returns>The float value</returns>
        float ReadFloat(IDataReader pReader, int pFieldIndex);

        /// <summary>
        /// Reads the float.
        /// </summary>
        /// <param name="pReader">The IDataReader</param>
        /// <param name="pFieldIndex">Index</param>
        /// <param name="pDefaultValue">The Default value.</param>
        /// <returns>The float value</returns>
        float ReadFloat(IDataReader pReader, int pFieldIndex, float pDefaultValue);

        /// <summary>
        /// Reads the guid.
        /// </summary>
        /// <param name="pReader">The IDataReader</param>
        /// <param name="pFieldIndex">Index</param>
        /// <returns>The guid value</returns>
        Guid ReadGuid(IDataReader pReader, int pFieldIndex);

        /// <summary>
        /// Reads the guid.
        /// </summary>
        /// <param name="pReader">The IDataReader</param>
        /// <param name="pFieldIndex">Index</param>
        /// <param name="pDefaultValue">The Default value.</param>
        /// <returns>The guid value</returns>
        Guid ReadGuid(IDataReader pReader, int pFieldIndex, Guid pDefaultValue);

        /// <summary>
        /// Reads the int32.
        /// </summary>
        /// <param name="pReader">The IDataReader</param>
        /// <param name="pFieldIndex">Index</param>
        /// <returns>The int32 value</returns>
        int ReadInt32(IDataReader pReader, int pFieldIndex);

        /// <summary>
        /// Reads the int32.
        /// </summary>
        /// <param name="pReader">The IDataReader</param>
        /// <param name="pFieldIndex">Index</param>
        /// <param name="pDefaultValue">The Default value.</param>
        /// <returns>The int32 value</returns>
        int ReadInt32(IDataReader pReader, int pFieldIndex, int pDefaultValue);

        /// <summary>
        /// Reads the int64.
        /// </summary>
        /// <param name="pReader">The IDataReader</param>
        /// <param name="pFieldIndex">Index</param>
        /// <returns>The int64 value</returns>
        long ReadInt64(IDataReader pReader, int pFieldIndex);

        /// <summary>
        /// Reads the int64.
        /// </summary>
        /// <param name="pReader">The IDataReader</param>
        /// <param name="pFieldIndex">Index</param>
        /// <param name="pDefaultValue">The Default value</param>
        /// <returns>The int64 value</returns>
        long ReadInt64(IDataReader pReader, int pFieldIndex, long pDefaultValue);

        /// <summary>
        /// Reads the nullable boolean.
        /// </summary>
        /// <param name="pReader">The IDataReader</param>
        /// <param name="pFieldIndex">Index</param>
        /// <returns>The nullable boolean value</returns>
        bool? ReadNullableBoolean(IDataReader pReader, int pFieldIndex);

        /// <summary>
        /// Reads the date time.
        /// </summary>
        /// <param name="pReader">The IDataReader</param>
        /// <param name="pFieldIndex">Index</param>
        /// <returns>The nullable date time value</returns>
        DateTime? ReadNullableDateTime(IDataReader pReader, int pFieldIndex);

        /// <summary>
        /// Reads the nullable double.
        /// </summary>
        /// <param name="pReader">The IDataReader</param>
        /// <param name="pFieldIndex">Index</param>
        /// <returns>The nullable double value</returns>
        double? ReadNullableDouble(IDataReader pReader, int pFieldIndex);

        /// <summary>
        /// Reads the nullable float.
        /// </summary>
        /// <param name="pReader">The IDataReader</param>
        /// <param name="pFieldIndex">Index</param>
        /// <returns>The nullable float value</returns>
        float? ReadNullableFloat(IDataReader pReader, int pFieldIndex);

        /// <summary>
        /// Reads the nullable guid.
        /// </summary>
        /// <param name="pReader">The IDataReader</param>
        /// <param name="pFieldIndex">Index</param>
        /// <returns>The nullable guid value</returns>
        Guid? ReadNullableGuid(IDataReader pReader, int pFieldIndex);

        /// <summary>
        /// Reads the nullable int32.
        /// </summary>
        /// <param name="pReader">The IDataReader</param>
        /// <param name="pFieldIndex">Index</param>
        /// <returns>The nullable int32 value</returns>
        int? ReadNullableInt32(IDataReader pReader, int pFieldIndex);

        /// <summary>
        /// Reads the nullable int64.
        /// </summary>
        /// <param name="pReader">The IDataReader</param>
        /// <param name="pFieldIndex">Index</param>
        /// <returns>The nullable int64 value</returns>
        long? ReadNullableInt64(IDataReader pReader, int pFieldIndex);

        /// <summary>
        /// Reads the string.
        /// </summary>
        /// <param name="pReader">The IDataReader</param>
        /// <param name="pFieldIndex">Index</param>
        /// <returns>The string value</returns>
        string ReadString(IDataReader pReader, int pFieldIndex);

        /// <summary>
        /// Reads the string.
        /// </summary>
        /// <param name="pReader">The IDataReader</param>
        /// <param name="pFieldIndex">Index</param>
        /// <param name="pAllowNull">Allow null</param>
        /// <returns>The string value</returns>
        string ReadString(IDataReader pReader, int pFieldIndex, bool pAllowNull);

        #endregion Methods
    }

    /// <summary>
    /// Enumeration of data reader state
    /// </summary>
    public enum ReaderState
    {
        /// <summary>
        /// No values are given explicitly, so the members number 0, 1 and 2 in declaration order.
        /// Open is 0 and is therefore also default(ReaderState). Inserting or reordering members
        /// changes these numbers for any code that casts or stores them.
        /// </summary>
        Open,
        Closed,
        /// <summary>
        /// Broken is a state of its own, separate from Closed. Code that only tests for Closed will
        /// treat a Broken reader as still usable.
        /// </summary>
        Broken,
    }
}
