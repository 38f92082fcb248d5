/*
 * Merges two sequences, each already sorted by the comparer, into one ordered sequence, produced
 * lazily. It keeps at most one pending item per side and yields the smaller each step, and on ties
 * it yields the right item first. For example, left [1,3] and right [2,3] give 1, 2, right 3, left
 * 3.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Lantedor.QualaZo.Patroller.Core.Communication.Adapters.Offload
{
    /// <summary>
    /// Used to synchronize two sources into an enumeration ordered by a comparison method.
    /// </summary>
    /// <typeparam name="TData">Type of both sources.</typeparam>
    /// <remarks>Sources must be in the same order as the comparer result. (SourceA >= A1 > A2 , SourceB >= B1 >= B2)</remarks>
    internal sealed class SourcesSynchronizer<TData> : IEnumerable<TData> where TData : class
    {
        private readonly IComparer<TData> m_comparer;
        private readonly IEnumerable<TData> m_leftSource;
        private readonly IEnumerable<TData> m_rightSource;

        /// <summary>
        /// Only stores the sources; nothing is enumerated until GetEnumerator runs.
        /// </summary>
        public SourcesSynchronizer(IEnumerable<TData> leftSource, IEnumerable<TData> rightSource, IComparer<TData> comparer)
        {
            if (leftSource == null)
            {
                throw new ArgumentNullException("leftSource", "Left source can't be null");
            }

            if (rightSource == null)
            {
                throw new ArgumentNullException("rightSource", "Right source can't be null");
            }

            if (comparer == null)
            {
                throw new ArgumentNullException("comparer", "The comparer can't be null");
            }

            m_leftSource = leftSource;
            m_rightSource = rightSource;
            m_comparer = comparer;
        }

        public IEnumerator<TData> GetEnumerator()
        {
            // The enumerators are disposed when the enumeration ends or is abandoned, so an
            // iterator-based source's finally blocks run either way.
            using (var leftDataListEnumerator = m_leftSource.GetEnumerator())
            using (var rightDataListEnumerator = m_rightSource.GetEnumerator())
            {

            // A null slot means no pending item on that side. A null element from a source is
            // therefore taken as an empty slot and is never yielded.
            TData nextLeftData = null;
            TData nextRightData = null;
            // Advances each enumerator once, so Current is valid when a slot is refilled.
            var hasMoreLeftData = leftDataListEnumerator.MoveNext();
            var hasMoreRightData = rightDataListEnumerator.MoveNext();

            // do-while runs the body at least once. With both sources empty it yields nothing and
            // stops, because all four loop conditions are false.
            do
            {
                // Refills a slot only once its previous item has been yielded, reading Current and
                // advancing past it.
                if (nextLeftData == null && hasMoreLeftData)
                {
                    nextLeftData = leftDataListEnumerator.Current;
                    hasMoreLeftData = leftDataListEnumerator.MoveNext();
                }

                if (nextRightData == null && hasMoreRightData)
                {
                    nextRightData = rightDataListEnumerator.Current;
                    hasMoreRightData = rightDataListEnumerator.MoveNext();
                }

                // When only one side has a pending item, it is yielded without calling the
                // comparer, so the comparer never sees null.
                if (nextLeftData == null && nextRightData != null)
                {
                    yield return nextRightData;
                    nextRightData = null;
                }
                else if (nextRightData == null && nextLeftData != null)
                {
                    yield return nextLeftData;
                    nextLeftData = null;
                }
                else if (nextLeftData != null && m_comparer.Compare(nextLeftData, nextRightData) < 0)
                {
                    yield return nextLeftData;
                    nextLeftData = null;
                }
                else if (nextRightData != null)
                {
                    yield return nextRightData;
                    nextRightData = null;
                }
            } while (hasMoreLeftData || hasMoreRightData || nextLeftData != null || nextRightData != null);
            }
        }

        /// <summary>
        /// Non-generic form needed by IEnumerable; it returns the same merging enumerator.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
