/*
 * Turns each parsed navigation-satellite record into one row of the output file. Process writes
 * elapsed time, time of week and satellite count, then tallies the record's per-satellite blocks
 * by status flag, by signal strength and by satellite system. WriteHeaders writes the matching
 * column names, so both methods must emit the same 28 fields in the same order. Records of any
 * other type produce no row, and the signal thresholds are read both when headers are written and
 * on every row.
 */
using log4net;
using RecordingAnalyzer.Core;
using System;
using System.Linq;

namespace RecordingAnalyzer.Ubx.Processor
{
    internal class GraphNavSat : BaseGraphProcessor
    {
        private const string DATA_FILE_NAME = "ubx_nav-sat.tsv";

        private static readonly ILog LOGGER = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Blocks are compared with &gt;=, so the three columns are cumulative. A satellite with
        /// cno 35 counts under Medium (30) and Low (20) but not under High (40). Changing a
        /// threshold after the headers are written leaves the old value in its column label.
        /// </summary>
        public byte CNoThresholdHigh { get; set; } = 40;
        public byte CNoThresholdMedium { get; set; } = 30;
        public byte CNoThresholdLow { get; set; } = 20;

        public GraphNavSat()
            : base(DATA_FILE_NAME)
        {
        }

        public override void Initialize(Core.Properties metadata, BaseProcessContext procCtxt)
        {
            base.Initialize(metadata, procCtxt);
        }

        public override void Process()
        {
            // The as-cast yields null for any other record type, and the early return then writes
            // nothing for it, not even an empty line.
            var data = _procCtxt.ParsedRecord as Data.NavSatData;
            if (data == null)
            {
                return;
            }

            // Set only once a row is actually written for this record.
            _hasData = true;

            // Assumes the context is a UbxProcessContext; any other context type throws
            // InvalidCastException here.
            double elapsedTimeInSec = ((UbxProcessContext)_procCtxt).ElapsedTimeInSec;
            WriteField(elapsedTimeInSec);
            WriteField(data.iTOW);
            WriteField(data.NumSvs);

            // A block counts when any bit of the mask is set. One satellite can fall in several
            // flag columns, so these fifteen counts need not add up to NumSvs.
            WriteField(data.RepeatedBlocks.Count(blk => (blk.flags & Data.NavSatData.FlagValues.QUALITY_IND) != 0));       // count(Flag==QUALITY_IND)
            WriteField(data.RepeatedBlocks.Count(blk => (blk.flags & Data.NavSatData.FlagValues.SV_USED) != 0));            // count(Flag==SV_USED)
            WriteField(data.RepeatedBlocks.Count(blk => (blk.flags & Data.NavSatData.FlagValues.HEALTH) != 0));             // count(Flag==HEALTH)
            WriteField(data.RepeatedBlocks.Count(blk => (blk.flags & Data.NavSatData.FlagValues.DIFF_CORR) != 0));          // count(Flag==DIFF_CORR)
            WriteField(data.RepeatedBlocks.Count(blk => (blk.flags & Data.NavSatData.FlagValues.SMOOTHED) != 0));           // count(Flag==SMOOTHED)
            WriteField(data.RepeatedBlocks.Count(blk => (blk.flags & Data.NavSatData.FlagValues.ORBIT_SOURCE) != 0));       // count(Flag==ORBIT_SOURCE)
            WriteField(data.RepeatedBlocks.Count(blk => (blk.flags & Data.NavSatData.FlagValues.EPH_AVAIL) != 0));          // count(Flag==EPH_AVAIL)
            WriteField(data.RepeatedBlocks.Count(blk => (blk.flags & Data.NavSatData.FlagValues.ALM_AVAIL) != 0));          // count(Flag==ALM_AVAIL)
            WriteField(data.RepeatedBlocks.Count(blk => (blk.flags & Data.NavSatData.FlagValues.ANO_AVAIL) != 0));          // count(Flag==ANO_AVAIL)
            WriteField(data.RepeatedBlocks.Count(blk => (blk.flags & Data.NavSatData.FlagValues.AOP_AVAIL) != 0));          // count(Flag==AOP_AVAIL)
            WriteField(data.RepeatedBlocks.Count(blk => (blk.flags & Data.NavSatData.FlagValues.SBAS_CORR_USED) != 0));      // count(Flag==SBAS_CORR_USED)
            WriteField(data.RepeatedBlocks.Count(blk => (blk.flags & Data.NavSatData.FlagValues.RTCM_CORR_USED) != 0));      // count(Flag==RTCM_CORR_USED)
            WriteField(data.RepeatedBlocks.Count(blk => (blk.flags & Data.NavSatData.FlagValues.PR_CORR_USED) != 0));        // count(Flag==PR_CORR_USED)
            WriteField(data.RepeatedBlocks.Count(blk => (blk.flags & Data.NavSatData.FlagValues.CR_CORR_USED) != 0));        // count(Flag==CR_CORR_USED)
            WriteField(data.RepeatedBlocks.Count(blk => (blk.flags & Data.NavSatData.FlagValues.DO_CORR_USED) != 0));        // count(Flag==DO_CORR_USED)

            // For example, with cno values 45, 35 and 25 and the default thresholds, this writes
            // 1, 2, 3.
            WriteField(data.RepeatedBlocks.Count(blk => blk.cno >= CNoThresholdHigh));       // count(CN0>=High)
            WriteField(data.RepeatedBlocks.Count(blk => blk.cno >= CNoThresholdMedium));     // count(CN0>=Medium)
            WriteField(data.RepeatedBlocks.Count(blk => blk.cno >= CNoThresholdLow));        // count(CN0>=Low)

            // Relies on the enum's implicit values (GPS=0 through GLONASS=6) equalling gnssId. A
            // block with any other id is counted in none of these seven columns.
            WriteField(data.RepeatedBlocks.Count(blk => blk.gnssId == (int)GnssType.GPS));      // count(gnssID==0)
            WriteField(data.RepeatedBlocks.Count(blk => blk.gnssId == (int)GnssType.SBAS));     // count(gnssID==1) 
            WriteField(data.RepeatedBlocks.Count(blk => blk.gnssId == (int)GnssType.GALILEO));  // count(gnssID==2) 
            WriteField(data.RepeatedBlocks.Count(blk => blk.gnssId == (int)GnssType.BEIDOU));   // count(gnssID==3) 
            WriteField(data.RepeatedBlocks.Count(blk => blk.gnssId == (int)GnssType.IMES));     // count(gnssID==4) 
            WriteField(data.RepeatedBlocks.Count(blk => blk.gnssId == (int)GnssType.QZSS));     // count(gnssID==5) 
            WriteField(data.RepeatedBlocks.Count(blk => blk.gnssId == (int)GnssType.GLONASS));  // count(gnssID==6) 

            // Ends the row, so each qualifying record yields exactly one line.
            WriteLine();
        }

        /// <summary>
        /// Field order here must mirror Process exactly, or values land under the wrong column
        /// names.
        /// </summary>
        protected override void WriteHeaders()
        {
            WriteField("ElapsedTimeInMsec");
            WriteField("iTOW");
            WriteField("NumSvs");
            WriteField("Count(Flag==QUALITY_IND)");
            WriteField("Count(Flag==SV_USED)");
            WriteField("Count(Flag==HEALTH)");
            WriteField("Count(Flag==DIFF_CORR)");
            WriteField("Count(Flag==SMOOTHED)");
            WriteField("Count(Flag==ORBIT_SOURCE)");
            WriteField("Count(Flag==EPH_AVAIL)");
            WriteField("Count(Flag==ALM_AVAIL)");
            WriteField("Count(Flag==ANO_AVAIL)");
            WriteField("Count(Flag==AOP_AVAIL)");
            WriteField("Count(Flag==SBAS_CORR_USED)");
            WriteField("Count(Flag==RTCM_CORR_USED)");
            WriteField("Count(Flag==PR_CORR_USED)");
            WriteField("Count(Flag==CR_CORR_USED)");
            WriteField("Count(Flag==DO_CORR_USED)");
            // The label embeds the threshold value in force when headers are written, for example
            // "Count(CN0>=40)" with the default.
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
        /// Members take values 0 to 7 in declaration order. Reordering them would change which
        /// gnssId each system column counts. UNKONWN (7) is never tallied.
        /// </summary>
        private enum GnssType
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
    }
}
