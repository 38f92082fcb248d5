/*
 * Turns each parsed satellite-info record into one tab-separated row of per-satellite tallies.
 * Each row holds elapsed time, iTOW and NumCh, then counts of repeated blocks by flag, by lock
 * quality, by signal level against three thresholds, and by constellation derived from the
 * satellite id. Process ignores records of any other type, so the file has one row per matching
 * record. WriteHeaders and Process must write the same number of fields in the same order, so a
 * new column has to be added to both.
 */
using RecordingAnalyzer.Core;
using RecordingAnalyzer.Ubx.Data;
using System;
using System.Linq;
using System.Reflection;

namespace RecordingAnalyzer.Ubx.Processor
{
    class GraphNavSvInfo : BaseGraphProcessor
    {
        private const string DATA_FILE_NAME = "ubx_nav-svinfo.tsv";

        private static readonly log4net.ILog LOGGER = log4net.LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Constellation buckets returned by GetGnssType. UNKONWN has no output column, so a block
        /// whose id falls outside every mapped range is left out of all constellation counts.
        /// </summary>
        enum GnssType
        {
            GPS,
            SBAS,
            GALILEO,
            BEIDOU,
            IMES,
            QZSS,
            GLONASS,
            UNKONWN
        }

        /// <summary>
        /// Inclusive lower bounds for the three signal-level columns. The header text is built from
        /// these values, so they should hold their final values before the header row is written,
        /// or the labels will not match the counts.
        /// </summary>
        public byte CNoThresholdHigh { get; set; } = 40;
        public byte CNoThresholdMedium { get; set; } = 30;
        public byte CNoThresholdLow { get; set; } = 20;

        public GraphNavSvInfo() : base(DATA_FILE_NAME)
        {
        }

        public override void Initialize(Core.Properties metadata, BaseProcessContext procCtxt)
        {
            base.Initialize(metadata, procCtxt);
        }

        public override void Process()
        {
            NavSvinfoData parsedData = _procCtxt.ParsedRecord as NavSvinfoData;
            // Any other record type writes no row and leaves _hasData unchanged, so a recording
            // with no such records never sets it.
            if (parsedData == null)
            {
                return;
            }

            _hasData = true;
            // The cast assumes the shared context is a UbxProcessContext; any other context type
            // throws InvalidCastException here.
            double elapsedTime = ((UbxProcessContext)_procCtxt).ElapsedTimeInSec;
            WriteField(elapsedTime);
            WriteField(parsedData.iTOW);
            // NumCh is written as reported, not recomputed, so it can differ from the block counts
            // that follow; an empty block list gives zero in every count column. The quality
            // column for CODE_LOCKED_AND_TIME_SYNCHRONIZED and above overlaps the single-level
            // quality columns written after it, so it is not a separate bucket.
            WriteField(parsedData.NumCh);

            // Count of having flag: SV_USED
            WriteField(parsedData.RepeatedBlocks.Count(blk => (blk.flags & NavSvinfoData.FlagValues.SV_USED) != 0));

            // Count of having flag: UNHEALTHY
            WriteField(parsedData.RepeatedBlocks.Count(blk => (blk.flags & NavSvinfoData.FlagValues.UNHEALTHY) != 0));

            // Count of lock state: Locked
            WriteField(parsedData.RepeatedBlocks.Count(blk => blk.quality >= NavSvinfoData.QualityIndValues.CODE_LOCKED_AND_TIME_SYNCHRONIZED));

            // Count of lock state: CODE_AND_CARRIER_LOCKED_AND_TIME_SYNCHRONIZED_7
            WriteField(parsedData.RepeatedBlocks.Count(blk => blk.quality == NavSvinfoData.QualityIndValues.CODE_AND_CARRIER_LOCKED_AND_TIME_SYNCHRONIZED_7));

            // Count of lock state: CODE_AND_CARRIER_LOCKED_AND_TIME_SYNCHRONIZED_6
            WriteField(parsedData.RepeatedBlocks.Count(blk => blk.quality == NavSvinfoData.QualityIndValues.CODE_AND_CARRIER_LOCKED_AND_TIME_SYNCHRONIZED_6));

            // Count of lock state: CODE_AND_CARRIER_LOCKED_AND_TIME_SYNCHRONIZED_5
            WriteField(parsedData.RepeatedBlocks.Count(blk => blk.quality == NavSvinfoData.QualityIndValues.CODE_AND_CARRIER_LOCKED_AND_TIME_SYNCHRONIZED_5));

            // Count of lock state: CODE_LOCKED_AND_TIME_SYNCHRONIZED(4)
            WriteField(parsedData.RepeatedBlocks.Count(blk => blk.quality == NavSvinfoData.QualityIndValues.CODE_LOCKED_AND_TIME_SYNCHRONIZED));

            // Count of lock state: DETECTED_BUT_UNUSABLE(3)
            WriteField(parsedData.RepeatedBlocks.Count(blk => blk.quality == NavSvinfoData.QualityIndValues.DETECTED_BUT_UNUSABLE));

            // Count of lock state: ACQUIRED(2)
            WriteField(parsedData.RepeatedBlocks.Count(blk => blk.quality == NavSvinfoData.QualityIndValues.ACQUIRED));

            // Count of lock state: SEARCHING(1)
            WriteField(parsedData.RepeatedBlocks.Count(blk => blk.quality == NavSvinfoData.QualityIndValues.SEARCHING));

            // Count of lock state: NO_SIGNAL(0)
            WriteField(parsedData.RepeatedBlocks.Count(blk => blk.quality == NavSvinfoData.QualityIndValues.NO_SIGNAL));

            // Count of CNO >= X
            WriteField(parsedData.RepeatedBlocks.Count(blk => blk.cno >= CNoThresholdHigh));
            // The thresholds make cumulative columns, not bands. With the defaults, a block at 35
            // counts under 30 and 20 but not under 40, so when High ≥ Medium ≥ Low each column is
            // at least as large as the one before it.
            WriteField(parsedData.RepeatedBlocks.Count(blk => blk.cno >= CNoThresholdMedium));
            WriteField(parsedData.RepeatedBlocks.Count(blk => blk.cno >= CNoThresholdLow));

            // GNSS Count
            WriteField(parsedData.RepeatedBlocks.Count(blk => GetGnssType(blk.svid) == GnssType.GPS));
            // GetGnssType is called again for every constellation column, so the block list is
            // scanned seven times per record; each block lands in at most one of these columns.
            WriteField(parsedData.RepeatedBlocks.Count(blk => GetGnssType(blk.svid) == GnssType.SBAS));
            WriteField(parsedData.RepeatedBlocks.Count(blk => GetGnssType(blk.svid) == GnssType.GALILEO));
            WriteField(parsedData.RepeatedBlocks.Count(blk => GetGnssType(blk.svid) == GnssType.BEIDOU));
            WriteField(parsedData.RepeatedBlocks.Count(blk => GetGnssType(blk.svid) == GnssType.IMES));
            WriteField(parsedData.RepeatedBlocks.Count(blk => GetGnssType(blk.svid) == GnssType.QZSS));
            WriteField(parsedData.RepeatedBlocks.Count(blk => GetGnssType(blk.svid) == GnssType.GLONASS));
            // Ends the row for this record; the column count must equal the header row's.
            WriteLine();
        }

        /// <summary>
        /// Writes labels in the same order as Process writes values. The three signal labels embed
        /// the current thresholds, for example "Count(CN0&gt;=40)" with the defaults.
        /// </summary>
        protected override void WriteHeaders()
        {
            WriteField("ElapsedTimeInMsec");
            WriteField("iTOW");
            WriteField("NumCh");
            WriteField("Count(Flag==SV_USED)");
            WriteField("Count(Flag==UNHEALTHY)");
            WriteField("Count(Quality>=4)");
            WriteField("Count(Quality==CODE_AND_CARRIER_LOCKED_AND_TIME_SYNCHRONIZED_7)");
            WriteField("Count(Quality==CODE_AND_CARRIER_LOCKED_AND_TIME_SYNCHRONIZED_6)");
            WriteField("Count(Quality==CODE_AND_CARRIER_LOCKED_AND_TIME_SYNCHRONIZED_5)");
            WriteField("Count(Quality==CODE_LOCKED_AND_TIME_SYNCHRONIZED(4))");
            WriteField("Count(Quality==DETECTED_BUT_UNUSABLE(3))");
            WriteField("Count(Quality==ACQUIRED(2))");
            WriteField("Count(Quality==SEARCHING(1))");
            WriteField("Count(Quality==NO_SIGNAL(0))");
            WriteField("Count(CN0>=" + CNoThresholdHigh + ")");
            WriteField("Count(CN0>=" + CNoThresholdMedium + ")");
            WriteField("Count(CN0>=" + CNoThresholdLow + ")");
            WriteField("GPS SV COUNT");
            WriteField("SBAS SV COUNT");
            WriteField("Galileo SV COUNT");
            WriteField("BeiDou SV COUNT");
            WriteField("IMES SV COUNT");
            WriteField("QZSS SV COUNT");
            WriteField("GLONASS SV COUNT");
            WriteLine();
        }

        /// <summary>
        /// Maps a satellite id to a constellation with inclusive range tests. The ranges do not
        /// overlap, so the order of the tests does not change the result. For example, 40 fails the
        /// GPS, SBAS, Galileo and first BeiDou ranges, then matches 33 to 64 and returns BEIDOU.
        /// </summary>
        private static GnssType GetGnssType(int svid)
        {
            if (1 <= svid && svid <= 32)
                return GnssType.GPS;

            if (120 <= svid && svid <= 158)
                return GnssType.SBAS;

            if (211 <= svid && svid <= 246)
                return GnssType.GALILEO;

            // BEIDOU is reached from two separate ranges, 159 to 163 and 33 to 64.
            if (159 <= svid && svid <= 163)
                return GnssType.BEIDOU;
            if (33 <= svid && svid <= 64)
                return GnssType.BEIDOU;

            if (173 <= svid && svid <= 182)
                return GnssType.IMES;

            if (193 <= svid && svid <= 197)
                return GnssType.QZSS;

            if (65 <= svid && svid <= 96)
                return GnssType.GLONASS;
            // A single id outside both GLONASS ranges, 255, is also classed as GLONASS.
            if (svid == 255)
                return GnssType.GLONASS;

            // Any other id, such as 0 or 100, yields UNKONWN and is counted in no constellation
            // column.
            return GnssType.UNKONWN;
        }
    }
}
