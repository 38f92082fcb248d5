using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Lantedor.QualaZo.Cloud.Infrastructure.Enumerations;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Imaging;
using Lantedor.QualaZo.Common.Infrastructure.Extensions;
using Lantedor.QualaZo.Common.Infrastructure.Interfaces;
using Lantedor.QualaZo.Common.Timers;
using Lantedor.QualaZo.CurbSense.Client.Generated;
using Lantedor.QualaZo.CurbSense.Client.Generated.Models;

namespace Lantedor.QualaZo.CurbSense.Workflows
{
    /// <summary>
    /// Pushes the unit's telemetry (position, LPR cameras and read switch) to the Curb Sense
    /// service at each tick of its timer, while connected and a city is selected.
    /// </summary>
    public sealed class TelemetryWorkflow : IDisposable
    {
        private readonly CurbSenseContext m_context;
        private readonly ITimer m_timer;
        private readonly IDateTimeProvider m_dateTimeProvider;
        private readonly object m_lock = new object();

        private CancellationTokenSource m_cancellationTokenSource;
        private int m_isPushing;
        private bool m_disposed;

        public TelemetryWorkflow(CurbSenseContext context, ITimer timer, IDateTimeProvider dateTimeProvider)
        {
            Guard.ArgumentNotNull(context, nameof(context));
            Guard.ArgumentNotNull(timer, nameof(timer));
            Guard.ArgumentNotNull(dateTimeProvider, nameof(dateTimeProvider));

            m_context = context;
            m_timer = timer;
            m_dateTimeProvider = dateTimeProvider;
            m_timer.AutoReset = true;
            m_timer.Elapsed += OnTimerElapsed;
        }

        /// <summary>
        /// Gets whether the workflow is started.
        /// </summary>
        public bool IsStarted => m_cancellationTokenSource != null;

        /// <summary>
        /// Sets the interval between two pushes; a zero or negative interval stops the pushes.
        /// </summary>
        public void UpdateTransmissionTimer(TimeSpan interval)
        {
            lock (m_lock)
            {
                if (interval <= TimeSpan.Zero)
                {
                    m_timer.Stop();
                    m_timer.Interval = 0;
                    return;
                }

                m_timer.Interval = interval.TotalMilliseconds;
                if (IsStarted)
                {
                    m_timer.Start();
                }
            }
        }

        public void Start()
        {
            lock (m_lock)
            {
                if (m_disposed)
                {
                    throw new ObjectDisposedException(nameof(TelemetryWorkflow));
                }

                if (IsStarted)
                {
                    return;
                }

                m_cancellationTokenSource = new CancellationTokenSource();
                if (m_timer.Interval > 0)
                {
                    m_timer.Start();
                }
            }
        }

        public void Stop()
        {
            lock (m_lock)
            {
                if (!IsStarted)
                {
                    return;
                }

                m_timer.Stop();
                m_cancellationTokenSource.Cancel();
                m_cancellationTokenSource.Dispose();
                m_cancellationTokenSource = null;
            }
        }

        public void Dispose()
        {
            if (m_disposed)
            {
                return;
            }

            Stop();
            m_timer.Elapsed -= OnTimerElapsed;
            m_timer.Dispose();
            m_disposed = true;
        }

        private void OnTimerElapsed(object sender, TimeElapsedEventArgs e)
        {
            CancellationToken cancellationToken;
            lock (m_lock)
            {
                if (!IsStarted)
                {
                    return;
                }
                cancellationToken = m_cancellationTokenSource.Token;
            }

            // A push still running when the timer fires again is not doubled.
            if (Interlocked.Exchange(ref m_isPushing, 1) == 1)
            {
                return;
            }

            Task.Run(async () =>
            {
                try
                {
                    await PushTelemetryAsync(cancellationToken).ConfigureAwait(false);
                }
                finally
                {
                    Interlocked.Exchange(ref m_isPushing, 0);
                }
            });
        }

        /// <summary>
        /// Sends one telemetry record. Returns false when nothing was sent: not connected, no city
        /// selected, or the push failed.
        /// </summary>
        internal async Task<bool> PushTelemetryAsync(CancellationToken cancellationToken)
        {
            var service = m_context.CurbSenseService;
            long? cityId = service.CitySelector?.SelectedCity?.Id;
            if (service.State.ConnectionState != ConnectionState.Connected || cityId == null || service.PatrollerGateway == null)
            {
                return false;
            }

            try
            {
                TelemetryModel telemetry = CreateTelemetry();
                using (var response = await service.PatrollerGateway.PushTelemetryAsync(service.State.TenantId, cityId.Value, m_context.PatrollerId.ToString(), telemetry, cancellationToken).ConfigureAwait(false))
                {
                    if (!response.Response.IsSuccessStatusCode)
                    {
                        m_context.Logger.TraceEvent(TraceEventType.Warning, 0, $"Server refused the telemetry with message: {response.Body?.Description}({(int)response.Response.StatusCode}).");
                        return false;
                    }
                }
                return true;
            }
            catch (Exception exception) when (!cancellationToken.IsCancellationRequested)
            {
                m_context.Logger.TraceEvent(TraceEventType.Warning, 0, $"Failed to push the telemetry: {exception.NonAggregateMessage()}");
                return false;
            }
        }

        private TelemetryModel CreateTelemetry()
        {
            UnitState unitState = m_context.UnitStateProvider.UnitState;
            Address address = unitState?.Address;
            string intersection = string.Join(", ", new[] { address?.BackwardIntersectionStreetName, address?.ForwardIntersectionStreetName }.Where(s => !string.IsNullOrEmpty(s)));
            var location = new LocationModel(address?.ToString(), intersection.Length == 0 ? null : intersection,
                                             new GpsCoordinatesModel(unitState?.Position?.Location.Y, unitState?.Position?.Location.X), address?.Street);

            ICameraImageProvider cameraProvider = m_context.CameraImageProvider;
            var cameras = new List<LprCameraModel>();
            foreach (PlateReaderInfo reader in cameraProvider.PlateReaderInfos ?? Enumerable.Empty<PlateReaderInfo>())
            {
                List<string> names = reader.LprCameraNames ?? new List<string>();
                for (var i = 0; i < names.Count; i++)
                {
                    string orientation = null;
                    try
                    {
                        List<Common.Enumerations.CameraOrientationType> orientations = reader.CameraOrientations;
                        orientation = i < orientations.Count ? orientations[i].ToString() : null;
                    }
                    catch (NullReferenceException)
                    {
                        // The reader has no orientation table.
                    }
                    cameras.Add(new LprCameraModel(reader.Name + "/" + names[i], cameraProvider.IsCameraActive(reader.Name, names[i]), names[i], orientation));
                }
            }

            return new TelemetryModel(!cameraProvider.IsLprPaused, location, cameras,
                                      new DateTimeOffset(m_dateTimeProvider.GetUtcNowDateTime(), TimeSpan.Zero),
                                      m_context.PatrollerId.ToString(), unitState?.Unit?.Name);
        }
    }
}
