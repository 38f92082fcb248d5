/*
 * Collects receiver front-end statistics (AGC gain, jamming indicator, noise and satellites used)
 * from each parsed GpsStats record. On close it writes the min, max, mean and sample standard
 * deviation of each into the run metadata, along with the receiver uptime at the first record.
 * GpsStatsReporter owns four StatsKeeperDouble accumulators: it resets them in Initialize, feeds
 * each one a value whenever its field is present in Process, and reads them in Close. A statistic
 * with too few samples becomes a null property value. StatsKeeperDouble keeps a running count, the
 * extremes, and Welford's mean and squared-deviation sum, so no samples are stored.
 */
using RecordingAnalyzer.Core;
using RecordingAnalyzer.NavDiag.Data;
using System;

namespace RecordingAnalyzer.NavDiag.Processor
{
    /// <summary>
    /// Generate metadata regarding GPS AGC gain, jamming, noise, and sat visibility
    /// </summary>
    public class GpsStatsReporter : BaseNavDiagProcessor
    {
        // Internal system counts to percentage
        private const double AGC_CNT_TO_PCT = (100.0 / 8191);
        // Scaled 8-bit value to percent (0-255 to 0-100)
        private const double JAM_IND_TO_PCT = (100.0 / 255);

        /// <summary>
        /// Holds the first uptime tick count seen, formatted as elapsed time by
        /// Util.FormatElapsedTime.
        /// </summary>
        private const string PROP_KEY_NAV_UPTIME_AT_START = "nav_uptime_at_start";
        private const string PROP_KEY_AGC_GAIN_MIN = "gps_agc_gain.min";
        private const string PROP_KEY_AGC_GAIN_MAX = "gps_agc_gain.max";
        private const string PROP_KEY_AGC_GAIN_AVG = "gps_agc_gain.avg";
        private const string PROP_KEY_AGC_GAIN_STD_DEV = "gps_agc_gain.std_dev";
        private const string PROP_KEY_JAMMING_MIN = "gps_jamming.min";
        private const string PROP_KEY_JAMMING_MAX = "gps_jamming.max";
        private const string PROP_KEY_JAMMING_AVG = "gps_jamming.avg";
        private const string PROP_KEY_JAMMING_STD_DEV = "gps_jamming.std_dev";
        private const string PROP_KEY_NOISE_MIN = "gps_noise.min";
        private const string PROP_KEY_NOISE_MAX = "gps_noise.max";
        private const string PROP_KEY_NOISE_AVG = "gps_noise.avg";
        private const string PROP_KEY_NOISE_STD_DEV = "gps_noise.std_dev";
        private const string PROP_KEY_NUMSV_MIN = "gps_numsv.min";
        private const string PROP_KEY_NUMSV_MAX = "gps_numsv.max";
        private const string PROP_KEY_NUMSV_AVG = "gps_numsv.avg";
        private const string PROP_KEY_NUMSV_STD_DEV = "gps_numsv.std_dev";

        /// <summary>
        /// The number of system "ticks" per second. Useful to convert between ticks and seconds. Defaults to 1000 (1 millisecond per tick). 
        /// </summary>
        /// <value>
        /// The system ticks per sec.
        /// </value>
        public double SystemTicksPerSec { get; set; } = 1000;

        // First system ticks count seen
        private uint? _firstUptimeTickCount;

        // summary stats
        private readonly StatsKeeperDouble _statsAGC = new StatsKeeperDouble();
        /// <summary>
        /// Each keeper holds one statistic; AGC and jamming are stored already scaled to percent,
        /// while noise and satellite count stay in raw units.
        /// </summary>
        private readonly StatsKeeperDouble _statsJAM = new StatsKeeperDouble();
        private readonly StatsKeeperDouble _statsNOISE = new StatsKeeperDouble();
        private readonly StatsKeeperDouble _statsNUMSV = new StatsKeeperDouble();

        /// <summary>
        /// Initializes data needed for reporting.
        /// </summary>
        /// <param name="metadata">Metadata about data files.</param>
        /// <param name="procCtxt">Context for generating intermediate and output files.</param>
        public override void Initialize(Properties metadata, BaseProcessContext procCtxt)
        {
            base.Initialize(metadata, procCtxt);
            // Clearing every accumulator here lets one instance be initialized again for another
            // run without carrying over samples.
            _firstUptimeTickCount = null;
            _statsAGC.Reset();
            _statsJAM.Reset();
            _statsNOISE.Reset();
            _statsNUMSV.Reset();
        }

        /// <summary>
        /// Processes the specified parsed line.
        /// </summary>
        public override void Process()
        {
            GpsStats gps = _procCtxt.ParsedRecord as GpsStats;

            // Other record types are ignored.
            if (gps == null) return;

            // Uptime
            if (gps.uptime_tick_count != null && !_firstUptimeTickCount.HasValue)
            {
                // Only the first non-null tick count is kept; later records never replace it.
                _firstUptimeTickCount = gps.uptime_tick_count;
            }

            // GPS front-end AGC gain
            //   - 0 is no attenuation seen by front-end AGC gain (no jamming)
            //   - 8191 is maximum attenuation applied by AGC
            if (gps.gps_hw_agc_cnt.HasValue)
            {
                // Example: a count of 4096 becomes 4096 × 100/8191 ≈ 50.0%.
                _statsAGC.Update(gps.gps_hw_agc_cnt.Value * AGC_CNT_TO_PCT);
            }

            // GPS front-end Jamming indicator
            //   - 92.16 dBHz - This is the minimum jamming estimate possible, when jamInd = 0
            //   - 125.92 dBHz - This is the maximum jamming estimate possible, when jamInd = 255
            if (gps.gps_hw_jam_ind.HasValue)
            {
                // Example: an indicator of 51 becomes 51 × 100/255 = 20.0%.
                _statsJAM.Update(gps.gps_hw_jam_ind.Value * JAM_IND_TO_PCT);
            }

            // GPS front-end noise
            if (gps.gps_hw_noise.HasValue)
            {
                // Noise is kept in the receiver's own units, with no scaling.
                _statsNOISE.Update(gps.gps_hw_noise.Value);
            }
        
            // GPS front-end NUMSV
            if (gps.gps_pvt_numsv.HasValue)
            {
                // Satellite count is pushed as reported, so its mean and deviation can be
                // fractional until Close rounds them.
                _statsNUMSV.Update(gps.gps_pvt_numsv.Value);
            }
        }

        /// <summary>
        /// Close.
        /// </summary>
        public override void Close()
        {
            // Stays null when no record carried a tick count; otherwise ticks are divided by
            // SystemTicksPerSec, so 90000 ticks at 1000 per second is 90 seconds.
            string uptimeAtStart = null;
            if (_firstUptimeTickCount.HasValue)
            {
                uptimeAtStart = Util.FormatElapsedTime(_firstUptimeTickCount.Value / SystemTicksPerSec);
            }
            _metadata.PutProperty(PROP_KEY_NAV_UPTIME_AT_START, uptimeAtStart);

            // The Min, Max and Average getters return null when their keeper has no samples, and
            // the Format helpers pass that null through, so the property is written with a null
            // value.
            _metadata.PutProperty(PROP_KEY_AGC_GAIN_MIN, FormatPct(_statsAGC.Min));
            _metadata.PutProperty(PROP_KEY_AGC_GAIN_MAX, FormatPct(_statsAGC.Max));
            _metadata.PutProperty(PROP_KEY_AGC_GAIN_AVG, FormatPct(_statsAGC.Average));
            // StdDev needs at least two samples; with exactly one, min, max and average are
            // written but the deviation is null.
            _metadata.PutProperty(PROP_KEY_AGC_GAIN_STD_DEV, FormatPct(_statsAGC.StdDev));

            _metadata.PutProperty(PROP_KEY_JAMMING_MIN, FormatPct(_statsJAM.Min));
            _metadata.PutProperty(PROP_KEY_JAMMING_MAX, FormatPct(_statsJAM.Max));
            _metadata.PutProperty(PROP_KEY_JAMMING_AVG, FormatPct(_statsJAM.Average));
            _metadata.PutProperty(PROP_KEY_JAMMING_STD_DEV, FormatPct(_statsJAM.StdDev));

            _metadata.PutProperty(PROP_KEY_NOISE_MIN, FormatDouble(_statsNOISE.Min));
            _metadata.PutProperty(PROP_KEY_NOISE_MAX, FormatDouble(_statsNOISE.Max));
            _metadata.PutProperty(PROP_KEY_NOISE_AVG, FormatDouble(_statsNOISE.Average));
            _metadata.PutProperty(PROP_KEY_NOISE_STD_DEV, FormatDouble(_statsNOISE.StdDev));

            // Satellite statistics, mean and deviation included, are rounded to whole numbers; for
            // example, a mean of 7.6 is written as "8".
            _metadata.PutProperty(PROP_KEY_NUMSV_MIN, FormatInt(_statsNUMSV.Min));
            _metadata.PutProperty(PROP_KEY_NUMSV_MAX, FormatInt(_statsNUMSV.Max));
            _metadata.PutProperty(PROP_KEY_NUMSV_AVG, FormatInt(_statsNUMSV.Average));
            _metadata.PutProperty(PROP_KEY_NUMSV_STD_DEV, FormatInt(_statsNUMSV.StdDev));

            // Save metadata
            base.Close();
        }

        /// <summary>
        /// Formats to one decimal place followed by a percent sign; null stays null.
        /// </summary>
        private string FormatPct(double? value)
        {
            if (value == null) return null;
            return value.Value.ToString("0.0") + "%";
        }

        private string FormatDouble(double? value)
        {
            if (value == null) return null;
            return value.Value.ToString("0.0");
        }

        /// <summary>
        /// Rounds to no decimal places while still taking a double, since the keepers only produce
        /// doubles.
        /// </summary>
        private string FormatInt(double? value)
        {
            if (value == null) return null;
            return value.Value.ToString("0");
        }
    } // end class GpsStatsReporter

    /// <summary>
    /// Computes key statistics about this class: count, min, max, mean, variance, and standard deviation.
    /// </summary>
    /// <seealso href="https://en.wikipedia.org/wiki/Standard_deviation#Computation"/>
    /// <seealso href="https://en.wikipedia.org/wiki/Variance#Population_variance_and_sample_variance"/>
    /// <seealso href="https://en.wikipedia.org/wiki/Algorithms_for_calculating_variance#Welford's_online_algorithm"/>
    internal class StatsKeeperDouble
    {
        // The count of how many pushes have occured
        private uint _count;

        // The smallest pushed value.
        private double _min;

        // The largest pushed value.
        private double _max;

        // The mean that has been computed so far.
        private double _mean;

        //  Incrementally computed variance through Welford's algorithm
        private double _m2;

        /// <summary>
        /// Updates the stats with a new value
        /// </summary>
        /// <param name="newValue">The new value.</param>
        public void Update(double newValue)
        {
            // Welford's update: _count is incremented first so that the first value becomes the
            // mean exactly. delta uses the mean before this value and delta2 the mean after it,
            // and their product adds to _m2, the sum of squared deviations. Example: pushing 2
            // then 4 gives mean 2 then 3 and _m2 = 0 + 2 × 1 = 2, so the sample variance is
            // 2/(2-1) = 2.
            _count++;
            double delta = newValue - _mean;
            _mean += delta / _count;
            double delta2 = newValue - _mean;
            _m2 += delta * delta2;
            // Min and max rely on Reset having run; GpsStatsReporter calls it in Initialize before
            // any Update.
            _min = Math.Min(_min, newValue);
            _max = Math.Max(_max, newValue);
        }

        /// <summary>
        /// Gets the count of values added to this object
        /// </summary>
        /// <value>
        /// The count.
        /// </value>
        public uint Count
        {
            get
            {
                return this._count;
            }
        }

        /// <summary>
        /// Gets the minimum of values added to this object
        /// </summary>
        /// <value>
        /// The minimum.
        /// </value>
        public double? Min
        {
            get
            {
                // Min, Max and Average return null until at least one value is pushed.
                if (this._count <= 0) return null;
                return _min;
            }
        }

        /// <summary>
        /// Gets the maximum of values added to this object
        /// </summary>
        /// <value>
        /// The maximum.
        /// </value>
        public double? Max
        {
            get
            {
                if (this._count <= 0) return null;
                return _max;
            }
        }

        /// <summary>
        /// Gets the mean of values added to this object
        /// </summary>
        /// <value>
        /// The mean.
        /// </value>
        public double? Average
        {
            get
            {
                if (this._count <= 0) return null;
                return _mean;
            }
        }

        /// <summary>
        /// Gets the *sample* variance of values added to this object
        /// </summary>
        /// <value>
        /// The sample variance.
        /// </value>
        /// <seealso cref="http://help.alteryx.com/10.6/StdDeviation.htm"/>
        /// <seealso cref="https://en.wikipedia.org/wiki/Variance#Population_variance_and_sample_variance"/>
        /// <seealso cref="https://en.wikipedia.org/wiki/Algorithms_for_calculating_variance#Welford's_online_algorithm"/>
        public double? SampleVariance
        {
            get
            {
                if (_count <= 1) return null; 
                // Divides by count minus one (Bessel's correction), which is why two samples are
                // the minimum.
                return _m2 / (_count - 1);
            }
        }

        /// <summary>
        /// Gets the standard deviation (sigma) with sample correction
        /// </summary>
        /// <value>
        /// The standard deviation.
        /// </value>
        public double? StdDev
        {
            get
            {
                if (_count <= 1) return null;
                // SampleVariance cannot be null here because the same two-sample guard is checked
                // first.
                return Math.Sqrt(SampleVariance.Value); 
            }
        }

        /// <summary>
        /// Resets the object to initial conditions.
        /// </summary>
        public void Reset()
        {
            _count = 0;
            // Min starts at positive infinity and Max at negative infinity, the values Update compares against.
            _min = double.PositiveInfinity;
            _max = double.NegativeInfinity;
            _mean = 0;
            // Zeroing the mean and _m2 restarts Welford's recurrence; leaving either set would
            // carry the previous run into the next mean or variance.
            _m2 = 0;
        }
    } // end class StatsKeeperDouble
} // end namespace
