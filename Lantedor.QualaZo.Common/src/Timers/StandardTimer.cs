/*
 * Wraps a System.Timers.Timer behind ITimer: AutoReset, Enabled and Interval read and write the
 * inner timer directly. Each inner Elapsed is raised again as Elapsed, with this object as sender
 * and the inner SignalTime in TimeElapsedEventArgs. The inner timer has no SynchronizingObject
 * set, so handlers run on thread-pool threads.
 */
using System;
using System.Threading;

namespace Lantedor.QualaZo.Common.Timers
{
    /// <summary>
    /// Timer implementation using <see cref="System.Timers.Timer"/>.
    /// </summary>
    public class StandardTimer : ITimer
    {
        #region Fields

        private readonly System.Timers.Timer m_timer;

        #endregion Fields


        #region Events

        /// <inheritdoc/>
        public event EventHandler<TimeElapsedEventArgs> Elapsed;

        #endregion Events


        #region Properties

        /// <inheritdoc/>
        public bool AutoReset
        {
            get
            {
                return m_timer.AutoReset;
            }

            set
            {
                m_timer.AutoReset = value;
            }
        }

        /// <inheritdoc/>
        public bool Enabled
        {
            get
            {
                return m_timer.Enabled;
            }

            set
            {
                m_timer.Enabled = value;
            }
        }

        /// <inheritdoc/>
        public double Interval
        {
            get
            {
                return m_timer.Interval;
            }

            set
            {
                // System.Timers.Timer rejects values of zero or less with an ArgumentException.
                m_timer.Interval = value;
            }
        }

        #endregion Properties


        #region Constructors

        /// <summary>
        /// Constructs a new instance of the <see cref="StandardTimer"/> class.
        /// </summary>
        public StandardTimer()
        {
            // Created disabled, so nothing fires until Start is called or Enabled is set; the
            // interval stays at the System.Timers default of 100 ms until it is changed.
            m_timer = new System.Timers.Timer
            {
                Enabled = false
            };
            m_timer.Elapsed += WhenTimerElapsed;
        }

        #endregion Constructors


        #region Methods

        /// <inheritdoc/>
        public void Dispose()
        {
            // Unhooking first means the inner timer no longer calls back into this object once it
            // is disposed.
            m_timer.Elapsed -= WhenTimerElapsed;
            m_timer.Dispose();
        }

        /// <inheritdoc/>
        public void Dispose(WaitHandle handle)
        {
            // Closes the caller's handle, then disposes exactly as Dispose() does.
            handle.SafeWaitHandle.Close();
            Dispose();
        }

        /// <inheritdoc/>
        public void Close()
        {
            m_timer.Close();
        }

        /// <inheritdoc/>
        public void Start()
        {
            m_timer.Start();
        }

        /// <inheritdoc/>
        public void Stop()
        {
            m_timer.Stop();
        }

        private void WhenTimerElapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            Elapsed?.Invoke(this, new TimeElapsedEventArgs(e.SignalTime));
        }

        #endregion Methods
    }
}
