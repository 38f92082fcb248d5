/*
 * Runs one hit query for a patroller and walks its result rows forward, turning each row into a
 * HitData. The constructor builds the SQL text, optionally limited to hits stamped after a
 * last-offload time, opens the reader and caches the ordinal of every expected column in
 * m_columnIndexes. GetColumnIndex then serves those ordinals to the row-mapping code. The generic
 * enumerator does the real work: each reader row yields a Hit with its first read, an optional
 * second read, images, watermarks and attributes, converted by HitDataAdapter.Build and also kept
 * in m_current. Both enumerator paths share one forward-only reader, so rows can be consumed only
 * once, Reset is refused, and Dispose releases the reader.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlTypes;
using System.Drawing;
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Common.Helpers;
using Lantedor.QualaZo.Common.Imaging;
using Lantedor.QualaZo.Common.Services.GeneratedProxy;
using Lantedor.QualaZo.Configuration;
using Lantedor.QualaZo.Data.Extensions;
using Lantedor.QualaZo.Data.Properties;
using Lantedor.Geolocation;
using Lantedor.Geometry;

namespace Lantedor.QualaZo.Data.SqlClient
{
    /// <summary>
    /// Provides a typed enumerator for a data reader
    /// </summary>
    internal class HitReaderWrapper : IEnumerable<HitData>, System.Collections.IEnumerator, IDisposable
    {
        #region Fields

        /// <summary>
        /// Column aliases the query result must expose. Each name is both the key in
        /// m_columnIndexes and the argument passed to GetOrdinal, so renaming a column alias in the
        /// query means changing the matching constant here as well.
        /// </summary>
        private const string DisplayPlateColumnName = "displayPlate";
        private const string HitAttributesColumnName = "HitAttributes";
        private const string HitCategoryColumnName = "hotlistcategory";
        private const string HitIdColumnName = "hitID";
        private const string HitTimestampColumnName = "dateTimeStamp";
        /// <summary>
        /// The hit-level binary watermark. Each read and each image has its own watermark column as
        /// well, and all of them are copied as raw bytes.
        /// </summary>
        private const string HitWatermarkColumnName = "watermark";
        private const string MatchPlateColumnName = "matchPlate";
        private const string MatchStateColumnName = "matchState";
        /// <summary>
        /// The Read1 group describes the first plate read of the hit: the read itself, its address,
        /// the unit position at read time, three camera images and their watermarks.
        /// </summary>
        private const string Read1AnalyticsInfoColumnName = "read1AnalyticsInfo";
        private const string Read1AttributesColumnName = "Read1Attributes";
        private const string Read1BackwardIntersectionStreetNameColumnName = "read1BackwardIntersectionStreetName";
        private const string Read1ContextImageDataColumnName = "read1contextimagedata";
        /// <summary>
        /// Image id and timestamp columns are only read when the matching image data column is not
        /// null for the row.
        /// </summary>
        private const string Read1ContextImageIdColumnName = "read1contextimageid";
        private const string Read1ContextImageTimestampColumnName = "read1contextimagetimestamp";
        private const string Read1ContextImageWatermarkColumnName = "read1contextimagewatermark";
        private const string Read1ForwardIntersectionStreetNameColumnName = "read1ForwardIntersectionStreetName";
        private const string Read1LatitudeColumnName = "read1latitude";
        private const string Read1LongitudeColumnName = "read1longitude";
        private const string Read1LprImageDataColumnName = "read1lprimagedata";
        private const string Read1LprImageIdColumnName = "read1lprimageid";
        private const string Read1LprImageTimestampColumnName = "read1lprimagetimestamp";
        private const string Read1LprImageWatermarkColumnName = "read1lprimagewatermark";
        /// <summary>
        /// The values from these tire columns end up in the vehicle's OverviewOrTireImage property.
        /// </summary>
        private const string Read1OverviewOrTireImageDataColumnName = "read1tireimagedata";
        private const string Read1OverviewOrTireImageIdColumnName = "read1tireimageid";
        private const string Read1OverviewOrTireImageTimestampColumnName = "read1tireimagetimestamp";
        private const string Read1OverviewOrTireImageWatermarkColumnName = "read1tireimagewatermark";
        private const string Read1PlateColumnName = "read1plate";
        private const string Read1PositionBackwardIntersectionStreetNameColumnName = "read1PositionBackwardIntersectionStreetName";
        private const string Read1PositionForwardIntersectionStreetNameColumnName = "read1PositionForwardIntersectionStreetName";
        private const string Read1PositionHeadingColumnName = "read1positionheading";
        /// <summary>
        /// The position id column is read1unitstateid. A null value here means the read gets no
        /// unit state, and every other Read1Position column is then ignored for that row.
        /// </summary>
        private const string Read1PositionIdColumnName = "read1unitstateid";
        private const string Read1PositionLatitudeColumnName = "read1positionlatitude";
        private const string Read1PositionLongitudeColumnName = "read1positionlongitude";
        private const string Read1PositionSpeedColumnName = "read1positionspeed";
        private const string Read1PositionStreetNameColumnName = "read1PositionStreetname";
        private const string Read1PositionStreetNumberColumnName = "read1PositionStreetNumber";
        private const string Read1PositionCityColumnName = "read1PositionCity";
        private const string Read1PositionPostalCodeColumnName = "read1PositionPostalCode";
        private const string Read1PositionTimestampColumnName = "read1positiontimestamp";
        private const string Read1ReadIdColumnName = "read1id";
        private const string Read1ReadSourceTypeColumnName = "read1source";
        private const string Read1StreetNameColumnName = "read1Streetname";
        private const string Read1StreetNumberColumnName = "read1StreetNumber";
        private const string Read1CityColumnName = "read1City";
        private const string Read1PostalCodeColumnName = "read1PostalCode";
        private const string Read1TimestampColumnName = "read1timestamp";
        private const string Read1UserIdColumnName = "read1userid";
        private const string Read1WatermarkColumnName = "read1watermark";
        /// <summary>
        /// The Read2 group mirrors the Read1 set for a second read. These columns are only
        /// consulted when read2id is not null for the row.
        /// </summary>
        private const string Read2AnalyticsInfoColumnName = "read2AnalyticsInfo";
        private const string Read2AttributesColumnName = "Read2Attributes";
        private const string Read2BackwardIntersectionStreetNameColumnName = "read2BackwardIntersectionStreetName";
        private const string Read2ContextImageDataColumnName = "read2contextimagedata";
        private const string Read2ContextImageIdColumnName = "read2contextimageid";
        private const string Read2ContextImageTimestampColumnName = "read2contextimagetimestamp";
        private const string Read2ContextImageWatermarkColumnName = "read2contextimagewatermark";
        private const string Read2ForwardIntersectionStreetNameColumnName = "read2ForwardIntersectionStreetName";
        private const string Read2LatitudeColumnName = "read2latitude";
        private const string Read2LongitudeColumnName = "read2longitude";
        private const string Read2LprImageDataColumnName = "read2lprimagedata";
        private const string Read2LprImageIdColumnName = "read2lprimageid";
        private const string Read2LprImageTimestampColumnName = "read2lprimagetimestamp";
        private const string Read2LprImageWatermarkColumnName = "read2lprimagewatermark";
        private const string Read2OverviewOrTireImageDataColumnName = "read2tireimagedata";
        private const string Read2OverviewOrTireImageIdColumnName = "read2tireimageid";
        private const string Read2OverviewOrTireImageTimestampColumnName = "read2tireimagetimestamp";
        private const string Read2OverviewOrTireImageWatermarkColumnName = "read2tireimagewatermark";
        private const string Read2PlateColumnName = "read2plate";
        private const string Read2PositionBackwardIntersectionStreetNameColumnName = "read2PositionBackwardIntersectionStreetName";
        private const string Read2PositionForwardIntersectionStreetNameColumnName = "read2PositionForwardIntersectionStreetName";
        private const string Read2PositionHeadingColumnName = "read2positionheading";
        private const string Read2PositionIdColumnName = "read2unitstateid";
        private const string Read2PositionLatitudeColumnName = "read2positionlatitude";
        private const string Read2PositionLongitudeColumnName = "read2positionlongitude";
        private const string Read2PositionSpeedColumnName = "read2positionspeed";
        private const string Read2PositionStreetNameColumnName = "read2PositionStreetname";
        private const string Read2PositionStreetNumberColumnName = "read2PositionStreetNumber";
        private const string Read2PositionCityColumnName = "read2PositionCity";
        private const string Read2PositionPostalCodeColumnName = "read2PositionPostalCode";
        private const string Read2PositionTimestampColumnName = "read2positiontimestamp";
        private const string Read2ReadIdColumnName = "read2id";
        private const string Read2ReadSourceTypeColumnName = "read2source";
        private const string Read2StreetNameColumnName = "read2Streetname";
        private const string Read2StreetNumberColumnName = "read2StreetNumber";
        private const string Read2CityColumnName = "read2City";
        private const string Read2PostalCodeColumnName = "read2PostalCode";
        private const string Read2TimestampColumnName = "read2timestamp";
        private const string Read2UserIdColumnName = "read2userid";
        private const string Read2WatermarkColumnName = "read2watermark";
        /// <summary>
        /// The hit's user action text, parsed into UserActionType for every row.
        /// </summary>
        private const string UserActionColumnName = "userAction";
        /// <summary>
        /// Patroller id from the constructor. It becomes the id of the Unit built for every row,
        /// since no column of the result supplies a unit.
        /// </summary>
        private readonly Guid m_patrollerId;
        /// <summary>
        /// Maps each column name to its ordinal. It is filled once in the constructor, and a name
        /// absent from it makes GetColumnIndex return -1.
        /// </summary>
        private readonly Dictionary<string, int> m_columnIndexes;
        /// <summary>
        /// The last HitData produced by the generic enumerator, exposed through Current. It stays
        /// null until the first row has been built.
        /// </summary>
        private HitData m_current;
        /// <summary>
        /// Forward-only reader returned by ExecuteReaderText. This instance owns it, and Dispose
        /// sets the field to null.
        /// </summary>
        private IDataReader m_dataReader;
        /// <summary>
        /// Generic enumerator driven by MoveNext so that each row is built into Current.
        /// </summary>
        private IEnumerator<HitData> m_rowEnumerator;
        /// <summary>
        /// Guards Dispose(bool) so the reader is released at most once.
        /// </summary>
        private bool m_disposed;

        #endregion

        #region Properties

        /// <summary>
        /// Returns m_current as object, which the generic enumerator refreshes, also when MoveNext
        /// below drives it.
        /// </summary>
        public object Current
        {
            get
            {
                return m_current;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// HitReaderWrapper object constructor
        /// </summary>
        /// <param name="sqlDirectOperation">SQL Direct Operation</param>
        /// <param name="patrollerId">Patroller ID</param>
        /// <param name="lastOffload">Last Offload Timestamp</param>
        /// <param name="userActionCsv">User Action CSV</param>
        /// <exception cref="ArgumentException">A parameter is shorter than the required length.</exception>
        /// <exception cref="ArgumentNullException">A parameter is null.</exception>
        public HitReaderWrapper(ISqlDirectOperation sqlDirectOperation, Guid patrollerId, DateTime? lastOffload, string userActionCsv)
        {
            // userActionCsv is inserted into the query text as-is, so it is checked with Guard
            // before anything is formatted. Per the documented exceptions, a null or empty value
            // ends construction here, before any query is sent.
            Guard.ArgumentNotNullOrEmptyString(userActionCsv, "userActionCsv");

            string getAllHitsQuery;

            // With a last-offload value the query is narrowed to newer hits. Without one, every
            // hit matching the template for this patroller and these user actions is returned.
            if (lastOffload.HasValue)
            {
                // The template takes four arguments: the two separator tokens, the patroller id
                // and the user action list. The same two tokens are hard-coded in
                // ExtractRecordAttributes to split attribute text, so both places have to change
                // together.
                getAllHitsQuery = string.Format(Resources.GetAllHitsQuery, "|ª|", "|º|", patrollerId, userActionCsv);
                // The filter uses a strict greater-than, so a hit stamped exactly at lastOffload
                // is not returned again. CONVERT style 21 reads the yyyy-mm-dd hh:mi:ss.mmm text
                // that ConvertToSqlDate produces, so the two must stay in step. Because the clause
                // starts with AND, the template has to end inside a WHERE condition for the
                // appended text to form valid SQL.
                getAllHitsQuery += string.Format(" AND h.dateTimeStamp > CONVERT(DATETIME, '{0}', 21)", ConvertToSqlDate(lastOffload.Value));
                // ORDER BY is appended last in both branches because it must follow any filter.
                // Rows therefore arrive oldest hit first, and the enumerator yields them in that
                // order.
                getAllHitsQuery += " ORDER BY h.dateTimeStamp";
            }
            else
            {
                // Same template and arguments as the filtered branch, only without the timestamp
                // condition.
                getAllHitsQuery = string.Format(Resources.GetAllHitsQuery, "|ª|", "|º|", patrollerId, userActionCsv);
                getAllHitsQuery += " ORDER BY h.dateTimeStamp";
            }

            // The query runs here, in the constructor, using the offload query timeout from
            // SettingsManager. Creating the object therefore already opens the reader, before any
            // enumeration starts.
            m_dataReader = sqlDirectOperation.ExecuteReaderText(
                getAllHitsQuery, SettingsManager.SettingOffloadQueryTimeout);

            //Get all column indexes to speed up process
            m_columnIndexes = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);

            // Every lookup runs in one try block in a fixed order. If one throws
            // ArgumentException, the remaining adds are skipped, and the catch then registers every
            // column the reader does expose, so only the missing columns resolve to -1 in
            // GetColumnIndex. The catch neither logs nor rethrows, so construction still completes.
            try
            {
                // Ordinals are resolved once here, 89 of them, so the per-row code does a
                // dictionary lookup instead of asking the reader to search by name for every field
                // of every row.
                m_columnIndexes.Add(DisplayPlateColumnName, m_dataReader.GetOrdinal(DisplayPlateColumnName));
                m_columnIndexes.Add(HitAttributesColumnName, m_dataReader.GetOrdinal(HitAttributesColumnName));
                m_columnIndexes.Add(HitCategoryColumnName, m_dataReader.GetOrdinal(HitCategoryColumnName));
                m_columnIndexes.Add(HitIdColumnName, m_dataReader.GetOrdinal(HitIdColumnName));
                m_columnIndexes.Add(HitTimestampColumnName, m_dataReader.GetOrdinal(HitTimestampColumnName));
                m_columnIndexes.Add(HitWatermarkColumnName, m_dataReader.GetOrdinal(HitWatermarkColumnName));
                m_columnIndexes.Add(MatchPlateColumnName, m_dataReader.GetOrdinal(MatchPlateColumnName));
                m_columnIndexes.Add(MatchStateColumnName, m_dataReader.GetOrdinal(MatchStateColumnName));
                m_columnIndexes.Add(Read1AnalyticsInfoColumnName, m_dataReader.GetOrdinal(Read1AnalyticsInfoColumnName));
                m_columnIndexes.Add(Read1AttributesColumnName, m_dataReader.GetOrdinal(Read1AttributesColumnName));
                m_columnIndexes.Add(Read1BackwardIntersectionStreetNameColumnName, m_dataReader.GetOrdinal(Read1BackwardIntersectionStreetNameColumnName));
                m_columnIndexes.Add(Read1ContextImageDataColumnName, m_dataReader.GetOrdinal(Read1ContextImageDataColumnName));
                m_columnIndexes.Add(Read1ContextImageIdColumnName, m_dataReader.GetOrdinal(Read1ContextImageIdColumnName));
                m_columnIndexes.Add(Read1ContextImageTimestampColumnName, m_dataReader.GetOrdinal(Read1ContextImageTimestampColumnName));
                m_columnIndexes.Add(Read1ContextImageWatermarkColumnName, m_dataReader.GetOrdinal(Read1ContextImageWatermarkColumnName));
                m_columnIndexes.Add(Read1ForwardIntersectionStreetNameColumnName, m_dataReader.GetOrdinal(Read1ForwardIntersectionStreetNameColumnName));
                m_columnIndexes.Add(Read1LatitudeColumnName, m_dataReader.GetOrdinal(Read1LatitudeColumnName));
                m_columnIndexes.Add(Read1LongitudeColumnName, m_dataReader.GetOrdinal(Read1LongitudeColumnName));
                m_columnIndexes.Add(Read1LprImageDataColumnName, m_dataReader.GetOrdinal(Read1LprImageDataColumnName));
                m_columnIndexes.Add(Read1LprImageIdColumnName, m_dataReader.GetOrdinal(Read1LprImageIdColumnName));
                m_columnIndexes.Add(Read1LprImageTimestampColumnName, m_dataReader.GetOrdinal(Read1LprImageTimestampColumnName));
                m_columnIndexes.Add(Read1LprImageWatermarkColumnName, m_dataReader.GetOrdinal(Read1LprImageWatermarkColumnName));
                m_columnIndexes.Add(Read1OverviewOrTireImageDataColumnName, m_dataReader.GetOrdinal(Read1OverviewOrTireImageDataColumnName));
                m_columnIndexes.Add(Read1OverviewOrTireImageIdColumnName, m_dataReader.GetOrdinal(Read1OverviewOrTireImageIdColumnName));
                m_columnIndexes.Add(Read1OverviewOrTireImageTimestampColumnName, m_dataReader.GetOrdinal(Read1OverviewOrTireImageTimestampColumnName));
                m_columnIndexes.Add(Read1OverviewOrTireImageWatermarkColumnName, m_dataReader.GetOrdinal(Read1OverviewOrTireImageWatermarkColumnName));
                m_columnIndexes.Add(Read1PlateColumnName, m_dataReader.GetOrdinal(Read1PlateColumnName));
                m_columnIndexes.Add(Read1PositionBackwardIntersectionStreetNameColumnName, m_dataReader.GetOrdinal(Read1PositionBackwardIntersectionStreetNameColumnName));
                m_columnIndexes.Add(Read1PositionForwardIntersectionStreetNameColumnName, m_dataReader.GetOrdinal(Read1PositionForwardIntersectionStreetNameColumnName));
                m_columnIndexes.Add(Read1PositionHeadingColumnName, m_dataReader.GetOrdinal(Read1PositionHeadingColumnName));
                m_columnIndexes.Add(Read1PositionIdColumnName, m_dataReader.GetOrdinal(Read1PositionIdColumnName));
                m_columnIndexes.Add(Read1PositionLatitudeColumnName, m_dataReader.GetOrdinal(Read1PositionLatitudeColumnName));
                m_columnIndexes.Add(Read1PositionLongitudeColumnName, m_dataReader.GetOrdinal(Read1PositionLongitudeColumnName));
                m_columnIndexes.Add(Read1PositionSpeedColumnName, m_dataReader.GetOrdinal(Read1PositionSpeedColumnName));
                m_columnIndexes.Add(Read1PositionStreetNameColumnName, m_dataReader.GetOrdinal(Read1PositionStreetNameColumnName));
                m_columnIndexes.Add(Read1PositionStreetNumberColumnName, m_dataReader.GetOrdinal(Read1PositionStreetNumberColumnName));
                m_columnIndexes.Add(Read1PositionCityColumnName, m_dataReader.GetOrdinal(Read1PositionCityColumnName));
                m_columnIndexes.Add(Read1PositionPostalCodeColumnName, m_dataReader.GetOrdinal(Read1PositionPostalCodeColumnName));
                m_columnIndexes.Add(Read1PositionTimestampColumnName, m_dataReader.GetOrdinal(Read1PositionTimestampColumnName));
                m_columnIndexes.Add(Read1ReadIdColumnName, m_dataReader.GetOrdinal(Read1ReadIdColumnName));
                m_columnIndexes.Add(Read1ReadSourceTypeColumnName, m_dataReader.GetOrdinal(Read1ReadSourceTypeColumnName));
                m_columnIndexes.Add(Read1StreetNameColumnName, m_dataReader.GetOrdinal(Read1StreetNameColumnName));
                m_columnIndexes.Add(Read1StreetNumberColumnName, m_dataReader.GetOrdinal(Read1StreetNumberColumnName));
                m_columnIndexes.Add(Read1CityColumnName, m_dataReader.GetOrdinal(Read1CityColumnName));
                m_columnIndexes.Add(Read1PostalCodeColumnName, m_dataReader.GetOrdinal(Read1PostalCodeColumnName));
                m_columnIndexes.Add(Read1TimestampColumnName, m_dataReader.GetOrdinal(Read1TimestampColumnName));
                m_columnIndexes.Add(Read1UserIdColumnName, m_dataReader.GetOrdinal(Read1UserIdColumnName));
                m_columnIndexes.Add(Read1WatermarkColumnName, m_dataReader.GetOrdinal(Read1WatermarkColumnName));
                m_columnIndexes.Add(Read2AnalyticsInfoColumnName, m_dataReader.GetOrdinal(Read2AnalyticsInfoColumnName));
                m_columnIndexes.Add(Read2AttributesColumnName, m_dataReader.GetOrdinal(Read2AttributesColumnName));
                m_columnIndexes.Add(Read2BackwardIntersectionStreetNameColumnName, m_dataReader.GetOrdinal(Read2BackwardIntersectionStreetNameColumnName));
                m_columnIndexes.Add(Read2ContextImageDataColumnName, m_dataReader.GetOrdinal(Read2ContextImageDataColumnName));
                m_columnIndexes.Add(Read2ContextImageIdColumnName, m_dataReader.GetOrdinal(Read2ContextImageIdColumnName));
                m_columnIndexes.Add(Read2ContextImageTimestampColumnName, m_dataReader.GetOrdinal(Read2ContextImageTimestampColumnName));
                m_columnIndexes.Add(Read2ContextImageWatermarkColumnName, m_dataReader.GetOrdinal(Read2ContextImageWatermarkColumnName));
                m_columnIndexes.Add(Read2ForwardIntersectionStreetNameColumnName, m_dataReader.GetOrdinal(Read2ForwardIntersectionStreetNameColumnName));
                m_columnIndexes.Add(Read2LatitudeColumnName, m_dataReader.GetOrdinal(Read2LatitudeColumnName));
                m_columnIndexes.Add(Read2LongitudeColumnName, m_dataReader.GetOrdinal(Read2LongitudeColumnName));
                m_columnIndexes.Add(Read2LprImageDataColumnName, m_dataReader.GetOrdinal(Read2LprImageDataColumnName));
                m_columnIndexes.Add(Read2LprImageIdColumnName, m_dataReader.GetOrdinal(Read2LprImageIdColumnName));
                m_columnIndexes.Add(Read2LprImageTimestampColumnName, m_dataReader.GetOrdinal(Read2LprImageTimestampColumnName));
                m_columnIndexes.Add(Read2LprImageWatermarkColumnName, m_dataReader.GetOrdinal(Read2LprImageWatermarkColumnName));
                m_columnIndexes.Add(Read2OverviewOrTireImageDataColumnName, m_dataReader.GetOrdinal(Read2OverviewOrTireImageDataColumnName));
                m_columnIndexes.Add(Read2OverviewOrTireImageIdColumnName, m_dataReader.GetOrdinal(Read2OverviewOrTireImageIdColumnName));
                m_columnIndexes.Add(Read2OverviewOrTireImageTimestampColumnName, m_dataReader.GetOrdinal(Read2OverviewOrTireImageTimestampColumnName));
                m_columnIndexes.Add(Read2OverviewOrTireImageWatermarkColumnName, m_dataReader.GetOrdinal(Read2OverviewOrTireImageWatermarkColumnName));
                m_columnIndexes.Add(Read2PlateColumnName, m_dataReader.GetOrdinal(Read2PlateColumnName));
                m_columnIndexes.Add(Read2PositionBackwardIntersectionStreetNameColumnName, m_dataReader.GetOrdinal(Read2PositionBackwardIntersectionStreetNameColumnName));
                m_columnIndexes.Add(Read2PositionForwardIntersectionStreetNameColumnName, m_dataReader.GetOrdinal(Read2PositionForwardIntersectionStreetNameColumnName));
                m_columnIndexes.Add(Read2PositionHeadingColumnName, m_dataReader.GetOrdinal(Read2PositionHeadingColumnName));
                m_columnIndexes.Add(Read2PositionIdColumnName, m_dataReader.GetOrdinal(Read2PositionIdColumnName));
                m_columnIndexes.Add(Read2PositionLatitudeColumnName, m_dataReader.GetOrdinal(Read2PositionLatitudeColumnName));
                m_columnIndexes.Add(Read2PositionLongitudeColumnName, m_dataReader.GetOrdinal(Read2PositionLongitudeColumnName));
                m_columnIndexes.Add(Read2PositionSpeedColumnName, m_dataReader.GetOrdinal(Read2PositionSpeedColumnName));
                m_columnIndexes.Add(Read2PositionStreetNameColumnName, m_dataReader.GetOrdinal(Read2PositionStreetNameColumnName));
                m_columnIndexes.Add(Read2PositionStreetNumberColumnName, m_dataReader.GetOrdinal(Read2PositionStreetNumberColumnName));
                m_columnIndexes.Add(Read2PositionCityColumnName, m_dataReader.GetOrdinal(Read2PositionCityColumnName));
                m_columnIndexes.Add(Read2PositionPostalCodeColumnName, m_dataReader.GetOrdinal(Read2PositionPostalCodeColumnName));
                m_columnIndexes.Add(Read2PositionTimestampColumnName, m_dataReader.GetOrdinal(Read2PositionTimestampColumnName));
                m_columnIndexes.Add(Read2ReadIdColumnName, m_dataReader.GetOrdinal(Read2ReadIdColumnName));
                m_columnIndexes.Add(Read2ReadSourceTypeColumnName, m_dataReader.GetOrdinal(Read2ReadSourceTypeColumnName));
                m_columnIndexes.Add(Read2StreetNameColumnName, m_dataReader.GetOrdinal(Read2StreetNameColumnName));
                m_columnIndexes.Add(Read2StreetNumberColumnName, m_dataReader.GetOrdinal(Read2StreetNumberColumnName));
                m_columnIndexes.Add(Read2CityColumnName, m_dataReader.GetOrdinal(Read2CityColumnName));
                m_columnIndexes.Add(Read2PostalCodeColumnName, m_dataReader.GetOrdinal(Read2PostalCodeColumnName));
                m_columnIndexes.Add(Read2TimestampColumnName, m_dataReader.GetOrdinal(Read2TimestampColumnName));
                m_columnIndexes.Add(Read2UserIdColumnName, m_dataReader.GetOrdinal(Read2UserIdColumnName));
                m_columnIndexes.Add(Read2WatermarkColumnName, m_dataReader.GetOrdinal(Read2WatermarkColumnName));
                // Registered last. If a lookup above fails, the catch below still registers
                // userAction from the reader's own columns.
                m_columnIndexes.Add(UserActionColumnName, m_dataReader.GetOrdinal(UserActionColumnName));
            }
            catch (ArgumentException)
            {
                //Some offsets of non-mandatory data may not be found due to database version mismatch
                for (var i = 0; i < m_dataReader.FieldCount; i++)
                {
                    var name = m_dataReader.GetName(i);
                    if (!m_columnIndexes.ContainsKey(name))
                    {
                        m_columnIndexes.Add(name, i);
                    }
                }
            }
            // Assigned after the try block, so the patroller id is kept even when some column
            // lookups were skipped.
            m_patrollerId = patrollerId;
        }

        #region IDisposable Members

        /// <summary>
        /// Public disposal path. It releases the reader through Dispose(true), then removes the
        /// instance from the finalization queue, since nothing is left for the finalizer to do.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Standard dispose pattern. With disposing true the reader is disposed and cleared. With
        /// disposing false, the finalizer path, the reader is left alone, because another managed
        /// object must not be touched from a finalizer.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // The flag makes repeated calls harmless: a second Dispose finds m_disposed set and
            // skips the release.
            if (!m_disposed)
            {
                if (disposing)
                {
                    if (m_dataReader != null)
                    {
                        m_dataReader.Dispose();
                        // Clearing the field marks the reader as gone. MoveNext and both
                        // enumerators use the field without a null check, so none of them may be
                        // called after Dispose.
                        m_dataReader = null;
                    }
                }
            }
            // Set outside the inner checks, so a call from the finalizer also marks the instance
            // disposed.
            m_disposed = true;
        }

        #endregion

        /// <summary>
        /// Runs only when Dispose was never called. It passes false, so only the disposed flag
        /// changes.
        /// </summary>
        ~HitReaderWrapper()
        {
            Dispose(false);
        }

        /// <summary>
        /// Non-generic step: it drives the generic enumerator, which reads the next row and builds
        /// Current, and reports whether a row was there. Both read from the same reader.
        /// </summary>
        public bool MoveNext()
        {
            if (m_rowEnumerator == null)
            {
                m_rowEnumerator = ((IEnumerable<HitData>)this).GetEnumerator();
            }
            return m_rowEnumerator.MoveNext();
        }

        public void Reset()
        {
            // A data reader only moves forward, so the enumeration cannot restart. Reading the
            // rows again takes a new instance, which reruns the query.
            throw new NotSupportedException("Cannot reset this type of class");
        }

        #region Private Methods

        /// <summary>
        /// Formats a DateTime as the text CONVERT style 21 expects, with fixed widths. The d4, d2
        /// and d3 specifiers zero-pad each part, so month 3 becomes 03 and 7 milliseconds becomes
        /// 007. Only the calendar parts are used and DateTime.Kind is ignored, so the value is
        /// written as given, with no time zone conversion.
        /// </summary>
        private static string ConvertToSqlDate(DateTime dateTime)
        {
            // SQL DATETIME cannot hold values earlier than SqlDateTime.MinValue, and
            // DateTime.MinValue is earlier than that. Inputs below the limit, such as a default
            // DateTime, are therefore raised to the minimum, so CONVERT does not fail on the
            // server.
            var minDate = (DateTime)SqlDateTime.MinValue;
            if (dateTime < minDate)
            {
                dateTime = minDate;
            }
            // Milliseconds keep three digits because style 21 carries them. Any finer ticks of the
            // DateTime are dropped.
            return string.Format("{0:d4}-{1:d2}-{2:d2} {3:d2}:{4:d2}:{5:d2}.{6:d3}",
                dateTime.Year, dateTime.Month, dateTime.Day,
                dateTime.Hour, dateTime.Minute, dateTime.Second, dateTime.Millisecond);
        }

        /// <summary>
        /// Turns delimited attribute text into name/value records. Entries are separated by the |ª|
        /// token, and each entry splits into name and value on |º|. These are the same tokens
        /// passed into the query template. Null or empty input gives an empty list, never null.
        /// </summary>
        private static IEnumerable<Common.Entities.RecordAttribute> ExtractRecordAttributes(string attributes)
        {
            var recordAttributes = new List<Common.Entities.RecordAttribute>();
            if (!string.IsNullOrEmpty(attributes))
            {
                // Before splitting, the first "|ª|".Length - 1 characters, that is 2, are skipped.
                // StringSplitOptions.None keeps empty entries, so two adjacent separators or a
                // trailing one produce an empty string that the loop treats as malformed.
                var attributesArray = attributes.Substring("|ª|".Length - 1).Split(new[] { "|ª|" }, StringSplitOptions.None);

                // Entries are handled in order, which is why the stop below drops only the entries
                // after the bad one.
                foreach (var recordAttribute in attributesArray)
                {
                    var nameAndValue = recordAttribute.Split(new[] { "|º|" }, StringSplitOptions.None);

                    // Only the first two parts are used. An entry a|º|b|º|c becomes name a with
                    // value b, and the trailing part is dropped without a warning.
                    if (nameAndValue.Length >= 2)
                    {
                        // Name and value are passed exactly as split, with no trimming, so spaces
                        // around the token stay part of the name or the value.
                        recordAttributes.Add(new Common.Entities.RecordAttribute(nameAndValue[0], nameAndValue[1]));
                    }
                    else
                    {
                        // An entry without the name/value token, including an empty one, is
                        // treated as corrupt. A warning with the full attribute text is posted
                        // under the Offload category and the loop stops. Attributes parsed before
                        // it are kept, and every later entry is lost, valid or not.
                        MessageManager.This.PostWarning("Offload", string.Format("Invalid character(s) within hit attributes. All the attributes after the invalid character(s) can't be offloaded with the hit.{0}Attributes: {1}", Environment.NewLine, attributes));
                        break;
                    }
                }
            }
            // Callers get whatever was parsed up to any stop, possibly an empty list.
            return recordAttributes;
        }

        /// <summary>
        /// Maps a column name to the ordinal cached in the constructor, returning -1 when the name
        /// was never registered. Callers pass the result straight into reader calls without
        /// checking it.
        /// </summary>
        private int GetColumnIndex(string columnName)
        {
            if (m_columnIndexes.ContainsKey(columnName))
            {
                return m_columnIndexes[columnName];
            }
            return -1; //Column not found
        }

        #endregion

        #region IEnumerable<object> explicit Members

        /// <summary>
        /// Returns the instance itself. A foreach over the non-generic IEnumerable therefore runs
        /// MoveNext and Current above, which drive the row-mapping code.
        /// </summary>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this;
        }

        #endregion

        #region IEnumerable<object> Members

        /// <summary>
        /// The main path: an iterator that reads one row per step and yields the HitData built from
        /// it. As an iterator block it does nothing until the first MoveNext on the returned
        /// enumerator. It loops on the shared reader, so a second enumeration continues from where
        /// the first stopped rather than starting over.
        /// </summary>
        IEnumerator<HitData> IEnumerable<HitData>.GetEnumerator()
        {
            // Read returns false after the last row, which ends the iteration. An exception thrown
            // while mapping a row also escapes to the caller and leaves later rows unread. Each
            // row first gets one Unit built from m_patrollerId with an empty name, Color.Empty and
            // the standard subtype. When read1userid is set, it also gets a user with read-only
            // access level.
            while (m_dataReader.Read())
            {
                //Unit
                var unit = new Unit(m_patrollerId, "", Color.Empty, PatrollerSubType.None);

                //Read 1 User ID
                var read1User = !m_dataReader.IsDBNull(GetColumnIndex(Read1UserIdColumnName)) ? new Common.Identity.SecurityCenterUser(m_dataReader.GetGuid(GetColumnIndex(Read1UserIdColumnName)), null, null, null, Common.Security.Permissions.AccessLevelType.ReadOnly, null) : null;

                //Read 1 Unit State
                var read1UnitState = m_dataReader.IsDBNull(GetColumnIndex(Read1PositionIdColumnName)) ? null : new UnitState(m_dataReader.GetGuid(GetColumnIndex(Read1PositionIdColumnName)))
                {
                    // The unit state exists only when read1unitstateid is not null. Its timestamp
                    // uses GetDateTime with no default, so a row with a position id must also
                    // carry a position timestamp. Speed, address parts, coordinates and heading
                    // fall back to 0.0, 0 or empty text, and radius of curvature and arc length
                    // are always zero. Point2D takes longitude first, then latitude, and the
                    // heading is in degrees.
                    TimeStamp = m_dataReader.GetDateTime(GetColumnIndex(Read1PositionTimestampColumnName)),
                    Speed = m_dataReader.GetDoubleOrDefault(GetColumnIndex(Read1PositionSpeedColumnName), 0.0),
                    RadiusOfCurvature = 0.0,
                    ArcLengthDistance = 0.0,
                    Address = new Common.Entities.Address(m_dataReader.GetInt32OrDefault(GetColumnIndex(Read1PositionStreetNumberColumnName), 0), m_dataReader.GetStringOrDefault(GetColumnIndex(Read1PositionStreetNameColumnName), ""), m_dataReader.GetStringOrDefault(GetColumnIndex(Read1PositionCityColumnName), ""), m_dataReader.GetStringOrDefault(GetColumnIndex(Read1PositionPostalCodeColumnName), ""), m_dataReader.GetStringOrDefault(GetColumnIndex(Read1PositionBackwardIntersectionStreetNameColumnName), ""), m_dataReader.GetStringOrDefault(GetColumnIndex(Read1PositionForwardIntersectionStreetNameColumnName), "")),
                    Position = new global::Lantedor.Geolocation.Position(new Point2D(m_dataReader.GetDoubleOrDefault(GetColumnIndex(Read1PositionLongitudeColumnName), 0.0), m_dataReader.GetDoubleOrDefault(GetColumnIndex(Read1PositionLatitudeColumnName), 0.0)), new Heading(m_dataReader.GetDoubleOrDefault(GetColumnIndex(Read1PositionHeadingColumnName), 0.0), AngleUnit.Degree)),
                    Unit = unit,
                    User = read1User
                };

                // Binary columns are read in two calls. GetBytes with a null buffer returns the
                // full field length, an array of that size is allocated, and a second GetBytes
                // copies the whole value from offset 0. A null column leaves the array null, while
                // a zero-length value gives an empty array. The same pattern repeats for every
                // image and watermark below.
                byte[] read1waterMark = null;
                if (!m_dataReader.IsDBNull(GetColumnIndex(Read1WatermarkColumnName)))
                {
                    var read1WaterMarkLength = m_dataReader.GetBytes(GetColumnIndex(Read1WatermarkColumnName), 0, null, 0, 0);
                    read1waterMark = new byte[read1WaterMarkLength];
                    m_dataReader.GetBytes(GetColumnIndex(Read1WatermarkColumnName),
                        0, read1waterMark, 0, (int)read1WaterMarkLength);
                }

                // Read 1 vehicle LPR image
                byte[] vehicleLprImageData = null;
                // Each image has separate data and watermark columns, read independently, so an
                // image can have data but no watermark.
                byte[] vehicleLprImageWatermark = null;

                if (!m_dataReader.IsDBNull(GetColumnIndex(Read1LprImageDataColumnName)))
                {
                    var vehicleLprImageLength = m_dataReader.GetBytes(GetColumnIndex(Read1LprImageDataColumnName), 0, null, 0, 0);
                    vehicleLprImageData = new byte[vehicleLprImageLength];
                    m_dataReader.GetBytes(GetColumnIndex(Read1LprImageDataColumnName), 0, vehicleLprImageData, 0, (int)vehicleLprImageLength);
                }

                if (!m_dataReader.IsDBNull(GetColumnIndex(Read1LprImageWatermarkColumnName)))
                {
                    var vehicleLprImageWatermarkLength = m_dataReader.GetBytes(GetColumnIndex(Read1LprImageWatermarkColumnName), 0, null, 0, 0);
                    vehicleLprImageWatermark = new byte[vehicleLprImageWatermarkLength];
                    m_dataReader.GetBytes(GetColumnIndex(Read1LprImageWatermarkColumnName), 0, vehicleLprImageWatermark, 0, (int)vehicleLprImageWatermarkLength);
                }

                // Read 1 vehicle context image (front overview or background)
                byte[] vehicleContextImageData = null;
                byte[] vehicleContextImageWatermark = null;

                if (!m_dataReader.IsDBNull(GetColumnIndex(Read1ContextImageDataColumnName)))
                {
                    var vehicleContextImageLength = m_dataReader.GetBytes(GetColumnIndex(Read1ContextImageDataColumnName), 0, null, 0, 0);
                    vehicleContextImageData = new byte[vehicleContextImageLength];
                    m_dataReader.GetBytes(GetColumnIndex(Read1ContextImageDataColumnName), 0, vehicleContextImageData, 0, (int)vehicleContextImageLength);
                }

                if (!m_dataReader.IsDBNull(GetColumnIndex(Read1ContextImageWatermarkColumnName)))
                {
                    var vehicleContextImageWatermarkLength = m_dataReader.GetBytes(GetColumnIndex(Read1ContextImageWatermarkColumnName), 0, null, 0, 0);
                    vehicleContextImageWatermark = new byte[vehicleContextImageWatermarkLength];
                    m_dataReader.GetBytes(GetColumnIndex(Read1ContextImageWatermarkColumnName), 0, vehicleContextImageWatermark, 0, (int)vehicleContextImageWatermarkLength);
                }

                // Read 1 vehicle tire image (tire or back overview)
                byte[] vehicleTireImageData = null;
                byte[] vehicleTireImageWatermark = null;

                if (!m_dataReader.IsDBNull(GetColumnIndex(Read1OverviewOrTireImageDataColumnName)))
                {
                    var vehicleTireImageLength = m_dataReader.GetBytes(GetColumnIndex(Read1OverviewOrTireImageDataColumnName), 0, null, 0, 0);
                    vehicleTireImageData = new byte[vehicleTireImageLength];
                    m_dataReader.GetBytes(GetColumnIndex(Read1OverviewOrTireImageDataColumnName), 0, vehicleTireImageData, 0, (int)vehicleTireImageLength);
                }

                if (!m_dataReader.IsDBNull(GetColumnIndex(Read1OverviewOrTireImageWatermarkColumnName)))
                {
                    var vehicleTireImageWatermarkLength = m_dataReader.GetBytes(GetColumnIndex(Read1OverviewOrTireImageWatermarkColumnName), 0, null, 0, 0);
                    vehicleTireImageWatermark = new byte[vehicleTireImageWatermarkLength];
                    m_dataReader.GetBytes(GetColumnIndex(Read1OverviewOrTireImageWatermarkColumnName), 0, vehicleTireImageWatermark, 0, (int)vehicleTireImageWatermarkLength);
                }

                // A CameraImage is built only when its data array is not null. Its id and
                // timestamp are then read with GetGuid and GetDateTime, which have no null
                // default, so the query must return both whenever image data is present. The
                // length passed is the array's own length, and the watermark may be null.
                var lprImage = vehicleLprImageData != null ? new CameraImage(m_dataReader.GetGuid(GetColumnIndex(Read1LprImageIdColumnName)), m_dataReader.GetDateTime(GetColumnIndex(Read1LprImageTimestampColumnName)), null, null, vehicleLprImageData, vehicleLprImageData.Length, vehicleLprImageWatermark) : null;
                var contextImage = vehicleContextImageData != null ? new CameraImage(m_dataReader.GetGuid(GetColumnIndex(Read1ContextImageIdColumnName)), m_dataReader.GetDateTime(GetColumnIndex(Read1ContextImageTimestampColumnName)), null, null, vehicleContextImageData, vehicleContextImageData.Length, vehicleContextImageWatermark) : null;
                // The values from the tire columns become the read's OverviewOrTireImage,
                // following the same rule as the two images above.
                var overviewOrTireImage = vehicleTireImageData != null ? new CameraImage(m_dataReader.GetGuid(GetColumnIndex(Read1OverviewOrTireImageIdColumnName)), m_dataReader.GetDateTime(GetColumnIndex(Read1OverviewOrTireImageTimestampColumnName)), null, null, vehicleTireImageData, vehicleTireImageData.Length, vehicleTireImageWatermark) : null;

                // Read 1 attributes
                var read1Attributes = ExtractRecordAttributes(m_dataReader.GetStringOrDefault(GetColumnIndex(Read1AttributesColumnName), ""));

                // The read itself needs a non-null id and timestamp. The source text is parsed
                // with Enum.Parse, which is case-sensitive by default and throws for text naming
                // no ReadSourceType. That includes the empty-string default used for a null
                // column, so an unparsable source ends the whole enumeration. The plate falls back
                // to empty text.
                var readVehicle = new Common.Entities.Vehicle(m_dataReader.GetGuid(GetColumnIndex(Read1ReadIdColumnName)), m_dataReader.GetDateTime(GetColumnIndex(Read1TimestampColumnName)), unit, read1User,
                    (ReadSourceType)Enum.Parse(typeof(ReadSourceType), m_dataReader.GetStringOrDefault(GetColumnIndex(Read1ReadSourceTypeColumnName), "")),
                    m_dataReader.GetStringOrDefault(GetColumnIndex(Read1PlateColumnName), ""), read1UnitState, null)
                {
                    // Location is the read's own coordinate pair, separate from the unit-state
                    // position, again with longitude first and 0.0 for missing values. The
                    // Read1Attributes text parsed above is attached through AddAttributes after
                    // the initializer runs.
                    Location = new Point2D(m_dataReader.GetDoubleOrDefault(GetColumnIndex(Read1LongitudeColumnName), 0.0), m_dataReader.GetDoubleOrDefault(GetColumnIndex(Read1LatitudeColumnName), 0.0)),
                    LprImage = lprImage,
                    ContextImage = contextImage,
                    Watermark = read1waterMark,
                    OverviewOrTireImage = overviewOrTireImage,
                    AnalyticsInfoAttributes = Common.Entities.Vehicle.DeserializeAnalyticsInfoAttributes(m_dataReader.GetStringOrDefault(GetColumnIndex(Read1AnalyticsInfoColumnName), "")),
                    Address = new Common.Entities.Address(m_dataReader.GetInt32OrDefault(GetColumnIndex(Read1StreetNumberColumnName), 0), m_dataReader.GetStringOrDefault(GetColumnIndex(Read1StreetNameColumnName), ""), m_dataReader.GetStringOrDefault(GetColumnIndex(Read1CityColumnName), ""), m_dataReader.GetStringOrDefault(GetColumnIndex(Read1PostalCodeColumnName), ""), m_dataReader.GetStringOrDefault(GetColumnIndex(Read1BackwardIntersectionStreetNameColumnName), ""), m_dataReader.GetStringOrDefault(GetColumnIndex(Read1ForwardIntersectionStreetNameColumnName), ""))
                }.AddAttributes(read1Attributes);

                // Read 2 (Don't stall for a null value as Read2ReadId might only contains Read1)
                Common.Entities.Vehicle read2Vehicle = null;
                // The second read is optional. Only a non-null read2id builds it, and without it
                // the hit's VehicleOvertime stays null. Inside the branch the same column rules as
                // for the first read apply, including the required source, timestamps and image
                // ids.
                if (!m_dataReader.IsDBNull(GetColumnIndex(Read2ReadIdColumnName)))
                {
                    // The second read gets its own read-only user when read2userid is set. The
                    // Unit object stays the one shared with the first read.
                    var read2User = !m_dataReader.IsDBNull(GetColumnIndex(Read2UserIdColumnName)) ? new Common.Identity.SecurityCenterUser(m_dataReader.GetGuid(GetColumnIndex(Read2UserIdColumnName)), null, null, null, Common.Security.Permissions.AccessLevelType.ReadOnly, null) : null;

                    //Read 2 Unit State
                    var read2UnitState = m_dataReader.IsDBNull(GetColumnIndex(Read2PositionIdColumnName)) ? null : new UnitState(m_dataReader.GetGuid(GetColumnIndex(Read2PositionIdColumnName)))
                    {
                        // Same fallbacks as the first read's unit state. The position timestamp is
                        // required whenever read2unitstateid is present.
                        TimeStamp = m_dataReader.GetDateTime(GetColumnIndex(Read2PositionTimestampColumnName)),
                        Speed = m_dataReader.GetDoubleOrDefault(GetColumnIndex(Read2PositionSpeedColumnName), 0.0),
                        RadiusOfCurvature = 0.0,
                        ArcLengthDistance = 0.0,
                        Address = new Common.Entities.Address(m_dataReader.GetInt32OrDefault(GetColumnIndex(Read2PositionStreetNumberColumnName), 0), m_dataReader.GetStringOrDefault(GetColumnIndex(Read2PositionStreetNameColumnName), ""), m_dataReader.GetStringOrDefault(GetColumnIndex(Read2PositionCityColumnName), ""), m_dataReader.GetStringOrDefault(GetColumnIndex(Read2PositionPostalCodeColumnName), ""), m_dataReader.GetStringOrDefault(GetColumnIndex(Read2PositionBackwardIntersectionStreetNameColumnName), ""), m_dataReader.GetStringOrDefault(GetColumnIndex(Read2PositionForwardIntersectionStreetNameColumnName), "")),
                        Position = new global::Lantedor.Geolocation.Position(new Point2D(m_dataReader.GetDoubleOrDefault(GetColumnIndex(Read2PositionLongitudeColumnName), 0.0), m_dataReader.GetDoubleOrDefault(GetColumnIndex(Read2PositionLatitudeColumnName), 0.0)), new Heading(m_dataReader.GetDoubleOrDefault(GetColumnIndex(Read2PositionHeadingColumnName), 0.0), AngleUnit.Degree)),
                        Unit = unit,
                        User = read2User
                    };

                    // Same two-call GetBytes pattern as the first read: the watermark stays null
                    // for a null column.
                    byte[] read2waterMark = null;
                    if (!m_dataReader.IsDBNull(GetColumnIndex(Read2WatermarkColumnName)))
                    {
                        var read2WaterMarkLength = m_dataReader.GetBytes(GetColumnIndex(Read2WatermarkColumnName), 0, null, 0, 0);
                        read2waterMark = new byte[read2WaterMarkLength];
                        m_dataReader.GetBytes(GetColumnIndex(Read2WatermarkColumnName),
                            0, read2waterMark, 0, (int)read2WaterMarkLength);
                    }

                    // Read 2 vehicle LPR image
                    byte[] read2VehicleLprImageData = null;
                    byte[] read2VehicleLprImageWatermark = null;

                    if (!m_dataReader.IsDBNull(GetColumnIndex(Read2LprImageDataColumnName)))
                    {
                        var vehicleLprImageLength = m_dataReader.GetBytes(GetColumnIndex(Read2LprImageDataColumnName), 0, null, 0, 0);
                        read2VehicleLprImageData = new byte[vehicleLprImageLength];
                        m_dataReader.GetBytes(GetColumnIndex(Read2LprImageDataColumnName), 0, read2VehicleLprImageData, 0, (int)vehicleLprImageLength);
                    }

                    if (!m_dataReader.IsDBNull(GetColumnIndex(Read2LprImageWatermarkColumnName)))
                    {
                        var vehicleLprImageWatermarkLength = m_dataReader.GetBytes(GetColumnIndex(Read2LprImageWatermarkColumnName), 0, null, 0, 0);
                        read2VehicleLprImageWatermark = new byte[vehicleLprImageWatermarkLength];
                        m_dataReader.GetBytes(GetColumnIndex(Read2LprImageWatermarkColumnName), 0, read2VehicleLprImageWatermark, 0, (int)vehicleLprImageWatermarkLength);
                    }

                    // Read 2 vehicle context image (front overview or background)
                    byte[] read2VehicleContextImageData = null;
                    byte[] read2VehicleContextImageWatermark = null;

                    if (!m_dataReader.IsDBNull(GetColumnIndex(Read2ContextImageDataColumnName)))
                    {
                        var vehicleContextImageLength = m_dataReader.GetBytes(GetColumnIndex(Read2ContextImageDataColumnName), 0, null, 0, 0);
                        read2VehicleContextImageData = new byte[vehicleContextImageLength];
                        m_dataReader.GetBytes(GetColumnIndex(Read2ContextImageDataColumnName), 0, read2VehicleContextImageData, 0, (int)vehicleContextImageLength);
                    }

                    if (!m_dataReader.IsDBNull(GetColumnIndex(Read2ContextImageWatermarkColumnName)))
                    {
                        var vehicleContextImageWatermarkLength = m_dataReader.GetBytes(GetColumnIndex(Read2ContextImageWatermarkColumnName), 0, null, 0, 0);
                        read2VehicleContextImageWatermark = new byte[vehicleContextImageWatermarkLength];
                        m_dataReader.GetBytes(GetColumnIndex(Read2ContextImageWatermarkColumnName), 0, read2VehicleContextImageWatermark, 0, (int)vehicleContextImageWatermarkLength);
                    }

                    // Read 2 vehicle tire image (tire or back overview)
                    byte[] read2VehicleTireImageData = null;
                    byte[] read2VehicleTireImageWatermark = null;

                    if (!m_dataReader.IsDBNull(GetColumnIndex(Read2OverviewOrTireImageDataColumnName)))
                    {
                        var vehicleTireImageLength = m_dataReader.GetBytes(GetColumnIndex(Read2OverviewOrTireImageDataColumnName), 0, null, 0, 0);
                        read2VehicleTireImageData = new byte[vehicleTireImageLength];
                        m_dataReader.GetBytes(GetColumnIndex(Read2OverviewOrTireImageDataColumnName), 0, read2VehicleTireImageData, 0, (int)vehicleTireImageLength);
                    }

                    if (!m_dataReader.IsDBNull(GetColumnIndex(Read2OverviewOrTireImageWatermarkColumnName)))
                    {
                        var vehicleTireImageWatermarkLength = m_dataReader.GetBytes(GetColumnIndex(Read2OverviewOrTireImageWatermarkColumnName), 0, null, 0, 0);
                        read2VehicleTireImageWatermark = new byte[vehicleTireImageWatermarkLength];
                        m_dataReader.GetBytes(GetColumnIndex(Read2OverviewOrTireImageWatermarkColumnName), 0, read2VehicleTireImageWatermark, 0, (int)vehicleTireImageWatermarkLength);
                    }

                    // Image objects for the second read follow the first-read rule: they are built
                    // only when data exists, and their id and timestamp are then required.
                    var read2LprImage = read2VehicleLprImageData != null ? new CameraImage(m_dataReader.GetGuid(GetColumnIndex(Read2LprImageIdColumnName)), m_dataReader.GetDateTime(GetColumnIndex(Read2LprImageTimestampColumnName)), null, null, read2VehicleLprImageData, read2VehicleLprImageData.Length, read2VehicleLprImageWatermark) : null;
                    var read2ContextImage = read2VehicleContextImageData != null ? new CameraImage(m_dataReader.GetGuid(GetColumnIndex(Read2ContextImageIdColumnName)), m_dataReader.GetDateTime(GetColumnIndex(Read2ContextImageTimestampColumnName)), null, null, read2VehicleContextImageData, read2VehicleContextImageData.Length, read2VehicleContextImageWatermark) : null;
                    var read2OverviewOrTireImage = read2VehicleTireImageData != null ? new CameraImage(m_dataReader.GetGuid(GetColumnIndex(Read2OverviewOrTireImageIdColumnName)), m_dataReader.GetDateTime(GetColumnIndex(Read2OverviewOrTireImageTimestampColumnName)), null, null, read2VehicleTireImageData, read2VehicleTireImageData.Length, read2VehicleTireImageWatermark) : null;

                    // Runs through the same parser, so a malformed entry posts its own warning and
                    // truncates only this read's list.
                    var read2Attributes = ExtractRecordAttributes(m_dataReader.GetStringOrDefault(GetColumnIndex(Read2AttributesColumnName), ""));

                    // The second read's source text faces the same Enum.Parse rule. An unparsable
                    // value here fails the whole row even though the read is optional.
                    read2Vehicle = new Common.Entities.Vehicle(m_dataReader.GetGuid(GetColumnIndex(Read2ReadIdColumnName)), m_dataReader.GetDateTime(GetColumnIndex(Read2TimestampColumnName)), unit, read2User,
                        (ReadSourceType)Enum.Parse(typeof(ReadSourceType), m_dataReader.GetStringOrDefault(GetColumnIndex(Read2ReadSourceTypeColumnName), "")),
                        m_dataReader.GetStringOrDefault(GetColumnIndex(Read2PlateColumnName), ""), read2UnitState, null)
                    {
                        Location = new Point2D(m_dataReader.GetDoubleOrDefault(GetColumnIndex(Read2LongitudeColumnName), 0.0), m_dataReader.GetDoubleOrDefault(GetColumnIndex(Read2LatitudeColumnName), 0.0)),
                        LprImage = read2LprImage,
                        ContextImage = read2ContextImage,
                        Watermark = read2waterMark,
                        OverviewOrTireImage = read2OverviewOrTireImage,
                        AnalyticsInfoAttributes = Common.Entities.Vehicle.DeserializeAnalyticsInfoAttributes(m_dataReader.GetStringOrDefault(GetColumnIndex(Read2AnalyticsInfoColumnName), "")),
                        Address = new Common.Entities.Address(m_dataReader.GetInt32OrDefault(GetColumnIndex(Read2StreetNumberColumnName), 0), m_dataReader.GetStringOrDefault(GetColumnIndex(Read2StreetNameColumnName), ""), m_dataReader.GetStringOrDefault(GetColumnIndex(Read2CityColumnName), ""), m_dataReader.GetStringOrDefault(GetColumnIndex(Read2PostalCodeColumnName), ""), m_dataReader.GetStringOrDefault(GetColumnIndex(Read2BackwardIntersectionStreetNameColumnName), ""), m_dataReader.GetStringOrDefault(GetColumnIndex(Read2ForwardIntersectionStreetNameColumnName), ""))
                    }.AddAttributes(read2Attributes);
                }

                // The hit's own watermark is separate from the per-read and per-image watermarks,
                // and it is null when its column is null.
                byte[] waterMark = null;
                if (!m_dataReader.IsDBNull(GetColumnIndex(HitWatermarkColumnName)))
                {
                    var waterMarkLength = m_dataReader.GetBytes(GetColumnIndex(HitWatermarkColumnName), 0, null, 0, 0);
                    waterMark = new byte[waterMarkLength];
                    m_dataReader.GetBytes(GetColumnIndex(HitWatermarkColumnName),
                        0, waterMark, 0, (int)waterMarkLength);
                }

                // Hit-level attributes are parsed independently of the read attributes, so a bad
                // entry here truncates only this list. The result ends up in the HitRecord.
                var hitAttributes = ExtractRecordAttributes(m_dataReader.GetStringOrDefault(GetColumnIndex(HitAttributesColumnName), ""));
                // HitRecord gathers the match plate, display plate, match state and hotlist
                // category columns, each defaulting to empty text, plus the hit attributes.
                var hitRecord = new HitRecord(m_dataReader.GetStringOrDefault(GetColumnIndex(MatchPlateColumnName), ""), m_dataReader.GetStringOrDefault(GetColumnIndex(DisplayPlateColumnName), ""), m_dataReader.GetStringOrDefault(GetColumnIndex(MatchStateColumnName), ""), m_dataReader.GetStringOrDefault(GetColumnIndex(HitCategoryColumnName), ""), hitAttributes);

                // The hit takes its id and timestamp with no null default, the first read as its
                // read vehicle, the record, the parsed user action and the hit watermark. As with
                // the source type, user action text that names no UserActionType value throws and
                // stops the enumeration.
                var hit = new Common.Entities.Hit(m_dataReader.GetGuid(GetColumnIndex(HitIdColumnName)), m_dataReader.GetDateTime(GetColumnIndex(HitTimestampColumnName)), readVehicle, hitRecord,
                    (UserActionType)Enum.Parse(typeof(UserActionType), m_dataReader.GetStringOrDefault(GetColumnIndex(UserActionColumnName), "")), waterMark)
                {
                    // The second read, or null when read2id was null, is attached as
                    // VehicleOvertime.
                    VehicleOvertime = read2Vehicle
                };

                // The hit is converted to HitData and stored in m_current before it is yielded, so
                // Current matches the item the caller receives.
                m_current = HitDataAdapter.Build(hit);

                // Execution pauses here until the caller asks for the next item. The reader stays
                // open on this row meanwhile and only moves on at the next Read.
                yield return m_current;
            }
        }

        #endregion

        #endregion
    }
}
