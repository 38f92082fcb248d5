/*
 * Holds the latest vehicle-bus (CAN/OBD2) statistics report as a map from key to text and exposes
 * typed views of it. A caller first calls BeforeParse, which clears the map and marks data
 * unavailable. It then calls Parse, which fills the map from "key:value" strings and sets the
 * availability flag only after every element is stored. The public properties lock the instance
 * and go through GetIntField, FormatWarnings or FormatStatus. While no report is available these
 * return null or "n/a"; once one is, they read the map directly, so a missing key or a non-numeric
 * value surfaces as an exception from the getter.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using log4net;
using NavigationDiagnostics.Infrastructure;

namespace NavigationDiagnostics.Models
{
    public class CanObd2DiagnosticsModel : INavigationField
    {
        private static readonly ILog LOGGER = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private const string FIELD_KEY_TOTAL_TX_MSG_COUNT = "a";
        private const string FIELD_KEY_TOTAL_RX_MSG_COUNT = "b";
        private const string FIELD_KEY_DISCARDED_RX_MSG_COUNT = "c";
        private const string FIELD_KEY_AVG_OBD2_QUERY_RESPONSE_TIME_MILLIS = "d";
        private const string FIELD_KEY_OBD2_SPEED_KPH = "e";
        private const string FIELD_KEY_GPS_SPEED_KPH = "f";
        private const string FIELD_KEY_WARNINGS = "g";
        private const string FIELD_KEY_STATUS = "h";
        private const string FIELD_KEY_MIN_OBD2_QUERY_RESPONSE_TIME_MILLIS = "i";
        private const string FIELD_KEY_MAX_OBD2_QUERY_RESPONSE_TIME_MILLIS = "j";

        private bool m_dataAvailable;
        /// <summary>
        /// Set on the first element without a colon and never cleared, so the malformed-pair
        /// warning is logged at most once per instance, however many reports follow.
        /// </summary>
        private bool m_keyValuePairWarned;

        private readonly Dictionary<string, string> m_mapKey2Value = new Dictionary<string, string>();

        public bool Enabled { get; } = true;

        private const string VALUE_NOT_AVAILABLE = "n/a";

        private const uint CANBUS_WARN_NO_DATA = 1;

        public string Uri => "v1/diagnostic/can-obd2/stats";

        public int? CanObd2TotalRxMsgCount
        {
            get
            {
                lock (this)
                {
                    return GetIntField(FIELD_KEY_TOTAL_RX_MSG_COUNT);
                }
            }
        }

        public int? CanObd2TotalTxMsgCount
        {
            get
            {
                lock (this)
                {
                    return GetIntField(FIELD_KEY_TOTAL_TX_MSG_COUNT);
                }
            }
        }

        public int? AvgObd2SpeedResponseTime
        {
            get
            {
                lock (this)
                {
                    return GetIntField(FIELD_KEY_AVG_OBD2_QUERY_RESPONSE_TIME_MILLIS);
                }
            }
        }

        public int? MinObd2SpeedResponseTime
        {
            get
            {
                lock (this)
                {
                    return GetIntField(FIELD_KEY_MIN_OBD2_QUERY_RESPONSE_TIME_MILLIS);
                }
            }
        }

        public int? MaxObd2SpeedResponseTime
        {
            get
            {
                lock (this)
                {
                    return GetIntField(FIELD_KEY_MAX_OBD2_QUERY_RESPONSE_TIME_MILLIS);
                }
            }
        }

        public int? Obd2SpeedKph
        {
            get
            {
                lock (this)
                {
                    return GetIntField(FIELD_KEY_OBD2_SPEED_KPH);
                }
            }
        }

        public int? GpsSpeedKph
        {
            get
            {
                lock (this)
                {
                    return GetIntField(FIELD_KEY_GPS_SPEED_KPH);
                }
            }
        }

        public string WarningsText
        {
            get {
                lock (this)
                {
                    return FormatWarnings();
                }
            }
        }

        public string StatusText
        {
            get
            {
                lock (this)
                {
                    return FormatStatus();
                }
            }
        }

        /// <summary>
        /// Must run before each Parse: Parse uses Dictionary.Add, so any key left from the previous
        /// report would make the next Parse throw ArgumentException.
        /// </summary>
        public void BeforeParse()
        {
            m_dataAvailable = false;
            m_mapKey2Value.Clear();
        }

        public void Parse(string[] data)
        {
            foreach (String keyvalue in data)
            {
                // Splits at the first colon only, so "e:12:3" gives key "e" and value "12:3"; an
                // element with no colon is skipped.
                int ndx = keyvalue.IndexOf(':');
                
                if (ndx < 0)
                {
                    if (!m_keyValuePairWarned)
                    {
                        m_keyValuePairWarned = true;
                        LOGGER.Warn("Failed to identify key:value pair in field '" + keyvalue + "'");
                    }
                    continue;
                }
                
                string key = keyvalue.Substring(0, ndx);
                string value = keyvalue.Substring(ndx + 1);

                // A key repeated within one report throws ArgumentException here, and
                // m_dataAvailable stays false because the flag is set only after the loop
                // finishes.
                m_mapKey2Value.Add(key, value);
            }

            m_dataAvailable = true;
        }

        private int? GetIntField(String key)
        {
            // Before a report is parsed this yields null; afterwards Int32.Parse runs on the
            // stored text, so an absent key throws KeyNotFoundException and a non-numeric value
            // throws FormatException.
            return m_dataAvailable ? Int32.Parse(m_mapKey2Value[key]) : (int?)null;
        }

        private String FormatWarnings()
        {
            if (! m_dataAvailable)
                return VALUE_NOT_AVAILABLE;

            // The warnings field is a bit mask: zero gives "none", and bit 0 (CANBUS_WARN_NO_DATA)
            // adds its text, so "1" gives "No CAN/OBD2 data; " with the trailing separator kept.
            uint warnings = uint.Parse(m_mapKey2Value[FIELD_KEY_WARNINGS]);

            if (warnings == 0)
                return "none";

            StringBuilder builder = new StringBuilder();

            if ((warnings & CANBUS_WARN_NO_DATA) != 0)
                builder.Append("No CAN/OBD2 data; ");
                       
            return builder.ToString();
        }

        private String FormatStatus()
        {
            return m_dataAvailable ? m_mapKey2Value[FIELD_KEY_STATUS] : VALUE_NOT_AVAILABLE;
        }

        public string GetAggregateData()
        {
            return null;
        }
    }
}
