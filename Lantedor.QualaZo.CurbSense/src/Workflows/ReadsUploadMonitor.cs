using System;
using System.Diagnostics;
using Lantedor.QualaZo.Common.Communication;
using Lantedor.QualaZo.CurbSense.Events;
using Lantedor.QualaZo.CurbSense.Repositories;
using System.Threading;

using ItemsChangedHandler = System.EventHandler<Lantedor.QualaZo.CurbSense.Events.ReadEventArgs>;
using TraceEventType = System.Diagnostics.TraceEventType;

namespace Lantedor.QualaZo.CurbSense.Workflows
{
    /// <summary>
    /// Synchronizes the reads from the local data store with the cloud.
    /// </summary>
    public class ReadsUploadMonitor : IDisposable
    {
        /// <summary>
        /// Context supplies the hit manager and logger; it is required non-null by the constructor,
        /// so the property getters never see a null context.
        /// </summary>
        private readonly CurbSenseContext m_context;
        private bool m_disposed;

        /// <summary>
        /// Gets the hit manager used to process hits.
        /// </summary>
        /// <value>
        /// The hit manager.
        /// </value>

        public IHitManager HitManager
        {
            get { return m_context.HitManager; }
        }

        /// <summary>
        /// Gets a value indicating whether connection tracker is started.
        /// </summary>
        /// <value><c>true</c> if connection tracker is started; otherwise, <c>false</c>.</value>
        public bool IsStarted { get; private set; }

        /// <summary>
        /// Gets the logger.
        /// </summary>
        /// <value>The logger.</value>
        public TraceSource Logger
        {
            get { return m_context.Logger; }
        }

        /// <summary>
        /// Gets the read upload repository.
        /// </summary>
        public ReadUploadRepository Repository { get; }

        /// <summary>
        /// Occurs when a new read is ready for upload.
        /// </summary>
        public event ItemsChangedHandler ReadAvailable;

        /// <summary>
        /// Initializes a new instance of the <see cref="ReadsUploadMonitor"/> class.
        /// </summary>
        /// <param name="context">The application context.</param>
        /// <param name="repository">The upload repository.</param>
        /// <remarks>
        /// It is extremely important that the component constructor starts no background activity that uses the data provider.
        /// During startup, numerous components are constructed and the only thing we can safely guarantee about their
        /// respective initialization sequencing is that they are all successfully constructed before component start.
        /// If we allow any background processing to occur in the constructor (for example, WCF service exposure) we risk
        /// that the core component or one of its other dependencies will be used before it is fully initialized.
        /// </remarks>
        public ReadsUploadMonitor(CurbSenseContext context, ReadUploadRepository repository)
        {
            m_context = context ?? throw new ArgumentNullException(nameof(context));
            Repository = repository ?? throw new ArgumentNullException(nameof(repository));
            // Subscription happens at construction but reads are only queued once Start sets
            // IsStarted, so events raised before Start are dropped rather than queued.
            HitManager.ReadProcessed += OnReadProcessed;
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="disposing">True to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected virtual void Dispose(bool disposing)
        {
            // Makes Dispose idempotent, so a second call neither stops again nor unsubscribes
            // twice.
            if (m_disposed)
            {
                return;
            }
            // Stop comes first so that an event already in flight sees IsStarted false before the
            // handler is removed.
            Stop();
            HitManager.ReadProcessed -= OnReadProcessed;
            m_disposed = true;
        }

        private void OnReadProcessed(object sender, VehicleProcessedEventArgs args)
        {
            Guard.ArgumentNotNull(args, nameof(args));
            // A processed event without a vehicle carries no read id, so it is ignored rather than
            // queued as an empty id.
            if (!IsStarted || args.Vehicle == null)
            {
                return;
            }
            QueueRead(args.Vehicle.VehicleId);
        }

        /// <summary>
        /// Starts the system ensuring the synchronization of the reads with the cloud.
        /// </summary>
        public void Start()
        {
            IsStarted = true;
        }
        /// <summary>
        /// Stops the system ensuring the synchronization of the reads with the cloud.
        /// </summary>
        public void Stop()
        {
            IsStarted = false;
        }

        /// <summary>
        /// Sends a read to the cloud
        /// </summary>
        /// <param name="readId">the read id</param>
        private void QueueRead(Guid readId)
        {
            try
            {
                // The add is not cancellable; a failure here is only logged so the hit manager's
                // event raising is never interrupted.
                Repository.Add(readId, CancellationToken.None);
            }
            catch (Exception ex)
            {
                Logger.TraceEvent(TraceEventType.Error, 0,
                                  "Read upload monitor failed to add read '{0}' to the queue: {1}.\r\nException details: {2}",
                                  readId,
                                  ex.Message,
                                  ex);
                return;
            }

            // ReadAvailable is raised only when the add above succeeded, so subscribers are woken
            // only for a read that is in the repository.
            try
            {
                // Exceptions thrown by subscribers are swallowed and logged here, keeping one
                // faulty listener from breaking the hit manager's notification.
                ReadAvailable?.Invoke(this, new ReadEventArgs(readId));
            }
            catch (Exception exception)
            {
                Logger.TraceEvent(TraceEventType.Warning, 0, "Error while raising event 'ReadAvailable': " + exception.Message);
                Logger.TraceEvent(TraceEventType.Verbose, 0, "Read upload monitor exception details: {0}", exception);
            }
        }
    }
}
