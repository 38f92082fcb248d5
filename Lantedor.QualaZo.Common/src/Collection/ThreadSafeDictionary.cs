using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Lantedor.QualaZo.Common.Collection
{
    /// <summary>
    /// Dictionary whose single operations are serialized by an internal lock. Keys and Values
    /// return copies, so they can be enumerated while other threads change the dictionary.
    /// </summary>
    public class ThreadSafeDictionary<TKey, TValue> : IEnumerable<KeyValuePair<TKey, TValue>>
    {
        private readonly Dictionary<TKey, TValue> m_items = new Dictionary<TKey, TValue>();
        private readonly object m_lock = new object();

        public TValue this[TKey key]
        {
            get { lock (m_lock) { return m_items[key]; } }
            set { lock (m_lock) { m_items[key] = value; } }
        }

        public int Count
        {
            get { lock (m_lock) { return m_items.Count; } }
        }

        public ICollection<TKey> Keys
        {
            get { lock (m_lock) { return m_items.Keys.ToList(); } }
        }

        public ICollection<TValue> Values
        {
            get { lock (m_lock) { return m_items.Values.ToList(); } }
        }

        public void Add(TKey key, TValue value)
        {
            lock (m_lock)
            {
                m_items.Add(key, value);
            }
        }

        public bool ContainsKey(TKey key)
        {
            lock (m_lock)
            {
                return m_items.ContainsKey(key);
            }
        }

        public bool TryGetValue(TKey key, out TValue value)
        {
            lock (m_lock)
            {
                return m_items.TryGetValue(key, out value);
            }
        }

        public bool Remove(TKey key)
        {
            lock (m_lock)
            {
                return m_items.Remove(key);
            }
        }

        public void Clear()
        {
            lock (m_lock)
            {
                m_items.Clear();
            }
        }

        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
        {
            lock (m_lock)
            {
                return m_items.ToList().GetEnumerator();
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
