/*
 * Holds CAN and OBD2 statistics as nullable uints. Null means the value was not set.
 */
namespace RecordingAnalyzer.NavDiag.Data
{
    class CanObd2Stats
    {
        public CanObd2Stats()
        {
        }

        /// <summary>
        /// Total transmit and receive counts, followed by the number of received frames that were
        /// discarded.
        /// </summary>
        public uint? can_total_tx_count
        {
            get;
            set;
        }

        public uint? can_total_rx_count
        {
            get;
            set;
        }

        public uint? can_discarded_rx_count
        {
            get;
            set;
        }

        /// <summary>
        /// The average, minimum and maximum query response times are kept in separate properties.
        /// </summary>
        public uint? avg_obd2_query_response_time
        {
            get;
            set;
        }

        /// <summary>
        /// OBD2 speed and GPS speed, both named in kph, are kept side by side for comparison.
        /// </summary>
        public uint? last_obd2_speed_kph
        {
            get;
            set;
        }

        public uint? last_gps_speed_kph
        {
            get;
            set;
        }

        public uint? warnings
        {
            get;
            set;
        }

        public uint? status
        {
            get;
            set;
        }

        public uint? min_obd2_query_response_time
        {
            get;
            set;
        }

        public uint? max_obd2_query_response_time
        {
            get;
            set;
        }
    }
}
