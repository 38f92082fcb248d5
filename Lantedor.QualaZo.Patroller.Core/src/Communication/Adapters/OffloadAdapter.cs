/*
 * Turns the unit's stored hits, reads, positions and user logins into batch files through
 * FileWriterContext, for each unit, and either leaves them on disk or queues them for upload.
 * Offload starts a long-running task in ProcessOffloadThread. For server offload, a background
 * SendOffloadDataThread drains the shared m_offloadFiles queue, and the two coordinate through the
 * new-file, finished and error events and the m_currentWcfFailures count. A timer rechecks
 * availability every 10 seconds. The OffloadStatus setter is the one place where status changes,
 * history is persisted and listeners are notified.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using Lantedor.QualaZo.Common;
using Lantedor.QualaZo.Common.Communication;
using Lantedor.QualaZo.Common.Data;
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Common.Infrastructure.Enumerations;
using Lantedor.QualaZo.Common.Infrastructure.Extensions;
using Lantedor.QualaZo.Common.Infrastructure.Interfaces;
using Lantedor.QualaZo.Common.Infrastructure.ValueObjects.Communication;
using Lantedor.QualaZo.Common.Reflection;
using Lantedor.QualaZo.Common.ServiceProvider;
using Lantedor.QualaZo.Common.Services.Generated;
using Lantedor.QualaZo.Common.Services.Generated.LpmServicesHelpers;
using Lantedor.QualaZo.Common.Services.GeneratedProxy;
using Lantedor.QualaZo.Common.Text;
using Lantedor.QualaZo.Configuration;
using Lantedor.QualaZo.Patroller.Core.Communication.Adapters.Offload;
using Lantedor.QualaZo.Resource.Strings;
using Lantedor.QualaZo.SecurityCenterProxy;
using Lantedor.IO;
using Lantedor.LicensePlateManagement.Common.Entities;
using Lantedor.LicensePlateManagement.Common.Enumerations;
using ThreadState = System.Threading.ThreadState;

namespace Lantedor.QualaZo.Patroller.Core.Communication.Adapters
{
    /// <summary>
    /// Must be disposed explicitly. Dispose cancels the running task, stops the timer and the
    /// sender thread, and closes the events. The finalizer reaches Dispose(false), which only sets
    /// m_disposed and releases nothing else.
    /// </summary>
    internal sealed class OffloadAdapter : IDisposable, IOffloadProvider, IProvider<IOffloadListener>, IDiagnosticProvider
    {
        /// <summary>
        /// Composite format for every stored and displayed timestamp: abbreviated month, two-digit
        /// day, four-digit year, then 24-hour time. It is always applied with the current culture,
        /// and UpdateLastOffloadInfos parses these strings back with that same culture.
        /// </summary>
        private const string DateOutputFormat = "{0:MMM dd yyyy, HH:mm:ss}";
        private const string LogSourceName = "Offload";
        /// <summary>
        /// Upper bound for WaitForFreeDiskSpace. 300000 ms is five minutes without enough upload
        /// progress before the disk-full error is rethrown.
        /// </summary>
        private const int DiskSpaceErrorWaitTimeoutMilliseconds = 300000;
        /// <summary>
        /// Poll interval for WaitForFreeDiskSpace, and the pause between reconnection checks in
        /// SendOffloadDataThread. At 5000 ms, a full five-minute wait is about 60 polls.
        /// </summary>
        private const int DiskSpaceErrorWaitTimeMilliseconds = 5000;
        /// <summary>
        /// Generation resumes once the queue has shrunk by more than this many files. With 12 files
        /// pending at the error, it resumes when 6 or fewer remain, that is after at least 6
        /// uploads.
        /// </summary>
        private const int DiskSpaceErrorRetrySendCount = 5;
        private const string InitializationSourceName = "Initialization";
        /// <summary>
        /// Failure cap shared by the sender thread and FileTransmissionFailure. A failed file is
        /// re-queued while the count is at most 20, so the 21st consecutive failure drops it.
        /// FinishOffloadFileProcessing stops queuing new files once the count reaches 20.
        /// </summary>
        private const int WcfMaxAttempts = 20;

        /// <summary>
        ///     Lock object for the diagnostics.
        /// </summary>
        private readonly object m_diagnosticsLock = new object();

        /// <summary>
        ///     Database interface.
        /// </summary>
        private readonly IDatabaseInterop m_databaseInterop;

        /// <summary>
        ///     Disposed event.
        /// </summary>
        private readonly ManualResetEvent m_disposedEvent;

        /// <summary>
        ///     Error sending offload files event
        /// </summary>
        private readonly ManualResetEventSlim m_errorSendingOffloadFilesEvent;

        /// <summary>
        ///     Factory used to create file writer.
        /// </summary>
        private readonly IFileWriterFactory m_fileWriterFactory;

        /// <summary>
        ///     Finished sending offload files event
        /// </summary>
        private readonly ManualResetEventSlim m_finishedSendingOffloadFilesEvent;

        /// <summary>
        ///     IMM adapter.
        /// </summary>
        private readonly IImmAdapter m_immAdapter;

        /// <summary>
        ///     The live adapter
        /// </summary>
        private readonly ILiveAdapter m_liveAdapter;

        /// <summary>
        /// Stored timestamps of the last cancelled, failed, started and succeeded runs, already
        /// formatted with DateOutputFormat; empty means none is known. They are accessed only
        /// through the matching properties, which hold m_diagnosticsLock and rewrite the
        /// diagnostics file on every set.
        /// </summary>
        private string m_lastCancelledOffload = string.Empty;
        private string m_lastFailedOffload = string.Empty;
        /// <summary>
        /// Latest non-Idle outcome that OffloadDiagnostic shows next to m_lastOffloadResultTime.
        /// Only HandleLastOffloadChanged and UpdateLastOffloadInfos write it. Idle never replaces
        /// it, so the diagnostic keeps reporting the last real result after a run returns to Idle.
        /// </summary>
        private OffloadStatusType m_lastOffloadStatusType = OffloadStatusType.None;
        private string m_lastStartedOffload = string.Empty;
        private string m_lastSucceededOffload = string.Empty;

        /// <summary>
        ///     Message manager.
        /// </summary>
        private readonly IMessageManager m_messageManager;

        /// <summary>
        ///     New offload file event
        /// </summary>
        private readonly AutoResetEvent m_newOffloadFileEvent;

        /// <summary>
        ///     Offload type
        /// </summary>
        private readonly OffloadType m_offloadType;

        /// <summary>
        ///     The user provider
        /// </summary>
        private readonly IUserProvider m_userProvider;

        /// <summary>
        ///     The zone provider
        /// </summary>
        private readonly IZoneProvider m_zoneProvider;

        /// <summary>
        ///     The offload folder
        /// </summary>
        private static string s_offloadFolder;

        /// <summary>
        ///     The check offload available timer
        /// </summary>
        private Timer m_checkOffloadAvailable;

        /// <summary>
        ///     The current wcf failures
        /// </summary>
        private volatile int m_currentWcfFailures;

        /// <summary>
        ///     The disposed
        /// </summary>
        private volatile bool m_disposed;

        /// <summary>
        ///     Indicates if the live offload is configured and available.
        /// </summary>
        private volatile bool m_isLiveOffloadAvailable;

        /// <summary>
        ///     The last offload failure reason
        /// </summary>
        private volatile OffloadFailureReason m_lastFailureReason;

        /// <summary>
        ///     Pending files to send.
        /// </summary>
        private readonly Queue<string> m_offloadFiles = new Queue<string>();

        /// <summary>
        ///     Offload status used for lock only
        /// </summary>
        private readonly object m_offloadStatusLock = new object();

        /// <summary>
        ///     The lock object for thread synchronization.
        /// </summary>
        private readonly object m_offloadThreadLock = new object();

        /// <summary>
        ///     This boolean indicates whether offload is available or not.
        /// </summary>
        private volatile bool m_offloadAvailable = true;

        /// <summary>
        ///     The offload file is available.
        /// </summary>
        private volatile bool m_offloadFolderAvailable = true;

        /// <summary>
        ///     The current offload status
        /// </summary>
        private OffloadStatusType m_offloadStatus = OffloadStatusType.None;

        /// <summary>
        ///     Thread used to send offload file(s).
        /// </summary>
        private Thread m_threadSendOffloadData;

        /// <summary>
        ///     The offload task
        /// </summary>
        private Task m_offloadTask;

        /// <summary>
        ///     The cancellation token source used to cancel the offload task.
        /// </summary>
        private CancellationTokenSource m_cancellationTokenSource;

        #region Fields

        /// <summary>
        ///     The offload path.
        /// </summary>
        internal static string OffloadFolder
        {
            // Returns the assigned override when there is one, otherwise the Offload subfolder of
            // the configured offload drive. The backing field is static, so an override applies to
            // every instance and to later folder scans and cleanups. Assigning null restores the
            // default.
            get { return s_offloadFolder ?? Path.Combine(SettingsManager.SettingOffloadDrive, LogSourceName); }
            set { s_offloadFolder = value; }
        }

        #endregion

        #region Properties

        /// <summary>
        ///     Diagnostic file for the database
        /// </summary>
        private static string DiagnosticsFileName
        {
            // LoadDiagnostics and SaveDiagnostics both use this one path, so history written in
            // one session is read back by the next constructor.
            get { return AssemblyUtil.FullPath(Path.GetFileName("DatabaseDiagnostics.xml")); }
        }

        /// <summary>
        ///     Indicates whether the unit should offload hits.
        /// </summary>
        private static bool OffloadHitsEnabled
        {
            // True when any of the StandardHit, Alert or PermitHit flags is set in the offload
            // event-type mask. For example, a mask holding only Read gives false, and
            // OffloadHitsData then returns 0 without opening a file.
            get
            {
                // Offload is normally set to the exact Hit type of the reads that the Patroller has processed.
                // This is always true for
                // 1. Stand alone Fixed systems. Stand alone Fixed systems are always Patrol mode but should behave as a permanent mounted camera system.
                return (SettingsManager.SettingOffloadEventTypes & (OffloadEventType.HitEnforced | OffloadEventType.HitNotEnforced | OffloadEventType.HitRejected)) != 0 ||
                       // 2. Std/Adv (Patrol mode) systems that have captured Hot List/Overtime alerts that they wish to offload.
                       (SettingsManager.SettingOffloadEventTypes & (OffloadEventType.HotlistHits | OffloadEventType.Overtime)) != 0 ||
                       // 3. Systems with "Test Permit" licensed and configured for LTO Mode.
                       (SettingsManager.SettingOffloadEventTypes & OffloadEventType.Overpayment) != 0;
            }
        }

        /// <summary>
        ///     Indicates whether the unit should offload reads.
        /// </summary>
        private static bool OffloadReadsEnabled
        {
            // Without the Read flag, OffloadReadsData loops over an empty list, so no read file is
            // closed or queued.
            get { return (SettingsManager.SettingOffloadEventTypes & OffloadEventType.Read) != 0; }
        }

        /// <summary>
        ///     Indicates whether the unit should offload reads that are not associated with a hit type.
        /// </summary>
        private static bool OrphanReadsOnly
        {
            // Passed to GetReads as the orphan-only filter. Whenever hits are offloaded, reads
            // already carried by those hits are not requested a second time.
            get
            {
                // If offloading hits is enabled and reads is checked, no need to reoffload reads that are associated with a hit we'll offload anyway.
                return OffloadHitsEnabled;
            }
        }

        /// <summary>
        ///     The list of diagnostics
        /// </summary>
        public List<Diagnostic> Diagnostics
        {
            // ConnectionToOffloadDiagnostic always comes first. OnOffloadAvailableChanged and
            // HandleLastOffloadChanged rely on this when they raise DiagnosticStateChanged with
            // Diagnostics.First().
            get
            {
                var diagnostics = new List<Diagnostic>
                {
                    ConnectionToOffloadDiagnostic
                };

                if (m_offloadType != OffloadType.None)
                {
                    // Building this entry queries the database and assigns LastSucceededOffload,
                    // which rewrites the diagnostics file. Every read of Diagnostics therefore
                    // touches disk when an offload type is configured.
                    diagnostics.Add(OffloadDiagnostic);
                }

                return diagnostics;
            }
        }

        /// <summary>
        ///     True if we are launching an offload that contains LTO reads
        /// </summary>
        public bool IsContainingLtoReads { get; private set; }

        /// <summary>
        ///     Fetches the last offload time from local database.
        /// </summary>
        public DateTime? LastOffloadTime
        {
            // Read from the database on each call. ProcessOffloadThread updates the stored value
            // only when a run reaches its end with status still Ongoing.
            get { return m_databaseInterop.GetLastOffloadTime(); }
        }

        /// <summary>
        ///     Indicates whether offload to a server or to a memory device is available
        /// </summary>
        public bool OffloadAvailable
        {
            get
            {
                return m_offloadAvailable;
            }
            private set
            {
                // Repeated timer ticks with an unchanged result raise nothing. Only a real
                // transition notifies listeners and refreshes the connection diagnostic.
                if (m_offloadAvailable == value)
                {
                    // No change
                    return;
                }

                // Value has changed, set the new value and notify
                m_offloadAvailable = value;
                // Listeners receive Idle as the status together with the new availability, not the
                // status of any run in progress.
                OnOffloadAvailableChanged(m_offloadAvailable);
            }
        }

        /// <summary>
        ///     The current status of the offload process.
        /// </summary>
        public OffloadStatusType OffloadStatus
        {
            get
            {
                // Reads and writes of m_offloadStatus share m_offloadStatusLock. The setter
                // notifies only after releasing the lock, so a listener can run while another
                // thread changes the status again.
                lock (m_offloadStatusLock)
                {
                    return m_offloadStatus;
                }
            }
            private set
            {
                lock (m_offloadStatusLock)
                {
                    // Setting the current value is a logged no-op, so listeners and history never
                    // record a duplicate transition.
                    if (m_offloadStatus == value)
                    {
                        // No change
                        m_messageManager.PostDebugInfo(LogSourceName, string.Format("Offload status not set because value is the same as the previous one, which was: {0}.", value));
                        return;
                    }

                    // Cancelled is accepted only from Ongoing. For example, a CancelOffload after
                    // a run has reached Completed, Failed or Idle leaves that status in place and
                    // only logs it.
                    if (value == OffloadStatusType.Cancelled && m_offloadStatus != OffloadStatusType.Started)
                    {
                        // Don't set status to canceled if status is anything else than Ongoing, e.g. Completed.
                        m_messageManager.PostInfo(LogSourceName, string.Format("Offload status not set because new value is Cancelled while previous one was: {0}.", m_offloadStatus));
                        return;
                    }

                    m_offloadStatus = value;
                }

                // Local time, taken after the lock is released; it becomes the history entry and
                // the result time shown in diagnostics.
                var timestamp = DateTime.Now;

                // Set the last offload infos
                HandleLastOffloadChanged(value, timestamp);

                // Post message. Notify listeners.
                var message = $"Offload status: {value}.";

                // Every known status notifies OffloadChanged with the current availability and the
                // configured exit setting. Only the log level differs, and Idle is not logged. An
                // undefined value is stored in the field, then throws from
                // HandleLastOffloadChanged before this switch is reached.
                switch (value)
                {
                    case OffloadStatusType.Cancelled:
                        m_messageManager.PostWarning(LogSourceName, message);
                        OffloadChanged?.Invoke(this, new OffloadChangedEventArgs(value, OffloadAvailable, SettingsManager.SettingOffloadExit));
                        break;

                    case OffloadStatusType.Failed:
                        m_messageManager.PostError(LogSourceName, message);
                        OffloadChanged?.Invoke(this, new OffloadChangedEventArgs(value, OffloadAvailable, SettingsManager.SettingOffloadExit));
                        break;

                    case OffloadStatusType.Succeeded:
                    case OffloadStatusType.Started:
                        m_messageManager.PostInfo(LogSourceName, message);
                        OffloadChanged?.Invoke(this, new OffloadChangedEventArgs(value, OffloadAvailable, SettingsManager.SettingOffloadExit));
                        break;

                    case OffloadStatusType.None:
                        OffloadChanged?.Invoke(this, new OffloadChangedEventArgs(value, OffloadAvailable, SettingsManager.SettingOffloadExit));
                        break;

                    default:
                        throw new ArgumentException($"Unknown {nameof(OffloadStatusType)}: {value}", nameof(value));
                }
            }
        }

        /// <summary>
        ///     Indicates whether there is a pending offload to complete on launch.
        /// </summary>
        public bool PendingOffloadDetectedAtStartup { get; private set; }

        /// <summary>
        ///     Privacy data settings
        /// </summary>
        public PrivacyDataSettings PrivacyDataSettings { get; set; }

        /// <summary>
        ///     Returns the <see cref="IZoneProvider"/>
        /// </summary>
        public IZoneProvider ZoneProvider
        {
            get
            {
                return m_zoneProvider;
            }
        }

        /// <summary>
        ///     Connection to offload diagnostic.
        /// </summary>
        private Diagnostic ConnectionToOffloadDiagnostic
        {
            get
            {
                // The label names the live path when the last timer tick found a server
                // connection, and the local-file path otherwise. When offload is unavailable, the
                // not-available text replaces it. The state is always Info.
                var message = string.Format(Language.STE_PATROLLER_DIAGNOSTICS_OFFLOAD_CONNECTION_AVAILABLE,
                    m_isLiveOffloadAvailable ? Language.STE_LABEL_OFFLOAD_TYPE_WCF : Language.STE_LABEL_OFFLOAD_TYPE_LOCAL_FILE);
                string state = OffloadAvailable ? message : Language.STE_PATROLLER_DIAGNOSTICS_OFFLOAD_CONNECTION_NOTAVAILABLE;
                return new Diagnostic(Language.STE_PATROLLER_DIAGNOSTICS_OFFLOAD_MESSAGE, DiagnosticState.Info, state);
            }
        }

        /// <summary>
        ///     Gets or sets last cancelled offload time.
        /// </summary>
        private string LastCancelledOffload
        {
            get
            {
                lock (m_diagnosticsLock)
                {
                    return m_lastCancelledOffload;
                }
            }
            // Each assignment rewrites the whole file with all four timestamps while holding
            // m_diagnosticsLock. SaveDiagnostics reads the four properties, which take the same
            // lock again on the same thread; Monitor allows that re-entry.
            set
            {
                lock (m_diagnosticsLock)
                {
                    m_lastCancelledOffload = value;
                    SaveDiagnostics();
                }
            }
        }

        /// <summary>
        ///     Gets or sets last failed offload time.
        /// </summary>
        private string LastFailedOffload
        {
            get
            {
                lock (m_diagnosticsLock)
                {
                    return m_lastFailedOffload;
                }
            }
            set
            {
                lock (m_diagnosticsLock)
                {
                    m_lastFailedOffload = value;
                    SaveDiagnostics();
                }
            }
        }

        /// <summary>
        ///     Gets or sets last started offload time.
        /// </summary>
        private string LastStartedOffload
        {
            get
            {
                lock (m_diagnosticsLock)
                {
                    return m_lastStartedOffload;
                }
            }
            set
            {
                lock (m_diagnosticsLock)
                {
                    m_lastStartedOffload = value;
                    SaveDiagnostics();
                }
            }
        }

        /// <summary>
        ///     Gets or sets last offload time.
        /// </summary>
        private string LastSucceededOffload
        {
            get
            {
                lock (m_diagnosticsLock)
                {
                    return m_lastSucceededOffload;
                }
            }
            // Also assigned by OffloadDiagnostic from the database value, so whenever diagnostics
            // are read the database time, or the text Never, replaces the stored string.
            set
            {
                lock (m_diagnosticsLock)
                {
                    m_lastSucceededOffload = value;
                    SaveDiagnostics();
                }
            }
        }

        /// <summary>
        ///     Offload diagnostic.
        /// </summary>
        private Diagnostic OffloadDiagnostic
        {
            // Rebuilt on each call. The time and status displayed come from
            // m_lastOffloadResultTime and m_lastOffloadStatusType, so a later failure or
            // cancellation is shown even though the success timestamp is refreshed here.
            get
            {
                //
                // Get the last offload time
                //
                if (m_databaseInterop != null)
                {
                    var offloadTime = m_databaseInterop.GetLastOffloadTime();

                    LastSucceededOffload = offloadTime != null ? string.Format(CultureInfo.CurrentCulture, DateOutputFormat, offloadTime.Value) : "Never";
                }

                EnumerationAttribute statusAttribute = m_lastOffloadStatusType.GetEnumerationAttribute();
                // An empty result time, as before any run or loaded history, shows the localized
                // Never label. The status text is looked up from the resource id in the enum
                // value's EnumerationAttribute.
                string resultTime = string.IsNullOrEmpty(m_lastOffloadResultTime) ? Language.STE_LABEL_NEVER : m_lastOffloadResultTime;
                string state = string.Format(Language.STE_PATROLLER_DIAGNOSTICS_OFFLOAD_STATUS, resultTime, LanguageHelper.GetString(statusAttribute.ResourceId));

                return new Diagnostic(Language.STE_LABEL_LAST_OFFLOAD_TIME, DiagnosticState.Info, state);
            }
        }

        /// <summary>
        ///     Last offload result time.
        /// </summary>
        private string m_lastOffloadResultTime;

        #endregion

        #region Events

        /// <summary>
        ///     Raised when the state of a diagnostic changes.
        /// </summary>
        public event EventHandler<EventArgs<Diagnostic>> DiagnosticStateChanged;

        /// <summary>
        ///     Raised when the application must exit after the offload.
        /// </summary>
        public event EventHandler<EventArgs> ExitAfterOffload;

        /// <summary>
        ///     Raised when the offload status or availability changes.
        /// </summary>
        public event ProviderEventArgsDelegate<IOffloadProvider, OffloadChangedEventArgs> OffloadChanged;

        #endregion

        #region Event Handlers

        /// <summary>
        ///     Notifies that the configuration requested Patroller to close when the offload is completed.
        /// </summary>
        private void OnExitAfterOffload(bool shutdown)
        {
            // The shutdown flag is true only for OffloadExitType.Shutdown and false for
            // Exit, as chosen in ExitOffload.
            ExitAfterOffload.FireAsync(this, new ExitEventArgs(shutdown));
        }

        /// <summary>
        ///     Handles connection availability.
        /// </summary>
        /// <param name="offloadAvailable">Indicates whether the service is available</param>
        private void OnOffloadAvailableChanged(bool offloadAvailable)
        {
            // Availability changes arrive from the timer independently of any run, so the event
            // carries Idle. The diagnostic raised is the connection entry, the first in
            // Diagnostics.
            OffloadChanged?.Invoke(this, new OffloadChangedEventArgs(OffloadStatusType.None, offloadAvailable, SettingsManager.SettingOffloadExit));
            DiagnosticStateChanged?.RaiseWithExceptionHandling(this, new EventArgs<Diagnostic>(Diagnostics.First()));
        }

        /// <summary>
        ///     Timer handler, used to check if the offload is available or not.
        /// </summary>
        /// <param name="state">The state.</param>
        private void OnOffloadAvailableTick(object state)
        {
            // Runs on a timer thread every 10 seconds, and at once whenever the server connection
            // changes. The result is assigned to OffloadAvailable, which notifies listeners only
            // on a change.
            var available = true;

            switch (m_offloadType)
            {
                case OffloadType.None:
                    available = false;
                    break;
                case OffloadType.LocalFile:
                    // Only the root of the path is tested. For D:\Offload the check passes
                    // whenever drive D: exists, even if the folder itself does not. The messages
                    // below are posted only on a transition of OffloadAvailable.
                    available = m_offloadFolderAvailable = !string.IsNullOrEmpty(OffloadFolder) && Directory.Exists(Directory.GetDirectoryRoot(OffloadFolder));

                    if (!available && OffloadAvailable)
                    {
                        m_messageManager.PostError(LogSourceName, "Offloading to local file is no longer available. The offload folder does not exists. Please check your settings");
                    }
                    else if (available && !OffloadAvailable)
                    {
                        m_messageManager.PostInfo(LogSourceName, "Offloading to local file is available.");
                    }

                    break;

                case OffloadType.LiveTransfer:
                    // m_isLiveOffloadAvailable only selects the label in the connection
                    // diagnostic. For server offload, availability is decided by the folder check
                    // below, so a lost connection alone does not make offload unavailable.
                    bool previouslyAvailable = m_isLiveOffloadAvailable;
                    m_isLiveOffloadAvailable = IsConnectedWithSecurityCenter;

                    // Posted on every tick while the connection stays down, including the first
                    // tick after startup, because the previous value starts as false.
                    if (m_isLiveOffloadAvailable == false && previouslyAvailable == false)
                    {
                        // user has tried offloading live but there's no live connection. Don't try to generate the offload file.
                        m_messageManager.PostWarning(LogSourceName, "Offloading directly to Security Center is no longer available. The live connection has been lost");
                    }

                    var offloadFolderAvailable = !string.IsNullOrEmpty(OffloadFolder) && Directory.Exists(Directory.GetDirectoryRoot(OffloadFolder));
                    available = offloadFolderAvailable;

                    // The error is posted only when the folder root goes from present to missing.
                    // m_offloadFolderAvailable holds the previous result and is updated after this
                    // comparison.
                    if (offloadFolderAvailable == false && m_offloadFolderAvailable)
                    {
                        // user has no offload folder configured or said folder is not accessible. We still offload live but will case an error when generating the offload file.
                        m_messageManager.PostError(LogSourceName, "Offloading directly to Security Center is no longer available. The offload folder does not exists. Please check your settings.");
                    }
                    else if (available && !OffloadAvailable)
                    {
                        m_messageManager.PostInfo(LogSourceName, "Offloading directly to Security Center is available.");
                    }

                    m_offloadFolderAvailable = offloadFolderAvailable;
                    break;
            }

            OffloadAvailable = available;
        }

        private void OnSecurityCenterClientConnectedChanged(object sender, IsConnectedChangedEventArgs e)
        {
            //
            // Check the availability of the offload if it is changed.
            //
            if (m_disposed == false)
            {
                // Change(0, 10000) fires the check immediately and then keeps the 10-second
                // period. The null-conditional covers the moment in Dispose after the timer
                // reference is cleared.
                m_checkOffloadAvailable?.Change(0, 10000);
            }
        }
        #endregion Event Handlers

        #region Constructors

        /// <summary>
        ///     Constructor
        /// </summary>
        /// <param name="dbInterop"></param>
        /// <param name="immAdapter"></param>
        /// <param name="zoneProvider"></param>
        /// <param name="liveAdapter"></param>
        /// <param name="userProvider"></param>
        /// <param name="messageManager"></param>
        /// <param name="fileWriterFactory"></param>
        internal OffloadAdapter(IDatabaseInterop dbInterop, IImmAdapter immAdapter, IZoneProvider zoneProvider, ILiveAdapter liveAdapter, IUserProvider userProvider, IMessageManager messageManager, IFileWriterFactory fileWriterFactory = null)
        {
            // The database interop, IMM adapter and message manager are required. The zone
            // provider, live adapter, user provider and file writer factory may be null.
            m_databaseInterop = dbInterop ?? throw new ArgumentNullException("dbInterop");
            m_immAdapter = immAdapter ?? throw new ArgumentNullException("immAdapter");
            m_zoneProvider = zoneProvider;
            m_liveAdapter = liveAdapter;
            m_userProvider = userProvider;
            m_messageManager = messageManager ?? throw new ArgumentNullException("messageManager");
            m_fileWriterFactory = fileWriterFactory;
            PrivacyDataSettings = new PrivacyDataSettings();

            // Read once. The events and the sender thread are created only for the type seen here,
            // so a later change to this setting needs a new instance.
            m_offloadType = SettingsManager.SettingOffloadType;

            try
            {
                // 1. Initialize the event listening, only used when using offload WCF
                if (m_offloadType == OffloadType.LiveTransfer)
                {
                    // Make sure offload directory exists
                    BinaryFileWriterStrategy.CreateOffloadDirectory();

                    // These four events are created only for server offload and stay null
                    // otherwise, which is why Dispose uses null-conditional calls on them. The
                    // new-file event is auto-reset, so each Set wakes the sender once.
                    m_newOffloadFileEvent = new AutoResetEvent(false);
                    m_finishedSendingOffloadFilesEvent = new ManualResetEventSlim(false);
                    m_errorSendingOffloadFilesEvent = new ManualResetEventSlim(false);
                    m_disposedEvent = new ManualResetEvent(false);

                    // Only start the thread if live communication is available
                    if (m_liveAdapter?.SecurityCenterClient != null)
                    {
                        // A background thread, so it never keeps the process alive. It lives until
                        // disposal and is started only when a server client object exists.
                        m_threadSendOffloadData = new Thread(SendOffloadDataThread) { Name = @"SendOffloadThread", IsBackground = true };
                        m_threadSendOffloadData.Start();

                        var patrollerClient = m_liveAdapter.SecurityCenterClient;
                        // A connection change forces an immediate availability check instead of
                        // waiting up to 10 seconds. Dispose removes this subscription.
                        patrollerClient.IsConnectedChanged += OnSecurityCenterClientConnectedChanged;
                    }
                }

                // Start the timer to check if offload is available
                m_checkOffloadAvailable = new Timer(OnOffloadAvailableTick, null, 0, 10000);

                // Leftover .offload files show that an earlier server offload did not finish. The
                // flag stays set until a run completes. Directory.GetFiles throws if the folder is
                // missing, which would reach the catch below.
                PendingOffloadDetectedAtStartup = IsIncompleteOffload();

                if (PendingOffloadDetectedAtStartup)
                {
                    m_messageManager.PostWarning(LogSourceName, "Pending offload detected", "Previous offload did not complete.");
                }

                // Removes partial *.new.tmp files left by a crash before any writing starts.
                DeleteTemporaryOffloadFiles();
                LoadDiagnostics();

                // Registered after the history is loaded, so the first diagnostics read already
                // shows stored values. Dispose removes the registration.
                DiagnosticManager.This.Add(this);

                if (m_offloadType != OffloadType.None)
                {
                    m_messageManager.PostInfo(InitializationSourceName, $"'{SettingsManager.SettingOffloadType}' offload initialized.");
                }
            }
            catch
            {
                // Tears down whatever was already started, such as the timer and the sender
                // thread, through the normal Dispose path, then rethrows the original exception.
                Dispose(true);
                throw;
            }
        }

        #endregion

        #region Destructor

        /// <summary>
        ///     Destructor
        /// </summary>
        ~OffloadAdapter()
        {
            // Finalizer path: it only marks the instance disposed and does not touch the timer,
            // thread or events.
            Dispose(false);
        }

        #endregion Destructor

        #region Public Method

        /// <summary>
        ///     Releases all unmanaged resources
        /// </summary>
        /// <remarks>Call this function before the connection goes out of scope</remarks>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        /// <summary>
        ///     Releases all resources used by this instance of the OffloadAdapter.
        /// </summary>
        /// <param name="disposing"></param>
        /// <remarks>
        ///     Disposal may be triggered by instance destructor, message manager destructor
        ///     or by the middleware during application shutdown.
        /// </remarks>
        private void Dispose(bool disposing)
        {
            // The flag is set before cleanup, so a second call returns at once. The sender loop,
            // Add and IsDiskFullRetryAllowed also see the instance as disposed while cleanup is
            // still running.
            if (m_disposed)
            {
                return;
            }
            m_disposed = true;

            if (disposing)
            {
                // Cancels a running offload first, so its token releases any WaitForFreeDiskSpace
                // or transmission wait before the thread and the task are awaited below.
                m_cancellationTokenSource?.Cancel();

                // A wait handle is created only when the timer exists. Timer.Dispose(WaitHandle)
                // signals it once any callback already running has returned, and its return value
                // says whether it will be signalled at all.
                using (ManualResetEvent waitHandle = m_checkOffloadAvailable != null ? new ManualResetEvent(false) : null)
                {
                    var usedWaitHandle = false;

                    // Stop timer
                    if (m_checkOffloadAvailable != null)
                    {
                        usedWaitHandle = m_checkOffloadAvailable.Dispose(waitHandle);
                        m_checkOffloadAvailable = null; // set to null so internal methods don't attempt to access this
                    }

                    // Cancel any outstanding offload operation
                    if (OffloadStatus == OffloadStatusType.Started)
                    {
                        // Records the cancellation in history and tells listeners before the
                        // workers are stopped.
                        OffloadStatus = OffloadStatusType.Cancelled;
                    }

                    var securityCenterClient = m_liveAdapter?.SecurityCenterClient;
                    if (securityCenterClient != null)
                    {
                        securityCenterClient.IsConnectedChanged -= OnSecurityCenterClientConnectedChanged;
                    }

                    // Stop sending offload files thread
                    m_disposedEvent?.Set();

                    // Resetting the failure count lets SignalErrorAndWaitForAck leave its polling
                    // loop. The thread then has 30 seconds to exit before Abort. An unstarted
                    // thread is skipped because Join throws on it.
                    if (m_threadSendOffloadData != null)
                    {
                        // Prevent the thread from waiting for the completion of one or more SC calls and hanging until the 20 calls timeout.
                        m_currentWcfFailures = 0;

                        // Use Abort because the thread may be running Offload Thread code and SC will allow connection until the offload thread
                        // is done.
                        if (m_threadSendOffloadData.ThreadState != ThreadState.Unstarted &&
                            m_threadSendOffloadData.Join(30000) == false)
                        {
                            m_threadSendOffloadData.Abort();
                        }

                        m_threadSendOffloadData = null;
                    }

                    // No timeout here. The cancel above makes the task leave at its next
                    // cancellation check or token wait.
                    WaitOffloadTaskCompletion();

                    m_disposedEvent?.Close();
                    m_newOffloadFileEvent?.Close();
                    m_finishedSendingOffloadFilesEvent?.Dispose();
                    m_errorSendingOffloadFilesEvent?.Dispose();

                    DiagnosticManager.This.Remove(this);

                    // Wait for the handle to be signaled
                    if (usedWaitHandle)
                    {
                        // Blocks until any timer callback in flight has returned, so no
                        // availability tick is still running when Dispose returns.
                        waitHandle.WaitOne();
                    }

                    // Disposed last, after every waiter on its token has finished.
                    // WaitOffloadTaskCompletion normally has already disposed it and set the field
                    // to null.
                    m_cancellationTokenSource?.Dispose();
                }
            }
        }

        #region Methods


        /// <summary>
        ///     Add an IOffloadListener.
        /// </summary>
        /// <param name="pListener">The prameter as IOffloadListner</param>
        public void Add(IOffloadListener pListener)
        {
            // Refused after disposal. Event subscription keeps duplicates, so a listener added
            // twice is called twice.
            if (pListener != null && !m_disposed)
                OffloadChanged += pListener.HandleOffloadChanged;
        }

        /// <summary>
        ///     Cancels the current operation.
        /// </summary>
        public void CancelOffload()
        {
            // Shares m_offloadThreadLock with WaitOffloadTaskCompletion, so a cancel cannot
            // interleave with the cleanup that disposes and clears the token source. The status
            // becomes Cancelled only if a run is Ongoing.
            lock (m_offloadThreadLock)
            {
                m_cancellationTokenSource?.Cancel();

                OffloadStatus = OffloadStatusType.Cancelled;
            }
        }

        /// <summary>
        ///     Creates the long term overtime bak file if needed.
        /// </summary>
        public void CreateLongTermOvertimeBakFileIfNeeded()
        {
            // Does nothing without a zone provider, a preferred long-term overtime zone or an
            // existing database. The name appends the local date as ddMMyyyy, so every call on the
            // same day uses the same backup name.
            var ltoZone = m_zoneProvider?.GetPreferredLongTermOvertimeZone();
            if (ltoZone != null && m_databaseInterop.ExistsDatabase())
            {
                string fileName = m_databaseInterop.DatabaseLongTermName + DateTime.Now.ToString("ddMMyyyy");
                m_databaseInterop.BackupVehiclesForLongTermOvertime(ltoZone.Name, fileName);
            }
        }

        /// <summary>
        ///     Starts the process to offload database to SC.
        /// </summary>
        /// <param name="offloadType">The offload Type</param>
        /// <param name="actionAfterOffload">The action to carry after an offload</param>
        /// <param name="continueAfterError"> Indicates if the offload should continue if an error occurs</param>
        public void Offload(OffloadType offloadType, OffloadExitType actionAfterOffload, bool continueAfterError)
        {
            // Argument checks come before the disposed check, so invalid arguments throw even on a
            // disposed instance. None is rejected because it has no destination.
            Guard.EnumValueIsDefined(typeof(OffloadType), offloadType, nameof(offloadType));
            Guard.IsNot(offloadType, OffloadType.None, nameof(offloadType));
            Guard.EnumValueIsDefined(typeof(OffloadExitType), actionAfterOffload, nameof(actionAfterOffload));

            if (m_disposed)
                throw new ObjectDisposedException("OffloadAdapter");

            // Only one run at a time. A second request while the task is unfinished is logged and
            // ignored, with no status change and no exception to the caller.
            if (m_offloadTask?.IsCompleted == false)
            {
                m_messageManager.PostError(LogSourceName, "An offload is already in progress");
                return;
            }

            // Collects a finished previous task: its token source is disposed, and a status still
            // Ongoing is resolved before the new run begins.
            WaitOffloadTaskCompletion();

            // The failure reason is cleared and the status set to Ongoing before the task exists,
            // so listeners see the run start even if queuing it fails below.
            m_lastFailureReason = OffloadFailureReason.None;
            OffloadStatus = OffloadStatusType.Started;

            try
            {
                m_cancellationTokenSource = new CancellationTokenSource();
                var token = m_cancellationTokenSource.Token;

                // LongRunning with the default scheduler gives the run a dedicated thread. Because
                // the token is also passed to StartNew, a cancel before the task starts skips
                // ProcessOffloadThread entirely, and with it ExitOffload.
                m_offloadTask = Task.Factory.StartNew(
                    () => ProcessOffloadThread(offloadType, actionAfterOffload, continueAfterError, token),
                    token, TaskCreationOptions.LongRunning, TaskScheduler.Default);
            }
            catch (Exception e)
            {
                OffloadStatus = OffloadStatusType.Failed;
                m_lastFailureReason = OffloadFailureReason.GeneralError;
                m_messageManager.PostError(LogSourceName, "Unable to queue the Offload processing", e);
            }
        }

        /// <summary>
        ///     Remove an IOffloadListener
        /// </summary>
        /// <param name="pListener">The parameter as IOffloadListner</param>
        public void Remove(IOffloadListener pListener)
        {
            if (pListener != null)
                OffloadChanged -= pListener.HandleOffloadChanged;
        }

        #endregion

        #region Private Methods

        /// <summary>
        ///     Deletes all temporary offload files that may be left behind by a past crash.
        /// </summary>
        private void DeleteTemporaryOffloadFiles()
        {
            try
            {
                // Reads the property once, so the existence check and the delete use the same
                // path. A missing folder is skipped, and delete errors are only logged, so startup
                // and offload both continue.
                string offloadFolder = OffloadFolder;

                if (Directory.Exists(offloadFolder))
                {
                    FileManager.Delete(offloadFolder, "*.new.tmp");
                }
            }
            catch (Exception e)
            {
                m_messageManager.PostWarning(LogSourceName, "Failed to delete temporary offload files.", e);
            }
        }

        /// <summary>
        ///     Finish the offload process.
        /// </summary>
        /// <param name="offloadExit">The action to call after the offload</param>
        private void ExitOffload(OffloadExitType offloadExit)
        {
            // Idle is set first, so listeners see the run end before any exit request is raised.
            // The tire imaging workflow is told offloading has finished whatever the exit action.
            OffloadStatus = OffloadStatusType.None;

            m_immAdapter?.TireImagingWorkflow?.FinishOffloading();

            // None and any unlisted value do nothing. Exit and Shutdown raise
            // ExitAfterOffload with the shutdown flag false and true.
            switch (offloadExit)
            {
                case OffloadExitType.None:
                    break;

                case OffloadExitType.Exit:
                    OnExitAfterOffload(false);
                    break;

                case OffloadExitType.Shutdown:
                    OnExitAfterOffload(true);
                    break;
            }
        }

        /// <summary>
        ///     Handles the failed transmission of an offload file
        /// </summary>
        /// <param name="offloadFile">Path of the file that was not transmitted successfully</param>
        /// <param name="message">Message to be displayed</param>
        private void FileTransmissionFailure(string offloadFile, string message)
        {
            // Counts every failed attempt, whichever file it was for. The Communication reason
            // makes the sender's next pass wait 5 seconds and check the connection before
            // retrying.
            m_currentWcfFailures++;

            m_lastFailureReason = OffloadFailureReason.ConnectionError;

            // A file is re-queued at the back only while at most 20 failures are counted and a run
            // is Ongoing. Otherwise it leaves the queue but stays on disk, and the next server run
            // finds it in its folder scan.
            if (m_currentWcfFailures <= WcfMaxAttempts && m_offloadStatus == OffloadStatusType.Started)
            {
                m_messageManager.PostWarning(LogSourceName, message + ". File transmission will be retried.");

                // Queue the file we just failed to send again.
                lock (m_offloadFiles)
                {
                    // Finished is reset before enqueuing, so ProcessOffloadThread cannot see the
                    // queue as drained between the dequeue and this re-queue.
                    m_finishedSendingOffloadFilesEvent.Reset();
                    m_offloadFiles.Enqueue(offloadFile);
                }
            }
            else
            {
                m_messageManager.PostWarning(LogSourceName, message + ". Offload will stop.");
            }
        }

        /// <summary>
        ///     Called when a BinaryFileWriter is done writing its file.
        /// </summary>
        /// <param name="writerContext"></param>
        /// <param name="header"></param>
        private void FinishOffloadFileProcessing(FileWriterContext writerContext, OffloadHeader header)
        {
            // Always closed with its header. For file offload that closed file is the final
            // product and nothing is queued.
            writerContext.Close(header);

            if (writerContext.OffloadType != OffloadType.LiveTransfer)
            {
                // No connection with the server, do not proceed
                return;
            }

            // Past the cap, new files are still written but not queued; they stay on disk for a
            // later run's folder scan.
            if (m_currentWcfFailures >= WcfMaxAttempts)
            {
                // The maximum number of attempts has been reached. Don't queue more files.
                return;
            }

            lock (m_offloadFiles)
            {
                // A path already in the queue is not added twice. Finished is reset before the
                // new-file event, so the sender wakes and ProcessOffloadThread keeps waiting until
                // this file is handled.
                if (!m_offloadFiles.Contains(writerContext.FilePath))
                {
                    m_messageManager.PostInfo(LogSourceName, "Queueing '{0}' offload file '{1}' with {2} events from {3} to {4}",
                                                                   header.DataType, writerContext.FilePath, header.NumberOfEvents,
                                                                   header.FirstEvent.ToString("yyyy-MM-dd HH:mm:ss.fff"),
                                                                   header.LastEvent.ToString("yyyy-MM-dd HH:mm:ss.fff"));

                    m_offloadFiles.Enqueue(writerContext.FilePath);
                    m_finishedSendingOffloadFilesEvent.Reset();
                    m_newOffloadFileEvent.Set();
                }
            }
        }

        /// <summary>
        ///     Process the last offload data.
        /// </summary>
        /// <param name="offloadStatus">Last offload status</param>
        /// <param name="timestamp"></param>
        private void HandleLastOffloadChanged(OffloadStatusType offloadStatus, DateTime timestamp)
        {
            // Idle leaves the result time and status untouched, so after ExitOffload returns to
            // Idle the diagnostic still shows, for example, Completed with its time.
            string timestampString = string.Format(CultureInfo.CurrentCulture, DateOutputFormat, timestamp);
            if (offloadStatus != OffloadStatusType.None)
            {
                m_lastOffloadStatusType = offloadStatus;
                m_lastOffloadResultTime = timestampString;
            }

            // Check the new status.
            switch (offloadStatus)
            {
                case OffloadStatusType.Started:
                    LastStartedOffload = timestampString;
                    break;

                case OffloadStatusType.Succeeded:
                    LastSucceededOffload = timestampString;
                    break;

                case OffloadStatusType.Failed:
                    LastFailedOffload = timestampString;
                    break;

                case OffloadStatusType.Cancelled:
                    LastCancelledOffload = timestampString;

                    // For server offload, cancelling drops every queued path and sets finished, so
                    // waits in ProcessOffloadThread and WaitForFreeDiskSpace return at once. The
                    // files themselves stay on disk.
                    if (m_offloadType == OffloadType.LiveTransfer)
                    {
                        lock (m_offloadFiles)
                        {
                            m_offloadFiles.Clear();
                        }

                        m_finishedSendingOffloadFilesEvent.Set();
                    }
                    break;

                case OffloadStatusType.None:
                    break;

                default:
                    throw new ArgumentException($"Unknown offload status : {offloadStatus}", nameof(offloadStatus));
            }

            // Raised for every change, Idle included. The first diagnostic in the list is the
            // connection entry.
            DiagnosticStateChanged?.RaiseWithExceptionHandling(this, new EventArgs<Diagnostic>(Diagnostics.First()));
        }

        /// <summary>
        ///     Is there an offload queue with files that needs to be processed?
        /// </summary>
        /// <returns>True if yes, False if not.</returns>
        private bool IsIncompleteOffload()
        {
            // Only server offload leaves queue files behind, so file offload always reports false.
            return m_offloadType == OffloadType.LiveTransfer && Directory.GetFiles(OffloadFolder, "*.offload").Any();
        }

        /// <summary>
        ///     Indicates whether the adapter is connected with the security center or not.
        /// </summary>
        private bool IsConnectedWithSecurityCenter => m_liveAdapter?.SecurityCenterClient?.IsConnected == true;

        /// <summary>
        ///     Indicates whether the current file writer should allow a disk full retry or not.
        ///     Disk full retry is only available for legacy file writer (e.g. binary file format).
        /// </summary>
        /// <param name="writerType">Indicates the file writer type.</param>
        /// <returns>True if retry is allowed.</returns>
        private bool IsDiskFullRetryAllowed(FileWriterType writerType)
        {
            //Only allow file writer type legacy for the moment.
            //Retry will be only applicable only if offload thread is running and files sent to SC for processing are valid.
            //Otherwise (thread not running, offload cancel, error sending files to SC) will not attempt to recreate the offloadfiles.

            bool diskFullErrorRetryFlag = !m_disposed &&
                m_offloadType == OffloadType.LiveTransfer &&
                writerType == FileWriterType.Legacy;

            // Retry needs a live sender, because only it frees space by uploading and deleting
            // files. The thread is created with IsBackground, so a live sender reports the
            // Background flag. A null thread counts as Unstarted and disallows retry.
            if (diskFullErrorRetryFlag)
            {
                //Check if the thread running to process the OffloadFiles
                ThreadState threadState = m_threadSendOffloadData?.ThreadState ?? ThreadState.Unstarted;
                diskFullErrorRetryFlag = threadState.HasFlag(ThreadState.Background) || threadState == ThreadState.Running;
            }

            if (diskFullErrorRetryFlag)
            {
                // Also requires outstanding work on the sender side and no error signalled. With
                // an empty queue and finished set, waiting could not free any space, so the
                // disk-full exception propagates instead.
                lock (m_offloadFiles)
                {
                    //Check if there are still offload files to send and no error.
                    diskFullErrorRetryFlag = (m_offloadFiles.Any() || !m_finishedSendingOffloadFilesEvent.IsSet) &&
                        !m_errorSendingOffloadFilesEvent.IsSet;
                }
            }

            m_messageManager.PostDebugInfo(LogSourceName, $@"Method '{nameof(OffloadAdapter)}.{nameof(IsDiskFullRetryAllowed)}' returns {diskFullErrorRetryFlag}.");

            return diskFullErrorRetryFlag;
        }

        /// <summary>
        ///     Loads diagnostics persisted to disk
        /// </summary>
        private void LoadDiagnostics()
        {
            // Called once from the constructor. A missing file or node means no history, and any
            // read or parse error is only logged, leaving the fields empty.
            string diagnosticsFileName = DiagnosticsFileName;

            try
            {
                if (!File.Exists(diagnosticsFileName))
                {
                    return;
                }

                // Read diagnostics from file
                var diagnosticsDocument = new XmlDocument();
                diagnosticsDocument.Load(diagnosticsFileName);

                XmlNode offloadNode = diagnosticsDocument.SelectSingleNode("//QualaZo.Mobile.Offload");
                if (offloadNode == null)
                {
                    return;
                }

                // Each attribute found is assigned through its property, which rewrites the file,
                // and then offered to UpdateLastOffloadInfos, which keeps the status with the
                // latest time. For example, LastStarted at 10:00 and LastFailed at 10:05 show
                // Failed. On equal times the earlier attribute wins.
                foreach (XmlNode categoryNode in offloadNode.ChildNodes)
                {
                    if (categoryNode.Name != @"Diagnostics")
                    {
                        continue;
                    }

                    foreach (XmlNode diagnosticsNode in categoryNode.ChildNodes)
                    {
                        if (diagnosticsNode.Name != LogSourceName || diagnosticsNode.Attributes == null)
                        {
                            continue;
                        }

                        XmlAttribute lastStartedAttribute = diagnosticsNode.Attributes[@"LastStarted"];
                        if (lastStartedAttribute != null)
                        {
                            LastStartedOffload = lastStartedAttribute.Value;
                            UpdateLastOffloadInfos(LastStartedOffload, OffloadStatusType.Started);
                        }

                        XmlAttribute lastSucceededAttribute = diagnosticsNode.Attributes[@"LastSucceeded"];
                        if (lastSucceededAttribute != null)
                        {
                            LastSucceededOffload = lastSucceededAttribute.Value;
                            UpdateLastOffloadInfos(LastSucceededOffload, OffloadStatusType.Succeeded);
                        }

                        XmlAttribute lastFailedAttribute = diagnosticsNode.Attributes[@"LastFailed"];
                        if (lastFailedAttribute != null)
                        {
                            LastFailedOffload = lastFailedAttribute.Value;
                            UpdateLastOffloadInfos(LastFailedOffload, OffloadStatusType.Failed);
                        }

                        XmlAttribute lastCancelledAttribute = diagnosticsNode.Attributes[@"LastCancelled"];
                        if (lastCancelledAttribute != null)
                        {
                            LastCancelledOffload = lastCancelledAttribute.Value;
                            UpdateLastOffloadInfos(LastCancelledOffload, OffloadStatusType.Cancelled);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                m_messageManager.PostWarning(InitializationSourceName, $"Problem encountered while reloading diagnostics from file '{diagnosticsFileName}'.", e);
            }
        }

        /// <summary>
        ///     Offload the hits.
        /// </summary>
        /// <param name="writerContext"></param>
        /// <param name="cancellationToken"></param>
        private int OffloadHitsData(FileWriterContext writerContext, CancellationToken cancellationToken)
        {
            if (!OffloadHitsEnabled)
            {
                return 0;
            }

            // Counts events already written into closed files and survives a disk-full retry. It
            // is the resume point for the skip logic below.
            int totalEvents = 0;
            bool retry;
            do
            {
                retry = false;
                try
                {
                    // The first file is opened before the query, so an open failure or a
                    // cancellation happens before any database read.
                    writerContext.Open(LicensePlateManagement.Common.Enumerations.OffloadDataType.Hit);
                    cancellationToken.ThrowIfCancellationRequested();

                    var eventsBatch = 0;
                    var skippedEvents = 0;
                    var firstEvent = DateTime.MinValue;
                    var lastEvent = default(DateTime);
                    // writerContext.LastOffload is null unless incremental offload is configured.
                    // A null result is treated as a database error and fails the run.
                    var hits = m_databaseInterop.GetAllHits(writerContext.PatrollerInfo.PatrollerId, writerContext.LastOffload);
                    if (hits == null)
                    {
                        throw new Exception("Database error while retrieving hits.");
                    }

                    // The result is disposed only if it implements IDisposable. For a plain
                    // collection the cast yields null and using does nothing.
                    using (hits as IDisposable)
                    {
                        foreach (HitData hitData in hits)
                        {
                            cancellationToken.ThrowIfCancellationRequested();
                            lastEvent = hitData.TimestampUtc;

                            // Marks the first hit of the current file in query order. It is reset
                            // after each file closes, so each header covers only its own hits.
                            if (firstEvent == DateTime.MinValue)
                                firstEvent = lastEvent;

                            // When we reopen the reader after free space is available, we need to restart at the last offloaded position.
                            if (skippedEvents < totalEvents)
                            {
                                // After a disk-full retry the query restarts from the beginning.
                                // With two closed files of 100 hits each, totalEvents is 200, so
                                // the first 200 hits are skipped and only the aborted file's hits
                                // are written again.
                                skippedEvents += 1;
                                continue;
                            }

                            // Privacy is applied to the in-memory hit just before it is written;
                            // nothing is changed in the database.
                            if (PrivacyDataSettingsHelper.IsDataPrivacyEnabled(PrivacyDataSettings))
                            {
                                bool sendPrivacy = true;
                                if (hitData.HitType == Common.Services.GeneratedProxy.HitType.Hotlist)
                                {
                                    // A Hit-type hit whose hide_OverridePrivacy attribute is true
                                    // is written unchanged. A missing or false value keeps privacy
                                    // on. Any other text makes bool.Parse throw, which fails the
                                    // run.
                                    string overridePrivacy = hitData.AttributesXml.GetAttributeValueByName("hide_OverridePrivacy");
                                    sendPrivacy = string.IsNullOrEmpty(overridePrivacy) || !bool.Parse(overridePrivacy);
                                }

                                if (sendPrivacy)
                                {
                                    if (hitData.Read1 != null)
                                    {
                                        if (PrivacyDataSettings.LicensePlateImage)
                                        {
                                            hitData.Read1.LprImage = null;
                                        }
                                        if (PrivacyDataSettings.ContextImage)
                                        {
                                            hitData.Read1.ContextImage = null;
                                        }
                                        if (PrivacyDataSettings.LicensePlateNumber)
                                        {
                                            hitData.Read1.PlateNumber = hitData.Read1.PlateNumber.ObfuscateString();
                                            hitData.Read1.State = string.Empty;

                                            string matchPlate = hitData.AttributesXml.GetAttributeValueByName("MatchPlate");
                                            hitData.SetAttribute("MatchPlate", matchPlate.ObfuscateString());

                                            string plateState = hitData.AttributesXml.GetAttributeValueByName("PlateState");
                                            if (!string.IsNullOrEmpty(plateState))
                                            {
                                                hitData.SetAttribute("PlateState", string.Empty);
                                            }
                                        }
                                        if (PrivacyDataSettings.TireImage)
                                        {
                                            hitData.Read1.OverviewOrTireImage = null;
                                        }
                                    }

                                    if (hitData.Read2 != null)
                                    {
                                        if (PrivacyDataSettings.LicensePlateImage)
                                        {
                                            hitData.Read2.LprImage = null;
                                        }
                                        if (PrivacyDataSettings.ContextImage)
                                        {
                                            hitData.Read2.ContextImage = null;
                                        }
                                        if (PrivacyDataSettings.LicensePlateNumber)
                                        {
                                            hitData.Read2.PlateNumber = hitData.Read2.PlateNumber.ObfuscateString();
                                            hitData.Read2.State = string.Empty;
                                        }
                                        if (PrivacyDataSettings.TireImage)
                                        {
                                            hitData.Read2.OverviewOrTireImage = null;
                                        }
                                    }
                                }
                            }

                            writerContext.Append(hitData);
                            eventsBatch++;

                            // Time to close a file and start a new one?
                            if (writerContext.LimitReached)
                            {
                                // When the writer reports its limit, the file is closed with a
                                // header describing only this batch and handed to
                                // FinishOffloadFileProcessing for queuing.
                                var header = new OffloadHeader
                                {
                                    DataType = OffloadDataType.Hit,
                                    FirstEvent = firstEvent,
                                    LastEvent = lastEvent,
                                    NumberOfEvents = eventsBatch,
                                    PatrollerInfo = writerContext.PatrollerInfo
                                };

                                FinishOffloadFileProcessing(writerContext, header);

                                // Events count as done only once their file is closed.
                                // skippedEvents is moved up to match, so the skip check stays idle
                                // until a retry restarts the query.
                                totalEvents += eventsBatch;
                                skippedEvents = totalEvents;
                                eventsBatch = 0;

                                // Checked before opening the next file, so a cancel that arrives
                                // here stops at a file boundary.
                                cancellationToken.ThrowIfCancellationRequested();
                                writerContext.Open(LicensePlateManagement.Common.Enumerations.OffloadDataType.Hit);
                                firstEvent = DateTime.MinValue;
                            }
                        }
                    }

                    // Closes the last partial batch. When nothing was appended since the last
                    // open, no header is written here.
                    if (eventsBatch > 0)
                    {
                        // Send what's remaining
                        var header = new OffloadHeader
                        {
                            DataType = OffloadDataType.Hit,
                            FirstEvent = firstEvent,
                            LastEvent = lastEvent,
                            NumberOfEvents = eventsBatch,
                            PatrollerInfo = writerContext.PatrollerInfo
                        };

                        FinishOffloadFileProcessing(writerContext, header);
                        totalEvents += eventsBatch;
                    }
                }
                catch (Exception e) when (e.IsDiskFull() && IsDiskFullRetryAllowed(writerContext.WriterType))
                {
                    // Reached only for a disk-full error that IsDiskFullRetryAllowed accepts. Any
                    // other exception, or a disk-full error without retry, leaves the method and
                    // fails the run.
                    m_messageManager.PostWarning(LogSourceName, "Out of disk space while offloading hits", e);

                    // Abort the current operation
                    writerContext.Abort();

                    // The half-written file is aborted, then generation waits for uploads to free
                    // space. A false result or a cancellation rethrows the original error;
                    // otherwise the loop reopens, queries again and skips totalEvents items.
                    if (!WaitForFreeDiskSpace(cancellationToken) ||
                        cancellationToken.IsCancellationRequested)
                    {
                        throw;
                    }

                    m_messageManager.PostDebugInfo(LogSourceName, "Restart the generation of offload hit data files after an out of disk space error.");
                    retry = true;
                }
            }
            while (retry);

            return totalEvents;
        }

        /// <summary>
        ///     Offload the positions.
        /// </summary>
        /// <returns>The number of position offloaded.</returns>
        private int OffloadPositionsData(FileWriterContext writerContext, CancellationToken cancellationToken)
        {
            // Uses the same batching, skip and disk-full retry scheme as OffloadHitsData, but runs
            // whatever the event-type mask says and asks only for orphan positions.
            int totalEvents = 0;
            bool retry;
            do
            {
                retry = false;
                try
                {
                    writerContext.Open(LicensePlateManagement.Common.Enumerations.OffloadDataType.PatrollerPosition);
                    cancellationToken.ThrowIfCancellationRequested();

                    var eventsBatch = 0;
                    var skippedEvents = 0;
                    var firstEvent = DateTime.MaxValue;
                    var lastEvent = DateTime.MinValue;
                    // Only orphan positions can be fetched with new api 
                    var positions = m_databaseInterop.GetOrphanPositions(writerContext.PatrollerInfo.PatrollerId, writerContext.LastOffload);
                    if (positions == null)
                    {
                        throw new Exception("Database error while retrieving positions.");
                    }

                    using (positions as IDisposable)
                    {
                        // Items are enumerated through writerContext.GetPositions, each typed as
                        // the proxy PositionData.
                        foreach (Common.Services.GeneratedProxy.PositionData position in writerContext.GetPositions(positions))
                        {
                            cancellationToken.ThrowIfCancellationRequested();

                            // Earliest and latest timestamps are tracked instead of first and
                            // last. They are not reset after a file closes, so a later header's
                            // range starts at the earliest position seen since the query was
                            // opened.
                            if (position.TimestampUtc < firstEvent)
                                firstEvent = position.TimestampUtc;

                            if (position.TimestampUtc > lastEvent)
                                lastEvent = position.TimestampUtc;

                            // When we reopen the reader after free space is available, we need to restart at the last offloaded position.
                            if (skippedEvents < totalEvents)
                            {
                                skippedEvents += 1;
                                continue;
                            }

                            writerContext.Append(position);
                            eventsBatch++;

                            // Time to close a file and start a new one?
                            if (writerContext.LimitReached)
                            {
                                var header = new OffloadHeader
                                {
                                    DataType = OffloadDataType.PatrollerPosition,
                                    FirstEvent = firstEvent,
                                    LastEvent = lastEvent,
                                    NumberOfEvents = eventsBatch,
                                    PatrollerInfo = writerContext.PatrollerInfo
                                };

                                FinishOffloadFileProcessing(writerContext, header);

                                totalEvents += eventsBatch;
                                skippedEvents = totalEvents;
                                eventsBatch = 0;

                                // Unlike the hits loop, no cancellation check comes before
                                // reopening; the next item's check stops the loop.
                                writerContext.Open(LicensePlateManagement.Common.Enumerations.OffloadDataType.PatrollerPosition);
                            }
                        }
                    }

                    // Closes the last partial batch of positions, if any were appended since the
                    // last open.
                    if (eventsBatch > 0)
                    {
                        // Send what's remaining
                        var header = new OffloadHeader
                        {
                            DataType = OffloadDataType.PatrollerPosition,
                            FirstEvent = firstEvent,
                            LastEvent = lastEvent,
                            NumberOfEvents = eventsBatch,
                            PatrollerInfo = writerContext.PatrollerInfo
                        };

                        FinishOffloadFileProcessing(writerContext, header);
                        totalEvents += eventsBatch;
                    }
                }
                catch (Exception e) when (e.IsDiskFull() && IsDiskFullRetryAllowed(writerContext.WriterType))
                {
                    m_messageManager.PostWarning(LogSourceName, "Out of disk space while offloading positions.", e);

                    // Abort the current operation
                    writerContext.Abort();

                    if (!WaitForFreeDiskSpace(cancellationToken) ||
                        cancellationToken.IsCancellationRequested)
                    {
                        throw;
                    }

                    m_messageManager.PostDebugInfo(LogSourceName, "Restart the generation of offload position data files after an out of disk space error.");
                    retry = true;
                }
            }
            while (retry);

            return totalEvents;
        }

        /// <summary>
        ///     Offload the reads.
        /// </summary>
        /// <returns>The number of read offloaded.</returns>
        private int OffloadReadsData(FileWriterContext writerContext, CancellationToken cancellationToken)
        {
            // Follows the same batching, skip and disk-full retry scheme as the other data
            // methods.
            int totalEvents = 0;
            bool retry;
            do
            {
                retry = false;
                // Starts as an empty list, so with reads disabled the loop runs zero times and the
                // using statement disposes nothing.
                IEnumerable<PatrollerReadData> reads = new List<PatrollerReadData>();
                try
                {
                    writerContext.Open(LicensePlateManagement.Common.Enumerations.OffloadDataType.Read);
                    cancellationToken.ThrowIfCancellationRequested();

                    var eventsBatch = 0;
                    var skippedEvents = 0;
                    var firstEvent = DateTime.MaxValue;
                    var lastEvent = DateTime.MinValue;
                    try
                    {
                        //Only orphan reads can be fetched with new api 
                        if (OffloadReadsEnabled)
                        {
                            // Asks for reads since the last offload, including all images when the
                            // setting says so, and only orphan reads whenever hits are also
                            // offloaded.
                            reads = m_databaseInterop.GetReads(writerContext.PatrollerInfo.PatrollerId, writerContext.LastOffload,
                                SettingsManager.SettingOffloadIncludesAllImages, OrphanReadsOnly);
                            if (reads == null)
                            {
                                throw new Exception("Database error while retrieving reads.");
                            }
                        }

                        using (reads as IDisposable)
                        {
                            cancellationToken.ThrowIfCancellationRequested();
                            foreach (PatrollerReadData readData in writerContext.GetReads(reads))
                            {
                                cancellationToken.ThrowIfCancellationRequested();

                                if (readData.TimestampUtc < firstEvent)
                                    firstEvent = readData.TimestampUtc;

                                if (readData.TimestampUtc > lastEvent)
                                    lastEvent = readData.TimestampUtc;

                                // When we reopen the reader after free space is available, we need to restart at the last offloaded position.
                                if (skippedEvents < totalEvents)
                                {
                                    skippedEvents += 1;
                                    continue;
                                }

                                // Applies the same privacy settings as for hits directly to the
                                // read; reads have no attributes to rewrite.
                                if (PrivacyDataSettingsHelper.IsDataPrivacyEnabled(PrivacyDataSettings))
                                {
                                    if (PrivacyDataSettings.LicensePlateImage)
                                    {
                                        readData.LprImage = null;
                                    }
                                    if (PrivacyDataSettings.ContextImage)
                                    {
                                        readData.ContextImage = null;
                                    }
                                    if (PrivacyDataSettings.LicensePlateNumber)
                                    {
                                        readData.PlateNumber = readData.PlateNumber.ObfuscateString();
                                        readData.State = string.Empty;
                                    }
                                    if (PrivacyDataSettings.TireImage)
                                    {
                                        readData.OverviewOrTireImage = null;
                                    }
                                }

                                writerContext.Append(readData);
                                eventsBatch++;

                                // Time to close a file and start a new one?
                                if (writerContext.LimitReached)
                                {
                                    var header = new OffloadHeader
                                    {
                                        DataType = OffloadDataType.Read,
                                        FirstEvent = firstEvent,
                                        LastEvent = lastEvent,
                                        NumberOfEvents = eventsBatch,
                                        PatrollerInfo = writerContext.PatrollerInfo
                                    };

                                    FinishOffloadFileProcessing(writerContext, header);

                                    totalEvents += eventsBatch;
                                    skippedEvents = totalEvents;
                                    eventsBatch = 0;

                                    writerContext.Open(LicensePlateManagement.Common.Enumerations.OffloadDataType.Read);
                                }
                            }
                        }
                    }
                    catch (SqlException e)
                    {
                        // A SQL error while reading fails the run, so the last offload time is
                        // kept and the next incremental run sends again the reads not read here.
                        m_messageManager.PostInfo(LogSourceName, e.Message);
                        throw;
                    }

                    if (eventsBatch > 0)
                    {
                        // Send what's remaining
                        var header = new OffloadHeader
                        {
                            DataType = OffloadDataType.Read,
                            FirstEvent = firstEvent,
                            LastEvent = lastEvent,
                            NumberOfEvents = eventsBatch,
                            PatrollerInfo = writerContext.PatrollerInfo
                        };

                        FinishOffloadFileProcessing(writerContext, header);

                        totalEvents += eventsBatch;
                    }
                }
                catch (Exception e) when (e.IsDiskFull() && IsDiskFullRetryAllowed(writerContext.WriterType))
                {
                    m_messageManager.PostWarning(LogSourceName, "Out of disk space while offloading reads", e);

                    // Abort the current operation
                    writerContext.Abort();

                    if (!WaitForFreeDiskSpace(cancellationToken) ||
                        cancellationToken.IsCancellationRequested)
                    {
                        throw;
                    }

                    m_messageManager.PostDebugInfo(LogSourceName, "Restart the generation of offload read data files after an out of disk space error.");
                    retry = true;
                }
            }
            while (retry);

            return totalEvents;
        }

        /// <summary>
        ///     Offload the user activities.
        /// </summary>
        /// <returns>The number of user activities offloaded.</returns>
        private int OffloadUserActivityData(FileWriterContext writerContext, CancellationToken cancellationToken)
        {
            // Uses the same batching, skip and disk-full retry scheme, over the user login
            // sessions.
            int totalEvents = 0;
            bool retry;
            do
            {
                retry = false;
                try
                {
                    writerContext.Open(OffloadDataType.UserLogin);
                    cancellationToken.ThrowIfCancellationRequested();

                    var eventsBatch = 0;
                    var skippedEvents = 0;
                    var firstEvent = DateTime.MaxValue;
                    var lastEvent = DateTime.MinValue;
                    var userActivities = m_databaseInterop.GetAllUserActivity(writerContext.PatrollerInfo.PatrollerId, writerContext.LastOffload);
                    if (userActivities == null)
                    {
                        throw new Exception("Database error while retrieving user activities.");
                    }

                    using (userActivities as IDisposable)
                    {
                        foreach (UserLoginData activity in userActivities)
                        {
                            cancellationToken.ThrowIfCancellationRequested();

                            // firstEvent is the earliest login and lastEvent the latest logout
                            // over all sessions read in this pass.
                            if (activity.LoginTimestampUtc < firstEvent)
                                firstEvent = activity.LoginTimestampUtc;

                            // A session still open has no logout time. The item is stamped with
                            // the current UTC time, so the header's last event reaches now.
                            if (activity.LogoutTimestampUtc == null)
                                activity.LogoutTimestampUtc = DateTime.UtcNow;

                            if(activity.LogoutTimestampUtc.Value > lastEvent)
                                lastEvent = activity.LogoutTimestampUtc.Value;

                            // When we reopen the reader after free space is available, we need to restart at the last offloaded position.
                            if (skippedEvents < totalEvents)
                            {
                                skippedEvents += 1;
                                continue;
                            }

                            writerContext.Append(activity);
                            eventsBatch++;

                            // Time to close a file and start a new one?
                            if (writerContext.LimitReached)
                            {
                                var header = new OffloadHeader
                                {
                                    DataType = OffloadDataType.UserLogin,
                                    FirstEvent = firstEvent,
                                    LastEvent = lastEvent,
                                    NumberOfEvents = eventsBatch,
                                    PatrollerInfo = writerContext.PatrollerInfo
                                };

                                FinishOffloadFileProcessing(writerContext, header);

                                totalEvents += eventsBatch;
                                skippedEvents = totalEvents;
                                eventsBatch = 0;

                                writerContext.Open(OffloadDataType.UserLogin);
                            }
                        }
                    }

                    // Closes the last partial batch of sessions, if any were appended since the
                    // last open.
                    if (eventsBatch > 0)
                    {
                        // Send what's remaining
                        var header = new OffloadHeader
                        {
                            DataType = OffloadDataType.UserLogin,
                            FirstEvent = firstEvent,
                            LastEvent = lastEvent,
                            NumberOfEvents = eventsBatch,
                            PatrollerInfo = writerContext.PatrollerInfo
                        };

                        FinishOffloadFileProcessing(writerContext, header);
                        totalEvents += eventsBatch;
                    }
                }
                catch (Exception e) when (e.IsDiskFull() && IsDiskFullRetryAllowed(writerContext.WriterType))
                {
                    m_messageManager.PostWarning(LogSourceName, "Out of disk space while offloading user activities", e);

                    // Abort the current operation
                    writerContext.Abort();

                    if (!WaitForFreeDiskSpace(cancellationToken) ||
                        cancellationToken.IsCancellationRequested)
                    {
                        throw;
                    }

                    m_messageManager.PostDebugInfo(LogSourceName, "Restart the generation of offload user activities data files after an out of disk space error.");
                    retry = true;
                }
            }
            while (retry);

            return totalEvents;
        }

        /// <summary>
        ///     Thread used to process the offload.
        /// </summary>
        /// <param name="offloadType">The type of the agent used to offload.</param>
        /// <param name="actionAfterOffload">The action to run after the offload.</param>
        /// <param name="continueAfterError">If true, try again upon error</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        private void ProcessOffloadThread(OffloadType offloadType, OffloadExitType actionAfterOffload, bool continueAfterError, CancellationToken cancellationToken)
        {
            try
            {
                // Checked inside the task, so an unavailable offload still goes through the Failed
                // path and ExitOffload instead of failing the Offload call.
                if (!OffloadAvailable)
                {
                    throw new InvalidOperationException("Offload is not available.");
                }

                m_messageManager.PostInfo(LogSourceName, "Starting Offload(" + offloadType + ", " + actionAfterOffload + ", " + continueAfterError + ").");

                DeleteTemporaryOffloadFiles();

                // If the thread offload to server, ensure that all the offloaded files are on the server.
                if (offloadType == OffloadType.LiveTransfer)
                {
                    // Resetting the count releases a sender still waiting in
                    // SignalErrorAndWaitForAck from a previous run.
                    m_currentWcfFailures = 0;

                    //Reset event signaling error sending offload files
                    lock (m_offloadFiles)
                    {
                        // Clears any error left from a previous run. With an empty queue, finished
                        // is set so a run with nothing to send does not wait. If files are queued
                        // but the sender had marked itself finished, it is woken to resume.
                        m_errorSendingOffloadFilesEvent.Reset();

                        //No pending files, signal end of transmission queue.
                        if (!m_offloadFiles.Any())
                        {
                            m_finishedSendingOffloadFilesEvent.Set();
                        }
                        // Reset event signaling end of transmission queue and restart transfer thread if queue stopped transmitting.
                        else if (m_finishedSendingOffloadFilesEvent.IsSet)
                        {
                            m_finishedSendingOffloadFilesEvent.Reset();
                            m_newOffloadFileEvent.Set();
                        }
                    }

                    //Check for unfinished offload files. We cannot continue offloading until they are all transmitted.
                    var offloadFiles = Directory.GetFiles(OffloadFolder, "*.offload");
                    // Files left on disk by earlier runs, including ones dropped after the failure
                    // cap, are queued before any new data, so they are sent first. Paths already
                    // queued are not added twice.
                    var foundOffloadedFiles = false;
                    lock (m_offloadFiles)
                    {
                        m_messageManager.PostInfo(LogSourceName, "Queueing " + offloadFiles.Length + " existing file(s) to offload first.");

                        foreach (var offloadFile in offloadFiles)
                        {
                            //Only queue files that are not already queued.
                            if (!m_offloadFiles.Contains(offloadFile))
                            {
                                m_finishedSendingOffloadFilesEvent.Reset();
                                m_offloadFiles.Enqueue(offloadFile);
                                foundOffloadedFiles = true;
                            }
                        }
                    }

                    //Signal transfer thread
                    if (foundOffloadedFiles)
                    {
                        m_newOffloadFileEvent.Set();
                    }
                }

                // Tire imaging is told to save before any data is read; ExitOffload later tells it
                // the offload finished.
                m_immAdapter?.TireImagingWorkflow?.StartSavingBeforeOffload();

                cancellationToken.ThrowIfCancellationRequested();

                // Fetch last offload time
                DateTime? lastOffload = null;

                // Without incremental mode lastOffload stays null, and the data methods pass that
                // null on to the database queries.
                if (SettingsManager.SettingIsOffloadIncremental)
                {
                    lastOffload = m_databaseInterop.GetLastOffloadTime();
                }

                // Captured before any data is read. On success this time, not the end time,
                // becomes the new last offload time.
                var offloadTime = DateTime.Now;

                var units = m_databaseInterop.GetAllUnits();
                if (units == null)
                {
                    throw new Exception("Database error while retrieving units.");
                }

                // Each unit gets its own writer context, and its hits, reads, positions and user
                // activity are written in that order. A cancellation between any two steps stops
                // the whole run.
                foreach (PatrollerInfo patrollerInfo in units)
                {
                    m_messageManager.PostInfo(LogSourceName, "Queueing offload files for Patroller '" + patrollerInfo.PatrollerName + "'");

                    patrollerInfo.MachineName = Environment.MachineName.ToUpper();
                    patrollerInfo.PrivacySettings = PrivacyDataSettings;
                    patrollerInfo.LastPatrollerNameUpdated = QualazoServices.Get<IConfigurationService>().ClientSideLastWrite;

                    // XML files are written only for a standalone unit configured for file
                    // offload. Every other case, including all server offloads, uses the Legacy
                    // writer, the only type that may retry after a full disk.
                    FileWriterType writerType = SettingsManager.IsStandalone && SettingsManager.SettingOffloadType == OffloadType.LocalFile ? FileWriterType.Xml : FileWriterType.Legacy;
                    if (writerType == FileWriterType.Xml && PrivacyDataSettingsHelper.IsDataPrivacyEnabled(PrivacyDataSettings))
                    {
                        m_messageManager.PostWarning(LogSourceName, "Privacy is enabled. Some images may not be available in the offload.");
                    }

                    using (var writerContext = new FileWriterContext(writerType, patrollerInfo, offloadType, m_fileWriterFactory))
                    {
                        writerContext.LastOffload = lastOffload;

                        cancellationToken.ThrowIfCancellationRequested();
                        int hitsCount = OffloadHitsData(writerContext, cancellationToken);

                        cancellationToken.ThrowIfCancellationRequested();
                        int readsCount = OffloadReadsData(writerContext, cancellationToken);

                        cancellationToken.ThrowIfCancellationRequested();
                        int positionsCount = OffloadPositionsData(writerContext, cancellationToken);

                        cancellationToken.ThrowIfCancellationRequested();
                        int activityCount = OffloadUserActivityData(writerContext, cancellationToken);

                        m_messageManager.PostInfo(LogSourceName, $"These events were queued for offload: {readsCount} read(s), {hitsCount} hit(s), {positionsCount} position(s), {activityCount} activities for Patroller '{patrollerInfo.PatrollerName}'");
                    }
                }

                if (offloadType == OffloadType.LiveTransfer)
                {
                    m_messageManager.PostInfo(LogSourceName, "Waiting for offloaded files transmission to finish.");

                    // Index 0 is the error event, 1 finished and 2 cancellation; only 1 counts as
                    // a completed transmission. Without a sender thread nothing drains the queue, so
                    // files still queued take the error path at once instead of a wait without end.
                    var waitResult = m_threadSendOffloadData == null && !m_finishedSendingOffloadFilesEvent.IsSet ? 0 : WaitHandle.WaitAny(new WaitHandle[] { m_errorSendingOffloadFilesEvent.WaitHandle, m_finishedSendingOffloadFilesEvent.WaitHandle, cancellationToken.WaitHandle });
                    if (waitResult != 1)
                    {
                        //Reset event signaling end of transmission queue in case there were files to be transmitted. Should not occur in normal transaction.
                        lock (m_offloadFiles)
                        {
                            if (m_offloadFiles.Any())
                            {
                                m_messageManager.PostInfo(LogSourceName, $"Leaving {m_offloadFiles.Count} offloaded files untransmitted. Will be reconsidered at next offload.");
                                m_offloadFiles.Clear();
                            }
                        }

                        //Reset counter after abnormal transmission.
                        m_currentWcfFailures = 0;

                        // A transmission error always fails the run. A cancellation fails it too
                        // unless the status has already become Cancelled.
                        if (waitResult == 0 || OffloadStatus != OffloadStatusType.Cancelled)
                        {
                            OffloadStatus = OffloadStatusType.Failed;
                            m_messageManager.PostError(LogSourceName, "Offload failed: Connection to server lost.");
                        }
                    }
                    else
                    {
                        m_messageManager.PostInfo(LogSourceName, "Live transmission of offloaded files terminated successfully.");
                    }
                }

                // No errors during offloadning.
                if (OffloadStatus != OffloadStatusType.Started)
                {
                    // Failed or cancelled runs return here without updating the last offload time,
                    // so the next incremental run starts from the same point. The finally block
                    // still picks the exit action.
                    return;
                }
                //
                // Save the offload time in the database
                //
                m_databaseInterop.UpdateLastOffloadTime(offloadTime);

                var ltoZone = m_zoneProvider?.GetPreferredLongTermOvertimeZone();
                // Evaluated only after a successful run; the result is exposed through
                // IsContainingLtoReads.
                IsContainingLtoReads = ltoZone != null && m_databaseInterop.IsContainingLtoReads(ltoZone.Name);

                OffloadStatus = OffloadStatusType.Succeeded;

                // We successfully completed offload operation changes clearing the flag since allow user to launch without prompt
                PendingOffloadDetectedAtStartup = false;
            }
            catch (OperationCanceledException) when (cancellationToken.IsCancellationRequested)
            {
                // Only a cancellation of this run's token lands here. An
                // OperationCanceledException for any other reason reaches the general catch and
                // fails the run.
                if (OffloadStatus == OffloadStatusType.Started)
                {
                    OffloadStatus = OffloadStatusType.Cancelled;
                }

                m_messageManager.PostDebugInfo(LogSourceName, "Thread 'ProcessOffloadThread' canceled.");
            }
            catch (OutOfMemoryException oex)
            {
                // Logged and marked Failed, then rethrown so the task faults. The finally block
                // still runs first, and WaitOffloadTaskCompletion reports the fault later.
                m_messageManager.PostError(LogSourceName, oex.Message, oex);

                // Offload if out of memory exception is throw.
                OffloadStatus = OffloadStatusType.Failed;
                m_lastFailureReason = OffloadFailureReason.GeneralError;

                throw;
            }
            catch (Exception ex)
            {
                m_messageManager.PostError(LogSourceName, ex.Message, ex);

                OffloadStatus = OffloadStatusType.Failed;
                m_lastFailureReason = OffloadFailureReason.GeneralError;
            }
            finally
            {
                // Whatever the outcome, server offload empties the queue and resets the failure
                // count, which also releases a sender waiting in SignalErrorAndWaitForAck. Unsent
                // files stay on disk for the next run.
                if (offloadType == OffloadType.LiveTransfer)
                {
                    lock (m_offloadFiles)
                    {
                        //Purge leftover queued files if any.
                        if (m_offloadFiles.Any())
                        {
                            m_messageManager.PostInfo(LogSourceName, $"Leaving {m_offloadFiles.Count} offloaded files untransmitted. Will be reconsidered at next offload.");
                            m_offloadFiles.Clear();
                        }
                    }

                    m_currentWcfFailures = 0;
                }

                // Ensure noting is offloaded after an error if the action is no close or shutdown.
                if (OffloadStatus == OffloadStatusType.Failed)
                {
                    // After a failure, the requested close or shutdown is kept only with
                    // continueAfterError. It follows a six-second pause that a cancellation cuts
                    // short; otherwise the unit stays running.
                    if (continueAfterError && actionAfterOffload != OffloadExitType.None)
                    {
                        cancellationToken.WaitHandle.WaitOne(6000);
                    }
                    else
                    {
                        actionAfterOffload = OffloadExitType.None;
                    }
                }
                else if (OffloadStatus == OffloadStatusType.Cancelled)
                {
                    // After a cancel the action always ends as None: when this condition is
                    // false, continueAfterError is set and the action already is None.
                    if (!continueAfterError || actionAfterOffload != OffloadExitType.None)
                    {
                        actionAfterOffload = OffloadExitType.None;
                    }
                }

                ExitOffload(actionAfterOffload);
            }
        }

        /// <summary>
        ///     Saves the diagnostics to disk
        /// </summary>
        private void SaveDiagnostics()
        {
            // Builds a new document on every call, with one Offload element whose attributes are
            // the non-empty timestamps. This is the layout LoadDiagnostics searches for.
            string diagnosticsFileName = DiagnosticsFileName;

            try
            {
                var doc = new XmlDocument();
                XmlElement root = doc.CreateElement("configuration");
                doc.AppendChild(root);

                XmlElement offloadNode = doc.CreateElement("QualaZo.Mobile.Offload");
                root.AppendChild(offloadNode);

                var categoryNode = doc.CreateElement("Diagnostics");
                offloadNode.AppendChild(categoryNode);

                var offloadListNode = doc.CreateElement("Offload");
                categoryNode.AppendChild(offloadListNode);

                if (LastStartedOffload != string.Empty)
                {
                    XmlAttribute lastStartedAttribute = doc.CreateAttribute(@"LastStarted");
                    lastStartedAttribute.Value = LastStartedOffload;
                    offloadListNode.Attributes.Append(lastStartedAttribute);
                }

                if (LastSucceededOffload != string.Empty)
                {
                    XmlAttribute lastSucceededAttribute = doc.CreateAttribute(@"LastSucceeded");
                    lastSucceededAttribute.Value = LastSucceededOffload;
                    offloadListNode.Attributes.Append(lastSucceededAttribute);
                }

                if (LastFailedOffload != string.Empty)
                {
                    XmlAttribute lastFailedAttribute = doc.CreateAttribute(@"LastFailed");
                    lastFailedAttribute.Value = LastFailedOffload;
                    offloadListNode.Attributes.Append(lastFailedAttribute);
                }

                if (LastCancelledOffload != string.Empty)
                {
                    XmlAttribute lastCancelledAttribute = doc.CreateAttribute(@"LastCancelled");
                    lastCancelledAttribute.Value = LastCancelledOffload;
                    offloadListNode.Attributes.Append(lastCancelledAttribute);
                }

                // Only keep files that would contain diagnostic info
                if (offloadNode.ChildNodes.Count > 0)
                {
                    // SaveAtomically is given the .new.tmp suffix, the same pattern
                    // DeleteTemporaryOffloadFiles removes from the offload folder. Save errors are
                    // only logged, so losing history never stops an offload.
                    doc.SaveAtomically(diagnosticsFileName, ".new.tmp");
                }
                else
                {
                    FileManager.Delete(diagnosticsFileName);
                }
            }
            catch (Exception e)
            {
                m_messageManager.PostWarning(LogSourceName, $"Problem encountered while saving offload diagnostics to '{diagnosticsFileName}'.", e);
            }
        }

        /// <summary>
        ///     Signal an error, wait for ack or dispose signal to ignore the event.
        /// </summary>
        private void SignalErrorAndWaitForAck()
        {
            // Setting the error event releases ProcessOffloadThread and WaitForFreeDiskSpace. The
            // sender then polls every 500 ms until the offload task or Dispose resets the failure
            // count to zero, or until the disposed event is set.
            m_errorSendingOffloadFilesEvent.Set();
            while (m_currentWcfFailures > 0)
            {
                if (m_disposedEvent.WaitOne(500))
                {
                    break;
                }
            }
        }

        /// <summary>
        ///     Thread that sends generated offload data.
        /// </summary>
        private void SendOffloadDataThread()
        {
            try
            {
                m_messageManager.PostInfo(LogSourceName, "Thread 'SendOffloadDataThread' started.");

                // An exception escaping the loop is logged by the outer catch and ends the thread;
                // the finally block logs the termination in every case.
                if (m_liveAdapter == null)
                {
                    throw new InvalidOperationException("Live adapter is mandatory for thread 'SendOffloadDataThread'.");
                }

                // Each pass either sends one file, handles a failure, or sleeps until a new file
                // arrives or disposal begins.
                while (!m_disposed)
                {
                    // At the cap the warning is posted once: the count is pushed to 21, so later
                    // passes skip it but still wait for the reset in SignalErrorAndWaitForAck.
                    if (m_currentWcfFailures >= WcfMaxAttempts)
                    {
                        if (m_currentWcfFailures == WcfMaxAttempts)
                        {
                            m_messageManager.PostWarning(LogSourceName, "The maximum number of failed WCF transfer attempts has been reached. Aborting transmission of offload files.");
                            m_currentWcfFailures++;
                        }

                        SignalErrorAndWaitForAck();
                    }

                    int offloadFilesEnqueued;

                    lock (m_offloadFiles)
                    {
                        // Retrieve number of offload file waiting to be transmitted.
                        offloadFilesEnqueued = m_offloadFiles.Count;

                        //If no pending files, clear any error condition and reset offload client state.
                        if (offloadFilesEnqueued == 0)
                        {
                            // An empty queue clears the error and marks finished, which is what
                            // ProcessOffloadThread and WaitForFreeDiskSpace wait for.
                            m_errorSendingOffloadFilesEvent.Reset();
                            m_finishedSendingOffloadFilesEvent.Set();
                        }
                    }

                    if (offloadFilesEnqueued > 0)
                    {
                        // After a communication failure the sender pauses 5 seconds, stopping if
                        // disposed, and counts another failure while still disconnected. Starting
                        // from one failure, about 19 more passes of 5 seconds reach the cap of 20.
                        if (m_lastFailureReason == OffloadFailureReason.ConnectionError)
                        {
                            if (m_disposedEvent.WaitOne(DiskSpaceErrorWaitTimeMilliseconds))
                            {
                                // Plugin is shutting down. Don't proceed.
                                break;
                            }

                            // If null connection, send failure back
                            if (!IsConnectedWithSecurityCenter)
                            {
                                m_currentWcfFailures++;
                                continue;
                            }
                            // We are back connected
                            if (m_lastFailureReason == OffloadFailureReason.ConnectionError)
                            {
                                m_messageManager.PostWarning(LogSourceName, "Reconnected to server. Resuming sending files...");
                                m_lastFailureReason = OffloadFailureReason.None;
                            }
                        }
                        else if (!IsConnectedWithSecurityCenter && m_lastFailureReason != OffloadFailureReason.None)
                        {
                            // For a non-communication failure while disconnected, the count rises
                            // with no pause, so the cap is reached after a quick series of passes.
                            m_currentWcfFailures++;
                            continue;
                        }
                        else if (m_lastFailureReason != OffloadFailureReason.None)
                        {
                            // A non-communication failure while connected stops sending until the
                            // count is reset; the queue is left as it is.
                            SignalErrorAndWaitForAck();
                            continue;
                        }

                        //Reset the finished sending event.
                        m_errorSendingOffloadFilesEvent.Reset();
                        // Both events are cleared before a send, so waiters see neither finished
                        // nor error while a file is in flight.
                        m_finishedSendingOffloadFilesEvent.Reset();

                        try
                        {
                            string offloadFile;
                            lock (m_offloadFiles)
                            {
                                // Checked again under the lock because the offload task may have
                                // cleared the queue since the count above. The continue releases
                                // the lock and starts the next pass.
                                offloadFilesEnqueued = m_offloadFiles.Count;
                                if (offloadFilesEnqueued == 0)
                                {
                                    // No more files to offload.
                                    continue;
                                }

                                offloadFile = m_offloadFiles.Dequeue();
                            }

                            // A queued path whose file no longer exists is dropped with a warning
                            // and is not counted as a failure.
                            if (File.Exists(offloadFile))
                            {
                                if (!IsConnectedWithSecurityCenter)
                                {
                                    FileTransmissionFailure(offloadFile, "Connection to server lost (not connected).");
                                    continue;
                                }

                                // Upload the file
                                byte[] buffer = File.ReadAllBytes(offloadFile);
                                // The whole file is read into memory and sent in one call. A false
                                // result counts as a failed attempt, and FileTransmissionFailure
                                // may re-queue the file.
                                if (!m_liveAdapter.SecurityCenterClient.SendOffloadData(buffer))
                                {
                                    FileTransmissionFailure(offloadFile, "Offload of file '" + offloadFile + "' to SC failed.");
                                    continue;
                                }

                                // Successfully uploaded.
                                try
                                {
                                    // The file is deleted only after a successful send. If
                                    // deletion fails it stays on disk, and a later run queues and
                                    // sends it again.
                                    FileManager.Delete(offloadFile);
                                }
                                catch (FileManager.FileManagerException e)
                                {
                                    m_messageManager.PostWarning(LogSourceName, "Cannot delete uploaded offload file '" + offloadFile + "'.", e);
                                }

                                int filesLeft;
                                lock (m_offloadFiles)
                                {
                                    filesLeft = m_offloadFiles.Count;
                                }

                                m_messageManager.PostInfo(LogSourceName,
                                    $"Successfully offloaded file '{offloadFile}' ({buffer.Length} bytes). {filesLeft} files remaining.");

                                // Clear any resident failures.
                                m_currentWcfFailures = 0;
                            }
                            else
                            {
                                // The file does not exist.
                                m_messageManager.PostWarning(LogSourceName, "Queued file '" + offloadFile + "' doesn't exist. Ignored.");
                            }
                        }
                        catch (Exception ex)
                        {
                            // Any other exception for one file, such as a read error, counts as a
                            // failure, sets the reason to Other and signals error. The dequeued
                            // path is not re-queued.
                            m_currentWcfFailures++;

                            m_messageManager.PostError(LogSourceName, "Offload failed. Terminating offload.", ex);
                            m_lastFailureReason = OffloadFailureReason.GeneralError;
                            SignalErrorAndWaitForAck();
                        }
                    }
                    else
                    {
                        // The wait below has no timeout. FinishOffloadFileProcessing and
                        // ProcessOffloadThread set the auto-reset new-file event, and Dispose sets
                        // the disposed event at index 0.
                        m_messageManager.PostInfo(LogSourceName, "All offload files were processed.");

                        // Wait for disposal or wait for new offload file to be ready.
                        if (WaitHandle.WaitAny(new WaitHandle[] { m_disposedEvent, m_newOffloadFileEvent }) == 0)
                        {
                            break;
                        }
                    }
                }
            }
            catch (ThreadAbortException)
            {
                // Adapter might be disposed at the same time.
            }
            catch (Exception ex)
            {
                m_messageManager.PostError(LogSourceName, "Unexpected error in 'SendOffloadDataThread' thread: " + ex.Message + ".", ex);
            }
            finally
            {
                m_messageManager.PostInfo(LogSourceName, "Thread 'SendOffloadDataThread' terminated.");
            }
        }

        /// <summary>
        ///     Update the value of the last offload information.
        /// </summary>
        /// <param name="savedOffloadTime">The saved time of the last offload.</param>
        /// <param name="offloadStatus">The status of the last offload.</param>
        private void UpdateLastOffloadInfos(string savedOffloadTime, OffloadStatusType offloadStatus)
        {
            // Both strings are parsed with the current culture, the culture used to format them. A
            // stored value that fails to parse is ignored.
            DateTime savedTime;
            var timeParsed = DateTime.TryParse(savedOffloadTime, out savedTime);

            DateTime lastTime;
            // If the current result time parses, the stored value replaces it only when strictly
            // newer. Otherwise, for example while it is still empty, any value that parses is
            // taken.
            if (DateTime.TryParse(m_lastOffloadResultTime, out lastTime))
            {
                if (timeParsed && savedTime > lastTime)
                {
                    m_lastOffloadResultTime = string.Format(CultureInfo.CurrentCulture, DateOutputFormat, savedTime);
                    m_lastOffloadStatusType = offloadStatus;
                }
            }
            else if (timeParsed)
            {
                m_lastOffloadResultTime = string.Format(CultureInfo.CurrentCulture, DateOutputFormat, savedTime);
                m_lastOffloadStatusType = offloadStatus;
            }
        }

        /// <summary>
        ///     Waits the for the live offload connection to resume sending files. Warns that connection is lost.
        /// </summary>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns></returns>
        private bool WaitForFreeDiskSpace(CancellationToken cancellationToken)
        {
            // Returns true when generation may retry, either because the queue shrank enough or
            // because finished was set. An error, a cancellation, or five minutes without progress
            // returns false, and the caller rethrows.
            m_messageManager.PostDebugInfo(LogSourceName, "Offload files generation paused: waiting free disk space.");

            int pendingOffloadFiles;
            lock (m_offloadFiles)
            {
                // Snapshot of the queue at the time of the error, used as the baseline for
                // measuring upload progress.
                pendingOffloadFiles = m_offloadFiles.Count;
            }

            var watch = new Stopwatch();
            watch.Start();

            int waitOutcome;
            // Each 5-second timeout triggers a progress check. The loop ends early when finished,
            // error or cancellation is signalled.
            while ((waitOutcome = WaitHandle.WaitAny(
                new WaitHandle[] { m_finishedSendingOffloadFilesEvent.WaitHandle, m_errorSendingOffloadFilesEvent.WaitHandle, cancellationToken.WaitHandle },
                DiskSpaceErrorWaitTimeMilliseconds)) == WaitHandle.WaitTimeout)
            {
                lock (m_offloadFiles)
                {
                    //Resume offload files generation if the SC has sent more than 5 files.
                    if (m_offloadFiles.Count < (pendingOffloadFiles - DiskSpaceErrorRetrySendCount))
                    {
                        m_messageManager.PostDebugInfo(LogSourceName, $"{pendingOffloadFiles - m_offloadFiles.Count} offload files sent: resume offload files generations.");
                        return true;
                    }
                }

                //Timeout accepting files on SC?
                if (watch.ElapsedMilliseconds > DiskSpaceErrorWaitTimeoutMilliseconds)
                {
                    // Elapsed time is checked only after a 5-second timeout, so the real limit can
                    // run a few seconds past 300000 ms.
                    m_messageManager.PostWarning(LogSourceName, $"Timeout while waiting for free disk space. Total wait time {watch.ElapsedMilliseconds} milliseconds.");
                    return false;
                }
            }

            switch (waitOutcome)
            {
                case 0:
                    m_messageManager.PostDebugInfo(LogSourceName, "All offload files sent: resume offload files generation.");
                    break;
                case 1:
                    m_messageManager.PostWarning(LogSourceName, "Waiting for free disk space abandoned because of communication error with remote services.");
                    break;
                case 2:
                    m_messageManager.PostInfo(LogSourceName, "Waiting for free disk space interrupted.");
                    break;
            }

            // Only index 0, finished, lets the caller retry.
            return waitOutcome == 0;
        }

        /// <summary>
        ///     Waits for completion of the offload task.
        /// </summary>
        private void WaitOffloadTaskCompletion()
        {
            // Holds m_offloadThreadLock for the whole wait, so CancelOffload blocks meanwhile. The
            // wait itself has no timeout.
            lock (m_offloadThreadLock)
            {
                try
                {
                    // After the task ends, a status still Ongoing is moved to Idle and tire
                    // imaging is told offloading finished.
                    m_offloadTask?.Wait();

                    if (OffloadStatus == OffloadStatusType.Started)
                    {
                        OffloadStatus = OffloadStatusType.None;

                        m_immAdapter?.TireImagingWorkflow?.FinishOffloading();
                    }
                }
                catch (OperationCanceledException)
                {
                    if (OffloadStatus == OffloadStatusType.Started)
                    {
                        OffloadStatus = OffloadStatusType.Cancelled;

                        m_immAdapter?.TireImagingWorkflow?.FinishOffloading();
                    }

                    m_messageManager.PostDebug(LogSourceName, "Offload processing canceled.");
                }
                catch (Exception e)
                {
                    // Task.Wait wraps task exceptions in an AggregateException, so a faulted task,
                    // including the rethrown OutOfMemoryException, is handled here. An Ongoing
                    // status becomes Failed, and a reason is set if none was recorded.
                    if (OffloadStatus == OffloadStatusType.Started)
                    {
                        OffloadStatus = OffloadStatusType.Failed;

                        m_immAdapter?.TireImagingWorkflow?.FinishOffloading();
                    }

                    if (m_lastFailureReason == OffloadFailureReason.None)
                    {
                        m_lastFailureReason = OffloadFailureReason.GeneralError;
                    }

                    m_messageManager.PostError(LogSourceName, "Offload processing failed.", e);
                }
                finally
                {
                    // Both references are cleared, so the next Offload creates fresh ones and
                    // m_offloadTask?.IsCompleted finds no task.
                    m_cancellationTokenSource?.Dispose();
                    m_offloadTask = null;
                    m_cancellationTokenSource = null;
                }
            }
        }

        #endregion Methods
    }
}
