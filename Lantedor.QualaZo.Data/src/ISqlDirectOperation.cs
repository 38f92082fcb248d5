using Lantedor.QualaZo.Data.DataSet;
using System;
using System.Data;

namespace Lantedor.QualaZo.Data
{
    /// <summary>
    /// Provides methods to execute direct commands in the database.
    /// </summary>
    public interface ISqlDirectOperation
    {
        /// <summary>
        /// Gets the database instance.
        /// </summary>
        IQualaZoDatabase QualaZoDatabaseInstance { get; }

        /// <summary>
        /// Creates database.
        /// </summary>
        /// <param name="pDatabaseName">Database name.</param>
        /// <param name="pFolderPath">Absolute path to folder.</param>
        /// <param name="pServerVersion">Creates the server files name.</param>
        void CreateDatabase(string pDatabaseName, string pFolderPath, bool pServerVersion);

        /// <summary>
        /// Determines whether the database exists.
        /// </summary>
        /// <param name="pDatabaseName">Database name.</param>
        /// <returns>exist or not</returns>
        bool ExistsDatabase(string pDatabaseName);

        /// <summary>
        /// Drops the database.
        /// </summary>
        /// <param name="pDatabaseName">Database name.</param>
        void DropDatabase(string pDatabaseName);          

        /// <summary>
        /// Creates the empty database.
        /// </summary>
        /// <param name="pDatabaseName">name of the db</param>
        /// <param name="pFolderPath">folder path</param>
        void CreateEmptyDatabase(string pDatabaseName, string pFolderPath);

        /// <summary>
        /// Backups the vehicles for long term overtime.
        /// </summary>
        /// <param name="zoneName">Lto database name</param>
        void BackupVehiclesForLongTermOvertime(string zoneName);

        /// <summary>
        /// Execute a query.
        /// </summary>
        /// <param name="query">The query to execute.</param>
        /// <returns>A data reader of the executed query.</returns>
        IDataReader ExecuteReaderText(string query);

        /// <summary>
        /// Execute a query.
        /// </summary>
        /// <param name="query">The query to execute.</param>
        /// <param name="timeout">Timeout for the query</param>
        /// <returns>A data reader of the executed query.</returns>
        IDataReader ExecuteReaderText(string query, int timeout);

        /// <summary>
        /// Delete the oldest records on the time span allowed in parameter.
        /// </summary>
        /// <param name="otherItemsMaximumDateTime">Maximum date time for other items than reads and hits. null = no age limit.</param>
        /// <param name="hitMaximumDateTime">Maximum date time for reads and hits. null = no age limit</param>
        void DeleteOldRecords(DateTime? otherItemsMaximumDateTime, DateTime? hitMaximumDateTime);

        /// <summary>
        /// Deletes the old tire images from database that were scanned on passed parameter date while taking into account LTO database.
        /// </summary>
        /// <param name="dayOfLongTermOvertime">Day of LTO to delete.</param>
        void DeleteOldTireImages(DateTime dayOfLongTermOvertime = default);

        /// <summary>
        /// Executes a command.
        /// </summary>
        /// <param name="query">The query to execute.</param>
        /// <returns>Query result.</returns>
        object ExecuteScalar(string query);

        /// <summary>
        /// Execute a command.
        /// </summary>
        /// <param name="query">The query to execute.</param>
        /// <param name="useMaster">Set to true to use master connection, false to use QualaZo context database.</param>
        void ExecuteNonQueryText(string query, bool useMaster = false);

        /// <summary>
        /// Returns a flag indicating if the specified LTO zone has captured LTO reads.
        /// </summary>
        /// <param name="ltoZoneName">The name of the zone.</param>
        /// <returns>True, if the specified LTO zone has captured LTO reads.</returns>
        bool IsContainingLtoReads(string ltoZoneName);

        /// <summary>
        /// Overwrite LTO database with the content of the backup located in the parameter folder.
        /// </summary>
        /// <param name="backupFile">The backup file of the zone to replicate.</param>
        /// <param name="backupFolder">The folder where to find the databases.</param>
        /// <returns>True if the operation succeeded.</returns>
        bool ReplicateDatabaseFromLongTermOvertime(string backupFile, string backupFolder);
    }
}
