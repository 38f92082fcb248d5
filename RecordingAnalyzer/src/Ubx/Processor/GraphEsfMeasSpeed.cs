/*
 * Writes one row per sensor-measurement record that has a (SensorDataType)0x0B entry: elapsed
 * time, the raw time tag, the SPEED value and the record's provider id. Elapsed time is worked out
 * by Helper from each record's time tag. Initialize resets Helper with the context offset, so it
 * must run before Process.
 */
using RecordingAnalyzer.Core;
using RecordingAnalyzer.Ubx.Data;
using System.Reflection;

namespace RecordingAnalyzer.Ubx.Processor
{
    class GraphEsfMeasSpeed : BaseGraphProcessor
    {
        private const string DATA_FILE_NAME = "ubx_esf-meas_speed.tsv";

        private static readonly log4net.ILog LOGGER = log4net.LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

        public ElapsedTimeHelper Helper { get; set; } = new ElapsedTimeHelper();

        public GraphEsfMeasSpeed() : base(DATA_FILE_NAME)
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
            // Records of another type, or without key 0x0B, are skipped and write no row.
            if (parsedData == null ||
                (!parsedData.Data.ContainsKey(SensorDataType.SPEED)))
            {
                return;
            }

            _hasData = true;
            WriteField(Helper.GetElapsedTimeSec(parsedData.TimeTag));
            WriteField(parsedData.TimeTag);

            WriteField(GetField(parsedData, SensorDataType.SPEED));

            // Provider ID
            WriteField(parsedData.ProviderId);

            WriteLine();
        }

        protected override void WriteHeaders()
        {
            WriteField("ElapsedTimeInMsec");
            WriteField("Timetag");
            WriteField("Speed");
            WriteField("Provider ID");
            WriteLine();
        }

        /// <summary>
        /// Returns the stored value, or an empty string when the key is absent, keeping the column
        /// count fixed.
        /// </summary>
        private object GetField(EsfMeasData data, SensorDataType dataType)
        {
            if (data.Data.ContainsKey(dataType))
            {
                return data.Data[dataType];
            }
            else
            {
                return "";
            }
        }
    }
}
