/*
 * Routes plate list records and plate lookups to a set of matchers, each tied to one character set
 * and one wildcard count. Adding a record works out its character set, then SelectMatchers reuses
 * or creates (through CreateInternalMatcher) a matcher for each character set flag contained in
 * it, and the record goes into each of those matchers. Lookups work out the read's character set,
 * query only the matchers whose set is contained in it, and wrap the hits as MatchedPlate, with a
 * NullMatchedPlate placeholder when nothing is found. Adding, finding, clearing and closing all go
 * through m_matchersSyncRoot. After records are added, CloseMatcher or CloseMatcherAndSaveData
 * completes the updates, and LoadMatcherData rebuilds matchers from saved data.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Common.Services.Xml;
using Lantedor.QualaZo.Matching.Enumerations;
using Lantedor.QualaZo.Matching.Security.Cryptography;
using Lantedor.QualaZo.Matching.Services;
using Lantedor.Matcher;
using Lantedor.Matcher.Entities;
using Lantedor.Matcher.Strategies.Simple;
using Lantedor.Matcher.Text.Encoding;
using Constants = Lantedor.QualaZo.Matching.Services.Constants;
using StrategyConstants = Lantedor.Matcher.MatcherCharacterSet;

namespace Lantedor.QualaZo.Matching.Entities
{
    /// <summary>
    /// Wrapper for matchers.
    /// Provide character set containment to matchers.
    /// </summary>
    public sealed class PlateListMatcher : IDisposable
    {
        /// <summary>
        /// The list type chooses which builder CreateInternalMatcher calls, and the Id decides
        /// RequireImmediateClosing.
        /// </summary>
        private readonly PlateListIdentity m_identity;
        /// <summary>
        /// Filled lazily by SelectMatchers or from saved data by LoadMatcherData, and emptied by
        /// DisposeMatchers.
        /// </summary>
        private readonly List<MatcherDecorator> m_matchers;
        private readonly PlateListSchema m_schema;

        private readonly object m_matchersSyncRoot = new object();
        private bool m_disposed;
        /// <summary>
        /// Set by Prepare and used as the capacity of Latin, wildcard-free hotlist matchers created
        /// afterwards; it stays 0 if Prepare is never called.
        /// </summary>
        private int m_recordCountForLatinHotlist;

        /// <summary>
        /// Gets the number of entries in the plate list.
        /// </summary>
        public int Count { get; private set; }

        public EncryptionType EncryptionType => m_schema.EncryptionType;

        /// <summary>
        /// Indicate if the matcher is ready/optimized for matching or if we are updating records.
        /// </summary>
        public bool IsReady
        {
            get
            {
                lock (m_matchersSyncRoot)
                {
                    // All returns true on an empty list, so a matcher with no inner matchers
                    // reports itself ready.
                    return m_matchers.All(m => m.IsReady);
                }
            }
        }

        public PlateListSchema Schema => m_schema;
        public TextParser TextParser => m_schema.TextParser;

        public bool IsSimpleMatcherUsed { get; private set; }

        /// <summary>
        /// True only for two fixed list ids taken from Constants; matchers of these lists get
        /// CompleteUpdate as soon as they are built.
        /// </summary>
        private bool RequireImmediateClosing => m_identity.Id == Constants.NewWantedPlateListGuid ||
                                                m_identity.Id == Constants.SearchPlateListGuid;

        public PlateListMatcher(PlateListIdentity identity, PlateListSchema schema, bool forceSimpleMatcherUse)
        {
            if (identity == null)
            {
                throw new ArgumentNullException(nameof(identity));
            }

            if (schema == null)
            {
                throw new ArgumentNullException(nameof(schema));
            }

            m_identity = identity;
            m_schema = schema;
            m_matchers = new List<MatcherDecorator>();

            // Why we need to do this specific check is because an PlateListMatcher can be instantiate but not initialized and the simple matcher flag is set in its initialization function.
            if (HotlistMatcherBuilder.UseSimpleMatcher == false && forceSimpleMatcherUse && identity.Type == PlateListType.HotList)
            {
                // The warning is logged only for hotlists where this caller forces the simple
                // matcher and it is not already switched on globally.
                Logger.Matching.TraceEvent(TraceEventType.Warning, 0, "[{0}] Using simple matcher on this plate list because the number of entries has reached or exceeded {1}.",
                    schema.Signature, HotlistMatcherBuilder.FuzzyMatcherThreshold.ToString("N0", CultureInfo.InvariantCulture));
            }

            // Only hotlists can use the simple matcher, either forced per list or enabled
            // globally; a PermitList built with forceSimpleMatcherUse true still gets false.
            IsSimpleMatcherUsed = identity.Type == PlateListType.HotList && (forceSimpleMatcherUse || HotlistMatcherBuilder.UseSimpleMatcher);
        }

        /// <inheritdoc />
        public void Dispose()
        {
            Dispose(true);
        }

        private void Dispose(bool disposing)
        {
            if (m_disposed)
            {
                return;
            }

            // The flag is set before disposal starts, so a second call returns early even if the
            // first one threw partway.
            m_disposed = true;

            if (disposing)
            {
                DisposeMatchers();
            }
        }

        /// <summary>
        /// Add the provided hotlist record in the good hotlist record list, according to its character set.
        /// </summary>
        /// <param name="plateListVersion"></param>
        /// <param name="plateListRecord"></param>
        public bool AddPlateListRecord(PlateListVersion plateListVersion, HotlistRecord plateListRecord)
        {
            var added = false;
            // The lock covers selection, creation and insertion together, so two concurrent adds
            // cannot both create a matcher for the same character set and wildcard count.
            lock (m_matchersSyncRoot)
            {
                // A record without a plate number is rejected before any character set is
                // evaluated or any matcher is created.
                if (plateListRecord.PlateNumber == null)
                {
                    Logger.Matching.TraceEvent(TraceEventType.Warning, 0, "Unable to add plate list record because it has no plate number.");
                    return false;
                }
                var wildcardsCount = MatcherDecorator.CountWildcardCharacters(plateListRecord);
                // Records with wildcards get their character set computed with the second
                // GetCharacterSet argument false; records without wildcards use true, as reads do.
                var plateCharacterSet = EvaluateCharacterSet(plateListRecord, wildcardsCount != 0);
                try
                {
                    // SelectMatchers may already have added new matchers to m_matchers here, and
                    // they stay even if adding the record later fails.
                    var matchers = SelectMatchers(plateListVersion, plateCharacterSet, wildcardsCount);

                    // Found at least one matcher
                    if (matchers.Any())
                    {
                        foreach (var matcher in matchers)
                        {
                            matcher.AddPlateListRecord(plateListRecord, wildcardsCount);
                        }

                        // Count goes up once per record, even when the record went into several
                        // matchers, so it counts records rather than matcher entries.
                        Count++;

                        added = true;
                    }
                    else // No matcher
                    {
                        Logger.Matching.TraceEvent(TraceEventType.Warning, 0, "Unable to add plate list record \"{0}\" ({1}) - {2}: {3}",
                            plateListRecord.PlateNumber,
                            plateListRecord.PlateState,
                            plateListRecord["hide_hotlistGuid"],
                            $"No matcher for character set: {plateCharacterSet}");
                    }
                }
                catch (OutOfMemoryException outOfMemoryEx)
                {
                    Logger.Matching.TraceEvent(TraceEventType.Warning, 0, "Unable to add plate list record \"{0}\" ({1}) - {2}: {3}",
                                              plateListRecord.PlateNumber,
                                              plateListRecord.PlateState,
                                              plateListRecord["hide_hotlistGuid"],
                                              outOfMemoryEx.Message);
                    // Out-of-memory is logged and rethrown. Any other exception is only logged and
                    // the method returns false, though matchers earlier in the list may already
                    // hold the record.
                    throw;
                }
                catch (Exception ex)
                {
                    Logger.Matching.TraceEvent(TraceEventType.Warning, 0, "Unable to add plate list record \"{0}\" ({1}) - {2}: {3}",
                                              plateListRecord.PlateNumber,
                                              plateListRecord.PlateState,
                                              plateListRecord["hide_hotlistGuid"],
                                              ex.Message);
                }
            }

            return added;
        }

        /// <summary>
        /// Clear underlying matcher.
        /// </summary>
        public void ClearMatcher()
        {
            // Only the matchers' content is cleared; the matchers stay in the list for later adds.
            lock (m_matchersSyncRoot)
            {
                foreach (var matcher in m_matchers)
                {
                    matcher.ClearMatcher();
                }
                Count = 0;
            }
        }

        public void CloseMatcher()
        {
            CloseMatcher(false);
        }

        /// <summary>
        /// The private overload throws InvalidOperationException if plateListVersion is null here.
        /// </summary>
        public void CloseMatcherAndSaveData(PlateListVersion plateListVersion)
        {
            CloseMatcher(true, plateListVersion);
        }

        public IList<MatchedPlate> FindMatchedPlates(string plateNumber, string plateState, ReadSourceType readSourceType)
        {
            var matchedPlates = new List<MatchedPlate>();

            lock (m_matchersSyncRoot)
            {
                // The read's set is computed with true, the same way as for wildcard-free records,
                // so the two can be compared flag by flag.
                var plateCharacterSet = AnsiToUnicodeConverter.GetCharacterSet(plateNumber, true);
                // When no set can be determined, an empty list is returned, without even the
                // NullMatchedPlate placeholder.
                if (plateCharacterSet == StrategyConstants.None)
                {
                    Logger.Matching.TraceEvent(TraceEventType.Warning, 0, "Unable to find a match for plate {0}: No unambiguous character set has been found.", plateNumber);
                    return matchedPlates;
                }

                foreach (var matcher in m_matchers)
                {
                    // A matcher is consulted only if every flag of its own set is present in the
                    // read's set; matchers of every wildcard count for that set are consulted.
                    if (!plateCharacterSet.HasFlag(matcher.CharacterSet))
                    {
                        Logger.Matching.TraceEvent(TraceEventType.Verbose, 0, "[{0}] - Matcher discarded - {1} character set ({2} wildcards) - Read {3} containing {4} character set.",
                            Schema.Name, matcher.CharacterSet, matcher.WildcardsCount, plateNumber, plateCharacterSet);
                    }
                    else
                    {
                        Logger.Matching.TraceEvent(TraceEventType.Verbose, 0, "[{0}] - Matcher used - '{1}' character set ({2} wildcards) - Read {3} ('{4}' character set).",
                            Schema.Name, matcher.CharacterSet, matcher.WildcardsCount, plateNumber, plateCharacterSet);

                        var matchedPlateRecords = matcher.FindMatchedPlates(plateNumber, plateState, readSourceType);
                        foreach (var hotlistRecord in matchedPlateRecords)
                        {
                            if (hotlistRecord != null)
                            {
                                matchedPlates.Add(new MatchedPlate(hotlistRecord, m_identity, Schema, matcher.CharacterSet));

                                Logger.Matching.TraceEvent(TraceEventType.Verbose, 0, "[{0}] - Match found: {1} {2}.",
                                    Schema.Name, hotlistRecord.PlateNumber, hotlistRecord.PlateState);
                            }
                        }
                    }
                }

                // The placeholder carries the identity, schema and read character set. It is added
                // even when this list has no matchers at all, unlike SearchMatchedPlates.
                if (matchedPlates.Count == 0)
                {
                    matchedPlates.Add(new NullMatchedPlate(m_identity, Schema, plateCharacterSet));
                }
            }

            return matchedPlates;
        }

        /// <summary>
        /// This runs without the lock. Existing Latin matchers with no wildcards are resized now,
        /// and ones created later receive the same size in CreateInternalMatcher.
        /// </summary>
        public void Prepare(int recordCount)
        {
            m_recordCountForLatinHotlist = recordCount;

            foreach(var matcher in m_matchers)
            {
                if(matcher.CharacterSet == StrategyConstants.Latin && matcher.WildcardsCount == 0)
                {
                    matcher.Resize(recordCount);
                }
            }
        }

        public IEnumerable<MatchedPlate> SearchMatchedPlates(SearchContext searchContext)
        {
            var matchedPlates = new List<MatchedPlate>();

            lock (m_matchersSyncRoot)
            {
                var searchedPlateNumber = searchContext.PlateNumber;
                var plateCharacterSet = AnsiToUnicodeConverter.GetCharacterSet(searchedPlateNumber, true);
                if (plateCharacterSet == StrategyConstants.None)
                {
                    Logger.Matching.TraceEvent(TraceEventType.Warning, 0, "Unable to find a match for plate {0}: No unambiguous character set has been found.", searchedPlateNumber);
                    return matchedPlates;
                }

                foreach (var matcher in m_matchers)
                {
                    if (plateCharacterSet.HasFlag(matcher.CharacterSet) == false)
                    {
                        Logger.Matching.TraceEvent(TraceEventType.Verbose, 0, "[{0}] - Matcher discarded - {1} character set ({2} wildcards) - Read {3} containing {4} character set.",
                            Schema.Name, matcher.CharacterSet, matcher.WildcardsCount, searchedPlateNumber, plateCharacterSet);
                        continue;
                    }

                    Logger.Matching.TraceEvent(TraceEventType.Verbose, 0, "[{0}] - Matcher used - '{1}' character set ({2} wildcards) - Read {3} ('{4}' character set).",
                        Schema.Name, matcher.CharacterSet, matcher.WildcardsCount, searchedPlateNumber, plateCharacterSet);

                    // Null results from the matcher are filtered out before wrapping, as in
                    // FindMatchedPlates.
                    foreach (var foundRecord in matcher.SearchMatchedPlates(searchContext).Where(r => r != null))
                    {
                        matchedPlates.Add(new MatchedPlate(foundRecord, m_identity, Schema, matcher.CharacterSet));

                        Logger.Matching.TraceEvent(TraceEventType.Verbose, 0, "[{0}] - Match found: {1} {2}.",
                            Schema.Name, foundRecord.PlateNumber, foundRecord.PlateState);
                    }
                }

                // A plate list without any matcher reports no result at all.
                if (m_matchers.Count > 0 && matchedPlates.Count == 0)
                {
                    matchedPlates.Add(new NullMatchedPlate(m_identity, Schema, plateCharacterSet));
                }
            }

            return matchedPlates;
        }

        public void Update(PlateListSchema plateListSchema)
        {
            // Only the schema changes; the matchers built from the earlier schema are not rebuilt.
            m_schema.Update(plateListSchema);
        }

        internal int CountMatcherDataEntries(PlateListVersion plateListVersion)
        {
            // Item1 is the character set and Item2 the wildcard count of each saved matcher, as
            // the CreateInternalMatcher parameters show.
            var characterSetWildcardsCountList = MatcherDecorator.FindExistingMatchersData(plateListVersion);

            Count = 0;
            var entriesCount = 0;
            foreach (var characterSetWildcardsCount in characterSetWildcardsCountList)
            {
                var existingMatcher = CreateInternalMatcher(plateListVersion, characterSetWildcardsCount.Item1, characterSetWildcardsCount.Item2);
                entriesCount += existingMatcher.CountMatcherDataEntries(plateListVersion);

                // Every matcher is disposed after being counted, including any created earlier, so
                // this leaves m_matchers empty and Count at 0 through ClearMatcher.
                DisposeMatchers();
            }

            return entriesCount;
        }

        internal void LoadMatcherData(PlateListVersion plateListVersion)
        {
            var characterSetWildcardsCountList = MatcherDecorator.FindExistingMatchersData(plateListVersion);

            // Count is rebuilt as the sum of entries each loaded matcher reports, and the loaded
            // matchers stay in m_matchers.
            Count = 0;
            foreach (var characterSetWildcardsCount in characterSetWildcardsCountList)
            {
                var existingMatcher = CreateInternalMatcher(plateListVersion, characterSetWildcardsCount.Item1, characterSetWildcardsCount.Item2);
                Count += existingMatcher.LoadMatcherData(plateListVersion);
            }
        }

        internal void UpdatePhysicalFilePath(string path)
        {
            lock (m_matchersSyncRoot)
            {
                foreach (var matcher in m_matchers)
                {
                    // Every matcher receives the same path.
                    matcher.UpdatePhysicalFilePath(path);
                }
            }
        }

        private static MatcherCharacterSet EvaluateCharacterSet(HotlistRecord plateListRecord, bool hasWildcards)
        {
            // Wildcard records use false as the second argument, and all other records use true.
            return !hasWildcards ?
                AnsiToUnicodeConverter.GetCharacterSet(plateListRecord.PlateNumber, true) :
                AnsiToUnicodeConverter.GetCharacterSet(plateListRecord.PlateNumber, false);
        }

        private void CloseMatcher(bool shouldSaveData, PlateListVersion plateListVersion = null)
        {
            // The argument check runs before the lock is taken, so a bad call fails without
            // touching any matcher.
            if (shouldSaveData && plateListVersion == null)
            {
                throw new InvalidOperationException("The plateListVersion must be specified when the data are to be saved for fast-loading.");
            }

            lock (m_matchersSyncRoot)
            {
                foreach (var matcher in m_matchers)
                {
                    // CompleteUpdate runs before SaveMatcherData on each matcher, so the data is
                    // saved in its completed state.
                    matcher.CompleteUpdate();

                    if (shouldSaveData)
                    {
                        matcher.SaveMatcherData(plateListVersion);
                    }
                }
            }
        }

        private MatcherDecorator CreateInternalMatcher(PlateListVersion plateListVersion, MatcherCharacterSet plateCharacterSet, uint wildcardsCount)
        {
            MatcherDecorator matcher = null;
            // Only hotlists pass IsSimpleMatcherUsed and wildcardsCount to the builder; the other
            // list types are built from the character set alone.
            switch (m_identity.Type)
            {
                case PlateListType.HotList:
                    matcher = PlateListMatcherBuilder.BuildHotlistMatchers(plateListVersion, m_schema, plateCharacterSet, IsSimpleMatcherUsed, wildcardsCount);
                    // With no prior Prepare call, the resize uses 0.
                    if (plateCharacterSet == StrategyConstants.Latin && wildcardsCount == 0)
                    {
                        matcher.Resize(m_recordCountForLatinHotlist);
                    }
                    break;
                case PlateListType.SearchList:
                    matcher = PlateListMatcherBuilder.BuildSearchListMatchers(plateListVersion, m_schema, plateCharacterSet);
                    break;
                case PlateListType.PermitList:
                    matcher = PlateListMatcherBuilder.BuildPermitListMatchers(plateListVersion, m_schema, plateCharacterSet);
                    break;
                case PlateListType.SharedPermitSearchList:
                    matcher = PlateListMatcherBuilder.BuildSharedPermitSearchListMatchers(plateListVersion, m_schema, plateCharacterSet);
                    break;
            }

            // A list type not covered by the switch leaves matcher null and ends here.
            if (matcher == null)
            {
                throw new InvalidOperationException($"Unable to build matcher for {m_identity.Type}");
            }

            // The Latin character set matcher for the two list cannot be resized and have huge capacity to add plate to.
            // Thus the smart auto-update strategy cannot be used because it requires a resize and to have the appropriate capacity.
            // As consequence they need to be closed on the fly.
            if (RequireImmediateClosing)
            {
                matcher.CompleteUpdate();
            }

            // C# locks are re-entrant, so taking the lock again is fine when AddPlateListRecord
            // already holds it through SelectMatchers.
            lock (m_matchersSyncRoot)
            {
                m_matchers.Add(matcher);
            }

            return matcher;
        }

        private void DisposeMatchers()
        {
            lock (m_matchersSyncRoot)
            {
                // ClearMatcher runs first (re-entering the lock), which empties every matcher and
                // resets Count before disposal.
                ClearMatcher();

                foreach (var matcher in m_matchers)
                {
                    matcher.Dispose();
                }
                m_matchers.Clear();
            }
        }

        /// <summary>
        /// Each value of MatcherCharacterSet other than None and All is tried if it is fully
        /// contained in plateCharacterSet. For a plate whose set holds two flags A and B, the
        /// result holds the A matcher and the B matcher for this wildcard count, each reused if one
        /// exists or created if not.
        /// </summary>
        private IList<MatcherDecorator> SelectMatchers(PlateListVersion plateListVersion, MatcherCharacterSet plateCharacterSet, uint wildcardsCount)
        {
            var matchers = new List<MatcherDecorator>();

            var allCharacterSets = Enum.GetValues(typeof(MatcherCharacterSet));
            foreach (MatcherCharacterSet characterSet in allCharacterSets)
            {
                if (characterSet == MatcherCharacterSet.None ||
                    characterSet == MatcherCharacterSet.All ||
                    !plateCharacterSet.HasFlag(characterSet))
                {
                    continue;
                }

                var existingMatcher = m_matchers.FirstOrDefault(m => m.WildcardsCount == wildcardsCount && characterSet == m.CharacterSet);

                if (existingMatcher == null)
                {
                    matchers.Add(CreateInternalMatcher(plateListVersion, characterSet, wildcardsCount));
                }
                else if (matchers.Any(m => (m.CharacterSet == existingMatcher.CharacterSet) && m.WildcardsCount == existingMatcher.WildcardsCount) == false)
                {
                    matchers.Add(existingMatcher);
                }
            }

            return matchers;
        }
    }
}
