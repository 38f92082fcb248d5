/*
 * Reads an Xor-encrypted plate list record by record through a BinaryParserIterator, with the same
 * contract as the text reader. ReadPlateListEntry returns null once records run out, Eof reports
 * whether that last read failed, and Line gives the iterator's buffer for the current entry. Each
 * record gets the hotlist id tag (hotlists only) and its stream position.
 */
using System.Globalization;
using System.IO;
using System.Collections.Generic;
using Lantedor.QualaZo.Matching.Entities;
using Lantedor.Matcher.IO;
using Lantedor.Matcher.Strategies.Simple;

namespace Lantedor.QualaZo.Matching.IO
{
    internal class PlateListXorReader : PlateListReader
    {
        private readonly FileStream m_plateListStream;
        private readonly BinaryParserIterator m_binaryParserIterator;
        private readonly IEnumerator<HotlistRecord> m_enumerator;
        private bool m_disposed;
        private bool m_isReadSuccessful;
        /// <summary>
        /// Cached on the first Count call, so later calls skip the iterator.
        /// </summary>
        private int? m_recordCount;

        public override long Count
        {
            get
            {
                if (!m_recordCount.HasValue)
                {
                    m_recordCount = m_binaryParserIterator.RecordCount;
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
            get { return m_binaryParserIterator.Buffer; }
        }

        public PlateListXorReader(PlateListIdentity plateListIdentity, PlateListSchema latestSchema, string filename, bool cleanupPlateEntry)
            : base(plateListIdentity, filename)
        {
            m_plateListStream = new FileStream(filename, FileMode.Open, FileAccess.Read);
            m_binaryParserIterator = new BinaryParserIterator(m_plateListStream, latestSchema.TextParser, cleanupPlateEntry);
            m_enumerator = m_binaryParserIterator.GetEnumerator();
            m_enumerator.Reset();
            // Stays true until a read fails, so Eof is false before the first ReadPlateListEntry
            // call.
            m_isReadSuccessful = true;
        }

        public override void Dispose()
        {
            // Guards against repeat calls. The iterator is disposed before the stream it reads
            // from, and the enumerator last.
            if (m_disposed)
            {
                return;
            }

            m_binaryParserIterator.Dispose();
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
            // At the end of the list the result is null and no attributes are added.
            if (Eof)
            {
                return null;
            }

            HotlistRecord hotlistRecord = m_enumerator.Current;
            AppendsHotlistGuidAttribute(hotlistRecord);

            // hide_SP holds the iterator's StreamPosition as invariant-culture text.
            hotlistRecord.AddOrReplaceAttribute(new HotlistRecordAttribute("hide_SP", m_binaryParserIterator.StreamPosition.ToString(CultureInfo.InvariantCulture)));
            
            return hotlistRecord;
        }
    }
}
