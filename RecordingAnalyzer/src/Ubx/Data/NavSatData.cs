/*
 * Holds a satellite list message: header fields plus one RepeatedBlock per satellite, which
 * NavSatParser fills in received order. RepeatedBlocks starts as a shared empty array, and the
 * parser replaces it with a new array of NumSvs blocks.
 */
namespace RecordingAnalyzer.Ubx.Data
{
    class NavSatData
    {
        public uint iTOW
        {
            get;
            set;
        }

        public byte Version
        {
            get;
            set;
        }

        public byte NumSvs
        {
            get;
            set;
        }

        public ushort Reserved1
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
        /// Shared by every instance that has not yet received blocks. Having no elements, it holds
        /// nothing that could be changed through one instance.
        /// </summary>
        static private RepeatedBlock[] EMPTY_REPEATED_BLOCKS = new RepeatedBlock[0];

        public NavSatData()
        {
            RepeatedBlocks = EMPTY_REPEATED_BLOCKS;
        }

        /// <summary>
        /// Members name single bits of the 32-bit flags word and are tested with bitwise AND.
        /// Unnamed bits stay in the value, so 0x00000009 is SV_USED plus bit 0.
        /// </summary>
        public enum FlagValues :uint
        {
           QUALITY_IND = 0x00000004,
           SV_USED = 0x00000008,
           HEALTH = 0x00000020,
           DIFF_CORR = 0x00000040,
           SMOOTHED = 0x00000080,
           ORBIT_SOURCE = 0x00000400,
           EPH_AVAIL = 0x00000800,
           ALM_AVAIL = 0x00001000,
           ANO_AVAIL = 0x00002000,
           AOP_AVAIL = 0x00004000,
           SBAS_CORR_USED = 0x00010000,
           RTCM_CORR_USED = 0x00020000,
           PR_CORR_USED = 0x00100000,
           CR_CORR_USED = 0x00200000,
           DO_CORR_USED = 0x00400000
        }

 
        /// <summary>
        /// One satellite's 12-byte entry, read in the order gnssId, svid, cno, elev, azim, prRes,
        /// flags. elev is signed, so negative values survive.
        /// </summary>
        public class RepeatedBlock
        {
            public byte gnssId
            {
                get;
                set;
            }

            public byte svid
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

            public short prRes
            {
                get;
                set;
            }
            
            public FlagValues flags
            {
                get;
                set;
            }
        }
    }


}
