/*
 * Builds a tab-separated table with one row per received RXM-RTCM record, giving for each known
 * RTCM type its running message count, running checksum-failure count and a one-second message
 * rate. Each record updates the per-type stats for its own type, then a row is written from all
 * stats in the order of the known-type table, the same order the header uses. Types outside that
 * table are still counted, and on Close their totals are saved as recording metadata instead of
 * appearing as columns.
 */
using System.Collections.Generic;
using System.Reflection;
using log4net;
using RecordingAnalyzer.Core;
using RecordingAnalyzer.Ubx.Data;

namespace RecordingAnalyzer.Ubx.Processor
{
    /// <summary>
    /// Graphs the number of each message type received by the receiver
    /// the output data mainly used to assess ubx rxm-rtcm radio link stream quality
    /// </summary>
    class GraphRxmRtcm : BaseGraphProcessor
    {
        private static readonly ILog LOGGER = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private const string DATA_FILE_NAME = "ubx_rxm-rtcm.tsv";

        private const string PROP_KEY_UXB_RXM_RTCM_UNSUPPORTED_TYPE_PREFIX = "ubx.rxm.rtcm.unsupported.type";
        private const double MOVING_AVERAGE_PERIOD_SEC = 1;

        /// <summary>
        /// Fixes both the set and the order of output columns; header and rows both enumerate this
        /// unchanged dictionary, so their columns line up.
        /// </summary>
        private readonly Dictionary<uint, string> m_supportedTypesDictionary = new Dictionary<uint, string>
        {
            { 1001, "RTCM_1001 L1-only GPS RTK observables" },
            { 1002, "RTCM_1002 Extended L1-only GPS RTK observables" },
            { 1003, "RTCM_1003 L1/L2 GPS RTK observables" },
            { 1004, "RTCM_1004 Extended L1/L2 GPS RTK observables" },
            { 1005, "RTCM_1005 Stationary RTK reference station ARP" },
            { 1006, "RTCM_1006 Stationary RTK reference station ARP with antenna height" },
            { 1007, "RTCM_1007 Antenna descriptor" },
            { 1009, "RTCM_1009 L1-only GLONASS RTK observables" },
            { 1010, "RTCM_1010 Extended L1-only GLONASS RTK observables" },
            { 1011, "RTCM_1011 L1/L2 GLONASS RTK observables" },
            { 1012, "RTCM_1012 Extended L1/L2 GLONASS RTK observables" },
            { 1033, "RTCM_1033 Receiver and Antenna Description" },
            { 1074, "RTCM_1074 GPS MSM4" },
            { 1075, "RTCM_1075 GPS MSM5" },
            { 1077, "RTCM_1077 GPS MSM7" },
            { 1084, "RTCM_1084 GLONASS MSM4" },
            { 1085, "RTCM_1085 GLONASS MSM5" },
            { 1087, "RTCM_1087 GLONASS MSM7" },
            { 1094, "RTCM_1094 Galileo MSM4" },
            { 1095, "RTCM_1095 Galileo MSM5" },
            { 1097, "RTCM_1097 Galileo MSM7" },
            { 1124, "RTCM_1124 BeiDou MSM4" },
            { 1125, "RTCM_1125 BeiDou MSM5" },
            { 1127, "RTCM_1127 BeiDou MSM7" },
            { 1230, "RTCM_1230 GLONASS code-phase biases" },
        };
        /// <summary>
        /// Keyed by raw message type, including types not in the known-type table; emptied on each
        /// Initialize.
        /// </summary>
        Dictionary<uint, RtcmMessageStats> m_typeStatsDictionary = new Dictionary<uint, RtcmMessageStats>();

        class RtcmMessageStats
        {
            public uint messageCount;
            public uint errorCount;
            /// <summary>
            /// Elapsed seconds of this type's recent messages; for known types it is pruned on
            /// every row to the last MOVING_AVERAGE_PERIOD_SEC.
            /// </summary>
            public List<double> messageTimes;
        }

        public GraphRxmRtcm() : base(DATA_FILE_NAME)
        {
        }

        public override void Initialize(Core.Properties metadata, BaseProcessContext procCtxt)
        {
            base.Initialize(metadata, procCtxt);
            // Starts each Initialize/Close cycle with empty stats so counts from an earlier cycle
            // don't carry over.
            m_typeStatsDictionary.Clear();
        }

        public override void Process()
        {
            RxmRtcmData data = _procCtxt.ParsedRecord as RxmRtcmData;
            if (data == null)
            {
                return;
            }

            _hasData = true;

            double elapsedTimeSec = ((UbxProcessContext)_procCtxt).ElapsedTimeInSec;

            RtcmMessageStats stats;
            if (!m_typeStatsDictionary.TryGetValue(data.MsgType, out stats))
            {
                stats = new RtcmMessageStats();
                stats.messageTimes = new List<double>();
                m_typeStatsDictionary[data.MsgType] = stats;
            }


            // The current message is counted and timestamped before the row is written, so the
            // rate below includes it.
            stats.messageCount++;
            stats.messageTimes.Add(elapsedTimeSec);

            if (data.CrcFailed)
            {
                stats.errorCount++;
            }

            WriteField(elapsedTimeSec);


            // A type that has not arrived yet writes three zeros, keeping the row the same width
            // as the header.
            foreach (var kvp in m_supportedTypesDictionary)
            {
                if (m_typeStatsDictionary.TryGetValue(kvp.Key, out stats))
                {
                    // prune old data for frequency calculation
                    stats.messageTimes.RemoveAll(t => t + MOVING_AVERAGE_PERIOD_SEC < elapsedTimeSec);
                    // Example: times 8.9, 9.5 and 10.05 at elapsed 10.05; 8.9 + 1 < 10.05 removes
                    // it, leaving 2 and written as "2.00".
                    double msgPerSecond = stats.messageTimes.Count / MOVING_AVERAGE_PERIOD_SEC;
                    WriteField( stats.messageCount );
                    WriteField( stats.errorCount );
                    WriteField( msgPerSecond.ToString("0.00") );
                }
                else
                {
                    WriteField(0);
                    WriteField(0);
                    WriteField(0);
                }
            }

            WriteLine();
        }

        protected override void WriteHeaders()
        {
            WriteField("ElapsedTimeInMsec");
            foreach (var kvp in m_supportedTypesDictionary)
            {
                WriteField($"msg_{kvp.Key}");
                WriteField($"crc_{kvp.Key}");
                WriteField($"freq_{kvp.Key}");
            }
            WriteLine();
        }

        public override void Close()
        {
            // Unsupported types never appear as columns, so their totals are kept only here; the
            // property key is the prefix with the type number appended directly, e.g. type 1008
            // gives "ubx.rxm.rtcm.unsupported.type1008".
            foreach (var kvp in m_typeStatsDictionary)
            {
                uint key = kvp.Key;
                if (!m_supportedTypesDictionary.ContainsKey(key))
                {
                    RtcmMessageStats stats = kvp.Value;
                    _metadata.PutProperty(PROP_KEY_UXB_RXM_RTCM_UNSUPPORTED_TYPE_PREFIX + key, stats.messageCount.ToString());
                }
            }
            base.Close();
        }
    }
}
