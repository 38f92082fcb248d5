/*
 * Produces simulated odometry readings on a one-shot timer. Each tick turns the heading by the
 * rotational speed and moves the position by the configured speed over one interval, then raises
 * OdometryChanged with the new reading. Listeners subscribe through Add and Remove. The timer is
 * disarmed at the start of a tick and rearmed at its end, so ticks never overlap, and the
 * m_disposed flag stops further ticks after Dispose.
 */
using System;
using System.Threading;
using Lantedor.QualaZo.Common.Communication;
using Lantedor.QualaZo.Common.Sensors;
using Lantedor.QualaZo.Configuration;
using Lantedor.QualaZo.Patroller.Core.Communication;
using OdometryEventArgs = Lantedor.QualaZo.Patroller.Core.Communication.OdometryEventArgs;
using Lantedor.Geolocation;
using Lantedor.Geometry;

namespace Lantedor.QualaZo.Patroller.Core.Devices
{
    /// <summary>
    /// Provides a simulated odometry for testing purpose.
    /// </summary>
    internal class OdometrySimulator : IOdometryProvider, IDisposable
    {
        /// <summary>
        /// A new value takes effect only when the timer is next rearmed; the first tick always uses
        /// the initial 500 ms.
        /// </summary>
        internal TimeSpan EventTimeInterval { get => m_eventInterval; set => m_eventInterval = value; }
        /// <summary>
        /// Multiplied by the interval in seconds to give the heading change for one tick.
        /// </summary>
        internal double RotationalSpeed { get; set; }

        private TimeSpan m_eventInterval = TimeSpan.FromMilliseconds(500);

        private readonly Timer m_timer;

        private bool m_disposed;

        /// <summary>
        /// Starting reading at the origin with zero heading, speed and distance; its timestamp is
        /// the construction time.
        /// </summary>
        private Odometry m_lastOdometry = new Odometry(DateTime.Now, new Point2D(0, 0), new Heading(0), 0, 0);

        public event ProviderEventArgsDelegate<IOdometryProvider, OdometryEventArgs> OdometryChanged;

        internal OdometrySimulator()
        {
            // The period is Infinite, so the first tick fires once after the interval and later
            // ticks depend on ReinitiateTimer.
            m_timer = new Timer(OnTimerTick, null, (long)EventTimeInterval.TotalMilliseconds, Timeout.Infinite);
        }


        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// The flag is set on the first call only, so repeated calls do nothing; the timer is
        /// disposed only when disposing is true.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (m_disposed)
                return;

            m_disposed = true;

            if (disposing)
            {
                m_timer.Dispose();
            }
        }

        /// <summary>
        /// Raised on the timer's thread-pool thread, not on a UI thread.
        /// </summary>
        protected virtual void OnOdometryChanged(OdometryEventArgs e) => OdometryChanged?.Invoke(this, e);

        private void OnTimerTick(object state)
        {
            if (m_disposed)
                return;
            // Disarming first keeps a slow tick from being overlapped by the next one.
            m_timer.Change(Timeout.Infinite, Timeout.Infinite);
            // The setting is used as metres per second, so 10 m/s gives 36 km/h.
            var speed = SettingsManager.SettingOdometrySpeed * 3.6; // km/h
            var heading = m_lastOdometry.Heading + new Angle(RotationalSpeed * EventTimeInterval.TotalSeconds); // degree
            // For example, 10 m/s over the default 0.5 s interval gives a 5 m step.
            var arcLengthDistance = SettingsManager.SettingOdometrySpeed * EventTimeInterval.TotalSeconds; // m
            // The step direction comes from interpolating between the new and previous headings
            // with factor 0.5, not from either heading alone.
            var location = m_lastOdometry.Location + new Vector2D(heading.GetInterpolation(m_lastOdometry.Heading, 0.5), arcLengthDistance);
            var odometry = new Odometry(
                DateTime.Now,
                location,
                heading,
                speed,
                m_lastOdometry.ArcLengthDistance + arcLengthDistance);

            // Stored before raising the event so that the next tick builds on this reading.
            m_lastOdometry = odometry;
            OnOdometryChanged(new OdometryEventArgs(m_lastOdometry));
            ReinitiateTimer();
        }

        /// <summary>
        /// A null listener is ignored; adding the same listener twice subscribes its handler twice.
        /// </summary>
        public void Add(IOdometryListener listener)
        {
            if (listener != null)
            {
                OdometryChanged += listener.HandleOdometryChanged;
            }
        }

        /// <summary>
        /// A null listener is ignored; each call removes one subscription of the handler.
        /// </summary>
        public void Remove(IOdometryListener listener)
        {
            if (listener != null)
            {
                OdometryChanged -= listener.HandleOdometryChanged;
            }
        }

        private void ReinitiateTimer()
        {
            // Time spent in event handlers since the reading was made is subtracted from the next
            // delay: with a 500 ms interval and 120 ms of handling, the next tick comes after 380
            // ms.
            var timeSinceLastOdometryTimestamp = DateTime.Now.Subtract(m_lastOdometry.TimeStamp);
            try
            {
                // The ObjectDisposedException catch covers a Dispose that lands between this check
                // and the Change call.
                if (m_disposed)
                    return;

                if (timeSinceLastOdometryTimestamp > EventTimeInterval)
                {
                    // When handling took longer than the interval, the next tick fires after 10
                    // ms; a zero period keeps the timer one-shot.
                    m_timer.Change(TimeSpan.FromMilliseconds(10), TimeSpan.Zero);
                }
                else
                {
                    m_timer.Change(EventTimeInterval.Subtract(timeSinceLastOdometryTimestamp), TimeSpan.Zero);
                }
            }

            catch (ObjectDisposedException)
            {
            }
        }
    }
}
