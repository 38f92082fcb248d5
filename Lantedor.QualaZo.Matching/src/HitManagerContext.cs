using System;
using Lantedor.QualaZo.Common.Data;
using Lantedor.QualaZo.Matching.Entities;
using Lantedor.QualaZo.SecurityCenterProxy;
using Lantedor.LicensePlateManagement.Common.Xml;

namespace Lantedor.QualaZo.Matching
{
    /// <summary>
    /// Represents a structure that contains information for the <see cref="HitManager" /> instantiation.
    /// </summary>
    public sealed class HitManagerContext
    {
        /// <summary>
        /// Set the <see cref="DatabaseProvider"/> to use when managing the hits and database.
        /// </summary>
        public IDatabaseProvider DatabaseProvider { get; set; }

        /// <summary>
        /// Set logs enabling for the information of the matching logs.
        /// </summary>
        public bool EnableMatchingInfoLogs { get; set; }

        /// <summary>
        /// The number of errors allowed for a fuzzy search.
        /// </summary>
        public int FuzzyMatcherThreshold { get; set; }

        /// <summary>
        /// Set the fixed hotlist settings. 
        /// When specified, will be ignored by the PlateListProvider.
        /// Can be set from the Method <see cref="MatcherSettingsFactory.CreateHotlistSettings"/>
        /// </summary>
        public HotlistSettingsXml HotlistSettings { get; set; }

        /// <summary>
        /// Specify if application is standalone and does not communicate with Security Center.
        /// </summary>
        public bool IsStandalone { get; set; }

        /// <summary>
        /// The component that retrieves the manual hotlist entries.
        /// </summary>
        public IManualHotlistEntryReader ManualHotlistEntryReader { get; set; }

        /// <summary>
        /// The builder of the matching handlers.
        /// </summary>
        public MatcherHandlersBuilder MatcherHandlersBuilder { get; set; }

        /// <summary>
        /// Set the <see cref="MatchingOptions"/> to use when managing the hits and database.
        /// </summary>
        public MatchingOptions MatchingOptions { get; set; }

        /// <summary>
        /// Specify if the source of the hotlist file should be decrypted.
        /// </summary>
        public bool MustDecryptFile { get; set; }

        /// <summary>
        /// The full transfer time span interval.
        /// </summary>
        public TimeSpan PeriodicTransfer { get; set; }

        /// <summary>
        /// Set the <see cref="IPlateListDataProvider"/> to use from Security Center in the Matcher.
        /// </summary>
        public IPlateListDataProvider PlateListDataProvider { get; set; }

        /// <summary>
        /// Set the <see cref="IPlateListProvider"/> to use in the Matcher.
        /// </summary>
        public IPlateListProvider PlateListProvider { get; set; }
        
        /// <summary>
        /// The QualaZo device id (camera or mobile) of which sent the read which will be used in the hit manager.
        /// </summary>
        public Guid UnitId { get; set; }

        /// <summary>
        /// Specify to the matcher if it should use the lighter and faster simple matcher logic (by default)
        /// instead of the new hotlist logic.
        /// </summary>
        public bool UseSimpleMatcher { get; set; }

        /// <summary>
        /// Manager of Zones and Enforcement areas.
        /// </summary>
        public IZoneManager ZoneManager { get; set; }
    }
}
