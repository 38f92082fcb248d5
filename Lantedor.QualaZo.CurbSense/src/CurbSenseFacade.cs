/*
 * Runs the read-upload, evidence and telemetry workflows as one unit and merges the read and
 * evidence upload progress into one value for listeners. Nothing starts in the constructor: each
 * CpvOptionsChanged event from the service passes image, telemetry and read time-to-live settings
 * to the workflows and then calls Enable. Enable subscribes to workflow progress once and starts
 * all three workflows; Disable unsubscribes, stops them and resets progress to zero. Progress
 * updates are stored under m_progressLock and announced through a thread-pool task, with
 * m_isProgressUpdateQueued folding a burst of changes into one queued raise. Each raise also sets
 * the connection state to an upload error while any worker is failing, and clears that same error
 * once none is.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using Lantedor.QualaZo;
using Lantedor.QualaZo.Cloud.Infrastructure.Enumerations;
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Common.Imaging;
using Lantedor.QualaZo.Common.Infrastructure.Extensions.Threading;
using Lantedor.QualaZo.Common.Infrastructure.Providers;
using Lantedor.QualaZo.Common.Timers;
using Lantedor.QualaZo.CurbSense.Client.Generated;
using Lantedor.QualaZo.CurbSense.Entities;
using Lantedor.QualaZo.CurbSense.Events;
using Lantedor.QualaZo.CurbSense.Interfaces;
using Lantedor.QualaZo.CurbSense.ValueObjects;
using Lantedor.QualaZo.CurbSense.Workflows;
using Language = Lantedor.QualaZo.Resource.Strings.Language;

namespace Lantedor.QualaZo.CurbSense
{

    public class CurbSenseFacade : IDisposable, IUploadProgressIndicator
    {
        /// <summary>
        /// Get the upload progress of all concerned modules.
        /// </summary>
        /// <remarks>
        /// Reads + Evidences
        /// </remarks>
        public UploadProgress Progress
        {
            get
            {
                // Both fields are read under the same lock the handlers write them under, so the
                // combined value never mixes an old read progress with a new evidence progress.
                lock (m_progressLock)
                    return UploadProgress.Combine(m_readProgress, m_evidenceProgress);
            }
        }

        public TraceSource CurbSenseLogger { get; }

        public IPatrollerGateway PatrollerGateway
        {
            // Passed straight through to the service on every read.
            get { return m_curbSenseService.PatrollerGateway; }
        }

        /// <summary>
        /// Raised when the overall progress changes.
        /// </summary>
        public event EventHandler<UploadStatusEventArgs> ProgressChanged;

        /// <summary>
        /// Zero progress, used before Enable and after Disable.
        /// </summary>
        private static readonly UploadProgress ProgressNone = new UploadProgress(0, 0, 0, 0);
        /// <summary>
        /// Count of one, so overlapping thread-pool raises run one at a time and their
        /// connection-state checks and event calls don't interleave.
        /// </summary>
        private readonly SemaphoreSlim m_progressEventLock = new SemaphoreSlim(1);

        private readonly ICurbSenseService m_curbSenseService;
        private readonly EvidenceWorkflow m_evidenceWorkflow;

        private readonly ReadUploadWorkflow m_readUploadWorkflow;
        private readonly TelemetryWorkflow m_telemetryWorkflow;
        private bool m_disposed;
        private bool m_enabled;

        /// <summary>
        /// Volatile because it is set on caller threads and cleared on thread-pool threads without
        /// the lock.
        /// </summary>
        private volatile bool m_isProgressUpdateQueued;

        // Progress per services.
        private UploadProgress m_readProgress = ProgressNone;
        private UploadProgress m_evidenceProgress = ProgressNone;
        private readonly object m_progressLock = new object();

        public CurbSenseFacade(CurbSenseContext context)
        {
            Guard.ArgumentNotNull(context, nameof(context));

            CurbSenseLogger = context.Logger;

            CurbSenseLogger.TraceInformation("------------------------------------------------");
            CurbSenseLogger.TraceInformation("Starting CurbSense");
            CurbSenseLogger.TraceInformation("------------------------------------------------");

            m_curbSenseService = context.CurbSenseService;
            // Subscribed before the workflows below are assigned; the handler's null checks cover
            // an options event that arrives before then.
            m_curbSenseService.CpvOptionsChanged += OnCurbSenseService_CpvOptionsChanged;

            m_readUploadWorkflow = new ReadUploadWorkflow(context);

            m_telemetryWorkflow = new TelemetryWorkflow(context, new StandardTimer(), new DateTimeProvider());

            // This timer is given only to the evidence workflow: 10 seconds is 10000 milliseconds,
            // repeating.
            var timer = new StandardTimer
            {
                Interval = TimeSpan.FromSeconds(10).TotalMilliseconds,
                AutoReset = true
            };

            m_evidenceWorkflow = new EvidenceWorkflow(context, timer, new ImageStitcher(MessageManager.This));
        }

        /// <summary>
        /// Repeated calls do nothing. Options are unsubscribed first so a late options event can't
        /// re-enable the workflows, and Disable runs before m_disposed is set because it throws
        /// once that flag is true.
        /// </summary>
        public void Dispose()
        {
            if (m_disposed)
                return;

            m_curbSenseService.CpvOptionsChanged -= OnCurbSenseService_CpvOptionsChanged;

            Disable();

            m_evidenceWorkflow.Dispose();
            m_readUploadWorkflow.Dispose();
            m_telemetryWorkflow.Dispose();

            m_disposed = true;
        }

        /// <summary>
        /// Called when the progress of the evidences uploading has changed.
        /// </summary>
        private void EvidencesWorkflow_ProgressChanged(object sender, UploadStatusEventArgs e)
        {
            // Progress events that arrive after disposal are dropped.
            if (m_disposed)
                return;

            lock (m_progressLock)
                m_evidenceProgress = e.Progress;

            QueueProgressChanged();
        }

        private void OnCurbSenseService_CpvOptionsChanged(object sender, CpvOptions e)
        {
            if (m_disposed)
                return;

            if (m_evidenceWorkflow != null)
                m_evidenceWorkflow.SetImageSettings(e.ImageQualityPercent, e.ImageResolution);

            if (m_telemetryWorkflow != null)
                m_telemetryWorkflow.UpdateTransmissionTimer(e.TelemetryTransmissionInverval);

            if (m_readUploadWorkflow != null)
                m_readUploadWorkflow.ReadsTimeToLive = e.ReadsTimeToLive;

            // The first options event is what starts uploading; each later one reapplies settings
            // and calls Start on every workflow again.
            Enable();
        }

        /// <summary>
        /// Called when the upload status of the reads has changed.
        /// </summary>
        private void ReadWorkflow_ProgressChanged(object sender, UploadStatusEventArgs e)
        {
            if (m_disposed)
                return;

            lock (m_progressLock)
                m_readProgress = e.Progress;

            QueueProgressChanged();
        }

        /// <summary>
        /// Disable the services.
        /// </summary>
        public void Disable()
        {
            if (m_disposed)
                throw new ObjectDisposedException("CurbSenseFacade");

            // Handlers are removed before the workflows stop, so progress they report while
            // stopping is not stored.
            m_readUploadWorkflow.ProgressChanged -= ReadWorkflow_ProgressChanged;
            m_evidenceWorkflow.ProgressChanged -= EvidencesWorkflow_ProgressChanged;

            m_readUploadWorkflow.Stop();
            m_evidenceWorkflow.Stop();
            m_telemetryWorkflow.Stop();

            m_enabled = false;

            lock (m_progressLock)
            {
                m_readProgress = ProgressNone;
                m_evidenceProgress = ProgressNone;
                // Clearing the flag lets the zero-progress raise below be queued even if an
                // earlier raise is still pending.
                m_isProgressUpdateQueued = false;
            }

            QueueProgressChanged();
        }

        /// <summary>
        /// Enable the services and start them.
        /// </summary>
        public void Enable()
        {
            if (m_disposed)
                throw new ObjectDisposedException("CurbSenseFacade");

            // Subscribe to event only once.  
            if (m_enabled == false)
            {
                m_enabled = true;

                m_readUploadWorkflow.ProgressChanged += ReadWorkflow_ProgressChanged;
                m_evidenceWorkflow.ProgressChanged += EvidencesWorkflow_ProgressChanged;

                lock (m_progressLock)
                {
                    m_isProgressUpdateQueued = false;
                    // Seeds from the workflows' current progress instead of zero, so listeners see
                    // existing work as soon as uploads are enabled.
                    m_readProgress = m_readUploadWorkflow.Progress;
                    m_evidenceProgress = m_evidenceWorkflow.Progress;
                }

                QueueProgressChanged();
            }

            m_readUploadWorkflow.Start();
            m_evidenceWorkflow.Start();
            m_telemetryWorkflow.Start();
        }

        /// <summary>
        /// Queue a ProgressChanged event to the thread pool, so as not to block
        /// the caller.
        /// </summary>
        private void QueueProgressChanged()
        {
            if (m_disposed)
                return;

            // A raise is already waiting and will read the latest progress when it runs, so
            // another is not needed.
            if (m_isProgressUpdateQueued)
                return;

            try
            {
                // Set before Task.Run so calls made meanwhile return early; the catch clears it so
                // a failed queue attempt doesn't block later raises.
                m_isProgressUpdateQueued = true;
                Task.Run(RaiseProgressChangedEvent);

            }
            catch (Exception ex)
            {
                m_isProgressUpdateQueued = false;
                CurbSenseLogger.TraceEvent(TraceEventType.Warning, 0, $"{nameof(CurbSenseFacade)} failed to queue progress changed event: {ex.Message}");
                CurbSenseLogger.TraceEvent(TraceEventType.Verbose, 0, "{0} exception details: {1}", nameof(CurbSenseFacade), ex);
            }
        }

        /// <summary>
        /// Apply updates about upload progress combined from all services.
        /// </summary>
        private void RaiseProgressChangedEvent()
        {
            if (m_disposed)
                return;

            try
            {
                // Cleared before progress is read, so a change that lands during this run queues
                // another raise instead of being lost.
                m_isProgressUpdateQueued = false;

                using (m_progressEventLock.SafeWait())
                {
                    // Reading Progress takes m_progressLock, giving one consistent snapshot for
                    // both the error check and the event.
                    var progress = Progress;
                    var connectivityState = m_curbSenseService.State.State;

                    // For example, with 2 failing workers while authenticated and Connected, the
                    // state becomes Error with the CurbSense upload message; when the count
                    // returns to 0 and that same message is still set, it goes back to Connected
                    // with an empty message.
                    if (progress.ErrorWorkerCount > 0)
                    {
                        // Display a connectivity error if connected but an error occurred uploading.
                        if (connectivityState.UserAuthenticationStatus == UserAuthenticationStatus.Authenticated &&
                            connectivityState.ConnectionState == ConnectionState.Connected)
                        {
                            m_curbSenseService.State.SetConnectionState(ConnectionState.Error, Language.STE_MESSAGE_ERROR_CURB_SENSE_UPLOAD);
                        }
                    }
                    else
                    {
                        // Reset the connectivity state if it contains an error from a previous upload error set above.
                        if (connectivityState.UserAuthenticationStatus == UserAuthenticationStatus.Authenticated &&
                            connectivityState.ConnectionState == ConnectionState.Error &&
                            connectivityState.ErrorMessage == Language.STE_MESSAGE_ERROR_CURB_SENSE_UPLOAD)
                        {
                            m_curbSenseService.State.SetConnectionState(ConnectionState.Connected, string.Empty);
                        }
                    }

                    // Report the progress.
                    ProgressChanged?.Invoke(this, new UploadStatusEventArgs(progress));
                }
            }
            catch (Exception ex)
            {
                // Also catches exceptions thrown by ProgressChanged handlers; they are logged and
                // not rethrown because this runs as a fire-and-forget task.
                CurbSenseLogger.TraceEvent(TraceEventType.Error, 0, "An error occurred when notifying the system about progress of the Curb Sense uploads: {0}.\r\nException details: {1}", ex.Message, ex);
            }
        }
    }
}
