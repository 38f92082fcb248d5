/*
 * Builds a KML track from navigation records that carry a latitude and longitude. The first such
 * record creates a KmlGeneratorWithGaps with a 1200 ms gap limit, opens the output file and
 * registers it as an output. Each later record becomes a point whose times are measured from that
 * first record. Close finalizes the file, so it must follow all Process calls.
 */
using log4net;
using RecordingAnalyzer.Core;
using RecordingAnalyzer.NavDiag.Data;
using System;
using System.IO;

namespace RecordingAnalyzer.NavDiag.Processor
{
    public class NavPvtKmlGeneratorWithGaps : BaseNavDiagProcessor
    {
        private static readonly ILog LOGGER = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        private const string PROP_TEST_CASE_ID = "test_case_id";
        private const string DEFAULT_DATA_FILE_SUFFIX = "nav_pvt_v2.kml";
        private const int MAX_ITOW_GAP_MS = 1200;

        private DateTimeOffset _startNavTime;
        private DateTime _prevNavTime;
        private TimeSpan _dayOffset;
        /// <summary>
        /// Set in Initialize so that the next usable record opens a fresh KML output.
        /// </summary>
        private bool _firstTime;
        private KmlGeneratorWithGaps _kmlGenerator;

        public override void Initialize(Properties metadata, BaseProcessContext procCtxt)
        {
            base.Initialize(metadata, procCtxt);
            _firstTime = true;
            _dayOffset = TimeSpan.Zero;
        }

        public override void Process()
        {
            NavigationData data = _procCtxt.ParsedRecord as NavigationData;
            if (data == null || !data.Latitude.HasValue || !data.Longitude.HasValue)
            {
                return;
            }

            // ParseExact with only a time-of-day format gives every value the same date, so the
            // ordering and elapsed-time arithmetic below adds a day each time the time of day wraps past midnight.
            DateTime navTime = DateTime.ParseExact(data.NavTime, "HH:mm:ss.ff", System.Globalization.CultureInfo.InvariantCulture) + _dayOffset;

            if (_firstTime)
            {
                _firstTime = false;

                _kmlGenerator = new KmlGeneratorWithGaps
                {
                    MaxItowGap = MAX_ITOW_GAP_MS
                };

                _startNavTime = navTime;
                _prevNavTime = navTime;

                String detailName = _metadata.GetProperty(PROP_TEST_CASE_ID, "unknown_test_case") + "_" + DEFAULT_DATA_FILE_SUFFIX;
                String outputKmlFile = Path.Combine(_procCtxt.OutputDirectory, DEFAULT_DATA_FILE_SUFFIX);
                LOGGER.Info("Creating KML file " + outputKmlFile);
                _kmlGenerator.CreateKmlOutput(outputKmlFile, detailName);

                _procCtxt.OutputImageFiles.Add(DEFAULT_DATA_FILE_SUFFIX);
            }

            if ((navTime - _prevNavTime).TotalMilliseconds < -TimeSpan.FromDays(1).TotalMilliseconds / 2)
            {
                _dayOffset += TimeSpan.FromDays(1);
                navTime = navTime.AddDays(1);
            }

            // A record whose time goes backwards is dropped without moving _prevNavTime, so later
            // records are checked against the last accepted one; e.g. 12:00:01.50 followed by
            // 12:00:01.40 gives -100 ms and is skipped.
            if ((navTime - _prevNavTime).TotalMilliseconds < 0)
            {
                return;
            }


            double elapsedMilliseconds = (navTime - _startNavTime).TotalMilliseconds;
            // The sub-second part in nanoseconds: a time ending in .25 gives 250 ms, so
            // 250,000,000.
            int navTimeNano = navTime.Millisecond * 1000000;
            DateTimeOffset realTime = _procCtxt.UtcTime.AddMilliseconds(elapsedMilliseconds);

            _kmlGenerator.AppendKmlOutput(
                _procCtxt.ElapsedTimeInSec,
                navTimeNano,
                (Double)data.Longitude,
                (Double)data.Latitude,
                (Double)data.Altitude,
                null,                   // POI (Point Of Interest)
                realTime.DateTime,
                (byte)data.FixType,
                (uint)elapsedMilliseconds,
                (int)(data.Speed * 1000),
                null,                   // Yaw acceleration
                (Double)data.Heading,
                1,
                (byte)data.NumberSV,
                null);

            _prevNavTime = navTime;
        }

        /// <summary>
        /// The generator is set to null after finalizing, so a second Close does not finalize
        /// again.
        /// </summary>
        public override void Close()
        {
            if (_kmlGenerator != null)
            {
                _kmlGenerator.FinalizeKmlOutput();
                _kmlGenerator = null;
            }

            base.Close();
        }
    }
}
