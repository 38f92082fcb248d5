/*
 * Writes one tab-separated row per hardware-status message as each one arrives. Each row holds the
 * elapsed time taken from the shared processing context, followed by the noise, gain-control,
 * antenna and jamming figures. WriteHeaders and Process must list the columns in the same order.
 */
using log4net;
using System.Reflection;
using RecordingAnalyzer.Core;
using RecordingAnalyzer.Ubx.Data;

namespace RecordingAnalyzer.Ubx.Processor
{
    internal class GraphMonHw : BaseGraphProcessor
    {

        private static readonly ILog LOGGER = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private const string DATA_FILE_NAME = "ubx_mon-hw.tsv";

        public ElapsedTimeHelper Helper { get; set; } = new ElapsedTimeHelper();


        public GraphMonHw() : base(DATA_FILE_NAME)
        {

        }

        public override void Initialize(RecordingAnalyzer.Core.Properties metadata, BaseProcessContext procCtxt)
        {
            base.Initialize(metadata, procCtxt);

            Helper.Reset(procCtxt.ElapsedTimeOffsetSec, 0);
        }

        public override void Process()
        {
            MonHwData mon_hw = _procCtxt.ParsedRecord as MonHwData;

            // Other record types are skipped without marking the processor as having data.
            if (mon_hw == null)
            {
                return;
            }

            // The elapsed-time column below casts the context to UbxProcessContext, so any other
            // context type throws InvalidCastException.
            _hasData = true;

            // Write data

            WriteField(((UbxProcessContext)_procCtxt).ElapsedTimeInSec);
            WriteField(mon_hw.NoisePerMS);
            WriteField(mon_hw.AgcCnt);
            WriteField(mon_hw.AntStatus);
            WriteField(mon_hw.AntPower);
            WriteField(mon_hw.JamInd);
            WriteField(mon_hw.JammingState);

            WriteLine();

        }
        protected override void WriteHeaders()
        {
            // Write header

            WriteField("ElapsedTimeInMsec");
            WriteField("NoisePerMS");
            WriteField("AgcCnt");
            WriteField("AntStatus");
            WriteField("AntPower");
            WriteField("JamInd");
            WriteField("JammingState");

            WriteLine();
        }

    }
}
