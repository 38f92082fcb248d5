/*
 * Runs direct SQL Server work through two database handles. The application handle runs the setup
 * scripts, deletes old data, drops functions and procedures and runs ad-hoc queries; the master
 * handle creates, checks, drops and restores databases. Each deletion starts a background
 * filestream garbage-collection pass, tracked in the task, token-source and command fields, so a
 * new pass first cancels and awaits the previous one. TestConnection probes a handle under a lock
 * shared by all instances and retries before throwing DatabaseNotAvailableException. Values placed
 * inside SQL text go through EscapeLiteral or EscapeIdentifier, which double single quotes and
 * closing brackets.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Lantedor.QualaZo.Common;
using Lantedor.QualaZo.Common.Data;
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Configuration;
using Lantedor.QualaZo.Data.DataSet;
using Lantedor.QualaZo.Data.Properties;

namespace Lantedor.QualaZo.Data
{
    /// <summary>
    /// SQL realm.
    /// </summary>
    public class SqlDirectOperation : ISqlDirectOperation
    {
        /// <summary>
        /// TestConnection throws once its counter exceeds this value, so with 3 the connection is
        /// opened up to four times: failures 1 to 3 sleep and retry, and failure 4 gives 4 &gt; 3
        /// and throws.
        /// </summary>
        private const  int                     SettingNumberOfConnectingAttempts = 3;
        /// <summary>
        /// Milliseconds passed to Thread.Sleep between attempts: 5000 ms is 5 s, so a connection
        /// that never opens waits three times, 15 s in all, before the exception.
        /// </summary>
        private const  int                     SettingThreadSleepTimeout         = 5000;
        /// <summary>
        /// Application database handle, also returned by QualaZoDatabaseInstance and used by every
        /// method that doesn't name the master handle.
        /// </summary>
        public readonly QualaZoDatabase m_database;
        /// <summary>
        /// Master handle, used by the create, exists, drop and restore methods, each of which
        /// probes it with TestConnection first.
        /// </summary>
        private readonly QualaZoDatabase m_masterDatabase;

        /// <summary>
        /// Last background garbage-collection pass; StartGarbageCollection waits on it before
        /// replacing it.
        /// </summary>
        private                 Task                    m_garbageCollectionTask;
        /// <summary>
        /// Token source of the current pass; it is disposed and replaced on every call to
        /// StartGarbageCollection.
        /// </summary>
        private                 CancellationTokenSource m_garbageCollectionCancellationToken;
        /// <summary>
        /// Command the running pass is executing. It is set inside the task and set back to null in
        /// the task's finally block, so a later Cancel only reaches a command that is still
        /// running.
        /// </summary>
        private                 DbCommand               m_garbageCollectionCommand;
        /// <summary>
        /// Built once per instance from SettingsManager.SettingName, escaped as a Unicode literal;
        /// it runs a checkpoint and then calls sp_filestream_force_garbage_collection twice for
        /// that database name, which comes from settings and not from the handle.
        /// </summary>
        private readonly string  m_flushFilestreamData = $"Checkpoint 10; EXEC sp_filestream_force_garbage_collection @dbname = N'{EscapeLiteral(SettingsManager.SettingName)}'; EXEC sp_filestream_force_garbage_collection @dbname = N'{EscapeLiteral(SettingsManager.SettingName)}';";
        /// <summary>
        /// Static, so probes from all instances take turns, including the sleeps between retries.
        /// </summary>
        private static readonly object   TestConnectionLockObject = new object();

        #region Constructor

        /// <summary>
        /// SqlDirectOperation constructor.
        /// </summary>
        /// <param name="database">The database.</param>
        /// <param name="masterDatabase">The master database.</param>
        public SqlDirectOperation(QualaZoDatabase database, QualaZoDatabase masterDatabase)
        {
            // Both handles are stored as given, with no null check.
            m_database = database;
            m_masterDatabase = masterDatabase;
        }

        #endregion

        /// <summary>
        /// Backups a vehicles for long term Overtime.
        /// </summary>
        /// <param name="zoneName">Name of the zone.</param>
        public void BackupVehiclesForLongTermOvertime(string zoneName)
        {
            // Any failure is posted as an error with only its message and is not rethrown, so the
            // caller can't tell success from failure.
            try
            {
                DbCommand command = m_database.GetStoredProcedureCommand("DEBUG_OE_BackupDBForLongTermOvertime");
                m_database.Database.AddInParameter(command, "ZoneName", DbType.String, zoneName);
                // DateTime.Today gives the current local date at midnight.
                m_database.Database.AddInParameter(command, "dateTimeStart", DbType.DateTime, DateTime.Today);
                command.CommandTimeout = QualaZoDatabase.SettingCommandTimeout;
                m_database.Database.ExecuteNonQuery(command);
            }
            catch (Exception ex)
            {
                MessageManager.This.PostError("Backup DB for Long Term Overtime ", ex.Message);
            }
        }

        public IQualaZoDatabase QualaZoDatabaseInstance => m_database;

        /// <summary>
        /// Creates the database.
        /// </summary>
        /// <param name="pDatabaseName">Name of the database.</param>
        /// <param name="pFolderPath">The folder path.</param>
        /// <param name="pServerVersion">Version of the server.</param>
        public void CreateDatabase(string pDatabaseName, string pFolderPath, bool pServerVersion)
        {
            // The empty database is created through master, so master must answer first;
            // TestConnection throws DatabaseNotAvailableException if it doesn't.
            TestConnection(m_masterDatabase);
            CreateEmptyDatabase(pDatabaseName, pFolderPath);

            MessageManager.This.PostDebugInfo("Database", "Create empty database passed.");

            // Probes the application handle before any script runs on it.
            TestConnection();

            // The four scripts run in this fixed order, each only after the previous one returned;
            // an exception stops the sequence and leaves the effects of earlier scripts in place.
            DbCommand command = m_database.GetSqlCommand(Resources.ScriptDBConfigs_1);
            m_database.Database.ExecuteNonQuery(command);
            MessageManager.This.PostDebugInfo("Database", "Script ScriptDBConfigs_1 passed.");

            command = m_database.GetSqlCommand(Resources.ScriptTables_2);
            m_database.Database.ExecuteNonQuery(command);
            MessageManager.This.PostDebugInfo("Database", "Script ScriptTables_2 passed.");

            command = m_database.GetSqlCommand(Resources.ScriptStoredProcedures_3);
            m_database.Database.ExecuteNonQuery(command);
            MessageManager.This.PostDebugInfo("Database", "Script ScriptStoredProcedures_3 passed.");

            command = m_database.GetSqlCommand(Resources.ScriptRelations_5);
            m_database.Database.ExecuteNonQuery(command);
            MessageManager.This.PostDebugInfo("Database", "Script ScriptRelations_5 passed.");
        }

        /// <summary>
        /// Creates the folder when one is given and then runs a creation script through master. The
        /// name and folder are inserted into the resource script text with string.Format.
        /// </summary>
        public void CreateEmptyDatabase(string pDatabaseName, string pFolderPath)
        {
            string scriptTextFormat;
            if (!string.IsNullOrEmpty(pFolderPath))
            {
                try
                {
                    // Directory.CreateDirectory does nothing if the folder already exists.
                    Directory.CreateDirectory(pFolderPath);
                }
                catch (Exception ex)
                {
                    string errortext = $"An error occurred while creating the database directory ({pFolderPath}).";
                    MessageManager.This.PostFatalError("Database", errortext, ex);
                    // The new exception carries only the text; the original exception reaches the
                    // message log but not the caller.
                    throw new Exception(errortext);
                }
                scriptTextFormat = string.Format(Resources.ScriptDBCreate_0, pDatabaseName, pFolderPath);
            }
            else
            {
                // With a null or empty folder only the name is formatted in, as placeholder {0} of
                // the default-directory script.
                scriptTextFormat = string.Format(Resources.ScriptDBCreateDefaultDirectory_0, pDatabaseName);
            }

            DbCommand command = m_masterDatabase.GetSqlCommand(scriptTextFormat);

            try
            {
                m_masterDatabase.Database.ExecuteNonQuery(command);
            }
            catch (Exception ex)
            {
                MessageManager.This.PostWarning("Database", "Database creation failed. Maybe the file of an old database exists in the path were the database file is meant to be created.", ex);
                // Rethrows the original exception after the warning, keeping its stack trace.
                throw;
            }
        }

        /// <summary>
        /// Runs the record-deletion procedure with optional cut-off dates, checks its return code
        /// and then starts a garbage-collection pass.
        /// </summary>
        public void DeleteOldRecords(DateTime? otherItemsMaximumDateTime, DateTime? hitMaximumDateTime)
        {
            DbCommand command = m_database.GetStoredProcedureCommand("DEBUG_OE_DeleteRecords");
            
            // A parameter is added only when its date has a value, so a null date leaves that
            // parameter off the command.
            if (otherItemsMaximumDateTime.HasValue)
            {
                m_database.Database.AddInParameter(command, "DateOfDelete", DbType.DateTime, otherItemsMaximumDateTime);
            }

            if (hitMaximumDateTime.HasValue)
            {
                m_database.Database.AddInParameter(command, "DateOfDeleteHit", DbType.DateTime, hitMaximumDateTime);
            }

            // A ReturnValue parameter receives the procedure's RETURN status, which is read after
            // execution.
            m_database.Database.AddParameter(command, "RETURN_VALUE", DbType.Int32, ParameterDirection.ReturnValue, string.Empty, DataRowVersion.Default, null);

            // int.MaxValue seconds is the longest timeout an int can hold.
            command.CommandTimeout = int.MaxValue;
            m_database.Database.ExecuteNonQuery(command);

            int retVal = (int)m_database.Database.GetParameterValue(command, "RETURN_VALUE");

            // The pass starts before the return code is checked, so it also runs when the
            // procedure reported an error.
            StartGarbageCollection();

            if (retVal != 0)
            {
                // The outer message names the procedure; the inner exception carries the returned
                // number.
                throw new Exception($"Delete Records error {"DEBUG_OE_DeleteRecords"}", new Exception($"Error number: {retVal}"));
            }
        }

        /// <summary>
        /// Deletes TireImages that are not part of any VehiclePassage.
        /// </summary>
        /// <param name="dayOfLongTermOvertime">Records are to be deleted if they are older than this date.</param>
        public void DeleteOldTireImages(DateTime dayOfLongTermOvertime = default)
        {
            // Maximum date and time for which entries can be kept
            var oldestDateAllowed = DateTime.Now.Subtract(TimeSpan.FromDays(1));
            // Cut-off example: now is day D at 12:00, so oldestDateAllowed is D-1 at 12:00.
            // Passing D-3 uses D-3; passing D or the default uses D-1 at 12:00. Rows younger than
            // one day are always kept.
            var oldest = (dayOfLongTermOvertime != default && dayOfLongTermOvertime < oldestDateAllowed)
                ? dayOfLongTermOvertime
                : oldestDateAllowed;

            const string oldestDateKey = "Oldest";
            // The blank text only creates the command; the real statement replaces it on the next
            // line.
            DbCommand command = m_database.Database.GetSqlStringCommand(" ");
            // The parameter name comes from the same constant as the AddInParameter call, so the
            // placeholder and the parameter always match.
            command.CommandText = $"DELETE FROM TireImages WHERE Timestamp < @{oldestDateKey}";
            command.CommandTimeout = QualaZoDatabase.SettingCommandTimeout;
            m_database.Database.AddInParameter(command, oldestDateKey, DbType.DateTime, oldest);
            m_database.Database.ExecuteNonQuery(command);
            StartGarbageCollection();
        }

        public void DropDatabase(string pDatabaseName)
        {
            // ExistsDatabase probes master too, so a master that can't be reached throws here and
            // doesn't reach the info message.
            if (!ExistsDatabase(pDatabaseName))
            {
                MessageManager.This.PostInfo("SqlInterop", "Could not drop database because it does not exist or is not accessible.");
                return;
            }

            TestConnection(m_masterDatabase);

            var locations = new List<string>();
            // Collects the physical paths of the database's type 1 files before the drop, while
            // its catalog rows still exist.
            string scriptText = $"SELECT physical_name FROM SYS.master_files WHERE type = 1 AND database_id in (SELECT database_id FROM sys.databases WHERE name = N'{EscapeLiteral(pDatabaseName)}')";
            DbCommand getLocationsCommand = m_masterDatabase.GetSqlCommand(scriptText);
            using (IDataReader reader = m_masterDatabase.Database.ExecuteReader(getLocationsCommand))
            {
                while (reader.Read())
                {
                    locations.Add(reader.GetString(0));
                }
            }

            // SINGLE_USER WITH ROLLBACK IMMEDIATE rolls back and disconnects other sessions so the
            // DROP in the same batch is not blocked by them.
            string scriptTextFormat = $"ALTER DATABASE [{EscapeIdentifier(pDatabaseName)}] SET SINGLE_USER WITH ROLLBACK IMMEDIATE;DROP DATABASE [{EscapeIdentifier(pDatabaseName)}];";

            DbCommand command = m_masterDatabase.GetSqlCommand(scriptTextFormat);
            try
            {
                m_masterDatabase.Database.ExecuteNonQuery(command);
            }
            catch (SqlException)
            {
                // The count is read even though the drop failed, because the database may already
                // be gone.
                string checkExistsDatabaseText = $"SELECT COUNT(*) FROM sys.databases WHERE name = N'{EscapeLiteral(pDatabaseName)}'";
                DbCommand checkExistsDatabaseCommand = m_masterDatabase.GetSqlCommand(checkExistsDatabaseText);
                // After a failed drop, the log files are removed only if the database really no
                // longer exists. The SqlException is rethrown if the database still exists.
                var databaseCount = (int)m_masterDatabase.Database.ExecuteScalar(checkExistsDatabaseCommand);
                if (databaseCount == 0)
                {
                    // Try to remove remaining log files
                    foreach (string location in locations)
                    {
                        try
                        {
                            if (File.Exists(location))
                                File.Delete(location);
                        }
                        catch (Exception)
                        {
                            // Each failed deletion is posted and the loop goes on to the next
                            // path; nothing is thrown.
                            MessageManager.This.PostWarning("Database", $"Could not delete log file {location}.");
                        }
                    }
                }
                else
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Execute non-query SQL statement.
        /// </summary>
        /// <param name="query">Query to execute.</param>
        /// <param name="useMaster">True to use the master database, otherwise use the opened database.</param>
        public void ExecuteNonQueryText(string query, bool useMaster = false)
        {
            // False, the default, runs the statement on the application database.
            var database = useMaster ? m_masterDatabase : m_database;
            database.Database.ExecuteNonQuery(CommandType.Text, query);
        }

        /// <summary>
        /// Executes the specified query.
        /// </summary>
        /// <param name="query">The query.</param>
        /// <returns>Reader instance.</returns>
        public IDataReader ExecuteReaderText(string query)
        {
            // Delegates with the shared default command timeout.
            return ExecuteReaderText(query, QualaZoDatabase.SettingCommandTimeout);
        }

        /// <summary>
        /// Executes the specified query.
        /// </summary>
        /// <param name="query">The query.</param>
        /// <param name="timeout">Time (in seconds) to wait while trying to execute the query.</param>
        /// <returns>Reader instance.</returns>
        public IDataReader ExecuteReaderText(string query, int timeout)
        {
            // Built with no connection; the handle's ExecuteReader supplies one. The caller owns
            // the returned reader and must dispose it.
            DbCommand command = new SqlCommand(query) { CommandTimeout = timeout };
            return m_database.Database.ExecuteReader(command);
        }

        /// <summary>
        /// Execute the query and return the first item.
        /// </summary>
        /// <param name="query">Query to execute.</param>
        /// <returns>The first item of the result.</returns>
        public object ExecuteScalar(string query)
        {
            // Returns the first column of the first row, or null when the query returns no rows.
            return m_database.Database.ExecuteScalar(CommandType.Text, query);
        }

        public bool ExistsDatabase(string pDatabaseName)
        {
            TestConnection(m_masterDatabase);
            // Both branches return a BIT value, so the cast to bool below always has a value to
            // convert.
            DbCommand command = m_masterDatabase.GetSqlCommand("IF EXISTS(SELECT * FROM sys.databases WHERE name = @DatabaseName) SELECT CAST(1 AS BIT) AS RESULT ELSE SELECT CAST(0 AS BIT) AS RESULT;");
            // The name is passed as a parameter rather than placed in the text.
            m_masterDatabase.Database.AddInParameter(command, "DatabaseName", DbType.String, pDatabaseName);
            return (bool)m_masterDatabase.Database.ExecuteScalar(command);
        }

        /// <summary>
        /// Determines whether reads exist for the specified long term overtime zone.
        /// </summary>
        /// <param name="ltoZoneName">Name of the long term overtime zone.</param>
        /// <returns>True if at least one read belongs to the zone.</returns>
        public bool IsContainingLtoReads(string ltoZoneName)
        {
            // The blank text only creates the command; CommandText is set on the next line.
            DbCommand dbCommand = m_database.Database.GetSqlStringCommand(" ");
            // Counts Reads whose ID appears in ReadAttributes joined to an Attributes row named
            // ZoneName whose value equals the parameter.
            dbCommand.CommandText = "SELECT count(*) " +
                                    "FROM [dbo].[Reads] " +
                                    "WHERE ReadID IN (" +
                                    "SELECT RA.[readID] " +
                                    "FROM [dbo].[ReadAttributes] AS RA " +
                                    "INNER JOIN [dbo].[Attributes] AS A ON RA.[attributeID] = A.[attributeID] " +
                                    "WHERE A.[attributeName] = 'ZoneName' " +
                                    "AND A.[value] = @ZoneName " +
                                    ")";
            dbCommand.CommandTimeout = QualaZoDatabase.SettingCommandTimeout;
            m_database.Database.AddInParameter(dbCommand, "ZoneName", DbType.String, ltoZoneName);
            // COUNT(*) returns an int, so the cast holds even when no row matches (0).
            var result = (int)m_database.Database.ExecuteScalar(dbCommand);

            return result > 0;
        }

        /// <summary>
        /// Runs a script that returns early for master or a name missing from sysdatabases, then
        /// walks a cursor over non-shipped objects of type FN or TF and drops each by name.
        /// </summary>
        internal void MaintenanceDropAllFunctions(string pDatabaseName, DbTransaction pDbTransaction)
        {
            string scriptTextFormat = @"IF '{0}' = 'master'
  RETURN;
IF NOT EXISTS (select * from master.dbo.sysdatabases where name = '{0}')
  RETURN;
EXEC('use ' + '[{1}]')
DECLARE @procName sysname
DECLARE procCursor cursor FOR
 SELECT name FROM sysobjects WHERE (type = 'FN' OR type = 'TF') AND objectproperty(id, 'IsMSShipped') = 0
OPEN procCursor
FETCH NEXT FROM procCursor INTO @procName
WHILE @@FETCH_STATUS = 0
BEGIN
 EXEC('drop function ' + @procName)
    FETCH NEXT FROM procCursor INTO @procName
END
CLOSE procCursor
DEALLOCATE procCursor ";

            // {0} is escaped as a literal. {1} is escaped as an identifier and then as a literal,
            // because it sits inside brackets inside a quoted EXEC string: a]b'c becomes a]]b'c
            // and then a]]b''c.
            scriptTextFormat = string.Format(scriptTextFormat, EscapeLiteral(pDatabaseName), EscapeLiteral(EscapeIdentifier(pDatabaseName)));

            DbCommand command = m_database.Database.GetSqlStringCommand(scriptTextFormat);
            // ExecuteQuery posts failures instead of throwing, so callers don't see a failed drop.
            ExecuteQuery(command, pDbTransaction);
        }

        /// <summary>
        /// Same script shape as the function variant, but the cursor selects type P objects and
        /// drops them as procedures.
        /// </summary>
        internal void MaintenanceDropAllStoredProcedures(string pDatabaseName, DbTransaction pDbTransaction)
        {
            string scriptTextFormat = @"IF '{0}' = 'master'
  RETURN;
IF NOT EXISTS (select * from master.dbo.sysdatabases where name = '{0}')
  RETURN;
EXEC('use ' + '[{1}]')
DECLARE @procName sysname
DECLARE procCursor cursor FOR
 SELECT name FROM sysobjects WHERE type = 'P' AND objectproperty(id, 'IsMSShipped') = 0
OPEN procCursor
FETCH NEXT FROM procCursor INTO @procName
WHILE @@FETCH_STATUS = 0
BEGIN
 EXEC('drop procedure ' + @procName)
    FETCH NEXT FROM procCursor INTO @procName
END
CLOSE procCursor
DEALLOCATE procCursor ";

            // Same two-step escaping as in MaintenanceDropAllFunctions.
            scriptTextFormat = string.Format(scriptTextFormat, EscapeLiteral(pDatabaseName), EscapeLiteral(EscapeIdentifier(pDatabaseName)));

            DbCommand command = m_database.Database.GetSqlStringCommand(scriptTextFormat);
            ExecuteQuery(command, pDbTransaction);
        }

        /// <summary>
        /// Returns true only if the procedure ran without an exception; any failure is posted and
        /// turns into false.
        /// </summary>
        public bool ReplicateDatabaseFromLongTermOvertime(string backupFile, string backupFolder)
        {
            try
            {
                DbCommand replicateCommand = m_database.GetStoredProcedureCommand("DEBUG_OE_ReplicateDataFromLongTermOvertime");
                m_database.Database.AddInParameter(replicateCommand, "DatabaseFilePath", DbType.String, backupFile);
                m_database.Database.AddInParameter(replicateCommand, "DatabaseFolderPath", DbType.String, backupFolder);
                replicateCommand.CommandTimeout = QualaZoDatabase.SettingCommandTimeout;
                m_database.Database.ExecuteNonQuery(replicateCommand);
                return true;
            }
            catch (Exception ex)
            {
                MessageManager.This.PostError("Replicate DB for Long Term Overtime ", ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Restores a backup over the named database, moves its two logical files to the given
        /// paths and renames them after the database.
        /// </summary>
        internal void RestoreDatabase(string pBackupFileName, string pDatabaseName, string pPrimaryFileName, string pLogFileName)
        {
            TestConnection(m_masterDatabase);
            // WITH REPLACE overwrites an existing database of that name. Renaming example: for the
            // name Site1, logical files ClientUnit and ClientUnit_log become Site1 and Site1_log.
            string scriptTextFormat = $"RESTORE DATABASE [{EscapeIdentifier(pDatabaseName)}] FROM DISK = '{EscapeLiteral(pBackupFileName)}' WITH REPLACE, MOVE 'ClientUnit' TO '{EscapeLiteral(pPrimaryFileName)}', MOVE 'ClientUnit_log' TO '{EscapeLiteral(pLogFileName)}';" +
                                      $"ALTER DATABASE [{EscapeIdentifier(pDatabaseName)}]  MODIFY FILE ( NAME = 'ClientUnit', NEWNAME = '{EscapeLiteral(pDatabaseName)}');" +
                                      $"ALTER DATABASE [{EscapeIdentifier(pDatabaseName)}]  MODIFY FILE ( NAME = 'ClientUnit_log', NEWNAME = '{EscapeLiteral(pDatabaseName)}_log');";
            DbCommand command = m_masterDatabase.GetSqlCommand(scriptTextFormat);
            command.CommandTimeout = QualaZoDatabase.SettingCommandTimeout;
            m_masterDatabase.Database.ExecuteNonQuery(command);
        }

        #region Private static methods

        /// <summary>
        /// Opens its own connection to master from the connection-string format setting, not
        /// through either handle, and reads the state column for the configured database name.
        /// </summary>
        static private DatabaseState GetDatabaseState()
        {
            DatabaseState result = DatabaseState.Unknown;

            try
            {
                // The format's placeholder receives the database name master.
                string connectionString = string.Format(SettingsManager.SettingConnectionStringFormat, "master");
                using (var connection = new SqlConnection(connectionString))
                {
                    connection.Open();
                    var command = new SqlCommand($"SELECT state FROM sys.databases where name = N'{EscapeLiteral(SettingsManager.SettingName)}'", connection);
                    object dbState = command.ExecuteScalar();
                    // No row means no database with that name, giving NotFound.
                    if (dbState == null)
                    {
                        result = DatabaseState.NotFound;
                    }
                    else if (dbState is byte)
                    {
                        switch (((byte)dbState))
                        {
                            case 0:
                                result = DatabaseState.Online;
                                break;
                            case 1:
                                result = DatabaseState.Restoring;
                                break;
                            case 2:
                                result = DatabaseState.Recovering;
                                break;
                            case 3:
                                result = DatabaseState.RecoveryPending;
                                break;
                            case 4:
                                result = DatabaseState.Suspect;
                                break;
                            case 5:
                                result = DatabaseState.Emergency;
                                break;
                            case 6:
                                result = DatabaseState.Offline;
                                break;
                            // Any byte above 6 maps to Unknown.
                            default:
                                result = DatabaseState.Unknown;
                                break;
                        }
                    }
                }
            }
            catch (SqlException)
            {
            }

            // A SqlException is swallowed and gives Unknown; other exception types propagate to
            // the caller.
            return result;
        }

        /// <summary>
        /// Doubles single quotes for use inside a quoted literal: O'Neil becomes O''Neil. Null
        /// stays null.
        /// </summary>
        private static string EscapeLiteral(string value)
        {
            return value?.Replace("'", "''");
        }

        /// <summary>
        /// Doubles closing brackets for use inside [ ]: a]b becomes a]]b. Null stays null.
        /// </summary>
        private static string EscapeIdentifier(string name)
        {
            return name?.Replace("]", "]]");
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Runs a command, inside the transaction when one is given, and treats a nonzero
        /// RETURN_VALUE as an error.
        /// </summary>
        private void ExecuteQuery(DbCommand pDbCommand, DbTransaction pDbTransaction)
        {
            try
            {
                if (pDbTransaction == null)
                {
                    m_database.Database.ExecuteNonQuery(pDbCommand);
                }
                else
                {
                    m_database.Database.ExecuteNonQuery(pDbCommand, pDbTransaction);
                }

                int retVal = 0;

                // The return code is checked only if the caller added a RETURN_VALUE parameter;
                // otherwise retVal stays 0 and no error is raised.
                if (pDbCommand.Parameters.Contains("RETURN_VALUE"))
                {
                    retVal = (int)m_database.Database.GetParameterValue(pDbCommand, "RETURN_VALUE");
                }

                if (retVal != 0)
                {
                    throw new Exception(string.Format("Error running stored procedure {0}. Return value is {1}.", pDbCommand.CommandText, retVal), new Exception(string.Format("Error number: {0}", retVal)));
                }
            }
            catch (Exception e)
            {
                // Every exception, including the one thrown just above, is posted here and not
                // rethrown.
                MessageManager.This.PostError("Database", string.Format("Error running stored procedure {0}.", pDbCommand.CommandText), e);
            }
        }

        /// <summary>
        /// Cancels any filestream garbage collection still running before a new one starts, so each
        /// instance only ever has one pass running. The token is cancelled first, and only
        /// then the SQL command. The token alone can't stop an ExecuteNonQuery that is already blocking,
        /// so Wait would hang until the server finished.
        /// </summary>
        private void StartGarbageCollection()
        {
            // Wait reports a faulted or cancelled task as an AggregateException; a task cancelled
            // through its token before it starts ends up here, and the catch ignores it.
            try
            {
                m_garbageCollectionCancellationToken?.Cancel();
                m_garbageCollectionCommand?.Cancel();
                m_garbageCollectionTask?.Wait();
            }
            catch (AggregateException)
            {
            }
            finally 
            {
                // Disposed in finally, so the old source is released even when Wait threw.
                m_garbageCollectionCancellationToken?.Dispose();
            }
            
            // A fresh source per pass, so cancelling this pass never affects an earlier or later
            // one.
            m_garbageCollectionCancellationToken = new CancellationTokenSource();
            // The token is copied into a local so the task checks its own pass's token, not one
            // that a later call places in the field.
            CancellationToken garbageCollectionToken = m_garbageCollectionCancellationToken.Token;
            m_garbageCollectionTask = Task.Run(() =>
            {                                
                // Built inside the task and kept in the field so the next call can cancel it while
                // it is executing.
                m_garbageCollectionCommand = m_database.GetSqlCommand(m_flushFilestreamData);
                // CommandTimeout 0 means no time limit for this command.
                m_garbageCollectionCommand.CommandTimeout = 0;
                    
                MessageManager.This.PostInfo("SqlInterop", $"Started filestream garbage collection");
                try 
                {
                    // Leaves at once if cancellation came between the task starting and the
                    // command running.
                    garbageCollectionToken.ThrowIfCancellationRequested();
                    m_database.Database.ExecuteNonQuery(m_garbageCollectionCommand);
                }
                catch (Exception ex)
                {
                    // Failures after cancellation are expected and stay silent; other failures are
                    // posted as warnings.
                    if (!garbageCollectionToken.IsCancellationRequested)
                    {
                        MessageManager.This.PostWarning("SqlInterop", $"Could not complete filestream garbage collection", ex);
                    }
                    return;
                }
                finally
                {
                    // Runs before the early return and before the finish message, so the field is
                    // null once the pass no longer executes.
                    m_garbageCollectionCommand = null;
                }

                MessageManager.This.PostInfo("SqlInterop", $"Finished filestream garbage collection");
            }, garbageCollectionToken);
        }

        /// <summary>
        /// Defaults to the application handle when no handle is passed.
        /// </summary>
        private void TestConnection(QualaZoDatabase database = null)
        {
            database = database ?? m_database;
            lock (TestConnectionLockObject)
            {
                // One connection object is used for every attempt and disposed when the method
                // returns or throws.
                using (IDbConnection connection = database.CreateConnection())
                {
                    byte iterations = 0;
                    while (true)
                    {
                        try
                        {
                            connection.Open();
                            connection.Close();
                            return;
                        }
                        catch (SqlException sqlException)
                        {
                            // Each failed attempt is posted with the server's error number and the
                            // connection state.
                            MessageManager.This.PostWarning("Database", $"Could not open database connection. SqlException Number = {sqlException.Number}, State = {connection.State}.");
                            if (++iterations > SettingNumberOfConnectingAttempts)
                            {
                                var exception = new DatabaseNotAvailableException(sqlException);
                                // By severity class: 20 or higher gives LoginFailed, 14 gives
                                // Started, and any other class asks GetDatabaseState over a
                                // separate master connection.
                                if (sqlException.Class >= 20)
                                {
                                    exception.DatabaseState = DatabaseState.LoginFailed;
                                }
                                else if (sqlException.Class == 14)
                                {
                                    exception.DatabaseState = DatabaseState.Started;
                                }
                                else
                                {
                                    exception.DatabaseState = GetDatabaseState();
                                }

                                throw exception;
                            }

                            // The sleep happens inside the lock, so probes from other instances
                            // wait as well.
                            Thread.Sleep(SettingThreadSleepTimeout);
                        }
                    }
                }
            }
        }

        #endregion
    }
}
