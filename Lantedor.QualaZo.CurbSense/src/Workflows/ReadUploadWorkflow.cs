using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using Lantedor.QualaZo.Common.Infrastructure.Extensions;
using Lantedor.QualaZo.CurbSense.Events;
using Lantedor.QualaZo.CurbSense.Interfaces;
using Lantedor.QualaZo.CurbSense.Repositories;
using Lantedor.QualaZo.CurbSense.ValueObjects;
using Lantedor.QualaZo.CurbSense.ValueObjects.Filters;

namespace Lantedor.QualaZo.CurbSense.Workflows
{
    /// <summary>
    /// Uploads the reads to the Curb Sense service: the monitor queues each new read in the
    /// repository, the workers post them, and each start queues the reads not uploaded yet.
    /// </summary>
    public sealed class ReadUploadWorkflow : IDisposable, IUploadProgressIndicator
    {
        private const int WorkerCount = 4;
        private static readonly TimeSpan RetryInterval = TimeSpan.FromSeconds(30);

        private readonly CurbSenseContext m_context;
        private readonly ReadsUploadMonitor m_monitor;
        private readonly ReadUploadRepository m_repository;
        private readonly List<ReadUploadWorker> m_workers = new List<ReadUploadWorker>();
        private readonly object m_lock = new object();

        private CancellationTokenSource m_cancellationTokenSource;
        private Task m_seedTask;
        private TimeSpan m_readsTimeToLive = TimeSpan.MaxValue;
        private bool m_disposed;

        public ReadUploadWorkflow(CurbSenseContext context)
        {
            m_context = context ?? throw new ArgumentNullException(nameof(context));
            m_repository = new ReadUploadRepository(context.Logger);
            m_monitor = new ReadsUploadMonitor(context, m_repository);
            m_monitor.ReadAvailable += OnReadAvailable;
        }

        /// <summary>
        /// Occurs when the reads queue or the workers change.
        /// </summary>
        public event EventHandler<UploadStatusEventArgs> ProgressChanged;

        /// <summary>
        /// Gets whether the workflow is started.
        /// </summary>
        public bool IsStarted => m_cancellationTokenSource != null;

        /// <summary>
        /// Gets the progress of the read uploads.
        /// </summary>
        public UploadProgress Progress => m_repository.Progress;

        /// <summary>
        /// Sets the age past which a read is no longer uploaded.
        /// </summary>
        public TimeSpan ReadsTimeToLive
        {
            set
            {
                lock (m_lock)
                {
                    m_readsTimeToLive = value;
                    foreach (ReadUploadWorker worker in m_workers)
                    {
                        worker.ReadsTimeToLive = value;
                    }
                }
            }
        }

        /// <summary>
        /// Starts the monitor and the workers and queues the reads not uploaded yet. Does nothing
        /// when already started.
        /// </summary>
        public void Start()
        {
            lock (m_lock)
            {
                if (m_disposed)
                {
                    throw new ObjectDisposedException(nameof(ReadUploadWorkflow));
                }

                if (IsStarted)
                {
                    return;
                }

                m_cancellationTokenSource = new CancellationTokenSource();
                CancellationToken cancellationToken = m_cancellationTokenSource.Token;

                m_monitor.Start();
                if (m_workers.Count == 0)
                {
                    for (var workerId = 1; workerId <= WorkerCount; workerId++)
                    {
                        var worker = new ReadUploadWorker(m_context, workerId, m_repository, RetryInterval);
                        worker.ProgressChanged += OnWorkerProgressChanged;
                        m_workers.Add(worker);
                    }
                }

                foreach (ReadUploadWorker worker in m_workers)
                {
                    worker.ReadsTimeToLive = m_readsTimeToLive;
                    worker.Start(cancellationToken);
                }

                m_seedTask = Task.Run(() => QueueNotUploadedReadsAsync(cancellationToken), cancellationToken);
            }

            m_context.Logger.TraceInformation("Read upload workflow started.");
            RaiseProgressChanged();
        }

        /// <summary>
        /// Stops the workers and empties the queue.
        /// </summary>
        public void Stop()
        {
            lock (m_lock)
            {
                if (!IsStarted)
                {
                    return;
                }

                m_monitor.Stop();
                m_cancellationTokenSource.Cancel();
                foreach (ReadUploadWorker worker in m_workers)
                {
                    worker.Stop();
                }

                try
                {
                    m_seedTask?.Wait();
                }
                catch (AggregateException)
                {
                    // Cancelled or failed; a failure is logged by the task itself.
                }

                m_repository.ClearPendings();
                m_cancellationTokenSource.Dispose();
                m_cancellationTokenSource = null;
                m_seedTask = null;
            }

            m_context.Logger.TraceInformation("Read upload workflow stopped.");
            RaiseProgressChanged();
        }

        public void Dispose()
        {
            if (m_disposed)
            {
                return;
            }

            Stop();
            lock (m_lock)
            {
                m_monitor.ReadAvailable -= OnReadAvailable;
                m_monitor.Dispose();
                foreach (ReadUploadWorker worker in m_workers)
                {
                    worker.ProgressChanged -= OnWorkerProgressChanged;
                    worker.Dispose();
                }
                m_workers.Clear();
                m_repository.Dispose();
                m_disposed = true;
            }
        }

        private async Task QueueNotUploadedReadsAsync(CancellationToken cancellationToken)
        {
            try
            {
                IList<Guid> readIds = await m_context.EntitiesDataProvider.GetReadIdsAsync(ReadFilter.NotUploaded, cancellationToken).ConfigureAwait(false);
                await m_repository.AddAsync(readIds, cancellationToken).ConfigureAwait(false);
                m_context.Logger.TraceEvent(TraceEventType.Information, 0, "{0} reads not uploaded yet are queued for upload.", readIds.Count);
                RaiseProgressChanged();
            }
            catch (Exception exception) when (!cancellationToken.IsCancellationRequested)
            {
                m_context.Logger.TraceEvent(TraceEventType.Error, 0, "Read upload workflow failed to load the reads not uploaded yet: {0}", exception.NonAggregateMessage());
            }
        }

        private void OnReadAvailable(object sender, ReadEventArgs e)
        {
            RaiseProgressChanged();
        }

        private void OnWorkerProgressChanged(object sender, EventArgs e)
        {
            RaiseProgressChanged();
        }

        private void RaiseProgressChanged()
        {
            try
            {
                ProgressChanged?.Invoke(this, new UploadStatusEventArgs(Progress));
            }
            catch (Exception exception)
            {
                m_context.Logger.TraceEvent(TraceEventType.Warning, 0, "Error while raising the read upload progress: {0}", exception.Message);
            }
        }
    }
}
