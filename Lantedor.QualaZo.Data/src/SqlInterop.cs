/*
 * Provides the SQL Server data layer for the patrol application. One SqlInterop instance creates
 * or opens the client database when it is constructed, then reads and writes plate reads, hits,
 * manual hotlist entries, users, logins, unit states and images, mostly by handing the work to a
 * BackOfficeDataSet under one shared lock. Guarded writes run through ExecuteSafeTransaction on
 * the database wrapper that the direct-operation object supplies, and they are silently dropped
 * whenever ShouldPreventWrite reports disposal or a reached size or disk limit. A one-shot timer
 * refreshes those limits by checking database size, database disk and offload disk, latching
 * warning flags and raising the occupancy and full events. Other members build raw SQL for offload
 * statistics and streaming wrappers, keep long-term overtime backup files, and move database files
 * when the configured folder changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.AccessControl;
using System.Text;
using System.Timers;
using Lantedor.QualaZo.Common;
using Lantedor.QualaZo.Common.Communication;
using Lantedor.QualaZo.Common.Configuration;
using Lantedor.QualaZo.Common.Data;
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Common.Facades;
using Lantedor.QualaZo.Common.Imaging;
using Lantedor.QualaZo.Common.Interfaces.Identity;
using Lantedor.QualaZo.Common.Managers;
using Lantedor.QualaZo.Common.Services.GeneratedProxy;
using Lantedor.QualaZo.Data.DataSet;
using Lantedor.QualaZo.Data.Extensions;
using Lantedor.QualaZo.Data.Properties;
using Lantedor.QualaZo.Data.Queries;
using Lantedor.QualaZo.Data.SqlClient;
using Lantedor.QualaZo.Data.ValueObjects;
using Lantedor.QualaZo.Configuration;
using Lantedor.IO;
using Microsoft.Practices.EnterpriseLibrary.Data;
using Lantedor.LicensePlateManagement.Common.Entities;
using Lantedor.LicensePlateManagement.Common.Enumerations;
using System.Data.SqlTypes;
using Microsoft.SqlServer.Server;
using Lantedor.QualaZo.Common.Identity;
using Lantedor.QualaZo.Common.Security.Permissions;
using Lantedor.Security.Cryptography.PasswordHandler;
using Newtonsoft.Json;
using Timer = System.Timers.Timer;
using Hit = Lantedor.QualaZo.Common.Entities.Hit;
using HitType = Lantedor.QualaZo.Common.Entities.HitType;
using CameraOrientationType = Lantedor.QualaZo.Common.Enumerations.CameraOrientationType;
using UserStatus = Lantedor.LicensePlateManagement.Common.Enumerations.UserStatus;

namespace Lantedor.QualaZo.Data
{
    /// <summary>
    /// Class SQLInterop.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    #region Class SqlInterop
    public class SqlInterop :
        Common.Data.IDatabaseInterop,
        IUserWriter,
        IManualHotlistEntryReader,
        IUserReader,
        IDisposable
    {
        #region Events

        /// <summary>
        /// Occurs when [database disk occupancy].
        /// </summary>
        public event EventHandler<DiskOccupancyEventArgs> DatabaseDiskOccupancy;

        /// <summary>
        /// Occurs when [database full].
        /// </summary>
        public event EventHandler<DatabaseFullEventArgs> DatabaseFull;

        /// <summary>
        /// Occurs when [offload disk occupancy].
        /// </summary>
        public event EventHandler<DiskOccupancyEventArgs> OffloadDiskOccupancy;

        /// <summary>
        /// Occurs when [vehicle location rows added].
        /// </summary>
        public event RowBoundHandler VehicleLocationRowsAdded;

        #endregion

        #region Properties

        /// <summary>
        /// Resolved afresh from the direct-operation object on every access, so it can be null at
        /// any time. The write and delete methods copy it into a local under the lock and return
        /// early when that local is null.
        /// </summary>
        private IQualaZoDatabase QualazoDatabase
        {
            get { return m_sqlDirectOperation.QualaZoDatabaseInstance; }
        }

        /// <summary>
        /// Gets the database exception.
        /// </summary>
        /// <value>The database exception.</value>
        public DatabaseNotAvailableException DatabaseException { get; }

        #endregion

        #region Constants

        internal const string AttributesDelimiter = "|ª|";
        internal const string AttributesEquality = "|º|";

        // This folder is used for the long-term FW IDs backup process.
        private const string BackupLongTermOvertimeFolder = @"Backups\LongTermOvertime\";
        /// <summary>
        /// Version identifier the database must carry. CheckDatabaseVersion writes it into a
        /// database that has no version information, and rejects any database that carries a
        /// different value.
        /// </summary>
        private static readonly Guid ExpectedDbVersionGuid = new Guid("1DC6C9B6-78C6-405D-AA09-64B0921C8A6B");
        private const string DatabaseSourceName = "Database";
        private const string InitializationSourceName = "Initialization";
        private const string DataSharingHistoryVariableName = "DataSharingLastModified";
        /// <summary>
        /// Fraction of the maximum database size at which writes stop. For a 10000 MB maximum the
        /// threshold is (int)(0.95 * 10000) = 9500 MB. The warning text and the DatabaseFull
        /// arguments hard-code 95, so they must change together with this value.
        /// </summary>
        private const double MaxDbSizePercentage = 0.95;
        /// <summary>
        /// Wraps every exception thrown by the direct text-query updates, so callers always receive
        /// a plain Exception whose InnerException holds the database error.
        /// </summary>
        private const string TransactionErrorMessage = "Database Exception raised which caused the transaction to be rolled back";

        #endregion

        #region Private Members
        /// <summary>
        /// Receives every warning, error and info message posted by this class. The constructor
        /// throws ArgumentNullException when it is missing; that is the only exception the
        /// constructor lets escape.
        /// </summary>
        private readonly IMessageManager m_messageManager;
        /// <summary>
        /// Single monitor that serializes dataset access, the space poller and the disposal of the
        /// timer. C# locks are reentrant, so nested calls made during InitializeDatabase
        /// (ExistsDatabase, GetDatabaseVersion, the first poll) take it again on the same thread
        /// without blocking.
        /// </summary>
        private readonly object m_syncLock = new object();
        /// <summary>
        /// Created either by InitializeDataset, which also initializes its commands, or lazily by
        /// GetDatabaseVersion. Most read and write members dereference it without a null check, so
        /// they rely on a constructor that got past InitializeDataset.
        /// </summary>
        private BackOfficeDataSet m_backOfficeDataSet;
        /// <summary>
        /// Prepared once in the constructor and reused by every poll. Its scalar result is parsed
        /// as the current database size in MB.
        /// </summary>
        private DbCommand m_commandGetDbSize;
        /// <summary>
        /// Written by the poller thread and read without the lock by ShouldPreventWrite on writer
        /// threads, hence volatile. It stays true from a poll that finds the size at or above the
        /// threshold (with DatabaseFull subscribed) until a later poll finds the size below it.
        /// </summary>
        private volatile bool m_databaseHasReachedSizeThreshold;
        /// <summary>
        /// Counts consecutive poll failures. It is reset to 0 after any successful poll and is used
        /// only to decide when a failure gets logged.
        /// </summary>
        private int m_diskSpaceCheckErrorCount;
        /// <summary>
        /// Degraded-mode limit in MB. The setting is multiplied by 1000, so a setting of 2 becomes
        /// 2000, and it is compared with free bytes divided by 1,000,000. Free database-disk space
        /// below this limit blocks all guarded writes.
        /// </summary>
        private readonly long m_diskSpaceForDegradedModeMb = long.Parse((SettingsManager.DiskSpaceForDegradedMode * 1000).ToString());
        /// <summary>
        /// Warning limit in MB, scaled the same way. Free space below it marks the database disk
        /// Low, and for the offload disk it raises OffloadDiskOccupancy once.
        /// </summary>
        private readonly long m_diskSpaceForWarningMb = long.Parse((SettingsManager.DiskSpaceForWarning * 1000).ToString());
        /// <summary>
        /// Prepared once and reused by every poll. Its scalar result is parsed as the number of
        /// free bytes available to the database.
        /// </summary>
        private DbCommand m_commandGetAvailableDiskBytes;
        /// <summary>
        /// One-shot timer (AutoReset false) that is restarted at the end of each poll. It is null
        /// when a non-positive interval disables polling, and after disposal.
        /// </summary>
        private volatile Timer m_diskSpaceLeftCheckTimer;
        /// <summary>
        /// Set first thing in Dispose. ShouldPreventWrite reads it to stop writes, and the poller
        /// reads it to stop restarting the timer.
        /// </summary>
        private volatile bool m_disposed;
        /// <summary>
        /// Latched true when a poll finds free database-disk space under the degraded limit while a
        /// DatabaseDiskOccupancy subscriber exists. It blocks guarded writes until a later poll
        /// clears it.
        /// </summary>
        private volatile bool m_isDatabaseDiskTooFull;
        /// <summary>
        /// Latched when free space lies between the two limits. It only suppresses repeated
        /// warnings and events; it never blocks writes.
        /// </summary>
        private volatile bool m_isDatabaseDiskAlmostFull;
        /// <summary>
        /// Latch that limits offload-disk warnings to one per episode. It is cleared only when the
        /// offload drive is found with at least the warning limit free.
        /// </summary>
        private bool m_isOffloadDiskFull;
        /// <summary>
        /// Maximum database size in MB, read at initialization. It stays 0 when polling is disabled
        /// and becomes -1 when the query returns null; both give a zero threshold, which
        /// CheckDatabaseSpace treats as no limit.
        /// </summary>
        private int m_maxDbSizeMb;
        /// <summary>
        /// Runs raw SQL text and database-level operations, and also supplies the database wrapper
        /// through QualazoDatabase.
        /// </summary>
        private readonly ISqlDirectOperation m_sqlDirectOperation;
        #endregion

        #region Constructors

        /// <summary>
        /// Never throws for database problems. Every exception from the guard, the command setup or
        /// InitializeDatabase is caught and kept in DatabaseException, and IsDatabaseConnected then
        /// stays false. Callers must check one of those before use, because most members assume a
        /// created dataset.
        /// </summary>
        public SqlInterop(IMessageManager messageManager, ISqlDirectOperation sqlDirectOperation, bool useWheelImaging = false)
        {
            m_messageManager = messageManager ?? throw new ArgumentNullException("messageManager");
            IsDatabaseConnected = false;

            try
            {
                Guard.ArgumentNotNull(sqlDirectOperation, "sqlDirectOperation");
                m_sqlDirectOperation = sqlDirectOperation;
                // Both commands are created before InitializeDatabase because its last step runs
                // the first space poll synchronously, and that poll executes them.
                m_commandGetDbSize = QualazoDatabase.Database.GetSqlStringCommand("DEBUG_OE_MaintenanceReadDbSizeMb");
                m_commandGetAvailableDiskBytes = QualazoDatabase.Database.GetSqlStringCommand("DEBUG_OE_MaintenanceReadAvailableBytes");

                // Creates or opens the database, prepares the dataset, checks the version, ensures
                // the default user exists and starts space polling. Any failure skips the
                // connected flag and the info message below.
                InitializeDatabase();

                IsDatabaseConnected = true;

                m_messageManager.PostInfo(InitializationSourceName, "'SQL Server' database initialized.");
            }
            catch (DatabaseNotAvailableException exception)
            {
                // A DatabaseNotAvailableException is kept as it is so that its DatabaseState, such
                // as WrongVersion from CheckDatabaseVersion, reaches the caller. Other exceptions
                // are wrapped below without a state.
                DatabaseException = exception;
                m_messageManager.PostError(InitializationSourceName, "Cannot initialize 'SQL Server' database.", exception);
                m_messageManager.PostWarning(InitializationSourceName, "Database state: " + exception.DatabaseState);
            }
            catch (Exception exception)
            {
                DatabaseException = new DatabaseNotAvailableException(exception);
                m_messageManager.PostError(InitializationSourceName, "Cannot initialize 'SQL Server' database.", exception);
            }
        }

        #endregion

        #region Disposal

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Idempotent. The flag is set before anything else, so a second call, or a finalizer after
        /// Dispose, does nothing. The finalizer path returns right after setting the flag and
        /// touches no managed objects.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (m_disposed)
            {
                return;
            }

            m_disposed = true;

            if (!disposing)
            {
                return;
            }

            if (m_diskSpaceLeftCheckTimer != null)
            {
                // Stop first, then dispose under the lock. A poll that is already running holds
                // m_syncLock, so disposal waits for it; that poll's finally block then sees
                // m_disposed and does not restart the timer.
                m_diskSpaceLeftCheckTimer.Stop();
                lock (m_syncLock)
                {
                    m_diskSpaceLeftCheckTimer.Dispose();
                    m_diskSpaceLeftCheckTimer = null;
                }
            }

            if (m_commandGetDbSize != null)
            {
                m_commandGetDbSize.Dispose();
                m_commandGetDbSize = null;
            }

            if (m_commandGetAvailableDiskBytes != null)
            {
                m_commandGetAvailableDiskBytes.Dispose();
                m_commandGetAvailableDiskBytes = null;
            }

            if (m_backOfficeDataSet != null)
            {
                m_backOfficeDataSet.Dispose();
            }
        }

        /// <summary>
        /// Reached only when Dispose was never called. It marks the object disposed but does not
        /// release the timer, the commands or the dataset.
        /// </summary>
        ~SqlInterop()
        {
            Dispose(false);
        }

        #endregion

        #region Upgraded generic (SQL and OleDb) public members
        /// <summary>
        /// This class sets it only in the constructor, and only after InitializeDatabase completes,
        /// so it reflects how startup went rather than current connectivity.
        /// </summary>
        public bool IsDatabaseConnected
        {
            get;
            set;
        }

        /// <summary>
        /// Queries sys.databases under the lock on every get. It is true only when a database with
        /// the configured name exists, is not read-only and is ONLINE.
        /// </summary>
        public bool IsDatabaseOnline
        {
            get
            {
                lock (m_syncLock)
                {
                    // The name is passed as the @DbName parameter instead of being spliced into
                    // the text. Both branches select a CAST to bit, so the scalar is always a
                    // boolean and the unboxing cast below succeeds.
                    using (DbCommand command = QualazoDatabase.GetSqlCommand("IF EXISTS(SELECT * FROM sys.databases WHERE name=@DbName AND is_read_only=0 AND state_desc='ONLINE') SELECT CAST(1 AS BIT) AS RESULT ELSE SELECT CAST(0 AS BIT) AS RESULT;")) 
                    {
                        // SQL server has case sensitivity disabled so no need to do case sensitive comparison here.
                        QualazoDatabase.Database.AddInParameter(command, "DbName", DbType.String, SettingsManager.SettingName);
                        return (bool)QualazoDatabase.Database.ExecuteScalar(command);
                    }
                }
            }
        }

        /// <summary>
        /// SettingBaseFolder is concatenated directly, so it must end with a path separator. Each
        /// get also calls FileManager.CreateFolder with the resulting path before returning it.
        /// </summary>
        public string SettingBackupFilePath
        {
            get
            {
                string folderPath = string.Format(@"{0}Database\Backup\Database.bak", SettingsManager.SettingBaseFolder);
                FileManager.CreateFolder(folderPath);

                return folderPath;
            }
        }

        public string DatabaseLongTermName
        {
            get
            {
                return "AutoPatrolOvertimeDB";
            }
        }        

        /// <summary>
        /// Converts a date to the ODBC canonical format used in SQL queries, clamped to the minimum SQL date.
        /// </summary>
        public static string ConvertToSqlDate(DateTime dateTime)
        {
            // Values earlier than SqlDateTime.MinValue, such as DateTime.MinValue or
            // default(DateTime), are outside the SQL datetime range, so they are raised to that
            // minimum first.
            DateTime minimumSqlDate = SqlDateTime.MinValue.Value;
            if (dateTime < minimumSqlDate)
            {
                dateTime = minimumSqlDate;
            }

            // Produces yyyy-MM-dd HH:mm:ss.fff with fixed padding that does not depend on the
            // current culture, the form that CONVERT style 21 parses back. A value of 7 ms prints
            // as .007. Sub-millisecond ticks are dropped and DateTime.Kind is ignored, so callers
            // must pass times in the zone the database stores.
            return string.Format("{0:d4}-{1:d2}-{2:d2} {3:d2}:{4:d2}:{5:d2}.{6:d3}",
                                 dateTime.Year, dateTime.Month, dateTime.Day,
                                 dateTime.Hour, dateTime.Minute, dateTime.Second, dateTime.Millisecond);
        }

        /// <summary>
        /// Not guarded by ShouldPreventWrite, so it still runs while writes are blocked for lack of
        /// space.
        /// </summary>
        public void TruncateTireImageTable()
        {
            lock (m_syncLock)
            {
                var qualaZoDatabase = QualazoDatabase;
                if (qualaZoDatabase == null)
                {
                    return;
                }

                // ExecuteSafeTransaction supplies the transaction, and the dataset truncates the
                // table inside it.
                qualaZoDatabase.ExecuteSafeTransaction(aTransaction => m_backOfficeDataSet.TruncateTireImageTable(aTransaction));
            }
        }

        /// <summary>
        /// Writes through the dataset directly, with no transaction wrapper and no write guard.
        /// </summary>
        public void UpdatePatrollerName(Guid applicationGuid, string newName)
        {
            lock (m_syncLock)
            {
                m_backOfficeDataSet.UpdateUnitName(applicationGuid, newName);
            }
        }

        /// <summary>
        /// Stores the time as text in SystemVariables under DateLastClientBackup. Deleting before
        /// inserting keeps at most one row for that name, and GetLastOffloadTime reads it back with
        /// the same style 21 conversion.
        /// </summary>
        public void UpdateLastOffloadTime(DateTime newLastOffloadTime)
        {
            string query =
                @"DELETE [dbo].[SystemVariables] WHERE [VariableName] = 'DateLastClientBackup';
                    INSERT INTO [dbo].[SystemVariables] ([VariableName], [VariableValue]) VALUES ( 'DateLastClientBackup', CONVERT(VARCHAR(50), '{0}', 21) )";

            try
            {
                m_sqlDirectOperation.ExecuteNonQueryText(string.Format(query, ConvertToSqlDate(newLastOffloadTime)), false);
            }
            catch (Exception exception)
            {
                // Rethrown wrapped in TransactionErrorMessage, so callers see the same outer
                // message for every update failure.
                throw new Exception(TransactionErrorMessage, exception);
            }
        }

        /// <summary>
        /// Returns null both when no row exists and when any error occurs, so a missing value
        /// cannot be told apart from a failed query. If several rows exist, the loop keeps the last
        /// one read.
        /// </summary>
        public DateTime? GetLastOffloadTime()
        {
            DateTime? lastOffloadTime = null;

            try
            {
                using (IDataReader results = m_sqlDirectOperation.ExecuteReaderText("SELECT CONVERT(DATETIME, [VariableValue], 21) FROM [dbo].[SystemVariables] WHERE VariableName = 'DateLastClientBackup'"))
                {
                    while (results.Read())
                    {
                        lastOffloadTime = results.GetDateTime(0);
                    }
                }
            }
            catch
            {
                return null;
            }

            return lastOffloadTime;
        }

        /// <summary>
        /// Reads the patroller configuration, stored as binary XML under the name
        /// PatrollerConfiguration, through the XML settings stored procedure. No stored value gives
        /// an empty configuration.
        /// </summary>
        public PatrollerConfigurationXml GetConfiguration()
        {
            lock (m_syncLock)
            {
                using (DbCommand command = QualazoDatabase.GetStoredProcedureCommand(Configuration.DatabaseCommands.GetXmlSetting))
                {
                    QualazoDatabase.Database.AddInParameter(command, "Name", DbType.String, "PatrollerConfiguration");
                    return PatrollerConfigurationXml.Deserialize(QualazoDatabase.Database.ExecuteScalar(command) as byte[]);
                }
            }
        }

        /// <summary>
        /// Reads the Security Center password stored in SystemVariables when the patroller was
        /// paired; null when there is none.
        /// </summary>
        public string GetSecuritycenterPassword()
        {
            lock (m_syncLock)
            {
                using (DbCommand command = QualazoDatabase.GetSqlCommand("SELECT [VariableValue] FROM [dbo].[SystemVariables] WHERE [VariableName] = @VariableName"))
                {
                    QualazoDatabase.Database.AddInParameter(command, "VariableName", DbType.String, "SecurityCenterPassword");
                    return QualazoDatabase.Database.ExecuteScalar(command) as string;
                }
            }
        }

        /// <summary>
        /// Same effect as WriteUnit. Neither method checks ShouldPreventWrite or uses
        /// ExecuteSafeTransaction; both call the dataset directly under the lock.
        /// </summary>
        public void UpdateUnit(Unit unit)
        {
            lock (m_syncLock)
            {                                
                m_backOfficeDataSet.WriteUnit(unit);
            }
        }

        public void UpdateUserRetryCount(Guid userId, int retryCount)
        {
            lock (m_syncLock)
            {                
                try
                {
                    // The int formats as a number and the Guid as its hyphenated text inside
                    // quotes, which is why string.Format can build the statement. Failures come
                    // back wrapped in TransactionErrorMessage.
                    string query = string.Format(@"UPDATE [Users] SET [retryCount] = {0} WHERE [userID] = '{1}'",
                                                 retryCount,
                                                 userId);

                    m_sqlDirectOperation.ExecuteNonQueryText(query, false);
                }
                catch (Exception exception)
                {
                    throw new Exception(TransactionErrorMessage, exception);
                }
            }
        }

        /// <summary>
        /// Returns the number of read rows updated. It returns 0 when nothing matched and no
        /// fallback applied, and -99 when the fallback update touched nothing or any exception
        /// occurred. Exceptions are posted as warnings and never propagate.
        /// </summary>
        public int UpdateVehicleOdometry(string plateNumber, DateTime timeStamp, double odometry, UnitState unitState)
        {
            int rowCount;

            lock (m_syncLock)
            {
                using (IDbConnection connection = QualazoDatabase.CreateConnection())
                {
                    connection.Open();

                    try
                    {
                        rowCount = m_backOfficeDataSet.UpdateReadOdometry(plateNumber, timeStamp, odometry, null);

                        // No row was updated. This means either the participating Read does not exist, or it does not have a Unit State.
                        // Let's see if we can find it.
                        if (rowCount == 0)
                        {
                            // The fallback lookup returns the read's columns by name. The branch
                            // below applies only when the read exists (non-empty ReadId), has an
                            // empty UnitStateId and the caller supplied a unitState.
                            var values = m_backOfficeDataSet.GetEmptyRead(plateNumber, timeStamp);

                            // The dictionary values are objects, so they are compared through
                            // ToString. A Guid.Empty string in UnitStateId marks a read that has
                            // no unit state.
                            if (values != null && values.ContainsKey(BackOfficeDataSet.UnitStateId) && values[BackOfficeDataSet.UnitStateId].ToString() == Guid.Empty.ToString() &&
                                values.ContainsKey(BackOfficeDataSet.ReadId) && values[BackOfficeDataSet.ReadId].ToString() != Guid.Empty.ToString() && unitState != null)
                            {
                                // The odometry is stored on the new unit state, which is written
                                // first so the read can then point at its UnitStateId.
                                // WriteUnitState takes the same lock again on this thread, which
                                // the reentrant lock allows.
                                unitState.ArcLengthDistance = odometry;
                                WriteUnitState(unitState);
                                rowCount = m_backOfficeDataSet.UpdateReadUnitState(values[BackOfficeDataSet.ReadId], unitState.UnitStateId);

                                if (rowCount == 0)
                                {
                                    m_messageManager.PostWarningOnceOverShortMesssage(
                                        "Update VehicleOdometry result=0 on UpdateVehicleUnitState",
                                        string.Format("Platenumber: {0}, Time: {1}, Odometry: {2}", plateNumber, timeStamp, odometry));
                                    // -99 separates a failed fallback from the plain 0 returned
                                    // when the read was not found at all.
                                    rowCount = -99;
                                }
                            }
                            else
                            {
                                m_messageManager.PostWarningOnceOverShortMesssage(
                                    "Update VehicleOdometry result=0",
                                    string.Format("Platenumber: {0}, Time: {1}, Odometry: {2}, UnitState{3}null",
                                                            plateNumber, timeStamp.ToString("yyyy-MM-dd HH:mm:ss.fff", System.Globalization.CultureInfo.InvariantCulture),
                                                            odometry, unitState != null ? "!=" : "=="));
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        rowCount = -99;
                        m_messageManager.PostWarningOnceOverShortMesssage("Update VehicleOdometry", string.Format("Platenumber: {0}, Time: {1}, Odometry: {2}", plateNumber, timeStamp, odometry), ex);
                    }
                    finally
                    {
                        connection.Close();
                    }
                }
            }
            return rowCount;
        }

        /// <summary>
        /// Reads the version record through the dataset and first creates a bare dataset if none
        /// exists. That bare dataset gets the database wrapper, but InitializeCommands is not
        /// called on it. CheckDatabaseVersion treats a null result as a database without version
        /// information.
        /// </summary>
        public DatabaseVersion GetDatabaseVersion()
        {
            lock (m_syncLock)
            {
                if (m_backOfficeDataSet == null) //Typical MLPI case where we don't want to create the dataset.
                {
                    m_backOfficeDataSet = new BackOfficeDataSet {QualazoDatabase = (QualaZoDatabase) QualazoDatabase};
                }
                return m_backOfficeDataSet.ReadDatabaseInfo();
            }                        
        }

        /// <summary>
        /// Gets the reads of an MLPI zone row that can be deleted.
        /// </summary>
        public List<Guid> GetDeletableMlpiReads(Guid zoneId, Guid rowId)
        {
            lock (m_syncLock)
            {
                return m_backOfficeDataSet.GetDeletableMlpiReads(zoneId, rowId);
            }
        }

        /// <summary>
        /// Gets the number of reads in each MLPI zone.
        /// </summary>
        public Dictionary<KeyValuePair<Guid, Guid>, int> GetReadCountPerMlpiZone()
        {
            lock (m_syncLock)
            {
                return m_backOfficeDataSet.GetReadCountPerMlpiZone();
            }
        }

        /// <summary>
        /// Checks whether a read exists in the database.
        /// </summary>
        /// <param name="readId">The read to look for.</param>
        /// <returns>True if the read exists, false otherwise.</returns>
        public bool ReadExists(
            Guid readId)
        {
            // Like the other read wrappers that follow, the dataset call runs under m_syncLock, so
            // it never overlaps a write or a space poll on the shared dataset.
            lock (m_syncLock)
            {
                return m_backOfficeDataSet.ReadExists(readId);
            }
        }

        /// <summary>
        /// Gets the download history of the Data Sharing rules.
        /// </summary>
        /// <returns>The download history of the Data Sharing rules.</returns>
        public RulesHistory ReadDataSharingRuleHistory()
        {
            // Deserializes the JSON that WriteDataSharingRuleHistory stored. It returns an empty
            // RulesHistory when no row exists or on any error, and posts the error only once.
            try
            {
                using (IDataReader dataReader =
                    m_sqlDirectOperation.ExecuteReaderText(@"SELECT  [VariableValue] FROM    [dbo].[SystemVariables] WHERE   VariableName = 'DataSharingLastModified'"))
                {
                    if (!dataReader.Read())
                    {
                        return new RulesHistory();
                    }
                    // Only the first row is used. Its text must be valid RulesHistory JSON,
                    // otherwise the deserializer throws and the catch below returns an empty
                    // history.
                    return JsonConvert.DeserializeObject<RulesHistory>(dataReader.GetString(0));
                }
            }
            catch (Exception exception)
            {
                m_messageManager.PostErrorOnce(DatabaseSourceName, "Unable to get the download history of the Data Sharing service.", exception);
                return new RulesHistory();
            }
        }

        /// <summary>
        /// Reset the Last Modified time stamp.
        /// </summary>
        /// <param name="rulesHistory"></param>
        public void WriteDataSharingRuleHistory(RulesHistory rulesHistory)
        {
            Guard.ArgumentNotNull(rulesHistory, "rulesHistory");

            // Deleting before inserting keeps a single DataSharingLastModified row, under the same
            // name that ReadDataSharingRuleHistory queries.
            string query =
                @"DELETE [dbo].[SystemVariables] WHERE [VariableName] = 'DataSharingLastModified';" + Environment.NewLine +
                "INSERT INTO [dbo].[SystemVariables] ([VariableName], [VariableValue]) VALUES ( 'DataSharingLastModified', '{0}' )";

            try
            {
                // The JSON is embedded as a SQL string literal, so each single quote is doubled;
                // for example, it's becomes it''s.
                string queryFormatted = string.Format(query, JsonConvert.SerializeObject(rulesHistory).Replace("'", "''"));
                m_sqlDirectOperation.ExecuteNonQueryText(queryFormatted, false);
            }
            catch (Exception exception)
            {
                throw new Exception(TransactionErrorMessage, exception);
            }
        }

        /// <summary>
        /// Populate camera IDs.
        /// </summary>
        public Guid WriteCamera(string pCameraName, string pSourceName, Guid pUnitId)
        {
            // Every guarded write follows this shape. The space and disposal check runs first,
            // outside the lock; the database wrapper is then fetched under the lock, and the
            // dataset call runs inside ExecuteSafeTransaction. A blocked write returns without an
            // error or a message; here the caller gets Guid.Empty instead of the camera id.
            if (ShouldPreventWrite())
            {
                return Guid.Empty;
            }

            Guid camera = Guid.Empty;

            lock (m_syncLock)
            {
                var qualaZoDatabase = QualazoDatabase;
                if (qualaZoDatabase == null)
                {
                    return camera;
                }

                // camera is assigned inside the lambda, so it holds the new id only if the
                // transaction delegate ran; otherwise Guid.Empty is returned.
                qualaZoDatabase.ExecuteSafeTransaction(aTransaction => { camera = m_backOfficeDataSet.WriteCamera(pCameraName, pSourceName, pUnitId, aTransaction); });
            }

            return camera;
        }

        public void WriteCameraImage(CameraImage pCameraImage, ImagePurposeType pImagePurpose, Vehicle pVehicle)
        {
            if (ShouldPreventWrite())
            {
                return;
            }

            lock (m_syncLock)
            {
                var qualaZoDatabase = QualazoDatabase;
                if (qualaZoDatabase == null)
                {
                    return;
                }

                qualaZoDatabase.ExecuteSafeTransaction(aTransaction => m_backOfficeDataSet.WriteCameraImage(pCameraImage, pImagePurpose, pVehicle, aTransaction));
            }
        }

        /// <summary>
        /// Update the plate image for a read.
        /// </summary>
        /// <param name="cameraImage">The plate image to be updated.</param>
        public void UpdateCameraImage(CameraImage cameraImage)
        {
            // The argument check runs before the write guard, so a null image is rejected even
            // while writes are blocked.
            Guard.ArgumentNotNull(cameraImage, "cameraImage");

            if (ShouldPreventWrite())
            {
                return;
            }

            lock (m_syncLock)
            {
                var qualaZoDatabase = QualazoDatabase;
                if (qualaZoDatabase == null)
                {
                    return;
                }

                qualaZoDatabase.ExecuteSafeTransaction(aTransaction => m_backOfficeDataSet.UpdateCameraImage(cameraImage, aTransaction));
            }
        }

        /// <summary>
        /// Write tire images.
        /// </summary>
        /// <param name="pCameraImages">The tire images to be written.</param>
        public void WriteCameraTireImages(IEnumerable<CameraImage> pCameraImages)
        {
            // A null collection is ignored rather than rejected.
            if (ShouldPreventWrite() || pCameraImages == null)
            {
                return;
            }

            lock (m_syncLock)
            {
                // Materialized once inside the lock, so a lazy sequence is enumerated a single
                // time and before the transaction opens.
                CameraImage[] cameraImages = pCameraImages.ToArray();
                var qualaZoDatabase = QualazoDatabase;
                if (qualaZoDatabase == null)
                {
                    return;
                }

                qualaZoDatabase.ExecuteSafeTransaction(
                    aTransaction =>
                    {
                        // All images go through one transaction. Entries that are null or have no
                        // compressed bytes are skipped silently; entries without a CameraId are
                        // skipped with an info message, since the image has no camera source to
                        // attach to.
                        foreach (var cameraImage in cameraImages)
                        {
                            if (cameraImage != null && cameraImage.CompressedData != null && cameraImage.CompressedData.Length > 0)
                            {
                                if (cameraImage.CameraId == Guid.Empty)
                                {
                                    m_messageManager.PostInfo(DatabaseSourceName,
                                                       "Cannot insert tire image in database (no associated camera source).");
                                }
                                else
                                {
                                    m_backOfficeDataSet.WriteCameraTireImage(cameraImage, cameraImage.CameraId, aTransaction);
                                }
                            }
                        }
                    });
            }


        }

        /// <summary>
        /// Writes a new Hit in the database.
        /// </summary>
        public void WriteHit(Hit pHit)
        {
            if (ShouldPreventWrite())
            {
                return;
            }

            lock (m_syncLock)
            {
                var qualaZoDatabase = QualazoDatabase;
                if (qualaZoDatabase == null)
                {
                    return;
                }

                qualaZoDatabase.ExecuteSafeTransaction(aTransaction => m_backOfficeDataSet.WriteHit(pHit, aTransaction));
            }
        }

        /// <summary>
        /// Writes a new manual hotlist entry in the database.
        /// </summary>
        /// <param name="pManualHotlistEntry"></param>
        public void WriteManualHotlistEntry(ManualHotlistEntry pManualHotlistEntry)
        {
            if (ShouldPreventWrite())
            {
                return;
            }

            lock (m_syncLock)
            {
                var qualaZoDatabase = QualazoDatabase;
                if (qualaZoDatabase == null)
                {
                    return;
                }

                qualaZoDatabase.ExecuteSafeTransaction(aTransaction => m_backOfficeDataSet.WriteManualHotlistEntry(pManualHotlistEntry, aTransaction));
            }
        }

        /// <summary>
        /// Unlike WriteVehicle and the other guarded writes, this method skips both
        /// ShouldPreventWrite and ExecuteSafeTransaction.
        /// </summary>
        public void WriteUnit(Unit pUnit)
        {
            lock (m_syncLock)
            {
                m_backOfficeDataSet.WriteUnit(pUnit);
            }
        }

        /// <summary>
        /// Writes a new Unit Active Period in the database.
        /// </summary>
        /// <param name="pUnitActivePeriod"></param>
        public void WriteUnitActivePeriod(UnitActivePeriod pUnitActivePeriod)
        {
            if (ShouldPreventWrite())
            {
                return;
            }

            lock (m_syncLock)
            {
                var qualaZoDatabase = QualazoDatabase;
                if (qualaZoDatabase == null)
                {
                    return;
                }

                qualaZoDatabase.ExecuteSafeTransaction(aTransaction => m_backOfficeDataSet.WriteUnitActivePeriod(pUnitActivePeriod, aTransaction));
            }
        }

        /// <summary>
        /// Writes a new Unit State in the database.
        /// </summary>
        /// <param name="pUnitState"></param>
        public void WriteUnitState(UnitState pUnitState)
        {
            if (ShouldPreventWrite())
            {
                return;
            }

            lock (m_syncLock)
            {
                var qualaZoDatabase = QualazoDatabase;
                if (qualaZoDatabase == null)
                {
                    return;
                }

                // Also called from UpdateVehicleOdometry while that method already holds the lock;
                // the reentrant lock lets the call proceed.
                qualaZoDatabase.ExecuteSafeTransaction(aTransaction => m_backOfficeDataSet.WriteUnitState(pUnitState, aTransaction));
            }
        }

        /// <summary>
        /// Writes a new User in the database.
        /// </summary>
        /// <param name="pUser"></param>
        public void WriteUser(IUser pUser)
        {
            if (ShouldPreventWrite())
            {
                return;
            }

            lock (m_syncLock)
            {
                var qualaZoDatabase = QualazoDatabase;
                if (qualaZoDatabase == null)
                {
                    return;
                }

                qualaZoDatabase.ExecuteSafeTransaction(aTransaction => m_backOfficeDataSet.WriteUser(pUser, aTransaction));
            }
        }

        /// <summary>
        /// Writes a single user in the database.
        /// </summary>
        public void WriteUser(Guid userGuid, string defaultUserName, string defaultUserIdentifier, string defaultUserPsswd, bool serverVersion, UserStatus userStatus, DateTime passwordExpirationDate)
        {
            // The plain password is encrypted with PasswordHandler.PreferredHandler before it is
            // handed on, so the dataset receives the handler's output rather than the plain text.
            // This overload calls the dataset without ExecuteSafeTransaction.
            if (ShouldPreventWrite())
            {
                return;
            }

            lock (m_syncLock)
            {
                m_backOfficeDataSet.WriteUser(userGuid, defaultUserName, defaultUserIdentifier, PasswordHandler.PreferredHandler.Encrypt(defaultUserPsswd), serverVersion, userStatus, passwordExpirationDate, false);
            }
        }

        /// <summary>
        /// Deletions such as this one and DeleteReadByGuid are not blocked by ShouldPreventWrite,
        /// so they still run while writes are stopped for space.
        /// </summary>
        public void DeletePermitIdAttribute(Vehicle pVehicle)
        {
            lock (m_syncLock)
            {
                var qualaZoDatabase = QualazoDatabase;
                if (qualaZoDatabase == null)
                {
                    return;
                }

                qualaZoDatabase.ExecuteSafeTransaction(aTransaction => m_backOfficeDataSet.DeletePermitIdAttribute(pVehicle, aTransaction));

            }
        }

        /// <summary>
        /// Deletes a read.
        /// </summary>
        /// <param name="readId">The read to delete.</param>
        public void DeleteReadByGuid(Guid readId)
        {
            lock (m_syncLock)
            {
                var qualaZoDatabase = QualazoDatabase;
                if (qualaZoDatabase == null)
                {
                    return;
                }

                qualaZoDatabase.ExecuteSafeTransaction(aTransaction => m_backOfficeDataSet.DeleteReadByGuid(readId, aTransaction));
            }
        }

        /// <summary>
        /// Checks that the version of the database is the expected one.
        /// </summary>
        private void CheckDatabaseVersion()
        {
            // Runs during InitializeDatabase, after InitializeDataset. A database without version
            // information is stamped with ExpectedDbVersionGuid; a database stamped with any other
            // value is rejected with a WrongVersion state, which the constructor stores in
            // DatabaseException.
            lock (m_syncLock)
            {
                DatabaseVersion databaseVersion = GetDatabaseVersion();
                if (databaseVersion == null)
                {
                    // The version table does not exist. Insert the latest version.
                    if (!m_backOfficeDataSet.WriteDatabaseInfo(ExpectedDbVersionGuid))
                    {
                        // Something really bad has happened!!!
                        const string message =
                            "The database version is not compatible with this Patroller version. Please update the database.";
                        throw new DatabaseNotAvailableException(new Exception(message))
                        {
                            DatabaseState = DatabaseState.IncompatibleVersion
                        };
                    }
                    // Reread to confirm the insert. A null here is only reported as a warning, and
                    // startup continues.
                    DatabaseVersion versionInfo = m_backOfficeDataSet.ReadDatabaseInfo();
                    if (versionInfo == null) // no version info and inserting did not work?
                    {
                        m_messageManager.PostWarning(DatabaseSourceName, "Back Office can not insert database version in DatabaseInfo table.");
                    }
                }
                else if (ExpectedDbVersionGuid != databaseVersion.VersionGuid)
                {
                    // Wrong version
                    const string message =
                        "The database version is not compatible with this Patroller version. Please update the database.";
                    throw new DatabaseNotAvailableException(new Exception(message))
                    {
                        DatabaseState = DatabaseState.IncompatibleVersion
                    };
                }
            }
        }

        /// <summary>
        /// Compares the size of the database with its maximum size and stops the writes when the threshold is reached.
        /// </summary>
        private void CheckDatabaseSpace()
        {
            // Runs on the poller thread under m_syncLock. A null scalar is treated as a failed
            // poll, which HandleSpaceLeftPollerTimeOut counts.
            object result = QualazoDatabase.Database.ExecuteScalar(m_commandGetDbSize);
            if (result == null)
            {
                throw new Exception("Could not read database size");
            }

            // Parsed with the invariant culture, so a decimal point is expected whatever the
            // machine's locale.
            double databaseSizeMb = double.Parse(result.ToString(), CultureInfo.InvariantCulture);
            // For example, a maximum of 10000 MB gives 9500. A maximum of -1 (null query result)
            // gives (int)(-0.95) = 0, and a maximum of 0 also gives 0; the next test treats a zero
            // threshold as no limit.
            int thresholdMb = (int)(MaxDbSizePercentage * m_maxDbSizeMb);

            // Below the threshold, the flag is cleared and the resume message is posted, but only
            // if the flag had been set, so the message appears once per episode.
            if (databaseSizeMb < thresholdMb || thresholdMb == 0)
            {
                if (m_databaseHasReachedSizeThreshold)
                {
                    m_databaseHasReachedSizeThreshold = false;
                    m_messageManager.PostWarning(DatabaseSourceName, "Space has been freed. Resuming inserting new records...");
                }
                return;
            }

            // The flag is set only when someone listens to DatabaseFull, so with no subscriber the
            // size limit never blocks writes. Once the flag is set, later polls above the
            // threshold return here without repeating the warning.
            if (m_databaseHasReachedSizeThreshold || DatabaseFull == null)
            {
                return;
            }

            m_databaseHasReachedSizeThreshold = true;
            string message = "Database has reached {0}% of its space capacity. Current size : {1}, Max size : {2}" + Environment.NewLine +
                             "Patroller will not save reads in the database until space has been released";
            m_messageManager.PostWarning(DatabaseSourceName, string.Format(message, 95, databaseSizeMb, m_maxDbSizeMb));

            // The event receives the measured size, the maximum and the same 95 used in the
            // warning text.
            DatabaseFull?.Invoke(this, new DatabaseFullEventArgs(databaseSizeMb, m_maxDbSizeMb, 95));
        }

        /// <summary>
        /// Checks the drives and compare the free space on the database and offload disks with the minimum threshold defined in the settings
        /// </summary>
        private void CheckDiskSpace()
        {
            // Offload space is checked first, so it is still evaluated when the database-disk part
            // below throws.
            DriveInfo[] allDrives = DriveInfo.GetDrives();

            CheckOffloadDiskSpace(allDrives);
            var result = QualazoDatabase.Database.ExecuteScalar(m_commandGetAvailableDiskBytes);
            if (result == null)
            {
                throw new Exception("Could not check remaining disk space.");
            }

            // The database drive is the first character of SettingFolder, matched
            // case-insensitively against the drive names. The DriveInfo supplies only the name
            // used in messages and events; the free space itself comes from the SQL command.
            string databaseDrive = SettingsManager.SettingFolder.Substring(0, 1);
            DriveInfo databaseDriveInfo = allDrives.FirstOrDefault(driveInfo => driveInfo.Name.StartsWith(databaseDrive, StringComparison.OrdinalIgnoreCase));

            // Decimal megabytes: 2,500,000,000 free bytes give 2500, which is compared with limits
            // that were also scaled by 1000.
            long availableBytesMb = long.Parse(result.ToString()) / 1000000;

            if (databaseDriveInfo == null)
            {
                throw new Exception("Unable to retrieve databaseDriveInfo for the drive " + databaseDrive + ".");
            }

            // At or above the warning limit both latches clear, so the next drop below either
            // limit is reported again.
            if (availableBytesMb >= m_diskSpaceForWarningMb)
            {
                m_isDatabaseDiskTooFull = false;
                m_isDatabaseDiskAlmostFull = false;
                DiskMonitorManager.SetDiskStatus(DiskStatusOption.DatabaseSettings, DiskMonitorStatus.Normal);
                return;
            }

            // Example with limits 1000 (degraded) and 5000 (warning): 800 MB free marks the disk
            // Insufficient, which blocks writes through ShouldPreventWrite even with no
            // subscriber, and 3000 MB marks it Low. Each branch clears the other latch, so a move
            // from one band to the other is reported again.
            if (availableBytesMb < m_diskSpaceForDegradedModeMb)
            {
                m_isDatabaseDiskAlmostFull = false;
                DiskMonitorManager.SetDiskStatus(DiskStatusOption.DatabaseSettings, DiskMonitorStatus.DegradedMode);
            }
            else if (availableBytesMb < m_diskSpaceForWarningMb)
            {
                m_isDatabaseDiskTooFull = false;
                DiskMonitorManager.SetDiskStatus(DiskStatusOption.DatabaseSettings, DiskMonitorStatus.WarningLowSpace);
            }

            // Only the first poll in a band posts a message and raises the event. With no
            // DatabaseDiskOccupancy subscriber nothing is posted and m_isDatabaseDiskTooFull is
            // never set, so only the Insufficient status blocks writes.
            if (m_isDatabaseDiskAlmostFull || m_isDatabaseDiskTooFull || DatabaseDiskOccupancy == null)
            {
                return;
            }

            if (availableBytesMb < m_diskSpaceForDegradedModeMb)
            {
                m_isDatabaseDiskTooFull = true;
                m_messageManager.PostWarning("Disk space", string.Format(
                                                    "Database disk '{0}' only has {1} MB capacity left and disk space stauts: '{2}'. Patroller will not save reads in the database until disk space has been released.",
                                                    databaseDriveInfo.Name,
                                                    availableBytesMb,
                                                    DiskMonitorManager.GetDiskStatus(DiskStatusOption.DatabaseSettings)));
            }
            else if (availableBytesMb < m_diskSpaceForWarningMb)
            {
                m_isDatabaseDiskAlmostFull = true;
                m_messageManager.PostWarning("Disk space", string.Format(
                                                    "Database disk '{0}' only has {1} MB capacity left and disk space status: '{2}'.",
                                                    databaseDriveInfo.Name,
                                                    availableBytesMb,
                                                    DiskMonitorManager.GetDiskStatus(DiskStatusOption.DatabaseSettings)));
            }

            // Raised for both bands. Its arguments carry the drive name and the free MB, not which
            // band was reached.
            DatabaseDiskOccupancy(this, new DiskOccupancyEventArgs(databaseDriveInfo.Name, availableBytesMb));
        }

        /// <summary>
        /// Does nothing when offload is disabled or when no one subscribes to OffloadDiskOccupancy,
        /// so the latch and the Offload status are maintained only while there is a listener.
        /// </summary>
        private void CheckOffloadDiskSpace(IEnumerable<DriveInfo> allDrives)
        {
            if (SettingsManager.SettingOffloadType == OffloadType.None)
            {
                return;
            }

            if (OffloadDiskOccupancy == null)
            {
                return;
            }

            // Only the drive letter of the setting is used. An empty setting makes Substring
            // throw, and the poller counts that as a failed check.
            string offloadDrive = SettingsManager.SettingOffloadDrive.Substring(0, 1).ToUpper();
            DriveInfo offloadDriveInfo = allDrives.FirstOrDefault(driveInfo => driveInfo.Name.StartsWith(offloadDrive, StringComparison.OrdinalIgnoreCase));

            if (offloadDriveInfo != null)
            {
                // Unlike the database disk, the offload disk's free space comes straight from
                // DriveInfo, converted to decimal MB.
                long availableBytesMb = offloadDriveInfo.AvailableFreeSpace / 1000000;

                if (availableBytesMb < m_diskSpaceForWarningMb)
                {
                    // Post warning message only if it wasn't posted before for offload drive
                    if (!m_isOffloadDiskFull)
                    {
                        m_isOffloadDiskFull = true;
                        DiskMonitorManager.SetDiskStatus(DiskStatusOption.Offload, DiskMonitorStatus.WarningLowSpace);
                        m_messageManager.PostWarning("Disk space", string.Format(
                                                            "Offload disk '{0}' only has {1} MB capacity left. Without enough available space on disk, the offload could fail.",
                                                            offloadDriveInfo.Name,
                                                            availableBytesMb));

                        OffloadDiskOccupancy(this, new DiskOccupancyEventArgs(offloadDriveInfo.Name, availableBytesMb));
                    }
                }
                else
                {
                    // Reset warning level
                    m_isOffloadDiskFull = false;
                }
            }
            else // Cannot find transfert drive
            {
                // A missing drive is reported once as an error, and the event receives 0 MB with
                // 100 as its third argument. The latch stays set until a poll finds the drive with
                // at least the warning limit free.
                if (!m_isOffloadDiskFull)
                {
                    m_isOffloadDiskFull = true;

                    m_messageManager.PostError("Disk space", string.Format(
                                   "Offload disk '{0}' does not exists on current device.",
                                   SettingsManager.SettingOffloadDrive));

                    OffloadDiskOccupancy(this, new DiskOccupancyEventArgs(SettingsManager.SettingOffloadDrive, 0, 100));
                }
            }
        }

        private void CreateDatabase()
        {
            lock (m_syncLock)
            {
                // An empty folder setting is shown as <default> in the messages. The value passed
                // to CreateDatabase is still the raw setting.
                string databasePhysicalName = string.IsNullOrEmpty(SettingsManager.SettingFolder) ? "<default>" : SettingsManager.SettingFolder;

                try
                {
                    m_sqlDirectOperation.CreateDatabase(SettingsManager.SettingName, SettingsManager.SettingFolder, false);

                    m_messageManager.PostInfo(DatabaseSourceName, "Database created in '" + databasePhysicalName + "' folder.");
                }
                catch (Exception exception)
                {
                    m_messageManager.PostError(DatabaseSourceName, "Cannot create database in '" + databasePhysicalName + "' folder.", exception);

                    // The database might have been partially created (e.g. the SQL default transaction file has been written), which might create
                    // a future error if we tried to create the database again.
                    if (ExistsDatabase())
                    {
                        m_sqlDirectOperation.DropDatabase(SettingsManager.SettingName);
                        m_messageManager.PostWarning(DatabaseSourceName, "Partially created database dropped.");
                    }

                    // Always rethrows after the optional drop, so InitializeDatabase stops and the
                    // constructor records the failure as DatabaseNotAvailableException.
                    throw new Exception("Cannot create database.", exception);
                }
            }
        }

        /// <summary>
        /// Recursively copies a directory tree and gives each destination folder the access rules
        /// of its source folder. MoveDatabaseFilesIfNecessary uses it for database file entries
        /// that are directories.
        /// </summary>
        private static void DirectoryCopy(string sourceDirName, string destDirName, bool copySubDirs = true)
        {
            DirectoryInfo sourceFolder = new DirectoryInfo(sourceDirName);

            if (!sourceFolder.Exists)
            {
                throw new DirectoryNotFoundException("Source directory does not exist or could not be found: " + sourceDirName);
            }

            if (!Directory.Exists(destDirName))
            {
                Directory.CreateDirectory(destDirName);
            }

            // SetAccessRuleProtection(true, true) stops the copy from inheriting rules from its
            // new parent and keeps the source's inherited rules as explicit ones, so the copy ends
            // up with the same effective permissions as the source.
            DirectorySecurity directorySecurity = sourceFolder.GetAccessControl();
            DirectoryInfo destFolder = new DirectoryInfo(destDirName);
            directorySecurity.SetAccessRuleProtection(true, true);
            destFolder.SetAccessControl(directorySecurity);

            FileInfo[] files = sourceFolder.GetFiles();
            foreach (FileInfo file in files)
            {
                string destFilePath = Path.Combine(destDirName, file.Name);
                // CopyTo without overwrite throws when the destination file already exists, and
                // that aborts the whole copy.
                file.CopyTo(destFilePath);
            }

            if (copySubDirs)
            {
                DirectoryInfo[] subFolders = sourceFolder.GetDirectories();
                foreach (DirectoryInfo folder in subFolders)
                {
                    string destSubFolderPath = Path.Combine(destDirName, folder.Name);
                    DirectoryCopy(folder.FullName, destSubFolderPath, copySubDirs);
                }
            }
        }

        /// <summary>
        /// Timer callback, also called once directly from InitializeSpaceLeftPeriodicTest. With
        /// AutoReset false, the timer stopped at the start and restarted in finally, checks never
        /// overlap and each interval counts from the end of the previous check.
        /// </summary>
        private void HandleSpaceLeftPollerTimeOut(object source, ElapsedEventArgs e)
        {
            lock (m_syncLock)
            {
                try
                {
                    // The finally block still runs after this return, but both conditions keep it
                    // from restarting the timer.
                    if (m_disposed || m_diskSpaceLeftCheckTimer == null)
                    {
                        return;
                    }

                    m_diskSpaceLeftCheckTimer.Stop();

                    // Database size is checked first, then the disks. An exception in the size
                    // check skips the disk check for this round.
                    CheckDatabaseSpace();
                    CheckDiskSpace();
                    
                    m_diskSpaceCheckErrorCount = 0;
                }
                catch (Exception exception)
                {
                    // Example: seven failures in a row log a warning on the first and an error on
                    // the fifth, and nothing else. A success resets the count, so the next failure
                    // warns again.
                    m_diskSpaceCheckErrorCount++;

                    // Log a warning the first time, and an error by this threshold.
                    // Do not log anything between.
                    switch (m_diskSpaceCheckErrorCount)
                    {
                        case 1:
                            m_messageManager.PostWarning(DatabaseSourceName, "Error while checking database and disk space left: '" + exception.Message + ". No further consecutive warnings will be logged about this.'", exception);
                            break;
                        case 5:
                            m_messageManager.PostError(DatabaseSourceName, "Got 5 errors in a row while checking database and disk space left: '" + exception.Message + "'. No further consecutive errors will be logged about this.", exception);
                            break;
                    }
                }
                finally
                {
                    // Restarting only when not disposed means that Dispose, which stops the timer
                    // and then waits on the lock, leaves the timer stopped for good.
                    if (!m_disposed)
                    {
                        m_diskSpaceLeftCheckTimer?.Start();
                    }
                }
            }
        }


        /// <summary>
        /// Deletes records up to the maximum date time specified in parameters.
        /// </summary>
        /// <param name="otherItemsMaximumDateTime">The max date time for purging other items (e.g. vehicles, images, events, positions).</param>
        /// <param name="hitMaximumDateTime">The max date time for purging hits.</param>
        public void DeleteOldRecords(DateTime hitMaximumDateTime, DateTime otherItemsMaximumDateTime)
        {
            lock (m_syncLock)
            {
                // Both cut-off dates go to the direct-operation layer unchanged; nothing here
                // checks their order or that they lie in the past.
                m_sqlDirectOperation.DeleteOldRecords(otherItemsMaximumDateTime, hitMaximumDateTime);
            }
        }

        /// <summary>
        /// Delete all records in the database.
        /// </summary>
        /// <param name="excludeManualHotlistEntries">True to exclude the manual hotlist entries from the purge, false otherwise.</param>
        public void DeleteAllRecords(bool excludeManualHotlistEntries, bool isOffload)
        {
            // Builds one T-SQL batch that deletes all records inside a serializable transaction,
            // then removes every long-term overtime backup file. isOffload only chooses which
            // drop/delete script runs first.
            lock (m_syncLock)
            {
                string dropDeleteString = isOffload ? Resources.ScriptDropDeleteAllRecordsOnOffload : Resources.ScriptDropDeleteAllRecords;
                string deleteTableString = Resources.ScriptTables_2;
                string deleteRelationString = Resources.ScriptRelations_5;

                // All three resource scripts are required. If any is empty, the method posts an
                // error and returns before touching the database or the backup files.
                if (string.IsNullOrEmpty(dropDeleteString))
                {
                    string resourceName = isOffload ? "ScriptDropDeleteAllRecordsOnOffload" : "ScriptDropDeleteAllRecords";
                    m_messageManager.PostError(DatabaseSourceName, "Deletion of all database records skipped because the script `" + resourceName + "` is empty.");
                    return;
                }

                if (string.IsNullOrEmpty(deleteTableString))
                {
                    m_messageManager.PostError(DatabaseSourceName, "Deletion of all database records skipped because the script `ScriptTables_2` is empty.");
                    return;
                }

                if (string.IsNullOrEmpty(deleteRelationString))
                {
                    m_messageManager.PostError(DatabaseSourceName, "Deletion of all database records skipped because the script `ScriptRelations_5` is empty.");
                    return;
                }

                const string transactionErrorQuery =
                    "SET NOCOUNT ON\r\n"+
                    "SET TRANSACTION ISOLATION LEVEL SERIALIZABLE\r\n" +
                    "BEGIN TRANSACTION\r\n"+
                    "BEGIN\r\n"+
                    "BEGIN TRY\r\n";

                StringBuilder comment = new StringBuilder();
                comment.AppendLine(transactionErrorQuery);

                // ManualHotlistEntries is deleted first, inside the transaction, unless the caller
                // excluded it.
                if (!excludeManualHotlistEntries)
                {
                    comment.AppendLine("DELETE ManualHotlistEntries;");
                }
                
                comment.AppendLine(dropDeleteString);
                comment.AppendLine(deleteTableString);
                comment.AppendLine(deleteRelationString);
                

                // The CATCH block rolls back without raising the error again, so a failing script
                // leaves the data unchanged and the call returns normally. Isolation is set back
                // to READ COMMITTED on both paths, then a checkpoint and two FILESTREAM
                // garbage-collection calls run outside the transaction.
                string transactionErrorQueryBottom =
                    "COMMIT TRANSACTION;\r\n" +
                    "END TRY\r\n"+
                    "BEGIN CATCH\r\n" +
                    " ROLLBACK TRANSACTION;\r\n"+
                    "    SET TRANSACTION ISOLATION LEVEL READ COMMITTED;\r\n"+
                    "END CATCH\r\n"+
                    "END\r\n"+
                    "SET TRANSACTION ISOLATION LEVEL READ COMMITTED;\r\n" +
                    "Checkpoint 10;\r\n" +
                    @"EXEC sp_filestream_force_garbage_collection @dbname = N'" + SettingsManager.SettingName + "';\r\n" +
                    @"EXEC sp_filestream_force_garbage_collection @dbname = N'" + SettingsManager.SettingName + "';";
                comment.AppendLine(transactionErrorQueryBottom);

                m_sqlDirectOperation.ExecuteNonQueryText(comment.ToString(), false);

                string folderPath = string.Format(@"{0}{1}", SettingsManager.SettingBaseFolder, BackupLongTermOvertimeFolder);
                // DateTime.MaxValue makes every .bak file in the backup folder old enough, so all
                // backups are deleted.
                DeleteOldBackupLongTermOvertimeFiles(folderPath, DateTime.MaxValue);
            }
        }

        /// <summary>
        /// Deletes a hit.
        /// </summary>
        /// <param name="hitId"></param>
        public void DeleteHitByGuid(Guid hitId)
        {
            lock (m_syncLock)
            {
                m_backOfficeDataSet.DeleteHitByGuid(hitId);
                // Posted as debug info after the dataset call returns; an exception from the
                // delete skips it and propagates.
                m_messageManager.PostDebugInfo(DatabaseSourceName, string.Format("A hit has been deleted from database. Hit id : {0}", hitId));
            }
        }

        /// <summary>
        /// Deletes old manual hotlist entries.
        /// </summary>
        public void DeleteOldManualHotlistEntries()
        {
            lock (m_syncLock)
            {
                // Expiry counts UTC midnights crossed, not the entry's own time of day:
                // DATEDIFF(day) counts day boundaries since the timestamp, and the current UTC
                // hour and minute are added. With expiryDays 1, the entry stays at 00:00 on the
                // next UTC day (1440 is not above 1440) and is deleted at 00:01 (1441). Entries
                // with a negative expiryDays never expire.
                m_sqlDirectOperation.ExecuteNonQueryText(
                    @"DELETE FROM ManualHotlistEntries WHERE expiryDays >= 0 AND 
                    		DATEDIFF(day, timestamp, GETUTCDATE()) * 1440 + 
                    		DATEPART(hour, GETUTCDATE()) * 60 + 
                    		DATEPART(minute, GETUTCDATE()) > (expiryDays*1440)",
                    false);
            }
        }

        /// <summary>
        /// Deletes a manual hotlist entry.
        /// </summary>
        /// <param name="manualHotlistEntry"></param>
        public void DeleteManualHotlistEntry(ManualHotlistEntry manualHotlistEntry)
        {
            lock (m_syncLock)
            {
                m_backOfficeDataSet.DeleteManualHotlistEntry(manualHotlistEntry);
            }
        }

        /// <summary>
        /// Deletes a user.
        /// </summary>
        /// <param name="userId">The user to delete.</param>
        public void DeleteUserByGuid(Guid userId)
        {
            lock (m_syncLock)
            {
                m_backOfficeDataSet.DeleteUserByGuid(userId);
            }
        }

        /// <summary>
        /// Drops the databases and deletes the long-term overtime backup files.
        /// </summary>
        public void DropDatabase()
        {
            // Stops the poller first so no check runs against a dropped database, then drops the
            // client database and MobileOvertime and deletes every backup file. The timer is only
            // stopped here; Dispose still disposes it later.
            lock (m_syncLock)
            {
                m_messageManager.PostInfo(DatabaseSourceName, "Dropping database and related files.");
                m_diskSpaceLeftCheckTimer?.Stop();
                m_sqlDirectOperation.DropDatabase(SettingsManager.SettingName);
                m_sqlDirectOperation.DropDatabase("MobileOvertime");               

                string folderPath = string.Format(@"{0}{1}", SettingsManager.SettingBaseFolder, BackupLongTermOvertimeFolder);
                DeleteOldBackupLongTermOvertimeFiles(folderPath, DateTime.MaxValue);
            }
        }

        /// <summary>
        /// Determines whether the database exists.
        /// </summary>
        /// <returns>True if the client database exists, false otherwise.</returns>
        public bool ExistsDatabase()
        {
            lock (m_syncLock)
            {
                return
                    m_sqlDirectOperation.ExistsDatabase(SettingsManager.SettingName);
            }
        }

        public int GetAcceptedHitsCount(string query)
        {
            // Runs SQL text supplied by the caller. The scalar must be an int, as COUNT(*) is, or
            // the unboxing cast throws.
            return (int)m_sqlDirectOperation.ExecuteScalar(query);

        }

        public List<long> GetAllCitiesForReadEvidences(DateTime from, DateTime to)
        {
            var cities = new List<long>();

            // Selects the distinct values of the city-id attribute named in the query, for reads
            // already uploaded to the cloud and timestamped within the inclusive range.
            string query =
                $@"SELECT DISTINCT a.value
                        FROM Reads r
                        INNER JOIN dbo.ReadAttributes ra ON ra.readID = r.readID
                        INNER JOIN dbo.Attributes a ON a.attributeID = ra.attributeID
                        WHERE r.IsUploadedToCloud = 1
                        AND a.attributeName = 'CurbSenseCityId'
                        AND r.timeStamp BETWEEN CONVERT(DATETIME, '{ConvertToSqlDate(from)}', 21) AND CONVERT(DATETIME, '{ConvertToSqlDate(to)}', 21)";

            using (IDataReader results = m_sqlDirectOperation.ExecuteReaderText(query))
            {
                while (results.Read())
                {
                    // Null values, and values that do not parse as long, are skipped without a
                    // message.
                    if (!results.IsDBNull(0))
                    {
                        string result = results.GetString(0);
                        long cityId;
                        if (long.TryParse(result, out cityId))
                        {
                            cities.Add(cityId);
                        }
                    }
                }
            }
            return cities;
        }

        public IEnumerable<HitData> GetAllHits(Guid patrollerId, DateTime? lastOffload)
        {
            // Returns a wrapper built over the direct-operation object. HitsToUserActionTypeCsv
            // turns the offload event-type setting into CSV before it is passed in.
            return new HitReaderWrapper(m_sqlDirectOperation, patrollerId, lastOffload, OffloadEventTypeExtension.HitsToUserActionTypeCsv(SettingsManager.SettingOffloadEventTypes));
        }


        /// <summary>
        /// Gets all units.
        /// </summary>
        /// <returns>A list of <see cref="PatrollerInfo" />.</returns>
        public IEnumerable<PatrollerInfo> GetAllUnits()
        {
            var units = m_backOfficeDataSet.ReadAllUnits();

            // SoftwareVersion and TimeZoneId come from the running process rather than from the
            // stored unit, so every unit reports this installation's values. ToList runs the
            // mapping immediately.
            return units.Select(u => new PatrollerInfo
            {
                PatrollerId = u.UnitId,
                PatrollerName = u.Name,
                PatrollerType = (PatrollerSubtype)u.PatrollerType,
                SoftwareVersion = Product.Version.ToString(),
                TimeZoneId = TimeZoneInfo.Local.Id
            }).ToList();
        }

        public IEnumerable<UserLoginData> GetAllUserActivity(Guid patrollerId, DateTime? lastOffload)
        {
            // Without a last offload, every login of the patroller is returned. Otherwise the
            // query keeps logins whose login or logout time is later than that offload, so a
            // session that ended after it is included again. The open reader is handed to the
            // wrapper, which then owns it.
            if (lastOffload.HasValue == false)
            {
                var reader = m_sqlDirectOperation.ExecuteReaderText(
                        $@"SELECT Logins.[userLoginID], Logins.[userID], Logins.[logInTime], Logins.[logOutTime] FROM [UserLogins] AS Logins WHERE Logins.[unitID] = '{patrollerId}'");
                return new UserLoginReaderWrapper(reader);
            }
            else
            {
                var reader = m_sqlDirectOperation.ExecuteReaderText(
                        $@"SELECT Logins.[userLoginID], Logins.[userID], Logins.[logInTime], Logins.[logOutTime] FROM [UserLogins] AS Logins WHERE Logins.[unitID] = '{patrollerId}' AND (Logins.[logInTime] > CONVERT(DATETIME, '{ConvertToSqlDate(lastOffload.Value)}', 21) OR  Logins.[logOutTime] > CONVERT(DATETIME, '{ConvertToSqlDate(lastOffload.Value)}', 21))");
                return new UserLoginReaderWrapper(reader);
            }
        }

        /// <summary>
        /// Get the next offload records counts.
        /// </summary>   
        public void GetContentOfNextOffload(out int readsCount, out int hitsCount, out int positionsCount)
        {
            lock (m_syncLock)
            {
                try
                {
                    // The query adapts to any patroller. But since this queries should only be used for the next offload, take the first record.
                    Guid unitId = m_backOfficeDataSet.ReadAllUnits().First().UnitId;

                    // The query must return at least one row; its first three int columns are read
                    // as the read, hit and position counts, in that order. An empty result is
                    // treated as an error.
                    string query = OffloadQueries.Build(unitId);

                    DbCommand command = QualazoDatabase.Database.GetSqlStringCommand(query);
                    // Uses the shared command timeout setting instead of the provider default.
                    command.CommandTimeout = QualaZoDatabase.SettingCommandTimeout;

                    using (IDataReader results = QualazoDatabase.Database.ExecuteReader(command))
                    {
                        if (!results.Read())
                        {
                            throw new Exception("No results from query for next offload stats");
                        }

                        readsCount = results.GetInt32(0);
                        hitsCount = results.GetInt32(1);
                        positionsCount = results.GetInt32(2);
                    }
                }
                catch (Exception ex)
                {
                    // Any failure, including an empty Units table that makes First() throw, is
                    // posted and reported as zero counts.
                    m_messageManager.PostError(DatabaseSourceName, "Problem querying database for next offload data", ex);

                    readsCount = 0;
                    hitsCount = 0;
                    positionsCount = 0;
                }
            }
        }

        /// <summary>
        /// Returns, for each hotlist or permit GUID and plate, the time of the latest matching hit
        /// newer than now minus rangeOfHits; with a 2-hour range at 14:00, only hits after 12:00
        /// count. Only the Hotlist and Permit types build a query. Errors are posted, and whatever
        /// was read so far is returned.
        /// </summary>
        public IDictionary<DuplicateHitKey, DateTime> GetHitDuplicateInfos(TimeSpan rangeOfHits, HitType hitType)
        {
            Dictionary<DuplicateHitKey, DateTime> results = new Dictionary<DuplicateHitKey, DateTime>();

            string query = string.Empty;
            switch (hitType)
            {
                case HitType.Hotlist:
                    query = CreateHotlistHitInfosQuery();
                    break;
                case HitType.Permit:
                    query = CreatePermitHitInfosQuery();
                    break;
                default:
                    break;
            }
            DbCommand hitInfoCommand = QualazoDatabase.GetSqlCommand(query);
            // The cutoff uses DateTime.Now, so it is a local time compared with hit timestamps as
            // they are stored.
            QualazoDatabase.Database.AddInParameter(hitInfoCommand, "timestamp", DbType.DateTime, DateTime.Now - rangeOfHits);

            try
            {
                using (IDataReader reader = QualazoDatabase.Database.ExecuteReader(hitInfoCommand))
                {
                    while (reader.Read())
                    {
                        string plateNumber = reader.GetString(0);
                        DateTime dateTimeStamp = reader.GetDateTime(1);
                        // The third column is the GUID attribute stored as text. new Guid throws
                        // on malformed text, and the catch below then ends the loop.
                        Guid keyGuid = new Guid(reader.GetString(2));
                        DuplicateHitKey hitKey = new DuplicateHitKey(keyGuid, plateNumber);

                        // The GROUP BY already yields one row per plate and GUID; this check keeps
                        // the first row if duplicates still appear.
                        if (!results.ContainsKey(hitKey))
                        {
                            results.Add(hitKey, dateTimeStamp);
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                m_messageManager.PostError("GetHitDuplicateInfos", string.Format("Error while trying to get duplicate hotlist hit from DB with message {0}", exception.Message));
            }
            return results;
        }
        private string CreateHotlistHitInfosQuery()
        {
            StringBuilder query = new StringBuilder(1024);

            query.Append("SELECT Hits.matchPlate,  MAX(Hits.[dateTimeStamp]), Attributes.value FROM Attributes INNER JOIN ");
            query.Append(" HitAttributes ON Attributes.attributeID = HitAttributes.attributeID INNER JOIN Hits ON HitAttributes.hitID = Hits.hitID");
            query.AppendFormat(" WHERE (Attributes.attributeName = '{0}') and Hits.hitid in (", "hide_hotlistGuid");
            query.Append("SELECT [hitID] FROM [Hits] WHERE dateTimeStamp > @timestamp ");
            query.Append("AND EXISTS (SELECT * FROM hitAttributes ha INNER JOIN Attributes a ON ha.AttributeId = a.AttributeId WHERE ");
            // HitType.Hotlist is formatted with its enum name, which must match how the HitType
            // attribute value is stored.
            query.AppendFormat("a.attributeName = '{0}' AND a.Value = '{1}' AND ha.HitId = Hits.HitId) ", "HitType", HitType.Hotlist);
            query.Append("AND NOT EXISTS (SELECT * FROM hitAttributes ha INNER JOIN Attributes a ON ha.AttributeId = a.AttributeId WHERE ");
            query.AppendFormat("a.attributeName = '{0}' AND a.Value != '{1}' AND ha.HitId = Hits.HitId)) ", "hide_coverttype", 1); // discard hotlist-covert hits
            query.Append("Group BY [Hits].[matchPlate],Attributes.value ");
            return query.ToString();
        }
        /// <summary>
        /// Same shape for permits, but the GUID comes from the read's PermitGuid attribute and the
        /// plate from the read, joined to hits on readID. No covert filter applies.
        /// </summary>
        private string CreatePermitHitInfosQuery()
        {
            StringBuilder query = new StringBuilder(1024);

            query.Append("SELECT Reads.[plateOrPrimaryIdentifier], Max(Hits.dateTimeStamp), Attributes.value FROM Attributes ");
            query.Append("INNER JOIN ReadAttributes ON Attributes.attributeID = ReadAttributes.attributeID ");
            query.Append("INNER JOIN Reads ON ReadAttributes.readID = Reads.readID ");
            query.Append("INNER JOIN Hits ON Reads.readID = Hits.readID ");
            query.AppendFormat("WHERE (Attributes.attributeName = '{0}') ", "PermitGuid");
            query.Append("AND  (Hits.dateTimeStamp > @timestamp) ");
            query.Append("AND EXISTS (SELECT * FROM hitAttributes ha INNER JOIN Attributes a ON ha.AttributeId = a.AttributeId WHERE ");
            query.AppendFormat("a.attributeName = '{0}' AND a.Value = '{1}' AND ha.HitId = Hits.HitId) ", "HitType", HitType.Permit);
            query.Append("GROUP BY Reads.[plateOrPrimaryIdentifier], Attributes.value ");
            return query.ToString();
        }

        /// <summary>
        /// Return all reads that violate the permit id condition (e.g. permit id shared between more than one vehicle all in its coverage area).
        /// </summary>
        /// <param name="pPlateNumber">Plate number</param>
        /// <param name="pPermitId">Permit id</param>
        /// <param name="pDateTimeStart">Permit coverage area starting date/time</param>
        /// <returns></returns>
        public List<Guid> GetPermitSharingVehicleList(string pPlateNumber,
                                                      string pPermitId,
                                                      DateTime pDateTimeStart)
        {
            lock (m_syncLock)
            {
                return m_backOfficeDataSet.SearchReadsViolatingPermitSharing(pPlateNumber, pPermitId,
                                                                             pDateTimeStart);
            }
        }

        /// <summary>
        /// Gets the Read Count based on camera source.
        /// </summary>
        /// <returns></returns>
        public DataTable GetReadCountBetween(DateTime from, DateTime to, DateTime overtimeFrom, DateTime overtimeTo)
        {
            // Counts reads by camera source, camera name, read source and image purpose, across
            // either of two inclusive windows. The outer joins keep reads without images, grouped
            // under null camera and purpose, and a read with several images is counted once per
            // image row.
            DataTable result = new DataTable();

            string query =
                @"SELECT c.sourcename, c.name,r.source,i.purpose, count(*) FROM reads r 
                LEFT OUTER JOIN images i on i.readid = r.readid
                LEFT OUTER JOIN cameras c on c.cameraid = i.cameraid
                WHERE (r.timestamp BETWEEN CONVERT(DATETIME, '{0}', 21) AND CONVERT(DATETIME, '{1}', 21)) OR (r.timestamp BETWEEN CONVERT(DATETIME, '{2}', 21) AND CONVERT(DATETIME, '{3}', 21))
                GROUP BY c.sourcename, c.name,r.source, i.purpose";
            using (IDataReader results = m_sqlDirectOperation.ExecuteReaderText(string.Format(query, ConvertToSqlDate(from), ConvertToSqlDate(to), ConvertToSqlDate(overtimeFrom), ConvertToSqlDate(overtimeTo))))
            {
                result.Load(results);
            }
            return result;
        }

        /// <summary>
        /// Gets the Read Count based on camera source.
        /// </summary>
        /// <returns></returns>
        public DataTable GetReadCountBetween(DateTime from, DateTime to)
        {
            // Same grouping as the two-window overload, over a single inclusive window.
            DataTable result = new DataTable();

            string query =
                @"SELECT c.sourcename, c.name,r.source,i.purpose, count(*) FROM reads r 
                LEFT OUTER JOIN  images i on i.readid = r.readid
                LEFT OUTER JOIN  cameras c on c.cameraid = i.cameraid
                WHERE (r.timestamp BETWEEN CONVERT(DATETIME, '{0}', 21) AND CONVERT(DATETIME, '{1}', 21))"+
                "GROUP BY c.sourcename, c.name, r.source, i.purpose";

            using (IDataReader results = m_sqlDirectOperation.ExecuteReaderText(string.Format(query, ConvertToSqlDate(@from), ConvertToSqlDate(to))))
            {
                result.Load(results);
            }
            return result;
        }

        /// <summary>
        /// Gets the number of reads between two dates.
        /// </summary>
        public int GetReadsCount(DateTime from, DateTime to)
        {                   
            // Both bounds are inclusive, and the COUNT(*) scalar is unboxed to int.
            return (int)m_sqlDirectOperation.ExecuteScalar(string.Format(@"SELECT count(*) FROM reads r WHERE (r.timestamp BETWEEN CONVERT(DATETIME, '{0}', 21) AND CONVERT(DATETIME, '{1}', 21))", 
                ConvertToSqlDate(@from), 
                ConvertToSqlDate(to)));
        }
        
        /// <summary>
        /// Gets the number of reads and hits of each camera orientation.
        /// </summary>
        /// <param name="userProvider">The active directory user provider.</param>
        /// <param name="oCameraOrientationReadCount">The camera orientation - read count dictionary.</param>
        /// <param name="oHitCount">The total number of hits.</param>
        /// <param name="oManualReadCount">The total number of manual reads.</param>
        public void GetReadHitCount(IUserProvider userProvider, out Dictionary<CameraOrientationType, int> oCameraOrientationReadCount, out int oHitCount, out int oManualReadCount)
        {
            lock (m_syncLock)
            {
                m_backOfficeDataSet.GetReadHitCount(userProvider, out oCameraOrientationReadCount, out oHitCount, out oManualReadCount);
            }
        }

        /// <summary>
        /// Gets the reads of a specified patroller that have a time stamp after a specified date.
        /// </summary>
        public IEnumerable<PatrollerReadData> GetReads(Guid patrollerId, DateTime? lastOffload, bool includeImages, bool orphanReads = true)
        {
            return new ReadReaderWrapper(m_sqlDirectOperation, patrollerId, lastOffload, includeImages, orphanReads);
        }

        /// <summary>
        /// Gets the positions of a specified patroller that have no associated read and have a time stamp after a specified date.
        /// </summary>
        public IEnumerable<PositionData> GetOrphanPositions(Guid patrollerId, DateTime? lastOffload)
        {
            // Returns positions that have coordinates and that no read references, oldest first;
            // when lastOffload is given, only those strictly after it. The query runs with the
            // offload query timeout setting and the wrapper takes ownership of the reader.
            if (lastOffload == null)
            {
                return new PatrollerPositionReaderWrapper(
                    m_sqlDirectOperation.ExecuteReaderText(
                        $@"SELECT unitstateID, timestamp, latitude, longitude, heading, speed FROM UnitStates WHERE unitID = '{patrollerId}' AND NOT EXISTS (select unitStateID from Reads where UnitStates.unitStateID = Reads.unitStateID) AND NOT latitude IS NULL AND NOT longitude IS NULL ORDER BY timestamp", SettingsManager.SettingOffloadQueryTimeout));
            }
            
            return new PatrollerPositionReaderWrapper(
                m_sqlDirectOperation.ExecuteReaderText(
                    $@"SELECT unitstateID, timestamp, latitude, longitude, heading, speed FROM UnitStates WHERE unitID = '{patrollerId}' AND NOT EXISTS (select unitStateID from Reads where UnitStates.unitStateID = Reads.unitStateID) AND NOT latitude IS NULL AND NOT longitude IS NULL AND timeStamp > CONVERT(DATETIME, '{ConvertToSqlDate(lastOffload.Value)}', 21) ORDER BY timestamp", SettingsManager.SettingOffloadQueryTimeout));
        }

        [Obsolete("Method to be removed from API since access privileges are not used.")]
        
        public Dictionary<PrivilegeType, int> GetPrivilegesFromAccessLevelType(AccessLevelType accessLevelType)
        {
            return null;
        }

        public List<Vehicle> GetVehiclesFromIds(IList<Guid> vehicleIds, bool includeCameraImages)
        {
            lock (m_syncLock)
            {
                return m_backOfficeDataSet.GetVehicles(vehicleIds, includeCameraImages);
            }
        }

        public bool HasSharedPermitViolation(string permitId, DateTime fromTimestampLocal)
        {
            // Accepts only the Local kind: DateTime.Now passes, while DateTime.UtcNow or an
            // Unspecified value throws InvalidOperationException.
            Guard.ArgumentNotNullOrEmptyString(permitId, "permitId");
            if (fromTimestampLocal.Kind != DateTimeKind.Local)
            {
                throw new InvalidOperationException("The timestamp is not specified in the local timezone.");
            }
            lock (m_syncLock)
            {
                return m_backOfficeDataSet.HasSharedPermitViolation(permitId, fromTimestampLocal);
            }
        }

        public bool IsContainingLtoReads(string ltoZoneName)
        {
            lock (m_syncLock)
            {
                return m_sqlDirectOperation.IsContainingLtoReads(ltoZoneName);
            }
        }

        /// <summary>
        /// Check if a the read references a hit in the database.
        /// </summary>
        public Guid IsVehicleHit(Guid pVehicleGuid)
        {
            lock (m_syncLock)
            {
                return m_backOfficeDataSet.GetHitIdOfRead(pVehicleGuid);
            }
        }

        /// <summary>
        /// Load all events and vehicle plates that appear on a link from the last N hours as list.
        /// </summary>
        public List<Vehicle> LoadLinkReads(int pHoursToPersistReads)
        {
            lock (m_syncLock)
            {
                return m_backOfficeDataSet.ReadLinkedReadsFromLastNHours(pHoursToPersistReads);
            }
        }

        /// <summary>
        /// Load Long-term overtime reads from a specific zone.
        /// </summary>
        /// <param name="pHoursToPersistReads">The number of hours to query back.</param>
        /// <param name="zoneName">The zone that we are reading long-term overtime reads.</param>
        /// <returns></returns>
        public List<Vehicle> LoadLongTermLinkReads(int pHoursToPersistReads, string zoneName)
        {
            lock (m_syncLock)
            {
                return m_backOfficeDataSet.ReadLinkedLongTermReadsFromLastNHours(pHoursToPersistReads, zoneName);
            }
        }

        /// <summary>
        /// Checks whether a manual hotlist entry already exists in the database.
        /// </summary>
        public bool ManualHotlistEntryExists(ManualHotlistEntry pManualHotlistEntry)
        {
            lock (m_syncLock)
            {
                // A null entry, or one without a hotlist record, reports true, so callers that
                // write only missing entries skip it.
                if (pManualHotlistEntry == null || pManualHotlistEntry.HotlistRecord == null)
                {
                    return true;
                }

                // Loads every entry and compares each one by id or by Equals, so the cost grows
                // with the table.
                List<ManualHotlistEntry> manualHotlistEntries = m_backOfficeDataSet.ReadAllManualHotlistEntries();
                foreach (ManualHotlistEntry manualHotlistEntryIn in manualHotlistEntries)
                {
                    if (pManualHotlistEntry.ManualHotlistEntryId == manualHotlistEntryIn.ManualHotlistEntryId || manualHotlistEntryIn.Equals(pManualHotlistEntry))
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Marks a read as uploaded on the cloud in the database.
        /// </summary>
        public void MarkReadAsUploadedToCloud(Guid readId, bool isUploaded = true)
        {
            lock (m_syncLock)
            {
                m_backOfficeDataSet.MarkReadAsUploaded(readId, isUploaded);
            }
        }

        /// <summary>
        /// Marks the tire images of a read as uploaded on the cloud in the database.
        /// </summary>
        public void MarkTireImagesAsUploadedToCloud(Guid readId, bool isUploaded = true)
        {
            lock (m_syncLock)
            {
                m_backOfficeDataSet.MarkTireImagesAsUploaded(readId, isUploaded);
            }
        }

        public void DeleteOldTireImages(DateTime dayOfLongTermOvertime = default(DateTime))
        {
            lock (m_syncLock)
            {
                // default(DateTime) is forwarded as it is when no day is given; the
                // direct-operation layer decides what it means.
                m_sqlDirectOperation.DeleteOldTireImages(dayOfLongTermOvertime);
            }
        }

        public List<Guid> QueryTireImages(ITireImagesQuery query, double fromOdometry, double toOdometry)
        {
            lock (m_syncLock)
            {
                return m_backOfficeDataSet.QueryTireImages(query, fromOdometry, toOdometry);
            }
        }

        /// <summary> Return all units. </summary>
        public List<Unit> ReadAllUnits()
        {
            lock (m_syncLock)
            {
                // Returns an empty list instead of throwing when the dataset was never created,
                // for example after a failed initialization.
                return m_backOfficeDataSet?.ReadAllUnits() ?? new List<Unit>();
            }
        }


        public IUser ReadDefaultUser()
        {
            lock (m_syncLock)
            {
                // Uses the same fixed id as WriteDefaultUser. The two must stay identical, or
                // InitializeDatabase will not find the user it writes.
                return m_backOfficeDataSet.ReadUser(new Guid("04F46295-A54B-499C-80CD-201DD09A3E60"));
            }
        }

        /// <summary>
        /// Reads a hit with its images.
        /// </summary>
        /// <param name="pHitId">The hit to read.</param>
        /// <returns>The hit.</returns>
        public Hit ReadHit(Guid pHitId)
        {
            lock (m_syncLock)
            {
                return m_backOfficeDataSet.ReadHit(pHitId, true);
            }
        }

        /// <summary>
        /// Get all hits for a specific vehicle
        /// </summary>
        /// <param name="vehicle"></param>
        /// <param name="getImages">If false, the hits will have only the portrait and landscape images.</param>
        /// <returns></returns>
        public List<Hit> ReadHitsFromVehicle(Vehicle vehicle, bool getImages)
        {
            lock (m_syncLock)
            {
                return m_backOfficeDataSet.GetHitsFromVehicle(vehicle, getImages);
            }
        }

        public List<Hit> ReadHitsFromVehicleId(Guid vehicleId, bool getImages = true, bool filterOutCovertHits = false)
        {
            lock (m_syncLock)
            {
                return m_backOfficeDataSet.GetHitsFromReadId(vehicleId, getImages, filterOutCovertHits);
            }
        }

        public Dictionary<Guid, string> ReadLastXHitsPlateAndGuid(int lastX)
        {
            lock (m_syncLock)
            {
                return m_backOfficeDataSet.ReadLastXHitsPlateAndGuid(lastX);
            }
        }

        public ManualHotlistEntry ReadManualHotlistEntry(Guid pManualHotlistEntryId)
        {
            lock (m_syncLock)
            {
                return m_backOfficeDataSet.ReadManualHotlistEntry(pManualHotlistEntryId);
            }
        }

        /// <summary>
        /// Gets the specified tire image.
        /// </summary>
        /// <returns>The tire image requested or null if not available.</returns>
        public CameraImage ReadTireImage(Guid tireImageId)
        {
            try
            {
                lock (m_syncLock)
                {
                    return m_backOfficeDataSet.ReadTireImage(tireImageId);
                }
            }
            catch (Exception exception)
            {
                // Errors are posted and swallowed, and the method then returns null, the same
                // value a caller gets for an image that is not available.
                m_messageManager.PostError("ReadTireImage", string.Format("Error reading tire image form DB Guid={0} and Error Message:{1}", tireImageId, exception.Message));
            }
            return null;
        }

        public UnitState ReadUnitState(Guid pUnitStateId)
        {
            lock (m_syncLock)
            {
                return m_backOfficeDataSet.ReadUnitState(pUnitStateId);
            }
        }

        public UnitState ReadUnitStateFromVehicleId(Guid vehicleId)
        {
            lock (m_syncLock)
            {
                return m_backOfficeDataSet.ReadUnitStateFromReadId(vehicleId);
            }
        }

        /// <summary>
        /// Return a User with a specific User Guid.
        /// </summary>
        public IUser ReadUser(Guid pUserId)
        {
            lock (m_syncLock)
            {
                return m_backOfficeDataSet.ReadUser(pUserId);
            }
        }

        public UserLogin ReadUserLogin(Guid pUserLoginId)
        {
            lock (m_syncLock)
            {
                return m_backOfficeDataSet.ReadUserLogin(pUserLoginId);
            }
        }

        public List<IUser> ReadUsersByLoginName(string pLoginName)
        {
            lock (m_syncLock)
            {
                return m_backOfficeDataSet.ReadUsersByLoginName(pLoginName);
            }
        }

        /// <summary>
        /// Read a vehicle from the database.
        /// </summary>
        /// <param name="pVehicleId">The id of the vehicle to read</param>
        /// <param name="pGetImages">True to include the vehicle images, false to skip the images and get just the metadata</param>
        /// <returns>The vehicle from the database.</returns>
        public Vehicle ReadVehicle(Guid pVehicleId, bool pGetImages)
        {
            lock (m_syncLock)
            {
                return m_backOfficeDataSet.ReadVehicle(pVehicleId, pGetImages);
            }
        }

        /// <summary>
        /// Read a vehicle from the database.
        /// </summary>
        /// <param name="pVehicleId"></param>
        /// <returns></returns>
        public Vehicle ReadVehicle(Guid pVehicleId)
        {
            lock (m_syncLock)
            {
                return m_backOfficeDataSet.ReadVehicle(pVehicleId);
            }
        }

        public Vehicle ReadVehicle(DateTime pTimeStamp, string pPlateNumber)
        {
            lock (m_syncLock)
            {
                return m_backOfficeDataSet.ReadVehicle(pTimeStamp, pPlateNumber);
            }
        }

        /// <summary>
        /// Gets the vehicle image from the database.
        /// </summary>
        /// <param name="sourceVehicleId">The read to get the image for.</param>
        /// <param name="purpose">The purpose for the image.</param>
        /// <returns>The image of the vehicle, or null if none exists.</returns>
        public CameraImage ReadVehicleImage(Guid sourceVehicleId, ImagePurposeType purpose)
        {
            lock (m_syncLock)
            {
                return m_backOfficeDataSet.ReadCameraImage(sourceVehicleId, purpose);
            }
        }

        /// <summary>
        /// Return all location rows from two dates
        /// </summary>
        /// <param name="fromDate">From date to return</param>
        /// <param name="toDate">To date to return</param>
        public List<VehicleLocation> ReadVehicleLocations(DateTime fromDate, DateTime toDate)
        {
            lock (m_syncLock)
            {
                // The handler is attached only for the duration of this call, so
                // VehicleLocationRowsAdded subscribers receive row events only while a location
                // query runs. The lock keeps two queries from attaching it at the same time.
                m_backOfficeDataSet.ReadLocationRowAdded += HandleBackOfficeDataSetReadLocationRowAdded;
                try
                {
                    return m_backOfficeDataSet.GetVehicleLocations(fromDate, toDate);
                }
                finally
                {
                    m_backOfficeDataSet.ReadLocationRowAdded -= HandleBackOfficeDataSetReadLocationRowAdded;
                }
            }
        }

        /// <summary>
        /// Return all location rows from two dates
        /// </summary>
        /// <param name="fromDate">From date to return</param>
        /// <param name="toDate">To date to return</param>
        /// <param name="zoneName">The zone name filter for location rows.</param>
        public List<VehicleLocation> ReadVehicleLocationsByZone(DateTime fromDate, DateTime toDate, string zoneName)
        {
            lock (m_syncLock)
            {
                m_backOfficeDataSet.ReadLocationRowAdded += HandleBackOfficeDataSetReadLocationRowAdded;
                try
                {
                    return m_backOfficeDataSet.ReadVehicleLocationsByZone(fromDate, toDate, zoneName);
                }
                finally
                {
                    m_backOfficeDataSet.ReadLocationRowAdded -= HandleBackOfficeDataSetReadLocationRowAdded;
                }
            }
        }

        public List<VehicleInfoStruct> ReadVehiclePlates(DateTime fromDate, DateTime toDate, Guid patrollerId)
        {
            // Requires a non-empty patroller id and dates in order; equal dates are accepted.
            Guard.NotEmptyGuid(patrollerId, "patrollerId");

            if (fromDate > toDate)
            {
                throw new ArgumentException(@"The start date must be earlier than the end date", "fromDate");
            }

            lock (m_syncLock)
            {
                return m_backOfficeDataSet.ReadVehiclePlates(fromDate, toDate, patrollerId);
            }
        }

        private void HandleBackOfficeDataSetReadLocationRowAdded(RowBoundEventArgs e)
        {
            // Forwards dataset row events to VehicleLocationRowsAdded subscribers; with none, the
            // events are dropped.
            if (VehicleLocationRowsAdded != null)
            {
                VehicleLocationRowsAdded(e);
            }
        }

        public void ReplaceVehicle(Vehicle pVehicle, Guid oldReadId, TimeSpan duration)
        {
            if (ShouldPreventWrite())
            {
                return;
            }

            if (pVehicle == null)
            {
                return;
            }

            lock (m_syncLock)
            {
                var qualaZoDatabase = QualazoDatabase;
                if (qualaZoDatabase == null)
                {
                    return;
                }

                // The new read is written and the old one deleted with the same transaction
                // object, so both steps belong to one transaction.
                qualaZoDatabase.ExecuteSafeTransaction(aTransaction =>
                   {
                       m_backOfficeDataSet.WriteVehicle(pVehicle, duration, aTransaction);
                       m_backOfficeDataSet.DeleteReadByGuid(oldReadId, aTransaction);
                   });
                
            }
        }

        /// <summary>
        /// Attempts to replicate data from a long-term overtime backup file to the database.
        /// </summary>
        /// <param name="backupFile">The name of the backup file to use.</param>
        /// <param name="deleteBeforeDate">The date and time before which any file found in the TemporaryBackup folder will be deleted, whether it's the one specified or not.</param>
        /// <returns>True if the replication succeeds, false if it did not come to an end (either there was no backup file to replicate or an exception was thrown).</returns>     
        public bool ReplicateDataFromLongTermOvertime(string backupFile, DateTime deleteBeforeDate)
        {
            // Both the main backup and its .imgdb.bak companion must exist; for example, zone1.bak
            // needs zone1.imgdb.bak in the same folder. If either file is missing, files last
            // written at or before deleteBeforeDate are removed and false is returned.
            string folderPath = string.Format(@"{0}{1}", SettingsManager.SettingBaseFolder, BackupLongTermOvertimeFolder);
            FileManager.CreateFolder(folderPath);

            // Replace changes every occurrence of .bak in the name, not only the extension.
            string tireImageBackFileName = backupFile.Replace(".bak", ".imgdb.bak");
            if (!File.Exists(folderPath + backupFile))
            {
                m_messageManager.PostInfo("ReplicateDataFromLongTermOvertime", string.Format("No long-term overtime backup file named '{0}'. Deleting backup files older than {1}.", (folderPath + backupFile), deleteBeforeDate));
                DeleteOldBackupLongTermOvertimeFiles(folderPath, deleteBeforeDate);
                return false;
            }
            if (!File.Exists(folderPath + tireImageBackFileName))
            {
                m_messageManager.PostInfo("ReplicateDataFromLongTermOvertime", string.Format("No long-term overtime Tire image file named '{0}'. Deleting backup files older than {1}.", (folderPath + tireImageBackFileName), deleteBeforeDate));
                DeleteOldBackupLongTermOvertimeFiles(folderPath, deleteBeforeDate);
                return false;
            }

            try
            {
                lock (m_syncLock)
                {
                    m_messageManager.PostInfo("ReplicateDataFromLongTermOvertime", string.Format("Preparing to import backed-up data for Long-term Overtime from '{0}'.", (folderPath + backupFile)));
                    // On success the cutoff is the later write time of the two files, so both
                    // restored files and any older backups are deleted. When the restore returns
                    // false, nothing is deleted and the method returns false.
                    if (m_sqlDirectOperation.ReplicateDatabaseFromLongTermOvertime(folderPath + backupFile, folderPath))
                    {
                        m_messageManager.PostInfo("ReplicateDataFromLongTermOvertime", string.Format("Preparing to import backed-up tire imaging data for Long-term Overtime from '{0}'.", (folderPath + tireImageBackFileName)));
                        DateTime mainFileDate = File.GetLastWriteTime(folderPath + backupFile);
                        DateTime imagingFileDate = File.GetLastWriteTime(folderPath + tireImageBackFileName);
                        DateTime fileDate = mainFileDate > imagingFileDate ? mainFileDate : imagingFileDate;
                        DeleteOldBackupLongTermOvertimeFiles(folderPath, fileDate);
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception leaves all files in place, so the restore can be tried again.
                m_messageManager.PostWarning("ReplicateDataFromLongTermOvertime", "Could not replicate long term overtime backup files. Preserving them.", ex);
                return false;
            }

            return false;
        }

        /// <summary>
        /// Deletes the *.bak files in the folder whose last write time is at or before the cutoff;
        /// the pattern also matches the .imgdb.bak companions. Per-file failures are posted as info
        /// and skipped, and no exception leaves the method.
        /// </summary>
        private void DeleteOldBackupLongTermOvertimeFiles(string folderPath, DateTime startDeleteDate)
        {
            try
            {
                if (!Directory.Exists(folderPath))
                {
                    return;
                }
                string[] files = Directory.GetFiles(folderPath, "*.bak");
                foreach (string file in files)
                {
                    DateTime fileDate = File.GetLastWriteTime(file);
                    if (fileDate <= startDeleteDate)
                    {
                        try
                        {
                            File.Delete(file);
                            m_messageManager.PostInfo(DatabaseSourceName, string.Format("Backup file '{0}' deleted successfully (because {1} is older than (or equal to) {2})", file, fileDate, startDeleteDate));
                        }
                        catch
                        {
                            m_messageManager.PostInfo(DatabaseSourceName, string.Format("Error while deleting backup file '{0}'", file));
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                m_messageManager.PostWarning(DatabaseSourceName, "Error while deleting LTO backup files", exception);
            }
        }

        /// <summary>
        /// Backup all vehicles from a zone into a new Long-Term OvertimeDB database.
        /// </summary>
        /// <param name="zoneName"></param>
        /// <param name="databaseName">name of the backup file, without extension, created from the temporary overtime database</param>
        public void BackupVehiclesForLongTermOvertime(string zoneName, string databaseName)
        {

            // Builds a scratch OvertimeDB: drops any previous one, deletes its leftover data and
            // log files in the base folder, creates it empty and copies the zone's reads into it.
            // If it holds no read it is dropped; otherwise it is backed up to databaseName.bak in
            // the long-term overtime folder and then dropped. Errors are posted, never thrown.
            lock (m_syncLock)
            {
                m_messageManager.PostInfo("Backup LongTermOvertime DB", "Starting backup of reads in zone '" + zoneName + "' to database.");
                if (m_sqlDirectOperation.ExistsDatabase("OvertimeDB"))
                {
                    m_sqlDirectOperation.DropDatabase("OvertimeDB");
                }
                // Leftover data and log files are removed before a database with the same name is
                // created again. A failed delete only produces a warning, and the steps below
                // still run.
                if (File.Exists(SettingsManager.SettingBaseFolder + "OvertimeDB_cu_dat.mdf"))
                {
                    try
                    {
                        File.Delete(SettingsManager.SettingBaseFolder + "OvertimeDB_cu_dat.mdf");
                    }
                    catch (Exception ex)
                    {
                        m_messageManager.PostWarning(DatabaseSourceName, "BackUp database overtime", ex);
                    }
                }
                if (File.Exists(SettingsManager.SettingBaseFolder + "OvertimeDB_cu_log.ldf"))
                {
                    try
                    {
                        File.Delete(SettingsManager.SettingBaseFolder + "OvertimeDB_cu_log.ldf");
                    }
                    catch (Exception ex)
                    {
                        m_messageManager.PostWarning(DatabaseSourceName, "BackUp database overtime", ex);
                    }
                }

                try
                {
                    m_messageManager.PostInfo("Backup LongTermOvertime DB", "a) Creating and populating temporary Overtime database.");
                    m_sqlDirectOperation.CreateEmptyDatabase("OvertimeDB", SettingsManager.SettingBaseFolder);
                    m_sqlDirectOperation.BackupVehiclesForLongTermOvertime(zoneName);

                    DateTime firstReadDateTime = DateTime.MinValue;
                    DateTime lastReadDateTime = DateTime.MinValue;
                    
                    // The earliest and latest timestamps in the scratch database show whether any
                    // read was copied into it.
                    using (IDataReader results = m_sqlDirectOperation.ExecuteReaderText("SELECT TOP 1 [timestamp] FROM OvertimeDB.[dbo].reads ORDER BY [timeStamp] ASC"))
                    {
                        if (results.Read() && !results.IsDBNull(0))
                        {
                            firstReadDateTime = results.GetDateTime(0);
                        }
                    }
                    using (IDataReader results = m_sqlDirectOperation.ExecuteReaderText("SELECT TOP 1 [timestamp] FROM OvertimeDB.[dbo].reads ORDER BY [timeStamp] DESC"))
                    {
                        if (results.Read() && !results.IsDBNull(0))
                        {
                            lastReadDateTime = results.GetDateTime(0);
                        }
                    }

                    // Both timestamps stay at MinValue only when the queries found no read with a
                    // timestamp, meaning there is nothing to back up.
                    if (firstReadDateTime == lastReadDateTime && lastReadDateTime == DateTime.MinValue)
                    {
                        m_messageManager.PostInfo("Backup LongTermOvertime DB", "z) Dropping temporary Overtime database. No read to backup.");
                        m_sqlDirectOperation.DropDatabase("OvertimeDB");
                    }
                    else
                    {
                        m_messageManager.PostInfo("Backup LongTermOvertime DB", "b) Generating backup file from temporary Overtime database and dropping it.");

                        string folderPath = string.Format(@"{0}{1}", SettingsManager.SettingBaseFolder, BackupLongTermOvertimeFolder);
                        // One batch switches to FULL recovery, backs up WITH FORMAT (overwriting
                        // any existing media at that path), forces single-user mode to disconnect
                        // other sessions and then drops the database. Single quotes in the path
                        // are doubled because the path is spliced into a SQL string literal.
                        string queryString = "ALTER DATABASE OvertimeDB SET RECOVERY FULL;BACKUP DATABASE OvertimeDB TO DISK = '" +
                            (folderPath + databaseName).Replace("'", "''") + 
                            ".bak' WITH FORMAT;" +
                            "ALTER DATABASE OvertimeDB SET SINGLE_USER WITH ROLLBACK IMMEDIATE;DROP DATABASE OvertimeDB;";

                        DbCommand command = QualazoDatabase.Database.GetSqlStringCommand(queryString);
                        command.CommandTimeout = QualaZoDatabase.SettingCommandTimeout;
                        // The folder must exist before SQL Server writes the backup file into it.
                        FileManager.CreateFolder(folderPath);
                        QualazoDatabase.Database.ExecuteNonQuery(command);
                    }
                    
                    m_messageManager.PostInfo("Backup LongTermOvertime DB", "Successful backup");
                }
                catch (Exception exception)
                {
                    m_messageManager.PostError(DatabaseSourceName, "Error creating long term overtime backup files.", exception);
                }
            }
        }

        /// <summary>
        /// Search all hits.
        /// </summary>
        /// <returns>A collection of Hit GUID.</returns>
        public List<Guid> SearchAllHits()
        {
            lock (m_syncLock)
            {                
                return m_backOfficeDataSet.SearchAllHits();
            }
        }

        /// <summary>
        /// Search all manualHotlist entries.
        /// </summary>
        /// <returns>A collection of ManualHotlistEntry GUID.</returns>
        public List<Guid> SearchAllManualHotlistEntries()
        {
            lock (m_syncLock)
            {
                return m_backOfficeDataSet.SearchAllManualHotlistEntries();
            }
        }

        /// <summary>
        /// Search all users logins.
        /// </summary>
        /// <returns>A collection of User GUID.</returns>
        public List<Guid> SearchAllUserLogins()
        {
            lock (m_syncLock)
            {                
                return m_backOfficeDataSet.SearchAllUserLogins();
            }
        }

        /// <summary>
        /// Search all users.
        /// </summary>
        /// <returns>A collection of User GUID.</returns>
        public List<Guid> SearchAllUsers()
        {
            lock (m_syncLock)
            {                
                return m_backOfficeDataSet.SearchAllUsers();
            }
        }

        /// <summary>
        /// Search hits with the date between the 'from' and 'to' dates.
        /// </summary>
        /// <param name="pFromDate">The from date to search.</param>
        /// <param name="pToDate">The to date to search.</param>
        /// <returns>A collection of Hit GUID.</returns>
        public List<Guid> SearchHitsByDate(DateTime pFromDate, DateTime pToDate)
        {
            lock (m_syncLock)
            {
                return m_backOfficeDataSet.SearchHitsByDate(pFromDate, pToDate);
            }
        }

        public List<Guid> SearchHitsByDateAndCovertType(string condition, DateTime? pFromDate, DateTime? pToDate)
        {
            lock (m_syncLock)
            {
                return m_backOfficeDataSet.SearchHitsByDateAndCovertType(condition, pFromDate, pToDate);
            }
        }

        /// <summary>
        /// Search hits with the plate number matching the expression given as parameter.
        /// </summary>
        /// <param name="plateNumber">A regular expression or a plate number to search for.</param>
        /// <param name="condition">The condition to use in SQL (U/STRING, A/STRING with UPLOADED/NOT_UPLOADED/ALL)</param>
        /// <returns></returns>
        public List<Guid> SearchHitsByPlateNumber(string plateNumber, string condition)
        {
            lock (m_syncLock)
            {
                return m_backOfficeDataSet.SearchHitsByPlateNumber(plateNumber, condition);
            }
        }

        /// <summary>
        /// Search Hits for vehicle GUIDs.
        /// </summary>
        /// <param name="pVehicleIDs">VehicleIDs to lookup.</param>
        /// <returns>Collection of <see cref="Hit"/> guids for the given vehicles.</returns>
        public List<Guid> SearchHitsByVehicleIDs(List<Guid> pVehicleIDs)
        {
            lock (m_syncLock)
            {
                return m_backOfficeDataSet.SearchHitsByReadIDs(pVehicleIDs);
            }
        }

        /// <summary>
        /// Search unit states.
        /// </summary>
        /// <returns>A collection of unit state GUID.</returns>
        public List<Guid> SearchUnitStates()
        {
            lock (m_syncLock)
            {                
                return m_backOfficeDataSet.SearchUnitStates();
            }
        }

        /// <summary>
        /// Search vehicles for date and patroller.
        /// </summary>
        /// <param name="dateStart">Start date range.</param>
        /// <param name="dateEnd">End date range.</param>
        /// <param name="patrollerId">Patroller filter. Use Guid.Empty to return reads for all patrollers.</param>
        /// <returns>Collection of <see cref="Vehicle"/> guids for the given date range.</returns>
        public List<Guid> SearchVehiclesByDate(DateTime dateStart, DateTime dateEnd, Guid patrollerId)
        {
            // The patroller Guid goes into UnitList as its string form, and SetDateRange sets the
            // date bounds.
            SearchReadsFilter searchReadsFilter = new SearchReadsFilter
                                                      {
                                                          UnitList = patrollerId.ToString()
                                                      };
            searchReadsFilter.SetDateRange(dateStart, dateEnd);

            lock (m_syncLock)
            {
                return m_backOfficeDataSet.SearchReads(searchReadsFilter);
            }
        }

        /// <summary>
        /// Search vehicles for date, patroller, and zone.
        /// </summary>
        /// <param name="fromDate">Start date range.</param>
        /// <param name="toDate">End date range.</param>
        /// <param name="patrollerId">Patroller filter. Use Guid.Empty to return reads for all patrollers.</param>
        /// <param name="zoneName">Zone name filter.</param>
        /// <returns>Collection of <see cref="Vehicle"/> guids for the given date range.</returns>
        public List<Guid> SearchVehiclesByDateAndZone(DateTime fromDate, DateTime toDate, Guid patrollerId, string zoneName)
        {
            lock (m_syncLock)
            {
                // Only the dates, the patroller and the zone are set; every other filter is passed
                // as null.
                return m_backOfficeDataSet.SearchReadsByZone(null, fromDate, toDate, patrollerId.ToString(), null, null, null, null, null, null, zoneName);
            }
        }

        /// <summary>
        /// Search vehicles for date, patroller, user, and upload state.
        /// </summary>
        /// <param name="dateStart">Start date range.</param>
        /// <param name="dateEnd">End date range.</param>
        /// <param name="patrollerId">Patroller filter. Use Guid.Empty to return reads for all patrollers.</param>
        /// <param name="userLoginIds">User login filter.</param>
        /// <param name="isUploadedToCloud">Uploaded state filter. Pass null will bypass this filter.</param>
        /// <param name="areTireImagesUploadedToCloud">Tire images uploaded state filter. Pass null will bypass this filter.</param>
        /// <returns>Collection of <see cref="Vehicle"/> guids for the given date range.</returns>
        public List<Guid> SearchVehiclesByDateUserAndUpload(DateTime dateStart, DateTime dateEnd, Guid patrollerId, Guid[] userLoginIds, bool? isUploadedToCloud, bool? areTireImagesUploadedToCloud)
        {
            SearchReadsFilter searchReadsFilter = new SearchReadsFilter
                                                      {
                                                          UnitList = patrollerId.ToString(),
                                                          IsUploadedToCloud = isUploadedToCloud,
                                                          AreTireImagesUploadedToCloud = areTireImagesUploadedToCloud
                                                      };
            searchReadsFilter.SetDateRange(dateStart, dateEnd);

            // Login ids become a comma-separated list only when at least one is given; otherwise
            // no user filter is set.
            if (userLoginIds != null && userLoginIds.Length > 0)
            {
                searchReadsFilter.UserList = string.Join(",", userLoginIds);
            }

            lock (m_syncLock)
            {
                return m_backOfficeDataSet.SearchReads(searchReadsFilter);
            }
        }

        /// <summary>
        /// Keeps the reads that are valid as hits.
        /// </summary>
        public List<Guid> ValidReadsAsHitsQuery(List<Guid> reads)
        {
            lock (m_syncLock)
            {
                return m_backOfficeDataSet.ValidReadsAsHitsQuery(reads);
            }
        }

        /// <summary>
        /// Write a new vehicle in the database without waiting for all the link reads to end and writes a new row in the hit table.
        /// </summary>
        /// <param name="pVehicle"></param>
        /// <param name="duration"></param>
        public void WriteVehicle(Vehicle pVehicle,
            TimeSpan duration)
        {
            if (ShouldPreventWrite())
            {
                return;
            }

            if (pVehicle == null)
            {
                return;
            }

            lock (m_syncLock)
            {
                var qualaZoDatabase = QualazoDatabase;
                if (qualaZoDatabase == null)
                {
                    return;
                }

                // The write runs under the caller's duration inside one transaction; a blocked
                // guard or a null vehicle returns above without a message.
                qualaZoDatabase.ExecuteSafeTransaction(aTransaction => m_backOfficeDataSet.WriteVehicle(pVehicle, duration, aTransaction));
            }
        }

        /// <summary>
        /// Updates an existing users in the database.
        /// </summary>
        /// <param name="pUser">Regular user.</param>
        public void UpdateUser(IUser pUser)
        {
            lock (m_syncLock)
            {
                var qualaZoDatabase = QualazoDatabase;
                if (qualaZoDatabase == null)
                {
                    return;
                }

                // Not guarded by ShouldPreventWrite, like UpdateVehicleAttributes below, so
                // updates to existing rows still run while inserts are blocked.
                qualaZoDatabase.ExecuteSafeTransaction(aTransaction => m_backOfficeDataSet.UpdateUser(pUser, aTransaction));
            }
        }

        public void UpdateVehicleAttributes(Vehicle pVehicle)
        {
            lock (m_syncLock)
            {
                var qualaZoDatabase = QualazoDatabase;
                if (qualaZoDatabase == null)
                {
                    return;
                }

                qualaZoDatabase.ExecuteSafeTransaction(aTransaction => m_backOfficeDataSet.UpdateReadAttributes(pVehicle, aTransaction));
            }
        }

        /// <summary>
        /// Writes a user login in the database.
        /// </summary>
        public void WriteUserLogin(UserLogin pUserLogin)
        {
            if (ShouldPreventWrite())
            {
                return;
            }

            lock (m_syncLock)
            {
                var qualaZoDatabase = QualazoDatabase;
                if (qualaZoDatabase == null)
                {
                    return;
                }

                qualaZoDatabase.ExecuteSafeTransaction(aTransaction => m_backOfficeDataSet.WriteUserLogin(pUserLogin, aTransaction));
            }
        }

        /// <summary>
        /// Determines if a database write operation should be prevented.
        /// </summary>
        /// <returns>True if a database write operation should be prevented, false otherwise.</returns>
        private bool ShouldPreventWrite()
        {
            // True when disposed, when the size threshold was reached and the setting does not
            // allow writing past it, when the database-disk latch is set, or when the disk status
            // is Insufficient. The last test reads DiskMonitorManager directly, so it blocks
            // writes even when no subscriber caused the latch to be set.
            return m_disposed || (m_databaseHasReachedSizeThreshold && !SettingsManager.SettingContinueWritingBeyondSizeThreshold) || m_isDatabaseDiskTooFull || DiskMonitorManager.GetDiskStatus(DiskStatusOption.DatabaseSettings) == DiskMonitorStatus.DegradedMode;
        }

        /// <summary>
        /// Writes the default user in the database.
        /// </summary>
        private void WriteDefaultUser()
        {
            // Only the size threshold is checked here, not the disk tests in ShouldPreventWrite.
            // The user gets the fixed id that ReadDefaultUser reads, a fixed password passed
            // through the preferred handler, Activated status and no expiry (DateTime.MaxValue).
            if (m_databaseHasReachedSizeThreshold && !SettingsManager.SettingContinueWritingBeyondSizeThreshold)
            {
                return;
            }

            lock (m_syncLock)
            {
                m_backOfficeDataSet.WriteUser(new Guid("04F46295-A54B-499C-80CD-201DD09A3E60"), "Default user", "Default",
                                                     PasswordHandler.PreferredHandler.Encrypt("default"), false, UserStatus.Activated,
                                                     DateTime.MaxValue, false);
            }
        }

        /// <summary>
        /// Order matters. A missing database is created, then the dataset, then the default user,
        /// which needs the dataset; an existing database may first have its files moved. The online
        /// check only posts a fatal message and continues. The version check may throw and stop
        /// startup, the default user is rewritten if it is missing or cannot be read, and the
        /// poller starts last.
        /// </summary>
        private void InitializeDatabase()
        {
            lock (m_syncLock)
            {
                bool datasetInitialized = false;
                if (!ExistsDatabase())
                {
                    CreateDatabase();
                    InitializeDataset();
                    datasetInitialized = true;

                    WriteDefaultUser();
                }
                else
                {   
                    //Make sure db has the latest files in the user defined location.
                    MoveDatabaseFilesIfNecessary();
                }

                if (!IsDatabaseOnline)
                {
                    m_messageManager.PostFatalError(DatabaseSourceName, "Client database is not online. The database is either in a temporary unavailable state or corrupted. Try starting application in a few minutes. If the problem persist, call Lantedor for support.");
                }

                // An existing database gets its dataset here, after any file move and the online
                // check.
                if (!datasetInitialized)
                {
                    InitializeDataset();
                }

                CheckDatabaseVersion();

                try
                {
                    IUser user = ReadDefaultUser();
                    if (user == null)
                    {
                        WriteDefaultUser();
                    }
                }
                catch
                {
                    WriteDefaultUser();
                }

                InitializeSpaceLeftPeriodicTest();
            }
        }

        /// <summary>
        /// Creates the back office dataset if it does not exist yet.
        /// </summary>
        private void InitializeDataset()
        {
            lock (m_syncLock)
            {
                if (m_backOfficeDataSet != null)
                {
                    return;
                }
                m_backOfficeDataSet = new BackOfficeDataSet {QualazoDatabase = (QualaZoDatabase) QualazoDatabase};
                m_backOfficeDataSet.InitializeCommands();
            }
        }

        private void InitializeSpaceLeftPeriodicTest()
        {
            try
            {
                // A null scalar becomes -1 through the nullable cast, which later gives a zero
                // threshold. A scalar that is not null and not an int throws and is posted below.
                var cmd = QualazoDatabase.Database.GetSqlStringCommand("DEBUG_OE_MaintenanceReadMaxDbSizeMb");
                int maxDbSizeMb = (int?)QualazoDatabase.Database.ExecuteScalar(cmd) ?? -1;

                // The interval setting is in seconds and is multiplied by 1000 for the timer's
                // milliseconds. Zero or less leaves polling off, m_maxDbSizeMb at 0 and all
                // latches false.
                if (SettingsManager.SettingDatabaseSizePollerInterval > 0)
                {
                    m_maxDbSizeMb = maxDbSizeMb;

                    m_diskSpaceLeftCheckTimer = new Timer(SettingsManager.SettingDatabaseSizePollerInterval * 1000);
                    m_diskSpaceLeftCheckTimer.Elapsed += HandleSpaceLeftPollerTimeOut;
                    m_diskSpaceLeftCheckTimer.AutoReset = false;
                    // Runs the first check synchronously on the constructor thread; that check's
                    // finally block also starts the timer.
                    HandleSpaceLeftPollerTimeOut(m_diskSpaceLeftCheckTimer, null);
                }
            }
            catch (Exception exception)
            {
                m_messageManager.PostError(DatabaseSourceName, "Initialization of database and disk usage poller failed: '" + exception.Message + "'.", exception);
            }
        }

        /// <summary>
        /// Check database location and if different from the current user setting, attempt to move the SQL database files to the new location.
        /// </summary>
        private void MoveDatabaseFilesIfNecessary()
        {
            // Collects the database files whose parent folder differs from SettingFolder, takes
            // the database offline, moves each file or directory there, and brings the database
            // back online with MODIFY FILE statements for everything that was moved.
            Dictionary<string, string> filesToMove = new Dictionary<string, string>();

            using (IDataReader reader = m_sqlDirectOperation.ExecuteReaderText("SELECT name, physical_name FROM sys.database_files;"))
            {
                while (reader.Read())
                {
                    try
                    {
                        IDataRecord record = reader;
                        string dbName = record.GetString(0);
                        string dbPath = record.GetString(1);

                        var currentDBFolderPath = Directory.GetParent(dbPath);
                        DirectoryInfo selectedDBFolder = new DirectoryInfo(SettingsManager.SettingFolder);
                        // Parent plus Name normalizes the setting so a trailing separator does not
                        // matter: a setting of C:\Db\ becomes C:\Db.
                        string userSelectedDBFolderPath = Path.Combine(selectedDBFolder.Parent.FullName, selectedDBFolder.Name);

                        // The comparison ignores case. Any mismatch queues the file under its
                        // logical name.
                        if (!currentDBFolderPath.FullName.Equals(userSelectedDBFolderPath, StringComparison.CurrentCultureIgnoreCase))
                        {
                            filesToMove[dbName] = dbPath;
                        }
                    }
                    catch (Exception exc)
                    {
                        m_messageManager.PostError(InitializationSourceName, "Could not obtain the name or physical_name a file record.", exc);
                    }
                }
            }

            if (filesToMove.Count == 0)
            {
                return; // Database location setting unchanged.
            }

            m_messageManager.PostInfo(InitializationSourceName, string.Format("Database location settings has been changed. {0} will be moved to {1}.", filesToMove.Count, SettingsManager.SettingFolder));
            // Going offline WITH ROLLBACK IMMEDIATE ends other sessions so the files can be moved.
            m_sqlDirectOperation.ExecuteNonQueryText("ALTER DATABASE " + SettingsManager.SettingName + " SET OFFLINE WITH ROLLBACK IMMEDIATE;", true);

            StringBuilder sb = new StringBuilder();
            try
            {
                // Move any Data or Log files to new location
                foreach (var file in filesToMove)
                {
                    string filePath = Path.Combine(SettingsManager.SettingFolder, Path.GetFileName(file.Value));

                    if (File.Exists(filePath))
                    {
                        // An existing file at the destination is deleted first, because File.Move
                        // throws when the destination already exists.
                        File.Delete(filePath);
                    }

                    if (!Directory.Exists(SettingsManager.SettingFolder))
                    {
                        // Directory does not exist and cannot be created during installation.
                        // Fatal error is displayed and database cannot be created.
                        string errorMessageSQL = "Cannot create database. The destination directory has not been created during installation or has been moved. Make sure a directory exists (" + SettingsManager.SettingFolder + ") with read-write rights for SQL server's user.";
                        MessageManager.This.PostFatalError(DatabaseSourceName, errorMessageSQL);
                        throw new Exception(errorMessageSQL);
                    }

                    if (File.Exists(file.Value))
                    {
                        File.Move(file.Value, filePath);
                        m_messageManager.PostInfo(InitializationSourceName, "File " + file.Value + " as been moved to folder: " + SettingsManager.SettingFolder + ".");
                    }
                    else if (Directory.Exists(file.Value))
                    {
                        // An entry whose physical name is a directory is copied recursively with
                        // DirectoryCopy and then deleted with everything under it.
                        DirectoryCopy(file.Value, filePath);

                        // Copied everything... now delete, I was afraid of using the normal Move of the folder because it 
                        // actually moves (copy then delete), the move operation is a copy operation and can't be interrupted.
                        Directory.Delete(file.Value, true);

                        m_messageManager.PostInfo(InitializationSourceName, "Folder " + file.Value + " as been moved to folder: " + SettingsManager.SettingFolder + ".");
                    }

                    // MODIFY FILE is queued only after the move succeeds, so an exception leaves
                    // the remaining files where they were and out of the batch.
                    sb.Append("ALTER DATABASE " + SettingsManager.SettingName + " MODIFY FILE(name = '" + file.Key.Replace("'", "''") + "' , filename = '" + filePath.Replace("'", "''") + "'); ");
                }
            }
            catch (Exception ex)
            {
                m_messageManager.PostError(InitializationSourceName, "Could not move a file or folder.", ex);
            }
            finally
            {
                // Ensure the database is online too or we'll get an error when opening it
                sb.Append("ALTER DATABASE " + SettingsManager.SettingName + " SET ONLINE;");

                // Runs even after a failure: it points the database at the files already moved and
                // brings it online. The same true argument is passed as in the offline step.
                m_sqlDirectOperation.ExecuteNonQueryText(sb.ToString(), true);
            }
        }

        #endregion

    }
    #endregion
}
