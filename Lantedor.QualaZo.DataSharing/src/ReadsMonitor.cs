/*
 * Filters vehicle reads and hits down to those eligible for sharing and reports each one through
 * the VehicleAvailable event. Two sources feed it: the hit manager's ReadProcessed event,
 * subscribed from construction until Dispose, and the hits hub, which this monitor joins only
 * between Start and Stop. Both sources are gated by the running flag, so anything that arrives
 * before Start or after Stop is dropped. ResumeUpload ignores that flag and raises the event with
 * the resumed flag set, once the read passes the same sharing check used for processed reads.
 */
using System;
using System.Diagnostics;
using Lantedor.QualaZo.Common;
using Lantedor.QualaZo.Common.Communication;
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Configuration;
using Lantedor.QualaZo.DataSharing.Mappings;
using Lantedor.QualaZo.DataSharing.Services.Contracts;
using Newtonsoft.Json;

namespace Lantedor.QualaZo.DataSharing
{
    /// <summary>
    /// Monitors the reads and hits to detect when they are eligible for sharing through PlateLink.
    /// </summary>
    internal sealed class ReadsMonitor : IDisposable, IHitListener
    {
        #region Fields

        private readonly IHitManager m_hitManager;
        private readonly EventHub<IHitProvider, IHitListener> m_hitsHub;
        /// <summary>
        /// Copied from the context once, so later changes to the context's IsSharedPermitEnabled
        /// are not seen here.
        /// </summary>
        private readonly bool m_isSharedPermitEnabled;
        private bool m_disposed;
        private bool m_isRunning;

        #endregion

        #region Events

        /// <summary>
        /// Raised when a new read is available.
        /// </summary>
        public event EventHandler<VehicleAvailableEventArgs> VehicleAvailable;

        #endregion

        #region Constructors/Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ReadsMonitor"/> class.
        /// </summary>
        /// <param name="dataSharingContext">The context.</param>
        public ReadsMonitor(DataSharingContext dataSharingContext)
        {
            Guard.ArgumentNotNull(dataSharingContext, nameof(dataSharingContext));
            // Validate throws ArgumentException when HitManager or HitsHub is unset, so both
            // fields assigned below are non-null.
            dataSharingContext.Validate();

            m_hitManager = dataSharingContext.HitManager;
            m_isSharedPermitEnabled = dataSharingContext.IsSharedPermitEnabled;
            m_hitsHub = dataSharingContext.HitsHub;

            m_hitManager.ReadProcessed += OnReadProcessed;
        }

        #endregion

        #region Methods

        /// <inheritdoc />
        public void Dispose()
        {
            // Calls after the first Dispose do nothing.
            if (m_disposed) return;

            m_hitManager.ReadProcessed -= OnReadProcessed;
            m_hitsHub.Remove(this);

            m_disposed = true;
        }

        private void OnReadProcessed(object sender, VehicleProcessedEventArgs e)
        {
            Guard.ArgumentNotNull(e, nameof(VehicleProcessedEventArgs));

            // ReadProcessed stays subscribed while stopped, so this flag is what silences it
            // between Stop and Start.
            if (!m_isRunning) return;
            if (!CanBeShared(e.Vehicle)) return;

            RaiseVehicleAvailable(e.Vehicle, false);
        }

        /// <inheritdoc />
        public void HandleHitChanged(IHitProvider source, HitChangedEventArgs e)
        {
            Guard.ArgumentNotNull(source, nameof(source));
            Guard.ArgumentNotNull(e, nameof(e));

            if (!m_isRunning) return;
            // A hit passes if it carries either flag; a hit flagged Overtime|Permit also
            // qualifies.
            if (!e.Hit.HitType.HasFlag(HitType.Overtime) && !e.Hit.HitType.HasFlag(HitType.Permit)) return;
            // Only hits whose user action is Accepted or None go on; any other action drops the
            // hit.
            if (e.Hit.UserAction != UserActionType.Accepted && e.Hit.UserAction != UserActionType.None) return;

            // Hit vehicles skip CanBeShared; the hit's vehicle and its overtime vehicle are each
            // raised as non-resumed.
            RaiseVehicleAvailable(e.Hit.Vehicle, false);
            RaiseVehicleAvailable(e.Hit.VehicleOvertime, false);
        }

        /// <summary>
        /// Starts the monitor.
        /// </summary>
        public void Start()
        {
            m_isRunning = true;

            m_hitsHub.Add(this);
        }

        /// <summary>
        /// Stops the monitor.
        /// </summary>
        public void Stop()
        {
            m_isRunning = false;

            m_hitsHub.Remove(this);
        }

        /// <summary>
        /// Resumes the upload for the specified read.
        /// </summary>
        /// <param name="read"></param>
        public void ResumeUpload(Vehicle read)
        {
            Guard.ArgumentNotNull(read, nameof(read));

            if (CanBeShared(read))
            {
             RaiseVehicleAvailable(read, true);
            }
        }

        private bool CanBeShared(Vehicle read)
        {
            // Example: an overtime read is allowed whenever the overtime setting is on, whatever
            // the context's permit flag is. A permit read needs both shared permits enabled in the
            // context and the shared-reads setting.
            var isUsingPlateLinkForOvertime = read.ReadType.HasFlag(ReadType.Overtime) &&
                                              SettingsManager.SettingUsePlateLinkForOvertime;
            var isUsingPlateLinkForPermits = m_isSharedPermitEnabled && read.ReadType.HasFlag(ReadType.Permit) &&
                                                  SettingsManager.SettingUsePlateLinkForSharedReads;

            var isAllowedToShare = isUsingPlateLinkForOvertime || isUsingPlateLinkForPermits;
            if (!isAllowedToShare) return false;

            var readEvent = VehicleConverter.ToReadEvent(read);
            // Even an allowed read is rejected when its converted read event has no rule id, and
            // the whole event is logged as JSON.
            if (string.IsNullOrEmpty(readEvent.RuleId))
            {
                var readAsJson = JsonConvert.SerializeObject(readEvent);
                Logger.PlateLink.TraceEvent(TraceEventType.Information, 0,
                    "Read '{0}' cannot be uploaded to the service: Missing Rule ID ({1}). Ignored.",
                    read.VehicleId.ToLog(), readAsJson);
                return false;
            }

            return true;
        }

        private void RaiseVehicleAvailable(Vehicle vehicle, bool isResumed)
        {
            // Handlers run synchronously on the caller's thread, so an exception thrown in a
            // handler propagates back into the hit manager, the hub callback or ResumeUpload.
            VehicleAvailable?.Invoke(this, new VehicleAvailableEventArgs(vehicle, isResumed));
        }

        #endregion
    }
}
