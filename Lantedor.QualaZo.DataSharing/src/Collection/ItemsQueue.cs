using System;
using System.Collections.Concurrent;
using System.Threading;

using Lantedor.QualaZo.Common;

namespace Lantedor.QualaZo.DataSharing.Collection
{
    /// <summary>
    /// Queue of TItem. Queue has a notification that is triggered only when an item is added on an empty queue.
    /// Thread safe.
    /// </summary>
    internal sealed class ItemsQueue<TItem> : IDisposable where TItem : class
    {
        private readonly AutoResetEvent m_itemQueuedWaitHandle;
        private readonly ConcurrentQueue<TItem> m_items;
        /// <summary>
        /// Plain flag with no locking; Enqueue can race with Dispose, which is why Set is guarded
        /// below.
        /// </summary>
        private bool m_disposed;

        /// <summary>
        /// The count of items in the queue.
        /// </summary>
        public uint Count => (uint)m_items.Count;

        /// <summary>
        /// Whether or not there are items or not.
        /// </summary>
        public bool HasItems => m_items.IsEmpty == false;

        /// <summary>
        /// Notification for when an item is queued.
        /// </summary>
        public WaitHandle ItemQueued => m_itemQueuedWaitHandle;

        /// <summary>
        /// The event starts unsignalled; being auto-reset, each signal wakes a single waiter.
        /// </summary>
        public ItemsQueue()
        {
            m_itemQueuedWaitHandle = new AutoResetEvent(false);
            m_items = new ConcurrentQueue<TItem>();
        }

        /// <summary>
        /// Releases the notification handle.
        /// </summary>
        public void Dispose()
        {
            // Repeated Dispose calls do nothing.
            if (m_disposed)
            {
                return;
            }
            // Set to not stall.
            m_itemQueuedWaitHandle.Set();
            // Set runs just before this, so a thread waiting on ItemQueued is released instead of
            // blocking on a disposed handle.
            m_itemQueuedWaitHandle.Dispose();
            m_disposed = true;
        }

        /// <summary>
        /// Dequeue an item.
        /// </summary>
        /// <returns>True if the dequeue was successful.</returns>
        public bool Dequeue()
        {
            // The dequeued item is discarded; use TryPeek first to read it. Returns false on an
            // empty queue.
            return m_items.TryDequeue(out var item);
        }

        /// <summary>
        /// Enqueue an item.
        /// </summary>
        /// <param name="item">The item to add to queue.</param>
        public void Enqueue(TItem item)
        {
            Guard.ArgumentNotNull(item, nameof(item));

            // Items queued after disposal are dropped silently.
            if (m_disposed)
            {
                return;
            }

            // The item is queued before the signal is raised, so a woken waiter always finds it
            // present.
            m_items.Enqueue(item);

            try
            {
                // Set is called on every enqueue, not only on an empty queue; repeated signals
                // collapse into one while no one waits.
                m_itemQueuedWaitHandle.Set();
            }
            catch (ObjectDisposedException)
            {
                // System did dispose of the object already, ignore.
            }
        }

        /// <summary>
        /// Get a peek at the first item.
        /// </summary>
        /// <param name="item">The item associated with the peak.</param>
        /// <returns></returns>
        public bool TryPeek(out TItem item)
        {
            return m_items.TryPeek(out item);
        }
    }
}
