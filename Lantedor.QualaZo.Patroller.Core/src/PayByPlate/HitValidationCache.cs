/*
 * Keeps a bounded map from hit IDs to validity flags and evicts entries in the order they were
 * first added. Indexer writes go through UpdateStatus, which records each new ID in both the
 * dictionary and a queue, and at 1000 entries dequeues the oldest before adding.
 */
using System;
using System.Collections.Generic;

namespace Lantedor.QualaZo.Patroller.Core.PayByPlate
{
    public class HitValidationCache
    {
        #region Fields

        private const int MaxHits = 1000;

        private readonly Queue<Guid> m_readOrder = new Queue<Guid>();
        private readonly Dictionary<Guid, bool> m_statuses = new Dictionary<Guid, bool>();

        #endregion

        #region Indexers

        public bool this[Guid hitId]
        {
            get
            {
                // A hit that was never stored reads as valid; only ContainsHit tells it apart from
                // a stored true.
                return !m_statuses.ContainsKey(hitId) || m_statuses[hitId];
            }
            set
            {
                UpdateStatus(hitId, value);
            }
        }

        #endregion

        #region Publics Members

        public bool ContainsHit(Guid hitId)
        {
            return m_statuses.ContainsKey(hitId);
        }

        #endregion

        #region Privates Members

        /// <summary>
        /// Used to free memory space by removing unused plates from the cache.
        /// </summary>
        private void RemoveOldestPlate()
        {
            if (m_readOrder.Count > 0)
            {
                // Dequeues IDs until one is actually removed from the dictionary, stopping if the
                // queue runs empty.
                while (!m_statuses.Remove(m_readOrder.Dequeue()))
                {
                    if (m_readOrder.Count < 1)
                        break;
                }
            }
        }

        private void UpdateStatus(Guid hitId, bool isValid)
        {
            // If the cache is full and the hit is new, remove the oldest plate.
            if (m_statuses.Count >= MaxHits && !m_statuses.ContainsKey(hitId))
                RemoveOldestPlate();

            // Updating an existing ID leaves its queue position unchanged, so it is still evicted
            // by its first insertion.
            if (m_statuses.ContainsKey(hitId))
                m_statuses[hitId] = isValid;
            else
            {
                m_statuses.Add(hitId, isValid);
                m_readOrder.Enqueue(hitId);
            }
        }
        #endregion
    }
}
