/*
 * Writes one row per sensor-measurement record that has a (SensorDataType)0x0A entry: elapsed time
 * from Helper, the raw time tag, then that entry split into a tick count and a direction bit.
 * Initialize resets Helper with the context offset, so it must run before Process.
 */
using RecordingAnalyzer.Core;
using RecordingAnalyzer.Ubx.Data;
using System;
using System.Reflection;

namespace RecordingAnalyzer.Ubx.Processor
{
    class GraphEsfMeasSpeedTick : BaseGraphProcessor
    {
        private const string DATA_FILE_NAME = "ubx_esf-meas_speed-tick.tsv";

        private static readonly log4net.ILog LOGGER = log4net.LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

        public ElapsedTimeHelper Helper { get; set; } = new ElapsedTimeHelper();

        public GraphEsfMeasSpeedTick() : base(DATA_FILE_NAME)
        {
        }

        public override void Initialize(Core.Properties metadata, BaseProcessContext procCtxt)
        {
            base.Initialize(metadata, procCtxt);
            this.Helper.Reset(procCtxt.ElapsedTimeOffsetSec, 0);
        }

        public override void Process()
        {
            EsfMeasData parsedData = _procCtxt.ParsedRecord as EsfMeasData;
            // This check makes the direct indexer read below safe; without it, a missing key would
            // throw KeyNotFoundException.
            if (parsedData == null || (!parsedData.Data.ContainsKey(SensorDataType.SPEED_TICK)))
            {
                return;
            }

            _hasData = true;
            WriteField(Helper.GetElapsedTimeSec(parsedData.TimeTag));
            WriteField(parsedData.TimeTag);

            // Data Type (Index: 0x0A)
            int value = parsedData.Data[SensorDataType.SPEED_TICK];
            // Worked example: a value of 0x800005 writes 5 and 1, and 0x000005 writes 5 and 0.
            // Bits above 23 appear in neither column.
            WriteField((value & 0x7FFFFF)); // Bit0 ~ Bit22
            WriteField((value & 0x800000) == 0? 0 : 1);     // Bit23

            WriteLine();
        }

        protected override void WriteHeaders()
        {
            WriteField("ElapsedTimeInMsec");
            WriteField("Timetag");
            WriteField("Speed_Tick");
            WriteField("Direction");

            WriteLine();
        }
    }
}
