/*
 * Writes every NavigationData record as one row of position, altitude, speed, heading, distance,
 * direction, ignition and mobility state, fix type, satellite count, navigation state and
 * navigation time. Other record types are ignored, and nothing is kept between records.
 */
using System.Reflection;
using log4net;
using RecordingAnalyzer.Core;
using RecordingAnalyzer.NavDiag.Data;

namespace RecordingAnalyzer.NavDiag.Processor
{
    class GraphNavigation : BaseGraphProcessor
    {
        private const string DATA_FILE_NAME = "nav-diag_navigation.tsv";

        public GraphNavigation() : base(DATA_FILE_NAME)
        {
        }

        public override void Process()
        {
            NavigationData data = _procCtxt.ParsedRecord as NavigationData;
            if (data == null)
            {
                return;
            }
            // Set on the first NavigationData record and never reset.
            _hasData = true;

            // Elapsed time is read from the shared context, not from the record, so it reflects
            // whatever the context holds for this record.
            WriteField(((NavDiagProcessContext) _procCtxt).ElapsedTimeInSec);
            WriteField(data.Longitude);
            WriteField(data.Latitude);
            WriteField(data.Altitude);
            WriteField(data.Speed);
            WriteField(data.Heading);
            WriteField(data.Distance);
            WriteField(data.Direction);
            WriteField(data.IgnitionState);
            WriteField(data.MobilityState);
            WriteField(data.FixType);
            WriteField(data.NumberSV);
            WriteField(data.NavState);
            WriteField(data.NavTime);
            WriteLine();
        }
        
        /// <summary>
        /// Fourteen headers, in the same order as the fields written in Process. Both lists must
        /// change together.
        /// </summary>
        protected override void WriteHeaders()
        {
            WriteField("ElapsedTimeInSec");
            WriteField("Longitude");
            WriteField("Latitude");
            WriteField("Altitude");
            WriteField("Speed");
            WriteField("Heading");
            WriteField("Distance");
            WriteField("Direction");
            WriteField("IgnitionState");
            WriteField("MobilityState");
            WriteField("FixType");
            WriteField("NumberSV");
            WriteField("NavState");
            WriteField("NavTime");
            WriteLine();
        }

        private static readonly ILog LOGGER = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }
}
