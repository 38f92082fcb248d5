using System.Collections.Generic;

namespace Lantedor.QualaZo.Common.Collection
{
    /// <summary>
    /// FIFO queue holding at most a fixed number of items (not thread-safe). When it is full, a new
    /// item either pushes out the oldest one (overwriteIfFull) or is itself dropped.
    /// </summary>
    public class FixedSizeQueue<T>
    {
        private readonly T[] m_items;
        private readonly bool m_overwriteIfFull;
        private int m_first;
        private int m_count;

        public FixedSizeQueue(int capacity, bool overwriteIfFull)
        {
            m_items = new T[capacity];
            m_overwriteIfFull = overwriteIfFull;
        }

        public int Count
        {
            get { return m_count; }
        }

        /// <summary>
        /// The newest item, or default when the queue is empty.
        /// </summary>
        public T Last
        {
            get { return m_count == 0 ? default(T) : PeekFromLast(0); }
        }

        /// <summary>
        /// Adds an item; returns false when it was dropped because the queue is full.
        /// </summary>
        public bool Enqueue(T item)
        {
            if (m_count == m_items.Length)
            {
                if (!m_overwriteIfFull || m_items.Length == 0)
                {
                    return false;
                }
                Dequeue();
            }
            m_items[(m_first + m_count) % m_items.Length] = item;
            m_count++;
            return true;
        }

        public T Dequeue()
        {
            if (m_count == 0)
            {
                throw new System.InvalidOperationException("The queue is empty.");
            }
            var item = m_items[m_first];
            m_items[m_first] = default(T);
            m_first = (m_first + 1) % m_items.Length;
            m_count--;
            return item;
        }

        /// <summary>
        /// Returns the item at the given distance from the newest one (0 is the newest).
        /// </summary>
        public T PeekFromLast(int index)
        {
            if (index < 0 || index >= m_count)
            {
                throw new System.ArgumentOutOfRangeException(nameof(index));
            }
            return m_items[(m_first + m_count - 1 - index) % m_items.Length];
        }

        public void Clear()
        {
            for (var i = 0; i < m_items.Length; i++)
            {
                m_items[i] = default(T);
            }
            m_first = 0;
            m_count = 0;
        }
    }
}
