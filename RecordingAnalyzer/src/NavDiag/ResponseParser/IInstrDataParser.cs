using RecordingAnalyzer.Core;
using RecordingAnalyzer.NavDiag.Data;

namespace RecordingAnalyzer.NavDiag.ResponseParser
{
    /// <summary>
    /// Parser for different instruction in the diagnostic payload
    /// </summary>
    public interface IInstrDataParser
    {
        /// <summary>
        /// Category
        /// </summary>
        byte Category { get; }

        /// <summary>
        /// Record type
        /// </summary>
        byte RecordType { get; }

        /// <summary>
        /// Initialize
        /// </summary>
        void Initialize(Properties metadata);

        /// <summary>
        /// Parse instruction data
        /// </summary>
        /// <param name="buffer"></param>
        /// <param name="offset"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        InstrData ParseInstrData(byte[] buffer, int offset, int length);
    }
}
