/*
 * Decides which permit-related hits a permit-type vehicle read raises, using the active permit
 * plate lists and the restrictions of the zone the read was located in. FindHits searches each
 * active permit list and turns missing, non-effective or, in zones with a no-permit restriction,
 * effective matches into PermitListHit objects. Inside a non-overtime zone these are wrapped in a
 * single PermitRestrictionHit when the zone's active restrictions reject the read; otherwise they
 * are returned as they are. Matches from inactive permit lists are then attached to those hits,
 * shared permit hits may be appended, and the base class filters run last. A private
 * MatchingContext carries the read, zone, matches and the restriction being evaluated between the
 * helpers. When neither a permit list hit nor a shared permit hit was produced, the closest
 * matched plate is written back onto the read and saved.
 */
namespace Lantedor.QualaZo.Matching.Matchers
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Drawing;
    using System.Linq;
    using Lantedor.QualaZo.Common;
    using Lantedor.QualaZo.Common.Data;
    using Lantedor.QualaZo.Common.Diagnostics;
    using Lantedor.QualaZo.Common.Entities;
    using Lantedor.QualaZo.Common.Enumerations;
    using Lantedor.QualaZo.Matching.Entities;
    using Lantedor.QualaZo.Matching.Enumerations;
    using Lantedor.QualaZo.Matching.Filters;
    using Lantedor.QualaZo.Matching.StateMachine;
    using Lantedor.Drawing;
    using Lantedor.Matcher;
    using Lantedor.Matcher.Strategies.Simple;
    using Encoding = Lantedor.Matcher.Text.Encoding;
    using Hit = Lantedor.QualaZo.Matching.Entities.Hit;

    /// <summary>
    /// Represents the matching mechanism upon a HitMatchingPlateLists.
    /// </summary>
    internal sealed class PermitRestrictionsHitMatchingHandler : MatchingHandler
    {
        /// <summary>
        /// Created only when shared permits are enabled and null otherwise; FindHits reaches it
        /// only after checking m_useSharedPermits.
        /// </summary>
        private readonly SharedPermitHitMatchingHandler m_sharedPermitHitMatching;
        private readonly bool m_useSharedPermits;
        /// <summary>
        /// Used to persist the read's attributes after the closest matched plate's attributes have
        /// been copied onto it.
        /// </summary>
        private readonly IDatabaseProvider m_databaseProvider;

        /// <summary>
        /// initializes a new instance of the <see cref="PermitRestrictionsHitMatchingHandler"/> class.
        /// </summary>
        /// <param name="useSharedPermits">A flag that determines if the handler uses shared permit match.</param>
        /// <param name="filters">Filter strategies</param>
        /// <param name="databaseProvider">Database provider</param>
        public PermitRestrictionsHitMatchingHandler(bool useSharedPermits, IEnumerable<IHitFilter> filters, IDatabaseProvider databaseProvider) : base(filters)
        {
            m_useSharedPermits = useSharedPermits;
            m_databaseProvider = databaseProvider;
            if (m_useSharedPermits)
            {
                m_sharedPermitHitMatching = new SharedPermitHitMatchingHandler(databaseProvider);
            }
        }

        /// <summary>
        /// Finds the hits.
        /// </summary>
        /// <param name="plateLists">The plate lists represented as a HitMatchingPlateLists object</param>
        /// <param name="read">The read vehicle.</param>
        /// <returns>Zero or more hits.</returns>
        public IEnumerable<Hit> FindHits(HitMatchingPlateLists plateLists, Vehicle read)
        {
            // Reads without the Permit flag get an empty result and skip the zone lookup,
            // filtering and metadata saving.
            if (!read.ReadType.HasFlag(ReadType.Permit))
            {
                return new List<Hit>();
            }

            // Materialized once so the active lists are enumerated a single time by the loop
            // below.
            var activePlateListsList = plateLists.ActivePlateLists.ToList();

            var matchedPlates = new List<MatchedPlate>();
            var permitListHits = new List<PermitListHit>();

            // Cleared only when at least one PermitListHit was generated; together with the shared
            // permit outcome it decides whether closest-match metadata is saved at the end.
            var hasNoPermitListHit = true;
            var restrictedZone = GetRestrictedZoneById(read);
            // True when any restriction of the zone reserves the no-permit permit, whether or not
            // it is active at the read's time; false when the read has no zone. It makes
            // GenerateHits raise hits for effective matches too.
            var isNoPermit = restrictedZone?.PermitRestrictions.Any(pr => pr.ContainsReservedNoPermitPermit()) == true;

            if (restrictedZone != null)
            {
                Logger.Matching.TraceEvent(
                TraceEventType.Verbose,
                0,
                "Read {0} was located in restricted zone '{1}'.",
                read.PlateNumber,
                restrictedZone.Name);
            }

            // Find matching permits
            foreach (var plateList in activePlateListsList)
            {
                // Only permit lists take part; other list types are skipped.
                if (plateList.Identity.Type != PlateListType.PermitList)
                {
                    continue;
                }

                // State holds the type of the list's current state, so an error state is detected
                // by comparing types.
                if (plateList.State == typeof(ErrorState))
                {
                    Logger.Matching.TraceEvent(
                    TraceEventType.Warning,
                    0,
                    "[{0}] Plate list will be ignored since it is in an error state.",
                    plateList.Signature);
                    continue;
                }

                // The entry count is logged as 0 when the list has no matcher.
                Logger.Matching.TraceEvent(
                    TraceEventType.Verbose,
                    0,
                    "[{0}] - Looking for a match for read {1} ({2}) ({3} entries).",
                    plateList.Signature,
                    read.PlateNumber,
                    read.State,
                    plateList.HasMatcher ? plateList.Count : 0);

                // Materialized because the same matches feed both the overall matchedPlates list,
                // used later for restriction evaluation, shared permits and metadata, and the hit
                // generation for this list.
                var foundMatches = SearchMatchedPlates(plateList, read).ToList();

                matchedPlates.AddRange(foundMatches);

                var permitHits = new List<PermitListHit>();
                if (isNoPermit)
                {
                    permitHits.AddRange(GenerateHits(plateList, read, foundMatches, true));
                }
                else
                {
                    permitHits.AddRange(GenerateHits(plateList, read, foundMatches, false));
                }

                permitListHits.AddRange(permitHits);
            }

            if (permitListHits.Any())
            {
                hasNoPermitListHit = false;
            }

            var hits = new List<Hit>();

            // Shares the read, zone, every permit list hit and a copy of all matches with the
            // restriction evaluation; PlateList stays unset, and PermitRestriction is filled in
            // during evaluation.
            var context = new MatchingContext
            {
                Read = read,
                Zone = restrictedZone,
                PermitListHits = permitListHits,
                MatchedPlates = matchedPlates.ToList()
            };

            // Create and supply a hit if there is a restriction on the zone
            if (restrictedZone != null && !IsOvertimeZone(restrictedZone))
            {
                // Inside a known non-overtime zone the individual permit list hits are not
                // returned; at most one PermitRestrictionHit carrying them all is added. With no
                // zone or an overtime zone, the else branch returns them unchanged.
                if (EvaluatePermitRestrictionsHit(context))
                {
                    hits.Add(BuildPermitRestrictionHit(context));
                }
            }
            else
            {
                // Only supply permit hits
                hits.AddRange(permitListHits);
            }

            // Find matching plates from other permits to show the hitless zones
            var restOfMatchedPlates =
                FindMatchedPlatesFromOtherPermits(plateLists.InactivePlateLists, read).ToList();

            // Every hit collected so far receives the same inactive-list matches; shared permit
            // hits are added after this loop and so do not get them.
            foreach (var hit in hits)
            {
                hit.OtherMatchedPlates.AddRange(restOfMatchedPlates);
            }

            var isSharedPermitMatch = false;

            // Shared permit matching is skipped when it is disabled, which also keeps the null
            // handler unused, and when the zone has an Everyone restriction active at the read's
            // time. IsEveryoneActive is not evaluated when shared permits are off.
            if (m_useSharedPermits && !IsEveryoneActive(context))
            {
                //If not Everyone permit  GLE-6721
                var sharedPermitHits = FindSharedPermitHits(matchedPlates, read).ToList();

                hits.AddRange(sharedPermitHits);

                if (sharedPermitHits.Any())
                {
                    isSharedPermitMatch = true;
                }
            }

            // Filtering runs once, over the complete list, including any shared permit hits.
            ApplyFilters(hits);

            // hasNoPermitListHit reflects the generated permit list hits even when they were
            // folded into a PermitRestrictionHit or when the zone raised no hit at all.
            if (hasNoPermitListHit && !isSharedPermitMatch)
            {
                SaveReadClosestMatchedPlateInMetadata(matchedPlates, read);
            }

            return hits;
        }

        /// <summary>
        /// Prefers the match whose plate number and state both equal the read's, falls back to the
        /// first match in list order, and leaves the read untouched when there are no matches. For
        /// a read ABC123 in state X with matches [ABD123 in X, ABC123 in Y], no exact pair exists,
        /// so ABD123 is chosen.
        /// </summary>
        private void SaveReadClosestMatchedPlateInMetadata(IEnumerable<MatchedPlate> potentialMatches, Vehicle read)
        {
            var potentialMatchesList = potentialMatches.ToList();
            if (!potentialMatchesList.Any())
            {
                return;
            }

            foreach (var match in potentialMatchesList)
            {
                // Both number and state must match; a plate with the same number from another
                // state does not count.
                if (match.PlateNumber != read.PlateNumber || match.PlateState != read.State)
                {
                    continue;
                }

                AddReadClosestMatchedPlateMetadata(match, read);

                return;
            }

            AddReadClosestMatchedPlateMetadata(potentialMatchesList.First(), read);
        }

        /// <summary>
        /// Tags the chosen match with its own number and state under hide_ attributes before
        /// CopyAttributesToRead is called, then writes the changed read's attributes through the
        /// database provider as the last step.
        /// </summary>
        private void AddReadClosestMatchedPlateMetadata(MatchedPlate matchPlate, Vehicle read)
        {
            matchPlate.AddAttribute(new HotlistRecordAttribute("hide_ClosestMatchPlateNumber", matchPlate.PlateNumber));
            matchPlate.AddAttribute(new HotlistRecordAttribute("hide_ClosestMatchPlateState", matchPlate.PlateState));

            MatchedPlate.CopyAttributesToRead(matchPlate, read);
            m_databaseProvider.UpdateVehicleAttributes(read);
        }

        /// <inheritdoc />
        public override IEnumerable<Hit> Process(HitMatchingPlateLists hitMatchingPlateLists, Vehicle read)
        {
            // Base class entry point; all of the work happens in FindHits.
            return FindHits(hitMatchingPlateLists, read);
        }

        /// <summary>
        /// Returns null for reads without the Permit flag, and TransformNullMatchToHit drops null
        /// results. With an existing record, the matched plate itself is tagged with HitType and
        /// the list schema colour and then wrapped. Otherwise a new HotlistRecord is built from the
        /// match's number, state and category with the same two attributes, and wrapped in a new
        /// MatchedPlate bound to the context's plate list identity and schema.
        /// </summary>
        private static PermitListHit BuildPermitListHit(MatchedPlate matchedPlate, MatchingContext matchingContext, bool isRecordAvailable)
        {
            var read = matchingContext.Read;
            if (!read.ReadType.HasFlag(ReadType.Permit))
            {
                return null;
            }

            if (isRecordAvailable)
            {
                matchedPlate.AddAttribute(new HotlistRecordAttribute("HitType", HitType.Permit.ToString()));
                matchedPlate.AddAttribute(new HotlistRecordAttribute("hitcolor", matchingContext.PlateList.Schema.Color.ConvertARGBtoXString()));

                return new PermitListHit(matchingContext.PlateList, read, matchedPlate);
            }
            var attributes = new List<HotlistRecordAttribute> { new HotlistRecordAttribute("HitType", HitType.Permit.ToString()) };

            attributes.Add(new HotlistRecordAttribute("hitcolor", matchingContext.PlateList.Schema.Color.ConvertARGBtoXString()));

            // The character set is derived from the read's plate number rather than the matched
            // plate's, and it is passed to both the new record and the new MatchedPlate.
            var charSet = Encoding.AnsiToUnicodeConverter.GetCharacterSet(matchingContext.Read.PlateNumber, false);
            var legacyHotlistRecord = new HotlistRecord(
                matchedPlate.PlateNumber,
                matchedPlate.PlateState,
                matchedPlate.Category,
                attributes,
                false,
                charSet);

            return new PermitListHit(matchingContext.PlateList, read, new MatchedPlate(legacyHotlistRecord, 
                matchingContext.PlateList.Identity, 
                matchingContext.PlateList.Schema, 
                charSet));
        }

        /// <summary>
        /// The restriction hit carries every permit list hit of the read together with the zone.
        /// </summary>
        private static Hit BuildPermitRestrictionHit(MatchingContext matchingContext)
        {
            return new PermitRestrictionHit(matchingContext.Read, matchingContext.PermitListHits, matchingContext.Zone);
        }

        /// <summary>
        /// Returns true when a hit must be raised, which happens only when at least one restriction
        /// was active at the read's time and none of the active ones accepted the read.
        /// Restrictions are tried in list order, and the first acceptance stops the search.
        /// </summary>
        private static bool EvaluatePermitRestrictionsHit(MatchingContext context)
        {
            // A match counts only when it is a real record that is currently effective.
            var matchFound = context.MatchedPlates.Count(mp => !(mp is NullMatchedPlate) && mp.IsEffective) > 0;

            // Without a zone the read is rejected exactly when no effective match exists; FindHits
            // only calls this method with a zone.
            if (context.Zone == null)
            {
                // The hit is raised when no matching permit is found
                Logger.Matching.TraceEvent(
                    TraceEventType.Information,
                    0,
                    "[ - ] - HIT - No current zone defined on Read {0} ({1}). Hit raised = {2}",
                    context.Read.PlateNumber,
                    context.Read.State,
                    !matchFound
                    );

                return !matchFound;
            }

            // A zone without restrictions never raises a hit.
            if (!context.Zone.PermitRestrictions.Any())
            {
                Logger.Matching.TraceEvent(
                    TraceEventType.Information,
                    0,
                    "[ - ] - HIT - No Permit restriction defined for zone '{0}' on Read {1} ({2}). Hit raised = {3}",
                    context.Zone,
                    context.Read.PlateNumber,
                    context.Read.State,
                    false
                    );

                // No restriction
                return false;
            }

            // Has three states: null while no active restriction has been seen, false once one is
            // active, and true when one accepts the read. Only false at the end raises a hit.
            bool? readAccepted = null;

            Logger.Matching.TraceEvent(TraceEventType.Verbose, 
                0,
                "[ - ] - HIT - Evaluating {0} permit restrictions for Read {1} ({2}).",
                context.Zone.PermitRestrictions.Count,
                context.Read.PlateNumber, 
                context.Read.State);

            // Ensure at least one active restriction permit (restriction: days and hours) allows the permit,
            // any restriction permit can be used
            foreach (var permitRestriction in context.Zone.PermitRestrictions)
            {
                // Stored on the shared context so the log helpers, including the final decision
                // log, can report it; after the loop it holds the last restriction examined,
                // whether active or not.
                context.PermitRestriction = permitRestriction;

                // Restriction with no active restrictions are not taken into account
                if (!IsPermitRestrictionActive(context.Zone, context.PermitRestriction, context.Read)) 
                { 
                    continue;
                }

                readAccepted = false;

                // Check if the restriction contains every permit
                if (permitRestriction.ContainsReservedEveryonePermit())
                {
                    // Every restriction is a special case ALWAYS authorized. Stop immediately
                    readAccepted = true;
                    LogEveryonePermitRestriction(context);
                    break;
                }

                // Check if the plate is over the 'no permit' restriction (and not over a permit zone)
                if (permitRestriction.ContainsReservedNoPermitPermit() && !matchFound)
                {
                    readAccepted = true;
                    LogNoPermitRestriction(context);
                    break;
                }

                // Check if the plate is over an 'all permits' restriction and is over a permit zone
                if (permitRestriction.ContainsReservedAllPermitsPermit() && matchFound)
                {
                    readAccepted = true;
                    LogAllPermitRestriction(context);
                    break;
                }

                // Only the validity and the name
                foreach (var matchedPlate in context.MatchedPlates)
                {
                    // A matched plate accepts the read only if it is a real, effective record
                    // whose plate list schema name appears in the restriction's Names.
                    if ((matchedPlate is NullMatchedPlate) ||
                        !matchedPlate.IsEffective ||
                        !permitRestriction.Names.Contains(matchedPlate.PlateListSchema.Name))
                    {
                        continue;
                    }

                    // matchFound is necessarily true here because this plate is non-null and
                    // effective, so the first qualifying plate accepts the read.
                    if (matchFound)
                    {
                        readAccepted = true;
                        LogPermitRestriction(context, matchedPlate);
                        break;
                    }
                }

                // The inner break only leaves the plate loop; this break stops evaluating further
                // restrictions.
                if (readAccepted == true)
                {
                    break;
                }
            }

            LogEvaluationDecision(context, readAccepted);

            // Example: take restriction R1, outside its hours, and R2, active with Names
            // 'Resident', and a read matched effectively in a 'Visitor' list. R1 is skipped, R2
            // sets false and finds no name match, so true is returned and a hit is raised. If R2
            // were also inactive, the value would stay null and no hit would be raised.
            return readAccepted.HasValue && !readAccepted.Value;
        }

        /// <summary>
        /// Wraps one plate list's matches in a context; the copied list keeps the context
        /// independent of the caller's list, and Zone and PermitListHits are left unset.
        /// </summary>
        private static IEnumerable<PermitListHit> GenerateHits(PlateList plateList, Vehicle read, IEnumerable<MatchedPlate> matchedPlates, bool isFromNoPermit)
        {
            var matchingContext = new MatchingContext
            {
                PlateList = plateList,
                Read = read,
                MatchedPlates = new List<MatchedPlate>(matchedPlates)
            };
            return TransformNullMatchToHit(matchingContext, isFromNoPermit);
        }

        private static Zone GetRestrictedZoneById(Vehicle read)
        {
            // Looks up the read's zone by its ZoneGuid in the shared ZoneManager; FindHits treats
            // a null result as the read being outside any restricted zone.
            return ZoneManager.This.Zones.GetZoneById(read.ZoneGuid);
        }

        private static bool IsEveryoneActive(MatchingContext context)
        {
            if (context.Zone == null) return false;
            // Only restrictions that carry the Everyone permit are checked for activity, so only
            // they can add inactive-restriction log lines here.
            return context.Zone.PermitRestrictions.Any(pr => pr.ContainsReservedEveryonePermit() && IsPermitRestrictionActive(context.Zone, pr, context.Read));
        }

        private static bool IsOvertimeZone(Zone overtimeZone)
        {
            // A null zone is never an overtime zone.
            return overtimeZone != null && overtimeZone.IsZoneOvertime;
        }

        /// <summary>
        /// A restriction is active only when the read's timestamp falls inside its yearly validity
        /// range, on an allowed day type, and within its hours by time of day. The checks run in
        /// that order, and the first failure logs and returns false.
        /// </summary>
        private static bool IsPermitRestrictionActive(Zone zone, PermitRestriction permitRestriction, Vehicle read)
        {
            if (!permitRestriction.YearValidityRange.IsInside(read.TimeStamp))
            {
                LogInactivePermitRestriction(zone, permitRestriction, read);
                return false;
            }

            if (!DaysTypeValidation.IsValid(permitRestriction.Days, read.TimeStamp))
            {
                LogInactivePermitRestriction(zone, permitRestriction, read);
                return false;
            }

            if (!permitRestriction.Hours.IsInside(read.TimeStamp.TimeOfDay))
            {
                LogInactivePermitRestriction(zone, permitRestriction, read);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Like the other context-based log helpers, this reads Zone, Read and PermitRestriction
        /// from the context, so all three must be set.
        /// </summary>
        private static void LogAllPermitRestriction(MatchingContext context)
        {
            Logger.Matching.TraceEvent(
                TraceEventType.Verbose,
                0,
                "[{0}] - Vehicle '{1}' is authorized because only vehicles with a Permit are authorized on {2}. Restrictions '{3}' - Days {4} | Hours {5} | Validity {6}.",
                context.Zone.Name,
                context.Read.PlateNumber,
                context.Read.TimeStamp,
                string.Join(",", context.PermitRestriction.Names),
                context.PermitRestriction.Days,
                context.PermitRestriction.Hours,
                context.PermitRestriction.YearValidityRange);
        }

        /// <summary>
        /// Picks the message from the three-state outcome; the hit message reports
        /// context.PermitRestriction, which is the last restriction the loop examined.
        /// </summary>
        private static void LogEvaluationDecision(MatchingContext context, bool? readAccepted)
        {
            if (!readAccepted.HasValue)
            {
                // No restriction of the zone is active
                Logger.Matching.TraceEvent(
                TraceEventType.Information,
                0,
                "[{0}] - Vehicle '{1}' ({2}) is authorized because no active restriction found in the zone {3}.",
                context.Zone.Name,
                context.Read.PlateNumber,
                context.Read.State,
                context.Zone.Name);
            }
            else if (!readAccepted.Value)
            {
                Logger.Matching.TraceEvent(
                TraceEventType.Information,
                0,
                "[{0}] - HIT - Permit restriction on Read {1} ({2}). Restrictions '{3}' - Days {4} | Hours {5} | Validity {6}.",
                context.Zone.Name,
                context.Read.PlateNumber,
                context.Read.State,
                string.Join(",", context.PermitRestriction.Names),
                context.PermitRestriction.Days,
                context.PermitRestriction.Hours,
                context.PermitRestriction.YearValidityRange);
            }
            else
            {
                // No hit was raised
                Logger.Matching.TraceEvent(
                TraceEventType.Verbose,
                0,
                "[{0}] - Vehicle '{1}' ({2}) is authorized because it satisfied an active restriction for the zone {0}.",
                context.Zone.Name,
                context.Read.PlateNumber,
                context.Read.State);
            }
        }

        private static void LogEveryonePermitRestriction(MatchingContext context)
        {
            Logger.Matching.TraceEvent(
                TraceEventType.Verbose,
                0,
                "[{0}] - Vehicle '{1}' is authorized because everyone is authorized on {2}. Restrictions '{3}' - Days {4} | Hours {5} | Validity {6}.",
                context.Zone.Name,
                context.Read.PlateNumber,
                context.Read.TimeStamp,
                string.Join(",", context.PermitRestriction.Names),
                context.PermitRestriction.Days,
                context.PermitRestriction.Hours,
                context.PermitRestriction.YearValidityRange);
        }

        private static void LogInactivePermitRestriction(Zone zone, PermitRestriction permitRestriction, Vehicle read)
        {
            Logger.Matching.TraceEvent(
                TraceEventType.Verbose,
                0,
                "[{0}] - Permit restriction '{1}' is inactive on {2}. Restrictions: Days {3} | Hours {4} | Validity {5}. [Read {6}]",
                zone.Name,
                string.Join(",", permitRestriction.Names),
                read.TimeStamp,
                permitRestriction.Days,
                permitRestriction.Hours,
                permitRestriction.YearValidityRange,
                read.PlateNumber);
        }

        private static void LogNoPermitRestriction(MatchingContext context)
        {
            Logger.Matching.TraceEvent(
                TraceEventType.Verbose,
                0,
                "[{0}] - Vehicle '{1}' is authorized because only vehicles with No Permits are authorized on {2}. Restrictions: '{3}' - Days {4} | Hours {5} | Validity {6}.",
                context.Zone.Name,
                context.Read.PlateNumber,
                context.Read.TimeStamp,
                string.Join(",", context.PermitRestriction.Names),
                context.PermitRestriction.Days,
                context.PermitRestriction.Hours,
                context.PermitRestriction.YearValidityRange);
        }

        private static void LogPermitRestriction(MatchingContext context, MatchedPlate matchedPlate)
        {
            Logger.Matching.TraceEvent(
                TraceEventType.Verbose,
                0,
                "[{0}] - Vehicle '{1}' is authorized because vehicles with Permit {2} are authorized on {3}. Restrictions: '{4}' - Days {5} | Hours {6} | Validity {7}.",
                context.Zone.Name,
                context.Read.PlateNumber,
                matchedPlate.PlateListSchema.Name,
                context.Read.TimeStamp,
                string.Join(",", context.PermitRestriction.Names),
                context.PermitRestriction.Days,
                context.PermitRestriction.Hours,
                context.PermitRestriction.YearValidityRange);
        }

        /// <summary>
        /// The lookup is delegated to the plate list; its results may include a NullMatchedPlate,
        /// which callers treat as having no record.
        /// </summary>
        private static IEnumerable<MatchedPlate> SearchMatchedPlates(PlateList plateList, Vehicle read)
        {
            return plateList.FindPlate(read);
        }

        /// <summary>
        /// Produces a hit for each match that is missing from the list (a NullMatchedPlate) or
        /// present but not effective; effective records produce one only when isFromNoPermit is
        /// set. For example, matches [missing, effective] give one hit normally and two when the
        /// zone has a no-permit restriction.
        /// </summary>
        private static IEnumerable<PermitListHit> TransformNullMatchToHit(MatchingContext context, bool isFromNoPermit)
        {
            var hits = new List<PermitListHit>();

            foreach (var match in context.MatchedPlates)
            {
                var isExistingRecord = match is NullMatchedPlate == false;
                var isEffectiveRecord = match.IsEffective;
                if (isExistingRecord && isEffectiveRecord)
                {
                    Logger.Matching.TraceEvent(
                        TraceEventType.Verbose,
                        0,
                        "[{0}] - Match found for read {1} ({2}): {3} ({4}).",
                        context.PlateList.Signature,
                        context.Read.PlateNumber,
                        context.Read.State,
                        match.PlateNumber,
                        match.PlateState);
                    if (!isFromNoPermit)
                    {
                        // An effective match only raises a hit in a zone reserved to vehicles without permit
                        continue;
                    }
                }

                // The existing-record flag decides whether the matched plate is reused or a new
                // record is built.
                var permitListHit = BuildPermitListHit(match, context, isExistingRecord);

                // Displays why it is not a hit
                if (!isExistingRecord)
                {
                    Logger.Matching.TraceEvent(
                        TraceEventType.Information,
                        0,
                        "[{0}] - HIT - No match found for read {1} ({2}): {3}.",
                        context.PlateList.Signature,
                        context.Read.PlateNumber,
                        context.Read.State,
                        permitListHit != null ? "Raised" : "Not raised: possible issue with overtime.");
                }
                else
                {
                    // Displays why it is not a hit
                    Logger.Matching.TraceEvent(
                        TraceEventType.Information,
                        0,
                        "[{0}] - HIT - Match found for read {1} ({2}) but it is NOT effective. ({3}).",
                        context.PlateList.Signature,
                        context.Read.PlateNumber,
                        context.Read.State,
                        permitListHit != null ? "Raised" : "Not raised: possible issue with overtime.");
                }

                // Null results are logged above as not raised and are dropped here.
                if (permitListHit != null)
                {
                    hits.Add(permitListHit);
                }
            }

            return hits;
        }

        /// <summary>
        /// Collects matches from inactive permit lists that are not in an error state, tags them
        /// for display and returns them in a fixed order.
        /// </summary>
        private IEnumerable<MatchedPlate> FindMatchedPlatesFromOtherPermits(IEnumerable<PlateList> inactivePlateLists, Vehicle read)
        {
            var inactivePlateListsList = inactivePlateLists.ToList();

            var matchedPlates = new List<MatchedPlate>();

            foreach (var plateList in inactivePlateListsList)
            {
                if (plateList.Identity.Type != PlateListType.PermitList)
                {
                    continue;
                }

                if (plateList.State == typeof(ErrorState))
                {
                    Logger.Matching.TraceEvent(
                    TraceEventType.Information,
                    0,
                    "[{0}] Plate list ignored for match from other permits since it is in an error state.",
                    plateList.Signature);
                    continue;
                }

                var foundMatches = SearchMatchedPlates(plateList, read).ToList();

                // Only the first result is checked for NullMatchedPlate; when it is a real record,
                // the whole result set is kept.
                if (foundMatches.Count > 0 && !(foundMatches[0] is NullMatchedPlate))
                {
                    matchedPlates.AddRange(foundMatches);
                }
            }

            // Each kept match is tagged before ordering.
            matchedPlates.ForEach(mp => mp.AddAttribute(new HotlistRecordAttribute("HitType", HitType.Permit.ToString())));

            // Orders exact plate-number matches first, then by larger LegacyHotlistRecord count,
            // then by schema name and plate number ascending. For read ABC123, ABC123 in schema
            // 'B' comes before ABC128 in schema 'A'. The ordering is deferred, and the caller
            // materializes it.
            return matchedPlates.OrderByDescending(mp => mp.PlateNumber == read.PlateNumber).ThenByDescending(mp => mp.LegacyHotlistRecord.Count).ThenBy(mp => mp.PlateListSchema.Name).ThenBy(mp => mp.PlateNumber);
        }

        /// <summary>
        /// Passes all matches from active lists to the shared permit handler; this is reached only
        /// when shared permits are enabled.
        /// </summary>
        private IEnumerable<SharedPermitHit> FindSharedPermitHits(IEnumerable<MatchedPlate> matchedPlates, Vehicle read)
        {
            return m_sharedPermitHitMatching.Process(matchedPlates, read);
        }

        /// <summary>
        /// Mutable bag passed between the helpers; FindHits and GenerateHits each fill only the
        /// properties that their callees read.
        /// </summary>
        private class MatchingContext
        {
            public List<MatchedPlate> MatchedPlates { get; set; }

            public List<PermitListHit> PermitListHits { get; set; }

            /// <summary>
            /// Set on each iteration by EvaluatePermitRestrictionsHit and read by the logging
            /// helpers.
            /// </summary>
            public PermitRestriction PermitRestriction { get; set; }

            public PlateList PlateList { get; set; }

            public Vehicle Read { get; set; }

            public Zone Zone { get; set; }
        }
    }
}
