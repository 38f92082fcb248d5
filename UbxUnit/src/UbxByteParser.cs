/*
 * Turns a raw receiver byte stream into verified messages and builds outgoing frames in the same
 * layout. ParseBytes feeds each byte to ParseByte, a state machine that walks two sync bytes,
 * class, id, a little-endian length, the payload and two checksum bytes. The running checksum and
 * the frame fields are kept between calls, so bytes must arrive in stream order from one caller at
 * a time. A frame whose checksum matches goes to the one registered IUbxData whose ClassId equals
 * its class/id pair, and that object's Process runs synchronously inside ParseByte. The static
 * builders lay out the same frame for sending and fill its last two bytes with CalculateChecksum.
 */
using System;
using System.Collections.Generic;
using UbxUnit.Helpers;
using UbxUnit.Messages;

namespace UbxUnit
{
    /// <summary>
    /// Class containing methods for parsing bytes from the ublox module.
    /// </summary>
    public class UbxByteParser
    {
        #region Class-private member fields
        /// <summary>
        /// Register of IUbxData objects that process data from parsed UBX messages.
        /// </summary>
        private readonly List<IUbxData> m_registeredData = new List<IUbxData>();

        /// <summary>
        /// Every frame starts with these two bytes, and neither is included in the checksum.
        /// </summary>
        private const byte SyncByte1 = 0xB5;
        private const byte SyncByte2 = 0x62;
        /// <summary>
        /// Largest payload length accepted; a frame announcing more is counted in NumberSizeErrors
        /// and dropped before any buffer is allocated.
        /// </summary>
        private const int MaxLength = 1024;

        /// <summary>
        /// Holds the class byte in the high half and the id byte in the low half, so class 0x01
        /// with id 0x02 gives 0x0102; this key is compared with each handler's ClassId and used in
        /// MessageStats.
        /// </summary>
        private ushort m_currentClassId;
        /// <summary>
        /// Payload length taken from the two length bytes; m_data is allocated with exactly this
        /// size.
        /// </summary>
        private int m_expectedLength;
        private byte[] m_data;
        private byte m_checksumA;
        private byte m_checksumB;
        /// <summary>
        /// Running checksum over class, id, length and payload. It is zeroed only when a first sync
        /// byte starts a frame, and it is compared with the two received checksum bytes.
        /// </summary>
        private byte m_expectedChecksumA;
        private byte m_expectedChecksumB;
        /// <summary>
        /// Index of the next payload byte to store in m_data.
        /// </summary>
        private int m_currentPosition;

        /// <summary>
        /// States are listed in wire order because several transitions use ++ to step to the next
        /// member; reordering the members changes the parser.
        /// </summary>
        private enum ParserState
        {
            Reset,
            Sync2,
            Class,
            Id,
            LenLow,
            LenHigh,
            Data,
            ChecksumA,
            ChecksumB,
        }

        private ParserState m_parserState;
        #endregion

        /// <summary>
        /// These counters are only ever incremented and nothing here resets them, so they
        /// accumulate for the parser's lifetime.
        /// </summary>
        public int NumberOfChecksumErrors { get; private set; }
        public int NumberOfSyncErrors { get; private set; }
        public int NumberSizeErrors { get; private set; }

        /// <summary>
        /// When true, every header that reaches the Id state is counted, including frames that are
        /// later dropped for size or checksum errors.
        /// </summary>
        public bool KeepMessageStats { get; set; } = false;

        /// <summary>
        /// Returns the live dictionary that ParseByte updates, keyed by class/id.
        /// </summary>
        public SortedDictionary<int, int?> MessageStats => _dictMsg2Count;

        /// <summary>
        /// Keeps one handler per ClassId: a later object with a ClassId that is already registered
        /// is silently ignored, and the first one stays.
        /// </summary>
        public void RegisterData(IUbxData data)
        {
            if (!m_registeredData.Exists(x => x.ClassId == data.ClassId )) m_registeredData.Add(data);
        }

        private readonly SortedDictionary<int, int?> _dictMsg2Count = new SortedDictionary<int, int?>();

        /// <summary>
        /// Clamps length to the array size so the loop cannot read past the buffer; a zero or
        /// negative length parses nothing. State carries over between calls, so a frame may be
        /// split across several buffers.
        /// </summary>
        public void ParseBytes(byte[] data, int length)
        {
            if (length > data.Length) length = data.Length;
            for (int i = 0; i < length; i++)
            {
                ParseByte(data[i]);
            }
        }

        public void ParseByte(byte data)
        {
            switch (m_parserState)
            {
                // Any byte other than the first sync byte is skipped silently while the parser
                // hunts for a frame start.
                case ParserState.Reset:
                    if (data == SyncByte1)
                    {
                        m_expectedChecksumA = 0;
                        m_expectedChecksumB = 0;
                        m_currentPosition = 0;
                        m_parserState++;
                    }
                    break;
                // A repeated first sync byte keeps the parser waiting, so B5 B5 62 still starts a
                // frame. Any other byte counts as a sync error, and the hunt restarts with the
                // next byte rather than re-examining this one.
                case ParserState.Sync2:
                    if (data == SyncByte2)
                    {
                        m_parserState++;
                    }
                    else if (data == SyncByte1)
                    {
                        // PASS
                    }
                    else
                    {
                        NumberOfSyncErrors++;
                        m_parserState = ParserState.Reset;
                    }
                    break;
                case ParserState.Class:
                    CalculateRunningChecksum(data);
                    m_currentClassId = (ushort)(data << 8);
                    m_parserState++;
                    break;
                case ParserState.Id:
                    CalculateRunningChecksum(data);
                    m_currentClassId |= data;
                    m_parserState++;

                    // Counting happens before the length and checksum checks, so MessageStats
                    // counts headers seen, not messages delivered.
                    if (KeepMessageStats)
                    {
                        if (_dictMsg2Count.ContainsKey(m_currentClassId))
                        {
                            _dictMsg2Count[m_currentClassId] += 1;
                        }
                        else
                        {
                            _dictMsg2Count[m_currentClassId] = 1;
                        }
                    }
                    break;
                case ParserState.LenLow:
                    CalculateRunningChecksum(data);
                    // The length arrives low byte first: the bytes 0x0D 0x00 give 13, and 0x00
                    // 0x04 give 1024.
                    m_expectedLength = data;
                    m_parserState++;
                    break;
                case ParserState.LenHigh:
                    CalculateRunningChecksum(data);
                    m_expectedLength |= (data << 8);
                    // Over 1024 drops the frame. A zero length skips the Data state and goes
                    // straight to the checksum, so the handler is then called with length 0.
                    if (m_expectedLength > MaxLength)
                    {
                        NumberSizeErrors++;
                        m_parserState = ParserState.Reset;
                    }
                    else if (m_expectedLength > 0)
                    {
                        // A fresh array is allocated for each frame, so a handler that keeps an
                        // earlier array does not see it overwritten.
                        m_data = new byte[m_expectedLength];
                        m_parserState++;
                    }
                    else
                    {
                        m_parserState = ParserState.ChecksumA;
                    }
                    break;
                case ParserState.Data:
                    CalculateRunningChecksum(data);
                    m_data[m_currentPosition] = data;
                    m_currentPosition += 1;
                    // Data is left only after exactly m_expectedLength bytes, which keeps every
                    // write inside the array.
                    if (m_currentPosition == m_expectedLength)
                    {
                        m_parserState++;
                    }
                    break;
                case ParserState.ChecksumA:
                    // A mismatch on the first checksum byte drops the frame at once, without
                    // waiting for the second byte.
                    m_checksumA = data;
                    if (m_checksumA != m_expectedChecksumA)
                    {
                        NumberOfChecksumErrors++;
                        m_parserState = ParserState.Reset;
                    }
                    else
                    {
                        m_parserState++;
                    }
                    break;
                case ParserState.ChecksumB:
                    m_checksumB = data;
                    // Only a full checksum match dispatches the frame. A frame with no registered
                    // handler is dropped without counting any error, and an exception thrown by
                    // Process propagates to the caller of ParseByte.
                    if (m_checksumB == m_expectedChecksumB)
                    {
                        // ClassId is cast to ushort so that it compares with the 16-bit class/id
                        // key.
                        var matchedClass = m_registeredData.Find(x => (ushort)x.ClassId == m_currentClassId);
                        matchedClass?.Process(m_data, m_expectedLength);
                    }
                    else
                    {
                        NumberOfChecksumErrors++;
                    }
                    m_parserState = ParserState.Reset;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// These are 8-bit Fletcher-style sums that wrap modulo 256. After the bytes 0x01 and 0x02,
        /// A goes to 1 and then 3, and B goes to 1 and then 4.
        /// </summary>
        private void CalculateRunningChecksum(byte data)
        {
            m_expectedChecksumA += data;
            m_expectedChecksumB += m_expectedChecksumA;
        }

        /// <summary>
        /// Wraps a handler's payload in a full frame: sync bytes, class at 2, id at 3, length at 4,
        /// payload from 6 and the checksum in the last two bytes. A 13-byte payload gives a 21-byte
        /// frame with the checksum at indexes 19 and 20. The length is cast to ushort, so payloads
        /// must stay below 65536 bytes.
        /// </summary>
        public static byte[] GetMessage(IUbxData ubxData)
        {
            var messageBytes = ubxData.GetBytes();
            var length = messageBytes.Length;
            var bytesData = new byte[length + 8]; // header = 6 bytes, checksum = 2 bytes, data = length

            bytesData.Add(SyncByte1, 0);
            bytesData.Add(SyncByte2, 1);

            bytesData.Add((byte)(((ushort)ubxData.ClassId & 0xFF00) >> 8), 2);
            bytesData.Add((byte)(((ushort)ubxData.ClassId & 0x00FF) >> 0), 3);

            bytesData.Add((ushort)(length), 4);

            bytesData.Add(messageBytes, 6);

            // The checksum is computed while its own two slots are still zero, and
            // CalculateChecksum excludes them anyway.
            var checksum = CalculateChecksum(bytesData);
            bytesData.Add(checksum, length + 6);

            return bytesData;
        }

        /// <summary>
        /// Builds a poll frame with an empty payload, always 8 bytes long; only the low 16 bits of
        /// classId are used, so 0x0102 puts 0x01 at index 2 and 0x02 at index 3.
        /// </summary>
        public static byte[] GetPollRequestMessage(uint classId)
        {
            var bytesData = new byte[8];

            bytesData.Add(SyncByte1, 0);
            bytesData.Add(SyncByte2, 1);

            bytesData.Add((byte)((classId & 0xFF00) >> 8), 2);
            bytesData.Add((byte)((classId & 0x00FF) >> 0), 3);

            bytesData.Add((ushort)0, 4);

            var checksum = CalculateChecksum(bytesData);
            bytesData.Add(checksum, 6);

            return bytesData;
        }

        /// <summary>
        /// The 2-byte payload carries the class and id of the message whose setting is being
        /// polled, which gives a 10-byte frame with the checksum at 8 and 9.
        /// </summary>
        public static byte[] GetPollRequestCfgMsgMessage(uint classIdToRequest)
        {
            var bytesData = new byte[10];

            const uint classIdCfgMsg = (uint)ClassIds.CfgMsg;

            bytesData.Add(SyncByte1, 0);
            bytesData.Add(SyncByte2, 1);

            bytesData.Add((byte)((classIdCfgMsg & 0xFF00) >> 8), 2);
            bytesData.Add((byte)((classIdCfgMsg & 0x00FF) >> 0), 3);

            bytesData.Add((ushort)2, 4);

            // Class ID of message to be polled
            bytesData.Add((byte)((classIdToRequest & 0xFF00) >> 8), 6);
            bytesData.Add((byte)((classIdToRequest & 0x00FF) >> 0), 7);

            var checksum = CalculateChecksum(bytesData);
            bytesData.Add(checksum, 8);

            return bytesData;
        }

        /// <summary>
        /// One key follows the 4 bytes of version, mask and position, so the payload is 8 bytes and
        /// the frame 16, with the key at 10 to 13 and the checksum at 14 and 15.
        /// </summary>
        public static byte[] GetPollRequestCfgValgetMessage(uint keyId)
        {
            const int classIdCfgValget = 0x06_8b;   // CFG-VALGET

            const byte version = 0;     // message version  (should be 0)
            const byte mask = 0;        // 0 = current layer, 1 = BBR, 2 = Flash
            const ushort position = 0x0000;   // position of first key in config store
            const int nbrBytesKeyId = 4;    // always 4 bytes
            const int nbrBytesWithPayload = 4 + nbrBytesKeyId;

            var bytesData = new byte[8 + nbrBytesWithPayload];  // 8 bytes header etc.

            bytesData.Add(SyncByte1, 0);
            bytesData.Add(SyncByte2, 1);

            bytesData.Add((byte)((classIdCfgValget & 0xFF00) >> 8), 2);
            bytesData.Add((byte)((classIdCfgValget & 0x00FF) >> 0), 3);

            bytesData.Add((ushort)nbrBytesWithPayload, 4);

            // payload
            bytesData.Add(version, 6);
            bytesData.Add(mask, 7);
            bytesData.Add(position, 8);
            bytesData.Add(keyId, 10); 


            var checksum = CalculateChecksum(bytesData);
            bytesData.Add(checksum, 8+ nbrBytesKeyId+2);

            return bytesData;
        }


        /// <summary>
        /// The width of the value is read from the key itself. A key whose top nibble is 0x4 has
        /// size code 0b100 and carries a 4-byte value, which gives a payload of 12, a 20-byte
        /// frame, the value at 14 to 17 and the checksum at 18 and 19.
        /// </summary>
        public static byte[] SetCfgValSetMessage(uint param, long value, byte layer)
        {
            const int classIdCfgValset = 0x06_8a;   // CFG-VALSET

            const byte version = 0;     // message version (should be 0)
            const ushort position = 0x0000;   // position of first key in config store

            int nbrBytesValue = 0;
            // Masking with 0b0111 drops bit 31 and leaves only the 3-bit size code from bits 28 to
            // 30.
            byte sizeCode = (byte)((param >> 28) & 0b0111);
            switch (sizeCode)
            {
                case 0b0001:
                    nbrBytesValue = 1;  // 1 bit
                    break;
                case 0b0010:
                    nbrBytesValue = 1;  // 1 byte
                    break;
                case 0b0011:
                    nbrBytesValue = 2;  // 2 byte
                    break;
                case 0b0100:
                    nbrBytesValue = 4;  // 4 byte
                    break;
                case 0b0101:
                    nbrBytesValue = 8;  // 8 byte
                    break;
            }

            int nbrBytesWithPayload = 8 + nbrBytesValue;

            var bytesData = new byte[8 + nbrBytesWithPayload];  // 8 bytes header etc.

            bytesData.Add(SyncByte1, 0);
            bytesData.Add(SyncByte2, 1);

            bytesData.Add((byte)((classIdCfgValset & 0xFF00) >> 8), 2);
            bytesData.Add((byte)((classIdCfgValset & 0x00FF) >> 0), 3);

            bytesData.Add((ushort)nbrBytesWithPayload, 4);

            // payload
            bytesData.Add(version, 6);
            bytesData.Add(layer, 7);
            bytesData.Add(position, 8);

            bytesData.Add(param, 10);
            // The value is narrowed to the chosen width, so higher bits are lost: 300 written as a
            // 1-byte value becomes 44. The 8-byte case uses BitConverter, which follows the
            // machine's byte order.
            switch (sizeCode)
            {
                case 0b0001:
                case 0b0010:
                    bytesData.Add((byte)value, 14);
                    break;
                case 0b0011:
                    bytesData.Add((short)value, 14);
                    break;
                case 0b0100:
                    bytesData.Add((uint)value, 14);
                    break;
                case 0b0101:
                    bytesData.Add(BitConverter.GetBytes(value), 14);
                    break;
                default:
                    bytesData.Add((byte)value, 14);
                    break;
            }

            var checksum = CalculateChecksum(bytesData);
            bytesData.Add(checksum, 14 + nbrBytesValue);

            return bytesData;
        }

        /// <summary>
        /// With n keys the payload is 4 + 4n bytes. Three keys give a payload of 16 and a 24-byte
        /// frame, with the keys at 10, 14 and 18 and the checksum at 22. An empty list yields a
        /// 12-byte frame that carries only the 4-byte payload header.
        /// </summary>
        public static byte[] GetPollRequestCfgValgetMessage(List<uint> keyIds)
        {
            const int classIdCfgValget = 0x06_8b;   // CFG-VALGET

            const byte version = 0;     // message version  (should be 0)
            const byte mask = 0;        // 0 = current layer, 1 = BBR, 2 = Flash
            const ushort position = 0x0000;   // position of first key in config store
            int nbrBytesKeyId = 4;    // always 4 bytes
            int nbrBytesWithPayload = 4 + nbrBytesKeyId * keyIds.Count;

            var bytesData = new byte[8 + nbrBytesWithPayload];  // 8 bytes header etc.

            bytesData.Add(SyncByte1, 0);
            bytesData.Add(SyncByte2, 1);

            bytesData.Add((byte)((classIdCfgValget & 0xFF00) >> 8), 2);
            bytesData.Add((byte)((classIdCfgValget & 0x00FF) >> 0), 3);

            bytesData.Add((ushort)nbrBytesWithPayload, 4);

            // payload
            bytesData.Add(version, 6);
            bytesData.Add(mask, 7);
            bytesData.Add(position, 8);
            int startIndex = 10;
            foreach (uint keyId in keyIds)
            {
                bytesData.Add(keyId, startIndex);
                startIndex = startIndex + 4;
            }

            var checksum = CalculateChecksum(bytesData);
            bytesData.Add(checksum, startIndex);

            return bytesData;
        }

        /// <summary>
        /// Sums the bytes from index 2 to Length-3, that is class, id, length and payload, skipping
        /// the sync bytes and the two trailing slots. Callers must size the array so that the
        /// checksum occupies exactly its last two bytes.
        /// </summary>
        private static byte[] CalculateChecksum(byte[] message)
        {
            var checksum = new byte[2];

            for (var i = 2; i < message.Length - 2; i++)
            {
                checksum[0] += message[i];
                checksum[1] += checksum[0];
            }

            return checksum;
        }
    }
}
