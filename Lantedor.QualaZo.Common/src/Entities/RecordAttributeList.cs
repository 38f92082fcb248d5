using System;
using System.Collections;
using System.Collections.Generic;

namespace Lantedor.QualaZo.Common.Entities
{
    /// <summary>
    /// Class that holds a list of record attribute.
    /// </summary>
    [Serializable]
    public class RecordAttributeList : IEnumerable<RecordAttribute>
    {
        #region Fields

        /// <summary>
        /// The list of record attributes
        /// </summary>
        private readonly List<RecordAttribute> m_attributes;

        #endregion

        #region Properties

        /// <summary>
        /// Gets the number of record attributes.
        /// </summary>
        public int Count
        {
            get
            {
                // Locking on the list itself means the null check below can never matter; a null
                // list would already throw here. The list constructor that takes an external list
                // can produce that case.
                lock (m_attributes)
                {
                    return m_attributes != null ? m_attributes.Count : 0;
                }
            }
        }

        /// <summary>
        /// Gets the record attribute value corresponding to the specified key (or null if no value was found for that key).
        /// </summary>
        /// <param name="key">The record attribute key.</param>
        /// <returns>The record attribute value.</returns>
        public string this[string key]
        {
            get
            {
                // A linear scan that returns the first match, so with duplicate keys the earliest
                // one wins. Comparison is ordinal and case-sensitive.
                lock (m_attributes)
                {
                    if (m_attributes == null)
                    {
                        return null;
                    }
                    foreach (RecordAttribute recordAttribute in m_attributes)
                    {
                        if (recordAttribute.Key == key)
                        {
                            return recordAttribute.Value;
                        }
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Gets the record attribute at the specified index.
        /// </summary>
        /// <param name="index">The record attribute index.</param>
        /// <returns>The record attribute.</returns>
        public RecordAttribute this[int index]
        {
            get
            {
                // Count takes the same lock again, which works because Monitor locks are
                // re-entrant on the same thread. An out-of-range index returns null instead of
                // throwing.
                lock (m_attributes)
                {
                    return (m_attributes == null) || (index < 0) || (index >= Count) ? null : m_attributes[index];
                }
            }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Default constructor.
        /// </summary>
        public RecordAttributeList()
        {
            m_attributes = new List<RecordAttribute>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RecordAttributeList"/> class.
        /// </summary>
        /// <param name="attributes">A list of record attributes.</param>
        public RecordAttributeList(List<RecordAttribute> attributes)
        {
            // The caller's list is kept, not copied, so outside changes to it bypass this class's
            // locking. Passing null makes every locked member throw.
            m_attributes = attributes;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RecordAttributeList"/> class.
        /// </summary>
        /// <param name="dico">A dictionary containing (key, value) pairs of record attributes.</param>
        public RecordAttributeList(IDictionary<string, string> dico)
        {
            m_attributes = new List<RecordAttribute>();
            // A null dictionary throws here. Keys are trimmed by the RecordAttribute constructor,
            // so two keys that differ only in surrounding spaces become duplicates.
            foreach (var entry in dico)
            {
                m_attributes.Add(new RecordAttribute(entry.Key, entry.Value));
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Clears the attributes.
        /// </summary>
        public void Clear()
        {
            lock (m_attributes)
            {
                m_attributes.Clear();
            }
        }

        /// <summary>
        /// Gets all the record attributes.
        /// </summary>
        /// <returns>The list of record attributes.</returns>
        public List<RecordAttribute> GetAttributes()
        {
            // The copy is made under the lock so it cannot race with a concurrent Clear.
            lock (m_attributes)
            {
                return new List<RecordAttribute>(m_attributes);
            }
        }

        /// <summary>
        /// Gets the enumerator.
        /// </summary>
        /// <returns>An enumerator over the record attribute list.</returns>
        public IEnumerator<RecordAttribute> GetEnumerator()
        {
            // The enumerator indexes back into this list on each step rather than taking a
            // snapshot, so concurrent changes can cause items to be skipped or repeated, or make
            // Current return null.
            return new RecordAttributeEnumerator(this);
        }

        /// <summary>
        /// Converts the record attributes to a dictionary.
        /// </summary>
        /// <returns>A dictionary of record attributes.</returns>
        public IDictionary<string, string> ToDictionary()
        {
            Dictionary<string, string> result = new Dictionary<string, string>();
            // Only the first value for a duplicated key is kept, which matches the string indexer.
            // A null key throws when it is added to the dictionary.
            foreach (var recordAttribute in this)
            {
                if (!result.ContainsKey(recordAttribute.Key))
                {
                    result.Add(recordAttribute.Key, recordAttribute.Value);
                }
            }
            return result;
        }

        #region IEnumerable Members

        /// <summary>
        /// Returns an enumerator that iterates through a collection.
        /// </summary>
        /// <returns>An <see cref="T:System.Collections.IEnumerator"></see> object that can be used to iterate through the collection.</returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        #endregion

        #region Nested Types

        /// <summary>
        /// Record attribute enumerator class.
        /// </summary>
        [Serializable]
        private class RecordAttributeEnumerator : IEnumerator<RecordAttribute>
        {
            #region Fields

            private RecordAttributeList m_attributes;
            private int m_index;

            #endregion

            #region Properties

            /// <summary>
            /// Current record attribute accessor.
            /// </summary>
            /// <value>The current record attribute.</value>
            public RecordAttribute Current
            {
                get
                {
                    // Each access goes through the locked int indexer, so each single read is
                    // locked but the iteration as a whole is not.
                    return (null == m_attributes) || (m_index < 0) || (m_index >= m_attributes.Count) ? null : m_attributes[m_index];
                }
            }

            /// <summary>
            /// Non-generic version of the Current property.
            /// </summary>
            /// <value>The current record attribute.</value>
            object IEnumerator.Current
            {
                get
                {
                    return Current;
                }
            }

            #endregion

            #region Constructors

            /// <summary>
            /// Initializes a new instance of the <see cref="RecordAttributeEnumerator"/> class.
            /// </summary>
            /// <param name="pAttributes">The record attributes to iterate through.</param>
            public RecordAttributeEnumerator(RecordAttributeList pAttributes)
            {
                m_attributes = pAttributes;
                m_index = -1;
            }
            #endregion

            #region Methods

            /// <summary>
            /// Releases all resources used by this enumerator.
            /// </summary>
            public void Dispose()
            {
                // After Dispose, MoveNext returns false and Current returns null.
                m_attributes = null;
            }

            /// <summary>
            /// Moves to the next record attribute of the collection.
            /// </summary>
            /// <returns>
            /// true if the enumerator was successfully advanced to the next element;
            /// false if the enumerator has passed the end of the collection.
            /// </returns>
            public bool MoveNext()
            {
                // The index starts at -1, so the first MoveNext lands on element 0.
                ++m_index;
                return m_attributes != null && m_index < m_attributes.Count;
            }

            /// <summary>
            /// Resets the enumerator to the first element of the collection.
            /// </summary>
            public void Reset()
            {
                m_index = -1;
            }

            #endregion
        }

        #endregion
    }
}
