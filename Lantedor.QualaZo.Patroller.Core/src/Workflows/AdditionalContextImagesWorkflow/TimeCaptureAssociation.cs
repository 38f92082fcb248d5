/*
 * Marks one camera's capture point ready at a given UTC time. A time already past makes it ready
 * at once without raising Ready; otherwise a one-shot timer fires 50 ms after that time, sets
 * IsReady and raises Ready. The protected constructor lets a derived class set the time later
 * through SetWhen, which rearms the timer.
 */
using System;
using Lantedor.QualaZo.Common.Timers;

namespace Lantedor.QualaZo.Patroller.Core.Workflows.AdditionalContextImagesWorkflow
{
    internal class TimeCaptureAssociation : ICameraCaptureAssociation
    {
        public string CameraName { get; }
        public bool IsReady { get; private set; }
        public DateTime When { get; private set; }
        public event EventHandler Ready;

        private readonly ITimerFactory m_timerFactory;
        private const double TimerDelay = 50;
        private bool m_disposed;
        private ITimer m_timer;

        protected TimeCaptureAssociation(string name, ITimerFactory timerFactory)
        {
            CameraName = name;
            m_timerFactory = timerFactory;
        }

        public TimeCaptureAssociation(string name, DateTime when, ITimerFactory timerFactory)
            : this(name, timerFactory)
        {
            SetWhen(when);
        }

        ~TimeCaptureAssociation()
        {
            Dispose(false);
        }

        private void OnTimerElapsed(object sender, TimeElapsedEventArgs e)
        {
            IsReady = true;
            Ready?.Invoke(this, EventArgs.Empty);
        }

        protected void SetWhen(DateTime when)
        {
            When = when;
            // When is compared with DateTime.UtcNow, so it must be in UTC.
            IsReady = When <= DateTime.UtcNow;

            if (!IsReady)
            {
                // A timer from an earlier SetWhen is stopped and disposed before the new one is
                // created.
                if (m_timer != null)
                {
                    m_timer.Stop();
                    m_timer.Dispose();
                }
                m_timer = m_timerFactory.Create();
                // The interval is the time left plus 50 ms, so IsReady is set only after When has
                // passed: a When 2 s ahead gives 2000 + 50 = 2050 ms.
                m_timer.Interval = (When - DateTime.UtcNow).TotalMilliseconds + TimerDelay;
                m_timer.Elapsed += OnTimerElapsed;
                m_timer.AutoReset = false;
                m_timer.Start();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only explicit disposal stops, unhooks and disposes the timer; the finalizer path returns
        /// at once.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (m_disposed || !disposing)
                return;

            m_disposed = true;
            if (m_timer == null) return;
            m_timer.Stop();
            m_timer.Elapsed -= OnTimerElapsed;
            m_timer.Dispose();
        }
    }
}
