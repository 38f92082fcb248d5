/*
 * Decodes the fixed 28-byte payload for key 0x0A08 into a MonTxbufData record by indexing buffer
 * directly rather than through a reader. Any other length logs a warning and returns null.
 */
using log4net;
using RecordingAnalyzer.Ubx.Data;
using System;
using System.Reflection;

namespace RecordingAnalyzer.Ubx.UbxMsgParser
{
    class MonTxbufParser : IUbxMsgParser
    {
        private static readonly ILog LOGGER = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private const UInt16 UBX_MSG_TYPE = 0x0A08;
        private const int MessageSize = 28;

        public UInt16 GetMessageType()
        {
            return UBX_MSG_TYPE;
        }

        public object ParseMessage(byte[] buffer, int offset, int length)
        {
            if (length != MessageSize)
            {
                LOGGER.Warn("Bad message size: length=" + length);
                return null;
            }
            if (buffer.Length - offset < length)
            {
                LOGGER.Warn("Bad data size");
                return null;
            }

            MonTxbufData resp = new MonTxbufData();

            // Six entries each: Pending[i] is the little-endian ushort at byte 2i, Usage[i] byte
            // 12+i and PeakUsage[i] byte 18+i of the payload.
            for (int i = 0; i < 6; i++)
            {
                resp.Pending[i] = BitConverter.ToUInt16(buffer, offset + i * 2);
                resp.Usage[i] = (UInt16)(buffer[offset + 12 + i] & 0xFF);
                resp.PeakUsage[i] = (UInt16)(buffer[offset + 18 + i] & 0xFF);
            }
            // Bytes 24, 25 and 26 give the totals and the error flags; byte 27 is not read.
            resp.TotalUsage = (UInt16)(buffer[offset + 24] & 0xFF);
            resp.TotalPeakUsage = (UInt16)(buffer[offset + 25] & 0xFF);
            resp.Errors = (MonTxbufData.ErrorType)(buffer[offset + 26]);

            return resp;
        }


    }

}
