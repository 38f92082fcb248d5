/*
 * Holds a per-channel satellite information message filled by NavSvinfoParser: header values plus
 * one RepeatedBlock per channel. RepeatedBlocks defaults to a shared empty array, so a zero
 * channel count still leaves a usable array. The enums name the flag bits, the quality levels and
 * the chip generation values.
 */
namespace RecordingAnalyzer.Ubx.Data
{
    class NavSvinfoData
    {
        public uint iTOW
        {
            get;
            set;
        }

        /// <summary>
        /// Stored as a uint, but when filled by NavSvinfoParser it comes from one byte and never
        /// exceeds 255.
        /// </summary>
        public uint NumCh
        {
            get;
            set;
        }

        public byte GlobalFlags
        {
            get;
            set;
        }

        public uint Reserved1
        {
            get;
            set;
        }

        public RepeatedBlock[] RepeatedBlocks
        {
            get;
            set;
        }

        /// <summary>
        /// One zero-length array shared by all instances, so a new record's RepeatedBlocks is never
        /// null.
        /// </summary>
        static private RepeatedBlock[] EMPTY_REPEATED_BLOCKS = new RepeatedBlock[0];

        public NavSvinfoData()
        {
            RepeatedBlocks = EMPTY_REPEATED_BLOCKS;
        }

        public enum ChipGenValues : byte
        {
            ANTARIS__ANTARIS_4 = 0,
            U_BLOX_5 = 1,
            U_BLOX_6 = 2,
            U_BLOX_7 = 3,
            U_BLOX_8__U_BLOX_M8 = 4
        }

        /// <summary>
        /// Each member is one bit of the flags byte. For example, 0x05 means SV_USED and
        /// ORBIT_AVAIL.
        /// </summary>
        public enum FlagValues : byte
        {
            SV_USED = 1 << 0,
            DIFF_CORR = 1 << 1,
            ORBIT_AVAIL = 1 << 2,
            ORBIT_EPH = 1 << 3,
            UNHEALTHY = 1 << 4,
            ORBIT_ALM = 1 << 5,
            ORBIT_AOP = 1 << 6,
            SMOOTHED = 1 << 7
        }

        /// <summary>
        /// Quality is a whole number from 0 to 7, not a bit set. Levels 5 to 7 have the same name
        /// apart from the numeric suffix.
        /// </summary>
        public enum QualityIndValues : byte
        {
            NO_SIGNAL = 0,
            SEARCHING = 1,
            ACQUIRED = 2,
            DETECTED_BUT_UNUSABLE = 3,
            CODE_LOCKED_AND_TIME_SYNCHRONIZED = 4,
            CODE_AND_CARRIER_LOCKED_AND_TIME_SYNCHRONIZED_5 = 5,
            CODE_AND_CARRIER_LOCKED_AND_TIME_SYNCHRONIZED_6 = 6,
            CODE_AND_CARRIER_LOCKED_AND_TIME_SYNCHRONIZED_7 = 7
        }

        /// <summary>
        /// One channel's 12-byte entry. elev is signed, and prRes is 4 bytes wide, unlike the
        /// 2-byte prRes in NavSatData.
        /// </summary>
        public class RepeatedBlock
        {
            public byte chn 
            {
                get;
                set;
            }

            public byte svid 
            {
                get;
                set;
            }

            public FlagValues flags 
            {
                get;
                set;
            }

            public QualityIndValues quality 
            {
                get;
                set;
            }

            public byte cno 
            {
                get;
                set;
            }

            public sbyte elev 
            {
                get;
                set;
            }

            public short azim 
            {
                get;
                set;
            }

            public int prRes 
            {
                get;
                set;
            }
        }
    }
}
