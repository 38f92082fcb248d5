/*
 * Writes navigation position records as a KML track, one point per record with valid date and
 * time. On the first record of this type, the writer is created, given its gap limit and opened,
 * and the file name is added to the context's output list. Close finalizes the writer when it
 * exists. Unlike the high-rate track, each point also carries satellite count and PDOP, and the
 * gap limit is 1200 ms instead of 50.
 */
using log4net;
using RecordingAnalyzer.Core;
using RecordingAnalyzer.Ubx.Data;
using System;
using System.IO;
using System.Reflection;

namespace RecordingAnalyzer.Ubx.Processor
{
    public class UbxNavPvtKmlGenerator : BaseUbxProcessor
    {
        private static readonly ILog LOGGER = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private const string PROP_TEST_CASE_ID = "test_case_id";
        private const string DEFAULT_DATA_FILE_SUFFIX = "ubx_nav_pvt.kml";
        private const uint MAX_ITOW_GAP_MS = 1200;

        private bool _firstTime;

        private KmlGeneratorWithGaps _kmlGenerator;

        public UbxNavPvtKmlGenerator() { }

        public override void Initialize(Properties metadata, BaseProcessContext procCtxt)
        {
            base.Initialize(metadata, procCtxt);
            _firstTime = true;
        }

        public override void Process()
        {
            // Only this record type builds the track; everything else returns early.
            NavPvtData navPvt = _procCtxt.ParsedRecord as NavPvtData;
            if (navPvt == null)
                return;

            if (_firstTime)
            {
                _firstTime = false;

                _kmlGenerator = new KmlGeneratorWithGaps();
                // This is set before the file is created so it applies from the first point.
                _kmlGenerator.MaxItowGap = MAX_ITOW_GAP_MS;
                string trackName = _metadata.GetProperty(PROP_TEST_CASE_ID, "unknown_test_case") + "_" + DEFAULT_DATA_FILE_SUFFIX;
                string outputFile = Path.Combine(_procCtxt.OutputDirectory, DEFAULT_DATA_FILE_SUFFIX);
                LOGGER.Info("Creating KML file " + outputFile);
                _kmlGenerator.CreateKmlOutput(outputFile, trackName);
                // The name is added as a bare file name, relative to the output directory.
                _procCtxt.OutputImageFiles.Add(DEFAULT_DATA_FILE_SUFFIX);
            }

            const NavPvtData.ValidFields requiredValidFields =
                NavPvtData.ValidFields.ValidDate | NavPvtData.ValidFields.ValidTime;
            if ((navPvt.Valid & requiredValidFields) == requiredValidFields)
            {
                // Whole milliseconds come from truncating division of Nano and are then clamped to
                // the range DateTime accepts.
                DateTime gpsTime = new DateTime(navPvt.Year, navPvt.Month, navPvt.Day,
                            navPvt.Hour, navPvt.Minute, navPvt.Second, FixMillis(navPvt.Nano / 1000000), DateTimeKind.Utc);

                // Heading is null when the validity flag is clear, while motion heading is always
                // passed.
                double? heading = (navPvt.Flags & NavPvtData.Flags1Field.HeadingValid) == 0
                    ? (double?)null
                    : navPvt.HeadVeh * 1e-5;
                // Fixed-point fields become floating point here: longitude and latitude are scaled
                // by 1e-7 and both heights by 1e-3.
                _kmlGenerator.AppendKmlOutput(_procCtxt.ElapsedTimeInSec,
                            navPvt.Nano,
                            navPvt.Longitude * 1e-7,
                            navPvt.Latitude * 1e-7,
                            navPvt.HeightMSL * 1e-3,
                            navPvt.Height * 1e-3,
                            gpsTime,
                            (byte)navPvt.FixType,
                            navPvt.iTOW,
                            navPvt.GroundSpeed,
                            heading,
                            navPvt.HeadMot * 1e-5,
                            (byte)navPvt.Flags,
                            navPvt.NumSV,
                            navPvt.PDOP
                            );
            }
        }

        /// <summary>
        /// Example: a Nano of 999,800,000 gives 999, which passes unchanged, and any result below 0
        /// becomes 0.
        /// </summary>
        private int FixMillis(int millis)
        {
            if (millis < 0) return 0;
            if (millis > 999) return 999;
            return millis;
        }

        public override void Close()
        {
            // This is null if no navigation record arrived. Clearing it makes a repeated Close do
            // nothing.
            if (_kmlGenerator != null)
            {
                _kmlGenerator.FinalizeKmlOutput();
                _kmlGenerator = null;
            }

            base.Close();
        }
    }
}
