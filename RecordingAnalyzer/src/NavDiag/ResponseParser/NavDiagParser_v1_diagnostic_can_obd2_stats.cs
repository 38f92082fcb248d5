/*
 * Parses the CAN OBD2 statistics reply, a list of values keyed by single letters, into a
 * CanObd2Stats. The reply is split into fields and turned into a key-value map. Each known key is
 * then copied into its matching property as an unsigned number.
 */
using System;
using log4net;
using RecordingAnalyzer.NavDiag.Data;

namespace RecordingAnalyzer.NavDiag.ResponseParser
{
    internal class NavDiagParser_v1_diagnostic_can_obd2_stats : BaseNavDiagParser
    {
        /// <summary>
        /// Keys are matched exactly as single letters. i and j carry the minimum and maximum
        /// response times, while e to h carry the speeds, warnings and status.
        /// </summary>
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

        public NavDiagParser_v1_diagnostic_can_obd2_stats()
        {
        }

        public override string GetURI()
        {
            return "/v1/diagnostic/can-obd2/stats";
        }

        public override Object ParseResponse(string httpResponse)
        {
            string[] aryFieldsAsStr = SplitFields(httpResponse);

            var keyValueMap = GetKeyValueMap(aryFieldsAsStr);

            // An empty map, or one without key a, yields null instead of a partly filled object.
            if (0 == keyValueMap.Count)
            {
                return null;
            }

            if (!keyValueMap.ContainsKey(FIELD_KEY_TOTAL_TX_MSG_COUNT))
            {
                return null;
            }

            var canObd2Stats = new CanObd2Stats();

            // Only key a was checked. Keys b to j are read by indexer with no presence check, so a
            // reply missing one of them does not take the null path above.
            canObd2Stats.can_total_tx_count = ParseUInt(keyValueMap[FIELD_KEY_TOTAL_TX_MSG_COUNT]);
            canObd2Stats.can_total_rx_count = ParseUInt(keyValueMap[FIELD_KEY_TOTAL_RX_MSG_COUNT]);
            canObd2Stats.can_discarded_rx_count = ParseUInt(keyValueMap[FIELD_KEY_DISCARDED_RX_MSG_COUNT]);
            canObd2Stats.avg_obd2_query_response_time = ParseUInt(keyValueMap[FIELD_KEY_AVG_OBD2_QUERY_RESPONSE_TIME_MILLIS]);
            canObd2Stats.min_obd2_query_response_time = ParseUInt(keyValueMap[FIELD_KEY_MIN_OBD2_QUERY_RESPONSE_TIME_MILLIS]);
            canObd2Stats.max_obd2_query_response_time = ParseUInt(keyValueMap[FIELD_KEY_MAX_OBD2_QUERY_RESPONSE_TIME_MILLIS]);
            canObd2Stats.last_obd2_speed_kph = ParseUInt(keyValueMap[FIELD_KEY_OBD2_SPEED_KPH]);
            canObd2Stats.last_gps_speed_kph = ParseUInt(keyValueMap[FIELD_KEY_GPS_SPEED_KPH]);
            canObd2Stats.warnings = ParseUInt(keyValueMap[FIELD_KEY_WARNINGS]);
            canObd2Stats.status = ParseUInt(keyValueMap[FIELD_KEY_STATUS]);

            return canObd2Stats;
        }
    }
}
