using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using Lantedor.QualaZo.Common.Data;
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.DataSharing.Collection;
using Lantedor.QualaZo.DataSharing.Services;

namespace Lantedor.QualaZo.DataSharing.Workflows
{
    /// <summary>
    /// Uploads, one at a time and in order, the reads the monitor makes available; a read that
    /// fails stays first in the queue and is tried again after <see cref="UploadWorkflow.UploadRetryInterval"/>.
    /// </summary>
    internal sealed class UploadReadTask : IDisposable
    {
        private readonly ReadsMonitor m_readsMonitor;
        private readonly IDatabaseProvider m_databaseProvider;
        private readonly IDataSharingService m_dataSharingService;
        private readonly ItemsQueue<Vehicle> m_reads = new ItemsQueue<Vehicle>();
        private readonly CancellationTokenSource m_cancellation = new CancellationTokenSource();
        private readonly Task m_loop;
        private bool m_disposed;

        public UploadReadTask(ReadsMonitor readsMonitor, IDatabaseProvider databaseProvider, IDataSharingService dataSharingService)
        {
            Guard.ArgumentNotNull(readsMonitor, nameof(readsMonitor));
            Guard.ArgumentNotNull(databaseProvider, nameof(databaseProvider));
            Guard.ArgumentNotNull(dataSharingService, nameof(dataSharingService));

            m_readsMonitor = readsMonitor;
            m_databaseProvider = databaseProvider;
            m_dataSharingService = dataSharingService;
            m_readsMonitor.VehicleAvailable += OnVehicleAvailable;
            m_loop = Task.Factory.StartNew(UploadLoop, m_cancellation.Token, TaskCreationOptions.LongRunning, TaskScheduler.Default);
        }

        public event EventHandler UploadStarted;

        public event EventHandler UploadCompleted;

        /// <summary>
        /// Gets the number of reads waiting for upload.
        /// </summary>
        public uint RemainingReads => m_reads.Count;

        public void Dispose()
        {
            if (m_disposed)
                return;

            m_readsMonitor.VehicleAvailable -= OnVehicleAvailable;
            m_cancellation.Cancel();
            try
            {
                m_loop.Wait();
            }
            catch (AggregateException)
            {
                // Cancelled.
            }
            m_reads.Dispose();
            m_cancellation.Dispose();
            m_disposed = true;
        }

        private void OnVehicleAvailable(object sender, VehicleAvailableEventArgs e)
        {
            m_reads.Enqueue(e.Vehicle);
            UploadStarted?.Invoke(this, EventArgs.Empty);
        }

        private void UploadLoop()
        {
            CancellationToken token = m_cancellation.Token;
            while (!token.IsCancellationRequested)
            {
                if (!m_reads.TryPeek(out Vehicle read))
                {
                    WaitHandle.WaitAny(new[] { m_reads.ItemQueued, token.WaitHandle });
                    continue;
                }

                if (TryUpload(read))
                {
                    m_reads.Dequeue();
                    UploadCompleted?.Invoke(this, EventArgs.Empty);
                }
                else
                {
                    token.WaitHandle.WaitOne(UploadWorkflow.UploadRetryInterval);
                }
            }
        }

        private bool TryUpload(Vehicle read)
        {
            try
            {
                // The read is sent as stored, with its images, when the database still has it.
                Vehicle stored = m_databaseProvider.ReadVehicleWithImagesAndHits(read.VehicleId, true, false, false) ?? read;
                return m_dataSharingService.UploadAsync(stored, true).GetAwaiter().GetResult();
            }
            catch (Exception e)
            {
                Logger.PlateLink.TraceEvent(TraceEventType.Warning, 0, "Upload of read '{0}' failed: {1}.", read.VehicleId, e.Message);
                return false;
            }
        }
    }
}
