/*
 * Runs queued actions one at a time, in enqueue order, on a single thread that Start launches and
 * Dispose aborts. Enqueue and DoWork share a concurrent queue and a monitor object: producers add
 * and pulse, and the worker drains the queue and sleeps on the monitor when it is empty. A failing
 * action is reported through UnhandledException and does not stop the loop.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using Lantedor.Threading;

namespace Lantedor.QualaZo.Patroller.Core.PayByPlate
{
    /// <summary>
    /// Allows the enqueing of generic actions to perform on a working thread. Generics actions that are
    /// added to the queue are processed sequentially.
    /// </summary>
    public class WorkerThread : IDisposable
    {
        private readonly ConcurrentQueue<Action> m_queue;
        /// <summary>
        /// Monitor used only to let Enqueue wake the worker while the queue is empty.
        /// </summary>
        private readonly object m_waitObject;
        private bool m_isDisposed;
        private Thread m_thread;

        /// <summary>
        /// Event fired when Worker thread raises an unhandled exception.
        /// </summary>
        public event EventHandler<ExceptionEventArgs> UnhandledException;

        /// <summary>
        /// Initializes a new <see cref="WorkerThread"/> instance.
        /// </summary>
        public WorkerThread() : this("WorkerThread") { }

        /// <summary>
        /// Initializes a new <see cref="WorkerThread"/> instance.
        /// </summary>
        public WorkerThread(string threadName)
        {
            m_queue = new ConcurrentQueue<Action>();
            // Created but not started, so actions enqueued before Start wait in the queue. It is a
            // foreground thread, so it keeps the process running until it is aborted.
            m_thread = new Thread(DoWork) { Name = threadName };
            m_waitObject = new object();
        }

        /// <summary>
        /// Releases all resources used by this <see cref="WorkerThread"/>.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases all resources used by this <see cref="WorkerThread"/>.
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (m_isDisposed)
                return;

            if (disposing && m_thread != null)
            {
                // Abort raises ThreadAbortException inside DoWork, which ends the loop; actions
                // still queued never run.
                m_thread.Abort();
                m_thread = null;
            }

            m_isDisposed = true;
        }

        /// <summary>
        /// Releases unmanaged resources and performs other cleanup operations before the
        /// <see cref="WorkerThread"/> is reclaimed by garbage collection.
        /// </summary>
        ~WorkerThread()
        {
            Dispose(false);
        }

        /// <summary>
        /// Enqueues an action to be performed by the worker thread.
        /// </summary>
        /// <param name="action">Action to be performed.</param>
        public void Enqueue(Action action)
        {
            m_queue.Enqueue(action);

            // Monitor requires the lock to be held for the pulse. A pulse sent while the worker is
            // not waiting is lost.
            lock (m_waitObject)
                Monitor.Pulse(m_waitObject);
        }

        /// <summary>
        /// Starts the thread
        /// </summary>
        public void Start()
        {
            m_thread.Start();
        }

        /// <summary>
        /// Raises the <see cref="UnhandledException"/> event.
        /// </summary>
        /// <param name="e">Parameters associated with the event.</param>
        protected virtual void InvokeUnhandledException(ExceptionEventArgs e)
        {
            // Raised on the worker thread, so handlers run there.
            UnhandledException?.Invoke(this, e);
        }

        /// <summary>
        /// Method called by the worker thread.
        /// </summary>
        private void DoWork()
        {
            try
            {
                while (true)
                {
                    // Only the worker dequeues, so actions run strictly in the order they were
                    // enqueued.
                    if (m_queue.TryDequeue(out Action task))
                    {
                        try
                        {
                            task();
                        }
                        catch (ThreadAbortException)
                        {
                            // Rethrown so an abort is not reported as a task failure and does end
                            // the loop.
                            throw;
                        }
                        catch (Exception ex)
                        {
                            // Other failures are reported, and the loop moves on to the next
                            // action.
                            InvokeUnhandledException(new ExceptionEventArgs(ex));
                        }
                    }
                    else
                    {
                        // The 100 ms timeout bounds the delay when a pulse arrives between the
                        // failed dequeue and this wait.
                        lock (m_waitObject)
                            Monitor.Wait(m_waitObject, TimeSpan.FromMilliseconds(100));
                    }
                }
            }
            catch (ThreadAbortException)
            {
                //ignore abort
            }
        }
    }
}
