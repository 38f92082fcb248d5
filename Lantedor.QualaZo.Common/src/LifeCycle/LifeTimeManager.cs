using System;
using System.Threading;

namespace Lantedor.QualaZo.Common.LifeCycle
{
    /// <summary>
    /// Life of an object kept in memory: permanent, or transient until a UTC expiration time at
    /// which LifeExpired is raised once. CancelExpiration makes a transient life permanent.
    /// </summary>
    public sealed class LifeTimeManager : ILifeStrategy
    {
        private readonly object m_lock = new object();
        private Timer m_timer;
        private bool m_isLifeExpired;
        private EventHandler m_lifeExpired;

        /// <summary>
        /// A permanent life.
        /// </summary>
        public LifeTimeManager()
        {
            LifeStatus = LifeStatus.Permanent;
        }

        /// <summary>
        /// A transient life that ends at expirationUtc.
        /// </summary>
        public LifeTimeManager(DateTime expirationUtc)
        {
            LifeStatus = LifeStatus.Transient;
            ExpirationUtc = expirationUtc;
            var due = expirationUtc.ToUniversalTime() - DateTime.UtcNow;
            if (due < TimeSpan.Zero)
            {
                due = TimeSpan.Zero;
            }
            m_timer = new Timer(OnTimer, null, due, Timeout.InfiniteTimeSpan);
        }

        public DateTime? ExpirationUtc { get; private set; }

        public LifeStatus LifeStatus { get; private set; }

        public bool IsLifeExpired
        {
            get { lock (m_lock) { return m_isLifeExpired; } }
        }

        public event EventHandler LifeExpired
        {
            add { lock (m_lock) { m_lifeExpired += value; } }
            remove { lock (m_lock) { m_lifeExpired -= value; } }
        }

        /// <summary>
        /// Stops a pending expiration; the life becomes permanent.
        /// </summary>
        public void CancelExpiration()
        {
            lock (m_lock)
            {
                if (m_isLifeExpired)
                {
                    return;
                }
                DisposeTimer();
                LifeStatus = LifeStatus.Permanent;
                ExpirationUtc = null;
            }
        }

        public void Dispose()
        {
            lock (m_lock)
            {
                DisposeTimer();
            }
        }

        private void OnTimer(object state)
        {
            EventHandler handler;
            lock (m_lock)
            {
                if (m_timer == null || m_isLifeExpired)
                {
                    return;
                }
                m_isLifeExpired = true;
                DisposeTimer();
                handler = m_lifeExpired;
            }
            handler?.Invoke(this, EventArgs.Empty);
        }

        private void DisposeTimer()
        {
            m_timer?.Dispose();
            m_timer = null;
        }
    }
}
