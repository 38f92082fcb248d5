/*
 * Wraps one IMatcher for a single plate list schema, character set and wildcard count, turning
 * HotlistRecord into MatcherRecord on add and delete and back again on lookup. A simple matcher
 * reports ready from construction. Any other matcher becomes ready only after CompleteUpdate, and
 * ClearMatcher makes it not ready again. Fast-load data files are named from the base matcher data
 * path plus "_{wildcards}_{charset}", and FindExistingMatchersData parses those same two parts
 * back out of the file names. FindMatchedPlates chooses an exact, wildcard or fuzzy lookup from
 * the read source and the wildcard count, and for simple matchers it ranks fuzzy results by how
 * many characters differ position by position.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Matching.Enumerations;
using Lantedor.QualaZo.Matching.IO;
using Lantedor.QualaZo.Matching.Services;
using Lantedor.Matcher;
using Lantedor.Matcher.Entities;
using Lantedor.Matcher.Strategies.Simple;

namespace Lantedor.QualaZo.Matching.Entities
{
    internal sealed class MatcherDecorator : IDisposable
    {
        /// <summary>
        /// The wrapped matcher. Whether it is a SimpleMatcher, and whether it implements
        /// IFastLoadable, decides which branch runs in most methods below.
        /// </summary>
        private readonly IMatcher m_matcher;
        /// <summary>
        /// Only IsCovert and Name are read from the schema in this class.
        /// </summary>
        private readonly PlateListSchema m_schema;

        /// <summary>
        /// Zero wildcards means the matcher stores plates exactly as given, with no '*' removed and
        /// no wildcard lookup.
        /// </summary>
        private const uint NoWildcards = default(uint);
        private const char WildcardCharacter = '*';

        /// <summary>
        /// Ensures that ResetRecords and the inner Dispose run at most once.
        /// </summary>
        private bool m_disposed;

        public MatcherCharacterSet CharacterSet { get; private set; }

        /// <summary>
        /// For a simple matcher this is set once in the constructor and never changes. For other
        /// matchers it is false until CompleteUpdate and goes back to false in ClearMatcher.
        /// </summary>
        public bool IsReady { get; private set; }

        public bool IsSimpleMatcher
        {
            get { return m_matcher is SimpleMatcher; }
        }

        /// <summary>
        /// Only records with exactly this many '*' characters are stored by AddPlateListRecord. The
        /// value is also part of the fast-load file name.
        /// </summary>
        public uint WildcardsCount { get; private set; }

        private bool IsOcrEnabled
        {
            // Passed to ExactMatching. It is false for a simple matcher and for covert schemas.
            get { return !IsSimpleMatcher && m_schema.IsCovert != CovertType.Covert; }
        }

        public MatcherDecorator(IMatcher matcher, PlateListSchema schema, MatcherCharacterSet characterSet)
            : this(matcher, schema, characterSet, NoWildcards)
        {
        }

        public MatcherDecorator(IMatcher matcher, PlateListSchema schema, MatcherCharacterSet characterSet,
            uint wildcardsCount)
        {
            // matcher and schema are required, while characterSet is stored without any check.
            if (matcher == null)
            {
                throw new NullReferenceException("matcher is not set.");
            }

            if (schema == null)
            {
                throw new NullReferenceException("plateListProperties is not set.");
            }

            m_matcher = matcher;
            WildcardsCount = wildcardsCount;
            m_schema = schema;

            CharacterSet = characterSet;
            IsReady = IsSimpleMatcher;
        }

        public void Dispose()
        {
            if (m_disposed)
            {
                return;
            }

            // Records are reset even when the matcher is not IDisposable.
            m_matcher.ResetRecords();

            var disposableMatcher = m_matcher as IDisposable;
            if (disposableMatcher != null)
            {
                disposableMatcher.Dispose();
            }

            m_disposed = true;
        }

        /// <summary>
        /// Counts '*' characters in the plate, so "AB*1*" gives 2. A null plate gives 0. The result
        /// can be compared with WildcardsCount when choosing which decorator to pass to
        /// AddPlateListRecord.
        /// </summary>
        public static uint CountWildcardCharacters(HotlistRecord plateListRecord)
        {
            if (plateListRecord.PlateNumber == null)
            {
                return NoWildcards;
            }

            return (uint)plateListRecord.PlateNumber.Count(c => c == WildcardCharacter);
        }

        /// <summary>
        /// Returns one (character set, wildcard count) pair for each well-formed fast-load file of
        /// the plate list version. The two values are parsed from the last two underscore-separated
        /// parts of the file name, and malformed names are logged and skipped.
        /// </summary>
        public static IList<Tuple<MatcherCharacterSet, uint>> FindExistingMatchersData(PlateListVersion plateListVersion)
        {
            var filePath = LocalFilePathBuilder.BuildMatcherDataFilePath(plateListVersion);
            var directory = Path.GetDirectoryName(filePath);

            // With base name "PL" and extension ".bin" the pattern is "PL_*_*.bin", which matches
            // the names that BuildFastLoadingDataFile produces.
            var searchPattern = string.Format("{0}_*_*{1}", Path.GetFileNameWithoutExtension(filePath), Path.GetExtension(filePath));

            var matcherList = new List<Tuple<MatcherCharacterSet, uint>>();
            // If the directory does not exist, Directory.GetFiles throws and the exception reaches
            // the caller.
            foreach (var file in Directory.GetFiles(directory, searchPattern))
            {
                var entityName = Path.GetFileNameWithoutExtension(file);
                if (string.IsNullOrEmpty(entityName))
                {
                    continue;
                }

                // Parsing starts from the end, so underscores inside the base name do not shift
                // the two trailing fields.
                var lastIndexDelimiter = entityName.LastIndexOf('_');
                if (lastIndexDelimiter == -1)
                {
                    var reason = string.Format("Unable to load MatcherData from file {0}: character set cannot be found.", file);
                    Logger.Matching.TraceEvent(TraceEventType.Warning, 0, reason);
                    continue;
                }

                var penultimateDelimiter = entityName.LastIndexOf('_', lastIndexDelimiter - 1);
                if (penultimateDelimiter == -1)
                {
                    var reason = string.Format("Unable to load MatcherData from file {0}: wildcards count cannot be found", file);
                    Logger.Matching.TraceEvent(TraceEventType.Warning, 0, reason);
                    continue;
                }

                // For "PL_1_X" the last underscore is at index 4 and the one before it at index 2.
                // That gives character set text "X" and wildcard text "1".
                var matcherCharacterSet = entityName.Substring(lastIndexDelimiter + 1, entityName.Length - lastIndexDelimiter - 1);
                var wildcardsCount = entityName.Substring(penultimateDelimiter + 1, lastIndexDelimiter - penultimateDelimiter - 1);

                MatcherCharacterSet characterSet;
                // The name is parsed without regard to case, so it must match a
                // MatcherCharacterSet member name in any casing.
                if (!Enum.TryParse(matcherCharacterSet, true, out characterSet))
                {
                    var reason = string.Format("Unable to load MatcherData from file {0}: character set {1} is incorrect.", file, matcherCharacterSet);
                    Logger.Matching.TraceEvent(TraceEventType.Warning, 0, reason);
                    continue;
                }

                uint wildcards;
                // Only counts 0, 1 and 2 are accepted. Non-numeric text or a larger number causes
                // the file to be skipped.
                if (!uint.TryParse(wildcardsCount, out wildcards) || wildcards > 2)
                {
                    var reason = string.Format("Unable to load MatcherData from file {0}: wildcard {1} is incorrect.", file, wildcardsCount);
                    Logger.Matching.TraceEvent(TraceEventType.Warning, 0, reason);
                    continue;
                }

                matcherList.Add(new Tuple<MatcherCharacterSet, uint>(characterSet, wildcards));
            }

            return matcherList;
        }

        /// <summary>
        /// A record whose wildcard count differs from this decorator's count is ignored without
        /// error. The same record can therefore be offered to every decorator, and only the one
        /// with the matching count stores it.
        /// </summary>
        public void AddPlateListRecord(HotlistRecord plateListRecord, uint wildcardsCount)
        {
            if (wildcardsCount != WildcardsCount)
            {
                return;
            }

            var matcherRecord = ConvertToMatcherRecord(plateListRecord);
            // The converter can return null, and such a record is not added.
            if (matcherRecord == null)
            {
                return;
            }

            // For a wildcard matcher the '*' characters are removed before storing, so "AB*12" is
            // stored as "AB12". State and extra information come from the converted record.
            if (WildcardsCount != NoWildcards)
            {
                var plateNumber = plateListRecord.PlateNumber.Replace(WildcardCharacter.ToString(), string.Empty);

                var newMatcherRecord = new MatcherRecord(plateNumber, matcherRecord.State, matcherRecord.ExtraInformation);
                m_matcher.AddPlateRecord(newMatcherRecord);
            }
            else
            {
                m_matcher.AddPlateRecord(matcherRecord);
            }
        }

        /// <summary>
        /// For a non-simple matcher, IsReady stays false from here until CompleteUpdate is called.
        /// </summary>
        public void ClearMatcher()
        {
            if (!IsSimpleMatcher)
            {
                IsReady = false;
            }

            m_matcher.ResetRecords();
        }

        /// <summary>
        /// Closes the plate database before marking the matcher ready, so readiness is only
        /// reported after the close.
        /// </summary>
        public void CompleteUpdate()
        {
            m_matcher.ClosePlateDatabase();

            if (!IsSimpleMatcher)
            {
                IsReady = true;
            }
        }

        /// <summary>
        /// Returns 0 when the matcher cannot fast-load or its file is absent. Otherwise it returns
        /// the matcher's count for the file named by BuildFastLoadingDataFile.
        /// </summary>
        public int CountMatcherDataEntries(PlateListVersion plateListVersion)
        {
            var fastLoadableMatcher = m_matcher as IFastLoadable;
            if (fastLoadableMatcher == null)
            {
                return 0;
            }

            var filePath = BuildFastLoadingDataFile(plateListVersion);
            if (!File.Exists(filePath))
            {
                return 0;
            }

            var description = string.Format("Counting entries for the MatcherData file for {0} {1} ({2}, {3}).",
                plateListVersion.PlateListType, m_schema.Name, WildcardsCount, Enum.GetName(typeof(MatcherCharacterSet), CharacterSet));

            Logger.Matching.TraceEvent(TraceEventType.Information, 0, description);

            return fastLoadableMatcher.CountEntries(filePath);
        }

        /// <summary>
        /// Removes '*' the same way AddPlateListRecord does. Unlike adding, there is no
        /// wildcard-count gate. A null plate number falls through to the unchanged converted
        /// record.
        /// </summary>
        public void DeletePlateListRecord(HotlistRecord plateListRecord)
        {
            var matcherRecord = ConvertToMatcherRecord(plateListRecord);
            if (matcherRecord == null)
            {
                return;
            }

            if (WildcardsCount != NoWildcards && plateListRecord.PlateNumber != null)
            {
                var plateNumber = plateListRecord.PlateNumber.Replace(WildcardCharacter.ToString(), string.Empty);
                m_matcher.RemovePlateRecord(new MatcherRecord(plateNumber, matcherRecord.State, matcherRecord.ExtraInformation));
            }
            else
            {
                m_matcher.RemovePlateRecord(matcherRecord);
            }
        }

        /// <summary>
        /// For FixedHardware and Dongle reads, the exact or wildcard results are filtered by state.
        /// A record is kept if either state is empty, if the record state trims to "-", or if the
        /// two states are equal under case-sensitive comparison. For example, read state "QC" keeps
        /// "QC" and "-" but drops "ON". Other read sources get wildcard or fuzzy results with no
        /// state filter.
        /// </summary>
        public IEnumerable<HotlistRecord> FindMatchedPlates(string plateNumber, string plateState, ReadSourceType readSourceType)
        {
            var results = new List<HotlistRecord>();
            if (readSourceType == ReadSourceType.FixedHardware || readSourceType == ReadSourceType.Dongle)
            {
                var matchingPlates = new List<HotlistRecord>();
                if (WildcardsCount != NoWildcards)
                {
                    matchingPlates.AddRange(GetWildcardMatchingHotlistRecords(plateNumber));
                }
                else
                {
                    matchingPlates.AddRange(GetExactMatchingHotlistRecords(plateNumber));
                }

                foreach (var entry in matchingPlates)
                {
                    if (string.IsNullOrEmpty(plateState)
                        || string.IsNullOrEmpty(entry.PlateState)
                        || entry.PlateState.Trim() == "-"
                        || plateState == entry.PlateState)
                    {
                        results.Add(entry);
                    }
                }
            }
            else if (WildcardsCount != NoWildcards)
            {
                results.AddRange(GetWildcardMatchingHotlistRecords(plateNumber));
            }
            else
            {
                results.AddRange(GetFuzzyMatchingHotlistRecords(plateNumber));
            }
            return results;
        }

        /// <summary>
        /// Returns 0 when the matcher cannot fast-load or the file is missing. It returns -1 after
        /// deleting a file whose last write time is earlier than the plate list's LastModification.
        /// In all other cases it returns the result of LoadData.
        /// </summary>
        public int LoadMatcherData(PlateListVersion plateListVersion)
        {
            var fastLoadableMatcher = m_matcher as IFastLoadable;
            if (fastLoadableMatcher == null)
            {
                return 0;
            }

            var filePath = BuildFastLoadingDataFile(plateListVersion);
            if (!File.Exists(filePath))
            {
                return 0;
            }

            var fileTimestamp = File.GetLastWriteTimeUtc(filePath);
            // LastModification is parsed with DateTime.Parse under the current culture, which
            // throws if the text cannot be parsed.
            if (fileTimestamp < DateTime.Parse(plateListVersion.LastModification))
            {
                var reason = string.Format("MatcherData LastWriteTimeUtc {0} is older than PlateList LastModification {1} ({2}), File {3} will be deleted.",
                    fileTimestamp, plateListVersion.LastModification, plateListVersion.Id, filePath);

                Logger.Matching.TraceEvent(TraceEventType.Warning, 0, reason);

                File.Delete(filePath);
                return -1;
            }

            var description = string.Format("Loading the MatcherData file for {0} {1} ({2}, {3}).",
                plateListVersion.PlateListType, m_schema.Name, WildcardsCount, Enum.GetName(typeof(MatcherCharacterSet), CharacterSet));

            Logger.Matching.TraceEvent(TraceEventType.Information, 0, description);
            return fastLoadableMatcher.LoadData(filePath);
        }

        /// <summary>
        /// Has no effect unless the matcher is a SimpleMatcher.
        /// </summary>
        public void Resize(long recordCount)
        {
            if (!IsSimpleMatcher)
            {
                return;
            }

            Logger.Matching.TraceEvent(TraceEventType.Information, 0,
                "Resizing Matcher to load {0} records.", recordCount);

            ((SimpleMatcher)m_matcher).Resize(recordCount);
        }

        /// <summary>
        /// Builds the same path as BuildFastLoadingDataFile. An existing file is left as it is, so
        /// data is written only when no file exists yet.
        /// </summary>
        public void SaveMatcherData(PlateListVersion plateListVersion)
        {
            var fastLoadableMatcher = m_matcher as IFastLoadable;
            if (fastLoadableMatcher == null)
            {
                return;
            }

            var originalFilePath = LocalFilePathBuilder.BuildMatcherDataFilePath(plateListVersion);
            var filePath = string.Format("{0}\\{1}_{2}_{3}{4}", Path.GetDirectoryName(originalFilePath),
                Path.GetFileNameWithoutExtension(originalFilePath), WildcardsCount, Enum.GetName(typeof(MatcherCharacterSet), CharacterSet), Path.GetExtension(originalFilePath));

            if (File.Exists(filePath))
            {
                return;
            }

            var description = string.Format("Creating a MatcherData file for {0} {1} ({2}, {3}).",
                plateListVersion.PlateListType, m_schema.Name, WildcardsCount, Enum.GetName(typeof(MatcherCharacterSet), CharacterSet));

            Logger.Matching.TraceEvent(TraceEventType.Information, 0, description);

            fastLoadableMatcher.SaveData(filePath);
        }

        /// <summary>
        /// Exact search always asks for OCR equivalents. A blank partial search returns every
        /// stored record. A search type not listed here yields an empty list, and no state
        /// filtering is applied.
        /// </summary>
        public IEnumerable<HotlistRecord> SearchMatchedPlates(SearchContext searchContext)
        {
            var matches = new List<HotlistRecord>();
            switch (searchContext.SearchType)
            {
                case SearchType.Exact:
                    matches.AddRange(FilterAndConvertToHotlistRecord(m_matcher.ExactMatching(searchContext.PlateNumber, true)));
                    break;

                case SearchType.Fuzzy:
                    matches.AddRange(FilterAndConvertToHotlistRecord(m_matcher.FuzzyMatching(searchContext.PlateNumber)));
                    break;

                case SearchType.Partial:
                    if (!string.IsNullOrWhiteSpace(searchContext.PlateNumber))
                    {
                        matches.AddRange(FilterAndConvertToHotlistRecord(m_matcher.PartialMatching(searchContext.PlateNumber, true)));
                    }
                    else
                    {
                        matches.AddRange(FilterAndConvertToHotlistRecord(m_matcher.GetPlateRecords()));
                    }
                    break;
            }

            return matches;
        }
        
        /// <summary>
        /// Only a SimpleMatcher receives the new path; for other matchers the call does nothing.
        /// </summary>
        internal void UpdatePhysicalFilePath(string path)
        {
            if (!IsSimpleMatcher)
            {
                return;
            }

            var matcher = m_matcher as SimpleMatcher;
            matcher?.UpdatePhysicalFilePath(path);
        }

        /// <summary>
        /// Converts each MatcherRecord to a HotlistRecord in input order. No record is dropped.
        /// </summary>
        private static IEnumerable<HotlistRecord> FilterAndConvertToHotlistRecord(IEnumerable<MatcherRecord> matcherRecords)
        {
            var results = new List<HotlistRecord>();
            foreach (var matcherRecord in matcherRecords)
            {
                var plateListRecord = MatcherRecordConverter.ToHotlistRecord(matcherRecord);
                results.Add(plateListRecord);
            }

            return results;
        }

        /// <summary>
        /// Produces "{dir}\{base}_{wildcards}_{charset}{ext}". For directory D, base "PL",
        /// extension ".bin", one wildcard and character set X, the result is D\PL_1_X.bin.
        /// </summary>
        private string BuildFastLoadingDataFile(PlateListVersion plateListVersion)
        {
            var originalFilePath = LocalFilePathBuilder.BuildMatcherDataFilePath(plateListVersion);
            return string.Format("{0}\\{1}_{2}_{3}{4}", Path.GetDirectoryName(originalFilePath),
                Path.GetFileNameWithoutExtension(originalFilePath), WildcardsCount, Enum.GetName(typeof(MatcherCharacterSet), CharacterSet), Path.GetExtension(originalFilePath));
        }

        /// <summary>
        /// A simple matcher uses the simple record format and every other matcher uses the full
        /// one. Both calls pass false as the second argument.
        /// </summary>
        private MatcherRecord ConvertToMatcherRecord(HotlistRecord plateListRecord)
        {
            if (!IsSimpleMatcher)
            {
                return MatcherRecordConverter.ToMatcherRecord(plateListRecord, false);
            }

            return MatcherRecordConverter.ToSimpleMatcherRecord(plateListRecord, false);
        }

        /// <summary>
        /// Buckets fuzzy results by the number of differing positions and drops any record over the
        /// allowed count. The SortedList orders buckets from fewest errors upward, so callers emit
        /// closer matches first.
        /// </summary>
        private SortedList<int, List<MatcherRecord>> FilterRecordsByOcr(string plateNumber, IEnumerable<MatcherRecord> matchedRecords)
        {
            var maximumOcrErrorsAllowed = 0;
            // The default allowance comes from the per-length settings at index length-1. If the
            // matcher has its own fuzzy settings covering this length, they replace it.
            if (SimpleMatcherSettings.DefaultPerLengthSimplifiedSettings.Length >= plateNumber.Length)
            {
                maximumOcrErrorsAllowed = SimpleMatcherSettings.DefaultPerLengthSimplifiedSettings[plateNumber.Length - 1].NumberOfOcrEquivalentsAllowed;
            }

            var fuzzyMatchingSettings = m_matcher.GetFuzzyMatchingSettings();
            if (fuzzyMatchingSettings != null && fuzzyMatchingSettings.Length >= plateNumber.Count())
            {
                maximumOcrErrorsAllowed = fuzzyMatchingSettings[plateNumber.Length - 1].NumberOfOcrEquivalentsAllowed;
            }

            const int OcrErrorExact = 0;
            var filteredRecords = new SortedList<int, List<MatcherRecord>>();
            foreach (var matchedRecord in matchedRecords)
            {
                var ocrErrorCount = 0;
                // Only a case-sensitive identical plate goes into bucket 0. A difference in case
                // alone counts as mismatches.
                if (string.Equals(matchedRecord.PlateString, plateNumber, StringComparison.Ordinal))
                {
                    if (!filteredRecords.ContainsKey(OcrErrorExact))
                    {
                        filteredRecords.Add(OcrErrorExact, new List<MatcherRecord>());
                    }

                    filteredRecords[OcrErrorExact].Add(matchedRecord);
                    continue;
                }

                // Compares only the overlapping positions, and positions past the end of a shorter
                // record are not counted. For read "ABC123" and record "ABC128" the count is 1, so
                // with an allowance of 1 the record lands in bucket 1.
                for (var index = 0; index < matchedRecord.PlateString.Length; index++)
                {
                    if (index >= plateNumber.Length)
                    {
                        // OCR always occurs with the same number of chars as plate number.
                        continue;
                    }
                    
                    if (matchedRecord.PlateString[index] != plateNumber[index])
                    {
                        ocrErrorCount++;
                    }
                }

                if (ocrErrorCount > maximumOcrErrorsAllowed)
                {
                    continue;
                }

                if (!filteredRecords.ContainsKey(ocrErrorCount))
                {
                    filteredRecords.Add(ocrErrorCount, new List<MatcherRecord>());
                }

                filteredRecords[ocrErrorCount].Add(matchedRecord);
            }

            return filteredRecords;
        }

        /// <summary>
        /// For a simple matcher, only the first record equal to the plate ignoring case is
        /// returned. For other matchers, every result is returned.
        /// </summary>
        private IEnumerable<HotlistRecord> GetExactMatchingHotlistRecords(string plateNumber)
        {
            var results = new List<HotlistRecord>();
            var matchedMatcherRecords = m_matcher.ExactMatching(plateNumber, IsOcrEnabled);
            foreach (var matchedMatcherRecord in matchedMatcherRecords)
            {
                if (IsSimpleMatcher && !string.Equals(matchedMatcherRecord.PlateString, plateNumber, StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }

                var plateListRecord = MatcherRecordConverter.ToHotlistRecord(matchedMatcherRecord);
                results.Add(plateListRecord);
                if (IsSimpleMatcher)
                {
                    break;
                }
            }

            return results;
        }

        /// <summary>
        /// Only simple-matcher results are ranked and trimmed by OCR error count. Other matchers'
        /// fuzzy results are passed through in the order the matcher gives.
        /// </summary>
        private IEnumerable<HotlistRecord> GetFuzzyMatchingHotlistRecords(string plateNumber)
        {
            var results = new List<HotlistRecord>();

            var matchedMatcherRecords = m_matcher.FuzzyMatching(plateNumber);
            if (IsSimpleMatcher)
            {
                var sortedMatchedRecordsByOcr = FilterRecordsByOcr(plateNumber, matchedMatcherRecords);
                foreach (var sortedMatchedRecordByOcr in sortedMatchedRecordsByOcr)
                {
                    results.AddRange(FilterAndConvertToHotlistRecord(sortedMatchedRecordByOcr.Value));
                }
            }
            else
            {
                results.AddRange(FilterAndConvertToHotlistRecord(matchedMatcherRecords));
            }

            return results;
        }

        /// <summary>
        /// Wildcard lookups use fuzzy matching on the plate as read, which is compared against the
        /// stored plates that had '*' removed. Every result is then tagged with the wildcard
        /// marker.
        /// </summary>
        private IEnumerable<HotlistRecord> GetWildcardMatchingHotlistRecords(string plateNumber)
        {
            var results = new List<HotlistRecord>();
            var matchedMatcherRecords = m_matcher.FuzzyMatching(plateNumber);
            if (IsSimpleMatcher)
            {
                var sortedMatchedRecordsByOcr = FilterRecordsByOcr(plateNumber, matchedMatcherRecords);
                foreach (var sortedMatchedRecordByOcr in sortedMatchedRecordsByOcr)
                {
                    results.AddRange(FilterAndConvertToHotlistRecord(sortedMatchedRecordByOcr.Value));
                }
            }
            else
            {
                results.AddRange(FilterAndConvertToHotlistRecord(matchedMatcherRecords));
            }

            IdentifyWildcardsInHotlistRecords(results);
            return results;
        }

        /// <summary>
        /// Appends "(*N)" to each plate number. With WildcardsCount 2 the suffix is "(*2)".
        /// </summary>
        private void IdentifyWildcardsInHotlistRecords(IEnumerable<HotlistRecord> hotlistRecords)
        {
            foreach (var hotlistRecord in hotlistRecords)
            {
                hotlistRecord.AppendPlateNumber(("(" + WildcardCharacter) + WildcardsCount + ")");
            }
        }
    }
}
