/*
 * Holds a sensor fusion status message. Raw status bytes are stored as read, and computed
 * properties split them into bit fields through a shared mask-and-shift helper. Each RepeatedBlock
 * does the same for one sensor's status and fault bytes. Nothing is validated, and every getter
 * recomputes its value from the stored bytes.
 */
namespace RecordingAnalyzer.Ubx.Data
{
    class EsfStatusData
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

        public byte InitStatus1
        {
            get;
            set;
        }

        public byte InitStatus2
        {
            get;
            set;
        }

        /// <summary>
        /// InitStatus1 is split into bits 0-1, 2-4 and 5-6 for WtInitStatus, MntAlgStatus and
        /// InsInitStatus. For 0x6D these give 1, 3 and 3. Bit 7 is not exposed.
        /// </summary>
        public byte WtInitStatus
        {
            get { return GetInitStatus(InitStatus1, 0, 2); }
        }

        public byte MntAlgStatus
        {
            get { return GetInitStatus(InitStatus1, 2, 3); }
        }

        public byte InsInitStatus
        {
            get { return GetInitStatus(InitStatus1, 5, 2); }
        }

        /// <summary>
        /// Only bits 0-1 of InitStatus2 are exposed.
        /// </summary>
        public byte ImuInitStatus
        {
            get { return GetInitStatus(InitStatus2, 0, 2); }
        }

        public byte FusionMode
        {
            get;
            set;
        }

        public byte NumSens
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
        /// One zero-length array is shared by all instances, so RepeatedBlocks is never null on a
        /// new instance and empty messages allocate nothing.
        /// </summary>
        static private readonly RepeatedBlock[] EMPTY_REPEATED_BLOCKS = new RepeatedBlock[0];

        public EsfStatusData()
        {
            RepeatedBlocks = EMPTY_REPEATED_BLOCKS;
        }

        /// <summary>
        /// Builds a mask of numBits ones and applies it after shifting. With startBit 2 and numBits
        /// 3 the mask is 0x07, so 0x6D &gt;&gt; 2 = 0x1B and 0x1B &amp; 0x07 = 3.
        /// </summary>
        private static byte GetInitStatus(byte rawByte, int startBit, int numBits)
        {
            byte mask = (byte)((1 << numBits) - 1);
            return (byte)((rawByte >> startBit) & mask);
        }

        /// <summary>
        /// One entry per sensor. Every decoded property is derived from the four raw bytes each
        /// time it is read.
        /// </summary>
        public  class RepeatedBlock
        {
            public byte SensStatus1
            {
                get;
                set;
            }

            public byte SensStatus2
            {
                get;
                set;
            }

            public byte Freq
            {
                get;
                set;
            }

            public byte Faults
            {
                get;
                set;
            }

            /// <summary>
            /// For SensStatus1 0xC5 the type is 5, and IsSensorUsed and IsSensorReady are both 1.
            /// </summary>
            public SensorDataType SensorType
            {
                // Last 6 bits in sensStatus1
                get { return (SensorDataType)(byte)(SensStatus1 & 0x3F); }
            }

            public byte IsSensorUsed
            {
                // 7th bit in sensStatus1
                get { return (byte)((SensStatus1 >> 6) & 0x01); }
            }

            public byte IsSensorReady
            {
                // Last bit in sensStatus1
                get { return (byte)((SensStatus1 >> 7) & 0x01); }
            }

            /// <summary>
            /// Bits 4-7 of SensStatus2 are not exposed.
            /// </summary>
            public byte CalibStatus
            {
                // First 2 bits in sensStatus2
                get { return (byte)(SensStatus2 & 0x03); }
            }

            public byte TimeStatus
            {
                // Next 2 bits in sensStatus2
                get { return (byte)((SensStatus2 >> 2) & 0x03); }
            }

            /// <summary>
            /// Each fault getter returns 0 or 1 from one of bits 0 to 3 of Faults. Faults 0x0A sets
            /// FaultBadTTag and FaultNoisyMeas.
            /// </summary>
            public byte FaultBadMeas
            {
                get { return (byte)(Faults & 0x01); }
            }

            public byte FaultBadTTag
            {
                get { return (byte)((Faults >> 1) & 0x01); }
            }

            public byte FaultMissingMeas
            {
                get { return (byte)((Faults >> 2) & 0x01); }
            }

            public byte FaultNoisyMeas
            {
                get { return (byte)((Faults >> 3) & 0x01); }
            }
        }
    }
}
