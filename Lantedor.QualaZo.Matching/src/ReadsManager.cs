using System;
using System.Collections.Generic;
using System.Diagnostics;

using Lantedor.QualaZo.Common.Communication;
using Lantedor.QualaZo.Common.Data;
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Matching.Entities;
using Lantedor.QualaZo.Matching.Enumerations;

using Lantedor.Matcher.Entities;
using Lantedor.Matcher.Strategies.Simple;

namespace Lantedor.QualaZo.Matching
{
    /// <summary>
    /// Manages the read records available for existing records search (partial plate match).
    /// </summary>
    public sealed class ReadsManager : IVehicleListener, IDisposable
    {
        public sealed class DateInterval
        {
            public DateTime From { get; private set; }
            public DateTime To { get; private set; }

            public DateInterval(DateTime from, DateTime to)
            {
                From = from;
                To = to;
            }
        }

        private enum MatchType
        {
            Exact,
            Fuzzy,
            Partial
        }

        private readonly object m_matcherSyncRoot = new object();

        /// <summary>
        /// The database interop
        /// </summary>
        private readonly IDatabaseInterop m_databaseInterop;

        /// <summary>
        /// Specifies whether this object is disposed or not.
        /// </summary>
        private bool m_disposed;

        /// <summary>
        /// The User provider.
        /// </summary>
        private readonly IUserProvider m_userProvider;

        /// <summary>
        /// Initializes a new instance of this object.
        /// </summary>
        /// <param name="databaseInterop">Database interop specific to reads</param>
        /// <param name="userProvider">User login provider</param>
        /// <param name="patrollerId">The patroller id.</param>
        public ReadsManager(IDatabaseInterop databaseInterop, IUserProvider userProvider, Guid patrollerId)
        {
            Guard.ArgumentNotNull(databaseInterop, "databaseInterop");
            Guard.ArgumentNotNull(userProvider, "userProvider");
            Guard.NotEmptyGuid(patrollerId, "patrollerId");

            m_userProvider = userProvider;
            m_databaseInterop = databaseInterop;
            m_patrollerId = patrollerId;
        }

        #region IDisposable
        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// The flag is set before cleanup, so a second Dispose call does nothing.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (m_disposed)
                return;

            m_disposed = true;

            if (disposing == false)
                return;

            m_searchPlateList?.Dispose();
        }

        #endregion

        #region IVehicleProvider Members

        public void HandleVehicleChanged(IVehicleProvider source, VehicleChangedEventArgs e)
        {
            if (e.Vehicle == null)
                return;
            if (e.Vehicle.IsExpired)
                return;

            AddRead(e.Vehicle);
        }

        /// <summary>
        /// Initializes objects that are necessary for read permit matching (initialize only, no operations).
        /// </summary>
        public void Initialize()
        {
            lock (m_matcherSyncRoot)
            {
                // Any previous list is disposed before it is replaced, so calling this again does
                // not leak the old matcher.
                m_searchPlateList?.Dispose();
                m_searchPlateList = new SearchPlateList();

                //Don't select any plate list
                m_searchPlateList.CloseMatcher();
            }
        }

        public List<Guid> MatchVehicleByPartialPlate(string plateNumber,
            string state,
            string cameraOrientation)
        {
            return SearchReadsByPlate(plateNumber, state, MatchType.Partial, cameraOrientation);
        }

        /// <summary>
        /// Removes the vehicle from the list of vehicles used for the partial plate search.
        /// </summary>
        /// <param name="readId">The read id.</param>
        public void RemoveRead(Guid readId)
        {
            lock (m_matcherSyncRoot)
            {
                m_searchPlateList?.RemovePlate(readId);
            }
        }

        /// <summary>
        /// Initializes plate list with all reads in the current session time period
        /// </summary>
        public void Reset()
        {
            // Does nothing until Initialize has created the list.
            if (m_searchPlateList == null)
                return;

            // The interval is computed outside the lock; it reads only the login and the clock.
            var interval = GetSearchDateInterval();

            lock (m_matcherSyncRoot)
            {
                m_searchPlateList.Clear();
                // HasData is cleared together with the list, so it never reports stale reads while
                // they are reloaded.
                HasData = false;

                //Add all plates to list
                var readList = m_databaseInterop.ReadVehiclePlates(interval.From, interval.To, m_patrollerId);

                HasData = readList.Count > 0;

                foreach (var read in readList)
                {
                    var cameraOrientationAttribute = new HotlistRecordAttribute("CameraOrientation",
                        read.CameraOrientation);
                    // The read id is carried in the Category attribute, together with the
                    // orientation attribute.
                    var cameraOrientationAttributeText = string.Format("Category={0},{1}", read.VehiculeID,
                        cameraOrientationAttribute);

                    m_searchPlateList.AddPlateListRecord(new MatcherRecord(read.PlateNumber,
                        read.State, cameraOrientationAttributeText));
                }

                // The matcher is closed after the bulk add, which makes the new records searchable
                // in one step.
                m_searchPlateList.CloseMatcher();
            }
        }

        #endregion

        /// <summary>
        /// Gets a value indicating whether this instance has data loaded from the server.
        /// </summary>
        public bool HasData { get; private set; }

        /// <summary>
        /// Gets or sets the record search duration.
        /// </summary>
        public int RecordSearchDuration { private get; set; }

        private SearchPlateList m_searchPlateList;
        private readonly Guid m_patrollerId;

        /// <summary>
        /// Adds a plate to be used in the partial match search plate list.
        /// </summary>
        /// <param name="read">Vehicle read to add to the partial plate search list.</param>
        private void AddRead(Vehicle read)
        {
            // Failures are logged and swallowed, so one bad read does not break the vehicle event
            // dispatch.
            try
            {
                lock (m_matcherSyncRoot)
                {
                    // Automatically watch read expiration and get removed from the list when it happens.
                    read.Expired += OnVehicleExpired;

                    // The orientation name comes from the enum, which keeps these records in the
                    // same form as the names stored by Reset.
                    var enumerationName = Enum.GetName(typeof(CameraOrientationType), read.CameraOrientation);

                    var cameraOrientationAttribute = new HotlistRecordAttribute("CameraOrientation", enumerationName);
                    var cameraOrientationAttributeText = string.Format("Category={0},{1}", read.VehicleId,
                        cameraOrientationAttribute);

                    m_searchPlateList.AddPlateListRecord(
                        new MatcherRecord(read.PlateNumber, read.State, cameraOrientationAttributeText));

                    HasData = true;
                }
            }
            catch (Exception ex)
            {
                Logger.Matching.TraceEvent(TraceEventType.Error, 0, "Error saving read: {0}", ex.Message);
            }
        }

        /// <summary>
        /// Called when a Vehicle is expired.
        /// </summary>
        /// <param name="sender">the Vehicle expired</param>
        private void OnVehicleExpired(object sender, EventArgs e)
        {
            // The handler is detached after the read is removed, so a read that expires again does
            // not try to remove itself twice.
            var vehicle = sender as Vehicle;
            if (vehicle != null)
            {
                RemoveRead(vehicle.VehicleId);
                vehicle.Expired -= OnVehicleExpired;
            }
        }

        /// <summary>
        /// Gets the plate list search interval.
        /// </summary>
        /// <returns>An interval.</returns>
        private DateInterval GetSearchDateInterval()
        {
            // After login, the window starts RecordSearchDuration hours before login time. For
            // example, a 08:00 login with 4 hours starts at 04:00. The window ends one hour past
            // now.
            if (m_userProvider.UserLogin != null)
                return new DateInterval(
                    m_userProvider.UserLogin.LoginTime - new TimeSpan(RecordSearchDuration, 0, 0),
                    DateTime.Now + new TimeSpan(1, 0, 0));

            return new DateInterval(DateTime.Now - new TimeSpan(RecordSearchDuration, 0, 0), DateTime.Now + new TimeSpan(1, 0, 0));
        }

        /// <summary>
        /// Searches in the list of reads for the specified plate.
        /// </summary>
        /// <param name="plateNumber">Full or partial plate number.</param>
        /// <param name="state">Jurisdiction.</param>
        /// <param name="matchType">Whether to match exact, partial or fuzzy plate in the list.</param>
        /// <param name="cameraOrientationType">Camera orientation.</param>
        /// <returns>A list of Guids corresponding to the reads to be retrieved, null if failed.</returns>
        private List<Guid> SearchReadsByPlate(string plateNumber, string state, MatchType matchType,
            string cameraOrientationType)
        {
            // Null and empty inputs are both normalised to the empty string before they go into
            // the search context.
            if (string.IsNullOrEmpty(plateNumber)) plateNumber = string.Empty;
            if (string.IsNullOrEmpty(state)) state = string.Empty;
            if (string.IsNullOrEmpty(cameraOrientationType)) cameraOrientationType = string.Empty;

            try
            {
                List<Guid> matchingVehicles;
                lock (m_matcherSyncRoot)
                {
                    var search = new SearchContext
                    {
                        PlateNumber = plateNumber,
                        State = state,
                        SearchType = (SearchType)matchType,
                        CameraOrientation = cameraOrientationType
                    };

                    matchingVehicles = new List<Guid>(m_searchPlateList.SearchMatchedPlates(search));
                }
                return matchingVehicles;
            }
            catch (Exception ex)
            {
                Logger.Matching.TraceEvent(TraceEventType.Error, 0, "Error searching reads by plate: {0}", ex.Message);
            }

            // Returns null on failure, not an empty list, so callers must tell an error apart from
            // no matches.
            return null;
        }
    }
}
