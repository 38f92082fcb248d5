/*
 * Sums the distance driven between successive navigation records and writes the total into the
 * metadata at close. Initialize arms a first-reading flag, Process compares each record's distance
 * with the last one kept, and Close publishes the sum. Records of other types, or records without
 * a distance, change nothing.
 */
using RecordingAnalyzer.Core;
using RecordingAnalyzer.NavDiag.Data;
using RecordingAnalyzer.NavDiag.Processor;

namespace RecordingAnalyzer.NavDiag.Processor
{
	public class DistanceCalculatorNavigation : BaseNavDiagProcessor
	{
		private static string PROP_DISTANCE_NAV_TRAVELLED = "distance_nav_travelled";
        private static string PROP_DISTANCE_NAV_TRAVELLED_CM = "distance_nav_travelled_m";

		/// <summary>
		/// Steps at or above this many metres are dropped, and so are steps where the distance does
		/// not rise. Example: readings 5000, 5300, 7000, 6900, 7100 add 300, skip 1700, skip the
		/// drop, then add 200, giving 500.
		/// </summary>
		public uint DeltaDistanceThresholdM { get; private set; } = 1000;

		private bool _firstTime;
		private uint _lastNavDistanceM;
		private uint _sumDistanceM;

		public override void Initialize(Properties metadata, BaseProcessContext procCtxt)
		{
			base.Initialize(metadata, procCtxt);
			_firstTime = true;
		}

		public override void Process()
		{
			NavigationData navData = _procCtxt.ParsedRecord as NavigationData;
			if (null == navData)
				return;

			if (navData.Distance.HasValue == false)
				return;

			uint myDistanceM = navData.Distance.Value;
			// The first reading only sets the baseline, so the distance already on the counter is
			// not counted.
			if (_firstTime)
			{
				_firstTime = false;
				_sumDistanceM = 0;
			}
			else
			{
				if (myDistanceM > _lastNavDistanceM)
				{
					uint deltaM = myDistanceM - _lastNavDistanceM;
					if (deltaM < DeltaDistanceThresholdM)
						_sumDistanceM += deltaM;
				}
			}
			// Updated even when the step was rejected, so the next step is measured from this
			// reading.
			_lastNavDistanceM = myDistanceM;
		}

		public override void Close()
		{
			_metadata.PutProperty(PROP_DISTANCE_NAV_TRAVELLED, Util.FormatDistance(_sumDistanceM));
            _metadata.PutProperty(PROP_DISTANCE_NAV_TRAVELLED_CM, _sumDistanceM.ToString());

            base.Close();
		}
	}
}
