using RecordingAnalyzer.Core;

namespace RecordingAnalyzer.Ubx
{
    /// <summary>
    /// UBX message parser
    /// </summary>
    public interface IUbxMsgParser
    {
        /// <summary>
        /// Get message type
        /// </summary>
        /// <returns></returns>
        ushort GetMessageType();

        /// <summary>
        /// Parse a UBX message
        /// </summary>
        /// <param name="buffer"></param>
        /// <param name="offset"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        object ParseMessage(byte[] buffer, int offset, int length);
    }
}
