/*
 * Schedules two kinds of read transfer, full and partial, each on its own timer, and raises
 * Elapsed with a flag telling which kind is due. Each timer handler first pauses both timers. It
 * then takes a one-slot semaphore so that a full and a partial transfer never run at once, raises
 * Elapsed while holding it, and afterwards releases it and resumes the timers. Enable and Disable
 * set a flag that gates the handlers and every public scheduling call. Dispose marks the object
 * disposed before disposing the semaphore, and the handlers check that mark so a late tick neither
 * transfers nor releases the disposed semaphore.
 */
using System;
using System.Diagnostics;
using System.Threading;

using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Matching.Timers;

namespace Lantedor.QualaZo.Matching
{
    /// <summary>
    /// Manages transfer between current reads and ZoneManager.
    /// </summary>
    internal sealed class TransferManager : IDisposable
    {
        /// <summary>
        /// Scheduling state reported by NotStarted and Paused; it is set in the finally blocks of
        /// Pause, Resume, Start and both Reschedule methods, so it changes even when those calls
        /// return early because the scheduler is disabled.
        /// </summary>
        internal enum State
        {
            NotStarted,
            Started,
            Paused
        };

        /// <summary>
        /// Guards m_enabled; the timer handlers hold it while calling Pause, which takes it again,
        /// and this works because Monitor locks are reentrant on the same thread.
        /// </summary>
        private readonly object m_enabledSyncRoot = new object();
        private readonly TimeSpan m_fullTransfer;
        private readonly TimeSpan m_partialTransfer;
        /// <summary>
        /// One slot shared by both handlers: whichever holds it is the only one raising Elapsed, so
        /// full and partial transfers are serialized.
        /// </summary>
        private readonly SemaphoreSlim m_transferringAccessSyncRoot;

        private State m_currentState;
        /// <summary>
        /// Volatile because timer threads read it without a lock, and Dispose sets it before
        /// disposing the semaphore.
        /// </summary>
        private volatile bool m_disposed;
        private bool m_enabled;

        /// <summary>
        /// Stays null when the full and partial intervals are equal, which is why every use of it
        /// is null-conditional.
        /// </summary>
        private TransferTimer m_partialTransferTimer;
        private TransferTimer m_periodicTransferTimer;

        public TransferManager(TimeSpan fullTransfer, TimeSpan partialTransfer)
        {
            m_transferringAccessSyncRoot = new SemaphoreSlim(1, 1);

            // A zero interval becomes TimeSpan.MaxValue; for example, a full interval of 30
            // minutes with a partial interval of zero yields two timers, the partial one set to
            // MaxValue.
            m_fullTransfer = DeactivateIfZero(fullTransfer);
            m_partialTransfer = DeactivateIfZero(partialTransfer);
            m_currentState = State.NotStarted;

            InitializeTimers();

            m_enabled = true;
        }

        /// <summary>
        /// Raised synchronously on the timer thread while the transfer semaphore is held; the
        /// argument is true for a partial transfer and false for a full one.
        /// </summary>
        public event EventHandler<ElapsedEventArgs> Elapsed;

        public bool NotStarted
        {
            get { return m_currentState == State.NotStarted; }
        }

        public bool Paused
        {
            get { return m_currentState == State.Paused; }
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        private void Dispose(bool disposing)
        {
            if (m_disposed)
                return;

            m_disposed = true;

            if (disposing == false)
                return;

            // Disposed right after m_disposed is set, so a handler blocked in Wait gets
            // ObjectDisposedException, which that handler catches.
            m_transferringAccessSyncRoot.Dispose();

            m_periodicTransferTimer.Elapsed -= OnPeriodicTransferTimerElapsed;

            if (m_partialTransferTimer != null)
            {
                m_partialTransferTimer.Elapsed -= OnPartialTransferTimerElapsed;
                m_partialTransferTimer.Dispose();
            }

            m_periodicTransferTimer.Dispose();
        }

        /// <summary>
        /// This method is called when the timer elapses and a partial update is due.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void OnPartialTransferTimerElapsed(object sender, EventArgs e)
        {
            if (m_disposed)
                return;

            try
            {
                lock (m_enabledSyncRoot)
                {
                    if (m_enabled == false)
                        return;

                    Pause();
                }

                // Records whether this handler owns the semaphore, so the finally block releases
                // it and resumes the timers only in that case.
                var aquired = false;

                try
                {
                    // Check if the Transferring resource is available to avoid waiting Timeout seconds.
                    aquired = m_transferringAccessSyncRoot.Wait(TimeSpan.FromSeconds(1));

                    // A partial tick that cannot get the semaphore within one second is dropped
                    // rather than queued; the timers stay paused, and the handler holding the
                    // semaphore resumes them when it finishes.
                    if (aquired == false)
                    {
                        Logger.Matching.TraceEvent(TraceEventType.Information, 0,
                            "Partial transfer elapsed while a Periodic transfer is being performed.");

                        return;
                    }

                    Logger.Matching.TraceEvent(TraceEventType.Verbose, 0,
                        "Partial transfer timer has elapsed. Proceeding...");

                    RaiseTransferElapsed(true);

                    Logger.Matching.TraceEvent(TraceEventType.Verbose, 0,
                        "Partial transfer has been completed.");
                }
                catch (ObjectDisposedException)
                {
                    // If m_transferringAccessSyncRoot is disposed while waiting on it.
                }
                catch (Exception ex)
                {
                    Logger.Matching.TraceEvent(TraceEventType.Error, 0, "Partial transfer failed with exception: {0}",
                        ex);
                }
                finally
                {
                    // Skipped after disposal because releasing a disposed SemaphoreSlim throws; if
                    // Dispose runs between this check and Release, the outer catch absorbs the
                    // ObjectDisposedException.
                    if (m_disposed == false)
                    {
                        if (aquired)
                        {
                            m_transferringAccessSyncRoot.Release();

                            Resume();
                        }
                    }
                }
            }
            catch (ObjectDisposedException)
            {
            }
        }

        /// <summary>
        /// This method is called when the timer elapses and a full update is due.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void OnPeriodicTransferTimerElapsed(object sender, EventArgs e)
        {
            if (m_disposed)
                return;

            // The full handler needs the sender's cancellation token for its unbounded wait, so a
            // tick from anything other than a TransferTimer is ignored.
            var timer = sender as TransferTimer;
            if (timer == null)
                return;

            try
            {
                lock (m_enabledSyncRoot)
                {
                    if (m_enabled == false)
                        return;

                    Pause();
                }

                var aquired = false;

                try
                {
                    // Check if the Transferring resource is available to avoid waiting Timeout seconds.
                    aquired = m_transferringAccessSyncRoot.Wait(TimeSpan.FromSeconds(1));

                    // Unlike a partial tick, a full transfer is not dropped: after the one-second
                    // try it waits for the running partial transfer to finish, or until the
                    // timer's token is cancelled. A cancellation lands in the general catch and
                    // leaves aquired false.
                    if (aquired == false)
                    {
                        Logger.Matching.TraceEvent(TraceEventType.Information, 0,
                            "Periodic transfer timer has elapsed while a Partial transfer is being performed. Waiting for it to be completed.");

                        m_transferringAccessSyncRoot.Wait(timer.CancellationToken);
                        aquired = true;

                        Logger.Matching.TraceEvent(TraceEventType.Verbose, 0,
                            "Proceeding with Periodic transfer...");
                    }
                    else
                    {
                        Logger.Matching.TraceEvent(TraceEventType.Verbose, 0,
                            "Periodic transfer timer has elapsed. Proceeding...");
                    }

                    RaiseTransferElapsed(false);

                    Logger.Matching.TraceEvent(TraceEventType.Verbose, 0,
                        "Periodic transfer has been completed.");
                }
                catch (ObjectDisposedException)
                {
                    // If m_transferringAccessSyncRoot is disposed while waiting on it.
                }
                catch (Exception ex)
                {
                    Logger.Matching.TraceEvent(TraceEventType.Error, 0,
                        "Periodic transfer failed with exception: {0}",
                        ex);
                }
                finally
                {
                    // Resume runs here even when the semaphore was never acquired, so a failed or
                    // cancelled full transfer still restarts both timers.
                    if (m_disposed == false)
                    {
                        if (aquired)
                            m_transferringAccessSyncRoot.Release();

                        Resume();
                    }
                }
            }
            catch (ObjectDisposedException)
            {
            }
        }

        /// <summary>
        /// Disables the scheduler.
        /// </summary>
        public void Disable()
        {
            // Leaves the timers untouched; their handlers then return at the enabled check before
            // pausing or transferring anything.
            lock (m_enabledSyncRoot)
            {
                m_enabled = false;
            }
        }

        /// <summary>
        /// Enables the scheduler.
        /// </summary>
        public void Enable()
        {
            lock (m_enabledSyncRoot)
            {
                m_enabled = true;
            }
        }

        /// <summary>
        /// Pauses the scheduler.
        /// </summary>
        public void Pause()
        {
            try
            {
                lock (m_enabledSyncRoot)
                {
                    if (m_enabled == false)
                        return;
                }

                m_partialTransferTimer?.Pause();
                m_periodicTransferTimer.Pause();
            }
            finally
            {
                // Set in finally, so the state reads Paused even when the scheduler is disabled
                // and the timers were not paused.
                m_currentState = State.Paused;
            }
        }

        /// <summary>
        /// Forces only the next due time of the full timer; the state becomes Started on every
        /// return, whether or not the scheduler is enabled.
        /// </summary>
        public void RescheduleFullUpdate(TimeSpan dueTime)
        {
            try
            {
                lock (m_enabledSyncRoot)
                {
                    if (m_enabled == false)
                        return;
                }

                // Note that I do not call periodicTransferTimer.Reinitiate(); because it makes no sense...
                m_periodicTransferTimer.ForceScheduling(dueTime);
            }
            finally
            {
                m_currentState = State.Started;
            }
        }

        /// <summary>
        /// Touches no timer when the partial timer was never created because the intervals matched,
        /// yet still sets the state to Started.
        /// </summary>
        public void ReschedulePartialUpdate(TimeSpan dueTime)
        {
            try
            {
                lock (m_enabledSyncRoot)
                {
                    if (m_enabled == false)
                        return;
                }

                // Note that I do not call partialTransferTimer.Reinitiate(); because it makes no sense...
                m_partialTransferTimer?.ForceScheduling(dueTime);
            }
            finally
            {
                m_currentState = State.Started;
            }
        }

        /// <summary>
        /// Resumes the scheduler.
        /// </summary>
        public void Resume()
        {
            try
            {
                lock (m_enabledSyncRoot)
                {
                    if (m_enabled == false)
                        return;
                }

                m_partialTransferTimer?.Resume();
                m_periodicTransferTimer.Resume();
            }
            finally
            {
                m_currentState = State.Started;
            }
        }

        /// <summary>
        /// Starts the real-time update scheduling.
        /// </summary>
        public void Start()
        {
            try
            {
                lock (m_enabledSyncRoot)
                {
                    if (m_enabled == false)
                        return;
                }

                // Reinitiates the full timer before the partial one; when the scheduler is
                // disabled, neither timer is touched but the state still becomes Started.
                m_periodicTransferTimer.Reinitiate();
                m_partialTransferTimer?.Reinitiate();
            }
            finally
            {
                m_currentState = State.Started;
            }
        }

        /// <summary>
        /// Deactivate time if zero.
        /// </summary>
        /// <param name="transferInterval">The time span.</param>
        /// <returns></returns>
        private static TimeSpan DeactivateIfZero(TimeSpan transferInterval)
        {
            // Only an exact zero is replaced; negative intervals pass through unchanged.
            return transferInterval == TimeSpan.FromSeconds(0) ? TimeSpan.MaxValue : transferInterval;
        }

        /// <summary>
        /// Initializes the transfer timers.
        /// </summary>
        private void InitializeTimers()
        {
            // Full Read Update
            m_periodicTransferTimer = new FullTransferTimer
            {
                Interval = m_fullTransfer
            };
            m_periodicTransferTimer.Elapsed += OnPeriodicTransferTimerElapsed;

            // Equal intervals leave a single timer that drives only full transfers; this includes
            // two zero inputs, which both became MaxValue.
            if (m_fullTransfer.Equals(m_partialTransfer))
                return;

            // Partial Read Update
            m_partialTransferTimer = new PartialTransferTimer
            {
                Interval = m_partialTransfer
            };
            m_partialTransferTimer.Elapsed += OnPartialTransferTimerElapsed;
        }

        private void RaiseTransferElapsed(bool isPartial)
        {
            if (Elapsed != null)
                Elapsed(this, new ElapsedEventArgs(isPartial));
        }
    }
}
