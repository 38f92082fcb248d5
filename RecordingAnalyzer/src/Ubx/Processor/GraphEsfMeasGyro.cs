/*
 * Writes one row per sensor-measurement record that has a (SensorDataType)0x05 entry: elapsed
 * time, the raw time tag, the three GYRO axes and GYRO_TEMP. Elapsed time is worked out by Helper
 * from each record's time tag. Initialize resets Helper with the context's offset, so it must run
 * before the first Process call. Records without that key, or of another type, write no row.
 */
using RecordingAnalyzer.Core;
using RecordingAnalyzer.Ubx.Data;
using System.Reflection;

namespace RecordingAnalyzer.Ubx.Processor
{
    class GraphEsfMeasGyro : BaseGraphProcessor
    {
        private const string DATA_FILE_NAME = "ubx_esf-meas_gyro.tsv";

        private static readonly log4net.ILog LOGGER = log4net.LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

        public ElapsedTimeHelper Helper { get; set; } = new ElapsedTimeHelper();

        public GraphEsfMeasGyro() : base(DATA_FILE_NAME)
        {
        }

        public override void Initialize(Core.Properties metadata, BaseProcessContext procCtxt)
        {
            base.Initialize(metadata, procCtxt);
            // The helper is reset for each run with the context offset and zero, so elapsed times
            // start again for a new recording.
            this.Helper.Reset(procCtxt.ElapsedTimeOffsetSec, 0);
        }

        public override void Process()
        {
            EsfMeasData parsedData = _procCtxt.ParsedRecord as EsfMeasData;
            // Only key 0x05 is checked; the four written values are looked up one by one and may
            // each come out empty.
            if (parsedData == null || (!parsedData.Data.ContainsKey(SensorDataType.GYRO_Z)))
            {
                return;
            }

            _hasData = true;
            WriteField(Helper.GetElapsedTimeSec(parsedData.TimeTag));
            WriteField(parsedData.TimeTag);

            WriteField(GetField(parsedData, SensorDataType.GYRO_X));

            WriteField(GetField(parsedData, SensorDataType.GYRO_Y));

            WriteField(GetField(parsedData, SensorDataType.GYRO_Z));

            WriteField(GetField(parsedData, SensorDataType.GYRO_TEMP));

            WriteLine();
        }

        protected override void WriteHeaders()
        {
            WriteField("ElapsedTimeInMsec");
            WriteField("Timetag");
            WriteField("GYRO_X");
            WriteField("GYRO_Y");
            WriteField("GYRO_Z");
            WriteField("GYRO_TEMP");

            WriteLine();
        }

        /// <summary>
        /// Returns the stored value, or an empty string when the key is absent, so a missing
        /// reading gives a blank cell without shifting later columns.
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
