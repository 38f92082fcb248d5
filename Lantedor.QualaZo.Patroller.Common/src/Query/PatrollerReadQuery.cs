/*
 * Carries search criteria for past plate reads as plain settable properties with no logic of its
 * own. Nothing is initialized, so lists, ranges and strings start null, flags false and both
 * indexes zero.
 */
using System.Collections.Generic;
using QualaZo.Common.Objects.LpmService;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Common.Facades;
namespace Lantedor.QualaZo.Patroller.Common.Query
{
	public class PatrollerReadQuery : IPatrollerQuery, IQuery
	{
		public List<string> Categories { get; set; }

		public List<CameraOrientationType> CameraOrientations
		{
			get;
			set;
		}

		public DataRange<int> CivicNumber
		{
			get;
			set;
		}

		/// <summary>
		/// FilterOnManualEntries and ManualEntriesOnly are independent flags; no combination is
		/// enforced here.
		/// </summary>
		public bool FilterOnManualEntries
		{
			get;
			set;
		}

		/// <summary>
		/// No check ties FromIndex to ToIndex; both are stored as given.
		/// </summary>
		public int FromIndex { get; set; }

		public List<string> HotlistNames { get; set; }

		public PolygonCollection Locations { get; set; }

		public List<string> LotNames { get; set; }

		public bool ManualEntriesOnly { get; set; }

		/// <summary>
		/// Maps a metadata name to the values accepted for it.
		/// </summary>
		public Dictionary<string, List<string>> Metadatas { get; set; }

		public DataRange<int> NumberOfViolations { get; set; }

		public List<string> PermitNames { get; set; }

		public string Plate { get; set; }

		public StringSearchMode PlateSearchMode { get; set; }

		public List<PatrollerReadType> ReadTypes { get; set; }

		public string State { get; set; }

		public StringSearchMode StateSearchMode { get; set; }

		public List<string> Streets { get; set; }

		public DataRange<System.DateTime> TimeRange
		{
			get;
			set;
		}

		public int ToIndex { get; set; }

		public List<string> UserNames { get; set; }

		public PatrollerQuerySelect ValuesToFetch
		{
			get;
			set;
		}

		public List<string> ZoneNames { get; set; }
	}
}
