using System;
using System.Collections.Concurrent;
using System.Threading;
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Patroller.Core.Utilities;

namespace Lantedor.QualaZo.Patroller.Core.ReadFusing
{
    /// <summary>
    /// Class that enables to wait for a certain period and get feedback.
    /// </summary>
    /// <typeparam name="T">The type of data that will be transmitted.</typeparam>
    internal class MaxLatencyManager<T> : IMaxLatencyManager<T>
    {
        #region Constants

        /// <summary>
        /// Timeout to wait on the thread when disposing.
        /// </summary>
        public TimeSpan DisposeTimeout { get; set; } = TimeSpan.FromSeconds(5);

        /// <summary>
        /// TimeSpan that specifies no timeout.
        /// </summary>
        private static readonly TimeSpan s_Disabled = TimeSpan.FromMilliseconds(-1);

        #endregion

        #region Private member variables

        /// <summary>
        /// Auto-reset, so one Set wakes the output thread once even when several Adds arrive before
        /// it waits; the drain loop then empties the whole queue.
        /// </summary>
        private readonly EventWaitHandle m_newObjectEvent = new AutoResetEvent(false);

        /// <summary>
        /// Each entry holds its release deadline on the stopwatch clock. Entries arrive in deadline
        /// order, since Latency is fixed and Elapsed only grows.
        /// </summary>
        private readonly ConcurrentQueue<Tuple<TimeSpan, T>> m_queue = new ConcurrentQueue<Tuple<TimeSpan, T>>();

        private readonly ManualResetEvent m_shouldTerminateThreadEvent = new ManualResetEvent(false);
        private readonly Thread m_outputThread;
        private readonly IMessageManager m_messageManager;
        private readonly IStopwatch m_stopwatch;
        /// <summary>
        /// Holding this lock makes the disposed check and the enqueue atomic against each other
        /// within Add.
        /// </summary>
        private readonly object m_timerAndQueueLock = new object();
        private readonly EventWaitHandle m_timerEvent;
        private bool m_disposed;

        #endregion

        /// <summary>
        /// Raised when a given object waited for the specified <see cref="Latency"/> time.
        /// </summary>
        public event EventHandler<MaxLatencyReachedEventArgs<T>> LatencyReached;

        /// <summary>
        /// Represents the duration between the time an object is added to the provider and the moment it is made available in the output queue.
        /// </summary>
        public TimeSpan Latency { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="MaxLatencyManager{T}"/> class.
        /// </summary>
        /// <exception cref="ArgumentNullException">Raised when <paramref name="messageManager"/> is null.</exception>
        public MaxLatencyManager(TimeSpan latency, IMessageManager messageManager, IStopwatch stopwatch, EventWaitHandle timerEvent)
        {
            if (latency < TimeSpan.Zero)
                throw new ArgumentOutOfRangeException(nameof(latency), latency, $"{nameof(latency)} cannot be negative");

            Guard.ArgumentNotNull(messageManager, nameof(messageManager));

            Latency = latency;

            m_messageManager = messageManager;
            m_timerEvent = timerEvent;
            m_stopwatch = stopwatch;

            // The stopwatch must run before the thread starts or any Add, since all deadlines are
            // read from Elapsed.
            m_stopwatch.Start();

            m_outputThread = new Thread(OutputThreadMethod) { Name = "ReadFuserLatency" };
            m_outputThread.Start();
        }

        #region IDisposable implementation

        /// <inheritdoc />
        public void Dispose()
        {
            if (m_disposed)
                return;

            m_disposed = true;

            m_shouldTerminateThreadEvent.Set();

            // The wait is bounded by DisposeTimeout, so a LatencyReached handler that never
            // returns cannot hang Dispose forever.
            if (!m_outputThread.Join(DisposeTimeout))
            {
                m_messageManager.PostError(nameof(ReadFusing), "Timeout when trying to stop MaxLatencyManager output thread. Aborting it.");
                m_outputThread.Abort();
            }

            // The timer event is disposed here even though the caller supplied it, so it must not
            // be shared with another manager.
            m_timerEvent.Dispose();
            m_newObjectEvent.Dispose();
            m_shouldTerminateThreadEvent.Dispose();
        }

        #endregion

        /// <summary>
        /// Adds an object to the manager.
        /// </summary>
        public void Add(T o)
        {
            lock (m_timerAndQueueLock)
            {
                if (m_disposed)
                    throw new ObjectDisposedException(nameof(MaxLatencyManager<T>), $"{nameof(MaxLatencyManager<T>)} has already been disposed. Cannot call {nameof(Add)}.");

                // With a 500 ms latency and Elapsed at 2 s, the read is released once Elapsed
                // reaches 2.5 s.
                m_queue.Enqueue(new Tuple<TimeSpan, T>(m_stopwatch.Elapsed + Latency, o));

                m_newObjectEvent.Set();
            }
        }

        /// <summary>
        /// Method called by the output thread to manage the queue.
        /// </summary>
        private void OutputThreadMethod()
        {
            // Same timer for all objects. Slight gain in performance by reusing the same timer.
            var timer = new Timer(state =>
            {
                m_timerEvent.Set();
            });

            while (!m_disposed)
            {
                try
                {
                    // Wait for an object to be added or a finish command.
                    WaitHandle[] events = { m_newObjectEvent, m_shouldTerminateThreadEvent };
                    // Either event ends the wait; the disposed check below tells termination apart
                    // from a new object.
                    WaitHandle.WaitAny(events);

                    if (m_disposed)
                        break;

                    // Empty the queue.
                    while (m_queue.TryDequeue(out Tuple<TimeSpan, T> item))
                    {
                        // Time to wait before calling the action.
                        TimeSpan wait = item.Item1 - m_stopwatch.Elapsed;

                        // A deadline already in the past, or a zero latency, releases the item at
                        // once without arming the timer.
                        if (wait > TimeSpan.Zero)
                        {
                            // This is a one-shot callback, because the -1 period disables
                            // repetition. Each call re-arms the shared timer for the next item.
                            timer.Change(wait, s_Disabled);

                            events = new WaitHandle[] { m_timerEvent, m_shouldTerminateThreadEvent };
                            // Termination interrupts a long wait, so Dispose does not have to wait
                            // out the remaining latency.
                            WaitHandle.WaitAny(events);
                        }

                        // After disposal, items still queued are dropped without raising
                        // LatencyReached.
                        if (m_disposed)
                            break;

                        var queuedObject = item.Item2;
                        // Handlers run on the output thread, one item at a time. A slow handler
                        // delays every later item past its deadline.
                        LatencyReached?.Invoke(this, new MaxLatencyReachedEventArgs<T>(queuedObject));
                    }
                }
                catch (ThreadAbortException)
                {
                    // The thread is being aborted; the exception is rethrown by the runtime.
                    continue;
                }
                catch (Exception e)
                {
                    // A throwing handler is logged and ends that drain. Items left in the queue are
                    // picked up by a fresh drain, woken here.
                    m_messageManager.PostError(nameof(ReadFusing), $"Error when processing output in {nameof(MaxLatencyManager<T>)}.", e);
                    m_newObjectEvent.Set();
                }
            }

            timer.Dispose();
        }
    }
}
