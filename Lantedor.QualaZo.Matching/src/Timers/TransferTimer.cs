using System;
using System.Diagnostics;
using System.Threading;
using Lantedor.QualaZo.Common.Diagnostics;

namespace Lantedor.QualaZo.Matching.Timers
{
    /// <summary>
    /// Represents a timer with a delay that can vary between calls.
    /// </summary>
    internal abstract class TransferTimer : IDisposable
    {
        #region Events

        /// <summary>
        /// Occurs when the delay specified has elapsed.
        /// </summary>
        public event EventHandler<EventArgs> Elapsed;

        #endregion

        #region Fields

        /// <summary>
        /// Object used as instance wide lock.
        /// </summary>
        private readonly object m_instanceSyncRoot = new object();

        /// <summary>
        /// The underlying timer that raises the elapsed notification.
        /// </summary>
        private readonly Timer m_timer;

        /// <summary>
        /// If the timer is currently paused.
        /// </summary>
        private bool m_paused;

        /// <summary>
        /// Token used to cancel ongoing task as soon as instance is disposed.
        /// </summary>
        private readonly CancellationTokenSource m_cancellationTokenSource = new CancellationTokenSource();

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the time delay before the Elapsed event is raised.
        /// </summary>
        public TimeSpan Interval { get; set; }

        /// <summary>
        /// Gets the time when the timer last elapsed.
        /// </summary>
        protected DateTime LastElapsedTimestamp { get; private set; }

        /// <summary>
        /// Gets the cancellation token that can be used to cancel all ongoing tasks as soon as the timer is disposed.
        /// </summary>
        public CancellationToken CancellationToken => m_cancellationTokenSource.Token;

        /// <summary>
        /// Indicates if the timer has been disposed.
        /// </summary>
        protected bool Disposed { get; private set; }

        #endregion

        #region Constructor(s)

        /// <summary>
        /// Initializes a new instance of the <see cref="TransferTimer"/> class.
        /// </summary>
        protected TransferTimer()
        {
            // The callback passes no due time, so the timer stays idle until Reinitiate, Resume or
            // ForceScheduling arms it.
            m_timer = new Timer(state => OnTimerElapsed());
            // Starts at construction so a derived due-time calculation has a reference point
            // before the first elapse.
            LastElapsedTimestamp = DateTime.Now;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Cleanup the resources.
        /// </summary>
        public void Dispose()
        {
            // No finalizer is shown, so this path always runs with disposing set to true.
            Dispose(true);
        }

        /// <summary>
        /// Cleanup the resources.
        /// </summary>
        /// <param name="disposing">Indicates if it is safe to touch other objects (not finalizing).</param>
        protected virtual void Dispose(bool disposing)
        {
            if (Disposed)
                return;

            // Set before any cleanup so a second or concurrent call returns early instead of
            // disposing the timer twice.
            Disposed = true;

            if (!disposing)
                return;

            // Cancelling first lets a callback already running observe the token and stop early
            // while disposal waits on it.
            m_cancellationTokenSource.Cancel();
            m_timer.Change(Timeout.Infinite, Timeout.Infinite);

            using (var disposeTimerCanExit = new ManualResetEvent(false))
            {
                // Dispose with a wait handle signals only after running callbacks finish; it
                // returns false when the timer was already disposed, and then waiting would block
                // forever.
                if (m_timer.Dispose(disposeTimerCanExit))
                    disposeTimerCanExit.WaitOne();
            }
        }

        /// <summary>
        /// Pauses the timer.
        /// </summary>
        public void Pause()
        {
            lock (m_instanceSyncRoot)
            {
                // Wait for an infinite time to be sure it won't raise the elapsed event until a proper reinitiate/resume is requested.
                m_timer.Change(Timeout.Infinite, Timeout.Infinite);

                // Pausing twice is harmless; the flag and trace change only on the first call.
                if (!m_paused)
                {
                    Logger.Matching.TraceEvent(TraceEventType.Verbose, 0, "Paused {0}.", GetType().Name);
                    m_paused = true;
                }
            }
        }

        /// <summary>
        /// Resumes the timer.
        /// </summary>
        public void Resume()
        {
            lock (m_instanceSyncRoot)
            {
                // Reinitiate runs even when the timer was not paused, so Resume also reschedules a
                // running timer.
                if (m_paused)
                {
                    m_paused = false;
                    Logger.Matching.TraceEvent(TraceEventType.Verbose, 0, "Resuming {0}.", GetType().Name);
                }

                Reinitiate();
            }
        }

        /// <summary>
        /// Reinitiate the timer with a new due time.
        /// </summary>
        public void Reinitiate()
        {
            lock (m_instanceSyncRoot)
            {
                // TimeSpan.MaxValue means the timer never fires; a paused or disposed timer must
                // not be rearmed.
                if (Disposed || m_paused || Interval == TimeSpan.MaxValue)
                    return;

                // A derived class may return a negative span when the target time is already past.
                var dueTime = CalculateNextDueTime();
                // This avoids exceptions when trying to change the timer to due to some DST changes or date time modifications
                // If the next due time is negative we can force a check; an infinite (-1 ms) due time stays infinite
                if (dueTime != Timeout.InfiniteTimeSpan)
                    dueTime = Math.Max(dueTime, TimeSpan.FromSeconds(0));

                Logger.Matching.TraceEvent(TraceEventType.Verbose, 0, "Rescheduling {0} in {1}. Due time is {2}.", GetType().Name, dueTime.Format(), DateTime.Now.Add(dueTime).ToLongTimeString());

                // The period is infinite, so each elapse fires once and the timer must be
                // reinitiated to fire again.
                m_timer.Change(dueTime, TimeSpan.FromMilliseconds(Timeout.Infinite));
            }
        }

        /// <summary>
        /// Reschedule the timer to elapse in <see paramref="delay" /> instead of the calculated due time.
        /// Nothing is done if the timer is disposed, paused or has an infinite interval.
        /// </summary>
        /// <param name="delay">Timer delay.</param>
        public void ForceScheduling(TimeSpan delay)
        {
            lock (m_instanceSyncRoot)
            {
                // Same guards as Reinitiate so a forced run cannot override a pause or disposal.
                if (Disposed || m_paused || Interval == TimeSpan.MaxValue)
                    return;

                Logger.Matching.TraceEvent(TraceEventType.Information, 0, "Force rescheduling {0} in {1}. Due time is {2}.", GetType().Name, delay.Format(), DateTime.Now.Add(delay).ToLongTimeString());
                // The delay replaces the calculated due time for this one elapse only.
                m_timer.Change(delay, TimeSpan.FromMilliseconds(Timeout.Infinite));
            }
        }

        /// <summary>
        /// When overridden in a derived class, calculates the next time the timer should expire.
        /// </summary>
        /// <returns>The amount of time before the timer should expire.</returns>
        protected abstract TimeSpan CalculateNextDueTime();

        private void OnTimerElapsed()
        {
            // Runs on a thread-pool thread and outside the instance lock, so derived due-time
            // calculations may read a value being updated.
            LastElapsedTimestamp = DateTime.Now;
            RaiseElapsed();
        }

        private void RaiseElapsed()
        {
            Elapsed?.Invoke(this, new EventArgs());
        }
        #endregion
    }
}
