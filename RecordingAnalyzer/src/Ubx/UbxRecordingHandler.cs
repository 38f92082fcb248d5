/*
 * Reads one or more recording files byte by byte through a resumable state machine that finds
 * frames (two sync bytes, class, id, little-endian length, payload, two checksum bytes), checks
 * the running checksum and passes each valid frame to the parser registered for its class/id key.
 * Initialize must run first to build the key-to-parser map from ResponseParsers. HandleRecording
 * then clears the counters, initialises every record processor with one shared process context,
 * streams every file, closes the processors and writes the counts into the metadata. The parser
 * state, the payload buffer and the counters are instance fields that persist across read chunks
 * and across the files of a recording, so a frame split over a chunk boundary is still assembled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Reflection;
using log4net;
using RecordingAnalyzer.Core;
using RecordingAnalyzer.Ubx.Data;
using RecordingAnalyzer.Ubx.Processor;

namespace RecordingAnalyzer.Ubx
{
    public class UbxRecordingHandler : IRecordingHandler
    {
        private static readonly ILog LOGGER = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        // Metadata interface
        private const string PROP_RECORDING_FILES = "recording.ubx.files";
        /// <summary>
        /// When the select property equals TRUE in any letter case, file names come from the
        /// remote-files property instead of the local one.
        /// </summary>
        private const string PROP_RECORDING_REMOTE_FILES = "recording.remoteUbx.files";
        private const string PROP_RECORDING_FILES_SELECT = "recording.ubx.files.useRemote";
        private const string PROP_RECORDING_FILE_COUNT = "recording.ubx.files.count";
        private const string PROP_UBX_TOTAL_RAW_MESSAGE_COUNT = "recording.ubx.TotalRawMessageCount";
        private const string PROP_UBX_TOTAL_PARSED_COUNT = "recording.ubx.TotalParsedCount";
        private const string PROP_UBX_CHECKSUM_ERROR_COUNT = "recording.ubx.ChecksumErrorCount";
        private const string PROP_UBX_SYNC_ERROR_COUNT = "recording.ubx.SyncErrorCount";
        private const string PROP_UBX_SIZE_ERROR_COUNT = "recording.ubx.SizeErrorCount";
        /// <summary>
        /// Per-type counts are written under this prefix plus the class/id key as four hex digits,
        /// e.g. class 0x01 with id 0x22 gives a key ending in 0x0122.
        /// </summary>
        private const string PROP_UBX_MSG_COUNT_PREFIX = "recording.ubx.MsgCount.0x";
        private const string PROP_ELAPSED_TIME_OFFSET_SEC = "recording.ubx.elapsed_time_offset_sec";
        /// <summary>
        /// Every frame starts with these two bytes; the parser hunts for the first one and then
        /// expects the second.
        /// </summary>
        private const byte UBX_SYNC_BYTE1 = 0xB5;
        private const byte UBX_SYNC_BYTE2 = 0x62;
        /// <summary>
        /// Largest accepted payload length and also the size of m_data, so any payload that passes
        /// the length check fits in the buffer.
        /// </summary>
        private const int UBX_MAX_LENGTH = 2048;

        /// <summary>
        /// Shared with every record processor: the handler stores each decoded record in
        /// ParsedRecord before calling Process, and IsRecordDiscarded decides which processors run.
        /// </summary>
        private UbxProcessContext _procCtxt;

        public List<IUbxMsgParser> ResponseParsers { get; set; } = new List<IUbxMsgParser>();
        public List<IRecordProcessor> RecordProcessors { get; set; } = new List<IRecordProcessor>();

        /// <summary>
        /// Keys hold the class byte in the high half and the id byte in the low half; if two
        /// parsers report the same key, the later one in ResponseParsers wins.
        /// </summary>
        private readonly Dictionary<ushort, IUbxMsgParser> _mapMsgType2Parser = new Dictionary<ushort, IUbxMsgParser>();
        /// <summary>
        /// Reused for every frame; parsers get it with offset 0 and the frame length, and bytes
        /// past that length hold data from earlier, longer frames.
        /// </summary>
        private readonly byte[] m_data = new byte[UBX_MAX_LENGTH];

        public UbxRecordingHandler()
        {
        }

        public bool KeepMessageStats { get; set; }
        public UInt32 TotalBytes { get; private set; }
        public int TotalRawMessageCount { get; private set; }
        public int TotalParsedCount { get; private set; }
        public int ChecksumErrorCount { get; private set; }
        public int SyncErrorCount { get; private set; }
        public int SizeErrorCount { get; private set; }

        /// <summary>
        /// Counted as soon as the id byte arrives, so frames that later fail the length or checksum
        /// check are included.
        /// </summary>
        private readonly SortedDictionary<int, int?> _dictMsg2Count = new SortedDictionary<int, int?>();

        public SortedDictionary<int, int?> MessageStats
        {
            get { return _dictMsg2Count; }
        }

        /// <summary>
        /// Must be called after ResponseParsers is filled and before HandleRecording; without it no
        /// frame is decoded, though frames are still counted.
        /// </summary>
        public void Initialize()
        {
            _mapMsgType2Parser.Clear();
            foreach (IUbxMsgParser parser in ResponseParsers)
            {
                ushort msgType = parser.GetMessageType();
                LOGGER.Info("Adding parser for " + msgType.ToString("X4") + " -> " + parser.GetType());
                _mapMsgType2Parser[msgType] = parser;
            }
        }

        /// <summary>
        /// path is the folder holding the recording, and each file name from the metadata is joined
        /// to it with a backslash. Processors are initialised before any byte is parsed and closed
        /// after the last file, and only then are their image files appended to imageFiles.
        /// </summary>
        public void HandleRecording(string path, Properties metadata, string outDir, List<string> imageFiles)
        {
            String[] recordingFiles = GetRecordingFiles(metadata);
            metadata.PutProperty(PROP_RECORDING_FILE_COUNT, "" + recordingFiles.Length);

            _procCtxt = new UbxProcessContext();
            _procCtxt.OutputDirectory = outDir;
            _procCtxt.ElapsedTimeOffsetSec = metadata.GetProperty(PROP_ELAPSED_TIME_OFFSET_SEC, 0.0);
            // Starts as discarded, so for each record only the elapsed-time calculator runs until
            // the flag is cleared.
            _procCtxt.IsRecordDiscarded = true;

            // Clears counters and per-type stats so each recording reports only its own counts.
            ResetStats();
            foreach (IRecordProcessor proc in RecordProcessors)
            {
                proc.Initialize(metadata, _procCtxt);
            }

            try
            {
                foreach (String recordingFile in recordingFiles)
                {
                    ProcessInputFiles(path + @"\" + recordingFile);
                }
            }
            finally
            {
                foreach (IRecordProcessor proc in RecordProcessors)
                {
                    proc.Close();
                }
            }

            imageFiles.AddRange(_procCtxt.OutputImageFiles);
            ReportStats(metadata);
        }

        /// <summary>
        /// Reads the file in 10 KiB chunks and keeps offset as the absolute file position, so log
        /// messages can report where sync was lost or a checksum failed. FileMode.Open throws if
        /// the file does not exist.
        /// </summary>
        private void ProcessInputFiles(string inputfile)
        {
            LOGGER.Debug("inputfile=" + inputfile);
            using (FileStream file = new FileStream(inputfile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                byte[] buffer = new byte[10 * 1024];
                int length;
                long offset = 0;
                while ((length = file.Read(buffer, 0, buffer.Length)) > 0)
                {
                    ParseBytes(buffer, offset, length);
                    offset += length;
                }
            }
        }

        /// <summary>
        /// Only the first length bytes of data are valid; after a short final read the rest of the
        /// buffer still holds the previous chunk.
        /// </summary>
        private void ParseBytes(byte[] data, long offset, int length)
        {
            for (int i = 0; i < length; i++)
            {
                ParseByte(data[i], offset + i);
            }
        }

        /// <summary>
        /// Listed in frame order, because ParseByte moves to the next state with ++ and so depends
        /// on these numeric values.
        /// </summary>
        private enum ParserState
        {
            Reset = 0,
            Sync2 = 1,
            Class = 2,
            Id = 3,
            LenLow = 4,
            LenHigh = 5,
            Data = 6,
            ChecksumA = 7,
            ChecksumB = 8
        }

        /// <summary>
        /// Current place within a frame; it persists between calls, which lets a frame span chunks.
        /// </summary>
        private ParserState m_parserState = ParserState.Reset;
        private UInt16 m_currentClassId = 0;
        /// <summary>
        /// Payload length assembled little-endian from the two length bytes.
        /// </summary>
        private Int32 m_expectedLength = 0;
        private Byte m_checksumA;
        private Byte m_checksumB;
        /// <summary>
        /// Running checksum over class, id, length and payload, later compared with the two
        /// received checksum bytes.
        /// </summary>
        private Byte m_expectedChecksumA;
        private Byte m_expectedChecksumB;
        /// <summary>
        /// Next write index into m_data.
        /// </summary>
        private Int32 m_currentPosition = 0;
        /// <summary>
        /// Number of consecutive bytes skipped while hunting for the first sync byte; together with
        /// the start offset it is logged once when sync is found again.
        /// </summary>
        private int m_outOfSyncCount = 0;
        private long m_outOfSyncStartOffset;


        private void ParseByte(byte data, long offset)
        {
            TotalBytes++;
            switch (m_parserState)
            {
                case ParserState.Reset:
                    // A new frame begins: checksum and write index are reset here so nothing
                    // carries over from the previous frame.
                    if (data == UBX_SYNC_BYTE1)
                    {
                        m_expectedChecksumA = 0;
                        m_expectedChecksumB = 0;
                        m_currentPosition = 0;
                        m_parserState++;

                        if (m_outOfSyncCount > 0)
                        {
                            LOGGER.Warn("Out of sync, from offset " + m_outOfSyncStartOffset + " to " + offset + " (" + (offset - m_outOfSyncStartOffset) + " bytes)");
                            m_outOfSyncCount = 0;
                        }
                    }
                    else
                    {
                        // Each skipped byte counts as one sync error, so a run of 10 junk bytes
                        // adds 10.
                        SyncErrorCount++;
                        if (m_outOfSyncCount == 0)
                        {
                            m_outOfSyncStartOffset = offset;
                        }
                        m_outOfSyncCount++;
                    }
                    break;

                case ParserState.Sync2:
                    if (data == UBX_SYNC_BYTE2)
                    {
                        m_parserState++;
                    }
                    else if (data == UBX_SYNC_BYTE1)  // Special case: don't reset if another header byte
                    {
                    }
                    else
                    {
                        // A wrong second byte counts as a sync error and returns to hunting; this
                        // byte is not examined again as a possible first sync byte.
                        SyncErrorCount++;
                        m_parserState = ParserState.Reset;
                    }
                    break;

                case ParserState.Class:
                    // The checksum covers the class byte onward; the two sync bytes are excluded.
                    CalculateRunningChecksum(data);
                    m_currentClassId = (UInt16)(data << 8);
                    m_parserState++;
                    break;

                case ParserState.Id:
                    CalculateRunningChecksum(data);
                    m_currentClassId = (UInt16)(m_currentClassId | data);
                    m_parserState++;
                    // Stats are taken here, before length or checksum are known.
                    if (KeepMessageStats)
                    {
                        if (_dictMsg2Count.ContainsKey(m_currentClassId))
                        {
                            _dictMsg2Count[m_currentClassId] = _dictMsg2Count[m_currentClassId] + 1;
                        }
                        else
                        {
                            _dictMsg2Count[m_currentClassId] = 1;
                        }
                    }
                    break;

                case ParserState.LenLow:
                    CalculateRunningChecksum(data);
                    m_expectedLength = data;
                    m_parserState++;
                    break;

                case ParserState.LenHigh:
                    CalculateRunningChecksum(data);
                    // Example: length bytes 0x34 then 0x00 give 0x0034 | 0x0000 = 52.
                    m_expectedLength = (UInt16)(m_expectedLength | (UInt16)(data << 8));
                    // The length is checked before any payload byte is stored, which keeps writes
                    // into m_data in range; an oversize frame is dropped and hunting restarts with
                    // the next byte.
                    if ((m_expectedLength) > UBX_MAX_LENGTH)
                    {
                        LOGGER.Warn("Message too big for msg 0x" + m_currentClassId.ToString("X4") + ", m_expectedLength =" + m_expectedLength + " > " + UBX_MAX_LENGTH+", msgType="+m_currentClassId.ToString("X4") + ", pos="+TotalBytes + ", offset="+offset);
                        SizeErrorCount++;
                        m_parserState = ParserState.Reset;
                        break;
                    }
                    if (m_expectedLength > 0)
                    {
                        m_parserState++;
                    }
                    else
                    {
                        // A zero-length frame skips the Data state and goes straight to the
                        // checksum.
                        m_parserState = ParserState.ChecksumA;
                    }
                    break;

                case ParserState.Data:
                    CalculateRunningChecksum(data);
                    m_data[m_currentPosition++] = data;
                    // Leaves Data after exactly m_expectedLength bytes, so the next byte is read
                    // as the first checksum byte.
                    if (m_currentPosition == m_expectedLength)
                    {
                        m_parserState++;
                    }
                    break;

                case ParserState.ChecksumA:
                    m_checksumA = data;
                    // A mismatch in the first checksum byte drops the frame at once; the byte that
                    // follows is then examined as a possible first sync byte.
                    if (m_checksumA != m_expectedChecksumA)
                    {
                        LOGGER.Warn("Checksum error (A) for msg 0x" + m_currentClassId.ToString("X4") + ", expected=0x" + m_expectedChecksumA.ToString("X2") + ", actual=0x" + m_checksumA.ToString("X2")+", offset="+offset);
                        ChecksumErrorCount++;
                        m_parserState = ParserState.Reset;
                        break;
                    }
                    m_parserState++;
                    break;

                case ParserState.ChecksumB:
                    m_checksumB = data;
                    if (m_checksumB == m_expectedChecksumB)
                    {
                        // Process message

                        if (_mapMsgType2Parser.ContainsKey(m_currentClassId))
                        {
                            // Counted only for types with a registered parser; a parser may return
                            // null for a bad size, and that null is still stored as ParsedRecord.
                            TotalParsedCount++;
                            IUbxMsgParser parser = _mapMsgType2Parser[m_currentClassId];
                            // The payload always starts at index 0 of m_data, with the length from
                            // the frame header.
                            _procCtxt.ParsedRecord = parser.ParseMessage(m_data, 0, m_expectedLength);

                            foreach (IRecordProcessor processor in RecordProcessors)
                            {
                                // Hack: ElapsedTimeCalculator needs to be processed regardless of whether record was discarded or not
                                if (processor is UbxElapsedTimeCalculator)
                                {
                                    processor.Process();
                                }
                                // Normal processing of all other processors
                                else if (!_procCtxt.IsRecordDiscarded)
                                {
                                    processor.Process();
                                }
                            }
                        }
                        // Every frame with a valid checksum counts here, whether or not a parser
                        // exists for its type.
                        TotalRawMessageCount++;
                    }
                    else
                    {
                        LOGGER.Warn("Checksum error (B) for msg 0x" + m_currentClassId.ToString("X4") + ", expected=0x" + m_expectedChecksumB.ToString("X2") + ", actual=0x" + m_checksumB.ToString("X2")+", offset="+offset);
                        ChecksumErrorCount++;
                    }
                    // After the second checksum byte the parser always returns to hunting, whether
                    // or not the frame was valid.
                    m_parserState = ParserState.Reset;
                    break;
            }
        }

        /// <summary>
        /// Two 8-bit sums that wrap modulo 256; e.g. bytes 0x01, 0x02 give A=0x01, B=0x01, then
        /// A=0x03, B=0x04.
        /// </summary>
        private void CalculateRunningChecksum(byte data)
        {
            m_expectedChecksumA = (byte)(m_expectedChecksumA + data);
            m_expectedChecksumB = (byte)(m_expectedChecksumB + m_expectedChecksumA);
        }

        private void ResetStats()
        {
            TotalBytes = 0;
            TotalRawMessageCount = 0;
            TotalParsedCount = 0;
            ChecksumErrorCount = 0;
            SyncErrorCount = 0;
            SizeErrorCount = 0;
            MessageStats.Clear();
            m_parserState = ParserState.Reset;
            m_outOfSyncCount = 0;
        }

        /// <summary>
        /// Writes the counters as decimal strings; per-type counts are written only when
        /// KeepMessageStats is set.
        /// </summary>
        private void ReportStats(Properties metadata)
        {
            metadata.PutProperty(PROP_UBX_TOTAL_RAW_MESSAGE_COUNT, TotalRawMessageCount.ToString());
            metadata.PutProperty(PROP_UBX_TOTAL_PARSED_COUNT, TotalParsedCount.ToString());
            metadata.PutProperty(PROP_UBX_CHECKSUM_ERROR_COUNT, ChecksumErrorCount.ToString());
            metadata.PutProperty(PROP_UBX_SYNC_ERROR_COUNT, SyncErrorCount.ToString());
            metadata.PutProperty(PROP_UBX_SIZE_ERROR_COUNT, SizeErrorCount.ToString());
            if (KeepMessageStats)
            {
                foreach (KeyValuePair<int, int?> kv in _dictMsg2Count)
                {
                    metadata.PutProperty(PROP_UBX_MSG_COUNT_PREFIX + kv.Key.ToString("X4"), kv.Value.ToString());
                }
            }
        }

        /// <summary>
        /// A missing property logs a warning and yields no files, an empty value yields no files,
        /// and any other value is split on spaces.
        /// </summary>
        private static String[] GetRecordingFiles(Properties metadata)
        {
            String recordingFilesSelect = metadata.GetProperty(PROP_RECORDING_FILES_SELECT, "");
            String recordingFiles = null;
            if (recordingFilesSelect.ToUpper() == "TRUE")
            {
                recordingFiles = metadata.GetProperty(PROP_RECORDING_REMOTE_FILES);
            }
            else
            {
                recordingFiles = metadata.GetProperty(PROP_RECORDING_FILES);
            }
            if (recordingFiles == null)
            {
                LOGGER.Warn("Unable to find property 'recording.ubx.files' in input metadata");
                return new String[] { };
            }
            if (recordingFiles.Length == 0)
            {
                return new String[] { };
            }
            return StringUtil.SplitSpaceSeparatedList(recordingFiles);
        }
    }

}
