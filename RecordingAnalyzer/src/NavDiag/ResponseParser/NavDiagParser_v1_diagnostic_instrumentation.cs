/*
 * Decodes instrumentation responses whose e or frag field is a hex fragment of a byte stream
 * carrying framed messages. ParseResponse reads the counters and hands the fragment to
 * ProcessFragment. ProcessFragment drops the fragment when the discard total has changed;
 * otherwise it converts the hex into _rawBuffer and feeds it byte by byte through a state machine.
 * Each complete message is passed to every registered IInstrDataParser that matches its category
 * and record type, and its category/type pair is counted. Initialize must run before any parsing
 * and before Close, which writes the counters and the response total into the metadata passed to
 * Initialize.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using log4net;
using RecordingAnalyzer.Core;
using RecordingAnalyzer.NavDiag.Data;

namespace RecordingAnalyzer.NavDiag.ResponseParser
{

    ///
    /// Parses the Nav diagnostic HTTP GET response for v1/diagnostic/instrumentation,
    /// and extracts the instrument data messages embedded within.
    ///
    /// There are two versions of HTTP response,
    /// the old version contains these keys:
    /// <code>
    ///     total_discarded
    ///     total_consumed
    ///     buf_len
    ///     frag_len
    ///     frag
    /// </code>
    /// the new version uses the following keys:
    /// <code>
    ///     a
    ///     b
    ///     c
    ///     d
    ///     e
    /// </code>
    ///
    internal class NavDiagParser_v1_diagnostic_instrumentation: BaseNavDiagParser
    {
        private static readonly log4net.ILog LOGGER = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        // ================================================================
        // Constants
        // ================================================================
        // Keys
        private const string FIELD_KEY_TOTAL_DISCARDED = "a";
        /// <summary>
        /// Together with the key a above, these form the newer response format; ParseResponse picks
        /// this set whenever a is present, and then every one of the five short keys must be
        /// present.
        /// </summary>
        private const string FIELD_KEY_TOTAL_CONSUMED = "b";
        private const string FIELD_KEY_BUF_LEN = "c";
        private const string FIELD_KEY_FRAG_LEN = "d";
        private const string FIELD_KEY_FRAG = "e";

        /// <summary>
        /// Long keys of the older format, used only when the short key a is absent.
        /// </summary>
        private const string FIELD_KEY_OLD_TOTAL_DISCARDED = "total_discarded";
        private const string FIELD_KEY_OLD_TOTAL_CONSUMED = "total_consumed";
        private const string FIELD_KEY_OLD_BUF_LEN = "buf_len";
        private const string FIELD_KEY_OLD_FRAG_LEN = "frag_len";
        private const string FIELD_KEY_OLD_FRAG = "frag";

        // Metadata propertie keys
        private const string PROP_KEY_INSTR_TOTAL = "recording.nav_diag.instr.total_http_responses";
        /// <summary>
        /// Yields one property per category/type pair, e.g. key 0x1234 becomes
        /// recording.nav_diag.instr.0x1234, since X4 pads the hex to four digits.
        /// </summary>
        private const string PROP_KEY_INSTR_MSG_COUNT_FORMAT = "recording.nav_diag.instr.0x{0:X4}";

        // Special markers of instrumentation data messages
        private const byte NAV_INSTR_SYNC1 = 0x88;
        /// <summary>
        /// A message starts with 0x88 followed by 0x66; every byte outside a message is skipped
        /// until 0x88 is seen.
        /// </summary>
        private const byte NAV_INSTR_SYNC2 = 0x66;

        // ================================================================
        // Internal members and methods
        // ================================================================

        // Instrumentation data buffer and limits
        private const int MAX_RAW_BUFFER_SIZE = 2048;
        /// <summary>
        /// A fragment is capped at 2048 bytes (4096 hex characters). A single message, counted from
        /// its category byte, must fit in 1024 bytes.
        /// </summary>
        private const int MAX_INDIVIDUAL_MSG_SIZE = 1024;

        /// <summary>
        /// Reused for every fragment and overwritten from offset 0, so data from one response never
        /// survives into the next.
        /// </summary>
        private readonly byte[] _rawBuffer = new byte[MAX_RAW_BUFFER_SIZE];
        /// <summary>
        /// Holds the message being assembled, starting with its category byte at offset 0, so
        /// header bytes and data share one buffer.
        /// </summary>
        private readonly byte[] _msgBuffer = new byte[MAX_INDIVIDUAL_MSG_SIZE];


        //
        // Parser logic
        //
        private enum EnumParserState
        {
            /// <summary>
            /// For each message the state moves through these values in declaration order; a sync
            /// or size error, or a completed message, returns it to WAIT_SYNC1.
            /// </summary>
            WAIT_SYNC1 = 0,
            WAIT_SYNC2 = 1,
            CATEGORY = 2,
            RECORD_TYPE = 3,
            LENGTH_HIGH = 4,
            LENGTH_LOW = 5,
            DATA = 6
        }

        /// <summary>
        /// Set to WAIT_SYNC1 at the start of every fragment, so a message cut off at the end of one
        /// fragment is never finished by the next.
        /// </summary>
        private EnumParserState _parserState;

        // Variables used by parser to determine if data has been discarded
        private uint _lastTotalDiscarded;

        // Variables used by the instrumentation data message parser
        private int _currMsgBufferIndex;
        /// <summary>
        /// The category and record type are kept apart from the buffer because DispatchMsgParser
        /// selects parsers by them.
        /// </summary>
        private byte _currRecordType;
        private byte _currCategory;
        /// <summary>
        /// After LENGTH_LOW this holds the declared length plus 4, which is the total number of
        /// buffered bytes at which the message is complete.
        /// </summary>
        private int _currMsgLength;


        // List used to hold parsed instrumentation data
        private List<InstrData> _outParsedInstrData;

        // The metadata in the CSV file, for storing instrumentation data message counters
        private Properties _metadata;


        // Accumulates the number of every type of instrumentation data message
        private readonly Dictionary<int, uint> _mapCatAndType2MsgCount = new Dictionary<int, uint>();
        /// <summary>
        /// Each entry declares a Category and RecordType. Initialize forwards the metadata to every
        /// entry, and every entry matching a message is run on it.
        /// </summary>
        public List<IInstrDataParser> InstrDataParsers
        {
            get;
            set;
        }

        // Number of HTTP reponses parsed
        private uint _totalHttpResponses;

        public NavDiagParser_v1_diagnostic_instrumentation()
        {
            // Starts empty so that Initialize and DispatchMsgParser can iterate without any
            // parsers registered; messages are then only counted.
            InstrDataParsers = new List<IInstrDataParser>();
        }

        /// <summary>
        /// Counts every byte handed to ParseByte, including skipped ones. Initialize does not reset
        /// it or the other public totals.
        /// </summary>
        public uint TotalBytes { get; private set; }

        public int TotalRawMessageCount { get; private set; }

        public int TotalParsedCount { get; private set; }

        /// <summary>
        /// Incremented when 0x88 is followed by a byte that is neither 0x66 nor 0x88.
        /// </summary>
        public int SyncErrorCount { get; private set; }

        /// <summary>
        /// Incremented when a declared length plus 4 exceeds the 1024-byte message buffer.
        /// </summary>
        public int SizeErrorCount { get; private set; }

        /// <summary>
        /// Stores the metadata for Close, and resets the discard baseline, the per-type counters
        /// and the response count, so one parser instance can serve several recordings in turn.
        /// </summary>
        public override void Initialize(Properties metadata)
        {
            _metadata = metadata;

            // Zero makes the next response skip the discard comparison in ProcessFragment.
            _lastTotalDiscarded = 0;
            _mapCatAndType2MsgCount.Clear();
            _totalHttpResponses = 0;

            foreach(var parser in InstrDataParsers)
            {
                parser.Initialize(metadata);
            }
        }

        public override void Close()
        {
            // Only pairs that were actually seen get a property. The total below is written even
            // when it is zero.
            if(_mapCatAndType2MsgCount.Count > 0)
            {
                foreach (var pair in _mapCatAndType2MsgCount)
                {
                    string key = string.Format(PROP_KEY_INSTR_MSG_COUNT_FORMAT, pair.Key);
                    _metadata.PutProperty(key, pair.Value.ToString());
                }
            }

            _metadata.PutProperty(PROP_KEY_INSTR_TOTAL, _totalHttpResponses.ToString());
        }

        public override String GetURI()
        {
            return "/v1/diagnostic/instrumentation";
        }

        /*
         HTTP response to parse:
count: 1
interval: 1.026r
---
a=36239
b=36238
c=2048
d=1510
e=53455678236393524...
         */
        public override object ParseResponse(string httpResponse)
        {
            // Counted before any parsing, so responses whose fragment is dropped, or which throw,
            // are included.
            _totalHttpResponses += 1;

            // Step 1 - split string into fields
            string[] fields = SplitFields(httpResponse);

            // Step 2 - Convert into map
            Dictionary<string, string> map = GetKeyValueMap(fields);

            // Step 3 - Retrieve values and store them in an instance of data class
            InstrumentationStats stats = new InstrumentationStats();

            string hexString;

            // The short keys take priority. When a is present, a missing b, c, d or e makes the
            // Dictionary indexer throw KeyNotFoundException.
            if(map.ContainsKey(FIELD_KEY_TOTAL_DISCARDED))  // Check against the new short key
            {
                stats.total_discarded = ParseUInt(map[FIELD_KEY_TOTAL_DISCARDED]);
                stats.total_consumed = ParseUInt(map[FIELD_KEY_TOTAL_CONSUMED]);
                stats.buf_len = ParseUInt(map[FIELD_KEY_BUF_LEN]);
                stats.frag_len = ParseUInt(map[FIELD_KEY_FRAG_LEN]);

                hexString = map[FIELD_KEY_FRAG];
            }
            else if(map.ContainsKey(FIELD_KEY_OLD_TOTAL_DISCARDED))  // Check against the old key
            {
                stats.total_discarded = ParseUInt(map[FIELD_KEY_OLD_TOTAL_DISCARDED]);
                stats.total_consumed = ParseUInt(map[FIELD_KEY_OLD_TOTAL_CONSUMED]);
                stats.buf_len = ParseUInt(map[FIELD_KEY_OLD_BUF_LEN]);
                stats.frag_len = ParseUInt(map[FIELD_KEY_OLD_FRAG_LEN]);

                hexString = map[FIELD_KEY_OLD_FRAG];
            }
            else
            {
                // Neither key set is present, so nothing is parsed and the caller receives the
                // exception.
                throw new Exception("Unknown keys in HTTP response");
            }

            // Discard the fragment if new data has been discarded
            ProcessFragment(stats, hexString);

            // Returned even when the fragment was dropped; in that case no parsed messages were
            // added.
            return stats;
        }

        private void ProcessFragment(InstrumentationStats stats, string hexString)
        {
            // If _lastTotalDiscarded > 0, this is not the first HTTP response, so
            // check if the number of bytes discarded has increased
            if ((_lastTotalDiscarded > 0) && (stats.total_discarded != _lastTotalDiscarded))
            {
                LOGGER.Warn($"Data discarded, stats.total_discarded={stats.total_discarded}");

                // There is a new discard, discard this fragment
                _lastTotalDiscarded = stats.total_discarded.Value;
                return;
            }

            // Store current total to _lastTotalDiscarded; this is to remember the state of the last HTTP
            // response, so that we can determine if there is any data discarded
            _lastTotalDiscarded = stats.total_discarded.Value;

            // Convert hex string to bytes
            int fragLen = ConvertHexStringToBytes(hexString, _rawBuffer);

            // Set the target list to hold output instrumentation data, it will be used in DispatchMsgParser()
            _outParsedInstrData = stats.ParsedInstrData;

            // Use the binary-level parser to parse the individual instrumentation messages
            ParseBytes(_rawBuffer, fragLen);

            // Reset target list to null to play safe (actually it should not matter when assigned to null)
            _outParsedInstrData = null;
        }

        private void ParseBytes(byte[] data, int len)
        {
            // Always starting from WAIT_SYNC1 means any bytes left over from a partial message in
            // the previous fragment are ignored.
            _parserState = EnumParserState.WAIT_SYNC1;
            for (int i = 0; i < len; i++)
            {
                ParseByte(data[i]);
            }
        }

        private void ParseByte(byte data)
        {
            // Counted before the switch, so every byte is included whatever state it lands in.
            TotalBytes += 1;
            switch (_parserState)
            {
                case EnumParserState.WAIT_SYNC1:
                    if (data == NAV_INSTR_SYNC1)
                    {
                        _parserState = EnumParserState.WAIT_SYNC2;
                    }
                    else
                    {
                        LOGGER.Debug("Unknown byte: 0x" + data.ToString("X2"));
                    }
                    break;

                case EnumParserState.WAIT_SYNC2:
                    // Reaching 0x66 resets the buffer index, because each message is buffered from
                    // offset 0.
                    if (data == NAV_INSTR_SYNC2)
                    {
                        _currMsgBufferIndex = 0;
                        _parserState = EnumParserState.CATEGORY;
                    }
                    else if (data == NAV_INSTR_SYNC1)
                    {
                        // A repeated sync1, stay at the same state and keep waiting for sync2
                    }
                    else
                    {
                        // The current byte is not rechecked as a possible 0x88; scanning simply
                        // resumes with the next byte.
                        SyncErrorCount += 1;
                        _parserState = EnumParserState.WAIT_SYNC1;
                    }
                    break;

                case EnumParserState.CATEGORY:
                    // Saved for dispatch and also buffered, so parsers receive the full header
                    // along with the data.
                    _currCategory = data;

                    _msgBuffer[_currMsgBufferIndex++] = data; // Store byte to offset 0
                    _parserState = EnumParserState.RECORD_TYPE;
                    break;

                case EnumParserState.RECORD_TYPE:
                    _currRecordType = data;

                    _msgBuffer[_currMsgBufferIndex++] = data; // Store byte to offset 1
                    _parserState = EnumParserState.LENGTH_HIGH;
                    break;

                case EnumParserState.LENGTH_HIGH:
                    // Length is big-endian 16-bit unsigned int
                    _currMsgLength = 0xFF & data;

                    _msgBuffer[_currMsgBufferIndex++] = data; // Store byte to offset 2
                    _parserState = EnumParserState.LENGTH_LOW;
                    break;

                case EnumParserState.LENGTH_LOW:
                    // Length is big-endian 16-bit unsigned int
                    _currMsgLength <<= 8;
                    // Example: length bytes 0x00 then 0x10 give 16; adding 4 below gives 20.
                    _currMsgLength |= 0xFF & data;

                    // Checksum(2B) + sync(2B) = 4
                    _currMsgLength += 4;

                    // Any declared length above 1020 fails this check, e.g. 0x03FD is 1021, plus 4
                    // gives 1025.
                    if (_currMsgLength > _msgBuffer.Length)
                    {
                        // Total data length exceeds buffer length, restart parse
                        SizeErrorCount += 1;
                        LOGGER.Warn("Instrumentation data message exceeeds buffer capacity: currMsgLength=" + _currMsgLength + ", buffer cap=" + _msgBuffer.Length);
                        // The length byte is not stored, and scanning for 0x88 resumes with the
                        // next byte, so the oversized data is skipped as unknown bytes.
                        _parserState = EnumParserState.WAIT_SYNC1;
                    }
                    else
                    {
                        _msgBuffer[_currMsgBufferIndex++] = data; // Store byte to offset 3
                        if (_currMsgBufferIndex == _currMsgLength)
                        {
                            // Declared length of zero: the message is already complete
                            DispatchMsgParser(_currCategory, _currRecordType, _msgBuffer, _currMsgLength);
                            _parserState = EnumParserState.WAIT_SYNC1;
                        }
                        else
                        {
                            _parserState = EnumParserState.DATA;
                        }
                    }
                    break;

                case EnumParserState.DATA:
                    _msgBuffer[_currMsgBufferIndex++] = data; // Store byte to offset 4 and so on

                    // We've got all data, call message parser to parse the message fragment
                    if (_currMsgBufferIndex == _currMsgLength)
                    {
                        // The buffer is handed over from offset 0 and is overwritten by the next
                        // message, so a parser has to copy anything it keeps.
                        DispatchMsgParser(_currCategory, _currRecordType, _msgBuffer, _currMsgLength);
                        _parserState = EnumParserState.WAIT_SYNC1;
                    }
                    break;

                default:
                    throw new Exception("Unknown state: " + _parserState);
            }
        }

        /// <summary>
        /// Finds the corresponding parser for this type of instrumentation data
        /// message, and use the message to parse the message, and create an
        /// instrumentation data instance.
        /// </summary>
        private void DispatchMsgParser(byte category, byte recordType, byte[] buffer, int bufferLength)
        {
            // Every matching parser runs, so two parsers registered for the same pair each add
            // their own result; a null result adds nothing.
            foreach (var parser in InstrDataParsers)
            {
                if (parser.Category == category && parser.RecordType == recordType)
                {
                    InstrData instrData = parser.ParseInstrData(buffer, 0, bufferLength);
                    if (instrData != null)
                    {
                        _outParsedInstrData.Add(instrData);
                    }
                }
            }

            // Counted whether or not any parser matched or produced data.
            IncrementInstrMsgCounter(category, recordType);
        }

        /// <summary>
        /// Count the total number of instrumentation data messages encountered for every category/type
        /// combination.
        /// </summary>
        /// <param name="category">Category of this message</param>
        /// <param name="recordType">Record type of this message</param>
        private void IncrementInstrMsgCounter(byte category, byte recordType)
        {
            // Packs the pair into one key, category high; e.g. category 0x12 and type 0x34 give
            // 0x1234.
            int key = (category << 8) | recordType;

            if (_mapCatAndType2MsgCount.ContainsKey(key))
            {
                _mapCatAndType2MsgCount[key] += 1;
            }
            else
            {
                _mapCatAndType2MsgCount[key] = 1;
            }
        }

        /// <summary>
        /// Convert the input string from hex string to data bytes, store the results in
        /// the provided output buffer. The output buffer position (i.e. byte offset) is reset
        /// to zero, then data in the hex string is converted and stored in it, so the previous
        /// content will be discarded.
        ///
        /// 
        /// This function will check the length of the input hex string, and returns number
        /// of bytes converted. It completes no matter if the buffer is provided with enough
        /// capacity or not, therefore may cause data loss.
        ///
        /// Example: <br>
        /// If hexstring is "5A7F", conversion produces 2 bytes: 0x5A, 0x7F; 
        /// if outBuffer's capacity is 1, only 0x5A will be stored since
        /// outBuffer cannot hold enough data to store 0x7F.
        /// </summary>
        /// <param name="hexString">the hex string to convert</param>
        /// <param name="outBuffer">the output buffer</param>
        /// <returns>Number of bytes converted</returns>
        private int ConvertHexStringToBytes(string hexString, byte[] outBuffer)
        {
            // Produces one byte per two characters, always starting at offset 0 of outBuffer.
            int len = hexString.Length;

            if (len % 2 != 0)
            {
                LOGGER.Warn($"Instrument data fragment has odd length ({len}), discarding the last character");
            }

            // Halving drops a trailing odd character; e.g. "ABC" gives 1 byte and the C is
            // ignored.
            int numBytes = len >> 1;

            if(numBytes > outBuffer.Length)
            {
                LOGGER.Warn($"Instrument data fragment too big ({numBytes}), discarding {numBytes - outBuffer.Length} characters");
                // With the 2048-byte _rawBuffer, only the first 4096 characters are converted.
                numBytes = outBuffer.Length;
            }

            for (int i = 0; i < numBytes * 2; i += 2)
            {
                // i steps over character pairs and i>>1 is the byte index; the first character is
                // the high nibble, e.g. "5A" gives 5<<4 | 10 = 0x5A.
                outBuffer[i>>1] = (byte)(HexCharToInt(hexString[i]) << 4 | HexCharToInt(hexString[i + 1]));
            }

            return numBytes;
        }

        /// <summary>
        /// Convert hex char to int, does error cheking.
        /// </summary>
        /// <param name="ch">The char</param>
        /// <returns>Int value convert from the char</returns>
        private int HexCharToInt(char ch)
        {
            // Accepts both cases and returns a value from 0 to 15.
            if (ch >= '0' && ch <= '9') return ch - '0';
            if (ch >= 'a' && ch <= 'f') return ch - 'a' + 10;
            if (ch >= 'A' && ch <= 'F') return ch - 'A' + 10;
            // Any other character aborts the whole conversion, and with it the ParseResponse call.
            throw new Exception("Not a hex char: '" + ch + "'");
        }
    }
}
