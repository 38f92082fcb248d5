/*
 * Reads an unencrypted plate list one record at a time through a TextParserIterator over a
 * read-only file stream. Callers call ReadPlateListEntry until it returns null. Eof reflects the
 * outcome of the last read, and Line exposes the iterator's buffer for the entry just read, which
 * the delta merger copies out verbatim. Each returned record is stamped with the hotlist id (for
 * hotlists only) and its stream position.
 */
using Lantedor.Matcher.Strategies.Simple;
using System.Collections.Generic;
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Matching.Entities;
using Lantedor.Matcher.IO;
using System.IO;
using System.Globalization;

namespace Lantedor.QualaZo.Matching.IO
{
    internal sealed class PlateListTextReader : PlateListReader
    {
        private readonly IEnumerator<HotlistRecord> m_enumerator;
        private readonly FileStream m_plateListStream;
        private readonly TextParserIterator m_textParserIterator;
        private bool m_disposed;
        private bool m_isReadSuccessful;
        /// <summary>
        /// Filled on the first Count request and reused afterwards; Count widens it to long.
        /// </summary>
        private int? m_recordCount;

         public override long Count
        {
            get
            {
                if (!m_recordCount.HasValue)
                {
                    m_recordCount = m_textParserIterator.RecordCount;
                }
                return m_recordCount.Value;
            }
        }

         public override bool Eof
        {
            get { return !m_isReadSuccessful; }
        }

        public override string Line
        {
            get { return m_textParserIterator.Buffer; }
        }

        public PlateListTextReader(PlateListIdentity plateListIdentity, PlateListSchema latestSchema, string filename, bool cleanupPlateEntry)
            : base(plateListIdentity, filename)
        {
            m_plateListStream = new FileStream(filename, FileMode.Open, FileAccess.Read);
            m_textParserIterator = new TextParserIterator(m_plateListStream, latestSchema.TextParser, cleanupPlateEntry);
            m_enumerator = m_textParserIterator.GetEnumerator();
            m_enumerator.Reset();
            // Starts true so that Eof is false before the first read. The first entry comes from
            // the first ReadPlateListEntry call, not from the constructor.
            m_isReadSuccessful = true;
        }

        public override void Dispose()
        {
            // A second call returns at once, so the iterator, stream and enumerator are each
            // disposed only once.
            if (m_disposed)
            {
                return;
            }

            m_textParserIterator.Dispose();
            m_plateListStream.Dispose();
            m_enumerator.Dispose();

            m_disposed = true;
        }

        /// <summary>
        /// Read the next plate list entry
        /// </summary>
        /// <returns>Returns null if no entry is available</returns>
        public override HotlistRecord ReadPlateListEntry()
        {
            m_isReadSuccessful = m_enumerator.MoveNext();
            if (Eof)
            {
                return null;
            }

            HotlistRecord hotlistRecord = m_enumerator.Current;
            AppendsHotlistGuidAttribute(hotlistRecord);

            // The iterator's StreamPosition is stored under hide_SP as invariant-culture text, so
            // its format does not depend on the machine's culture.
            hotlistRecord.AddOrReplaceAttribute(new HotlistRecordAttribute("hide_SP", m_textParserIterator.StreamPosition.ToString(CultureInfo.InvariantCulture)));

            return hotlistRecord;
        }
    }
}
