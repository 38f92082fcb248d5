/*
 * Derives resolution figures for the wheel-speed signal and writes them to metadata at Close. Each
 * speed record updates four figures: the smallest positive speed (dead band), the smallest nonzero
 * step between consecutive speeds (quantization), the shortest time between speed changes with the
 * rate it implies, and statistics of each time tag modulo the query period. Step and change checks
 * need a previous speed, so they start at the second record. _lastSpeed is updated only after all
 * checks, so each check compares against the prior record.
 */
using log4net;
using RecordingAnalyzer.Core;
using RecordingAnalyzer.NavDiag.Processor;
using RecordingAnalyzer.Ubx.Data;
using System;
using System.Reflection;

namespace RecordingAnalyzer.Ubx.Processor
{
    public class UbxEsfMeasSpeedReporter : BaseUbxProcessor
    {
        private static readonly ILog LOGGER = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private const string PROP_KEY_DEAD_BAND_MMPS = "ubx_esf_meas_speed.dead_band_mmps";
        private const string PROP_KEY_DEAD_BAND_KPH = "ubx_esf_meas_speed.dead_band_kph";
        private const string PROP_KEY_QUANTIZATION_MMPS = "ubx_esf_meas_speed.quantization_mmps";
        private const string PROP_KEY_QUANTIZATION_KPH = "ubx_esf_meas_speed.quantization_kph";
        private const string PROP_KEY_MAX_REFRESH_RATE = "ubx_esf_meas_speed.max_refresh_rate_hz";
        private const string PROP_KEY_MIN_REFRESH_PERIOD_MS = "ubx_esf_meas_speed.min_data_refresh_period_ms";
        private const string PROP_KEY_EST_QUERY_RESP_TIME_MIN = "ubx_esf_meas_speed.estimated_obd2_query_resp_time.min";
        private const string PROP_KEY_EST_QUERY_RESP_TIME_MAX = "ubx_esf_meas_speed.estimated_obd2_query_resp_time.max";
        private const string PROP_KEY_EST_QUERY_RESP_TIME_AVG = "ubx_esf_meas_speed.estimated_obd2_query_resp_time.avg";
        private const string PROP_KEY_EST_QUERY_RESP_TIME_STD_DEV = "ubx_esf_meas_speed.estimated_obd2_query_resp_time.std_dev";
        /// <summary>
        /// 1 mm/s is 0.0036 km/h, so 278 mm/s is about 1.0 km/h.
        /// </summary>
        private const double MMPS_TO_KMH = 0.0036;

        private bool _firstTime;
        private UInt32 _deadBand;           // mm/s
        private UInt32 _quantization;       // mm/s
        private int _lastSpeed;             // mm/s
        private UInt32 _minRefreshPeriod;   // ms
        private UInt32 _timetagLastSpeedChange; // ms
        private bool _firstSpeedChange;
        private double _maxRefreshRate;     // Hz
        private readonly StatsKeeperDouble _statsEstRespTime = new StatsKeeperDouble();

        /// <summary>
        /// The time tag modulo this period estimates how far into a query cycle each reply arrived.
        /// A value of zero would make the modulo throw DivideByZeroException.
        /// </summary>
        public UInt32 Obd2QueryPeriodMillis { get; set; } = 100;

        public UbxEsfMeasSpeedReporter() { }

        public override void Initialize(Properties metadata, BaseProcessContext procCtxt)
        {
            base.Initialize(metadata, procCtxt);
            _firstTime = true;
            // MaxValue means "not found yet", since any real value is smaller. If nothing is
            // found, MaxValue itself is written at Close.
            _deadBand = UInt32.MaxValue;
            _quantization = UInt32.MaxValue;
            _minRefreshPeriod = UInt32.MaxValue;
            _maxRefreshRate = 0;
            _firstSpeedChange = true;
            _statsEstRespTime.Reset();
        }

        public override void Process()
        {
            EsfMeasData esfMeas = _procCtxt.ParsedRecord as EsfMeasData;
            if (esfMeas == null || !esfMeas.Data.ContainsKey(SensorDataType.SPEED)) // ESF-MEAS SPEED
                return;

            UInt32 timetag = esfMeas.TimeTag;
            int speed = esfMeas.Data[SensorDataType.SPEED]; // mm/s
            if (_firstTime)
            {
                _firstTime = false;
            }
            else
            {
                ComputeQuantization(speed);
                ComputeRefreshPeriod(timetag, speed);
            }
            ComputeDeadband(speed);
            ComputeEstRespTime(timetag);

            _lastSpeed = speed;
        }

        public override void Close()
        {
            if (!_firstTime)
            {
                _metadata.PutProperty(PROP_KEY_DEAD_BAND_MMPS, _deadBand.ToString());
                // Math.Round rounds ties to even and the "0" format drops decimals, so 278 mm/s is
                // written as "1".
                _metadata.PutProperty(PROP_KEY_DEAD_BAND_KPH, Math.Round(_deadBand * MMPS_TO_KMH).ToString("0"));
                _metadata.PutProperty(PROP_KEY_QUANTIZATION_MMPS, _quantization.ToString());
                _metadata.PutProperty(PROP_KEY_QUANTIZATION_KPH, Math.Round(_quantization * MMPS_TO_KMH).ToString("0"));
                // This stays 0 unless at least two speed changes with a positive gap between them
                // were seen.
                _metadata.PutProperty(PROP_KEY_MAX_REFRESH_RATE, FormatDouble(_maxRefreshRate));
                _metadata.PutProperty(PROP_KEY_MIN_REFRESH_PERIOD_MS, _minRefreshPeriod.ToString());
                _metadata.PutProperty(PROP_KEY_EST_QUERY_RESP_TIME_MIN, FormatDouble(_statsEstRespTime.Min));
                _metadata.PutProperty(PROP_KEY_EST_QUERY_RESP_TIME_MAX, FormatDouble(_statsEstRespTime.Max));
                _metadata.PutProperty(PROP_KEY_EST_QUERY_RESP_TIME_AVG, FormatDouble(_statsEstRespTime.Average));
                _metadata.PutProperty(PROP_KEY_EST_QUERY_RESP_TIME_STD_DEV, FormatDouble(_statsEstRespTime.StdDev));
            }
            base.Close();
        }

        private void ComputeQuantization(int speed)
        {
            // The step is absolute, so rises and falls count alike. Equal consecutive speeds are
            // ignored.
            int deltaSpeed = Math.Abs(_lastSpeed - speed);
            if (deltaSpeed > 0 && deltaSpeed < _quantization)
            {
                _quantization = (UInt32)deltaSpeed;
            }
        }

        private void ComputeRefreshPeriod(UInt32 timetag, int speed)
        {
            if (_lastSpeed != speed)
            {
                // The first change has no earlier change to measure from, so it only sets the
                // reference time below.
                if (_firstSpeedChange)
                    _firstSpeedChange = false;
                else
                {
                    // Example: changes at 100, 300 and 350 ms give gaps of 200 and 50. The minimum
                    // is 50 ms, so the maximum rate is 1000 / 50 = 20 Hz.
                    UInt32 deltaTimetag = timetag - _timetagLastSpeedChange;
                    if (deltaTimetag > 0 && deltaTimetag < _minRefreshPeriod)
                    {
                        _minRefreshPeriod = deltaTimetag;
                        _maxRefreshRate = 1000.0 / _minRefreshPeriod; // Hz
                    }
                }
                // The reference moves on every change, so each gap is measured between consecutive
                // changes.
                _timetagLastSpeedChange = timetag;
            }
        }

        private void ComputeEstRespTime(UInt32 timetag)
        {
            // Example: with the 100 ms default, a time tag of 1234 gives 34.
            UInt32 estRespTime = timetag % Obd2QueryPeriodMillis;
            _statsEstRespTime.Update(estRespTime);
        }

        private string FormatDouble(double? value)
        {
            // A null value becomes a null property rather than an empty string.
            if (value == null)
                return null;
            return value?.ToString("0.0");
        }

        private void ComputeDeadband(int speed)
        {
            // Zero and negative speeds are ignored, so standstill never sets the dead band.
            if (speed > 0 && speed < _deadBand)
            {
                _deadBand = (UInt32)speed;
            }
        }
    }
}
