/*
 * Measures sensor calibration in a recording with a three-state machine driven by setup-status,
 * odometer-statistics and GPS-statistics records. A setup status other than done starts tracking,
 * and the next odometer record sets the time and distance baseline. Later odometer and GPS records
 * then collect speed statistics, stationary time, driven distance and the time to a stable 3D+DR
 * fix, until a setup status of done ends the calibration. Only the first completed calibration
 * stores its time and speed figures, but every completion is counted. Close writes the results
 * into the metadata properties.
 */
using RecordingAnalyzer.Core;
using RecordingAnalyzer.NavDiag.Data;
using System;
using System.Linq;

namespace RecordingAnalyzer.NavDiag.Processor
{
    internal class CalibPerfReporter : BaseNavDiagProcessor
    {
        /// <summary>
        /// The states cycle from START to INIT_ODO on a not-done setup status, from INIT_ODO to END
        /// on the first odometer record, and from END back to START on a done setup status.
        /// </summary>
        private enum States
        {
            WAITING_FOR_START_OF_CALIB,
            WAITING_FOR_INIT_ODO_STATUS,
            WAITING_FOR_END_OF_CALIB
        }

        private const uint SETUP_ODO_CALIB_IN_PROGRESS = 2;
        private const uint SETUP_DONE = 99;

        /*
         * MMPS is mm per sec.
         * 1 mm/s = 3600 mm/hr = 3600 / 1000000 km/hr = 0.0036 km/hr
         */
        private const double MMPS_TO_KPH = 0.0036;

        /// <summary>
        /// The GPS fix value treated as 3D+DR when timing fix stabilization.
        /// </summary>
        private const uint FIX_TYPE_3D_DR = 4;


        /// <summary>
        /// An increase in gps_distance_m between odometer records of this many metres or more is
        /// treated as a jump and not added to the distance.
        /// </summary>
        public uint DeltaDistanceThresholdM { get; private set; } = 1000;
        /// <summary>
        /// A 3D+DR fix counts only once it is seen at or after this many seconds past the last
        /// reset of the target time, with no other fix value in between.
        /// </summary>
        public double GpsFixTypeStablizationTimeSec { get; set; } = 5;

        private const string PROP_KEY_NBR_CALIB_DETECTED = "calibration_count";
        private const string PROP_KEY_TIME_TO_FIRST_CALIB = "first_calibration_time";
        private const string PROP_KEY_TIME_TO_FIRST_CALIB_SEC = "first_calibration_time_sec";
        private const string PROP_KEY_DIST_TO_FIRST_CALIB = "first_calibration_distance";
        private const string PROP_KEY_DIST_TO_FIRST_CALIB_M = "first_calibration_distance_m";
        private const string PROP_KEY_STATIONARY_SEC = "first_calibration_stationary_sec";
        private const string PROP_KEY_TIME_TO_3D_DR = "first_calibration_fix_type_3d_plus_dr_time";
        private const string PROP_KEY_TIME_TO_3D_DR_SEC = "first_calibration_fix_type_3d_plus_dr_time_sec";
        private const string PROP_KEY_GPS_SPEED_KPH_MIN = "first_calibration_gps_speed_kph.min";
        private const string PROP_KEY_GPS_SPEED_KPH_MAX = "first_calibration_gps_speed_kph.max";
        private const string PROP_KEY_GPS_SPEED_KPH_AVG = "first_calibration_gps_speed_kph.avg";
        private const string PROP_KEY_GPS_SPEED_KPH_STD_DEV = "first_calibration_gps_speed_kph.std_dev";

        private States _currState;
        private int _nbrCalibs;
        private double _firstCalibTimeSec;
        private uint _firstCalibDistanceM;
        private double? _firstCalibMinGpsSpeedMMPS; // in mm/s
        private double? _firstCalibMaxGpsSpeedMMPS;
        private double? _firstCalibAvgGpsSpeedMMPS;
        private double? _firstCalibStdDevGpsSpeedMMPS;
        /// <summary>
        /// Reset only when a calibration starts, then fed every GPS speed from odometer records
        /// during WAITING_FOR_END_OF_CALIB. Its min, max, average and standard deviation are copied
        /// when the first calibration ends.
        /// </summary>
        private readonly StatsKeeperDouble _statsGpsSpeedMMPS = new StatsKeeperDouble();
        private double _initElapsedTime;
        private double _lastElapsedTime;
        /// <summary>
        /// The previous gps_distance_m reading. Deltas are taken against it, and it is replaced on
        /// every reading, even when the delta is not added.
        /// </summary>
        private uint _lastGpsDistanceM;
        private bool _wasStationary;
        private double _sumStationaryTimeSec;
        /// <summary>
        /// The elapsed time that a 3D+DR fix must reach; it is pushed forward by the stabilization
        /// time whenever another fix value is seen.
        /// </summary>
        private double _targetFixTypeStablizedTime;
        /// <summary>
        /// Set once the 3D+DR time is recorded, so that later GPS records leave it unchanged until
        /// the next baseline odometer record.
        /// </summary>
        private bool _ignoreFixType;
        private double? _firstCalibFixType3dPlusDrTimeSec; // Time in sec from the initial odometer status to the first time when the GPS fix type becomes 0x04 (3D+DR).

        /// <summary>
        /// Clears the state and the first-calibration results. The distance total is reset only
        /// here, while stationary time and the fix-time fields are reset by the first calibration's
        /// baseline odometer record.
        /// </summary>
        public override void Initialize(Properties metadata, BaseProcessContext procCtxt)
        {
            base.Initialize(metadata, procCtxt);
            _currState = States.WAITING_FOR_START_OF_CALIB;
            _nbrCalibs = 0;
            _firstCalibTimeSec = 0;
            _firstCalibDistanceM = 0;
            _firstCalibMinGpsSpeedMMPS = null;
            _firstCalibMaxGpsSpeedMMPS = null;
            _firstCalibAvgGpsSpeedMMPS = null;
            _firstCalibStdDevGpsSpeedMMPS = null;
        }

        /// <summary>
        /// Records of any other type are ignored. GPS statistics are used only while waiting for
        /// the end of calibration and fall through to break in the other states.
        /// </summary>
        public override void Process()
        {
            SetupStatus setupStatusData = _procCtxt.ParsedRecord as SetupStatus;
            OdometerStats odoStatsData = _procCtxt.ParsedRecord as OdometerStats;
            GpsStats gpsStatsData = _procCtxt.ParsedRecord as GpsStats;
            if (setupStatusData == null && odoStatsData == null && gpsStatsData == null)
            {
                return;
            }

            switch (_currState)
            {
                case States.WAITING_FOR_START_OF_CALIB:
                    if (setupStatusData != null)
                    {
                        Process_WHILE_WAITING_FOR_START_OF_CALIB(setupStatusData);
                        return;
                    }
                    if (odoStatsData != null)
                    {
                        Process_WHILE_WAITING_FOR_START_OF_CALIB(odoStatsData);
                        return;
                    }
                    break;
                case States.WAITING_FOR_INIT_ODO_STATUS:
                    if (setupStatusData != null)
                    {
                        Process_WHILE_WAITING_FOR_INIT_ODO_STATUS(setupStatusData);
                        return;
                    }
                    if (odoStatsData != null)
                    {
                        Process_WHILE_WAITING_FOR_INIT_ODO_STATUS(_procCtxt.ElapsedTimeInSec, odoStatsData);
                        return;
                    }
                    break;
                case States.WAITING_FOR_END_OF_CALIB:
                    if (setupStatusData != null)
                    {
                        Process_WHILE_WAITING_FOR_END_OF_CALIB(setupStatusData);
                        return;
                    }
                    if (odoStatsData != null)
                    {
                        Process_WHILE_WAITING_FOR_END_OF_CALIB(_procCtxt.ElapsedTimeInSec, odoStatsData);
                        return;
                    }
                    if (gpsStatsData != null)
                    {
                        Process_WHILE_WAITING_FOR_END_OF_CALIB(_procCtxt.ElapsedTimeInSec, gpsStatsData);
                        return;
                    }
                    break;
                default:
                    throw new Exception("Internal error: unhandled state: " + _currState);
            }
        }

        /// <summary>
        /// The values stay null when no calibration completed, so those properties are written as
        /// null while calibration_count is always written. With at least one calibration, times and
        /// stationary seconds are rounded to whole seconds and speeds are formatted as km/h.
        /// </summary>
        public override void Close()
        {
            String firstCalibTimeFormatted = null;
            String firstCalibTimeSec = null;
            String firstCalibDistanceFormatted = null;
            String firstCalibDistanceM = null;
            String firstCalibStationarySec = null;
            String firstCalibSpeedMinFormatted = null;
            String firstCalibSpeedMaxFormatted = null;
            String firstCalibSpeedAvgFormatted = null;
            String firstCalibSpeedStdDev = null;
            String firstCalibFixType3dPlusDrTimeFormatted = null;
            String firstCalibFixType3dPlusDrTimeSec = null;
            if (_nbrCalibs >= 1)
            {
                firstCalibTimeFormatted = Util.FormatElapsedTime(_firstCalibTimeSec);
                firstCalibTimeSec = _firstCalibTimeSec.ToString("0");
                firstCalibStationarySec = _sumStationaryTimeSec.ToString("0");
                firstCalibDistanceFormatted = Util.FormatDistance(_firstCalibDistanceM);
                firstCalibDistanceM = _firstCalibDistanceM.ToString();
                firstCalibSpeedMinFormatted = FormatKph(_firstCalibMinGpsSpeedMMPS);
                firstCalibSpeedMaxFormatted = FormatKph(_firstCalibMaxGpsSpeedMMPS);
                firstCalibSpeedAvgFormatted = FormatKph(_firstCalibAvgGpsSpeedMMPS);
                firstCalibSpeedStdDev = FormatKph(_firstCalibStdDevGpsSpeedMMPS);
                // The 3D+DR time stays null if no stable 3D+DR fix was seen after the baseline.
                firstCalibFixType3dPlusDrTimeFormatted = _firstCalibFixType3dPlusDrTimeSec != null ? Util.FormatElapsedTime((double)_firstCalibFixType3dPlusDrTimeSec) : null;
                firstCalibFixType3dPlusDrTimeSec = _firstCalibFixType3dPlusDrTimeSec?.ToString("0");
            }

            _metadata.PutProperty(PROP_KEY_NBR_CALIB_DETECTED, _nbrCalibs.ToString());
            _metadata.PutProperty(PROP_KEY_TIME_TO_FIRST_CALIB, firstCalibTimeFormatted);
            _metadata.PutProperty(PROP_KEY_TIME_TO_FIRST_CALIB_SEC, firstCalibTimeSec);
            _metadata.PutProperty(PROP_KEY_DIST_TO_FIRST_CALIB, firstCalibDistanceFormatted);
            _metadata.PutProperty(PROP_KEY_DIST_TO_FIRST_CALIB_M, firstCalibDistanceM);
            _metadata.PutProperty(PROP_KEY_STATIONARY_SEC, firstCalibStationarySec);
            _metadata.PutProperty(PROP_KEY_TIME_TO_3D_DR, firstCalibFixType3dPlusDrTimeFormatted);
            _metadata.PutProperty(PROP_KEY_TIME_TO_3D_DR_SEC, firstCalibFixType3dPlusDrTimeSec);
            _metadata.PutProperty(PROP_KEY_GPS_SPEED_KPH_MIN, firstCalibSpeedMinFormatted);
            _metadata.PutProperty(PROP_KEY_GPS_SPEED_KPH_MAX, firstCalibSpeedMaxFormatted);
            _metadata.PutProperty(PROP_KEY_GPS_SPEED_KPH_AVG, firstCalibSpeedAvgFormatted);
            _metadata.PutProperty(PROP_KEY_GPS_SPEED_KPH_STD_DEV, firstCalibSpeedStdDev);

            base.Close();
        }

        /// <summary>
        /// Converts mm/s to km/h with one decimal and passes null through; e.g. 10000 mm/s * 0.0036
        /// = 36.0.
        /// </summary>
        private String FormatKph(double? speedMMPS)
        {
            return speedMMPS != null ? ((double)speedMMPS * MMPS_TO_KPH).ToString("0.0") : null;
        }

        private void SetState(States nextState)
        {
            _currState = nextState;
        }

        private void Process_WHILE_WAITING_FOR_START_OF_CALIB(SetupStatus data)
        {
            // Any setup state other than done starts a calibration; the speed statistics are
            // cleared here so they cover only this calibration.
            if (data.SetupState != SETUP_DONE)
            {
                _statsGpsSpeedMMPS.Reset();
                SetState(States.WAITING_FOR_INIT_ODO_STATUS);
            }
        }

        private void Process_WHILE_WAITING_FOR_START_OF_CALIB(OdometerStats data)
        {
            // Nothing to do
        }

        private void Process_WHILE_WAITING_FOR_INIT_ODO_STATUS(SetupStatus data)
        {
            // Invalid input. Ignore it.
        }

        /// <summary>
        /// Sets the baseline. The start and last times both take this record's elapsed time, and
        /// the distance takes gps_distance_m, or 0 when it is absent. The 3D+DR target becomes now
        /// plus the stabilization time, e.g. 100 s + 5 s = 105 s.
        /// </summary>
        private void Process_WHILE_WAITING_FOR_INIT_ODO_STATUS(double elapsedTimeInSec, OdometerStats data)
        {
            _initElapsedTime = _lastElapsedTime = elapsedTimeInSec;
            _lastGpsDistanceM = data.gps_distance_m ?? 0;

            if (_nbrCalibs == 0)
            {
                _sumStationaryTimeSec = 0;
            }
            _wasStationary = false;
            if (data.speed_mm_sec_gps != null)
            {
                _wasStationary = data.speed_mm_sec_gps > 0;
            }

            if (_nbrCalibs == 0)
            {
                _firstCalibFixType3dPlusDrTimeSec = null;
            }
            _targetFixTypeStablizedTime = elapsedTimeInSec + GpsFixTypeStablizationTimeSec;
            _ignoreFixType = false;

            SetState(States.WAITING_FOR_END_OF_CALIB);
        }

        private void Process_WHILE_WAITING_FOR_END_OF_CALIB(SetupStatus data)
        {
            if (data.SetupState == SETUP_DONE)
            {
                if (_nbrCalibs == 0)
                {
                    // The time runs from the baseline odometer record to the last odometer record
                    // seen, not to this setup record; e.g. a baseline at 100 s and a last odometer
                    // record at 460 s give 360 s.
                    _firstCalibTimeSec = _lastElapsedTime - _initElapsedTime;
                    _firstCalibMinGpsSpeedMMPS = _statsGpsSpeedMMPS.Min;
                    _firstCalibMaxGpsSpeedMMPS = _statsGpsSpeedMMPS.Max;
                    _firstCalibAvgGpsSpeedMMPS = _statsGpsSpeedMMPS.Average;
                    _firstCalibStdDevGpsSpeedMMPS = _statsGpsSpeedMMPS.StdDev;
                }
                // Counted on every done status reached from this state, so later calibrations
                // raise the count without changing the stored first-calibration values.
                _nbrCalibs++;
                SetState(States.WAITING_FOR_START_OF_CALIB);
            }
        }

        private void Process_WHILE_WAITING_FOR_END_OF_CALIB(double elapsedTimeInSec, OdometerStats data)
        {
            if (data.speed_mm_sec_gps != null)
            {
                _statsGpsSpeedMMPS.Update((uint)data.speed_mm_sec_gps);

                // During the first calibration, whenever the current speed is 0, stationary time adds
                // the gap since the previous odometer record; e.g. previous 10 s and now 12 s at 0 mm/s adds 2 s.
                if (data.speed_mm_sec_gps == 0 && _nbrCalibs == 0)
                {
                    _sumStationaryTimeSec += elapsedTimeInSec - _lastElapsedTime;
                }
                _wasStationary = data.speed_mm_sec_gps == 0;
            }

            // Updated on every odometer record, even one without a speed, so it marks the last
            // odometer time used for the calibration duration.
            _lastElapsedTime = elapsedTimeInSec;

            if (data.gps_distance_m != null)
            {
                uint gpsDistance = (uint)data.gps_distance_m;
                // Only increases are summed. E.g. last 500 m then 650 m adds 150 m, while 500 m
                // then 2000 m (a delta of 1500, at least 1000) adds nothing. A lower reading also
                // adds nothing but becomes the new baseline.
                if (gpsDistance > _lastGpsDistanceM)
                {
                    uint deltaGpsDistanceM = gpsDistance - _lastGpsDistanceM;
                    if (deltaGpsDistanceM < DeltaDistanceThresholdM && _nbrCalibs == 0)
                    {
                        _firstCalibDistanceM += deltaGpsDistanceM;
                    }
                }
                _lastGpsDistanceM = gpsDistance;
            }
        }

        /// <summary>
        /// Records the elapsed time to a stable 3D+DR fix at most once, in the first calibration,
        /// measured from its baseline odometer record.
        /// </summary>
        private void Process_WHILE_WAITING_FOR_END_OF_CALIB(double elapsedTimeInSec, GpsStats data)
        {
            if (!_ignoreFixType)
            {
                if (data.gps_pvt_fix != null)
                {
                    // Trace with a baseline at 100 s and 5 s stabilization: fix 4 at 103 s is too
                    // early; fix 3 at 104 s moves the target to 109 s; fix 4 at 110 s records 10
                    // s. Records without a fix value change nothing.
                    if (data.gps_pvt_fix == FIX_TYPE_3D_DR)
                    {
                        if (elapsedTimeInSec >= _targetFixTypeStablizedTime)
                        {
                            _ignoreFixType = true;
                            if (_nbrCalibs == 0)
                            {
                                _firstCalibFixType3dPlusDrTimeSec = elapsedTimeInSec - _initElapsedTime;
                            }
                        }
                    }
                    else
                    {
                        _targetFixTypeStablizedTime = elapsedTimeInSec + GpsFixTypeStablizationTimeSec;
                    }
                }
            }
        }
    }
}
