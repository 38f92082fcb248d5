namespace Lantedor.QualaZo.Common.Data
{
    /// <summary>
    /// Explicit numbers keep stored values stable; zero is Unknown, the default for an unset field.
    /// </summary>
    public enum DatabaseState
    {
        Unknown = 0,
        Missing = 1,
        Online = 2,
        Restoring = 3,
        Recovering = 4,
        RecoveryPending = 5,
        Suspect = 6,
        Emergency = 7,
        Offline = 8,
        IncompatibleVersion = 9,
        PermissionDenied = 10,
        ServerOffline = 11,
        /// <summary>
        /// The database was not found.
        /// </summary>
        NotFound = 14,
        /// <summary>
        /// The login to the database failed.
        /// </summary>
        LoginFailed = 15,
        /// <summary>
        /// The database is started.
        /// </summary>
        Started = 16,
    }
}
