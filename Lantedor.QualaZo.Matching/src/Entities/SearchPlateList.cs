using System;
using System.Collections.Generic;
using System.Linq;
using Lantedor.QualaZo.Matching.Enumerations;
using Lantedor.QualaZo.Matching.Services;
using Lantedor.Matcher.Entities;
using Lantedor.Matcher.Strategies.Simple;

namespace Lantedor.QualaZo.Matching.Entities
{
    /// <summary>
    /// Represents a search list that can be added to the vehicle matching configuration.
    /// </summary>
    public sealed class SearchPlateList : IDisposable
    {
        #region Fields

        /// <summary>
        /// The matcher is owned by this list and released only by Dispose; Clear and CloseMatcher
        /// keep the instance.
        /// </summary>
        private readonly PlateListMatcher m_plateListMatcher;
        private readonly PlateListVersion m_plateListVersion;
        /// <summary>
        /// Read ids hidden from search results without touching the matcher; kept until Clear.
        /// </summary>
        private readonly List<Guid> m_removedReads;
        private bool m_disposed;

        #endregion

        /// <summary>
        /// Each instance builds its own matcher over a fixed search-list version id, so two
        /// instances never share records.
        /// </summary>
        public SearchPlateList()
        {
            m_plateListVersion = new PlateListVersion(PlateListType.SearchList, Constants.SearchPlateListGuid);
            m_plateListMatcher = PlateListMatcherBuilder.New(m_plateListVersion, false);
            m_removedReads = new List<Guid>();
        }

        /// <summary>
        /// Discards any pending changes since last save or add and dispose the underlying file reader/writer.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Disposes the underlying resources.
        /// </summary>
        /// <param name="disposing">The value indicating whether to release managed resources as well as unmanaged resources.</param>
        private void Dispose(bool disposing)
        {
            // Repeated Dispose calls return here, so the matcher is disposed at most once.
            if (m_disposed)
            {
                return;
            }

            m_disposed = true;

            if (!disposing)
            {
                return;
            }

            m_plateListMatcher.Dispose();
        }

        /// <summary>
        /// Adds a plate list record to the search list.
        /// </summary>
        /// <param name="hotlistRecord">The plate list record.</param>
        public void AddPlateListRecord(HotlistRecord hotlistRecord)
        {
            m_plateListMatcher.AddPlateListRecord(m_plateListVersion, hotlistRecord);
        }

        /// <summary>
        /// Adds a Lantedor Matcher record to the search list.
        /// </summary>
        /// <param name="matcherRecord">The matcher record.</param>
        public void AddPlateListRecord(MatcherRecord matcherRecord)
        {
            AddPlateListRecord(MatcherRecordConverter.ToHotlistRecord(matcherRecord));
        }

        /// <summary>
        /// Clears the matcher records and the removed-read filter together, so ids removed before a
        /// clear do not hide reads added after it.
        /// </summary>
        public void Clear()
        {
            m_plateListMatcher.ClearMatcher();
            m_removedReads.Clear();
        }

        public void CloseMatcher()
        {
            m_plateListMatcher.CloseMatcher();
        }

        /// <summary>
        /// Removal is lazy: the record stays in the matcher and is only filtered out of
        /// SearchMatchedPlates. Duplicate ids are ignored.
        /// </summary>
        public void RemovePlate(Guid readId)
        {
            if (m_removedReads.Contains(readId))
            {
                return;
            }

            m_removedReads.Add(readId);
        }

        /// <summary>
        /// Searches the search list for matches against vehicles contained within.
        /// </summary>
        /// <param name="searchContext">The search context that is used during the search.</param>
        public IEnumerable<Guid> SearchMatchedPlates(SearchContext searchContext)
        {
            // Category holds the read id as a Guid string; plates with an empty category are
            // dropped before parsing, and any other non-Guid category makes Guid.Parse throw while
            // enumerating. Distinct collapses several matched plates of one read into one id.
            return m_plateListMatcher
                .SearchMatchedPlates(searchContext)
                .Where(mp => IsPlateStateAccepted(mp, searchContext) && IsCameraOrientationAccepted(mp, searchContext) && !String.IsNullOrEmpty(mp.Category) && !m_removedReads.Contains(Guid.Parse(mp.Category)))
                .Select(mp => Guid.Parse(mp.Category))
                .Distinct();
        }

        /// <summary>
        /// An empty orientation in the context accepts every plate; otherwise a plate without the
        /// attribute is rejected, and values compare ignoring case.
        /// </summary>
        private static bool IsCameraOrientationAccepted(MatchedPlate matchedPlate, SearchContext searchContext)
        {
            if (String.IsNullOrWhiteSpace(searchContext.CameraOrientation))
            {
                return true;
            }

            if (!matchedPlate.HasAttribute("CameraOrientation"))
            {
                return false;
            }

            return String.Equals(matchedPlate.GetAttributeValue("CameraOrientation"), searchContext.CameraOrientation, StringComparison.OrdinalIgnoreCase);
        }

        private static bool IsPlateStateAccepted(MatchedPlate matchedPlate, SearchContext searchContext)
        {
            if (String.IsNullOrWhiteSpace(searchContext.State))
            {
                return true;
            }

            // When partial matching, the state has been extracted so we can directly verify the result.
            if (searchContext.SearchType == SearchType.Partial)
            {
                // Partial search uses an ordinal, case-sensitive substring test, unlike the
                // case-insensitive equality below.
                return matchedPlate.PlateState.Contains(searchContext.State);
            }

            return String.Equals(matchedPlate.PlateState, searchContext.State, StringComparison.OrdinalIgnoreCase);
        }
    }
}
