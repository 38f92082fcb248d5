/*
 * Sorts the spacing between consecutive GPS itow values in GpsStats records into five bins, split
 * at 500, 1000, 2000 and 3000, which the property keys label as half a second up to three seconds.
 * Initialize arms the first-record flag. Process keeps the previous itow as the baseline. Close
 * publishes the five counts to metadata.
 */
using RecordingAnalyzer.Core;
using RecordingAnalyzer.NavDiag.Data;


namespace RecordingAnalyzer.NavDiag.Processor
{
    public class GpsTimeGapDetector : BaseNavDiagProcessor
    {
        /// <summary>
        /// Number of bins; indexes 0 to 4 must line up with the five branches in Process and the
        /// five keys written in Close.
        /// </summary>
        private const int TIME_GAP_BIN_SIZE = 5;
        private const string PROP_KEY_0_TO_HALF_SEC = "nav_diag_gps_itow_gap.0_to_half_sec";
        private const string PROP_KEY_HALF_TO_1_SEC = "nav_diag_gps_itow_gap.half_sec_to_1sec";
        private const string PROP_KEY_1_TO_2_SEC = "nav_diag_gps_itow_gap.1_to_2sec";
        private const string PROP_KEY_2_TO_3_SEC = "nav_diag_gps_itow_gap.2_to_3sec";
        private const string PROP_KEY_3_SEC_TO_INFINITY = "nav_diag_gps_itow_gap.3sec_to_infinity";

        private bool _firstRecord;
        private uint _lastITOW;
        /// <summary>
        /// Stays null until the first usable record arrives, so Close skips publishing when no
        /// record carried an itow.
        /// </summary>
        private uint[] _timegapBins;

        public GpsTimeGapDetector()
        {
        }

        public override void Initialize(Properties metadata, BaseProcessContext procCtxt)
        {
            base.Initialize(metadata, procCtxt);
            this._firstRecord = true;
        }

        public override void Process()
        {
            GpsStats gpsStats = this._procCtxt.ParsedRecord as GpsStats;
            if (gpsStats == null) return;
            // Records of other types or without an itow are skipped and do not move the baseline.
            if (!gpsStats.gps_nav_pvt_itow.HasValue) return;

            uint itow = gpsStats.gps_nav_pvt_itow.Value;
            if (this._firstRecord)
            {
                this._firstRecord = false;
                // The first usable record is not counted, so N usable records yield at most N-1
                // counts.
                this._timegapBins = new uint[TIME_GAP_BIN_SIZE];
            }
            else if (itow >= this._lastITOW)
            {
                // Reached only when itow did not go backwards, so a drop is left uncounted.
                // Example: previous 1000 and current 1700 give a gap of 700, which goes to bin 1.
                // A gap of exactly 500 also goes to bin 1 because each bound is exclusive.
                uint gap = itow - this._lastITOW;
                if (gap < 500)
                {
                    _timegapBins[0]++;
                }
                else if (gap < 1000)
                {
                    _timegapBins[1]++;
                }
                else if (gap < 2000)
                {
                    _timegapBins[2]++;
                }
                else if (gap < 3000)
                {
                    _timegapBins[3]++;
                }
                else
                {
                    _timegapBins[4]++;
                }
            }
            // Updated on every usable record, including one that went backwards, so the next gap
            // is measured from the latest value.
            this._lastITOW = itow;
        }

        public override void Close()
        {
            if (this._timegapBins != null)
            {
                this._metadata.PutProperty(PROP_KEY_0_TO_HALF_SEC, this._timegapBins[0].ToString());
                this._metadata.PutProperty(PROP_KEY_HALF_TO_1_SEC, this._timegapBins[1].ToString());
                this._metadata.PutProperty(PROP_KEY_1_TO_2_SEC, this._timegapBins[2].ToString());
                this._metadata.PutProperty(PROP_KEY_2_TO_3_SEC, this._timegapBins[3].ToString());
                this._metadata.PutProperty(PROP_KEY_3_SEC_TO_INFINITY, this._timegapBins[4].ToString());
            }
            base.Close();
        }
    }
}
