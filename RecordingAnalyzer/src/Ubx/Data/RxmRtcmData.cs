/*
 * Holds a correction-status record. CrcFailed repeats bit 0 of Flags as a bool, set by
 * RxmRtcmParser when it fills the record.
 */
namespace RecordingAnalyzer.Ubx.Data
{
     class RxmRtcmData
    {
        public byte Version { get; set; }

        public FlagsField Flags { get; set; }

        public ushort SubType { get; set; }

        public ushort RefStation { get; set; }

        public ushort MsgType { get; set; }

        public bool CrcFailed { get; set; }

        public enum FlagsField : byte
        {
            CrcFailed = 1 << 0
        }
    }
}
