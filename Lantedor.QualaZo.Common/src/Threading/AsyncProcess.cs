/*
 * Runs a background queue that feeds IAsyncObj items to one callback, either one at a time on a
 * dedicated thread or with up to six callbacks running at once on pool tasks. Producers add items
 * under a lock on m_queue and signal m_waitObj, which is the only thing that wakes the worker once
 * it has drained the queue. Items can go to the back or the front, can be queued without waking
 * the worker, and can be removed in bulk or by exact runtime type. An optional one-shot timer
 * queues a shared keep-alive object when no item has been dispatched for a whole period. Dispose
 * wakes the worker, waits for it and aborts it if it does not stop in time.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Lantedor.QualaZo.Common.Collection;
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Common.Entities;

namespace Lantedor.QualaZo.Common.Threading
{

    public class AsyncProcess : IAsyncProcess, IDisposable
    {

        #region Constants

        public const int DefaultWaitTimeoutMilliseconds = 1000;

        /// <summary>
        /// How long Dispose waits, after aborting the worker, for it to finish unwinding.
        /// </summary>
        private const int AbortWaitTimeoutMilliseconds = 5000;

        /// <summary>
        /// Number of semaphore permits in asynchronous mode, so at most this many callbacks run at
        /// the same time.
        /// </summary>
        private const int MaxAsyncThreads = 6;

        #endregion

        #region Members

        /// <summary>
        /// Holds the VehicleId or HitId of every item the asynchronous worker has taken off the
        /// queue and whose callback has not yet returned; synchronous mode never adds to it.
        /// </summary>
        private readonly SynchronizedCollection<Guid> m_eventsBeingSent = new SynchronizedCollection<Guid>();
        private readonly CircularQueue<IAsyncObj> m_queue;
        /// <summary>
        /// One keep-alive instance is reused for every timer signal, so several queued keep-alives
        /// are the same object.
        /// </summary>
        private readonly KeepAliveObject m_keepAliveObject = new KeepAliveObject();
        /// <summary>
        /// Volatile because the worker thread and pool tasks read it while another thread disposes.
        /// </summary>
        private volatile bool m_disposed;
        /// <summary>
        /// Milliseconds; 1800000 / 60000 gives the 30 minutes named below.
        /// </summary>
        private int m_keepAlivePeriod = 1800000;
        private Thread m_thread;
        private System.Timers.Timer m_timerKeepAlive;

        private bool m_useKeepAlive;
        /// <summary>
        /// Auto-reset: each Set releases one WaitOne, and several Sets made while the worker is
        /// busy collapse into one, which loses nothing because the worker empties the queue before
        /// it waits again.
        /// </summary>
        private AutoResetEvent m_waitObj = new AutoResetEvent(false);

        #endregion

        #region Constructors

        /// <summary>
        /// The worker thread starts here but blocks on m_waitObj until the first item is added with
        /// a wake-up, Dispose is called, or something else sets the event.
        /// </summary>
        public AsyncProcess(int queueSize, DelegateAsync callback, bool asyncSend = false, int disposeWaitTimeoutMilliseconds = DefaultWaitTimeoutMilliseconds)
        {
            DisposeWaitTimeoutMilliseconds = disposeWaitTimeoutMilliseconds;
            m_queue = new CircularQueue<IAsyncObj>(queueSize);
            AsyncProcessCallBack = callback;
            // The asyncSend flag picks the loop for the object's whole lifetime; a background
            // thread does not keep the process alive.
            m_thread = new Thread(asyncSend ? new ThreadStart(RunAsynchronous) : new ThreadStart(RunSynchronous))
            {
                Name = asyncSend ? "SendAsync" : "SendSync",
                IsBackground = true
            };
            try
            {
                m_thread.Start();
            }
            catch
            {
                // Clearing the field lets Dispose skip the join and abort for a thread that never
                // started.
                m_thread = null;
                throw;
            }
        }

        #endregion

        #region Events

        public event Action QueueEmpty;

        #endregion

        #region Properties

        public SynchronizedCollection<Guid> EventsBeingSent => m_eventsBeingSent;

        public int DisposeWaitTimeoutMilliseconds { get; set; }

        /// <summary>
        /// When UseKeepAlive=true. 
        /// The KeepAlivePeriod sets the duration between each signal. 
        /// The default KeepAlivePeriod is 30 minutes.
        /// </summary>
        public int KeepAlivePeriod
        {
            get
            {
                return m_keepAlivePeriod;
            }
            set
            {
                // The timer reads this value only when it is created, so a change made while
                // keep-alive is on does not reach an existing timer.
                m_keepAlivePeriod = value;
            }
        }

        /// <summary>
        /// Maximumn number of events that can be stacked in the queue.
        /// </summary>
        public int QueueCapacity
        {
            get
            {
                lock (m_queue)
                {
                    return m_queue.Capacity;
                }
            }
        }

        /// <summary>
        /// Number of events in the queue.
        /// </summary>
        public int QueueSize
        {
            get
            {
                lock (m_queue)
                {
                    return m_queue.Size;
                }
            }
        }

        /// <summary>
        /// On initialization this will always be false. When set to true:
        /// 1- Send the keep alive event during a first connection with the server.
        /// 2- When no events are received during the KeepAlive period.
        /// </summary>
        public bool UseKeepAlive
        {
            get
            {
                return m_useKeepAlive;
            }

            set
            {
                if (m_useKeepAlive == value)
                {
                    return;
                }

                m_useKeepAlive = value;
                if (m_useKeepAlive)
                {
                    if (m_timerKeepAlive == null)
                    {
                        m_timerKeepAlive = new System.Timers.Timer();
                        m_timerKeepAlive.Elapsed += HandleKeepAliveTimeUp;
                        // One-shot: the timer fires once per restart, and it is restarted every
                        // time the worker dispatches an item, including the keep-alive object
                        // itself.
                        m_timerKeepAlive.AutoReset = false;
                        m_timerKeepAlive.Interval = m_keepAlivePeriod;
                    }

                    RestartKeepAliveTimer();
                }
                else
                {
                    // Turning keep-alive off disposes the timer; turning it on again builds a new
                    // one with the current period.
                    m_timerKeepAlive?.Dispose();
                    m_timerKeepAlive = null;
                }
            }
        }

        private DelegateAsync AsyncProcessCallBack { get; set; }

        #endregion

        #region Methods
        
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!m_disposed)
            {
                // Set first so the worker loops and the pool tasks see the flag before the event
                // wakes them.
                m_disposed = true;

                if (disposing)
                {
                    m_waitObj?.Set(); // Trigger the event to end ongoing Waits

                    if (m_timerKeepAlive != null)
                    {
                        m_timerKeepAlive.Dispose();
                        m_timerKeepAlive = null;
                    }

                    if (m_thread != null)
                    {
                        // Waits up to DisposeWaitTimeoutMilliseconds for the worker to leave its
                        // loop, and aborts it only if that join times out.
                        if ((m_waitObj == null) ||
                            (!m_thread.Join(DisposeWaitTimeoutMilliseconds)))
                        {
                            m_thread.Abort();
                            m_thread.Join(AbortWaitTimeoutMilliseconds);
                        }
                        m_thread = null;
                    }

                    if (m_waitObj != null)
                    {
                        m_waitObj.Close();
                        m_waitObj.Dispose();
                        m_waitObj = null;
                    }
                }
            }
        }

        /// <summary>
        /// Adds data to be processed at the end of the queue.
        /// </summary>
        /// <param name="data">Data to be processed.</param>
        public void AddProcessData(IAsyncObj data)
        {
            if (m_disposed)
            {
                // Rejected after disposal because m_waitObj may already be closed and set to null.
                throw new ObjectDisposedException("AsyncProcess");
            }

            lock (m_queue)
            {
                m_queue.AddLast(data);
            }
            // Signalled outside the lock so the worker can take the queue lock as soon as it
            // wakes.
            m_waitObj.Set();
        }

        /// <summary>
        /// Adds data to be processed at the beginning of the queue.
        /// </summary>
        /// <param name="data">Data to be processed.</param>
        public void AddProcessDataFirstPriority(IAsyncObj data)
        {
            if (m_disposed)
            {
                throw new ObjectDisposedException("AsyncProcess");
            }

            lock (m_queue)
            {
                // Puts the item ahead of everything already waiting, so it is the next one the
                // worker pops.
                m_queue.AddFirst(data);
            }
            m_waitObj.Set();
        }

        public void Clear()
        {
            lock (m_queue)
            {
                m_queue.Clear();
            }
            // Raised on the calling thread, so handlers may run here as well as on the worker
            // thread.
            QueueEmpty?.Invoke();
        }

        /// <summary>
        /// Removes all queued data of the specified type from the queue.
        /// </summary>
        /// <param name="type">Type of data to remove from queue.</param>
        public void ClearData(Type type)
        {
            // Keeps the order of the remaining items by rotating the queue once: each item is
            // popped from the back and, unless its exact type matches, pushed back on the front.
            // For example, [A, B, C] with B's type removed goes [C, A, B], then [C, A], then [A,
            // C]. Derived types do not match.
            bool empty;
            lock (m_queue)
            {
                int size = m_queue.Size;
                for (int i = 0; i < size; i++)
                {
                    var data = m_queue.PopLast();
                    if (data.GetType() != type)
                    {
                        m_queue.AddFirst(data);
                    }
                }
                empty = m_queue.Empty;
            }
            // The event is raised outside the lock and only when nothing is left.
            if (empty)
            {
                QueueEmpty?.Invoke();
            }
        }

        /// <summary>
        /// It returns the first entry in the queue without removing the entry from the queue.
        /// </summary>
        /// <returns>Null if the queue is empty.</returns>
        public object PeekFirst()
        {
            lock (m_queue)
            {
                // Returns the front item without removing it, or null when the queue is empty.
                return m_queue.Size == 0 ? null : m_queue.First;
            }
        }

        /// <summary>
        /// Add data at the end of the queue.
        /// It won't be processed before Hit is called.
        /// </summary>
        /// <param name="data">Data to be processed.</param>
        public void QueueProcessData(IAsyncObj data)
        {
            // Unlike AddProcessData this neither checks for disposal nor signals m_waitObj, so the
            // item waits until a later add, Dispose or timer signal wakes the worker.
            lock (m_queue)
            {
                m_queue.AddLast(data);
            }
        }

        /// <summary>
        /// Add data at the beginning of the queue.
        /// It won't be processed before Hit is called.
        /// </summary>
        /// <param name="data">Data to be processed.</param>
        public void QueueFirstProcessData(IAsyncObj data)
        {
            lock (m_queue)
            {
                m_queue.AddFirst(data);
            }
        }

        public void Terminate()
        {
            // Aborts the worker first so it stops taking items, then empties the queue and raises
            // QueueEmpty.
            m_thread?.Abort();
            Clear();
        }

        /// <summary>
        /// Keeps track of all events sent. This is important for asynchronous sending.
        /// When matching rules, we need to know which events were already sent to send
        /// events in order and avoid duplicates.
        /// </summary>
        /// <param name="data"></param>
        private void AddEventBeingSent(IAsyncObj data)
        {
            // Only Vehicle and Hit items are tracked; any other item type is ignored here and in
            // RemoveEventBeingSent.
            if (data is Vehicle vehicle)
            {
                m_eventsBeingSent.Add(vehicle.VehicleId);
                return;
            }
            if (data is Hit hit)
            {
                m_eventsBeingSent.Add(hit.HitId);
            }
        }

        private void HandleKeepAliveTimeUp(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Goes through the normal add path, so it wakes the worker, and it throws
            // ObjectDisposedException if the timer fires after disposal.
            AddProcessData(m_keepAliveObject);
        }

        private void RemoveEventBeingSent(IAsyncObj data)
        {
            if (data is Vehicle vehicle)
            {
                m_eventsBeingSent.Remove(vehicle.VehicleId);
                return;
            }
            if (data is Hit hit)
            {
                m_eventsBeingSent.Remove(hit.HitId);
            }
        }

        private void RestartKeepAliveTimer()
        {
            if (m_disposed)
            {
                return;
            }

            // Does nothing while keep-alive is off or the timer has not been created.
            if (!UseKeepAlive)
            {
                return;
            }

            // Stop then Start restarts the countdown from a full period.
            m_timerKeepAlive?.Stop();
            m_timerKeepAlive?.Start();
        }

        private void RunSynchronous()
        {
            // The first wait lasts until the first signal, so an empty queue raises no QueueEmpty
            // before anything has been added.
            m_waitObj.WaitOne();
            while (!m_disposed)
            {
                try
                {
                    IAsyncObj data = null;
                    lock (m_queue)
                    {
                        // Only the pop happens under the lock, so the callback never runs while
                        // the lock is held and producers are not blocked by it.
                        if (!m_queue.Empty)
                        {
                            data = m_queue.PopFirst();
                        }
                    }
                    if (data != null)
                    {
                        // An item popped after disposal has begun is dropped instead of being
                        // passed to the callback.
                        if (m_disposed)
                        {
                            break;
                        }
                        RestartKeepAliveTimer();
                        AsyncProcessCallBack(data);
                    }
                    else
                    {
                        // Raised every time the worker finds nothing to do, including after a
                        // wake-up that brought no new item.
                        QueueEmpty?.Invoke();
                        if (!m_disposed)
                        {
                            m_waitObj.WaitOne();
                        }
                    }
                }
                catch (ThreadAbortException)
                {
                    break;
                }
                catch (Exception exception)
                {
                    // Callback failures are reported and the loop moves on to the next item.
                    MessageManager.This.PostError("AsyncProcess", "Background task failed", exception);
                }
            }
        }

        private void RunAsynchronous()
        {
            // Tells finishing tasks whether the semaphore can still be released; it is cleared
            // once the loop and the final drain are over.
            bool isWaiting;
            try
            {
                isWaiting = true;
                using (SemaphoreSlim permitToRun = new SemaphoreSlim(MaxAsyncThreads, MaxAsyncThreads))
                {
                    try
                    {
                        m_waitObj.WaitOne();
                        while (!m_disposed)
                        {
                            // Process data asynchronously
                            IAsyncObj data = null;
                            lock (m_queue)
                            {
                                if (!m_queue.Empty)
                                {
                                    // The item is recorded as being sent while the lock is still
                                    // held, so EventsBeingSent lists it before the next pop.
                                    data = m_queue.PopFirst();
                                    if (data != null)
                                    {
                                        AddEventBeingSent(data);
                                    }
                                }
                            }
                            if (data != null)
                            {
                                // Blocks while six callbacks are running; the queue is not touched
                                // in that time.
                                permitToRun.Wait();
                                if (m_disposed)
                                {
                                    // Gives back the permit just taken so the count stays right
                                    // for the drain below.
                                    permitToRun.Release();
                                    RemoveEventBeingSent(data);
                                    break;
                                }
                                RestartKeepAliveTimer();
                                // The lambda captures the data variable declared inside this
                                // iteration, so each task gets its own item.
                                Task.Run(() =>
                                {
                                    try
                                    {
                                        if (!m_disposed)
                                        {
                                            AsyncProcessCallBack(data);
                                        }
                                        // The id is removed after the callback returns, or at once
                                        // when disposal has begun.
                                        RemoveEventBeingSent(data);
                                    }
                                    catch (ThreadAbortException) { }
                                    catch (OperationCanceledException) { }
                                    catch (Exception exception)
                                    {
                                        MessageManager.This.PostError("AsyncProcess", "Background task failed", exception);
                                    }
                                    finally
                                    {
                                        if (isWaiting)
                                        {
                                            try
                                            {
                                                // Every task returns its permit here whatever the
                                                // callback does, which is what lets the drain loop
                                                // below finish.
                                                permitToRun?.Release();
                                            }
                                            catch (ObjectDisposedException) { }
                                        }
                                    }
                                });
                            }
                            else
                            {
                                QueueEmpty?.Invoke();
                                if (!m_disposed)
                                {
                                    m_waitObj.WaitOne();
                                }
                            }
                        }

                        // Taking all six permits waits until every task started by this loop has
                        // finished, before the semaphore is disposed at the end of the using
                        // block.
                        for (int i = 0; i < MaxAsyncThreads; i++)
                        {
                            permitToRun.Wait();
                        }
                    }
                    finally
                    {
                        // Set after the drain, so a task that completes later does not release a
                        // disposed semaphore.
                        isWaiting = false;
                    }
                }
            }
            catch (ThreadAbortException)
            {
            }
            catch (Exception exception)
            {
                // Failures outside the callbacks end this loop after being reported; the thread
                // then exits.
                MessageManager.This.PostError("AsyncProcess", "Background task failed", exception);
            }
        }

        #endregion
    }
}
