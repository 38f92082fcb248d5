using Lantedor.QualaZo.Cloud.Infrastructure.Enumerations;
using Lantedor.QualaZo.Cloud.Infrastructure.Events;
using Lantedor.QualaZo.Common;
using Lantedor.QualaZo.Common.Data;
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Facades;
using Lantedor.QualaZo.DataSharing.Services;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Lantedor.QualaZo.DataSharing.Workflows
{
    /// <summary>
    /// Represents the data-sharing workflow.
    /// </summary>
    internal sealed class UploadWorkflow : IDisposable
    {
        /// <summary>
        /// Default <see cref="UploadRetryInterval"/>.
        /// </summary>
        private static readonly TimeSpan DefaultUploadRetryInterval = TimeSpan.FromSeconds(30);

        private readonly ReadsMonitor m_readsMonitor;
        private readonly UploadReadTask m_uploadReadTask;
        private readonly UploadTireImagesTask m_uploadTireImagesTask;
        private readonly IDatabaseProvider m_databaseProvider;
        private readonly IDataSharingService m_dataSharingService;
        private readonly object m_resumedSyncRoot = new object();
        private readonly Guid m_patrollerId;
        /// <summary>
        /// Static, so the retry interval is shared by every UploadWorkflow instance in the process.
        /// </summary>
        private static TimeSpan s_uploadRetryInterval;

        /// <summary>
        /// Indicate when the UploadWorkflow is disposed.
        /// </summary>
        private bool m_disposed;

        /// <summary>
        /// True when pending vehicles have been resumed for upload.
        /// We only want the resume to be done once per session.
        /// </summary>
        private bool m_resumed;

        /// <summary>
        /// The static constructor routes the default through the property setter so the same range
        /// check applies to it.
        /// </summary>
        static UploadWorkflow()
        {
            UploadRetryInterval = DefaultUploadRetryInterval;
        }

        /// <summary>
        /// Gets or sets the time to wait before retrying to transmit a read to Cloud Services.
        /// </summary>
        public static TimeSpan UploadRetryInterval
        {
            get { return s_uploadRetryInterval; }
            set
            {
                // Zero is allowed and means retry without waiting; only negative intervals are
                // rejected.
                if (value < TimeSpan.Zero)
                {
                    throw new ArgumentOutOfRangeException(nameof(UploadRetryInterval), value,
                        $"The value can't be lower than 0 second.");
                }

                s_uploadRetryInterval = value;
            }
        }

        /// <summary>
        /// Event raised when the upload is started
        /// </summary>
        public event EventHandler<UploadStartedEventArgs> UploadStarted;

        /// <summary>
        /// Event raised when the upload is completed
        /// </summary>
        public event EventHandler<UploadCompletedEventArgs> UploadCompleted;

        /// <summary>
        /// Initializes a new instance of the <see cref="UploadWorkflow"/> class.
        /// </summary>
        public UploadWorkflow(DataSharingContext dataSharingContext, IDataSharingService dataSharingService)
        {
            Guard.ArgumentNotNull(dataSharingContext, nameof(dataSharingContext));
            Guard.ArgumentNotNull(dataSharingService, nameof(dataSharingService));

            // Validate runs before any field is assigned, so an invalid context fails construction
            // without creating the monitor or tasks.
            dataSharingContext.Validate();

            m_dataSharingService = dataSharingService;
            m_databaseProvider = dataSharingContext.DatabaseProvider;
            m_patrollerId = dataSharingContext.PatrollerId;
            m_readsMonitor = new ReadsMonitor(dataSharingContext);
            m_uploadReadTask = new UploadReadTask(m_readsMonitor, dataSharingContext.DatabaseProvider, dataSharingService);
            m_uploadTireImagesTask = new UploadTireImagesTask(m_readsMonitor, dataSharingContext, dataSharingService);

            // Setup event handlers.
            m_uploadReadTask.UploadStarted += OnUploadStarted;
            m_uploadTireImagesTask.UploadStarted += OnUploadStarted;
            m_uploadReadTask.UploadCompleted += OnUploadCompleted;
            m_uploadTireImagesTask.UploadCompleted += OnUploadCompleted;
            // This subscription keeps the workflow reachable from the service until Dispose
            // removes it.
            m_dataSharingService.ConnectionStateChanged += OnConnectionStateChanged;
        }

        /// <summary>
        /// Releases resources used by the current instance of <see cref="UploadWorkflow"/>.
        /// </summary>
        public void Dispose()
        {
            // Dispose is idempotent; a second call returns before unsubscribing or disposing the
            // owned objects again.
            if (m_disposed)
                return;

            // Handlers are detached before the owned objects are disposed, so no event reaches
            // this workflow while it is being torn down.
            m_uploadReadTask.UploadStarted -= OnUploadStarted;
            m_uploadTireImagesTask.UploadStarted -= OnUploadStarted;
            m_uploadReadTask.UploadCompleted -= OnUploadCompleted;
            m_uploadTireImagesTask.UploadCompleted -= OnUploadCompleted;
            m_dataSharingService.ConnectionStateChanged -= OnConnectionStateChanged;
            m_readsMonitor.Dispose();
            m_uploadReadTask.Dispose();
            m_uploadTireImagesTask.Dispose();
            m_disposed = true;
        }

        /// <summary>
        /// Called when an upload is started by <see cref="UploadReadTask"/>.
        /// </summary>
        private void OnUploadStarted(object sender, EventArgs e)
        {
            // Both counts are read from the two tasks regardless of which one raised the event, so
            // subscribers always get a snapshot of reads and tire images together.
            RaiseUploadStartedEvent(m_uploadReadTask.RemainingReads, m_uploadTireImagesTask.RemainingReads);
        }

        /// <summary>
        /// Called when an upload is completed by <see cref="UploadReadTask"/>.
        /// </summary>
        private void OnUploadCompleted(object sender, EventArgs e)
        {
            RaiseUploadCompletedEvent(m_uploadReadTask.RemainingReads, m_uploadTireImagesTask.RemainingReads);
        }

        /// <summary>
        /// Called when the connection state changes.
        /// </summary>
        private void OnConnectionStateChanged(object sender, ConnectionStateChangedEventArgs e)
        {
            // Only a transition to Connected triggers the resume; other states are ignored and do
            // not reset m_resumed, so a later reconnect never resumes again in this instance.
            if (e.ConnectionState == ConnectionState.Connected)
            {
                // The flag is checked and set under the lock so that concurrent Connected
                // notifications start at most one resume. ResumeUploads runs outside the lock, so
                // a slow database query does not block other connection events.
                lock (m_resumedSyncRoot)
                {
                    if (m_resumed)
                        return;

                    // The flag is set before resuming, so a resume that fails and is logged below
                    // is not retried on the next connection.
                    m_resumed = true;
                }

                ResumeUploads();
            }
        }

        /// <summary>
        /// Gets the number of pending uploads in the queue.
        /// </summary>
        public PendingUploads GetPendingUploads()
        {
            return new PendingUploads(m_uploadReadTask.RemainingReads, m_uploadTireImagesTask.RemainingReads);
        }

        /// <summary>
        /// Starts the upload tire images task and the reads monitor.
        /// </summary>
        public void Start()
        {
            Logger.PlateLink.TraceEvent(TraceEventType.Information, 0, "Starting the read upload workflow.");
            // Only the tire image task and the reads monitor are started here; the read upload
            // task is never started or stopped by this class.
            m_uploadTireImagesTask.Start();
            m_readsMonitor.Start();
        }

        /// <summary>
        /// Stops the upload tire images task and the reads monitor.
        /// </summary>
        public void Stop()
        {
            Logger.PlateLink.TraceEvent(TraceEventType.Information, 0, "Stopping the read upload workflow.");
            m_uploadTireImagesTask.Stop();
            m_readsMonitor.Stop();
        }

        /// <summary>
        /// Ping the subscribers when files are handled. May be used to update UI.
        /// </summary>
        private void RaiseUploadStartedEvent(uint remainingReads, uint remainingTireImages)
        {
            // The delegate is copied to a local so an unsubscribe on another thread between the
            // null check and the call cannot cause a null invocation.
            var uploadStarted = UploadStarted;

            //No one to listen.
            if (uploadStarted == null)
                return;

            // A subscriber exception is logged and swallowed so it does not propagate back into
            // the upload task that raised the event.
            try
            {
                uploadStarted(this, new UploadStartedEventArgs(remainingReads, remainingTireImages));
            }
            catch (Exception e)
            {
                Logger.PlateLink.TraceEvent(TraceEventType.Error, 0, "An error occurred when notifying the system of a new pending upload item: {0}.",
                    e.Message);
            }
        }

        /// <summary>
        /// Invoke the upload completed event when the upload is completed.
        /// </summary>
        private void RaiseUploadCompletedEvent(uint remainingReads, uint remainingTireImages)
        {
            try
            {
                //Send a notification to call all events subscribers.
                UploadCompleted?.Invoke(this, new UploadCompletedEventArgs(remainingReads, remainingTireImages));
            }
            catch (Exception e)
            {
                Logger.PlateLink.TraceEvent(TraceEventType.Error, 0, "An error occurred when notifying the system of a new upload item: {0}.", e.Message);
            }
        }

        /// <summary>
        /// Recheck the database for any non uploaded readResults.
        /// </summary>
        private void ResumeUploads()
        {
            try
            {
                Logger.PlateLink.TraceEvent(TraceEventType.Information, 0, "Resuming Plate Link uploads (done only once per session).");

                // The false argument is passed here and to GetVehiclesFromIds below; the vehicles
                // are then filtered to those not yet marked as shared.
                var vehicleIds = m_databaseProvider.SearchAllVehicles(m_patrollerId, false);
                var vehiclesToResume = new List<Vehicle>();

                // A null result is treated as no vehicles, leaving the list empty so only the zero
                // count is logged.
                if (vehicleIds != null)
                {
                    vehiclesToResume = m_databaseProvider.GetVehiclesFromIds(vehicleIds.ToList(), false)
                        .Where(v => !v.IsSharedRead)
                        .ToList();
                }

                // A non-empty backlog is logged at Information level; an empty one only at
                // Verbose, so routine connects with nothing pending stay quiet.
                if (vehiclesToResume.Count > 0)
                    Logger.PlateLink.TraceInformation("Resuming Plate Link upload: {0} non uploaded reads.",
                        vehiclesToResume.Count);
                else
                    Logger.PlateLink.TraceEvent(
                        TraceEventType.Verbose, 0,
                        "Resuming Plate Link upload: {0} non uploaded reads.",
                        vehiclesToResume.Count);

                // Each read is handed to the reads monitor individually; the monitor, not this
                // workflow, queues it for upload.
                foreach (var vehicle in vehiclesToResume)
                {
                    m_readsMonitor.ResumeUpload(vehicle);
                }
            }
            catch (Exception e)
            {
                // Any failure while resuming is logged and swallowed, since this runs from the
                // connection-state event handler and must not throw back into the service.
                Logger.PlateLink.TraceEvent(TraceEventType.Error, 0,
                    "Error while resuming Plate Link uploads: {0}.", e.Message);
            }
        }

    }
}
