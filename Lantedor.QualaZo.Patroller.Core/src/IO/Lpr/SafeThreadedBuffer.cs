using System;
using System.Collections.Generic;
using System.Threading;
using Lantedor.QualaZo.Common.Collection;
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Common.Infrastructure.Extensions.Threading;
using Lantedor.Extensions;
using Lantedor.QualaZo.Patroller.Core.Extension;

namespace Lantedor.QualaZo.Patroller.Core.IO.Lpr
{
    /// <summary>
    /// Queues items from any thread and delivers them one at a time to ItemReceived on a single
    /// background thread.
    /// </summary>
    public class SafeThreadedBuffer<T> : IDisposable
    {
        #region Constants
        private const string LogSourceName = "Patroller";
       #endregion

        #region Members
        private readonly IMessageManager m_messageManager;
        private readonly FixedSizeQueue<T> m_queue;
        private readonly Thread m_queueExaminerThread;
        private readonly object m_enqueueLock = new object();
        private volatile bool m_disposed;
        private volatile bool m_queueExaminerRunning;

        private readonly ManualResetEvent m_itemAvailable = new ManualResetEvent(false);
        protected readonly SemaphoreSlim UnitTestsExaminerThreadSemaphore = new SemaphoreSlim(1);
        #endregion

        #region Properties
        public bool IsDisposed => m_disposed;
        #endregion

        #region Events
        public delegate void ItemDelegate(T item);

        public event ItemDelegate ItemReceived;
        #endregion

        #region Constructor
        public SafeThreadedBuffer(int pFixedCapacity, bool pOverwriteIfFull, IMessageManager messageManager)
        {
            m_messageManager = messageManager;
            m_queue = new FixedSizeQueue<T>(pFixedCapacity, pOverwriteIfFull);

            m_queueExaminerRunning = true;

            try
            {
                m_queueExaminerThread = new Thread(QueueExaminerRun)
                {
                    Name = "SafeThreadedBuffer.QueueExaminerRun",
                    IsBackground = true
                };
                m_queueExaminerThread.Start();
            }
            catch
            {
                // Clears the state before rethrowing so the object does not look like it has a
                // running worker.
                m_queueExaminerRunning = false;
                m_queueExaminerThread = null;
                throw;
            }
        }
        #endregion

        #region IDisposable
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (m_disposed)
                return;

            m_disposed = true;
            m_queueExaminerRunning = false;

            // When called from a finalizer, only the flags are changed. The lock, the thread and
            // the wait handles are left alone.
            if (!disposing)
                return;

            // Lock out the threads waiting on the lock to enqueue before stopping the examiner thread.
            lock (m_enqueueLock)
            {
                // Wake up the examiner thread so it does not wait indefinitely when the system is shut down.
                m_itemAvailable.TrySet();
                UnitTestsExaminerThreadSemaphore.TryRelease();

                // Clear the queue.
                m_queue.Clear();
            }

            if (m_queueExaminerThread != null)
            {
                // Try to abort queue examiner thread.
                var examinerAborted = true;
                try
                {
                    // The worker catches ThreadAbortException and exits quietly. Join runs only if
                    // Abort did not throw, so Dispose does not wait on a thread that may still be
                    // running.
                    m_queueExaminerThread.Abort();
                }
                catch (Exception ex)
                {
                    examinerAborted = false;
                    m_messageManager.PostWarning(LogSourceName, "SafeThreadedBuffer failed to abort examiner queue thread.", ex);
                }

                // Try to join queue examiner thread.
                try
                {
                    // Join is skipped when Abort failed.
                    if (examinerAborted)
                        m_queueExaminerThread.Join();
                }
                catch (Exception ex)
                {
                    m_messageManager.PostWarning(LogSourceName, "SafeThreadedBuffer failed to join examiner queue thread.", ex);
                }
            }

            m_itemAvailable.Dispose();
            UnitTestsExaminerThreadSemaphore.Dispose();
        }
        #endregion

        #region Methods
        public void Enqueue(T item)
        {
            ThrowIfDisposed();
            lock (m_enqueueLock)
            {
                // Check to make sure we haven't already been disposed.
                ThrowIfDisposed();
                LockedEnqueue(item);
            }

            // Fire after the lock in case we have a synchronous notification on completion. That will limit the lock time in the consumer.
            m_itemAvailable.TrySet();
        }

        public void Enqueue(IEnumerable<T> items)
        {
            ThrowIfDisposed();
            lock (m_enqueueLock)
            {
                // Check to make sure we haven't already been disposed.
                ThrowIfDisposed();
                items.ForEach(LockedEnqueue);
            }

            // Fire after the lock in case we have a synchronous notification on completion. That will limit the lock time in the consumer.
            m_itemAvailable.TrySet();
        }
        #endregion

        #region Protected methods
        protected void ThrowIfDisposed()
        {
            if (m_disposed)
                throw new ObjectDisposedException(GetType().Name);
        }
        #endregion

        #region Private methods
        private void LockedEnqueue(T item)
        {
            // Once the worker has stopped, new items are silently dropped instead of being queued.
            if (m_queue == null || !m_queueExaminerRunning)
                return;

            m_queue.Enqueue(item);
        }

        private void QueueExaminerRun()
        {
            try
            {
                while (m_queueExaminerRunning)
                {
                    // Wait for the releasing signal.
                    UnitTestsExaminerThreadSemaphore.Wait();
                    
                    // Dispose releases the semaphore to wake the worker, so this check makes it
                    // exit instead of dequeuing.
                    if (!m_queueExaminerRunning)
                        return;
                    
                    var count = 0;
                    var item = default(T);
                    lock (m_enqueueLock)
                    {
                        count = m_queue.Count;
                        if (count > 0)
                            item = m_queue.Dequeue();

                        // Count was read before the dequeue, so 1 or less means the queue is now
                        // empty and the worker should block. For example, a count of 3 leaves 2
                        // items, so the event stays set and the loop runs again without waiting.
                        if (count <= 1)
                            m_itemAvailable.Reset();
                        else
                            m_itemAvailable.TrySet();
                    }

                    // Get out if we are closing down.
                    if (!m_queueExaminerRunning)
                        return;

                    if (count > 0)
                    {
                        // The synchronous notification may hold on this lock quite a while which is ok because we did that outside our lock.
                        try
                        {
                            ItemReceived?.Invoke(item);
                        }
                        catch (Exception ex) when (!(ex is ThreadAbortException))
                        {
                            m_messageManager.PostError(LogSourceName, "Unexpected error SafeThreadedBuffer.QueueExaminerRun", ex);
                        }

                        UnitTestsExaminerThreadSemaphore.TryRelease();
                    }
                    else
                    {
                        UnitTestsExaminerThreadSemaphore.TryRelease();
                        // Returns when Enqueue sets the event after adding items. Dispose also
                        // sets it, so this wait ends on shutdown.
                        m_itemAvailable.WaitOne();
                    }
                }
            }
            catch (ThreadAbortException)
            {
                //Nothing to do just end the thread.
            }
            catch (Exception ex)
            {
                m_messageManager.PostError(LogSourceName, "Unexpected error SafeThreadedBuffer.QueueExaminerRun", ex);
            }
        }
        #endregion
    }
}
