/*
 * Turns high-rate position records into a KML track in the run's output directory. Initialize only
 * arms a first-record flag. The first record of this type creates the writer, sets its gap limit,
 * opens the file and registers the file name as an output, so a run with no such record produces
 * no file. Each record with valid date and time then adds one point, and Close finalizes and
 * releases the writer.
 */
using log4net;
using RecordingAnalyzer.Core;
using RecordingAnalyzer.Ubx.Data;
using System;
using System.IO;
using System.Reflection;

namespace RecordingAnalyzer.Ubx.Processor
{
    public class UbxHnrPvtKmlGenerator : BaseUbxProcessor
    {
        private static readonly ILog LOGGER = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private const string PROP_TEST_CASE_ID = "test_case_id";
        private const string DEFAULT_DATA_FILE_SUFFIX = "ubx_hnr_pvt.kml";
        private const uint MAX_ITOW_GAP_MS = 50;

        private bool _firstTime;

        private KmlGeneratorWithGaps _kmlGenerator;

        public UbxHnrPvtKmlGenerator() { }

        public override void Initialize(Properties metadata, BaseProcessContext procCtxt)
        {
            base.Initialize(metadata, procCtxt);
            _firstTime = true;
        }

        public override void Process()
        {
            // Other record types in the shared stream pass through untouched; only this type
            // builds the track.
            HnrPvtData hnrPvt = _procCtxt.ParsedRecord as HnrPvtData;
            if (hnrPvt == null)
                return;

            if (_firstTime)
            {
                _firstTime = false;

                _kmlGenerator = new KmlGeneratorWithGaps();
                _kmlGenerator.MaxItowGap = MAX_ITOW_GAP_MS;
                // The track label carries the test case id, but the file is named by the suffix
                // alone, so every run writes the same file name in its own output directory.
                string trackName = _metadata.GetProperty(PROP_TEST_CASE_ID, "unknown_test_case") + "_" + DEFAULT_DATA_FILE_SUFFIX;
                string outputFile = Path.Combine(_procCtxt.OutputDirectory, DEFAULT_DATA_FILE_SUFFIX);
                LOGGER.Info("Creating KML file " + outputFile);
                _kmlGenerator.CreateKmlOutput(outputFile, trackName);
                _procCtxt.OutputImageFiles.Add(DEFAULT_DATA_FILE_SUFFIX);
            }

            HnrPvtData.ValidFields requiredValidFields =
                HnrPvtData.ValidFields.ValidDate | HnrPvtData.ValidFields.ValidTime;
            // Both flags must be set. A record lacking either still opens the file on first
            // arrival but adds no point.
            if ((hnrPvt.Valid & requiredValidFields) == requiredValidFields)
            {
                // Nano divided by 1,000,000 truncates to whole milliseconds. The result is clamped
                // because DateTime throws for milliseconds outside 0 to 999.
                DateTime gpsTime = new DateTime(hnrPvt.Year, hnrPvt.Month, hnrPvt.Day,
                            hnrPvt.Hour, hnrPvt.Minute, hnrPvt.Second, FixMillis(hnrPvt.Nano / 1000000), DateTimeKind.Utc);

                // Heading is null when the valid flag is clear, so a missing heading stays
                // distinct from a zero one.
                double? heading = (hnrPvt.Flags & HnrPvtData.FixStatusFields.HeadingValid) == 0
                    ? (double?)null
                    : hnrPvt.HeadVeh * 1e-5;

                _kmlGenerator.AppendKmlOutput(_procCtxt.ElapsedTimeInSec,
                            hnrPvt.Nano,
                            hnrPvt.Lon * 1e-7,
                            hnrPvt.Lat * 1e-7,
                            hnrPvt.HeightMSL * 1e-3,
                            hnrPvt.Height * 1e-3,
                            gpsTime,
                            (byte)hnrPvt.GpsFix,
                            hnrPvt.iTOW,
                            hnrPvt.GroundSpeed,
                            heading,
                            hnrPvt.HeadMot * 1e-5,
                            (byte)hnrPvt.Flags,
                            null,
                            null
                            );
            }
        }

        /// <summary>
        /// Keeps the value inside the range DateTime accepts. For example, -5 becomes 0 and 1000
        /// becomes 999.
        /// </summary>
        private int FixMillis(int millis)
        {
            if (millis < 0) return 0;
            if (millis > 999) return 999;
            return millis;
        }

        public override void Close()
        {
            // This is null when no matching record arrived. Clearing it means a second Close
            // finalizes nothing.
            if (_kmlGenerator != null)
            {
                _kmlGenerator.FinalizeKmlOutput();
                _kmlGenerator = null;
            }
            base.Close();
        }
    }
}
