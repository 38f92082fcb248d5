/*
 * Holds hardware monitoring values for noise, AgcCnt, antenna status and power, jamming indicator
 * and jamming state, all kept as raw numbers.
 */
namespace RecordingAnalyzer.Ubx.Data
{
    internal class MonHwData
    {
        public uint NoisePerMS { get; set; }

        public uint AgcCnt { get; set; }

        public uint AntStatus { get; set; }

        public uint AntPower { get; set; }

        public uint JamInd { get; set; }

        public byte Flags { get; set; }

        public byte JammingState { get; set; }
    }
}
