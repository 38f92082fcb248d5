/*
 * Sends the unit's stored data to the server and reports how that goes. A caller starts a run with
 * Offload, picking the process through OffloadType and whether the unit exits afterwards through
 * OffloadExitType. CancelOffload only stops following the transfer, which keeps running on the
 * server side. Progress reaches registered IOffloadListener objects through OffloadChanged, and
 * OffloadStatus, OffloadAvailable and LastOffloadTime give the current state. ExitAfterOffload
 * signals that the application should leave once an offload ends with that choice.
 */
using System;
using Lantedor.QualaZo.Common.Communication;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Common.ExceptionHandling;

namespace Lantedor.QualaZo.Patroller.Core.Communication
{
    /// <summary>
    /// LastOffloadTime is null for a unit that never offloaded, so callers must check for null
    /// before working out elapsed time. Offload is tied to the AllHitsExpiredOffload exception type
    /// through its attribute.
    /// </summary>
    public interface IOffloadProvider : IProvider<IOffloadListener>
    {
        /// <summary>
        /// Offload time from the last offload. Will return null if the unit never offloaded.
        /// </summary>
        DateTime? LastOffloadTime { get; }

        /// <summary>
        /// Offload Available
        /// </summary>
        bool OffloadAvailable { get; }

        /// <summary>
        /// PendingOffloadDetectedAtStartup
        /// </summary>
        bool PendingOffloadDetectedAtStartup { get; }

        /// <summary>
        /// Gets the offload status.
        /// </summary>
        OffloadStatusType OffloadStatus { get; }

        /// <summary>
        /// Change Event
        /// </summary>
        event ProviderEventArgsDelegate<IOffloadProvider, OffloadChangedEventArgs> OffloadChanged;

        /// <summary>
        /// Event called when offload exits
        /// </summary>
        event EventHandler<EventArgs> ExitAfterOffload;

        /// <summary>
        /// Tries to start the offload-to-server process.
        /// </summary>
        /// <param name="offloadType">Offload Type used to know which offload process starts.</param>
        /// <param name="actionAfterOffload">When offloadData: After Offload the Unit exits or stays in the App.</param>
        /// <param name="continueAfterError">If false, any offload error will be considered an offload failure and the unit
        /// will be aborted and restarted. If true, all errors will be counted as successes.</param>
        [PlateReaderException(PlateReaderExceptionType.AllHitsExpiredOffload)]
        void Offload(OffloadType offloadType, OffloadExitType actionAfterOffload, bool continueAfterError);

        /// <summary>
        /// Cancels the file transfer, doesn't stop the actual transfer to server. Status will be ignored.
        /// </summary>
        void CancelOffload();

        /// <summary>
        /// Check if the offload files are currently containing LTO reads
        /// </summary>
        bool IsContainingLtoReads { get; }

        /// <summary>
        /// Check if an old .bak was already created.
        /// </summary>
        void CreateLongTermOvertimeBakFileIfNeeded();
    }
}
