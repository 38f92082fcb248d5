/*
 * Writes one row per sensor-measurement record that has a (SensorDataType)0x10 entry: elapsed
 * time, the raw time tag, then the three ACCEL axes. Elapsed time comes from Helper using the
 * record's own time tag, not from the shared context. Initialize must therefore run before
 * Process, because it resets Helper with the context's offset.
 */
using RecordingAnalyzer.Core;
using RecordingAnalyzer.Ubx.Data;
using System.Reflection;

namespace RecordingAnalyzer.Ubx.Processor
{
    class GraphEsfMeasAccel : BaseGraphProcessor
    {
        private const string DATA_FILE_NAME = "ubx_esf-meas_accel.tsv";

        private static readonly log4net.ILog LOGGER = log4net.LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

        public ElapsedTimeHelper Helper { get; set; } = new ElapsedTimeHelper();

        public GraphEsfMeasAccel() : base(DATA_FILE_NAME)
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
            // Only key 0x10 is checked here; each axis is looked up separately, so a record can
            // pass this check and still leave empty cells.
            if (parsedData == null || (!parsedData.Data.ContainsKey(SensorDataType.ACCEL_X)))
            {
                return;
            }

            _hasData = true;
            WriteField(Helper.GetElapsedTimeSec(parsedData.TimeTag));
            WriteField(parsedData.TimeTag);

            WriteField(GetField(parsedData, SensorDataType.ACCEL_X));

            WriteField(GetField(parsedData, SensorDataType.ACCEL_Y));

            WriteField(GetField(parsedData, SensorDataType.ACCEL_Z));

            WriteLine();
        }

        protected override void WriteHeaders()
        {
            WriteField("ElapsedTimeInMsec");
            WriteField("Timetag");
            WriteField("ACCEL_X");
            WriteField("ACCEL_Y");
            WriteField("ACCEL_Z");
            WriteLine();
        }

        /// <summary>
        /// Returns the stored value, or an empty string when the key is absent, so a missing axis
        /// gives a blank cell and the later columns stay aligned.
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
