using System.Collections.Generic;
using System.Linq;

namespace Lantedor.QualaZo.Common.Collection
{
    /// <summary>
    /// Thread-safe dictionary that does not throw on a missing key: reading an absent key gives
    /// default, and it can also be read the other way, from a value to its key.
    /// </summary>
    public class SafeDictionary<TKey, TValue>
    {
        private readonly Dictionary<TKey, TValue> m_items = new Dictionary<TKey, TValue>();

        /// <summary>
        /// Gets the value of the key, or default when the key is absent; setting adds or replaces.
        /// </summary>
        public TValue this[TKey key]
        {
            get
            {
                lock (m_items)
                {
                    TValue value;
                    return key != null && m_items.TryGetValue(key, out value) ? value : default(TValue);
                }
            }
            set
            {
                lock (m_items)
                {
                    m_items[key] = value;
                }
            }
        }

        /// <summary>
        /// Gets the key of the first entry holding the value, or default when none does.
        /// </summary>
        public TKey this[TValue value]
        {
            get
            {
                lock (m_items)
                {
                    var comparer = EqualityComparer<TValue>.Default;
                    foreach (var pair in m_items)
                    {
                        if (comparer.Equals(pair.Value, value))
                        {
                            return pair.Key;
                        }
                    }
                    return default(TKey);
                }
            }
        }

        public int Count
        {
            get { lock (m_items) { return m_items.Count; } }
        }

        public ICollection<TKey> Keys
        {
            get { lock (m_items) { return m_items.Keys.ToList(); } }
        }

        public ICollection<TValue> Values
        {
            get { lock (m_items) { return m_items.Values.ToList(); } }
        }

        /// <summary>
        /// Adds the entry, replacing the value of a key already present.
        /// </summary>
        public void Add(TKey key, TValue value)
        {
            lock (m_items)
            {
                m_items[key] = value;
            }
        }

        public bool ContainsKey(TKey key)
        {
            lock (m_items)
            {
                return key != null && m_items.ContainsKey(key);
            }
        }

        public bool Remove(TKey key)
        {
            lock (m_items)
            {
                return key != null && m_items.Remove(key);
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
