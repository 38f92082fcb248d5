namespace Lantedor.QualaZo.Matching.Matchers
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;

    using Lantedor.QualaZo.Common.Diagnostics;
    using Lantedor.QualaZo.Matching.Entities;
    using Lantedor.QualaZo.Matching.Enumerations;
    using Lantedor.QualaZo.Common.Entities;

    using Lantedor.Matcher;
    using Lantedor.Matcher.Strategies.Simple;
    using Hit = Lantedor.QualaZo.Matching.Entities.Hit;

    /// <summary>
    /// This class is used to filter and order a list of hits by relevance.
    /// </summary>
    internal static class HitScheduler
    {
        private const char WildcardCharacter = '*';

        /// <summary>
        /// Filters and orders a list of hits by relevance.
        /// </summary>
        /// <param name="hits">
        /// The list of hits to schedule.
        /// </param>
        /// <param name="read">
        /// The vehicle read.
        /// </param>
        /// <returns>
        /// The filtered and ordered list of hits.
        /// </returns>
        /// <remarks>
        /// The order:
        /// Covert(Hide) > hot list(Cover) > valid permit > overtime, PermitRestriction and SharedPermitHit.
        /// </remarks>
        public static IEnumerable<Hit> FilterAndOrderHits(IEnumerable<Hit> hits, Vehicle read)
        {
            var orderedHits = new List<Hit>();
            // Materialised once, so the hits sequence is enumerated only once although it is
            // filtered four times below.
            var allHits = hits.ToList();

            // filter hits
            orderedHits.AddRange(FilterMatchedPlatesByState(allHits.Where(h => h is HotlistHit &&
                                                                ((HotlistHit)h).PlateList.Schema.IsCovert == CovertType.Covert), read));

            // Hide hits come first and Cover hits second; hits of any other covert type or hit
            // kind are dropped from the result.
            orderedHits.AddRange(UpdateMultipleHitIndex(allHits.Where(h => h is HotlistHit &&
                                                                ((HotlistHit)h).PlateList.Schema.IsCovert == CovertType.VISIBLE)));

            // select valid permits. 
            orderedHits.AddRange(allHits.Where(h => h is PermitListHit));

            // process overtime and shared permit hits together.
            orderedHits.AddRange(allHits.Where(h => h is OvertimeHit || h is PermitRestrictionHit || h is SharedPermitHit));

            return orderedHits;
        }

        /// <summary>
        /// Filter matched plates based on the plate state.
        /// </summary>
        /// <param name="hits">
        /// A set of hits.
        /// </param>
        /// <param name="read">
        /// The vehicle read.
        /// </param>
        /// <returns>
        /// filtered list of hits.
        /// </returns>
        private static IEnumerable<Hit> FilterMatchedPlatesByState(IEnumerable<Hit> hits, Vehicle read)
        {
            var hitsToKeep = new List<Hit>();

            foreach (var hit in hits)
            {
                // Hits are dropped only when both states are non-empty and differ; this comparison
                // is case-sensitive, unlike the one in HotlistHitMatchingHandler.
                var readPlateState = read.State;

                //Filter by state if state exists on the record
                if (!string.IsNullOrEmpty(readPlateState) && !string.IsNullOrEmpty(hit.MatchedPlate.PlateState) &&
                    readPlateState != hit.MatchedPlate.PlateState)
                {
                    Logger.Matching.TraceEvent(
                    System.Diagnostics.TraceEventType.Information,
                    0,
                    "Skipping hit because plate state doesn't match. Plate = {0}. RecordState = {1}, PlateState = {2}",
                    read.PlateNumber,
                    readPlateState,
                    hit.MatchedPlate.PlateState);
                }
                else
                {
                    hitsToKeep.Add(hit);
                }
            }

            return hitsToKeep;
        }

        /// <summary>
        /// Update Multiple Hit Index for all MatchedPlate and ScreenTips for all wildcard hits.
        /// </summary>
        /// <param name="hits">
        /// A set of hits.
        /// </param>
        private static IEnumerable<Hit> UpdateMultipleHitIndex(IEnumerable<Hit> hits)
        {
            var updatedHits = new List<Hit>(hits);
            // Keys ignore case, so "abc123" and "ABC123" count as the same plate.
            var dictionaryPlateNumber2MatchedPlate = new Dictionary<string, List<MatchedPlate>>(StringComparer.InvariantCultureIgnoreCase);
            foreach (var hit in updatedHits.OfType<HotlistHit>())
            {
                if (hit.MatchedPlate is NullMatchedPlate)
                {
                    continue;
                }

                // Wildcard entries are grouped by the read's plate number, because the pattern
                // text would not match the real plate.
                var key = (hit.MatchedPlate.PlateNumber.Contains(WildcardCharacter)) ? hit.Read.PlateNumber : hit.MatchedPlate.PlateNumber;
                if (!dictionaryPlateNumber2MatchedPlate.ContainsKey(key))
                {
                    var matchedPlateList = new List<MatchedPlate>() { hit.MatchedPlate };
                    dictionaryPlateNumber2MatchedPlate.Add(key, matchedPlateList);
                }
                else
                {
                    dictionaryPlateNumber2MatchedPlate[key].Add(hit.MatchedPlate);
                }
            }

            // Only plates hit more than once are tagged; a single hit gets no MultipleHit
            // attribute.
            foreach (var kv in dictionaryPlateNumber2MatchedPlate.Where(kv => kv.Value.Count > 1))
            {
                var occurence = 1;

                // Ordered by ascending Priority; three hits on one plate get "1/3", "2/3" and
                // "3/3".
                foreach (var matchedPlate in kv.Value.OrderBy(mp => mp.Priority))
                {
                    var multipleHitValue = occurence + "/" + kv.Value.Count;
                    // Changes the MatchedPlate instances in place, so the hits returned carry the
                    // attribute.
                    matchedPlate.AddAttribute(new HotlistRecordAttribute("MultipleHit", multipleHitValue));
                    occurence++;
                }
            }

            return updatedHits;
        }
    }
}
