/*
 * Keeps a work queue of read uploads. Producers enqueue ids. Workers take items, hold them in a
 * processing dictionary keyed by creation id, and then either mark them processed or requeue them.
 * A semaphore is released once per enqueued item, so each semaphore slot stands for one item at
 * the head of the waiting list. Every list, dictionary and counter access happens under a single
 * lock. Error mode spreads from requeued items to later takes until a non-error item is processed
 * or pending items are cleared.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Lantedor.QualaZo.CurbSense.ValueObjects;

namespace Lantedor.QualaZo.CurbSense.Repositories
{
    public class ReadUploadRepository : IDisposable
    {
        #region Private Members
        /// <summary>
        /// The items queue. Uploaded items go from left to right (AddLast/First).
        /// </summary>
        private readonly LinkedList<ReadUploadItem> m_items;
        /// <summary>
        /// Starts at zero and is released after each AddLast. A successful Wait therefore claims
        /// exactly one waiting item and can rely on the list being non-empty.
        /// </summary>
        private readonly SemaphoreSlim m_itemsSemaphore;
        /// <summary>
        /// Items handed out to workers, keyed by CreationId. A taken item sits here, not in the
        /// waiting list, until it is processed or requeued.
        /// </summary>
        private readonly Dictionary<int, ReadUploadItem> m_processingItems;
        private readonly object m_itemsLock = new object();
        /// <summary>
        /// Set when an item is requeued. While set, taken items keep their error flag and
        /// ErrorWorkerCount reports at least 1, until a non-error item is processed or
        /// ClearPendings runs.
        /// </summary>
        private bool m_errorModeForced;
        /// <summary>
        /// Number of Take calls that are currently waiting on the semaphore or taking an item.
        /// </summary>
        private int m_waitingWorkerCount;
        #endregion

        public ReadUploadRepository(TraceSource logger)
        {
            Logger = logger ?? throw new ArgumentNullException(nameof(logger));
            m_items = new LinkedList<ReadUploadItem>();
            m_itemsSemaphore = new SemaphoreSlim(0);
            m_processingItems = new Dictionary<int, ReadUploadItem>();
        }

        public int ErrorWorkerCount
        {
            get
            {
                lock (m_itemsLock)
                {
                    return ErrorWorkerCountUnlocked;
                }
            }
        }

        private int ErrorWorkerCountUnlocked
        {
            get
            {
                var workerCount = m_processingItems.Values.Count(i => i.IsInErrorMode);

                // Example: two processing items, neither in error, with error mode forced, gives a
                // count of 1. The error state stays visible even while the requeued item waits in
                // the list.
                if (m_errorModeForced && workerCount == 0)
                {
                    workerCount = 1;
                }

                return workerCount;
            }
        }

        public TraceSource Logger { get; }

        public int PendingUploadCount
        {
            get
            {
                lock (m_itemsLock)
                {
                    return PendingUploadCountUnlocked;
                }
            }
        }

        /// <summary>
        /// Reads both collections without taking m_itemsLock, so the result is consistent only when
        /// the caller already holds it, as PendingUploadCount and Progress do.
        /// </summary>
        public int PendingUploadCountUnlocked => m_items.Count + m_processingItems.Count;

        public UploadProgress Progress
        {
            get
            {
                int total;
                int processing;
                int waiting;
                int erred;
                lock (m_itemsLock)
                {
                    total = PendingUploadCountUnlocked;
                    processing = m_processingItems.Count;
                    waiting = m_waitingWorkerCount;
                    erred = ErrorWorkerCountUnlocked;
                }

                // Erred can be 1 while processing is 0, when error mode is forced and nothing is
                // in processing. The clamp keeps the active count at 0 instead of -1.
                return new UploadProgress(total, Math.Max(0, processing - erred), waiting, erred);
            }
        }

        public int WaitingWorkerCount
        {
            get
            {
                lock (m_itemsLock)
                {
                    return m_waitingWorkerCount;
                }
            }
        }

        public void Add(Guid itemId, CancellationToken cancellationToken)
        {
            var item = new ReadUploadItem(itemId);
            lock (m_itemsLock)
            {
                // Checked inside the lock, so an add cancelled before this point never reaches the
                // queue.
                cancellationToken.ThrowIfCancellationRequested();
                m_items.AddLast(item);
                // If Release throws, the item is removed again so the list and the semaphore count
                // stay equal.
                try
                {
                    m_itemsSemaphore.Release();
                }
                catch
                {
                    m_items.RemoveLast();
                    throw;
                }
            }

            Logger.TraceEvent(TraceEventType.Verbose, 0, $"The item {item.CreationId} for read '{item.ReadId}' added to the waiting queue of '{nameof(ReadUploadRepository)}'.");
        }

        public async Task AddAsync(IEnumerable<Guid> ids, CancellationToken cancellationToken)
        {
            var count = 0;
            foreach (var id in ids)
            {
                Add(id, cancellationToken);

                // Every fifth id the loop rechecks cancellation and yields to the caller. For
                // example, 12 ids yield after the 5th and the 10th.
                if (++count % 5 == 0)
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    await Task.Yield();
                }
            }
        }

        public void ClearPendings()
        {
            lock (m_itemsLock)
            {
                // An item is removed only after its slot is claimed. An item whose slot a Take has
                // already won stays in the list for that Take's TakeOneItem.
                while (m_items.Count > 0 && m_itemsSemaphore.Wait(0))
                {
                    m_items.RemoveFirst();
                }
                m_errorModeForced = false;
            }
        }

        public void RequeueItem(ReadUploadItem item)
        {
            bool moved;
            lock (m_itemsLock)
            {
                // Only an item still in processing is requeued. An unknown or already processed
                // item is just logged as a warning.
                moved = m_processingItems.Remove(item.CreationId);
                if (moved)
                {
                    // The requeued item goes to the tail and forces error mode for items taken
                    // afterwards.
                    item.IsInErrorMode = true;
                    m_errorModeForced = true;
                    m_items.AddLast(item);
                    try
                    {
                        m_itemsSemaphore.Release();
                    }
                    catch
                    {
                        m_items.RemoveLast();
                        throw;
                    }
                }
            }

            if (moved)
            {
                Logger.TraceEvent(TraceEventType.Verbose, 0, $"The item {item.CreationId} for read '{item.ReadId}' moved from the processing items list to the waiting queue of {nameof(ReadUploadRepository)}.");
            }
            else
            {
                var message = $"The item {item.CreationId} for read '{item.ReadId}' cannot be added to the waiting queue of {nameof(ReadUploadRepository)} because it is not in the processing items list.";
                Logger.TraceEvent(TraceEventType.Warning, 0, message);
            }
        }

        public void SetItemAsProcessed(ReadUploadItem item)
        {
            bool succeeded;
            lock (m_itemsLock)
            {
                succeeded = m_processingItems.Remove(item.CreationId);
                if (succeeded)
                {
                    // Processing a non-error item ends forced error mode, while processing an
                    // error item keeps it on.
                    m_errorModeForced = item.IsInErrorMode;
                }
            }

            if (!succeeded)
            {
                var error = item.IsInErrorMode ? " (in error)" : string.Empty;
                var message = $"The item {item.CreationId} for read '{item.ReadId}'{error} cannot be marked as processed by {nameof(ReadUploadRepository)} because it is not in the processing items list.";

                Logger.TraceEvent(TraceEventType.Warning, 0, message);
            }
        }

        public async Task<ReadUploadItem> Take(CancellationToken cancellationToken)
        {
            // The count is raised before waiting and lowered in finally. A cancelled WaitAsync
            // throws OperationCanceledException and still restores the count.
            IncrementWaitingWorkerCount();
            try
            {
                await m_itemsSemaphore.WaitAsync(cancellationToken);
                return TakeOneItem();
            }
            finally
            {
                DecrementWaitingWorkerCount();
            }
        }

        public bool TryTake(out ReadUploadItem item)
        {
            // Wait(0) claims a slot without blocking and leaves the waiting-worker count
            // untouched.
            if (m_itemsSemaphore.Wait(0))
            {
                item = TakeOneItem();
                return true;
            }
            item = null;
            return false;
        }

        private void DecrementWaitingWorkerCount()
        {
            lock (m_itemsLock)
            {
                m_waitingWorkerCount--;
            }
        }

        private void IncrementWaitingWorkerCount()
        {
            lock (m_itemsLock)
            {
                m_waitingWorkerCount++;
            }
        }

        private ReadUploadItem TakeOneItem()
        {
            lock (m_itemsLock)
            {
                // The slot the caller already claimed guarantees the list is not empty here.
                var item = m_items.First.Value;
                try
                {
                    // The item is added to processing before it leaves the list. A duplicate
                    // CreationId makes Add throw, so the item stays at the head and its slot is
                    // returned.
                    m_processingItems.Add(item.CreationId, item);
                }
                catch
                {
                    // Something is going wrong... Release the semaphore to ensure that no one gonna wait infinitely.
                    m_itemsSemaphore.Release();
                    throw;
                }
                m_items.RemoveFirst();

                // An item requeued in error loses its error flag if it is taken after forced mode
                // has been cleared.
                if (item.IsInErrorMode && !m_errorModeForced)
                {
                    item.IsInErrorMode = false;
                }

                return item;
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                m_itemsSemaphore?.Dispose();
                // Waiting and processing items are dropped without being logged or marked
                // processed.
                lock (m_itemsLock)
                {
                    m_items.Clear();
                    m_processingItems.Clear();
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }
    }
}
