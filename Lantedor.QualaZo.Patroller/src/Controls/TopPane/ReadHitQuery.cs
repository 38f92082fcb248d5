/*
 * Carries the criteria for fetching reads and hits as plain settable properties; nothing in the
 * class checks or combines them. Only the plate and state match modes are fixed, each by a getter
 * with no setter.
 */
using System;
using System.Collections.Generic;
using QualaZo.Common.Objects.LpmService;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Common.Facades;
namespace Lantedor.QualaZo.Patroller.Controls.TopPane
{
    /// <summary>
    /// Query used to fetch reads and hits.
    /// </summary>
    internal sealed class ReadHitQuery : IPatrollerQuery, IQuery
    {
        /// <summary>
        /// Like every list, range, dictionary and string property here, this starts null until a
        /// caller sets it.
        /// </summary>
        public List<CameraOrientationType> CameraOrientations { get; set; }

        public List<string> Categories { get; set; }

        public DataRange<int> CivicNumber { get; set; }

        public bool FilterOnManualEntries { get; set; }

        /// <summary>
        /// Starts at 0, as does ToIndex; the class does not check that the two form a valid range.
        /// </summary>
        public int FromIndex { get; set; }

        public List<string> HotlistNames { get; set; }

        public PolygonCollection Locations { get; set; }

        public List<string> LotNames { get; set; }

        public bool ManualEntriesOnly { get; set; }

        public Dictionary<string, List<string>> Metadatas { get; set; }

        public DataRange<int> NumberOfViolations { get; set; }

        public List<string> PermitNames { get; set; }

        public string Plate { get; set; }

        /// <summary>
        /// Always reports Contains, while StateSearchMode always reports Exact, so plate and state
        /// request different match modes.
        /// </summary>
        public StringSearchMode PlateSearchMode
        {
            get { return StringSearchMode.Contains; }
        }

        public List<PatrollerReadType> ReadTypes { get; set; }

        public string State { get; set; }

        public StringSearchMode StateSearchMode
        {
            get { return StringSearchMode.Exact; }
        }

        public List<string> Streets { get; set; }

        public DataRange<DateTime> TimeRange { get; set; }

        public int ToIndex { get; set; }

        public List<string> UserNames { get; set; }

        public PatrollerQuerySelect ValuesToFetch { get; set; }

        public List<string> ZoneNames { get; set; }
    }
}
