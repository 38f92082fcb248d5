/*
 * Two processors read OdometerStats records. OdometerParamReporter keeps the last reported value
 * of each odometer configuration field, the highest of three speeds and the first input tick
 * count. In Close it converts these to strings (speeds to km/h, gain scaled by 0.001) and writes
 * them as metadata, with null for anything never seen. InputTicksDetector compares each record's
 * input tick and surge counters with the previous record's, counting drops in the tick counter and
 * totalling the surge counter's increases. Both need Initialize before Process and write their
 * results only in Close.
 */
using RecordingAnalyzer.Core;
using RecordingAnalyzer.NavDiag.Data;
using System;

namespace RecordingAnalyzer.NavDiag.Processor
{
    /// <summary>
    /// Report odometer tick metadata to the Metadata.
    /// </summary>
    public class OdometerParamReporter : BaseNavDiagProcessor
    {
        // These properties are added to Metadata
        private const string PROP_KEY_ODO_GAIN = "odo_gain";
        private const string PROP_KEY_ODO_OFFSET = "odo_offset_mV";
        private const string PROP_KEY_ODO_HYS_MIN = "odo_hysteresis_min_mV";
        private const string PROP_KEY_ODO_HYS_MAX = "odo_hysteresis_max_mV";
        private const string PROP_KEY_ODO_CONFIG_TICK_MULTI = "odo_config_tick_multi";
        private const string PROP_KEY_ODO_CONFIG_TICKS_PER_KM = "odo_ticks_km_avg";
        private const string PROP_KEY_ODO_CONFIG_SURGE_THRSD_TICKS = "odo_config_surge_thrsd_ticks";
        private const string PROP_KEY_MAX_GPS_SPEED_KPH = "max_gps_speed_kph";
        private const string PROP_KEY_MAX_ODO_COARSE_SPEED_KPH = "max_odo_coarse_speed_kph";
        private const string PROP_KEY_MAX_ODO_FINE_SPEED_KPH = "max_odo_fine_speed_kph";
        private const string PROP_KEY_INPUT_TICKS_AT_START = "input_ticks_since_power_up_at_start";
        private const string PROP_KEY_DIST_TRAVELLED_AT_START = "estimated_distance_travelled_since_power_up_at_start_km";

        /// <summary>
        /// Millimetres per second to km/h: 1 mm/s is 3.6 m/h, or 0.0036 km/h, so 27778 mm/s gives
        /// "100.0".
        /// </summary>
        private const double MMPS_TO_KPH = 0.0036;

        /// <summary>
        /// Null means the field never appeared; a later non-null value always replaces an earlier
        /// one, so Close reports the last setting in the log.
        /// </summary>
        private uint? _lastOdoGain;
        private uint? _lastOdoOffset;
        private uint? _lastOdoHysteresisMin;
        private uint? _lastOdoHysteresisMax;
        private uint? _lastOdoConfigTickMult;
        private uint? _lastOdoTicksKmAvg;
        private uint? _lastOdoConfigSurgeThrsdTicks;
        /// <summary>
        /// The speed maxima start at 0, so a run with no speed samples reports "0.0" rather than
        /// null.
        /// </summary>
        private uint _maxGpsSpeedMMPS;
        private uint _maxOdoCoarseSpeedMMPS;
        private uint _maxOdoFineSpeedMMPS;
        /// <summary>
        /// Holds the tick count from the first record that has one.
        /// </summary>
        private uint? _firstInputTicks;

        /// <summary>
        /// Initializes data needed for reporting.
        /// </summary>
        /// <param name="metadata">Metadata about data files.</param>
        /// <param name="procCtxt">Context for generating intermediate and output files.</param>
        public override void Initialize(Properties metadata, BaseProcessContext procCtxt)
        {
            base.Initialize(metadata, procCtxt);
            _lastOdoGain = null;
            _lastOdoOffset = null;
            _lastOdoHysteresisMin = null;
            _lastOdoHysteresisMax = null;
            _lastOdoConfigTickMult = null;
            _lastOdoTicksKmAvg = null;
            _lastOdoConfigSurgeThrsdTicks = null;
            _maxGpsSpeedMMPS = 0;
            _maxOdoCoarseSpeedMMPS = 0;
            _maxOdoFineSpeedMMPS = 0;
            _firstInputTicks = null;
        }

        /// <summary>
        /// Processes the specified parsed line.
        /// </summary>
        public override void Process()
        {
            OdometerStats odo = _procCtxt.ParsedRecord as OdometerStats;

            if (odo == null) return;

            if (odo.odo_gain != null) _lastOdoGain = odo.odo_gain;
            if (odo.odo_offset != null) _lastOdoOffset = odo.odo_offset;
            if (odo.odo_min_hysteresis != null) _lastOdoHysteresisMin = odo.odo_min_hysteresis;
            if (odo.odo_max_hysteresis != null) _lastOdoHysteresisMax = odo.odo_max_hysteresis;
            if (odo.odo_config_tick_mult != null) _lastOdoConfigTickMult = odo.odo_config_tick_mult;
            if (odo.diag_odo_ticks_km_avg != null) _lastOdoTicksKmAvg = odo.diag_odo_ticks_km_avg;
            if (odo.odo_config_surge_thrsd_ticks != null) _lastOdoConfigSurgeThrsdTicks = odo.odo_config_surge_thrsd_ticks;
            // The maxima only grow; a null field leaves the running maximum unchanged.
            if (odo.speed_mm_sec_gps != null) _maxGpsSpeedMMPS = Math.Max(_maxGpsSpeedMMPS, odo.speed_mm_sec_gps.Value);
            if (odo.diag_odo_speed_mm_s != null) _maxOdoCoarseSpeedMMPS = Math.Max(_maxOdoCoarseSpeedMMPS, odo.diag_odo_speed_mm_s.Value);
            if (odo.speed_mm_sec_pulse != null) _maxOdoFineSpeedMMPS = Math.Max(_maxOdoFineSpeedMMPS, odo.speed_mm_sec_pulse.Value);
            if (odo.input_ticks != null && _firstInputTicks == null) _firstInputTicks = odo.input_ticks;
        }

        /// <summary>
        /// Closes this instance.
        /// </summary>
        public override void Close()
        {
            // Convert units from micro-volts to milli-volts
            string odoGain = null;
            string inputTicksStr = null;
            string distanceTravelledStr = null;
            if (_lastOdoGain != null)
            {
                // Gain is scaled by 0.001, so 1500 becomes "1.5".
                odoGain = (_lastOdoGain * 0.001).ToString();
            }
            if (_firstInputTicks != null)
            {
                inputTicksStr = _firstInputTicks?.ToString();
                // guard against divide by zero
                if (_lastOdoTicksKmAvg != null && _lastOdoTicksKmAvg>0)
                {
                    // Ticks since power-up divided by the average ticks per km; 12500 ticks at
                    // 2500 per km gives "5.0". The value stays null unless both are present and
                    // the divisor is positive.
                    distanceTravelledStr = ((double)_firstInputTicks.Value / _lastOdoTicksKmAvg.Value).ToString("0.0");
                }
            }

            _metadata.PutProperty(PROP_KEY_ODO_GAIN, odoGain);
            _metadata.PutProperty(PROP_KEY_ODO_OFFSET, _lastOdoOffset?.ToString());
            _metadata.PutProperty(PROP_KEY_ODO_HYS_MIN, _lastOdoHysteresisMin?.ToString());
            _metadata.PutProperty(PROP_KEY_ODO_HYS_MAX, _lastOdoHysteresisMax?.ToString());
            _metadata.PutProperty(PROP_KEY_ODO_CONFIG_TICK_MULTI, _lastOdoConfigTickMult?.ToString());
            _metadata.PutProperty(PROP_KEY_ODO_CONFIG_TICKS_PER_KM, _lastOdoTicksKmAvg?.ToString());
            _metadata.PutProperty(PROP_KEY_ODO_CONFIG_SURGE_THRSD_TICKS, _lastOdoConfigSurgeThrsdTicks?.ToString());
            // Speeds are always written, even when no samples arrived.
            _metadata.PutProperty(PROP_KEY_MAX_ODO_COARSE_SPEED_KPH, FormatSpeedKph(_maxOdoCoarseSpeedMMPS));
            _metadata.PutProperty(PROP_KEY_MAX_ODO_FINE_SPEED_KPH, FormatSpeedKph(_maxOdoFineSpeedMMPS));
            _metadata.PutProperty(PROP_KEY_MAX_GPS_SPEED_KPH, FormatSpeedKph(_maxGpsSpeedMMPS));
            _metadata.PutProperty(PROP_KEY_INPUT_TICKS_AT_START, inputTicksStr);
            _metadata.PutProperty(PROP_KEY_DIST_TRAVELLED_AT_START, distanceTravelledStr);

            base.Close();
        }

        private static string FormatSpeedKph(uint speedMMPS)
        {
            return (speedMMPS * MMPS_TO_KPH).ToString("0.0");
        }
    } // end class OdometerParamReporter

    /// <summary>
    /// This class counts the number of times the odometer tick count rolls over (from max uint to zero), as well as the increment in surge odometer count.
    /// </summary>
    public class InputTicksDetector : BaseNavDiagProcessor
    {
        // These properties are added to Metadata
        private const string PROP_KEY_INPUT_TICKS_RESET = "input_ticks_reset_count";
        /// <summary>
        /// Written as decimal counts, both "0" when no two complete records arrived.
        /// </summary>
        private const string PROP_KEY_INPUT_SURGE_INCREMENT = "input_surge_count_increment";

        /// <summary>
        /// Counters from the previous complete record, compared only after _firstTime clears.
        /// </summary>
        uint _lastInputTicks;
        uint _inputTickResetCount;
        bool _firstTime;
        uint _lastInputSurgeCount;
        uint _inputSurgeIncrement;

        /// <summary>
        /// Initializes data needed for reporting.
        /// </summary>
        /// <param name="metadata">Metadata about data files.</param>
        /// <param name="procCtxt">Context for generating intermediate and output files.</param>
        public override void Initialize(Properties metadata, BaseProcessContext procCtxt)
        {
            base.Initialize(metadata, procCtxt);
            _lastInputTicks = 0;
            _inputTickResetCount = 0;
            _firstTime = true;
            _lastInputSurgeCount = 0;
            _inputSurgeIncrement = 0;
        }

        /// <summary>
        /// Processes the specified parsed line.
        /// </summary>
        public override void Process()
        {
            OdometerStats odo = _procCtxt.ParsedRecord as OdometerStats;

            // A record counts only if it carries both counters; records lacking either are skipped
            // and do not advance the previous values.
            if (odo == null || odo.input_ticks == null || odo.input_surge_count == null) return;

            uint currentInputTicks = odo.input_ticks.Value;
            uint currentInputSurgeCount = odo.input_surge_count.Value;

            // The first complete record only seeds the previous values, so nothing is counted
            // against the zeros set in Initialize.
            if (_firstTime)
            {
                _firstTime = false;
            }
            else
            {
                // Any decrease counts as one reset; 4294967290 followed by 15 increments the
                // count, while an equal value does not.
                if (currentInputTicks < _lastInputTicks) _inputTickResetCount++;
                // Only non-negative steps are added; a drop adds nothing, and the next step is
                // measured from the lower value. Example: 3, 7, 2, 5 sums 4 + 3 = 7.
                if (currentInputSurgeCount >= _lastInputSurgeCount)
                {
                    _inputSurgeIncrement += currentInputSurgeCount - _lastInputSurgeCount;
                }
            }

           
            // Both previous values are updated on every complete record, including the first.
            _lastInputTicks = currentInputTicks;
            _lastInputSurgeCount = currentInputSurgeCount;
        }

        /// <summary>
        /// Closes this instance.
        /// </summary>
        public override void Close()
        {
            _metadata.PutProperty(PROP_KEY_INPUT_TICKS_RESET, _inputTickResetCount.ToString());
            _metadata.PutProperty(PROP_KEY_INPUT_SURGE_INCREMENT, _inputSurgeIncrement.ToString());
            base.Close();
        }
    } // end class
} // end namespace
