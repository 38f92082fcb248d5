/*
 * Writes one row per CAN bus received-message item found in InstrumentationStats records, holding
 * the message timestamp, the two speeds, the provider id and the time delta. Close stores in the
 * metadata whether any such item was seen.
 */
using System.Reflection;
using log4net;
using RecordingAnalyzer.Core;
using RecordingAnalyzer.NavDiag.Data;

namespace RecordingAnalyzer.NavDiag.Processor
{
    class GraphInstrCanbusProcessOneRxMsg : BaseGraphProcessor
    {
        private const string DATA_FILE_NAME = "nav-diag_instr-canbus_process_one_rx_msg.tsv";
        private const string PROP_KEY_DATA_AVAILABLE = DATA_FILE_NAME + ".data_available";

        public GraphInstrCanbusProcessOneRxMsg() : base(DATA_FILE_NAME)
        {
        }

        public override void Process()
        {
            InstrumentationStats data = _procCtxt.ParsedRecord as InstrumentationStats;
            if (data == null || data.ParsedInstrData.Count == 0)
            {
                return;
            }

            // A record can hold several such items, and each becomes its own row in stored order.
            foreach (InstrData instrData in data.ParsedInstrData)
            {
                var instrDataCanbusProcessOneRxMsg = instrData as InstrDataCanbusProcessOneRxMsg;
                if (instrDataCanbusProcessOneRxMsg != null)
                {
                    _hasData = true;
                    WriteInstrData(instrDataCanbusProcessOneRxMsg);
                }
            }
        }

        public override void Close()
        {
            // Written even when nothing was found, as the text of the bool.
            _metadata.PutProperty(PROP_KEY_DATA_AVAILABLE, _hasData.ToString());
            base.Close();
        }

        private void WriteInstrData(InstrDataCanbusProcessOneRxMsg data)
        {
            // All items of one record get the record's elapsed time, while timestamp is each
            // item's own value.
            WriteField(((NavDiagProcessContext) _procCtxt).ElapsedTimeInSec);
            WriteField(data.timestamp);
            WriteField(data.obd2_speed_kph);
            WriteField(data.effective_speed_kph);
            WriteField(data.provider_id);
            WriteField(data.deltaTimeMs);
            WriteLine();
        }

        /// <summary>
        /// The order must match WriteInstrData field for field.
        /// </summary>
        protected override void WriteHeaders()
        {
            WriteField("ElapsedTimeInSec");
            WriteField("timestamp");
            WriteField("obd2_speed_kph");
            WriteField("effective_speed_kph");
            WriteField("provider_id");
            WriteField("deltaTimeMs");
            WriteLine();
        }

        private static readonly ILog LOGGER = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }
}
