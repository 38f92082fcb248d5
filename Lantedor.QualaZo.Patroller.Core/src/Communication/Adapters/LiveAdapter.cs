/*
 * Keeps the patrol unit's link to the security server client alive and forwards events to it,
 * gated by the live settings flags. The constructor subscribes to connection changes and builds a
 * position limiter from the live settings. When encryption-event logging is enabled, it also
 * subscribes to the static security log and writes to an append-mode file. ConnectUnitToGateway
 * connects and starts a one-minute keep-alive timer whose ticks send a keep-alive for the current
 * unit. Each handled hit, sent vehicle or limiter-accepted position restarts that timer, so
 * keep-alives go out only after a minute without traffic. Dispose unsubscribes, releases the timer
 * and disposes the client and log file, after which most calls throw ObjectDisposedException.
 */
using System;
using System.Collections.Generic;
using System.Timers;
using Lantedor.QualaZo.Common.Communication;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Common.Infrastructure;
using Lantedor.QualaZo.Common.Infrastructure.Enumerations;
using Lantedor.QualaZo.Common.Infrastructure.Interfaces;
using Lantedor.QualaZo.Common.Infrastructure.ValueObjects.Communication;
using Lantedor.QualaZo.Common.Interfaces.Identity;
using Lantedor.QualaZo.Common.IO;
using Lantedor.QualaZo.Common.LifeCycle;
using Lantedor.QualaZo.Common.Services;
using Lantedor.QualaZo.Configuration;
using Lantedor.QualaZo.Patroller.Core.Utilities;
using Lantedor.QualaZo.SecurityCenterProxy;
using Lantedor.Communication.Diagnostics;
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Resource.Strings;

namespace Lantedor.QualaZo.Patroller.Core.Communication.Adapters
{
    public class LiveAdapter : ILiveAdapter
    {
        /// <summary>
        /// System.Timers.Timer intervals are in milliseconds, so 60000 is one minute.
        /// </summary>
        private const int KeepAlivePeriod = 60000;

        private readonly IProviderProvider m_patroller;
        private readonly LogFile m_logFile;
        /// <summary>
        /// Volatile because Elapsed callbacks run on pool threads and must see a disposal set on
        /// another thread.
        /// </summary>
        private volatile bool m_disposed;

        /// <summary>
        /// Created lazily on the first connect, kept across disconnects and released only in
        /// Dispose.
        /// </summary>
        private Timer m_keepAliveTimer;

        /// <summary>
        /// A true result from its Process method is treated as a position having gone out, and
        /// restarts the keep-alive timer.
        /// </summary>
        private readonly PositionLimiter m_positionLimiter;

        public List<Diagnostic> Diagnostics
        {
            get
            {
                // Always exactly one entry, which lets the connection handler read index 0.
                var diagnostics = new List<Diagnostic>(1);

                // After disposal this reports Error, because IsConnectedToGateway returns false
                // once disposed.
                var state = IsConnectedToGateway() ? DiagnosticState.NoError : DiagnosticState.Error;
                var description = state == DiagnosticState.NoError
                    ? Language.STE_PATROLLER_DIAGNOSTICS_ROLE_CONNECTED
                    : Language.STE_PATROLLER_DIAGNOSTICS_ROLE_DISCONNECTED;

                diagnostics.Add(new Diagnostic(Language.STE_PATROLLER_OPTION_SECURITYCENTER_LIVE_CONNECTION, 
                    state, description));
                return diagnostics;
            }
        }

        public IPatrollerSecurityCenterClient SecurityCenterClient { get; }

        public event EventHandler<EventArgs<Diagnostic>> DiagnosticStateChanged;

        public LiveAdapter(IProviderProvider patroller,
            IPatrollerSecurityCenterClient securityCenterClient, IStopwatch stopwatch)
        {
            m_patroller = patroller ?? throw new ArgumentNullException(nameof(patroller));
            SecurityCenterClient = securityCenterClient ?? throw new ArgumentNullException(nameof(securityCenterClient));

            // The static flag is global, so the most recently constructed adapter decides whether
            // logging is on.
            WcfSecurityLogManager.EnableLogging = SettingsManager.SettingLogWcfChannelEncryptionEvents;
            if (WcfSecurityLogManager.EnableLogging)
            {
                // Appends across runs; the separator line marks where each start begins.
                m_logFile = new LogFile("WcfChannelEncryptionLogFile.log", System.IO.FileMode.Append, true);
                m_logFile.WriteLine("----------------------------------------Started-----------------------------", 0);
                // Static event, so Dispose must unsubscribe or this instance stays referenced.
                WcfSecurityLogManager.NewLog += OnNewSecurityLog;
            }
            SecurityCenterClient.IsConnectedChanged += OnSecurityCenterClientConnectedChanged;

            var timeOut = SettingsManager.SettingLiveMaxTimePositions;
            var distance = SettingsManager.SettingLiveMinDistancePositions;
            m_positionLimiter = new PositionLimiter(timeOut, distance, stopwatch);

            // Registered globally; removed only on the Dispose(true) path.
            DiagnosticManager.This.Add(this);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (m_disposed)
            {
                return;
            }

            // Set before teardown so a timer callback racing with disposal skips the keep-alive.
            m_disposed = true;

            // Runs even when not disposing; removing a handler that was never added is harmless.
            WcfSecurityLogManager.NewLog -= OnNewSecurityLog;

            if (m_keepAliveTimer != null)
            {
                StopKeepAliveTimer();
                m_keepAliveTimer.Elapsed -= OnKeepAlivePatroller;
                // Close releases the timer; nulling it makes the later null checks treat it as
                // absent.
                m_keepAliveTimer.Close();
                m_keepAliveTimer = null;
            }

            if (disposing)
            {
                if (SecurityCenterClient != null)
                {
                    SecurityCenterClient.IsConnectedChanged -= OnSecurityCenterClientConnectedChanged;
                    SecurityCenterClient.Dispose();
                }
                m_logFile?.Dispose();
                DiagnosticManager.This.Remove(this);
            }
        }

        private void OnNewSecurityLog(LogMessage log)
        {
            if (m_logFile != null)
            {
                // The "g" format prints the severity's enum name.
                var message = $"--{log.Severity:g}-- {log.Message}";
                m_logFile.WriteLine(message, 0);
            }
        }

        private void OnKeepAlivePatroller(object sender, ElapsedEventArgs e)
        {
            // Elapsed can still fire just after Stop on a pool thread, so the flag guards against
            // calling a disposed client.
            if (!m_disposed)
            {
                SecurityCenterClient.KeepPatrollerAlive(m_patroller.UnitProvider.Unit.UnitId);
            }
        }

        private void OnSecurityCenterClientConnectedChanged(object sender, IsConnectedChangedEventArgs e)
        {
            // Diagnostics builds a new list on every access, so the entry sent reflects the
            // connection state at the moment of the event.
            if (Diagnostics.Count >= 1)
            {
                var diagnostic = Diagnostics[0];
                DiagnosticStateChanged?.Invoke(this, new EventArgs<Diagnostic>(diagnostic));
            }
        }

        #region ILiveAdapter Members

        public void ClearMessageQueue()
        {
            if (m_disposed)
            {
                throw new ObjectDisposedException(nameof(LiveAdapter));
            }

            SecurityCenterClient.ClearMessageQueue();
        }

        public void ConnectUnitToGateway(string networkAddress, Unit unit, IEnumerable<PlateReaderInfo> plateReaders)
        {
            if (m_disposed)
            {
                throw new ObjectDisposedException(nameof(LiveAdapter));
            }

            SecurityCenterClient.PatrollerConnect(networkAddress, unit, plateReaders);
            // The timer starts only if PatrollerConnect returns; if it throws, no keep-alives are
            // scheduled.
            StartKeepAliveTimer();
        }

        /// <summary>
        /// Unlike the other members, this returns silently after disposal instead of throwing.
        /// </summary>
        public void DisconnectUnitFromGateway(Guid unitId)
        {
            if (m_disposed)
            {
                return;
            }

            // Stopped first, so no further ticks are scheduled for the unit being disconnected.
            StopKeepAliveTimer();
            SecurityCenterClient.PatrollerDisconnect(unitId);
        }

        public List<IUser> GetPatrollerUsers(Guid unitId)
        {
            if (m_disposed)
            {
                throw new ObjectDisposedException(nameof(LiveAdapter));
            }
            return SecurityCenterClient.GetPatrollerUsers(unitId);
        }

        public void HandleHitChanged(IHitProvider pHitProvider, HitChangedEventArgs e)
        {
            // So that a secondary role cannot send to the Gateway hits that were handled by the primary role.
            if (e?.Hit == null ||
                (SettingsManager.SettingLive & LiveType.Hit) == 0 ||
                ((e.Hit.UserAction == UserActionType.AutoAccept || e.Hit.UserAction == UserActionType.None) && e.Hit.HitRecord.CovertType == Matcher.CovertType.VISIBLE))
            {
                return;
            }

            // The check above still lets through covert hits with AutoAccept or None. Such hits
            // match no case below, so nothing is sent, but the timer is still reset. Hits on
            // deleted vehicles are never sent.
            if (e.Hit.Vehicle.LifeStatus == LifeStatus.Delete)
            {
                return;
            }

            // Each user action needs its own flag. For example, with only HitNotEnforced set,
            // Accepted hits are sent while violations and ignored hits are dropped.
            switch (e.Hit.UserAction)
            {
                case UserActionType.Accepted:
                    if ((SettingsManager.SettingLive & LiveType.HitNotEnforced) != 0)
                    {
                        SecurityCenterClient.SendHit(e.Hit);
                    }
                    break;
                case UserActionType.Enforced:
                    if ((SettingsManager.SettingLive & LiveType.HitEnforced) != 0)
                    {
                        SecurityCenterClient.SendHit(e.Hit);
                    }
                    break;
                case UserActionType.Reject:
                    if ((SettingsManager.SettingLive & LiveType.HitRejected) != 0)
                    {
                        SecurityCenterClient.SendHit(e.Hit);
                    }
                    break;
            }
            // Runs for every hit that reaches the switch, whether or not it was sent.
            ResetKeepAliveTimer();
        }

        public void HandleUnitStateChanged(IUnitStateProvider unitStateProvider, UnitStateChangedEventArgs unitStateEventArgs)
        {
            // So that a secondary role cannot send to the Gateway position updates that were handled by the primary role.
            if ((SettingsManager.SettingLive & LiveType.UnitState) != 0)
            {
                if (unitStateEventArgs?.UnitState?.Position != null)
                {
                    // Whether this position is sent depends on the limiter's time and distance
                    // thresholds.
                    if (m_positionLimiter.Process(unitStateEventArgs.UnitState, SecurityCenterClient))
                    {
                        ResetKeepAliveTimer();
                    }
                }
            }
        }

        public void HandleVehicleChanged(IVehicleProvider pVehicleProvider, VehicleChangedEventArgs pVehicleEventArgs)
        {
            // So that a secondary role cannot send to the Gateway vehicle insert/update that were handled by the primary role.
            if ((SettingsManager.SettingLive & LiveType.Vehicle) != 0)
            {
                if (pVehicleEventArgs?.Vehicle != null)
                {
                    // Deletions are never forwarded, and they do not reset the timer.
                    if (pVehicleEventArgs.Vehicle.LifeStatus == LifeStatus.Delete)
                    {
                        return;
                    }

                    SecurityCenterClient.SendVehicle(pVehicleEventArgs.Vehicle);
                    ResetKeepAliveTimer();
                }
            }
        }

        public bool IsConnectedToGateway()
        {
            // Checks disposal first, so a disposed client is never queried.
            return !m_disposed && SecurityCenterClient.IsConnected;
        }

        #endregion

        private void ResetKeepAliveTimer()
        {
            if (m_disposed)
            {
                throw new ObjectDisposedException(nameof(LiveAdapter));
            }

            // Before the first connect there is no timer, so this does nothing. Otherwise Stop
            // then Start makes the next tick a full 60 s away.
            if (m_keepAliveTimer != null)
            {
                m_keepAliveTimer.Stop();
                m_keepAliveTimer.Start();
            }
        }

        private void StartKeepAliveTimer()
        {
            if (m_disposed)
            {
                throw new ObjectDisposedException(nameof(LiveAdapter));
            }

            // Reused on reconnect so the Elapsed handler is attached only once.
            if (m_keepAliveTimer == null)
            {
                m_keepAliveTimer = new Timer {Interval = KeepAlivePeriod};
                m_keepAliveTimer.Elapsed += OnKeepAlivePatroller;

            }
            m_keepAliveTimer.Start();
        }

        private void StopKeepAliveTimer()
        {
            // Null-safe because disconnect or dispose may happen before any connect created the
            // timer.
            m_keepAliveTimer?.Stop();
        }
    }
}
