/*
 * Writes one row per odometer message as it arrives: elapsed time from the shared context, iTOW,
 * then distance, total distance and distance deviation as stored in the record. It keeps no Helper
 * and no state of its own.
 */
using log4net;
using RecordingAnalyzer.Core;
using RecordingAnalyzer.Ubx.Data;
using System.Reflection;

namespace RecordingAnalyzer.Ubx.Processor
{
    // iTOW (ms)
    // distance (m)
    // totalDistance (m)
    // distanceStd (m)

    internal class GraphNavOdo : BaseGraphProcessor
    {
        private static readonly ILog LOGGER = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private const string DATA_FILE_NAME = "ubx_nav-odo.tsv";

        public GraphNavOdo() : base(DATA_FILE_NAME)
        {

        }

        public override void Initialize(RecordingAnalyzer.Core.Properties metadata, BaseProcessContext procCtxt)
        {
            base.Initialize(metadata, procCtxt);
        }

        public override void Process()
        {
            NavOdoData navOdo = _procCtxt.ParsedRecord as NavOdoData;

            if (navOdo == null)
            {
                return;
            }

            // The elapsed time is read from the context cast to UbxProcessContext; another context
            // type throws InvalidCastException.
            _hasData = true;


            // Write data
            var diffMs = ((UbxProcessContext)_procCtxt).ElapsedTimeInSec;

            WriteField(diffMs);
            WriteField(navOdo.iTOW);
            WriteField(navOdo.Distance);
            WriteField(navOdo.TotalDistance);
            WriteField(navOdo.DistanceStd);

            WriteLine();
        }

        protected override void WriteHeaders()
        {
            // Write header

            WriteField("ElapsedTimeInMsec");
            // Columns must stay in the order Process writes them.
            WriteField("iTOW");
            WriteField("Distance");
            WriteField("TotalDistance");
            WriteField("DistanceStd");

            WriteLine();
        }
    }
}
