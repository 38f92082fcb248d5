using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using Lantedor.QualaZo.Common.Communication;
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Common.Facades;
using Lantedor.QualaZo.Common.Imaging;
using Lantedor.QualaZo.DataSharing.Collection;
using Lantedor.QualaZo.DataSharing.Services;
using Lantedor.QualaZo.DataSharing.Services.Contracts;

namespace Lantedor.QualaZo.DataSharing.Workflows
{
    /// <summary>
    /// Downloads the reads other units shared for the rule or zone the patroller selects: each
    /// selection is paged through <see cref="IDataSharingService.DownloadReadsAsync"/>, the reads are
    /// stored and the overtime ones raised.
    /// </summary>
    internal sealed class DownloadWorkflow : IDisposable
    {
        /// <summary>How far back the reads of a selection are searched.</summary>
        private static readonly TimeSpan SearchPeriod = TimeSpan.FromHours(24);

        private readonly DataSharingContext m_context;
        private readonly IDataSharingService m_dataSharingService;
        private readonly RuleSelectionMonitor m_ruleSelectionMonitor;
        private readonly RuleSelectionsQueue m_selections = new RuleSelectionsQueue();
        private CancellationTokenSource m_cancellation;
        private Task m_loop;
        private bool m_disposed;

        public DownloadWorkflow(DataSharingContext dataSharingContext, IDataSharingService dataSharingService)
        {
            Guard.ArgumentNotNull(dataSharingContext, nameof(dataSharingContext));
            Guard.ArgumentNotNull(dataSharingService, nameof(dataSharingService));

            m_context = dataSharingContext;
            m_dataSharingService = dataSharingService;
            m_ruleSelectionMonitor = new RuleSelectionMonitor(dataSharingContext);
            m_ruleSelectionMonitor.RuleSelectionChanged += OnRuleSelectionChanged;
        }

        public event EventHandler<EventArgs> DownloadStarted;

        public event EventHandler<DownloadCompletedEventArgs> DownloadCompleted;

        public event EventHandler<VehicleChangedEventArgs> OvertimeVehicleDownloaded;

        public void Start()
        {
            if (m_loop != null)
                return;

            m_cancellation = new CancellationTokenSource();
            m_context.ZonesHub.Add(m_ruleSelectionMonitor);
            m_ruleSelectionMonitor.Start();
            m_loop = Task.Factory.StartNew(DownloadLoop, m_cancellation.Token, TaskCreationOptions.LongRunning, TaskScheduler.Default);
        }

        public void Stop()
        {
            if (m_loop == null)
                return;

            m_ruleSelectionMonitor.Stop();
            m_context.ZonesHub.Remove(m_ruleSelectionMonitor);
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

            Stop();
            m_ruleSelectionMonitor.RuleSelectionChanged -= OnRuleSelectionChanged;
            m_selections.Dispose();
            m_disposed = true;
        }

        public Task<List<ImageInfo>> DownloadContextLprImagesAsync(Guid readId)
        {
            return m_dataSharingService.DownloadContextLprImagesAsync(readId);
        }

        public Task<List<CameraImage>> DownloadTireImagesAsync(Guid readId)
        {
            return m_dataSharingService.DownloadTireImagesAsync(readId);
        }

        private void OnRuleSelectionChanged(object sender, RuleChangedEventArgs e)
        {
            m_selections.Enqueue(e.RuleSelection);
        }

        private void DownloadLoop()
        {
            CancellationToken token = m_cancellation.Token;
            Selection previous = null;
            while (!token.IsCancellationRequested)
            {
                if (!m_selections.TryDequeue(previous, out Selection current))
                {
                    WaitHandle.WaitAny(new WaitHandle[] { m_selections.RuleQueued, token.WaitHandle });
                    continue;
                }

                Download(current, token);
                previous = current;
            }
        }

        /// <summary>
        /// Pages through the shared reads of a selection; returns the number of reads received.
        /// </summary>
        internal uint Download(Selection selection, CancellationToken token)
        {
            DownloadStarted?.Invoke(this, EventArgs.Empty);
            uint count = 0;
            try
            {
                DateTime now = DateTime.UtcNow;
                var window = new SearchWindow(now - SearchPeriod, now);
                string continuationToken = null;
                SharedReadsBatch batch;
                do
                {
                    token.ThrowIfCancellationRequested();
                    batch = m_dataSharingService.DownloadReadsAsync(selection, window, continuationToken).GetAwaiter().GetResult();
                    foreach (Vehicle vehicle in batch.Vehicles)
                    {
                        m_context.DatabaseProvider.WriteVehicle(vehicle);
                        if (vehicle.ReadType.HasFlag(ReadType.Overtime))
                        {
                            OvertimeVehicleDownloaded?.Invoke(this, new VehicleChangedEventArgs(vehicle));
                        }
                        count++;
                    }
                    continuationToken = batch.ContinuationToken;
                }
                while (batch.HasMoreReads);
            }
            catch (Exception e) when (!token.IsCancellationRequested)
            {
                Logger.PlateLink.TraceEvent(TraceEventType.Warning, 0, "Download of the shared reads for {0} failed: {1}.", selection, e.Message);
            }

            DownloadCompleted?.Invoke(this, new DownloadCompletedEventArgs(count));
            return count;
        }
    }
}
