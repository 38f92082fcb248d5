/*
 * Writes every HNR-PVT message straight out as one row, with an elapsed-time column first and then
 * the record's fields unconverted, in the record's own units. Initialize resets Helper with the
 * context's elapsed-time offset, and Process hands each record's iTOW to that Helper for the first
 * column, so Initialize must run before Process.
 */
using log4net;
using System.Reflection;
using RecordingAnalyzer.Core;
using RecordingAnalyzer.Ubx.Data;


namespace RecordingAnalyzer.Ubx.Processor
{
    internal class GraphHnrPvt : BaseGraphProcessor
    {

        private static readonly ILog LOGGER = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private const string DATA_FILE_NAME = "ubx_hnr-pvt.tsv";

        public ElapsedTimeHelper Helper { get; set; } = new ElapsedTimeHelper();


        public GraphHnrPvt() : base(DATA_FILE_NAME)
        {

        }

        public override void Initialize(RecordingAnalyzer.Core.Properties metadata, BaseProcessContext procCtxt)
        {
            base.Initialize(metadata, procCtxt);

            // Resetting here keeps elapsed times from a previous run out of this one.
            Helper.Reset(procCtxt.ElapsedTimeOffsetSec, 0);
        }

        public override void Process()
        {
            HnrPvtData hnrpvt = _procCtxt.ParsedRecord as HnrPvtData;

            if (hnrpvt == null)
            {
                return;
            }

            // The first column is computed from iTOW by Helper rather than read from the shared
            // context, as the monitor and odometer tables do.
            _hasData = true;

            // Write data

            WriteField(Helper.GetElapsedTimeSec(hnrpvt.iTOW));
            WriteField(hnrpvt.iTOW);
            WriteField(hnrpvt.Year);
            WriteField(hnrpvt.Month);
            WriteField(hnrpvt.Day);
            WriteField(hnrpvt.Hour);
            WriteField(hnrpvt.Minute);
            WriteField(hnrpvt.Second);
            WriteField(hnrpvt.Nano);
            // Valid and GpsFix are cast to uint so they are written as numbers; Flags is written
            // as it is.
            WriteField((uint)hnrpvt.Valid);
            WriteField((uint)hnrpvt.GpsFix);
            WriteField(hnrpvt.Flags);
            WriteField(hnrpvt.Lon);
            WriteField(hnrpvt.Lat);
            WriteField(hnrpvt.Height);
            WriteField(hnrpvt.HeightMSL);
            // Speeds stay in the record's raw units; the combined speed table is where the km/h
            // conversion happens.
            WriteField(hnrpvt.GroundSpeed);
            WriteField(hnrpvt.Speed);
            WriteField(hnrpvt.HeadMot);
            WriteField(hnrpvt.HeadVeh);
            WriteField(hnrpvt.HAcc);
            WriteField(hnrpvt.VAcc);
            WriteField(hnrpvt.SAcc);
            WriteField(hnrpvt.HeadAcc);
            WriteField(hnrpvt.Reserved2);


            WriteLine();


        }
        protected override void WriteHeaders()
        {
            // Write header

            WriteField("ElapsedTime HNR-PVT");

            // Column names follow Process field by field, so adding or moving a field needs the
            // same change in both.
            WriteField("iTOW");
            WriteField("Year");
            WriteField("Month");
            WriteField("Day");
            WriteField("Hour");
            WriteField("Minute");
            WriteField("Second");
            WriteField("Nano");
            WriteField("Valid");
            WriteField("GpsFix");
            WriteField("FixStatusFlags");
            WriteField("Longitude");
            WriteField("Latitude");
            WriteField("Height");
            WriteField("HeightMSL");
            WriteField("GroundSpeed");
            WriteField("3DSpeed");
            WriteField("HeadingMotion");
            WriteField("HeadingVehicle");
            WriteField("HorizontalAccuracy");
            WriteField("VericalAccuracy");
            WriteField("SpeedAccuracy");
            WriteField("HeadingAccuracy");
            WriteField("Reserved2");

            WriteLine();
        }

    }
}
