using System;
using System.Collections.Generic;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Matching.StateMachine;
using Lantedor.Matcher.Strategies.Simple;

namespace Lantedor.QualaZo.Matching.Entities
{
    /// <summary>
    /// One hotlist or permit list: its version and schema, its update state, its download
    /// information and the matcher its records are loaded in. While an update loads a new set of
    /// records into the spare matcher, matching goes on against the current one; EndUpdate swaps them.
    /// </summary>
    public class PlateList : IDisposable
    {
        private readonly object m_matcherSyncRoot = new object();
        private PlateListMatcher m_matcher;
        private PlateListMatcher m_spareMatcher;
        private PlateListMatcher m_updatingMatcher;
        private PlateListVersion m_updatingVersion;
        private PlateListState m_state;

        public PlateList(PlateListVersion version)
        {
            if (version == null)
            {
                throw new ArgumentNullException("version");
            }

            Version = version;
            m_state = new NotStartedState();
        }

        /// <summary>Raised when the download information changes.</summary>
        public event EventHandler DownloadInfoChanged;

        public int Count { get; private set; }

        public bool Disposed { get; private set; }

        public DownloadInfo DownloadInfo { get; private set; }

        public bool HasMatcher
        {
            get { return m_matcher != null; }
        }

        public PlateListIdentity Identity
        {
            get { return Version.Identity; }
        }

        public bool IsMuted { get; set; }

        public bool IsSimpleMatcherUsed
        {
            get { return m_matcher != null && m_matcher.IsSimpleMatcherUsed; }
        }

        /// <summary>True after a successful parse, false after a failed one, null before any.</summary>
        public bool? LastParsingSucceeded { get; private set; }

        /// <summary>Whether the parsed records are also written to a decrypted copy of the list.</summary>
        public bool MustSaveDecryptedPlateList { get; set; }

        public PlateListSchema Schema
        {
            get { return m_matcher == null ? null : m_matcher.Schema; }
        }

        public string Signature
        {
            get { return Schema != null ? Schema.Signature : Identity.Type + " " + Identity.Id; }
        }

        /// <summary>The type of the current update state.</summary>
        public Type State
        {
            get { return m_state.GetType(); }
        }

        public Guid UnitId { get; set; }

        public PlateListVersion Version { get; private set; }

        public virtual bool AddPlateListRecord(HotlistRecord plateListRecord)
        {
            var matcher = m_updatingMatcher ?? m_matcher;
            if (matcher == null)
            {
                return false;
            }

            if (!matcher.AddPlateListRecord(m_updatingVersion ?? Version, plateListRecord))
            {
                return false;
            }

            if (m_updatingMatcher == null)
            {
                Count = matcher.Count;
            }

            return true;
        }

        /// <summary>
        /// A downloaded list is only ever replaced whole, so a single record cannot be removed from
        /// it; the new wanted list overrides this.
        /// </summary>
        public virtual bool DeletePlateListRecord(HotlistRecord plateListRecord)
        {
            return false;
        }

        /// <summary>
        /// Starts loading a new set of records for this version: they go to the spare matcher when
        /// there is one, otherwise the current matcher is emptied first.
        /// </summary>
        public void BeginUpdate(PlateListVersion version, int recordCount)
        {
            lock (m_matcherSyncRoot)
            {
                m_updatingVersion = version;
                m_updatingMatcher = m_spareMatcher ?? m_matcher;
                if (m_updatingMatcher == null)
                {
                    return;
                }

                m_updatingMatcher.ClearMatcher();
                m_updatingMatcher.Prepare(recordCount);
            }
        }

        /// <summary>Closes the loaded matcher and puts it in service.</summary>
        public void EndUpdate()
        {
            lock (m_matcherSyncRoot)
            {
                var updated = m_updatingMatcher;
                if (updated == null)
                {
                    return;
                }

                updated.CloseMatcher();
                if (updated == m_spareMatcher)
                {
                    m_spareMatcher = m_matcher;
                    m_matcher = updated;
                }

                Count = updated.Count;
                if (m_updatingVersion != null)
                {
                    Version = m_updatingVersion;
                }

                m_updatingMatcher = null;
                m_updatingVersion = null;
            }
        }

        /// <summary>Counts the entries of the matcher data saved for this version, with a throw-away matcher.</summary>
        public static int CountMatcherDataEntries(PlateListVersion plateListVersion, PlateListSchema plateListSchema)
        {
            using (var matcher = new PlateListMatcher(plateListVersion.Identity, plateListSchema, true))
            {
                return matcher.CountMatcherDataEntries(plateListVersion);
            }
        }

        /// <summary>Loads saved matcher data; Count is -1 when the data was outdated and deleted.</summary>
        public void LoadMatcherData(PlateListVersion plateListVersion)
        {
            var matcher = m_updatingMatcher ?? m_matcher;
            if (matcher == null)
            {
                return;
            }

            matcher.LoadMatcherData(plateListVersion);
            Count = matcher.Count;
        }

        public IList<MatchedPlate> FindPlate(Vehicle read)
        {
            var matcher = m_matcher;
            if (matcher == null)
            {
                return new List<MatchedPlate>();
            }

            return matcher.FindMatchedPlates(read.PlateNumber, read.State, read.ReadSource);
        }

        public IEnumerable<MatchedPlate> SearchMatchedPlates(SearchContext searchContext)
        {
            var matcher = m_matcher;
            return matcher == null ? new List<MatchedPlate>() : matcher.SearchMatchedPlates(searchContext);
        }

        public void SetCurrentState(PlateListState state)
        {
            m_state = state;
            if (state is CompletedState)
            {
                LastParsingSucceeded = true;
            }
            else if (state is ErrorState)
            {
                LastParsingSucceeded = false;
            }
        }

        /// <summary>Uses a new matcher, and keeps the spare one that updates are loaded in.</summary>
        public void SetPlateListMatcher(PlateListMatcher plateListMatcher, PlateListMatcher spareMatcher)
        {
            lock (m_matcherSyncRoot)
            {
                var previous = m_matcher;
                var previousSpare = m_spareMatcher;
                m_matcher = plateListMatcher;
                m_spareMatcher = spareMatcher;
                if (m_updatingMatcher != null)
                {
                    m_updatingMatcher = m_spareMatcher ?? m_matcher;
                }

                if (previous != null && previous != plateListMatcher)
                {
                    previous.Dispose();
                }

                if (previousSpare != null && previousSpare != spareMatcher)
                {
                    previousSpare.Dispose();
                }
            }
        }

        public void UpdateDownloadInfo(UpdateContext updateContext, DownloadInfo downloadInfo)
        {
            DownloadInfo = downloadInfo;
            var handler = DownloadInfoChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>Runs the current state of the update.</summary>
        public void UpdatePlateList(UpdateContext updateContext)
        {
            m_state.UpdatePlateList(updateContext);
        }

        public void UpdateSchema(PlateListSchema schema)
        {
            var matcher = m_matcher;
            if (matcher != null)
            {
                matcher.Update(schema);
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (Disposed)
            {
                return;
            }

            if (disposing)
            {
                SetPlateListMatcher(null, null);
            }

            Disposed = true;
        }
    }
}
