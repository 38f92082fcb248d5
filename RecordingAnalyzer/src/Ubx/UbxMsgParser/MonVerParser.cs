/*
 * Decodes the payload for key 0x0A04 into a MonVerData record made of NUL-padded ASCII strings: a
 * 30-byte software string and a 10-byte hardware string, then any number of 30-byte extension
 * strings. Lengths outside 40 to 1024 bytes log a warning and return null.
 */
using log4net;
using RecordingAnalyzer.Ubx.Data;
using System;
using System.Reflection;
using System.Text;

namespace RecordingAnalyzer.Ubx.UbxMsgParser
{
    class MonVerParser : IUbxMsgParser
    {
        private static readonly ILog LOGGER = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private const UInt16 UBX_MSG_TYPE = 0x0A04;
        private const int MaxMessageSize = 1024;
        private const int MinMessageSize = 40;
        private const int BLOCK_SIZE_FIXED = 40;
        private const int BLOCK_SIZE_EXT = 30;

        public UInt16 GetMessageType()
        {
            return UBX_MSG_TYPE;
        }

        public object ParseMessage(byte[] buffer, int offset, int length)
        {
            if (length < MinMessageSize || length > MaxMessageSize)
            {
                LOGGER.Warn("Bad message size: length=" + length);
                return null;
            }
            if (buffer.Length - offset < length)
            {
                LOGGER.Warn("Bad data size");
                return null;
            }

            MonVerData resp = new MonVerData();

            // Strings are read relative to offset, which is where the handler places
            // the payload; trailing NUL characters are trimmed.
            resp.SwVersion = Encoding.ASCII.GetString(buffer, offset, BLOCK_SIZE_EXT).TrimEnd('\x0');
            resp.HwVersion = Encoding.ASCII.GetString(buffer, offset + BLOCK_SIZE_EXT, 10).TrimEnd('\x0');

            // Bytes beyond the fixed 40-byte block; when the length is exactly 40 nothing follows
            // and Extensions stays unset.
            int extSize = length - BLOCK_SIZE_FIXED;
            if (extSize > 0)
            {
                // A remainder only logs a warning; integer division below drops the partial block,
                // e.g. length 85 gives 45 extra bytes, one extension and 15 ignored bytes.
                if (extSize % BLOCK_SIZE_EXT != 0)
                {
                    LOGGER.Warn("MON-VER message size not a function of (40 + 30 * N), actual size=" + length);
                }
                // e.g. length 100 gives 60 extra bytes, so two extension strings read at offsets
                // 40 and 70.
                int numExtBlocks = extSize / BLOCK_SIZE_EXT;
                resp.Extensions = new string[numExtBlocks];
                for (int i = 0; i < numExtBlocks; i++)
                {
                    resp.Extensions[i] = Encoding.ASCII.GetString(buffer, offset + BLOCK_SIZE_FIXED + BLOCK_SIZE_EXT * i, BLOCK_SIZE_EXT).TrimEnd('\x0');
                }
            }

            return resp;
        }


    }

}
