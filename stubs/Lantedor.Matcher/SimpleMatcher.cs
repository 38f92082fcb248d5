// Stand-in for the maker's Lantedor.Matcher.Strategies.Simple.SimpleMatcher: the low-memory matcher
// of big hotlists. It keeps only the plate and where its line starts in the list file
// ("hide_SP=<position>"), and reads the rest of the record back from the file for each match.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Lantedor.Matcher.Entities;
using Lantedor.Matcher.IO;
using Lantedor.Matcher.Strategies.Simple;

namespace Lantedor.Matcher
{
    public class SimpleMatcher : PlateMatcher
    {
        private readonly TextParser m_parser;
        private readonly bool m_isEncrypted;
        private string m_plateListFile;

        public SimpleMatcher(string plateListFile, TextParser parser, Guid plateListId, bool isEncrypted)
        {
            m_plateListFile = plateListFile;
            m_parser = parser ?? new TextParser();
            m_isEncrypted = isEncrypted;
            PlateListId = plateListId;
        }

        public Guid PlateListId { get; private set; }

        public long Capacity { get; private set; }

        public void Resize(long recordCount)
        {
            Capacity = recordCount;
        }

        public void UpdatePhysicalFilePath(string path)
        {
            m_plateListFile = path;
        }

        public override IEnumerable<MatcherRecord> ExactMatching(string plateNumber, bool useOcrEquivalents)
        {
            return base.ExactMatching(plateNumber, useOcrEquivalents).Select(Complete).ToList();
        }

        public override IEnumerable<MatcherRecord> PartialMatching(string partialPlateNumber, bool useOcrEquivalents)
        {
            return base.PartialMatching(partialPlateNumber, useOcrEquivalents).Select(Complete).ToList();
        }

        public override IEnumerable<MatcherRecord> FuzzyMatching(string plateNumber)
        {
            return base.FuzzyMatching(plateNumber).Select(Complete).ToList();
        }

        /// <summary>
        /// The record with the fields of its line in the list file, written "key=value" with ','
        /// and '=' escaped; the record as stored when the line cannot be read.
        /// </summary>
        private MatcherRecord Complete(MatcherRecord record)
        {
            long position;
            var extra = record.ExtraInformation ?? string.Empty;
            if (!extra.StartsWith("hide_SP=", StringComparison.Ordinal)
                || !long.TryParse(extra.Substring("hide_SP=".Length), out position)
                || string.IsNullOrEmpty(m_plateListFile) || !File.Exists(m_plateListFile))
            {
                return record;
            }

            HotlistRecord line;
            using (var stream = new FileStream(m_plateListFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                stream.Position = position;
                long start;
                var raw = m_isEncrypted ? BinaryParserIterator.ReadRecord(stream, out start) : TextParserIterator.ReadLine(stream, out start);
                line = raw == null ? null : LineParser.Parse(raw, m_parser, false);
            }

            if (line == null)
            {
                return record;
            }

            var builder = new StringBuilder();
            builder.Append("PlateState=").Append(Escape(line.PlateState ?? record.State ?? string.Empty));
            if (!string.IsNullOrEmpty(line.Category))
            {
                builder.Append(",Category=").Append(Escape(line.Category));
            }

            foreach (var attribute in line.Attributes)
            {
                var value = Escape(attribute.Value ?? string.Empty);
                if (!string.IsNullOrEmpty(attribute.DateFormat))
                {
                    value += "|" + attribute.DateFormat;
                }

                builder.Append(',').Append(Escape(attribute.Key)).Append('=').Append(value);
            }

            builder.Append(',').Append(extra);
            return new MatcherRecord(record.PlateString, record.State, builder.ToString());
        }

        private static string Escape(string value)
        {
            return value.Replace(@"\", @"\b").Replace(",", @"\c").Replace("=", @"\e");
        }
    }
}
