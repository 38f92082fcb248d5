using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Imaging;
using Lantedor.QualaZo.DataSharing.Collection;
using Lantedor.QualaZo.DataSharing.Services;

namespace Lantedor.QualaZo.DataSharing.Workflows
{
    /// <summary>
    /// Uploads the tire images of the overtime reads the monitor makes available, when tire imaging
    /// is on; the images are the ones the read's TireImage1 and TireImage2 attributes name.
    /// </summary>
    internal sealed class UploadTireImagesTask : IDisposable
    {
        private static readonly string[] TireImageAttributeNames = { "TireImage1", "TireImage2" };

        private readonly ReadsMonitor m_readsMonitor;
        private readonly DataSharingContext m_context;
        private readonly IDataSharingService m_dataSharingService;
        private readonly ItemsQueue<Vehicle> m_reads = new ItemsQueue<Vehicle>();
        private CancellationTokenSource m_cancellation;
        private Task m_loop;
        private bool m_disposed;

        public UploadTireImagesTask(ReadsMonitor readsMonitor, DataSharingContext context, IDataSharingService dataSharingService)
        {
            Guard.ArgumentNotNull(readsMonitor, nameof(readsMonitor));
            Guard.ArgumentNotNull(context, nameof(context));
            Guard.ArgumentNotNull(dataSharingService, nameof(dataSharingService));

            m_readsMonitor = readsMonitor;
            m_context = context;
            m_dataSharingService = dataSharingService;
            m_readsMonitor.VehicleAvailable += OnVehicleAvailable;
        }

        public event EventHandler UploadStarted;

        public event EventHandler UploadCompleted;

        /// <summary>
        /// Gets the number of reads whose tire images wait for upload.
        /// </summary>
        public uint RemainingReads => m_reads.Count;

        public void Start()
        {
            if (m_loop != null)
                return;

            m_cancellation = new CancellationTokenSource();
            m_loop = Task.Factory.StartNew(UploadLoop, m_cancellation.Token, TaskCreationOptions.LongRunning, TaskScheduler.Default);
        }

        public void Stop()
        {
            if (m_loop == null)
                return;

            m_cancellation.Cancel();
            try
            {
                m_loop.Wait();
            }
            catch (AggregateException)
            {
                // Cancelled.
            }
            m_cancellation.Dispose();
            m_loop = null;
        }

        public void Dispose()
        {
            if (m_disposed)
                return;

            m_readsMonitor.VehicleAvailable -= OnVehicleAvailable;
            Stop();
            m_reads.Dispose();
            m_disposed = true;
        }

        private void OnVehicleAvailable(object sender, VehicleAvailableEventArgs e)
        {
            if (!m_context.IsTireImagingEnabled || !e.Vehicle.ReadType.HasFlag(Common.Enumerations.ReadType.Overtime))
                return;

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
                List<CameraImage> tireImages = read.Attributes
                    .Where(a => TireImageAttributeNames.Contains(a.Key) && Guid.TryParse(a.Value, out _))
                    .Select(a => m_context.DatabaseProvider.ReadTireImage(Guid.Parse(a.Value)))
                    .Where(image => image != null)
                    .ToList();
                if (tireImages.Count == 0)
                    return true;

                bool uploaded = m_dataSharingService.UploadTireImagesAsync(read.VehicleId, tireImages).GetAwaiter().GetResult();
                if (uploaded)
                {
                    m_context.DatabaseProvider.MarkTireImagesAsUploadedToCloud(read.VehicleId);
                }
                return uploaded;
            }
            catch (Exception e)
            {
                Logger.PlateLink.TraceEvent(TraceEventType.Warning, 0, "Upload of the tire images of read '{0}' failed: {1}.", read.VehicleId, e.Message);
                return false;
            }
        }
    }
}
