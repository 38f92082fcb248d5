/*
 * Decodes the GPS and inertial-sensor status report, a positional array of strings, into fields,
 * and turns them into display texts, indicator states, percentages and a one-line summary. Each
 * report goes through BeforeParse, which resets the per-report fields to defaults, then Parse,
 * which fills them by index and reads the optional trailing fields only when the array is long
 * enough. Codes become texts and indicator states through small lookup dictionaries read by
 * GetFromDictionnary, while the IMU master state combines four 2-bit sensor codes. The uptime text
 * and its reset count persist across reports so that a drop in uptime can be counted. Public
 * getters lock the instance before reading fields.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using NavigationDiagnostics.Infrastructure;

namespace NavigationDiagnostics.Models
{
    public class GpsDiagnosticsModel : INavigationField
    {
        /// <summary>
        /// Four sensors at two bits each fill the low eight bits of the packed sensor-status field.
        /// </summary>
        private const int maxIMUSensors = 4;
        /// <summary>
        /// The values match the keys of m_imuSensorStateText and m_imuSensorStateIndicators, so a
        /// status cast to byte looks up its text and indicator directly.
        /// </summary>
        private enum IMUSensorStatusType : byte { imuSensorNotPresent = 0, imuSensorNormal = 1, imuSensorFailure = 2, imuSensorNotResponding = 3 };

        private int m_gpsFlags = 0;
        private int m_imuAutoAlignErrors = 0;
        private uint m_imuAutoAlignYaw = 0;
        private short m_imuAutoAlignPitch = 0;
        private short m_imuAutoAlignRoll = 0;
        private uint m_imuCfgAlignYaw = 0;
        private short m_imuCfgAlignPitch = 0;
        private short m_imuCfgAlignRoll = 0;
        /// <summary>
        /// Starts at int.MaxValue so that before the first report the fix reads "Not available"
        /// with an Unavailable indicator; BeforeParse later sets it to 0 instead.
        /// </summary>
        private int m_gpsFix = int.MaxValue;
        private int m_antennaState = 0;
        private int m_spoofingState = 0;
        private int m_jammingState = 0;
        private int m_numberOfSatellites = 0;
        private int m_noise = 0;
        private int m_agc = 0;
        private int m_jammingLevel = 0;
        /// <summary>
        /// Like m_gpsFix, these start at int.MaxValue so the first display reads "Unknown" and
        /// "Off" until a report arrives.
        /// </summary>
        private int m_fusionState = int.MaxValue;
        private int m_imuAutoAlignState = int.MaxValue;
        private int m_lastVehicleSpeed = 0;
        private readonly IMUSensorStatusType[] m_imuSensorStatus = new IMUSensorStatusType[maxIMUSensors];
        /// <summary>
        /// The last uptime text seen. BeforeParse does not clear it, so Parse can compare each new
        /// uptime with the previous report's value to count resets.
        /// </summary>
        private String m_uptimeCounter = null;
        private int m_UbxMessages = 0;
        private int m_SoSCreationAck = 0;
        private int m_SoSCreationNack = 0;
        private int m_SoSRestoreUnknown = 0;
        private int m_SoSRestoreFailed = 0;
        private int m_SoSRestoreRestored = 0;
        private int m_SoSRestoreNoBackup = 0;
        private int m_uptimeCounterResetCount = 0;

        /// <summary>
        /// Null until a report carries the sensor-status field. GetSensorsMasterState uses only
        /// whether it is null; the per-sensor codes are in m_imuSensorStatus.
        /// </summary>
        private int? m_imuSensorStates = null;

        public bool Enabled { get; } = true;

        private readonly Dictionary<int, string> m_spoofingTextDictionary = new Dictionary<int, string> { { 0, "Unknown" }, { 1, "No spoofing" }, { 2, "Spoofing" }, { 3, "Multiple" } };

        private readonly Dictionary<int, IndicatorState> m_spoofingStateDictionnary = new Dictionary<int, IndicatorState> { { 0, IndicatorState.Unavailable }, { 1, IndicatorState.Good }, { 2, IndicatorState.Warning }, { 3, IndicatorState.Warning } };

        private readonly Dictionary<int, IndicatorState> m_jammingStateDictionary = new Dictionary<int, IndicatorState> { { 0, IndicatorState.Unavailable }, { 1, IndicatorState.Good }, { 2, IndicatorState.Fair }, { 3, IndicatorState.Warning } };

        private static readonly Dictionary<int, string> m_jammingTextDictionary = new Dictionary<int, string> { { 0, "Unknown/No Antenna" }, { 1, "OK" }, { 2, "Warning" }, { 3, "Critical" } };

        private readonly Dictionary<int, IndicatorState> m_antennaStateDictionnary = new Dictionary<int, IndicatorState> { { 0, IndicatorState.Unavailable }, { 1, IndicatorState.Good }, { 2, IndicatorState.Warning }, { 3, IndicatorState.Warning } };

        private static readonly Dictionary<int, string> m_antennaStateText = new Dictionary<int, string> { { 0, "Unknown" }, { 1, "Normal" }, { 2, "Cooldown" }, { 3, "Short circuit" } };

        /// <summary>
        /// int.MaxValue is the key for the "no value" state. Codes missing from a table fall back
        /// to default values in GetFromDictionnary.
        /// </summary>
        private readonly Dictionary<int, IndicatorState> m_positionFixStateDictionary = new Dictionary<int, IndicatorState> { { 0, IndicatorState.Warning }, { 1, IndicatorState.Fair }, { 2, IndicatorState.Fair }, { 3, IndicatorState.Good }, { 4, IndicatorState.Good }, { 5, IndicatorState.Fair }, { int.MaxValue, IndicatorState.Unavailable } };

        private static readonly Dictionary<int, string> m_positionFixTextDictionary = new Dictionary<int, string> { { 0, "No fix" }, { 1, "DR only" }, { 2, "2D" }, { 3, "3D" }, { 4, "GPS+DR" }, { 5, "Time only fix" }, { int.MaxValue, "Not available" } };

        private static readonly Dictionary<int, string> m_gnssFixTextDictionary = new Dictionary<int, string> { { 0, "" }, { 1, "/DGNSS" }, { int.MaxValue, "" } };

        /// <summary>
        /// Empty texts make a suffix vanish. Carrier code 3 has no entry and yields null, which the
        /// concatenation in PositionFixText treats as empty.
        /// </summary>
        private static readonly Dictionary<int, string> m_gnssCarrierSolutionDictionary = new Dictionary<int, string> { { 0, "" }, { 1, "/FLOAT" }, { 2, "/FIXED" }, { int.MaxValue, "" } };

        private static readonly Dictionary<int, string> m_fusionStateText = new Dictionary<int, string> { { 0, "Initializing" }, { 1, "Operational" }, { 2, "Temporarily suspended" }, { 3, "Permanently disabled" }, { int.MaxValue, "Unknown" } };

        private readonly Dictionary<int, IndicatorState> m_fusionStateDictionary = new Dictionary<int, IndicatorState> { { 0, IndicatorState.Fair }, { 1, IndicatorState.Good }, { 2, IndicatorState.Fair }, { 3, IndicatorState.Warning }, { int.MaxValue, IndicatorState.Unavailable } };

        private static readonly Dictionary<int, string> m_imuAutoAlignStateText = new Dictionary<int, string> { { 0, "Fixed angles used" }, { 1, "Roll/pitch alignment" }, { 2, "Roll/pitch/yaw alignment" }, { 3, "Coarsely aligned" }, { 4, "Finely aligned" }, { int.MaxValue, "Off" } };

        private readonly Dictionary<int, IndicatorState> m_imuAutoAlignStateDictionary = new Dictionary<int, IndicatorState> { { 0, IndicatorState.Unavailable }, { 1, IndicatorState.Fair }, { 2, IndicatorState.Fair }, { 3, IndicatorState.Good }, { 4, IndicatorState.Good }, { int.MaxValue, IndicatorState.Unavailable } };

        /// <summary>
        /// Keys here are bit positions read by GetTextFromBitmapDictionnary, not codes.
        /// </summary>
        private readonly Dictionary<int, string> m_imuAutoAlignErrorsText = new Dictionary<int, string>{ { 0, "Tilt error" }, { 1, "Yaw error" }, { 2, "Gimbal lock" } };

        private static readonly Dictionary<int, string> m_imuSensorStateText = new Dictionary<int, string> { { 0, "Not present" }, { 1, "Normal" }, { 2, "Error" }, { 3, "Not responding" } };

        private readonly Dictionary<int, IndicatorState> m_imuSensorStateIndicators = new Dictionary<int, IndicatorState> { { 0, IndicatorState.Unavailable }, { 1, IndicatorState.Good }, { 2, IndicatorState.Warning }, { 3, IndicatorState.Warning } };

        public int NumberOfSatellites
        {
            get
            {
                lock (this)
                {
                    return m_numberOfSatellites;
                }
            }
        }

        public IndicatorState NumberSatellitesState
        {
            get
            {
                lock (this)
                {
                    // 0 satellites gives Unavailable, 1 to 4 gives Warning, and 5 or more gives
                    // Good.
                    return m_numberOfSatellites == 0 ? IndicatorState.Unavailable : m_numberOfSatellites >= 5 ? IndicatorState.Good : IndicatorState.Warning;
                }
            }
        }

        public int JammingLevel
        {
            get
            {
                lock (this)
                {
                    return m_jammingLevel;
                }
            }
        }

        public string JammingPercent
        {
            get
            {
                // Integer division truncates: a level of 128 gives 12800 / 255 = 50, shown as
                // "50%". Each percent property takes the lock through its raw-value property.
                return string.Format("{0}%", JammingLevel * 100 / JammingMaximum);
            }
        }

        public int Noise
        {
            get
            {
                lock (this)
                {
                    return m_noise;
                }
            }
        }

        public string NoisePercent
        {
            get
            {
                // For example, noise 50 gives 5000 / 200 = 25, shown as "25%".
                return string.Format("{0}%", Noise * 100 / NoiseMaximum);
            }
        }

        public int Agc
        {
            get
            {
                lock (this)
                {
                    return m_agc;
                }
            }
        }

        public string AgcPercent
        {
            get
            {
                // For example, an AGC of 4096 gives 409600 / 8191 = 50 after truncation, shown as
                // "50%".
                return string.Format("{0}%", Agc * 100 / AgcMaximum);
            }
        }

        public IndicatorState PositionFixState
        {
            get
            {
                lock (this)
                {
                    return GetFromDictionnary(m_gpsFix, m_positionFixStateDictionary);
                }
            }
        }

        public string PositionFixText
        {
            get
            {
                lock (this)
                {
                    // Joins the fix text with two suffixes from m_gpsFlags: bit 1 selects
                    // "/DGNSS", and bits 6 and 7 select the carrier solution. For example, fix 3
                    // with flags 0x82 gives "3D" + "/DGNSS" + "/FIXED" = "3D/DGNSS/FIXED".
                    return GetTextGpsFix(m_gpsFix) + GetTextGnssFix((m_gpsFlags>>1) & 0x01) + GetTextCarrierSolution((m_gpsFlags>>6) & 0x03);
                }
            }
        }

        /// <summary>
        /// Static, so a raw code can be turned into text without an instance; an unknown code
        /// returns null.
        /// </summary>
        public static string GetTextGpsFix(int gpsFix)
        {
            return GetFromDictionnary(gpsFix, m_positionFixTextDictionary);
        }

        public static string GetTextGnssFix(int gnssFix)
        {
            return GetFromDictionnary(gnssFix, m_gnssFixTextDictionary);
        }

        public static string GetTextCarrierSolution(int carrierSolution)
        {
            return GetFromDictionnary(carrierSolution, m_gnssCarrierSolutionDictionary);
        }

        public IndicatorState IMUSensorsState
        {
            get
            {
                lock (this)
                {
                    // The combined state goes through the same table as a single sensor, so the
                    // overall indicator and text match the per-sensor ones.
                    return (GetFromDictionnary(GetSensorsMasterState(m_imuSensorStates), m_imuSensorStateIndicators));
                }
            }
        }

        public string IMUSensorsStateText
        {
            get
            {
                lock (this)
                {
                    return GetFromDictionnary(GetSensorsMasterState(m_imuSensorStates), m_imuSensorStateText);
                }
            }
        }

        /// <summary>
        /// Reduces the four per-sensor codes to one code, with Failure ranked above NotResponding
        /// and NotResponding above Normal. A null argument means the field was absent and yields
        /// NotPresent. A present field whose sensors are all NotPresent yields NotResponding. For
        /// example, packed value 0x25 gives sensors 1, 1, 2, 0 and so Failure, shown as "Error"
        /// with a Warning indicator.
        /// </summary>
        private int GetSensorsMasterState(int? imuSensorsState)
        {
            bool noneFound = false;
            bool goodFound = false;
            bool warningFound = false;
            bool notRespondingFound = false;

            IMUSensorStatusType SensorsMasterState = IMUSensorStatusType.imuSensorNotPresent;

            if (imuSensorsState == null)
            {
                // sensors state is not available -> all sensors will be marked as not present
                noneFound = true;
            }
            else
            {
                // Reads m_imuSensorStatus as filled by Parse; the argument serves only to tell
                // whether the field was present.
                for (int imuSensorNumber = 0; imuSensorNumber < maxIMUSensors; imuSensorNumber++)
                {
                    switch (m_imuSensorStatus[imuSensorNumber])
                    {
                        case IMUSensorStatusType.imuSensorNotPresent:
                            break;
                        case IMUSensorStatusType.imuSensorFailure:
                            warningFound = true;
                            break;
                        case IMUSensorStatusType.imuSensorNormal:
                            goodFound = true;
                            break;
                        case IMUSensorStatusType.imuSensorNotResponding:
                            notRespondingFound = true;
                            break;
                    }
                }
            }

            if (noneFound)
                SensorsMasterState = IMUSensorStatusType.imuSensorNotPresent; // state not available -> sensors are not present
            else if (warningFound)
                SensorsMasterState = IMUSensorStatusType.imuSensorFailure; // at least one warning -> sensors are in warning state
            else if (notRespondingFound)
                SensorsMasterState = IMUSensorStatusType.imuSensorNotResponding; // at least one not responding -> sensors are not responding
            else if (goodFound)
                SensorsMasterState = IMUSensorStatusType.imuSensorNormal; // no warning but at least one good -> sensors are green
            else
                SensorsMasterState = IMUSensorStatusType.imuSensorNotResponding; // no sensor present -> sensors are not responding

            return (byte)SensorsMasterState;
        }

        public IndicatorState AntennaState
        {
            get
            {
                lock (this)
                {
                    return GetFromDictionnary(m_antennaState, m_antennaStateDictionnary);
                }
            }
        }

        public string AntennaStateText
        {
            get
            {
                lock (this)
                {
                    return GetTextAntennaState(m_antennaState);
                }
            }
        }

        public static string GetTextAntennaState(int antennaState)
        {
            return GetFromDictionnary(antennaState, m_antennaStateText);
        }

        public IndicatorState SpoofingState
        {
            get
            {
                lock (this)
                {
                    return GetFromDictionnary(m_spoofingState, m_spoofingStateDictionnary);
                }
            }
        }

        public string SpoofingStateText
        {
            get
            {
                lock (this)
                {
                    return GetFromDictionnary(m_spoofingState, m_spoofingTextDictionary);
                }
            }
        }

        public IndicatorState JammingState
        {
            get
            {
                lock (this)
                {
                    return GetFromDictionnary(m_jammingState, m_jammingStateDictionary);
                }
            }
        }

        public string JammingStateText
        {
            get
            {
                lock (this)
                {
                    return GetTextJammingState(m_jammingState);
                }
            }
        }

        public static string GetTextJammingState(int jammingState)
        {
            return GetFromDictionnary(jammingState, m_jammingTextDictionary);
        }

        public IndicatorState FusionState
        {
            get
            {
                lock (this)
                {
                    return GetFromDictionnary(m_fusionState, m_fusionStateDictionary);
                }
            }
        }

        public string FusionStateText
        {
            get
            {
                lock (this)
                {
                    return GetTextFusionState(m_fusionState);
                }
            }
        }

        public static string GetTextFusionState(int fusionState)
        {
            return GetFromDictionnary(fusionState, m_fusionStateText);
        }

        public IndicatorState ImuAutoAlignState
        {
            get
            {
                lock (this)
                {
                    return GetFromDictionnary(m_imuAutoAlignState, m_imuAutoAlignStateDictionary);
                }
            }
        }

        public string ImuAutoAlignStateText
        {
            get
            {
                lock (this)
                {
                    return GetTextImuAutoAlignState(m_imuAutoAlignState);
                }
            }
        }

        public string ImuAutoAlignYaw
        {
            get
            {
                lock (this)
                {
                    // The raw value is divided by 100, so 9000 becomes "90"; ToString uses the
                    // current culture's decimal separator.
                    double yaw = (m_imuAutoAlignYaw / 100.0);
                    return yaw.ToString();
                }
            }
        }

        public string ImuAutoAlignPitch
        {
            get
            {
                lock (this)
                {
                    // Pitch and roll are signed 16-bit values, so hex "FF9C" from Parse is -100
                    // and prints "-1".
                    double pitch = (m_imuAutoAlignPitch / 100.0);
                    return pitch.ToString();
                }
            }
        }

        public string ImuAutoAlignRoll
        {
            get
            {
                lock (this)
                {
                    double roll = (m_imuAutoAlignRoll / 100.0);
                    return roll.ToString();
                }
            }
        }

        public static string GetTextImuAutoAlignState(int imuAutoAlignState)
        {
            return GetFromDictionnary(imuAutoAlignState, m_imuAutoAlignStateText);
        }

        public IndicatorState IMUSensorState_1
        {
            get
            {
                lock (this)
                {
                    // Sensor n (1 to 4) reads element n-1 of m_imuSensorStatus, which Parse took
                    // from bits 2(n-1) and 2(n-1)+1 of the packed field.
                    return GetFromDictionnary((byte)m_imuSensorStatus[0], m_imuSensorStateIndicators);
                }
            }
        }

        public string IMUSensorStateText_1
        {
            get
            {
                lock (this)
                {
                    return GetFromDictionnary((byte)m_imuSensorStatus[0], m_imuSensorStateText);
                }
            }
        }

        public IndicatorState IMUSensorState_2
        {
            get
            {
                lock (this)
                {
                    return GetFromDictionnary((byte)m_imuSensorStatus[1], m_imuSensorStateIndicators);
                }
            }
        }

        public string IMUSensorStateText_2
        {
            get
            {
                lock (this)
                {
                    return GetFromDictionnary((byte)m_imuSensorStatus[1], m_imuSensorStateText);
                }
            }
        }

        public IndicatorState IMUSensorState_3
        {
            get
            {
                lock (this)
                {
                    return GetFromDictionnary((byte)m_imuSensorStatus[2], m_imuSensorStateIndicators);
                }
            }
        }

        public string IMUSensorStateText_3
        {
            get
            {
                lock (this)
                {
                    return GetFromDictionnary((byte)m_imuSensorStatus[2], m_imuSensorStateText);
                }
            }
        }

        public IndicatorState IMUSensorState_4
        {
            get
            {
                lock (this)
                {
                    return GetFromDictionnary((byte)m_imuSensorStatus[3], m_imuSensorStateIndicators);
                }
            }
        }

        public string IMUSensorStateText_4
        {
            get
            {
                lock (this)
                {
                    return GetFromDictionnary((byte)m_imuSensorStatus[3], m_imuSensorStateText);
                }
            }
        }

        public string ImuAutoAlignErrorText
        {
            get
            {
                lock (this)
                {
                    // Each set bit 0, 1 or 2 adds its error text on a line of its own.
                    return GetTextFromBitmapDictionnary((uint)m_imuAutoAlignErrors, m_imuAutoAlignErrorsText);
                }
            }
        }

        /// <summary>
        /// These full-scale values are the divisors in the percent properties.
        /// </summary>
        public int JammingMaximum
        {
            get { return 255; }
        }

        public int NoiseMaximum
        {
            get { return 200; }
        }

        public int AgcMaximum
        {
            get { return 8191; }
        }

        public int LastVehicleSpeed
        {
            get
            {
                lock (this)
                {
                    return m_lastVehicleSpeed;
                }
            }
        }

        public string UptimeCounter
        {
            get
            {
                lock (this)
                {
                    return m_uptimeCounter;
                }
            }
        }

        public int UptimeCounterResetCount
        {
            get
            {
                lock (this)
                {
                    return m_uptimeCounterResetCount;
                }
            }
        }

        public int UbxMessages
        {
            get
            {
                lock (this)
                {
                    return m_UbxMessages;
                }
            }
        }

        public int SoSCreationAck
        {
            get
            {
                lock (this)
                {
                    return m_SoSCreationAck;
                }
            }
        }

        public int SoSCreationNack
        {
            get
            {
                lock (this)
                {
                    return m_SoSCreationNack;
                }
            }
        }

        public int SoSRestoreUnknown
        {
            get
            {
                lock (this)
                {
                    return m_SoSRestoreUnknown;
                }
            }
        }

        public int SoSRestoreFailed
        {
            get
            {
                lock (this)
                {
                    return m_SoSRestoreFailed;
                }
            }
        }

        public int SoSRestoreRestored
        {
            get
            {
                lock (this)
                {
                    return m_SoSRestoreRestored;
                }
            }
        }

        public int SoSRestoreNoBackup
        {
            get
            {
                lock (this)
                {
                    return m_SoSRestoreNoBackup;
                }
            }
        }

        public string Uri { get => "v1/diagnostic/gps/stats"; }

        /// <summary>
        /// Linear search by key. A key absent from the table yields default(T), which is null for
        /// the text tables and the enum's default value for the indicator tables.
        /// </summary>
        private static T GetFromDictionnary<T>(int key, IDictionary<int, T> dict)
        {
            return dict.FirstOrDefault(x => x.Key == key).Value;
        }

        /// <summary>
        /// Appends the text of every key whose bit is set in binary, each followed by CRLF, in the
        /// dictionary's enumeration order; the 64-bit shift keeps keys up to 63 valid. For example,
        /// 5 (bits 0 and 2) gives "Tilt error\r\nGimbal lock\r\n", and 0 gives an empty string.
        /// </summary>
        private string GetTextFromBitmapDictionnary(uint binary, IDictionary<int, string> dict)
        {
            string resultString = String.Empty;
            foreach (var item in dict)
            {
                if ((((UInt64)binary) & (((UInt64)1) << item.Key)) == (((UInt64)1) << item.Key))
                {
                    resultString = resultString + item.Value + "\r\n";
                }
            }
            return resultString;
        }

        /// <summary>
        /// Resets the per-report fields before Parse, so a field absent from a short report reads
        /// as 0 rather than keeping the previous value (fix "No fix", fusion "Initializing"). The
        /// uptime text, its reset count and the UBX and SoS counters are not reset here.
        /// </summary>
        public void BeforeParse()
        {
            m_gpsFix = 0;
            m_gpsFlags = 0;
            m_numberOfSatellites = 0;
            m_noise = 0;
            m_agc = 0;
            m_jammingLevel = 0;
            m_jammingState = 0;
            m_spoofingState = 0;

            m_antennaState = 0;
            m_fusionState = 0;
            m_imuAutoAlignState = int.MaxValue;
            m_imuAutoAlignState = 0;
            m_imuAutoAlignYaw = 0;
            m_imuAutoAlignPitch = 0;
            m_imuAutoAlignRoll = 0;

            m_imuCfgAlignYaw = 0;
            m_imuCfgAlignPitch = 0;
            m_imuCfgAlignRoll = 0;

            m_imuAutoAlignErrors = 0;

            m_lastVehicleSpeed = 0;
            m_imuSensorStates = null;
            // Every sensor goes back to NotPresent, so a report without the sensor-status field
            // shows none of the previous sensors.
            for (int imuSensorNumber = 0; imuSensorNumber < maxIMUSensors; imuSensorNumber++)
            {
                m_imuSensorStatus[imuSensorNumber] = IMUSensorStatusType.imuSensorNotPresent;
            }
        }

        /// <summary>
        /// Fields 0 to 12 are read without a length check, so fewer than 13 elements throws
        /// IndexOutOfRangeException, and int.TryParse stores 0 for any unparsable element. Later
        /// fields are read only when the array reaches 14, 15, 17, 23 or 30 elements.
        /// </summary>
        public void Parse(string[] data)
        {
            int.TryParse(data[0], out m_gpsFix);
            int.TryParse(data[1], out m_gpsFlags);
            int.TryParse(data[2], out m_numberOfSatellites);
            int.TryParse(data[3], out m_noise);
            int.TryParse(data[4], out m_agc);
            int.TryParse(data[5], out m_jammingLevel);
            int.TryParse(data[6], out m_jammingState);
            int.TryParse(data[7], out m_spoofingState);

            int.TryParse(data[8], out m_antennaState);

            int.TryParse(data[9], out m_fusionState);

            int yawFrozenState;
            // Field 10 is read only to decide, further down, whether the auto-align state is
            // shown.
            int.TryParse(data[10], out yawFrozenState);

            int.TryParse(data[11], out m_imuAutoAlignState);

            int.TryParse(data[12], out m_imuAutoAlignErrors);

            if (data.Length >= 14)
                int.TryParse(data[13], out m_lastVehicleSpeed);
            else
                m_lastVehicleSpeed = 0;

            if (data.Length >= 15)
            {
                // The uptime is compared with the previous report's value, a shorter text ranking
                // lower, and a smaller value counts as a reset. On the first report m_uptimeCounter
                // is null, so nothing is counted.
                if (m_uptimeCounter != null && (data[14].Length < m_uptimeCounter.Length || (data[14].Length == m_uptimeCounter.Length && data[14].CompareTo(m_uptimeCounter) < 0)))
                {
                    lock (this)
                    {
                        m_uptimeCounterResetCount++;
                    }
                }
                m_uptimeCounter = data[14];
            }
            else
                m_uptimeCounter = "";

            // Field 15 is not read; field 16 packs two bits per sensor.
            if (data.Length >= 17)
            {
                int sensorStatusInt = 0;
                int.TryParse(data[16], out sensorStatusInt);
                m_imuSensorStates = sensorStatusInt;

                for (int imuSensorNumber = 0; imuSensorNumber < maxIMUSensors; imuSensorNumber++)
                {
                    // Sensor n takes bits 2n and 2n+1, so 0x25 gives codes 1, 1, 2, 0 for sensors
                    // 0 to 3.
                    m_imuSensorStatus[imuSensorNumber] = (IMUSensorStatusType)(((byte)((sensorStatusInt >> (2 * imuSensorNumber)) & 3)));
                }
            }

            // This comes after field 11 is parsed, so a yaw-frozen value of 0, or an unparsable
            // one, overrides it with int.MaxValue, which reads "Off" with an Unavailable
            // indicator.
            if (yawFrozenState == 0)
                m_imuAutoAlignState = int.MaxValue;

            if (data.Length >= 23)
            {
                // Alignment angles arrive as hex. Yaw is unsigned 32-bit, while pitch and roll are
                // signed 16-bit, so hex above 7FFF becomes negative.
                uint.TryParse(data[17], NumberStyles.HexNumber, null, out m_imuAutoAlignYaw);
                short.TryParse(data[18], NumberStyles.HexNumber, null, out m_imuAutoAlignPitch);
                short.TryParse(data[19], NumberStyles.HexNumber, null, out m_imuAutoAlignRoll);
                uint.TryParse(data[20], NumberStyles.HexNumber, null, out m_imuCfgAlignYaw);
                short.TryParse(data[21], NumberStyles.HexNumber, null, out m_imuCfgAlignPitch);
                short.TryParse(data[22], NumberStyles.HexNumber, null, out m_imuCfgAlignRoll);
            }

            if (data.Length >= 30)
            {
                // BeforeParse does not clear these counters, so a report shorter than 30 fields
                // leaves the previous values in place.
                int.TryParse(data[23], out m_UbxMessages);
                int.TryParse(data[24], out m_SoSCreationAck);
                int.TryParse(data[25], out m_SoSCreationNack);
                int.TryParse(data[26], out m_SoSRestoreUnknown);
                int.TryParse(data[27], out m_SoSRestoreFailed);
                int.TryParse(data[28], out m_SoSRestoreRestored);
                int.TryParse(data[29], out m_SoSRestoreNoBackup);
            }
        }

        public string GetAggregateData()
        {
            String aggregateString = string.Empty;

            // Builds a comma-separated summary of raw codes and levels. JammingState and
            // SpoofingState are IndicatorState values and print as their enum names, while the
            // fix, flags, fusion, auto-align state and errors print as raw numbers.
            aggregateString = aggregateString +
                               m_gpsFix + ", " +
                               m_gpsFlags + ", " +
                               Noise + ", " +
                               Agc + ", " +
                               JammingLevel + ", " +
                               JammingState + ", " +
                               SpoofingState + ", " +
                                m_fusionState + ", " +
                                m_imuAutoAlignState + ", " +
                                m_imuAutoAlignErrors;

            return aggregateString;
        }

        /// <summary>
        /// Only the count is cleared; the last uptime text stays, so the next Parse still compares
        /// against it.
        /// </summary>
        public void ResetUptimeCounterResetCount()
        {
            lock (this)
            {
                m_uptimeCounterResetCount = 0;
            }
        }
    }
}
