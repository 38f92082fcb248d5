/*
 * Writes one tab-separated row per parsed position-velocity-time record: elapsed time from the
 * context, iTOW, fix type, satellite count, longitude, latitude, two heights, two accuracies,
 * ground speed and three further fields. Records of other types write no row. The header row lists
 * the same fourteen columns in the same order as Process, so both methods must change together.
 */
using RecordingAnalyzer.Core;
using RecordingAnalyzer.Ubx.Data;
using System.Reflection;

namespace RecordingAnalyzer.Ubx.Processor
{
    class GraphNavPvt : BaseGraphProcessor
    {
        private const string DATA_FILE_NAME = "ubx_nav-pvt.tsv";

        private static readonly log4net.ILog LOGGER = log4net.LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

        public GraphNavPvt() : base(DATA_FILE_NAME)
        {
        }

        public override void Initialize(Core.Properties metadata, BaseProcessContext procCtxt)
        {
            base.Initialize(metadata, procCtxt);
        }

        public override void Process()
        {
            NavPvtData parsedData = _procCtxt.ParsedRecord as NavPvtData;
            if (parsedData == null)
            {
                return;
            }

            _hasData = true;
            // Requires the context to be a UbxProcessContext; the cast throws InvalidCastException
            // otherwise.
            double elapsedTime = ((UbxProcessContext)_procCtxt).ElapsedTimeInSec;
            WriteField(elapsedTime);
            WriteField(parsedData.iTOW);
            // Casts to int so the column holds the numeric fix code rather than an enum value.
            WriteField((int)parsedData.FixType);
            WriteField(parsedData.NumSV);
            WriteField(parsedData.Longitude);
            WriteField(parsedData.Latitude);
            WriteField(parsedData.Height);
            WriteField(parsedData.HeightMSL);
            WriteField(parsedData.HorizontalAccuracy);
            WriteField(parsedData.VericalAccuracy);
            WriteField(parsedData.GroundSpeed);
            WriteField(parsedData.GnssFixOk);
            WriteField(parsedData.IsDifferentialSolution);
            WriteField(parsedData.Reserved1);
            WriteLine();
        }

        protected override void WriteHeaders()
        {
            // Labels match the values in Process by position only; renaming one here does not
            // change which value is written under it.
            WriteField("ElapsedTimeInMsec");
            WriteField("iTOW");
            WriteField("FixType");
            WriteField("NumSV");
            WriteField("Longitude");
            WriteField("Latitude");
            WriteField("Height");
            WriteField("HeightMSL");
            WriteField("HorizontalAccuracy");
            WriteField("VericalAccuracy");
            WriteField("GroundSpeed");
            WriteField("GnssFixOk");
            WriteField("IsDifferentialSolution");
            WriteField("Reserved1");
            WriteLine();
        }
    }
}
