/*
 * Holds transmit buffer statistics: pending, usage and peak usage for each of TARGET_COUNT
 * targets, plus totals and error bits.
 */
namespace RecordingAnalyzer.Ubx.Data
{
    internal class MonTxbufData
    {

        /// <summary>
        /// The arrays are created once with six entries each. The properties are get-only, so
        /// values are written into them in place.
        /// </summary>
        public ushort[] Pending { get; } = new ushort[TARGET_COUNT];

        public ushort[] Usage { get; } = new ushort[TARGET_COUNT];

        public ushort[] PeakUsage { get; } = new ushort[TARGET_COUNT];

        public const int TARGET_COUNT = 6;

        public ushort TotalUsage { get; set; }

        public ushort TotalPeakUsage { get; set; }

        public ErrorType Errors { get; set; }

        /// <summary>
        /// Index of each target port in the per-target arrays.
        /// </summary>
        public enum PortIndex
        {
            I2C = 0,
            UART1 = 1,
            UART2 = 2,
            USB = 3,
            SPI = 4,
        }

        /// <summary>
        /// Errors use the top three bits and may be combined.
        /// </summary>
        public enum ErrorType : byte
        {
            ALLOC = 1 << 7,
            MEM = 1 << 6,
            LIMIT = 1 << 5,
        }
    }
}
