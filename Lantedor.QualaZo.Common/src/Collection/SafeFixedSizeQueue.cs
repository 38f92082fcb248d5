using System.Collections.Generic;
using System.Linq;

namespace Lantedor.QualaZo.Common.Collection
{
    /// <summary>
    /// Thread-safe FIFO queue holding at most a fixed number of items. When it is full, a new item
    /// either pushes out the oldest one (keepNewest) or is itself dropped.
    /// </summary>
    public class SafeFixedSizeQueue<T>
    {
        private readonly Queue<T> m_items = new Queue<T>();
        private readonly int m_maximumSize;
        private readonly bool m_keepNewest;

        public SafeFixedSizeQueue(int maximumSize, bool keepNewest)
        {
            m_maximumSize = maximumSize;
            m_keepNewest = keepNewest;
        }

        public int Count
        {
            get { lock (m_items) { return m_items.Count; } }
        }

        public bool Empty
        {
            get { return Count == 0; }
        }

        /// <summary>
        /// Adds an item; returns false when it was dropped because the queue is full.
        /// </summary>
        public bool Enqueue(T item)
        {
            lock (m_items)
            {
                if (m_items.Count >= m_maximumSize)
                {
                    if (!m_keepNewest)
                    {
                        return false;
                    }
                    m_items.Dequeue();
                }
                m_items.Enqueue(item);
                return true;
            }
        }

        public void EnqueueRange(IEnumerable<T> items)
        {
            foreach (var item in items)
            {
                Enqueue(item);
            }
        }

        public T Dequeue()
        {
            lock (m_items)
            {
                return m_items.Count == 0 ? default(T) : m_items.Dequeue();
            }
        }

        public bool TryDequeue(out T item)
        {
            lock (m_items)
            {
                if (m_items.Count == 0)
                {
                    item = default(T);
                    return false;
                }
                item = m_items.Dequeue();
                return true;
            }
        }

        public T PeekFromFirst()
        {
            lock (m_items)
            {
                return m_items.Count == 0 ? default(T) : m_items.Peek();
            }
        }

        public List<T> ToList()
        {
            lock (m_items)
            {
                return m_items.ToList();
            }
        }

        public void Clear()
        {
            lock (m_items)
            {
                m_items.Clear();
            }
        }
    }
}
