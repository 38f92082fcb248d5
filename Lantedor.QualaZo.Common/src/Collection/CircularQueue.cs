using System;
using System.Collections.Generic;

namespace Lantedor.QualaZo.Common.Collection
{
    /// <summary>
    /// Double-ended queue of fixed capacity (not thread-safe). Adding to a full queue drops the
    /// item at the other end: AddLast drops the first, AddFirst drops the last.
    /// </summary>
    public class CircularQueue<T>
    {
        private readonly LinkedList<T> m_items = new LinkedList<T>();

        public CircularQueue(int capacity)
        {
            if (capacity <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(capacity));
            }
            Capacity = capacity;
        }

        public int Capacity { get; private set; }

        public int Size
        {
            get { return m_items.Count; }
        }

        public bool Empty
        {
            get { return m_items.Count == 0; }
        }

        public T First
        {
            get { return m_items.First.Value; }
        }

        public void AddLast(T item)
        {
            if (m_items.Count == Capacity)
            {
                m_items.RemoveFirst();
            }
            m_items.AddLast(item);
        }

        public void AddFirst(T item)
        {
            if (m_items.Count == Capacity)
            {
                m_items.RemoveLast();
            }
            m_items.AddFirst(item);
        }

        public T PopFirst()
        {
            var item = m_items.First.Value;
            m_items.RemoveFirst();
            return item;
        }

        public T PopLast()
        {
            var item = m_items.Last.Value;
            m_items.RemoveLast();
            return item;
        }

        public void Clear()
        {
            m_items.Clear();
        }
    }
}
