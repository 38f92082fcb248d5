/*
 * Builds a chain of matching handlers for vehicle reads and runs each read through it. The chain
 * holds hotlist, then permit, then overtime handlers, each added only when its option is on, and
 * they are linked through NextHandler. FindHits gathers the hits from every handler, then drops
 * overtime or permit hits that conflict, according to the time-limited parking setting.
 * FindPastHits uses a separate hotlist-only chain without that filtering, HandleHitChanged
 * forwards hit changes to handlers that listen for them, and Dispose releases each handler in the
 * chain.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Matching.Entities;
using Lantedor.QualaZo.Matching.Filters;
using Lantedor.QualaZo.Matching.Matchers.Overtime;
using Lantedor.QualaZo.Matching.Services;
using Hit = Lantedor.QualaZo.Matching.Entities.Hit;

namespace Lantedor.QualaZo.Matching.Matchers
{
    /// <summary>
    /// Composition of all matching hit handler
    /// </summary>
    internal sealed class MatchingHandlers : Common.Communication.IHitListener, IDisposable
    {
        /// <summary>
        /// Head of the handler chain; null when hotlist, permits, permit restrictions and overtime
        /// are all off, in which case FindHits returns no hits and Dispose and HandleHitChanged do
        /// nothing.
        /// </summary>
        private readonly IMatchingHandler m_firstMatchingHandler;
        /// <summary>
        /// Kept so CreatePastReadMatchingHandlers can build its duplicate filter with the same
        /// window.
        /// </summary>
        private readonly TimeSpan m_hitDuplicateDelay;
        private readonly MatchingOptions m_matchingOptions;

        private bool m_disposed;

        public MatchingHandlers(Common.Data.IDatabaseProvider databaseProvider, TimeSpan hitDuplicationDelay, IOvertimeMatcher overtimeMatcher, MatchingOptions matchingOptions)
        {
            m_matchingOptions = matchingOptions;
            m_hitDuplicateDelay = hitDuplicationDelay;
            // firstHandler is fixed by the first enabled handler; lastHandler tracks the chain's
            // tail so the next enabled handler is attached to it. Example: with only permits and
            // overtime on, permit becomes head and tail, and overtime is attached after it.
            IMatchingHandler firstHandler = null;
            IMatchingHandler lastHandler = null;
            if (matchingOptions.UseHotlist)
            {
                var hitFilters = new List<IHitFilter>();
                // A zero or negative delay adds no duplicate filter; otherwise hotlist hit times
                // within the delay window are loaded from the database and given to the filter.
                if (hitDuplicationDelay.TotalSeconds > 0)
                {
                    Logger.Matching.TraceEvent(System.Diagnostics.TraceEventType.Verbose, 0, "Loading date times for hotlist hits for the previous {0} minutes", m_hitDuplicateDelay.TotalMinutes);
                    var duplicateHitDates = databaseProvider.GetHitDuplicateInfos(hitDuplicationDelay, HitType.Hotlist);
                    // A null result is logged as 0 records but is still passed to the filter
                    // unchanged.
                    Logger.Matching.TraceEvent(System.Diagnostics.TraceEventType.Verbose, 0, "Finished loading date times for hotlist hits. Loaded {0} records.", duplicateHitDates == null ? 0 : duplicateHitDates.Count);
                    hitFilters.Add(new DuplicateHitFilter(hitDuplicationDelay, duplicateHitDates, true));
                }
                if (!matchingOptions.AllowConsecutiveHotlistHits)
                {
                    hitFilters.Add(new ConsecutiveHotlistHitFilter());
                }

                var hotlistMatchingHandler = new HotlistHitMatchingHandler(hitFilters);
                SetFirstHandler(ref firstHandler, hotlistMatchingHandler);
                lastHandler = hotlistMatchingHandler;
            }
            // One permit handler serves both permits and permit restrictions, with its own
            // duplicate filter loaded with permit hit times, separate from the hotlist ones.
            if (matchingOptions.UsePermits || matchingOptions.UsePermitRestrictions)
            {
                var hitFilters = new List<IHitFilter>();
                if (hitDuplicationDelay.TotalSeconds > 0)
                {
                    Logger.Matching.TraceEvent(System.Diagnostics.TraceEventType.Verbose, 0, "Loading date times for permit hits for the previous {0} minutes", m_hitDuplicateDelay.TotalMinutes);
                    var duplicateHitDates = databaseProvider.GetHitDuplicateInfos(hitDuplicationDelay, HitType.Permit);
                    Logger.Matching.TraceEvent(System.Diagnostics.TraceEventType.Verbose, 0, "Finished loading date times for permit hits. Loaded {0} records.", duplicateHitDates == null ? 0 : duplicateHitDates.Count);
                    hitFilters.Add(new DuplicateHitFilter(hitDuplicationDelay, duplicateHitDates, true));
                }
                var permitMatchingHandler = new PermitRestrictionsHitMatchingHandler(m_matchingOptions.UseSharedPermits, hitFilters, databaseProvider);
                SetFirstHandler(ref firstHandler, permitMatchingHandler);
                // Attaches the permit handler after the hotlist handler when there is one,
                // otherwise makes it the tail; the next line makes it the tail in either case so
                // overtime follows it.
                SetOrAttachHandler(ref lastHandler, permitMatchingHandler);
                lastHandler = permitMatchingHandler;
            }
            if (matchingOptions.UseOvertime)
            {
                // Overtime is always the chain's last handler, so lastHandler is not updated
                // afterwards.
                var overtimeMatchingHandler = new OvertimeHitMatchingHandler(overtimeMatcher);
                SetFirstHandler(ref firstHandler, overtimeMatchingHandler);
                SetOrAttachHandler(ref lastHandler, overtimeMatchingHandler);
            }
            m_firstMatchingHandler = firstHandler;
        }

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// The flag is set before the loop, so a repeated call returns at once even if a handler
        /// threw during the first one.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (m_disposed)
            {
                return;
            }
            m_disposed = true;

            if (disposing)
            {
                for (var handler = m_firstMatchingHandler; handler != null; handler = handler.NextHandler)
                {
                    handler.Dispose();
                }
            }
        }

        /// <summary>
        /// Hits are appended in chain order, and PostProcessing needs the whole list to decide
        /// whether an overtime hit has a permit hit beside it.
        /// </summary>
        public IEnumerable<Hit> FindHits(HitMatchingPlateLists plateLists, Vehicle read)
        {
            var hits = new List<Hit>();
            for (var handler = m_firstMatchingHandler; handler != null; handler = handler.NextHandler)
            {
                var matches = handler.Process(plateLists, read);
                hits.AddRange(matches);
            }
            return PostProcessing(hits, read);
        }

        /// <summary>
        /// As an iterator, the hotlist-only chain is built when enumeration starts, afresh for each
        /// enumeration, and reused for every vehicle in it. Yields one list per vehicle in input
        /// order, empty when hotlist matching is off; permit, overtime and PostProcessing are not
        /// applied.
        /// </summary>
        public IEnumerable<IEnumerable<Hit>> FindPastHits(HitMatchingPlateLists plateLists, IEnumerable<Vehicle> vehicles)
        {
            var firstHandler = CreatePastReadMatchingHandlers();
            foreach (var vehicle in vehicles)
            {
                var hits = new List<Hit>();
                for (var handler = firstHandler; handler != null; handler = handler.NextHandler)
                {
                    hits.AddRange(handler.Process(plateLists, vehicle));
                }
                yield return hits;
            }
        }

        private static void SetFirstHandler(ref IMatchingHandler firstHandler, IMatchingHandler nextHandler)
        {
            if (firstHandler == null)
            {
                firstHandler = nextHandler;
            }
        }

        /// <summary>
        /// With no tail yet, nextHandler becomes the tail; otherwise it is attached after the
        /// current tail, which the ref parameter leaves unchanged.
        /// </summary>
        private static void SetOrAttachHandler(ref IMatchingHandler currentHandler, IMatchingHandler nextHandler)
        {
            if (currentHandler == null)
            {
                currentHandler = nextHandler;
                return;
            }

            currentHandler.AttachNextHandler(nextHandler);
        }

        /// <summary>
        /// Like the constructor's hotlist handler, but the duplicate filter gets only the delay and
        /// no hit times from the database. Returns null when hotlist matching is off.
        /// </summary>
        private IMatchingHandler CreatePastReadMatchingHandlers()
        {
            IMatchingHandler firstHandler = null;
            //last handler is not needed because it's the last one.
            if (m_matchingOptions.UseHotlist)
            {
                var hitFilters = new List<IHitFilter>();
                if (m_hitDuplicateDelay.TotalSeconds > 0)
                {
                    hitFilters.Add(new DuplicateHitFilter(m_hitDuplicateDelay));
                }
                if (!m_matchingOptions.AllowConsecutiveHotlistHits)
                {
                    hitFilters.Add(new ConsecutiveHotlistHitFilter());
                }
                var hotlistMatchingHandler = new HotlistHitMatchingHandler(hitFilters);
                SetFirstHandler(ref firstHandler, hotlistMatchingHandler);
            }
            return firstHandler;
        }

        /// <summary>
        /// True only when overtime and permits are both on, the read has the Standard flag, the hit
        /// is an OvertimeHit and the full hit list holds no PermitListHit.
        /// </summary>
        private bool HasOvertimeAndIsInPermit(IEnumerable<Hit> hits, Hit hit)
        {
            if (!m_matchingOptions.UseOvertime || !m_matchingOptions.UsePermits)
            {
                return false;
            }

            if (!hit.Read.ReadType.HasFlag(ReadType.Standard))
            {
                return false;
            }

            if (!(hit is OvertimeHit))
            {
                return false;
            }

            return hits.Any(h => h is PermitListHit) == false;
        }

        /// <summary>
        /// Used when time-limited permitted parking is on: any PermitListHit in the list makes each
        /// OvertimeHit be dropped, whatever the read flags.
        /// </summary>
        private bool HasPermitHitAndIsOvertimeHit(IEnumerable<Hit> hits, Hit hit)
        {
            if (!m_matchingOptions.UseOvertime || !m_matchingOptions.UsePermits)
            {
                return false;
            }

            if (!(hit is OvertimeHit))
            {
                return false;
            }

            return hits.Any(h => h is PermitListHit);

        }

        /// <summary>
        /// True for a PermitListHit whose read has both the Standard and Overtime flags, with
        /// overtime and permits both on.
        /// </summary>
        private bool HasPermitHitAndOvertimeIsSelected(Hit hit)
        {
            if (!m_matchingOptions.UseOvertime || !m_matchingOptions.UsePermits)
            {
                return false;
            }

            if (!hit.Read.ReadType.HasFlag(ReadType.Standard))
            {
                return false;
            }

            if (!hit.Read.ReadType.HasFlag(ReadType.Overtime))
            {
                return false;
            }

            return hit is PermitListHit;

        }

        /// <summary>
        /// Compares the overtime hit's initial read with the current one. Time-limited permit hits
        /// are never dropped here; otherwise the hit is dropped if only one read has the Standard
        /// flag, or if both agree on it but their PermitGuid values differ.
        /// </summary>
        private bool IsOvertimeAndHasDifferentPermit(Hit hit)
        {
            if (!m_matchingOptions.UseOvertime || !m_matchingOptions.UsePermits)
            {
                return false;
            }

            if (!(hit is OvertimeHit))
            {
                return false;
            }

            var hitAsOvertime = hit as OvertimeHit;

            if (hitAsOvertime.IsTimeLimitedPermitHit)
            {
                return false;
            }

            if (hitAsOvertime.InitialRead.ReadType.HasFlag(ReadType.Standard) != hitAsOvertime.Read.ReadType.HasFlag(ReadType.Standard))
            {
                return true;
            }

            return hitAsOvertime.InitialRead.PermitGuid != hitAsOvertime.Read.PermitGuid;
        }

        /// <summary>
        /// Checks look at the unfiltered hits list, so a dropped permit hit still counts when
        /// judging an overtime hit. Example, time-limited parking off, overtime and permits on,
        /// read flagged Standard and Overtime, hits [permit P, overtime O]: P is dropped, and O is
        /// kept because P is in the list; with [O] alone, O is dropped. Kept hits keep their order.
        /// </summary>
        private IEnumerable<Hit> PostProcessing(List<Hit> hits, Vehicle read)
        {
            var postProcessingHits = new List<Hit>();
            foreach (var h in hits)
            {
                if (!m_matchingOptions.IsTimeLimitPermittedParkingEnabled)
                {
                    if (HasPermitHitAndOvertimeIsSelected(h))
                    {
                        Logger.Matching.TraceEvent(System.Diagnostics.TraceEventType.Information, 0, "Permit hit for read {0} {1} is ignored because an Overtime zone has been selected.", read.PlateNumber, read.State);
                        continue;
                    }
                    if (HasOvertimeAndIsInPermit(hits, h))
                    {
                        Logger.Matching.TraceEvent(System.Diagnostics.TraceEventType.Information, 0, "Overtime hit for read {0} {1} is ignored because it belongs to a Permit.", read.PlateNumber, read.State);
                        continue;
                    }
                }
                else
                {
                    if (HasPermitHitAndIsOvertimeHit(hits, h))
                    {
                        Logger.Matching.TraceEvent(System.Diagnostics.TraceEventType.Information, 0, "Time limited permit : Overtime hit for read {0} {1} is ignored because the read raised a permit hit.", read.PlateNumber, read.State);
                        continue;
                    }
                    if (IsOvertimeAndHasDifferentPermit(h))
                    {
                        Logger.Matching.TraceEvent(System.Diagnostics.TraceEventType.Information, 0, "Time limited permit : Overtime hit for read {0} {1} is ignored because both reads have not the same permit.", read.PlateNumber, read.State);
                        continue;
                    }
                }

                postProcessingHits.Add(h);
            }
            return postProcessingHits;
        }

        /// <summary>
        /// Only handlers in the chain that implement IHitListener receive the change, in chain
        /// order.
        /// </summary>
        public void HandleHitChanged(Common.Communication.IHitProvider source, Common.Communication.HitChangedEventArgs e)
        {
            for (var handler = m_firstMatchingHandler; handler != null; handler = handler.NextHandler)
            {
                var hitListener = handler as Common.Communication.IHitListener;
                if (hitListener != null)
                {
                    hitListener.HandleHitChanged(source, e);
                }
            }
        }
    }
}
