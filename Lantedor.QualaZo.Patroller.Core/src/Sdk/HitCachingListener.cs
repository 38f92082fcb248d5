/*
 * Caches unresolved hits in a bounded first-in, first-out queue so they can be handed out again
 * later. HandleHitChanged routes each hit by its user action. Unresolved hits are enqueued by
 * AddPendingHit. Resolved hits are only flagged as no longer pending by RemovePendingHit, so they
 * keep their place until evicted. GetCachedHits returns the still-pending hits, either all of them
 * or only those queued after a given hit id. One SemaphoreSlim guards every access to the queue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Lantedor.QualaZo.Common.Communication;
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Configuration;

namespace Lantedor.QualaZo.Patroller.Core.Sdk
{
    internal class HitCachingListener : IHitListener
    {
        /// <summary>
        /// Initial and maximum semaphore count. With 1, only one thread touches the queue at a
        /// time, and the semaphore is not re-entrant: a second Wait on the same thread blocks.
        /// </summary>
        private const int ConcurrentAccess = 1;
        /// <summary>
        /// Keeps arrival order. Entries stay here after being resolved, with IsPending false, until
        /// the size limit drops them.
        /// </summary>
        private readonly Queue<PendingHitWrapper> m_hitsQueue;

        /// <summary>
        /// Gets or sets the hits max queued in order to prevent memory overflow.
        /// </summary>
        public int HitsQueueMax { get; set; }

        private readonly SemaphoreSlim m_hitsQueueLock = new SemaphoreSlim(ConcurrentAccess);

        public HitCachingListener()
        {
            HitsQueueMax = SettingsManager.SettingDefaultMaxPendingHitsQueueSize;
            m_hitsQueue = new Queue<PendingHitWrapper>();
        }

        public List<Hit> GetCachedHits(Guid lastReceivedHitId)
        {
            // With Guid.Empty no position is searched for, and every pending hit is returned.
            if (lastReceivedHitId != Guid.Empty)
            {
                return GetPrefilteredCachedHits(lastReceivedHitId);
            }
            return GetAllCachedHits();
        }

        /// <summary>
        /// Callback when the SelectedHit property changes.
        /// </summary>
        /// <param name="source">The SelectedHit provider sending the notification.</param>
        /// <param name="e">A HitChangedEventArgs object containing the event data.</param>
        public void HandleHitChanged(IHitProvider source, HitChangedEventArgs e)
        {
            var hitInfo = e.Hit;
            if (hitInfo == null)
            {
                return;
            }

            // Any other user action value leaves the queue untouched.
            switch (hitInfo.UserAction)
            {
                case UserActionType.None:
                    AddPendingHit(hitInfo);
                    break;
                case UserActionType.Accepted:
                case UserActionType.Enforced:
                case UserActionType.NotEnforced:
                case UserActionType.Reject:
                    RemovePendingHit(hitInfo);
                    break;
            }
        }

        private void AddPendingHit(Hit hit)
        {
            // Test whether the hit is auto accept, with bypas optimization.
            // If the hit is accept auto then he will never be popup on server neither in connect client, since 7.3 
            if (SettingsManager.IsAutoAcceptingHit(hit.HitType) && SettingsManager.IsByPassingEnforcementHit(hit.HitType))
            {
                return;
            }

            m_hitsQueueLock.Wait();
            // A hit already queued is not queued again (Accept raises it once more unanswered).
            if (m_hitsQueue.Any(queued => queued.HitId == hit.HitId))
            {
                m_hitsQueueLock.Release();
                return;
            }
            // At the limit the oldest entry, pending or not, is dropped first. With HitsQueueMax 3
            // and A, B, C queued, adding D leaves B, C, D.
            if (m_hitsQueue.Count >= HitsQueueMax)
            {
                m_hitsQueue.Dequeue();

                var message = $"Dropping queued pending hits because there too many. This occurs when there are more than {HitsQueueMax}.";
                MessageManager.This.PostWarning(nameof(HitCachingListener), message);
            }
            m_hitsQueue.Enqueue(new PendingHitWrapper(hit));
            m_hitsQueueLock.Release();
        }

        private List<Hit> GetAllCachedHits()
        {
            m_hitsQueueLock.Wait();
            var list =
                m_hitsQueue.Where(x => x.IsPending)
                           .Select(x => x.Hit as Hit)
                           .ToList();
            m_hitsQueueLock.Release();

            return list;
        }

        private List<Hit> GetPrefilteredCachedHits(Guid lastReceivedHitId)
        {
            var list = new List<Hit>();
            // An empty queue returns an empty list without posting the not-found warning.
            if (m_hitsQueue.Count == 0)
            {
                return list;
            }

            var afterId = false;
            m_hitsQueueLock.Wait();
            foreach (var pending in m_hitsQueue)
            {
                // Only pending hits after the entry whose id matches are collected, and the
                // matching hit itself is excluded. Example: with queue A, B, C, D, B given and C
                // resolved, only D is returned.
                if (afterId && pending.IsPending)
                {
                    list.Add(pending.Hit as Hit);
                }
                else if (pending.HitId == lastReceivedHitId)
                {
                    afterId = true;
                }
            }
            m_hitsQueueLock.Release();

            if (afterId)
            {
                return list;
            }

            // We didn't find the hit ID in pending queue. Return all.
            var message = $"Unable to find the following hit in the pending hits queue: {lastReceivedHitId}.";
            MessageManager.This.PostWarning(nameof(HitCachingListener), message);

            // The semaphore was released above because GetAllCachedHits waits on it again and
            // would otherwise block on this thread.
            return GetAllCachedHits();
        }

        private void RemovePendingHit(Hit hit)
        {
            var hitId = hit.HitId;
            m_hitsQueueLock.Wait();
            // AddPendingHit never enqueues an id twice, so at most one entry matches. A hit that
            // was never queued, or was already dropped, is ignored.
            var pendingHit = m_hitsQueue.SingleOrDefault(existingHit => existingHit.HitId == hitId);
            if (pendingHit != null)
            {
                pendingHit.IsPending = false;
            }
            m_hitsQueueLock.Release();
        }
    }
}
