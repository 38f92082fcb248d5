/*
 * Writes every UdpHnrData record as one row: time of week and clock time, position and heights,
 * speed and two headings, distance, state flags, fix type, satellite count and navigation state.
 * Each record maps to exactly one row, with no filtering and no state kept between records.
 */
using System.Reflection;
using log4net;
using RecordingAnalyzer.Core;
using RecordingAnalyzer.NavDiag.Data;

namespace RecordingAnalyzer.NavDiag.Processor
{
    class GraphUdpHnr : BaseGraphProcessor
    {
		private const string DATA_FILE_NAME = "nav-diag_udp-hnr.tsv";
        
        public GraphUdpHnr() : base(DATA_FILE_NAME)
		{
        }

        public override void Process()
        {
            UdpHnrData data = _procCtxt.ParsedRecord as UdpHnrData;
            // Records of any other type are ignored here.
            if (data == null)
            {
                return;
            }
            // Set on the first matching record and never cleared, marking that this file has data.
            _hasData = true;

            // ElapsedTimeInSec comes from the shared context rather than the record, so the
            // context must already be updated for this record.
            WriteField(((NavDiagProcessContext) _procCtxt).ElapsedTimeInSec);
            WriteField(data.iTOW);
            WriteField(data.Hour);
            WriteField(data.Minute);
            WriteField(data.Second);
            WriteField(data.Nano);
            WriteField(data.Longitude);
            WriteField(data.Latitude);
            WriteField(data.Height);
            WriteField(data.HeightMSL);
            WriteField(data.GroundSpeed);
            WriteField(data.HeadingMotion);
            WriteField(data.HeadingVehicle);
            WriteField(data.Distance);
            WriteField(data.IsReverse);
            WriteField(data.IsIgnitionON);
            WriteField(data.IsMobile);
            WriteField(data.FixType);
            WriteField(data.NumberSV);
            WriteField(data.NavState);
            WriteLine();
        }
        
        /// <summary>
        /// Header order must match the field order in Process column for column. Both list twenty
        /// columns.
        /// </summary>
        protected override void WriteHeaders()
        {
            WriteField("ElapsedTimeInSec");
            WriteField("iTOW");
            WriteField("Hour");
            WriteField("Minute");
            WriteField("Second");
            WriteField("Nano");
            WriteField("Longitude");
            WriteField("Latitude");
            WriteField("Height");
            WriteField("HeightMSL");
            WriteField("GroundSpeed");
            WriteField("HeadingMotion");
            WriteField("HeadingVehicle");
            WriteField("Distance");
            WriteField("IsReverse");
            WriteField("IsIgnitionON");
            WriteField("IsMobile");
            WriteField("FixType");
            WriteField("NumberSV");
            WriteField("NavState");
            WriteLine();
        }

        private static readonly ILog LOGGER = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }
}
