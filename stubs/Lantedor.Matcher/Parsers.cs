// Stand-in for the maker's Lantedor.Matcher.IO parsers: they read a plate-list file one record at a
// time with the list's TextParser (delimited or fixed-position fields, comment lines skipped,
// value translations), and the delta files whose lines start with '+' (add) or '-' (remove).
// The binary form holds each record as a 16-bit length followed by its bytes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Lantedor.Matcher.Strategies.Simple;

namespace Lantedor.Matcher.IO
{
    public enum LineOperation
    {
        None,
        Add,
        Remove
    }

    /// <summary>A record of a delta file, ordered by plate then state like the sorted plate list.</summary>
    public class DeltaRecord
    {
        public DeltaRecord(HotlistRecord record)
        {
            Record = record;
        }

        public HotlistRecord Record { get; private set; }

        public int CompareTo(HotlistRecord other)
        {
            if (other == null)
            {
                return -1;
            }

            var result = string.CompareOrdinal(Record.PlateNumber, other.PlateNumber);
            return result != 0 ? result : string.CompareOrdinal(Record.PlateState ?? string.Empty, other.PlateState ?? string.Empty);
        }
    }

    public interface IDeltaParser : IDisposable
    {
        bool MoveNext();

        DeltaRecord Current { get; }

        LineOperation Operation { get; }

        /// <summary>The current line without its operation sign.</summary>
        string Buffer { get; }
    }

    internal static class LineParser
    {
        public static HotlistRecord Parse(string line, TextParser parser, bool cleanupPlateEntry)
        {
            if (string.IsNullOrWhiteSpace(line))
            {
                return null;
            }

            if (parser.CommentsFilter != null && parser.CommentsFilter.Any(c => !string.IsNullOrEmpty(c) && line.StartsWith(c, StringComparison.Ordinal)))
            {
                return null;
            }

            var attributes = parser.Attributes == null || parser.Attributes.Count == 0 ? DefaultAttributes() : parser.Attributes;
            var delimiter = string.IsNullOrEmpty(parser.AttributeDelimiter) ? "," : parser.AttributeDelimiter;
            var fields = line.Split(new[] { delimiter }, StringSplitOptions.None);
            var record = new HotlistRecord();
            for (var i = 0; i < attributes.Count; i++)
            {
                var attribute = attributes[i];
                string value;
                if (attribute.Length > 0)
                {
                    value = attribute.Start < line.Length
                        ? line.Substring((int)attribute.Start, (int)Math.Min(attribute.Length, line.Length - attribute.Start))
                        : string.Empty;
                }
                else
                {
                    value = i < fields.Length ? fields[i] : null;
                }

                value = value == null ? null : value.Trim();
                if (string.IsNullOrEmpty(value))
                {
                    value = attribute.DefaultValue;
                }

                if (value != null && attribute.Translations != null)
                {
                    var translation = attribute.Translations.FirstOrDefault(t => t.From == value);
                    if (translation != null)
                    {
                        value = translation.To;
                    }
                }

                if (string.IsNullOrEmpty(value))
                {
                    if (attribute.IsMandatory)
                    {
                        return null;
                    }

                    continue;
                }

                switch (attribute.Key)
                {
                    case "PlateNumber":
                        record.PlateNumber = cleanupPlateEntry ? CleanupPlate(value) : value;
                        break;
                    case "PlateState":
                        record.PlateState = value;
                        break;
                    case "Category":
                        record.Category = value;
                        break;
                    default:
                        record.AddOrReplaceAttribute(new HotlistRecordAttribute(attribute.Key, value, attribute.DateFormat));
                        break;
                }
            }

            return record.PlateNumber == null ? null : record;
        }

        public static string CleanupPlate(string plate)
        {
            return new string(plate.Where(c => c != ' ' && c != '-').Select(char.ToUpperInvariant).ToArray());
        }

        private static AttributeCollection DefaultAttributes()
        {
            var parser = new TextParser();
            parser.CreateDefaultHotlistAttributes();
            return parser.Attributes;
        }
    }

    /// <summary>Reads records one after the other; the base of the text and binary iterators.</summary>
    public abstract class ParserIteratorBase : IEnumerable<HotlistRecord>, IDisposable
    {
        private readonly Stream m_stream;
        private readonly TextParser m_parser;
        private readonly bool m_cleanupPlateEntry;
        private readonly long m_startPosition;
        private int? m_recordCount;

        protected ParserIteratorBase(Stream stream, TextParser parser, bool cleanupPlateEntry)
        {
            m_stream = stream;
            m_parser = parser ?? new TextParser();
            m_cleanupPlateEntry = cleanupPlateEntry;
            m_startPosition = stream.CanSeek ? stream.Position : 0;
        }

        /// <summary>The raw text of the current record.</summary>
        public string Buffer { get; private set; }

        /// <summary>Where the current record starts in the stream.</summary>
        public long StreamPosition { get; private set; }

        /// <summary>How many records the stream holds (the stream is read once to count them).</summary>
        public int RecordCount
        {
            get
            {
                if (!m_recordCount.HasValue)
                {
                    var position = m_stream.Position;
                    m_stream.Position = m_startPosition;
                    var count = 0;
                    long start;
                    string line;
                    while ((line = ReadRawRecord(m_stream, out start)) != null)
                    {
                        if (LineParser.Parse(line, m_parser, m_cleanupPlateEntry) != null)
                        {
                            count++;
                        }
                    }

                    m_stream.Position = position;
                    m_recordCount = count;
                }

                return m_recordCount.Value;
            }
        }

        protected TextParser Parser
        {
            get { return m_parser; }
        }

        public IEnumerator<HotlistRecord> GetEnumerator()
        {
            return new Enumerator(this);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public virtual void Dispose()
        {
        }

        /// <summary>The next raw record, or null at the end of the stream.</summary>
        protected abstract string ReadRawRecord(Stream stream, out long start);

        private HotlistRecord ReadNext()
        {
            long start;
            string line;
            while ((line = ReadRawRecord(m_stream, out start)) != null)
            {
                var record = LineParser.Parse(line, m_parser, m_cleanupPlateEntry);
                if (record != null)
                {
                    Buffer = line;
                    StreamPosition = start;
                    return record;
                }
            }

            Buffer = null;
            return null;
        }

        private sealed class Enumerator : IEnumerator<HotlistRecord>
        {
            private readonly ParserIteratorBase m_owner;

            public Enumerator(ParserIteratorBase owner)
            {
                m_owner = owner;
            }

            public HotlistRecord Current { get; private set; }

            object IEnumerator.Current
            {
                get { return Current; }
            }

            public bool MoveNext()
            {
                Current = m_owner.ReadNext();
                return Current != null;
            }

            public void Reset()
            {
                m_owner.m_stream.Position = m_owner.m_startPosition;
                Current = null;
            }

            public void Dispose()
            {
            }
        }
    }

    /// <summary>Reads a UTF-8 text plate list, one record a line.</summary>
    public class TextParserIterator : ParserIteratorBase
    {
        public TextParserIterator(Stream stream, TextParser parser, bool cleanupPlateEntry)
            : base(stream, parser, cleanupPlateEntry)
        {
        }

        protected override string ReadRawRecord(Stream stream, out long start)
        {
            return ReadLine(stream, out start);
        }

        internal static string ReadLine(Stream stream, out long start)
        {
            start = stream.Position;
            var bytes = new List<byte>();
            int b;
            while ((b = stream.ReadByte()) != -1 && b != '\n')
            {
                bytes.Add((byte)b);
            }

            if (b == -1 && bytes.Count == 0)
            {
                return null;
            }

            if (start == 0 && bytes.Count >= 3 && bytes[0] == 0xEF && bytes[1] == 0xBB && bytes[2] == 0xBF)
            {
                bytes.RemoveRange(0, 3);
            }

            return Encoding.UTF8.GetString(bytes.ToArray()).TrimEnd('\r');
        }
    }

    /// <summary>Reads a binary plate list: each record a 16-bit little-endian length and its bytes.</summary>
    public class BinaryParserIterator : ParserIteratorBase
    {
        public BinaryParserIterator(Stream stream, TextParser parser, bool cleanupPlateEntry)
            : base(stream, parser, cleanupPlateEntry)
        {
        }

        protected override string ReadRawRecord(Stream stream, out long start)
        {
            return ReadRecord(stream, out start);
        }

        internal static string ReadRecord(Stream stream, out long start)
        {
            start = stream.Position;
            var low = stream.ReadByte();
            var high = stream.ReadByte();
            if (low == -1 || high == -1)
            {
                return null;
            }

            var length = low | (high << 8);
            var bytes = new byte[length];
            var read = 0;
            while (read < length)
            {
                var n = stream.Read(bytes, read, length - read);
                if (n <= 0)
                {
                    return null;
                }

                read += n;
            }

            return Encoding.UTF8.GetString(bytes);
        }
    }

    public abstract class DeltaParserIteratorBase : IDeltaParser
    {
        private readonly Stream m_stream;
        private readonly TextParser m_parser;
        private readonly bool m_cleanupPlateEntry;

        protected DeltaParserIteratorBase(Stream stream, TextParser parser, bool cleanupPlateEntry)
        {
            m_stream = stream;
            m_parser = parser ?? new TextParser();
            m_cleanupPlateEntry = cleanupPlateEntry;
        }

        public DeltaRecord Current { get; private set; }

        public LineOperation Operation { get; private set; }

        public string Buffer { get; private set; }

        public bool MoveNext()
        {
            long start;
            string line;
            while ((line = ReadRawRecord(m_stream, out start)) != null)
            {
                if (line.Length < 2 || (line[0] != '+' && line[0] != '-'))
                {
                    continue;
                }

                var record = LineParser.Parse(line.Substring(1), m_parser, m_cleanupPlateEntry);
                if (record == null)
                {
                    continue;
                }

                Operation = line[0] == '+' ? LineOperation.Add : LineOperation.Remove;
                Buffer = line.Substring(1);
                Current = new DeltaRecord(record);
                return true;
            }

            Current = null;
            Buffer = null;
            Operation = LineOperation.None;
            return false;
        }

        public virtual void Dispose()
        {
        }

        protected abstract string ReadRawRecord(Stream stream, out long start);
    }

    public class DeltaTextParserIterator : DeltaParserIteratorBase
    {
        public DeltaTextParserIterator(Stream stream, TextParser parser, bool cleanupPlateEntry)
            : base(stream, parser, cleanupPlateEntry)
        {
        }

        protected override string ReadRawRecord(Stream stream, out long start)
        {
            return TextParserIterator.ReadLine(stream, out start);
        }
    }

    public class DeltaBinaryParserIterator : DeltaParserIteratorBase
    {
        public DeltaBinaryParserIterator(Stream stream, TextParser parser, bool cleanupPlateEntry)
            : base(stream, parser, cleanupPlateEntry)
        {
        }

        protected override string ReadRawRecord(Stream stream, out long start)
        {
            return BinaryParserIterator.ReadRecord(stream, out start);
        }
    }
}
