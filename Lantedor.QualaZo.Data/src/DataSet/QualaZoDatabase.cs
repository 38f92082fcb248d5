/*
 * Wraps one QualaZoSqlDatabase built from a configured connection format and a database name, and
 * exposes it through IQualaZoDatabase. The constructor resolves the name, formats the connection
 * string and creates the inner database. CreateConnection then hands back that database's single
 * cached connection, while GetSqlCommand and GetStoredProcedureCommand create commands that carry
 * the shared static timeout. The Read helpers take a reader already on a row plus a column index,
 * and most types come in three forms: one throws NullReferenceException on DBNull, one substitutes
 * a caller default, and one returns a nullable. Disposing this object disposes the inner database
 * and, with it, the cached connection.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Lantedor.QualaZo.Data;
using Lantedor.QualaZo.Common.Helpers;
using Lantedor.QualaZo.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Data;

namespace Lantedor.QualaZo.Data.DataSet
{
    /// <summary>
    /// Class for access to the QualaZo SQL back office database.
    /// </summary>
    public class QualaZoDatabase : IQualaZoDatabase, IDisposable
    {
        #region Consts

        /// <summary>
        /// SQL Server's system catalog; passing this as dbName makes the constructor build a
        /// connection to that catalog instead of to a back-office one.
        /// </summary>
        public const string MasterDatabaseName = "master";

        #endregion

        #region Properties

        /// <summary>
        /// SQL Database object used to talk to the back office database.
        /// </summary>
        public QualaZoSqlDatabase Database { get; private set; }

        /// <summary>
        /// The value stored within the user settings for the command timeout.
        /// </summary>
        public static int SettingCommandTimeout { get; set; } = 1800;

        #endregion

        #region Constructors

        /// <summary>
        /// Default Constructor.
        /// </summary>
        /// <param name="dbName"> The name of back office database to use.</param>
        public QualaZoDatabase(string dbName = null)
        {
            // A null argument falls back to the name held in SettingsManager.SettingName, so the
            // parameterless form always targets the configured back-office database.
            dbName = dbName ?? SettingsManager.SettingName;

            // The name is placed into the configured connection format; see GetConnectionString
            // for how the placeholder is filled.
            string connectionStr = this.GetConnectionString(dbName);
            // Only the connection string is stored here; no connection object exists until
            // CreateConnection asks the inner database for one.
            this.Database = new QualaZoSqlDatabase(connectionStr);
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Guards Dispose(bool) so that a second Dispose call, or a finalizer run after an explicit
        /// Dispose, does no further work.
        /// </summary>
        private bool m_disposed = false;

        /// <summary>
        /// Dispose method of IDisposable.
        /// </summary>
        public void Dispose()
        {
            // Runs the managed cleanup path, which disposes the inner database and its cached
            // connection.
            this.Dispose(true);
            // The object is already cleaned up at this point, so the finalizer no longer needs to
            // run.
            GC.SuppressFinalize(this);
        }

        protected void Dispose(bool disposing)
        {
            if (!m_disposed)
            {
                // Only an explicit Dispose reaches this branch; from the finalizer the inner
                // database may already have been finalized, so it is not touched.
                if (disposing)
                {
                    if (this.Database != null)
                    {
                        // This drops the inner database's cached connection, so any connection a
                        // caller got from CreateConnection is disposed as well.
                        this.Database.Dispose();
                    }
                }
            }
            // The flag is set on both the explicit and the finalizer path, so whichever runs first
            // marks the object as done.
            this.m_disposed = true;
        }

        ~QualaZoDatabase()
        {
            // Passing false skips all managed cleanup and only marks the object as disposed.
            Dispose(false);
        }

        #endregion

        #region IBackOfficeDatabase Member

        #region Methods

        /// <summary>
        /// The double to validate.
        /// </summary>
        /// <param name="pDouble"> Value to check for not-a-number errors. </param>
        /// <returns> Returns the value if not NaN or infinite; otherwise 0 is 
        /// returned.</returns>
        public double CheckDouble(double pDouble)
        {
            // Both NaN and the infinities become 0, for example 0.0/0.0 or 1.0/0.0 return 0, while
            // 2.5 comes back unchanged.
            if (double.IsInfinity(pDouble) || double.IsNaN(pDouble))
            {
                return 0;
            }
            return pDouble;
        }

        /// <summary>
        /// Gets the connection of the database.
        /// </summary>
        /// <returns> Returns the connection. </returns>
        public IDbConnection CreateConnection()
        {
            // Every call returns the same connection object held by Database, so all callers on
            // this instance share it; it is not opened here, and this object's Dispose releases
            // it.
            return this.Database.GetConnection();
        }

        /// <summary>
        /// Helper method used to check the reader's state.
        /// </summary>
        /// <param name="pReader"> Reader to inspect </param>
        /// <returns> The state of the reader. </returns>
        public ReaderState GetDataReaderState(IDataReader pReader)
        {
            // A missing reader is reported as Broken rather than throwing, so callers can test the
            // state before reading.
            if (pReader == null)
            {
                return ReaderState.Broken;
            }
            // An existing reader is only ever reported as Closed or Open, based on IsClosed alone.
            return (pReader.IsClosed) ? ReaderState.Closed : ReaderState.Open;
        }

        /// <summary>
        /// Helper method used to get a new IDbCommand from SQL.
        /// </summary>
        /// <param name="pCommandName"> SQL command to exec </param>
        /// <returns> New IDbCommand of the SQL command. </returns>
        public System.Data.Common.DbCommand GetSqlCommand(string pCommandName)
        {
            // The string is sent as SQL text; the command is not run here.
            var cmd = this.Database.GetSqlStringCommand(pCommandName);
            // The timeout, in seconds, comes from the static property shared by every instance,
            // 1800 or 30 minutes by default; it is copied at creation, so a later change affects
            // only commands created afterwards.
            cmd.CommandTimeout = QualaZoDatabase.SettingCommandTimeout;
            return cmd;
        }

        /// <summary>
        /// Helper method used to get a new IDbCommand from Stored Procedures.
        /// </summary>
        /// <param name="pCommandName"> Stored procedure to exec </param>
        /// <returns> New IDbCommand of the stored procedure. </returns>
        public System.Data.Common.DbCommand GetStoredProcedureCommand(string pCommandName)
        {
            // The name given is used as the stored procedure to call rather than as SQL text.
            var cmd = this.Database.GetStoredProcCommand(pCommandName);
            // Stored procedures get the same shared timeout as SQL text commands, copied at
            // creation.
            cmd.CommandTimeout = QualaZoDatabase.SettingCommandTimeout;
            return cmd;
        }

        /// <summary>
        /// Helper method to conveniently read a bool from the database.
        /// </summary>
        /// <param name="pReader"> DataReader, must have at least one result </param>
        /// <param name="pFieldIndex"> Column index from which to read. </param>
        /// <returns> True or False </returns>
        public bool ReadBoolean(IDataReader pReader, int pFieldIndex)
        {
            // This strict overload turns a database NULL into NullReferenceException; callers that
            // can accept NULL use the overload with a default or ReadNullableBoolean instead.
            if (pReader.IsDBNull(pFieldIndex))
            {
                throw new NullReferenceException();
            }

            return pReader.GetBoolean(pFieldIndex);
        }

        /// <summary>
        /// Helper method to conveniently read a bool from the database.
        /// </summary>
        /// <param name="pReader"> DataReader, must have at least one result </param>
        /// <param name="pFieldIndex"> Column index from which to read. </param>
        /// <param name="pDefaultValue"> Default record to set if source value is DBNull.</param>
        /// <returns> True or False </returns>
        public bool ReadBoolean(IDataReader pReader, int pFieldIndex, bool pDefaultValue)
        {
            // For example, with pDefaultValue false a NULL column returns false, while a stored
            // true returns true.
            return (pReader.IsDBNull(pFieldIndex)) ? pDefaultValue : pReader.GetBoolean(pFieldIndex);
        }

        /// <summary>
        /// Helper method to conveniently read a datetime from the database.
        /// </summary>
        /// <param name="pReader"> DataReader, must have at least one result </param>
        /// <param name="pFieldIndex"> Column index from which to read. </param>
        /// <returns></returns>
        public DateTime ReadDateTime(IDataReader pReader, int pFieldIndex)
        {
            // As with ReadBoolean, NULL is an error here, so this overload suits columns that must
            // hold a value.
            if (pReader.IsDBNull(pFieldIndex))
            {
                throw new NullReferenceException();
            }

            return pReader.GetDateTime(pFieldIndex);
        }

        /// <summary>
        /// Helper method to conveniently read a datetime from the database.
        /// </summary>
        /// <param name="pReader"> DataReader, must have at least one result </param>
        /// <param name="pFieldIndex"> Column index from which to read. </param>
        /// <param name="pDefaultValue"> Default record to set if source value is DBNull.</param>
        /// <returns></returns>
        public DateTime ReadDateTime(IDataReader pReader, int pFieldIndex, DateTime pDefaultValue)
        {
            // A NULL column yields exactly the DateTime the caller supplies; nothing is adjusted
            // or converted.
            return (pReader.IsDBNull(pFieldIndex)) ? pDefaultValue : pReader.GetDateTime(pFieldIndex);
        }

        /// <summary>
        /// Helper method to conveniently read a double from the database.
        /// </summary>
        /// <param name="pReader"> DataReader, must have at least one result </param>
        /// <param name="pFieldIndex"> Column index from which to read. </param>
        /// <returns></returns>
        public double ReadDouble(IDataReader pReader, int pFieldIndex)
        {
            // NULL raises NullReferenceException; other values are returned as stored and are not
            // passed through CheckDouble.
            if (pReader.IsDBNull(pFieldIndex))
            {
                throw new NullReferenceException();
            }

            return pReader.GetDouble(pFieldIndex);
        }

        /// <summary>
        /// Helper method to conveniently read a double from the database.
        /// </summary>
        /// <param name="pReader"> DataReader, must have at least one result </param>
        /// <param name="pFieldIndex"> Column index from which to read. </param>
        /// <param name="pDefaultValue"> Default record to set if source value is DBNull.</param>
        /// <returns></returns>
        public double ReadDouble(IDataReader pReader, int pFieldIndex, double pDefaultValue)
        {
            // Only a NULL column triggers the default; a stored NaN or infinity is returned as is.
            return (pReader.IsDBNull(pFieldIndex)) ? pDefaultValue : pReader.GetDouble(pFieldIndex);
        }

        /// <summary>
        /// Helper method to conveniently read a float from the database.
        /// </summary>
        /// <param name="pReader"> DataReader, must have at least one result </param>
        /// <param name="pFieldIndex"> Column index from which to read. </param>
        /// <returns></returns>
        public float ReadFloat(IDataReader pReader, int pFieldIndex)
        {
            // NULL is rejected before any read takes place, the same as in the other strict
            // overloads.
            if (pReader.IsDBNull(pFieldIndex))
            {
                throw new NullReferenceException();
            }

            // The column is read as a double and then narrowed, so it must hold a value GetDouble
            // accepts; precision drops to float, for example 0.1 becomes the nearest float, and
            // magnitudes above float.MaxValue become infinity.
            return (float)pReader.GetDouble(pFieldIndex);
        }

        /// <summary>
        /// Helper method to conveniently read a float from the database.
        /// </summary>
        /// <param name="pReader"> DataReader, must have at least one result </param>
        /// <param name="pFieldIndex"> Column index from which to read. </param>
        /// <param name="pDefaultValue"> Default record to set if source value is DBNull.</param>
        /// <returns></returns>
        public float ReadFloat(IDataReader pReader, int pFieldIndex, float pDefaultValue)
        {
            // The same read-as-double-then-narrow path as the strict overload, with the default
            // used only for NULL.
            return (pReader.IsDBNull(pFieldIndex)) ? pDefaultValue : (float)pReader.GetDouble(pFieldIndex);
        }

        /// <summary>
        /// Helper method to conveniently read a Guid from the database.
        /// </summary>
        /// <param name="pReader"> DataReader, must have at least one result </param>
        /// <param name="pFieldIndex"> Column index from which to read. </param>
        /// <returns></returns>
        public Guid ReadGuid(IDataReader pReader, int pFieldIndex)
        {
            // NULL raises NullReferenceException instead of returning Guid.Empty.
            if (pReader.IsDBNull(pFieldIndex))
            {
                throw new NullReferenceException();
            }

            return pReader.GetGuid(pFieldIndex);
        }

        /// <summary>
        /// Helper method to conveniently read a Guid from the database.
        /// </summary>
        /// <param name="pReader"> DataReader, must have at least one result </param>
        /// <param name="pFieldIndex"> Column index from which to read. </param>
        /// <param name="pDefaultValue"> Default record to set if source value is DBNull.</param>
        /// <returns></returns>
        public Guid ReadGuid(IDataReader pReader, int pFieldIndex, Guid pDefaultValue)
        {
            // Callers choose the fallback, for example Guid.Empty, for a NULL column.
            return (pReader.IsDBNull(pFieldIndex)) ? pDefaultValue : pReader.GetGuid(pFieldIndex);
        }

        /// <summary>
        /// Helper method to conveniently read a int32 from the database.
        /// </summary>
        /// <param name="pReader"> DataReader, must have at least one result </param>
        /// <param name="pFieldIndex"> Column index from which to read. </param>
        /// <returns></returns>
        public int ReadInt32(IDataReader pReader, int pFieldIndex)
        {
            // NULL raises NullReferenceException rather than returning 0, so 0 always means a
            // stored zero.
            if (pReader.IsDBNull(pFieldIndex))
            {
                throw new NullReferenceException();
            }

            return pReader.GetInt32(pFieldIndex);
        }

        /// <summary>
        /// Helper method to conveniently read a int32 from the database.
        /// </summary>
        /// <param name="pReader"> DataReader, must have at least one result </param>
        /// <param name="pFieldIndex"> Column index from which to read. </param>
        /// <param name="pDefaultValue"> Default record to set if source value is DBNull.</param>
        /// <returns></returns>
        public int ReadInt32(IDataReader pReader, int pFieldIndex, int pDefaultValue)
        {
            // For example, a NULL column with pDefaultValue -1 returns -1, and a stored 7 returns
            // 7.
            return (pReader.IsDBNull(pFieldIndex)) ? pDefaultValue : pReader.GetInt32(pFieldIndex);
        }

        /// <summary>
        /// Helper method to conveniently read a int64 from the database.
        /// </summary>
        /// <param name="pReader"> DataReader, must have at least one result </param>
        /// <param name="pFieldIndex"> Column index from which to read. </param>
        /// <returns></returns>
        public long ReadInt64(IDataReader pReader, int pFieldIndex)
        {
            // NULL is rejected here the same way as in ReadInt32.
            if (pReader.IsDBNull(pFieldIndex))
            {
                throw new NullReferenceException();
            }

            return pReader.GetInt64(pFieldIndex);
        }

        /// <summary>
        /// Helper method to conveniently read a int64 from the database.
        /// </summary>
        /// <param name="pReader"> DataReader, must have at least one result </param>
        /// <param name="pFieldIndex"> Column index from which to read. </param>
        /// <param name="pDefaultValue"> Default record to set if source value is DBNull.</param>
        /// <returns></returns>
        public long ReadInt64(IDataReader pReader, int pFieldIndex, long pDefaultValue)
        {
            // The default is returned only for NULL; any stored value comes back unchanged.
            return (pReader.IsDBNull(pFieldIndex)) ? pDefaultValue : pReader.GetInt64(pFieldIndex);
        }

        /// <summary>
        /// Helper method to conveniently read a bool from the database.
        /// </summary>
        /// <param name="pReader"> DataReader, must have at least one result </param>
        /// <param name="pFieldIndex"> Column index from which to read. </param>
        /// <returns></returns>
        public bool? ReadNullableBoolean(IDataReader pReader, int pFieldIndex)
        {
            // A database NULL maps to a null bool?, keeping it apart from a stored false.
            return (pReader.IsDBNull(pFieldIndex)) ? null : new bool?(pReader.GetBoolean(pFieldIndex));
        }

        /// <summary>
        /// Helper method to conveniently read a datetime from the database.
        /// </summary>
        /// <param name="pReader"> DataReader, must have at least one result </param>
        /// <param name="pFieldIndex"> Column index from which to read. </param>
        /// <returns></returns>
        public DateTime? ReadNullableDateTime(IDataReader pReader, int pFieldIndex)
        {
            // NULL maps to a null DateTime? instead of a sentinel date.
            return (pReader.IsDBNull(pFieldIndex)) ? null : new DateTime?(pReader.GetDateTime(pFieldIndex));
        }

        /// <summary>
        /// Helper method to conveniently read a double from the database.
        /// </summary>
        /// <param name="pReader"> DataReader, must have at least one result </param>
        /// <param name="pFieldIndex"> Column index from which to read. </param>
        /// <returns></returns>
        public double? ReadNullableDouble(IDataReader pReader, int pFieldIndex)
        {
            // NULL maps to null; stored NaN or infinity values are passed through.
            return (pReader.IsDBNull(pFieldIndex)) ? null : new double?(pReader.GetDouble(pFieldIndex));
        }

        /// <summary>
        /// Helper method to conveniently read a float from the database.
        /// </summary>
        /// <param name="pReader"> DataReader, must have at least one result </param>
        /// <param name="pFieldIndex"> Column index from which to read. </param>
        /// <returns></returns>
        public float? ReadNullableFloat(IDataReader pReader, int pFieldIndex)
        {
            // Narrows via GetDouble like ReadFloat, but maps NULL to null.
            return (pReader.IsDBNull(pFieldIndex)) ? null : new float?((float)pReader.GetDouble(pFieldIndex));
        }

        /// <summary>
        /// Helper method to conveniently read a Guid from the database.
        /// </summary>
        /// <param name="pReader"> DataReader, must have at least one result </param>
        /// <param name="pFieldIndex"> Column index from which to read. </param>
        /// <returns></returns>
        public Guid? ReadNullableGuid(IDataReader pReader, int pFieldIndex)
        {
            // NULL maps to null rather than Guid.Empty.
            return (pReader.IsDBNull(pFieldIndex)) ? null : new Guid?(pReader.GetGuid(pFieldIndex));
        }

        /// <summary>
        /// Helper method to conveniently read a int32 from the database.
        /// </summary>
        /// <param name="pReader"> DataReader, must have at least one result </param>
        /// <param name="pFieldIndex"> Column index from which to read. </param>
        /// <returns></returns>
        public int? ReadNullableInt32(IDataReader pReader, int pFieldIndex)
        {
            // Unlike the other Read helpers, a null reader also yields null here instead of
            // throwing; every other helper calls IsDBNull on the reader directly.
            return (pReader == null || pReader.IsDBNull(pFieldIndex)) ? null : new int?(pReader.GetInt32(pFieldIndex));
        }

        /// <summary>
        /// Helper method to conveniently read a int64 from the database.
        /// </summary>
        /// <param name="pReader"> DataReader, must have at least one result </param>
        /// <param name="pFieldIndex"> Column index from which to read. </param>
        /// <returns></returns>
        public long? ReadNullableInt64(IDataReader pReader, int pFieldIndex)
        {
            // NULL maps to a null long?.
            return (pReader.IsDBNull(pFieldIndex)) ? null : new long?(pReader.GetInt64(pFieldIndex));
        }

        /// <summary>
        /// Helper method to conveniently read a string from the database.
        /// </summary>
        /// <param name="pReader"> DataReader, must have at least one result </param>
        /// <param name="pFieldIndex"> Column index from which to read. </param>
        /// <returns></returns>
        public string ReadString(IDataReader pReader, int pFieldIndex)
        {
            // This short form always allows NULL, so a NULL column returns null instead of
            // throwing.
            return ReadString(pReader, pFieldIndex, true);
        }

        /// <summary>
        /// Helper method to conveniently read a string from the database.
        /// </summary>
        /// <param name="pReader"> DataReader, must have at least one result </param>
        /// <param name="pFieldIndex"> Column index from which to read. </param>
        /// <param name="pAllowNull"> If false then an exception is thrown if the value is null.</param>
        /// <returns></returns>
        public string ReadString(IDataReader pReader, int pFieldIndex, bool pAllowNull)
        {
            // NULL is checked before GetString, so with pAllowNull true it returns null and with
            // false it throws NullReferenceException.
            if (pReader.IsDBNull(pFieldIndex))
            {
                if (pAllowNull)
                {
                    return null;
                }
                else
                {
                    throw new NullReferenceException();
                }
            }

            return pReader.GetString(pFieldIndex);
        }

        #endregion

        #endregion

        #region Non-public methods

        /// <summary>
        /// Returns the connection string for the database.
        /// </summary>
        /// <param name="dbName">The name of the database to connect to.</param>
        /// <returns>A connection string.</returns>
        private string GetConnectionString(string dbName)
        {
            // The configured format goes through the helper first, and its output is then used as
            // a composite format string.
            string connectionStringFormat = SqlConnectionStringBuilderHelper.ReturnConnectionString(SettingsManager.SettingConnectionStringFormat);

            // The name fills the {0} placeholder, so if the format holds "Initial Catalog={0}" and
            // dbName is "master", the result holds "Initial Catalog=master"; any other unescaped
            // brace in it makes string.Format throw FormatException.
            return string.Format(connectionStringFormat, dbName);
        }
        #endregion

    }
}
