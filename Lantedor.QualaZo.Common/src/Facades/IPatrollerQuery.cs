using System.Collections.Generic;
using QualaZo.Common.Objects.LpmService;
using Lantedor.QualaZo.Common.Data;
using Lantedor.QualaZo.Common.Enumerations;

namespace Lantedor.QualaZo.Common.Facades
{
    /// <summary>
    /// Query interface for searches requests.
    /// </summary>
    public interface IPatrollerQuery : IQuery
    {
        #region READ parameters
        /// <summary>
        /// License plate to filter on.
        /// </summary>
        string Plate { get; }

        /// <summary>
        /// The plate search mode.
        /// </summary>
        StringSearchMode PlateSearchMode { get; }

        /// <summary>
        /// The state to filter.
        /// </summary>
        string State { get; }

        /// <summary>
        /// The state search mode.
        /// </summary>
        StringSearchMode StateSearchMode { get; }

        /// <summary>
        /// The time range to search in.
        /// </summary>
        DataRange<System.DateTime> TimeRange { get; }

        /// <summary>
        /// A collection of zones to query.
        /// </summary>
        List<string> ZoneNames { get; }

        /// <summary>
        /// A collection of hotlists to query.
        /// </summary>
        List<string> HotlistNames { get; }

        /// <summary>
        /// A collection of camera orientations to filter on.
        /// </summary>
        List<CameraOrientationType> CameraOrientations { get; }

        /// <summary>
        /// A colleciton of read type to query.
        /// </summary>
        List<PatrollerReadType> ReadTypes { get; }

        /// <summary>
        /// A collection of hotlist category to query.
        /// </summary>
        List<string> Categories { get; }

        /// <summary>
        /// A collection of hit attributes.
        /// </summary>
        Dictionary<string, List<string>> Metadatas { get; }

        /// <summary>
        /// Enable the manual entry filtering.
        /// </summary>
        bool FilterOnManualEntries { get; }

        /// <summary>
        /// To filter on manal entries only (if FilterOnManualEntries is also true).
        /// </summary>
        bool ManualEntriesOnly { get; }

        /// <summary>
        /// Search for plates that has a street name from this list.
        /// </summary>
        List<string> Streets { get; }

        /// <summary>
        /// Search for plates that has a civic number in this given range.
        /// </summary>
        DataRange<int> CivicNumber { get; }

        /// <summary>
        /// The list locations from where the plates should be found.
        /// </summary>
        PolygonCollection Locations { get; set; }

        /// <summary>
        /// Gets the number of violations for which to select the reads -- 10+ multiple Upper range of at most int.MaxValue.
        /// </summary>
        DataRange<int> NumberOfViolations { get; }
         
        /// <summary>
        /// A collection of permit names to query
        /// </summary>
        List<string> PermitNames { get; }

        /// <summary>
        /// A collection of permit lots to query.
        /// </summary>
        List<string> LotNames { get; }

        /// <summary>
        /// A collection of usernames to query the database for.
        /// </summary>
        List<string> UserNames { get; }
        #endregion

        /// <summary>
        /// Specifies what values should be fetched or present in the search results.
        /// </summary>
        PatrollerQuerySelect ValuesToFetch { get; }
    }
}
