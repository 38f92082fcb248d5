/*
 * Sums GPS distance from the cumulative gps_distance_m in OdometerStats records. It adds each
 * increase below DeltaDistanceThresholdM and ignores decreases and larger jumps. Close writes the
 * total both formatted and in raw meters.
 */
using RecordingAnalyzer.NavDiag.Data;


namespace RecordingAnalyzer.NavDiag.Processor
{
    public class DistanceCalculator : BaseNavDiagProcessor
    {
        private const string PROP_DISTANCE_TRAVELLED = "distance_gps_travelled";
        private const string PROP_DISTANCE_TRAVELLED_M = "distance_gps_travelled_m";

        /// <summary>
        /// Upper bound, exclusive, on a single step that is still added. It is set only by this
        /// initializer because the setter is private.
        /// </summary>
        public uint DeltaDistanceThresholdM { get; private set; } = 1000;
        private bool _firstTime;
        private uint _lastGpsDistanceM;
        private uint _sumDistanceM;

        public DistanceCalculator()
        {
        }

        public override void Initialize(Core.Properties metadata, Core.BaseProcessContext procCtxt)
        {
            base.Initialize(metadata, procCtxt);
            this._firstTime = true;
        }

        public override void Process()
        {
            OdometerStats odoStats = this._procCtxt.ParsedRecord as OdometerStats;
            if (odoStats == null) return;
            if (!odoStats.gps_distance_m.HasValue)
            {
                return;
            }

            uint currGpsDistanceM = odoStats.gps_distance_m.Value;
            if (this._firstTime)
            {
                this._firstTime = false;
                // The first usable record sets the baseline and zeroes the sum without adding
                // anything.
                this._sumDistanceM = 0;
            }
            else if (currGpsDistanceM > this._lastGpsDistanceM)
            {
                uint deltaDistanceM = currGpsDistanceM - this._lastGpsDistanceM;
                // Example: last 5000 and current 5400 add 400. A current value of 7000 gives a
                // delta of 2000, which is skipped.
                if (deltaDistanceM < DeltaDistanceThresholdM)
                {
                    this._sumDistanceM += deltaDistanceM;
                }
            }
            // The baseline moves even when a step is skipped, so one large jump or reset is not
            // carried into the next delta.
            this._lastGpsDistanceM = currGpsDistanceM;
        }

        public override void Close()
        {
            // Written even when no record arrived. Util.FormatDistance switches to kilometres
            // above 1000 m.
            this._metadata.PutProperty(PROP_DISTANCE_TRAVELLED, Util.FormatDistance(this._sumDistanceM));
            this._metadata.PutProperty(PROP_DISTANCE_TRAVELLED_M, this._sumDistanceM.ToString());
            base.Close();
        }
    }
}
