/*
 * Drops hits that repeat an earlier accepted hit for the same rule and plate within the configured
 * delay, removing them from the caller's list in place. ApplyFilter keeps a dictionary from (rule
 * identifier, plate number) to the time of the last accepted hit, and the cleanup timer reads and
 * prunes the same dictionary under the same lock. In live mode the hit's own timestamp is used,
 * and a timer evicts entries older than the delay every CleanUpInterval. Otherwise the read's
 * timestamp is used and no timer runs. Dispose stops the timer.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Matching.Entities;
using Lantedor.QualaZo.Matching.Filters;
using Hit = Lantedor.QualaZo.Matching.Entities.Hit;

namespace Lantedor.QualaZo.Matching.Services
{
    internal sealed class DuplicateHitFilter : IHitFilter, IDisposable
    {
        #region Constructor & Destructor
        public DuplicateHitFilter(TimeSpan duplicateHitDelay)
            : this(duplicateHitDelay, null, false)
        { }

        public DuplicateHitFilter(TimeSpan duplicateHitDelay, bool isLiveFiltering)
            : this(duplicateHitDelay, null, isLiveFiltering)
        { }

        /// <summary>
        /// A supplied dictionary becomes the filter's state and is changed in place. Null gives a
        /// fresh empty dictionary.
        /// </summary>
        public DuplicateHitFilter(TimeSpan duplicateHitDelay, IDictionary<DuplicateHitKey, DateTime> duplicateHitInfos, bool isLiveFiltering)
        {
            m_duplicateHitDelay = duplicateHitDelay;
            m_duplicateHitInfos = duplicateHitInfos ?? new Dictionary<DuplicateHitKey,DateTime>();
            m_isLiveFiltering = isLiveFiltering;

            if (m_isLiveFiltering)
            {
                // This constructor creates the timer without starting it. Change starts it, so the
                // first tick comes after one CleanUpInterval and then repeats at that interval.
                m_cleanupTimer = new System.Threading.Timer(OnCleanupTimerTick);
                m_cleanupTimer.Change(CleanUpInterval, CleanUpInterval);
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }
        #endregion

        #region Public Methods

        public void ApplyFilter(IList<Hit> hits)
        {
            if (hits == null)
                return;

            if (hits.Count == 0)
                return;

            lock (m_hitDateTimesSync)
            {
                // Duplicates are only collected here and removed after the loop, because removing
                // items from hits while it is being enumerated would break the foreach.
                var duplicateHits = new List<Hit>();

                foreach (Hit hit in hits)
                {
                    // SharedPermitHit is filtered before because it contains information from multiple data sources and can pollute
                    // the duplicate filters and vice versa.
                    if (hit is SharedPermitHit)
                        continue;

                    DateTime currentHitDateTime = m_isLiveFiltering ? hit.Timestamp : hit.Read.TimeStamp;
                    // ExtractRuleIdentifier throws for unsupported hit types. That ends the whole
                    // call after the dictionary has already been updated for earlier hits.
                    var key = new DuplicateHitKey(ExtractRuleIdentifier(hit), GetPlateNumber(hit));

                    if (m_duplicateHitInfos.ContainsKey(key))
                    {
                        DateTime lastHitDateTime = m_duplicateHitInfos[key];
                        // The comparison is strictly greater. With a 60 s delay and a last
                        // accepted hit at 10:00:00, a hit at 10:01:00 is a duplicate, while one at
                        // 10:01:01 is accepted and becomes the new reference. Rejected duplicates
                        // never move the stored time, so the window counts from the last accepted
                        // hit.
                        if (currentHitDateTime - lastHitDateTime > m_duplicateHitDelay)
                        {
                            // update date time of the latest match
                            m_duplicateHitInfos[key] = currentHitDateTime;
                        }
                        else
                        {
                            duplicateHits.Add(hit);
                        }
                    }
                    else
                    {
                        // The first hit for a key is always accepted and recorded.
                        m_duplicateHitInfos.Add(key, currentHitDateTime);
                    }
                }

                foreach (Hit hit in duplicateHits)
                {
                    Logger.Matching.TraceEvent(TraceEventType.Information, 0, "Duplicated hit has been rejected. Plate={0}, Rule id={1}, Delay={2} sec.", GetPlateNumber(hit), ExtractRuleIdentifier(hit), m_duplicateHitDelay.TotalSeconds);
                    // Remove takes out the first element of the list that equals this hit.
                    hits.Remove(hit);
                }
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// The m_disposed flag makes repeated Dispose calls do nothing.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (m_disposed)
                return;

            m_disposed = true;
            if (!disposing)
                return;

            m_cleanupTimer?.Dispose();
        }

        private void OnCleanupTimerTick(object state)
        {
            lock (m_hitDateTimesSync)
            {
                // Stored hit times are compared with the local DateTime.Now. Keys are first copied
                // to a list, because a dictionary cannot be changed while it is being enumerated.
                List<DuplicateHitKey> obsoleteDuplicateHitKeys =
                    m_duplicateHitInfos.Where(
                            duplicateHitInfo => DateTime.Now - duplicateHitInfo.Value > m_duplicateHitDelay)
                        .Select(duplicateHitInfo => duplicateHitInfo.Key)
                        .ToList();

                foreach (DuplicateHitKey key in obsoleteDuplicateHitKeys)
                {
                    m_duplicateHitInfos.Remove(key);
                }
            }
        }

        private static Guid ExtractRuleIdentifier(Hit hit)
        {
            if (hit is PlateListHit)
                return hit.MatchedPlate.PlateListIdentity.Id;

            if (hit is PermitRestrictionHit)
                return ((PermitRestrictionHit)hit).RestrictedZone.UniqueId;

            throw new NotSupportedException("The duplicate hit filter does not support hits of type " + hit.GetType().Name);
        }

        /// <summary>
        /// For permit and permit restriction hits, it is the read plate number.
        /// For other hits, it is the matched plate number.
        /// </summary>
        private static string GetPlateNumber(Hit hit)
        {
            if (hit is PermitListHit || hit is PermitRestrictionHit)
                return hit.Read.PlateNumber;

            return hit.MatchedPlate.PlateNumber;
        }
        #endregion

        #region Member Variables
        private readonly object m_hitDateTimesSync = new object();
        private readonly System.Threading.Timer m_cleanupTimer;
        /// <summary>
        /// Maps each (rule identifier, plate number) pair to the time of the last hit accepted for
        /// it.
        /// </summary>
        private readonly IDictionary<DuplicateHitKey, DateTime> m_duplicateHitInfos;
        private readonly bool m_isLiveFiltering;
        private bool m_disposed;
        private TimeSpan m_duplicateHitDelay;

        /// <summary>
        /// Used by live filtering.
        /// Interval at which the cache of duplicate hit keys
        /// (couple of plate number and rule identifier) is cleaned up.
        /// </summary>
        public static TimeSpan CleanUpInterval = TimeSpan.FromMinutes(5);
        #endregion
    }
}
