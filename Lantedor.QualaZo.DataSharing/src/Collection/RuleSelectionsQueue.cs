/*
 * Keeps a locked first-in-first-out list of pending rule selections, with at most one entry per
 * concrete type, and signals a waiting consumer through an auto-reset event when an entry is added
 * or replaced. Enqueue first merges the incoming selection with the queued ones, then adds,
 * replaces or removes by type. TryDequeue returns the head and drops it only when the caller
 * passes that same object back. A cached hash of the head lets IsQueued tell whether a selection
 * is the one now being served.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Lantedor.QualaZo.DataSharing.Collection
{
    internal sealed class RuleSelectionsQueue : System.IDisposable
    {
        /// <summary>
        /// Being auto-reset, each Set releases a single waiter, and Dispose sets it so a waiter is
        /// not left blocked.
        /// </summary>
        public AutoResetEvent RuleQueued => m_ruleQueued;

        private readonly AutoResetEvent m_ruleQueued;
        private readonly List<Selection> m_ruleSelections;
        private readonly object m_ruleSelectionsSyncRoot = new object();
        /// <summary>
        /// Matches what List.FindIndex returns when nothing matches.
        /// </summary>
        private const int NotFound = -1;
        /// <summary>
        /// Hash code of the head entry, or 0 after the head is removed or the list is found empty.
        /// </summary>
        private int m_currentRuleHash;
        private bool m_disposed;

        public RuleSelectionsQueue()
        {
            m_ruleQueued = new AutoResetEvent(false);
            m_ruleSelections = new List<Selection>();
        }

        public void Dispose()
        {
            if (m_disposed)
                return;

            // Trigger wait handle if waiting for rule selections.
            m_ruleQueued.Set();
            m_ruleQueued.Dispose();

            m_disposed = true;
        }


        /// <summary>
        /// Add a rule selection to the queue, respecting the FIFO approach.
        /// If a selection of the same type is already present, it's updated in-place,
        /// or removed if the new selection is no longer selected.
        /// </summary>
        public void Enqueue(Selection ruleSelection)
        {
            Guard.ArgumentNotNull(ruleSelection, nameof(ruleSelection));

            lock (m_ruleSelectionsSyncRoot)
            {
                // Merging runs before the type lookup because it can swap ruleSelection for a
                // combined entry, and the lookup must then search for that combined type.
                MergeMultipleSelection(ref ruleSelection);

                var existingRuleSelectionPosition = m_ruleSelections.FindIndex(rs => ruleSelection.GetType() == rs.GetType());

                if (existingRuleSelectionPosition == NotFound)
                {
                    EnqueueNewRuleSelection(ruleSelection);
                }
                else
                {
                    // An unselected selection removes the queued entry of its type, and if none is
                    // queued, EnqueueNewRuleSelection drops it.
                    if (!ruleSelection.IsSelected)
                    {
                        RemoveExistingRuleSelection((uint)existingRuleSelectionPosition);
                    }
                    else
                    {
                        UpdateExistingRuleSelection(ruleSelection, (uint)existingRuleSelectionPosition);
                    }
                }
            }
        }

        public bool IsQueued(Selection ruleSelection)
        {
            Guard.ArgumentNotNull(ruleSelection, nameof(ruleSelection));

            // Read outside the lock, and true only for the current head, not for an entry further
            // back.
            return m_currentRuleHash == ruleSelection.GetHashCode();
        }

        /// <summary>
        /// The head is returned again until the caller passes that same object as
        /// previousRuleSelection, which removes it and yields the next one. Example: with A and B
        /// queued, TryDequeue(null) yields A, TryDequeue(A) yields B, and TryDequeue(B) returns
        /// false.
        /// </summary>
        public bool TryDequeue(Selection previousRuleSelection, out Selection currentRuleSelection)
        {
            currentRuleSelection = null;
            lock (m_ruleSelectionsSyncRoot)
            {
                if (!m_ruleSelections.Any())
                {
                    ClearHash();
                    return false;
                }

                currentRuleSelection = m_ruleSelections[0];
                // Compared by reference, so an equal but different object still counts as new and
                // is not removed.
                if (!ReferenceEquals(currentRuleSelection, previousRuleSelection))
                {
                    UpdateHash(currentRuleSelection);
                    return true;
                }

                m_ruleSelections.RemoveAt(0);
                return TryDequeue(previousRuleSelection, out currentRuleSelection);
            }
        }

        private void ClearHash()
        {
            m_currentRuleHash = 0;
        }

        private void EnqueueNewRuleSelection(Selection ruleSelection)
        {
            if (!ruleSelection.IsSelected)
            {
                return;
            }

            m_ruleSelections.Add(ruleSelection);
            // Only the head is tracked, so the hash is set here just when this entry went into an
            // empty list.
            if (m_ruleSelections.Count == 1)
            {
                UpdateHash(ruleSelection);
            }

            m_ruleQueued.Set();
        }

        private void HandleMergeOfOvertimeAndPermitSelection(ref Selection ruleSelection)
        {
            var currentRuleSelection = ruleSelection;
            // Only the first single selection the combined one contains is removed.
            var matchingRuleSelectionPosition = m_ruleSelections.FindIndex(rs => rs is RuleSelection && ((OvertimeAndPermitRuleSelection)currentRuleSelection).Contains(rs));

            if (matchingRuleSelectionPosition == NotFound)
            {
                return;
            }

            RemoveExistingRuleSelection((uint)matchingRuleSelectionPosition);
        }

        private void HandleMergeOfSingleSelection(ref Selection ruleSelection)
        {
            var currentRuleSelection = ruleSelection;
            var currentRuleSelectionType = currentRuleSelection.GetType();
            // Any queued single selection of another type is taken as the partner to combine with.
            var matchingRuleSelectionPosition = m_ruleSelections.FindIndex(rs => rs is RuleSelection && rs.GetType() != currentRuleSelectionType);

            if (matchingRuleSelectionPosition == NotFound)
            {
                // Didn't find a matching request, try to find the selection inside an OvertimeAndPermitRuleSelection.
                var matchingAsqlAndPermitRuleSelectionPosition = m_ruleSelections.FindIndex(rs => rs is OvertimeAndPermitRuleSelection && ((OvertimeAndPermitRuleSelection)rs).Contains(currentRuleSelection));
                if (matchingAsqlAndPermitRuleSelectionPosition == NotFound)
                {
                    return;
                }

                var asqlAndPermitRuleSelectionRequest = (OvertimeAndPermitRuleSelection)m_ruleSelections[matchingAsqlAndPermitRuleSelectionPosition];
                if (ruleSelection.IsSelected)
                {
                    // Enqueue will then find this combined type and put the same object back in
                    // place, which refreshes the head hash and the signal.
                    ruleSelection = asqlAndPermitRuleSelectionRequest;
                }
                else
                {
                    RemoveExistingRuleSelection((uint)matchingAsqlAndPermitRuleSelectionPosition);
                    // Whatever SelectRemainingSelectedRule returns is then placed by Enqueue
                    // according to its own type.
                    ruleSelection = asqlAndPermitRuleSelectionRequest.SelectRemainingSelectedRule(ruleSelection);
                }
                return;
            }

            var existingRuleSelection = m_ruleSelections[matchingRuleSelectionPosition];
            var selectedRuleSelections = new List<Selection> { existingRuleSelection, ruleSelection };
            // The pair is split by exact type, so it is built as overtime plus permit whichever of
            // the two was queued first.
            var asqlRuleSelection = selectedRuleSelections.Where(rs => rs.GetType() == typeof(OvertimeRuleSelection)).Cast<OvertimeRuleSelection>().First();
            var permitRuleSelection = selectedRuleSelections.Where(rs => rs.GetType() == typeof(PermitRuleSelection)).Cast<PermitRuleSelection>().First();
            ruleSelection = new OvertimeAndPermitRuleSelection(asqlRuleSelection, permitRuleSelection);
            // The combined entry is not yet queued, so Enqueue adds it at the tail or replaces a
            // queued combined entry.
            RemoveExistingRuleSelection((uint)matchingRuleSelectionPosition);
        }

        private void MergeMultipleSelection(ref Selection ruleSelection)
        {
            if (ruleSelection is RuleSelection)
            {
                HandleMergeOfSingleSelection(ref ruleSelection);
            }
            else if (ruleSelection is OvertimeAndPermitRuleSelection)
            {
                HandleMergeOfOvertimeAndPermitSelection(ref ruleSelection);
            }
        }

        private void RemoveExistingRuleSelection(uint existingRuleSelectionPosition)
        {
            m_ruleSelections.RemoveAt((int)existingRuleSelectionPosition);
            // Removing the head clears the hash instead of pointing it at the new head, and the
            // next TryDequeue sets it again.
            if (existingRuleSelectionPosition == 0)
            {
                ClearHash();
            }
        }

        private void UpdateExistingRuleSelection(Selection ruleSelection, uint existingRuleSelectionPosition)
        {
            m_ruleSelections[(int)existingRuleSelectionPosition] = ruleSelection;
            if (existingRuleSelectionPosition == 0)
            {
                UpdateHash(ruleSelection);
            }

            // Signalled even when the entry is not at the head, so the consumer wakes and reads
            // the queue again.
            m_ruleQueued.Set();
        }

        private void UpdateHash(Selection currentRuleSelection)
        {
            m_currentRuleHash = currentRuleSelection.GetHashCode();
        }
    }
}
