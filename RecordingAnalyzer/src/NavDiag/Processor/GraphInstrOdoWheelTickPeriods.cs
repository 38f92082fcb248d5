/*
 * Writes one row per wheel tick period found in InstrumentationStats records, together with a
 * reference time rebuilt by adding up the periods. The reference time starts from the record's
 * SystemTick, then grows by each period and carries across records, until a period of 0xffff
 * restarts it from SystemTick. Close stores in the metadata whether any such period was seen.
 * Initialize resets the reference time and the elapsed-time helper with the context's offset, so
 * it must run before Process.
 */
using System.Reflection;
using log4net;
using RecordingAnalyzer.Core;
using RecordingAnalyzer.NavDiag.Data;
using RecordingAnalyzer.Ubx;

namespace RecordingAnalyzer.NavDiag.Processor
{
    class GraphInstrOdoWheelTickPeriods : BaseGraphProcessor
    {
        private const string DATA_FILE_NAME = "nav-diag_instr-odo-wheel-tick-periods.tsv";
        private const string PROP_KEY_DATA_AVAILABLE = DATA_FILE_NAME + ".data_available";
        private const double ODO_SAMPLE_PERIOD_MILLIS = 51.2;

        /// <summary>
        /// False until the first period is seen, so that period always anchors the reference time
        /// to SystemTick.
        /// </summary>
        private bool _refTimeMillisAvailable;
        /// <summary>
        /// Carries over between records. Only a 0xffff period or a new Initialize re-anchors it.
        /// </summary>
        private double _refTimeMillis;

        public ElapsedTimeHelper Helper { get; set; }
            = new ElapsedTimeHelper();

        public GraphInstrOdoWheelTickPeriods() : base(DATA_FILE_NAME)
        {
        }

        public override void Initialize(Properties metadata, BaseProcessContext procCtxt)
        {
            base.Initialize(metadata, procCtxt);
            _refTimeMillisAvailable = false;
            Helper.Reset(procCtxt.ElapsedTimeOffsetSec, 0.0);
        }

        public override void Process()
        {
            InstrumentationStats data = _procCtxt.ParsedRecord as InstrumentationStats;
            if (data == null || data.ParsedInstrData.Count == 0)
            {
                return;
            }

            foreach (InstrData instrData in data.ParsedInstrData)
            {
                var instrDataOdoWheelTickPeriods = instrData as InstrDataOdoWheelTickPeriods;
                if (instrDataOdoWheelTickPeriods != null)
                {
                    _hasData = true;
                    WriteInstrData(instrDataOdoWheelTickPeriods);
                }
            }
        }

        public override void Close()
        {
            _metadata.PutProperty(PROP_KEY_DATA_AVAILABLE, _hasData.ToString());
            base.Close();
        }

        private void WriteInstrData(InstrDataOdoWheelTickPeriods data)
        {
            var ticksArraySize = data.WheelTickPeriods.Length;
            if (ticksArraySize > 0)
            {
                for (var i = 0; i < ticksArraySize; i++)
                {
                    uint wheelTickPeriod_100micros = data.WheelTickPeriods[i];
                    // Example: SystemTick 1000 with periods 0xffff, 250 and 300 gives reference
                    // times 1000, 1025 and 1055.
                    if (!_refTimeMillisAvailable || wheelTickPeriod_100micros == 0xffff)
                    {
                        _refTimeMillis = data.SystemTick;
                        _refTimeMillisAvailable = true;
                    }
                    else
                    {
                        // Periods are in 100 microsecond units, so dividing by 10 gives
                        // milliseconds.
                        _refTimeMillis += wheelTickPeriod_100micros / 10.0;
                    }
                    
                    WriteField(((NavDiagProcessContext) _procCtxt).ElapsedTimeInSec);
                    // The cast to uint drops the fraction, so 1025.7 ms becomes 1025 before it is
                    // converted to seconds.
                    WriteField(Helper.GetElapsedTimeSec((uint) _refTimeMillis));
                    WriteField(_refTimeMillis);
                    WriteField(data.WheelTickPeriods[i]);
                    WriteField(data.SystemTick);
                    // Repeated on every row so each row shows how many periods its record held.
                    WriteField(ticksArraySize);
                    WriteLine();
                }
            }
        }
        
        protected override void WriteHeaders()
        {
            WriteField("ElapsedTimeInSec");
            WriteField("RefTimeMillis_ElapsedTimeInSec");
            WriteField("RefTimeMillis");
            WriteField("WheelTickPeriod_100micros");
            WriteField("SystemTick");
            WriteField("TicksArraySize");
            WriteLine();
        }

        private static readonly ILog LOGGER = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }
}
