/*
 * Reports how a plate reader or patroller update ended. None is the first member and has the value
 * zero; it means the update succeeded, and every other member names the step that stopped it.
 * Values are implicit and counted from zero in source order, so a stored or transmitted code keeps
 * its meaning only while the list is not reordered.
 */
namespace Lantedor.LicensePlateManagement.Common.Enumerations
{
    /// <summary>
    /// Return value of PlateReader update.
    /// </summary>
    public enum LprUpdateFailure
    {
        /// <summary>
        /// Update process succeed.
        /// </summary>
        None,

        /// <summary>
        /// Update process was stopped (user or DisposeProcess).
        /// </summary>
        Aborted,

        /// <summary>
        /// If the plate reader version is not supported.
        /// </summary>
        UnsupportedUpdate,

        /// <summary>
        /// No SharpSetup file found.
        /// </summary>
        NoSharpAvailable,

        /// <summary>
        /// Unable to access manifest or badly formed.
        /// </summary>
        ManifestUnavailable,

        /// <summary>
        /// Plate reader was disconnected unexpectedly.
        /// </summary>
        Disconnected,

        /// <summary>
        /// Plate reader did not reconnect within a certain delay.
        /// </summary>
        Timeout,

        /// <summary>
        /// Cannot shutdown the running process.
        /// </summary>
        UnableToShutdownProcess,

        /// <summary>
        /// Failed to receive the signal associated with DeviceToken.
        /// </summary>
        FailedToRetrieveUserToken,

        /// <summary>
        /// The Transcript is missing.
        /// </summary>
        TranscriptMissing,

        /// <summary>
        /// Unable to parse the Transcript.
        /// </summary>
        TranscriptIncorrect,

        /// <summary>
        /// The backup file is missing.
        /// </summary>
        BackupFileMissing,

        /// <summary>
        /// Unable to read file.
        /// </summary>
        FailedToReadFile,

        /// <summary>
        /// Unable to create a directory for new file update.
        /// </summary>
        FailedToCreateFolderForNewFile,

        /// <summary>
        /// Unable to create a backup directory.
        /// </summary>
        FailedToCreateBackupFolder,

        /// <summary>
        /// Unable to back up file.
        /// </summary>
        FailedToBackupFile,

        /// <summary>
        /// Unable to update file.
        /// </summary>
        UnableToUpdateFile,

        /// <summary>
        /// Unable to restart the patroller client.
        /// </summary>
        FailedToRestartClient,
        
        /// <summary>
        /// Unable to reload the application domain.
        /// </summary>
        FailedToReloadAppDomain,

        /// <summary>
        /// Patroller client did not reconnect within a certain delay.
        /// </summary>
        ClientDidNotReconnect,

        /// <summary>
        /// Patroller client process unexpectedly exited.
        /// </summary>
        ClientProcessExitedAbnormally,

        /// <summary>
        /// Unable to identified the user.
        /// </summary>
        UserNotIdentified,

        /// <summary>
        /// Unable to access the file.
        /// </summary>
        UnableToAccessFile,

        /// <summary>
        /// DisconnectionFromRole is 23, since 23 members come before it; None through
        /// UnableToAccessFile take 0 to 22.
        /// </summary>
        DisconnectionFromRole,

        /// <summary>
        /// UnableToStopService (24) and UnableToStartService (25) are separate codes, so a caller
        /// can tell whether stopping or starting a service failed.
        /// </summary>
        UnableToStopService,

        UnableToStartService,

        NotEnoughSpaceOnDisk,

        /// <summary>
        /// The three deployer codes take 27 to 29: a bad signature, a missing deployer file, and a
        /// deployer absent from the manifest. The last differs from ManifestUnavailable at 4, where
        /// the manifest itself cannot be read or is badly formed.
        /// </summary>
        IncorrectDeployerSignature,

        MissingDeployerFile,

        MissingDeployerFromManifest,

        UpgradeNotSupported,

        RollbackNotPossible,

        UpgradeAlreadyOngoing,

        /// <summary>
        /// FileReceivedIsCorrupted (33) and FileReceivedIsEmpty (34) tell a damaged received file
        /// apart from one with no content.
        /// </summary>
        FileReceivedIsCorrupted,

        FileReceivedIsEmpty,

        UpgradeFailed,

        /// <summary>
        /// Unknown is last at 36, directly after the general UpgradeFailed at 35.
        /// </summary>
        Unknown
    }
}
