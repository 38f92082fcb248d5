/*
 * Runs the offload query for one patrol vehicle as soon as it is constructed, then turns each
 * result row into a PatrollerReadData record ready to be offloaded. The constructor picks the
 * orphan-reads or all-reads query template, adds an optional time filter and the ordering, opens
 * the reader and caches the ordinal of every named column. The generic enumerator then reads rows
 * lazily and resolves columns through that cache. Each row yields a vehicle read with its optional
 * patrol position, user, watermark, images, address, analytics data and attributes, which
 * PatrollerReadDataAdapter converts. The wrapper owns the reader, and rows can be enumerated once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlTypes;
using System.Drawing;
using System.Text;

using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Common.Helpers;
using Lantedor.QualaZo.Common.Imaging;
using Lantedor.QualaZo.Common.Identity;
using Lantedor.QualaZo.Common.Security.Permissions;
using Lantedor.QualaZo.Common.Services.GeneratedProxy;
using Lantedor.QualaZo.Configuration;
using Lantedor.QualaZo.Data.Properties;
using Lantedor.Geometry;
using Lantedor.Geolocation;

using Address = Lantedor.QualaZo.Common.Entities.Address;
using Unit = Lantedor.QualaZo.Common.Entities.Unit;
using Vehicle = Lantedor.QualaZo.Common.Entities.Vehicle;

namespace Lantedor.QualaZo.Data.SqlClient
{
    /// <summary>
    /// This class is a class wrapper to a <see cref="IDataReader"/> and serves the data by means of returning class instances.
    /// </summary>
    ///
    internal class ReadReaderWrapper : IEnumerable<PatrollerReadData>, IEnumerator, IDisposable
    {
        #region Members

        /// <summary>
        /// Result set column names. Each is looked up once in the constructor and afterwards
        /// resolved through m_columnIndexes, so a column renamed in the query text must be renamed
        /// here too.
        /// </summary>
        private const string AnalyticsInfoColumnName = "analyticsInfo";
        private const string AttributesColumnName = "Attributes";
        private const string BackwardIntersectionStreetNameColumnName = "backwardIntersectionStreetName";
        private const string ContextImageDataColumnName = "contextimagedata";
        private const string ContextImageIdColumnName = "contextimageid";
        private const string ContextImageTimestampColumnName = "contextimagetimestamp";
        private const string ContextImageWatermarkColumnName = "contextimagewatermark";
        private const string ForwardIntersectionStreetNameColumnName = "forwardIntersectionStreetName";
        private const string LatitudeColumnName = "latitude";
        private const string LongitudeColumnName = "longitude";
        private const string LprImageDataColumnName = "lprimagedata";
        private const string LprImageIdColumnName = "lprimageid";
        private const string LprImageTimestampColumnName = "lprimagetimestamp";
        private const string LprImageWatermarkColumnName = "lprimagewatermark";
        /// <summary>
        /// The tireimage columns fill the read's OverviewOrTireImage.
        /// </summary>
        private const string OverviewOrTireImageDataColumnName = "tireimagedata";
        private const string OverviewOrTireImageIdColumnName = "tireimageid";
        private const string OverviewOrTireImageTimestampColumnName = "tireimagetimestamp";
        private const string OverviewOrTireImageWatermarkColumnName = "tireimagewatermark";
        private const string PlateColumnName = "plate";
        private const string PositionBackwardIntersectionStreetNameColumnName = "positionbackwardIntersectionStreetName";
        private const string PositionForwardIntersectionStreetNameColumnName = "positionforwardIntersectionStreetName";
        private const string PositionHeadingColumnName = "positionheading";
        /// <summary>
        /// The position ID comes from the unitstateid column, and its null check decides whether
        /// the read gets a UnitState at all.
        /// </summary>
        private const string PositionIdColumnName = "unitstateid";
        private const string PositionLatitudeColumnName = "positionlatitude";
        private const string PositionLongitudeColumnName = "positionlongitude";
        private const string PositionSpeedColumnName = "positionspeed";
        private const string PositionStreetNameColumnName = "positionstreetname";
        private const string PositionStreetNumberColumnName = "positionstreetNumber";
        private const string PositionCityColumnName = "positionCity";
        private const string PositionPostalCodeColumnName = "positionPostalCode";
        private const string PositionTimestampColumnName = "positiontimestamp";
        private const string ReadIdColumnName = "id";
        private const string ReadSourceTypeColumnName = "source";
        private const string StreetNameColumnName = "streetname";
        private const string StreetNumberColumnName = "streetNumber";
        private const string CityColumnName = "city";
        private const string PostalCodeColumnName = "postalCode";
        private const string TimestampColumnName = "timestamp";
        private const string UserIdColumnName = "userid";
        private const string WatermarkColumnName = "watermark";

        /// <summary>
        /// When false, the three camera images and their watermarks are never copied out of the
        /// row, so every image on the read is null. The read's own watermark is loaded either way,
        /// and the query text is the same for both values.
        /// </summary>
        private readonly bool m_includeImages;
        /// <summary>
        /// Every yielded read is attributed to this patroller. The ID is not taken from the result
        /// set.
        /// </summary>
        private readonly Guid m_patrollerId;
        /// <summary>
        /// Maps each column name to its ordinal. It is filled once in the constructor, so rows do
        /// not repeat name lookups.
        /// </summary>
        private readonly Dictionary<string, int> m_columnIndexes;

        /// <summary>
        /// Record most recently yielded by the generic enumerator and exposed through Current; it
        /// is null until the first row has been built.
        /// </summary>
        private PatrollerReadData m_current;
        /// <summary>
        /// Opened by the constructor and owned by this wrapper; both MoveNext and the generic
        /// enumerator consume rows from it.
        /// </summary>
        private IDataReader m_dataReader;
        /// <summary>
        /// Generic enumerator driven by MoveNext so that each row is built into Current.
        /// </summary>
        private IEnumerator<PatrollerReadData> m_rowEnumerator;

        private bool m_disposed;
        #endregion

        #region Properties

        /// <summary>
        /// Gets the current data of the reader.
        /// </summary>
        public object Current
        {
            get { return m_current; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ReadReaderWrapper"/> class.
        /// </summary>
        /// <param name="sqlDirectOperation"></param>
        /// <param name="patrollerId">ID of the patroller</param>
        /// <param name="lastOffload">Time and date of the last offload for this patroller.</param>
        /// <param name="includeImages">Indicates whether to include the images.</param>
        /// <param name="orphanReads"></param>
        /// <remarks>Particular attention must be given to the final form of the SQL Select statement passed to SqlDirectOperation.ExecuteReaderText if you modify this function.</remarks>
        public ReadReaderWrapper(ISqlDirectOperation sqlDirectOperation, Guid patrollerId, DateTime? lastOffload, bool includeImages, bool orphanReads = true)
        {
            var stringBuilder = new StringBuilder();
            // The two separator strings and the patroller ID are passed to the chosen template as
            // format arguments 0, 1 and 2. ExtractRecordAttributes splits the Attributes column on
            // these same two strings, so both places must change together. With orphanReads true,
            // its default, the template is GetOrphanReads, and otherwise GetAllReads.
            stringBuilder.AppendFormat((orphanReads ? Resources.GetOrphanReads : Resources.GetAllReads), "|ª|", "|º|", patrollerId);
            // Without a last offload time no time filter is added, and every read the template
            // selects is returned.
            if (lastOffload.HasValue)
            {
                // The condition starts with AND, so the template must end where another condition
                // can follow. The comparison is strict, so a read stamped exactly at the last
                // offload time is excluded.
                stringBuilder.AppendFormat(" AND r.timeStamp > CONVERT(DATETIME, '{0}', 21)", ConvertToSqlDate(lastOffload.Value));
            }
            // Appended last so it follows any time filter. Rows come back in ascending timestamp
            // order, oldest first, and are streamed to the caller in that order.
            stringBuilder.Append(" ORDER BY TIMESTAMP");

            // The query runs here, inside the constructor, with the offload timeout from settings.
            // A slow or failing query therefore shows up when the wrapper is built, not when
            // enumeration starts.
            m_dataReader = sqlDirectOperation.ExecuteReaderText(stringBuilder.ToString(), SettingsManager.SettingOffloadQueryTimeout);
            // Fetch the index columns
            m_columnIndexes = new Dictionary<string, int>();
            try
            {
                m_columnIndexes.Add(AnalyticsInfoColumnName, m_dataReader.GetOrdinal(AnalyticsInfoColumnName));
                m_columnIndexes.Add(AttributesColumnName, m_dataReader.GetOrdinal(AttributesColumnName));
                m_columnIndexes.Add(BackwardIntersectionStreetNameColumnName, m_dataReader.GetOrdinal(BackwardIntersectionStreetNameColumnName));
                m_columnIndexes.Add(ContextImageDataColumnName, m_dataReader.GetOrdinal(ContextImageDataColumnName));
                m_columnIndexes.Add(ContextImageIdColumnName, m_dataReader.GetOrdinal(ContextImageIdColumnName));
                m_columnIndexes.Add(ContextImageTimestampColumnName, m_dataReader.GetOrdinal(ContextImageTimestampColumnName));
                m_columnIndexes.Add(ContextImageWatermarkColumnName, m_dataReader.GetOrdinal(ContextImageWatermarkColumnName));
                m_columnIndexes.Add(ForwardIntersectionStreetNameColumnName, m_dataReader.GetOrdinal(ForwardIntersectionStreetNameColumnName));
                m_columnIndexes.Add(LatitudeColumnName, m_dataReader.GetOrdinal(LatitudeColumnName));
                m_columnIndexes.Add(LongitudeColumnName, m_dataReader.GetOrdinal(LongitudeColumnName));
                m_columnIndexes.Add(LprImageDataColumnName, m_dataReader.GetOrdinal(LprImageDataColumnName));
                m_columnIndexes.Add(LprImageIdColumnName, m_dataReader.GetOrdinal(LprImageIdColumnName));
                m_columnIndexes.Add(LprImageTimestampColumnName, m_dataReader.GetOrdinal(LprImageTimestampColumnName));
                m_columnIndexes.Add(LprImageWatermarkColumnName, m_dataReader.GetOrdinal(LprImageWatermarkColumnName));
                m_columnIndexes.Add(OverviewOrTireImageDataColumnName, m_dataReader.GetOrdinal(OverviewOrTireImageDataColumnName));
                m_columnIndexes.Add(OverviewOrTireImageIdColumnName, m_dataReader.GetOrdinal(OverviewOrTireImageIdColumnName));
                m_columnIndexes.Add(OverviewOrTireImageTimestampColumnName, m_dataReader.GetOrdinal(OverviewOrTireImageTimestampColumnName));
                m_columnIndexes.Add(OverviewOrTireImageWatermarkColumnName, m_dataReader.GetOrdinal(OverviewOrTireImageWatermarkColumnName));
                m_columnIndexes.Add(PlateColumnName, m_dataReader.GetOrdinal(PlateColumnName));
                m_columnIndexes.Add(PositionBackwardIntersectionStreetNameColumnName, m_dataReader.GetOrdinal(PositionBackwardIntersectionStreetNameColumnName));
                m_columnIndexes.Add(PositionForwardIntersectionStreetNameColumnName, m_dataReader.GetOrdinal(PositionForwardIntersectionStreetNameColumnName));
                m_columnIndexes.Add(PositionHeadingColumnName, m_dataReader.GetOrdinal(PositionHeadingColumnName));
                m_columnIndexes.Add(PositionIdColumnName, m_dataReader.GetOrdinal(PositionIdColumnName));
                m_columnIndexes.Add(PositionLatitudeColumnName, m_dataReader.GetOrdinal(PositionLatitudeColumnName));
                m_columnIndexes.Add(PositionLongitudeColumnName, m_dataReader.GetOrdinal(PositionLongitudeColumnName));
                m_columnIndexes.Add(PositionSpeedColumnName, m_dataReader.GetOrdinal(PositionSpeedColumnName));
                m_columnIndexes.Add(PositionStreetNameColumnName, m_dataReader.GetOrdinal(PositionStreetNameColumnName));
                m_columnIndexes.Add(PositionStreetNumberColumnName, m_dataReader.GetOrdinal(PositionStreetNumberColumnName));
                m_columnIndexes.Add(PositionCityColumnName, m_dataReader.GetOrdinal(PositionCityColumnName));
                m_columnIndexes.Add(PositionPostalCodeColumnName, m_dataReader.GetOrdinal(PositionPostalCodeColumnName));
                m_columnIndexes.Add(PositionTimestampColumnName, m_dataReader.GetOrdinal(PositionTimestampColumnName));
                m_columnIndexes.Add(ReadIdColumnName, m_dataReader.GetOrdinal(ReadIdColumnName));
                m_columnIndexes.Add(ReadSourceTypeColumnName, m_dataReader.GetOrdinal(ReadSourceTypeColumnName));
                m_columnIndexes.Add(StreetNameColumnName, m_dataReader.GetOrdinal(StreetNameColumnName));
                m_columnIndexes.Add(StreetNumberColumnName, m_dataReader.GetOrdinal(StreetNumberColumnName));
                m_columnIndexes.Add(CityColumnName, m_dataReader.GetOrdinal(CityColumnName));
                m_columnIndexes.Add(PostalCodeColumnName, m_dataReader.GetOrdinal(PostalCodeColumnName));
                m_columnIndexes.Add(TimestampColumnName, m_dataReader.GetOrdinal(TimestampColumnName));
                m_columnIndexes.Add(UserIdColumnName, m_dataReader.GetOrdinal(UserIdColumnName));
                m_columnIndexes.Add(WatermarkColumnName, m_dataReader.GetOrdinal(WatermarkColumnName));
            }
            catch (ArgumentException)
            {
            }

            // Stored after the reader is open. Only patrollerId has shaped the query, through the
            // SQL text; includeImages is consulted only when a row's blobs are copied.
            m_patrollerId = patrollerId;
            m_includeImages = includeImages;
        }

        #endregion

        #region IDisposable Implementation

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        /// <param name="disposing">True to release both managed and unmanaged resources; False to release only unmanaged resources.</param>
        protected virtual void Dispose(bool disposing)
        {
            // The flag lets Dispose be called more than once without disposing the reader twice.
            // The reader is touched only when disposing is true, because during finalization it
            // may already have been finalized itself.
            if (!m_disposed)
            {
                if (disposing)
                {
                    if (m_dataReader != null)
                    {
                        m_dataReader.Dispose();
                        m_dataReader = null;
                    }
                }
            }
            m_disposed = true;
        }
        #endregion

        #region Finalizer

        /// <summary>
        /// Releases unmanaged resources and performs other cleanup operations before the
        /// <see cref="ReadReaderWrapper"/> is reclaimed by garbage collection.
        /// </summary>
        ~ReadReaderWrapper()
        {
            Dispose(false);
        }

        #endregion

        #region IEnumerator Members

        /// <summary>
        /// Determines whether the enumerator can fetch the next data item.
        /// </summary>
        /// <returns>true if the enumerator was successfully advanced to the next data item; false if the enumerator has passed
        /// the end of the collection.</returns>
        public bool MoveNext()
        {
            // Drives the generic enumerator, which reads the next row and builds Current, so both
            // consume one forward-only stream of rows.
            if (m_rowEnumerator == null)
            {
                m_rowEnumerator = ((IEnumerable<PatrollerReadData>)this).GetEnumerator();
            }
            return m_rowEnumerator.MoveNext();
        }

        /// <summary>
        /// Resets fetching from the beginning of the enumeration.
        /// </summary>
        public void Reset()
        {
            // A data reader cannot go back to its first row, so restarting the enumeration is
            // refused with an exception.
            throw new NotSupportedException("Cannot reset this type of class");
        }
        #endregion

        #region Implementation Methods

        /// <summary>
        /// Converts a date and time into a string suitable for use in an SQE Server SQL Select statement
        /// </summary>
        /// <param name="dateTime">Date and Time to be converted</param>
        /// <returns>string representing the date and time of a specific value</returns>
        /// <remarks>Converts DateTimes that are minvalue to be recognized by SQL Server.</remarks>
        private static string ConvertToSqlDate(DateTime dateTime)
        {
            // A value earlier than SqlDateTime.MinValue, such as DateTime.MinValue, is raised to
            // it because SQL Server's datetime cannot hold it. The result is zero-padded
            // year-month-day hour:minute:second.millisecond, the shape CONVERT style 21 parses; 9
            // h 5 min 3 s 7 ms gives 09:05:03.007. Kind and time zone are ignored, and the fields
            // are written as stored.
            if (dateTime < (DateTime)SqlDateTime.MinValue)
            {
                dateTime = (DateTime)SqlDateTime.MinValue;
            }

            // SQL Server 2005 only accepts english format.
            return String.Format("{0:d4}-{1:d2}-{2:d2} {3:d2}:{4:d2}:{5:d2}.{6:d3}", dateTime.Year, dateTime.Month, dateTime.Day, dateTime.Hour, dateTime.Minute, dateTime.Second, dateTime.Millisecond);
        }

        /// <summary>
        /// Parses the Attributes column text into name/value pairs by splitting on the outer
        /// separator and then splitting each piece on the inner separator. Null or empty input
        /// returns an empty list. Parsing stops at the first malformed piece, and the pairs found
        /// before it are kept.
        /// </summary>
        private static List<RecordAttribute> ExtractRecordAttributes(string attributes)
        {
            var recordAttributes = new List<RecordAttribute>();

            if (!String.IsNullOrEmpty(attributes))
            {
                // We start at some point so we skip the separator.
                foreach (string attribute in attributes.Substring("|ª|".Length - 1).Split(new[] { "|ª|" }, StringSplitOptions.None))
                {
                    // StringSplitOptions.None keeps empty pieces. A doubled or trailing outer
                    // separator therefore produces a piece with a single part, which ends parsing
                    // below.
                    var attributeParts = attribute.Split(new[] { "|º|" }, StringSplitOptions.None);
                    // Only the first two parts are used, as name and value. A piece with three
                    // parts yields one attribute, and its third part is dropped.
                    if (attributeParts.Length >= 2)
                    {
                        recordAttributes.Add(new RecordAttribute(attributeParts[0], attributeParts[1]));
                    }
                    else
                    {
                        // A piece without the inner separator stops the loop and posts the whole
                        // raw text as a warning. Example: pieces A=1, B=2, a bare C, then D=4
                        // yield only A and B.
                        MessageManager.This.PostWarning("Offload", $"Invalid character(s) within read attributes. All the attributes after the invalid character(s) can't be offloaded with the read.{Environment.NewLine}Attributes:{attributes}");
                        break;
                    }
                }
            }
            return recordAttributes;
        }

        /// <summary>
        /// Resolves a name through the ordinal cache and returns -1 for a name the cache does not
        /// hold.
        /// </summary>
        private int GetColumnIndex(string columnName)
        {
            if (m_columnIndexes.ContainsKey(columnName))
            {
                return m_columnIndexes[columnName];
            }
            return -1;
        }

        #endregion

        #region IEnumerable members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            // Non-generic enumeration uses the wrapper itself, driven by MoveNext and Current.
            return this;
        }

        System.Collections.Generic.IEnumerator<PatrollerReadData> System.Collections.Generic.IEnumerable<PatrollerReadData>.GetEnumerator()
        {
            // Each pass reads one row and builds one read from it. Nothing is fetched until the
            // caller asks for the next record.
            while (m_dataReader.Read())
            {
                // A new Unit is built for each row from the constructor's patroller ID, with an
                // empty name, no colour and an undefined subtype. The same instance is given to
                // both the UnitState and the read.
                var patroller = new Unit(m_patrollerId, String.Empty, Color.Empty, PatrollerSubType.None);

                // Only the user ID is filled in. A null userid gives a null user, and the same
                // object goes to the position and the read.
                var user = !m_dataReader.IsDBNull(GetColumnIndex(UserIdColumnName)) ? new SecurityCenterUser(m_dataReader.GetGuid(GetColumnIndex(UserIdColumnName)), null, null, null, AccessLevelType.None, null) : null;

                // A null unitstateid means the read has no patrol position, and UnitState stays
                // null. Otherwise null speed, address parts, coordinates and heading default to 0
                // or an empty string. Point2D takes longitude and then latitude, and the heading
                // is in degrees. Radius of curvature and arc length are always 0.
                UnitState unitState = m_dataReader.IsDBNull(GetColumnIndex(PositionIdColumnName)) ? null : new UnitState(m_dataReader.GetGuid(GetColumnIndex(PositionIdColumnName)))
                {
                    // The position timestamp has no null check, so it must be present whenever
                    // unitstateid is.
                    TimeStamp = m_dataReader.GetDateTime(GetColumnIndex(PositionTimestampColumnName)),
                    Speed = !m_dataReader.IsDBNull(GetColumnIndex(PositionSpeedColumnName)) ? m_dataReader.GetDouble(GetColumnIndex(PositionSpeedColumnName)) : 0.0,
                    RadiusOfCurvature = 0.0,
                    ArcLengthDistance = 0.0,
                    Address = new Address(
                        !m_dataReader.IsDBNull(GetColumnIndex(PositionStreetNumberColumnName)) ? m_dataReader.GetInt32(GetColumnIndex(PositionStreetNumberColumnName)) : 0,
                        !m_dataReader.IsDBNull(GetColumnIndex(PositionStreetNameColumnName)) ? m_dataReader.GetString(GetColumnIndex(PositionStreetNameColumnName)) : String.Empty,
                        !m_dataReader.IsDBNull(GetColumnIndex(PositionCityColumnName)) ? m_dataReader.GetString(GetColumnIndex(PositionCityColumnName)) : String.Empty,
                        !m_dataReader.IsDBNull(GetColumnIndex(PositionPostalCodeColumnName)) ? m_dataReader.GetString(GetColumnIndex(PositionPostalCodeColumnName)) : String.Empty,
                        !m_dataReader.IsDBNull(GetColumnIndex(PositionBackwardIntersectionStreetNameColumnName)) ? m_dataReader.GetString(GetColumnIndex(PositionBackwardIntersectionStreetNameColumnName)) : String.Empty,
                        !m_dataReader.IsDBNull(GetColumnIndex(PositionForwardIntersectionStreetNameColumnName)) ? m_dataReader.GetString(GetColumnIndex(PositionForwardIntersectionStreetNameColumnName)) : String.Empty),
                    Position = new Position(new Point2D(
                        !m_dataReader.IsDBNull(GetColumnIndex(PositionLongitudeColumnName)) ? m_dataReader.GetDouble(GetColumnIndex(PositionLongitudeColumnName)) : 0.0,
                        !m_dataReader.IsDBNull(GetColumnIndex(PositionLatitudeColumnName)) ? m_dataReader.GetDouble(GetColumnIndex(PositionLatitudeColumnName)) : 0.0),
                        new Heading(
                            !m_dataReader.IsDBNull(GetColumnIndex(PositionHeadingColumnName)) ? m_dataReader.GetDouble(GetColumnIndex(PositionHeadingColumnName)) : 0.0
                            , AngleUnit.Degree)),
                    Unit = patroller,
                    User = user
                };

                // Two-call GetBytes pattern. The first call, with a null buffer, returns the
                // field's length, and the second copies exactly that many bytes. For a 2048-byte
                // watermark the first call returns 2048, a 2048-byte array is allocated, and the
                // second call fills it. This watermark is read whether or not images are included.
                byte[] watermark = null;
                if (!m_dataReader.IsDBNull(GetColumnIndex(WatermarkColumnName)))
                {
                    long dataLength = m_dataReader.GetBytes(GetColumnIndex(WatermarkColumnName), 0, null, 0, 0);
                    watermark = new byte[dataLength];
                    m_dataReader.GetBytes(GetColumnIndex(WatermarkColumnName), 0, watermark, 0, (int)dataLength);
                }
                byte[] lprImageData = null;
                // Image blobs are copied only when images were requested, so with m_includeImages
                // false the array stays null even though the query returned the data.
                if (m_includeImages && !m_dataReader.IsDBNull(GetColumnIndex(LprImageDataColumnName)))
                {
                    // Read the plate image first
                    var plateDataLength = m_dataReader.GetBytes(GetColumnIndex(LprImageDataColumnName), 0, null, 0, 0);
                    lprImageData = new byte[plateDataLength];
                    m_dataReader.GetBytes(GetColumnIndex(LprImageDataColumnName), 0, lprImageData, 0, (int)plateDataLength);
                }

                // Watermark of the plate image, copied with the same two-call pattern and only
                // under the same condition.
                byte[] lprImageWatermarkData = null;
                if (m_includeImages && !m_dataReader.IsDBNull(GetColumnIndex(LprImageWatermarkColumnName)))
                {
                    var platecropWatermarkDataLength = m_dataReader.GetBytes(GetColumnIndex(LprImageWatermarkColumnName), 0, null, 0, 0);
                    lprImageWatermarkData = new byte[platecropWatermarkDataLength];
                    m_dataReader.GetBytes(GetColumnIndex(LprImageWatermarkColumnName), 0, lprImageWatermarkData, 0, (int)platecropWatermarkDataLength);
                }

                // Context image data and, below, its watermark follow the same include-images
                // rule.
                byte[] contextImageData = null;
                if (m_includeImages && !m_dataReader.IsDBNull(GetColumnIndex(ContextImageDataColumnName)))
                {
                    var contextDataLength = m_dataReader.GetBytes(GetColumnIndex(ContextImageDataColumnName), 0, null, 0, 0);
                    contextImageData = new byte[contextDataLength];
                    m_dataReader.GetBytes(GetColumnIndex(ContextImageDataColumnName), 0, contextImageData, 0, (int)contextDataLength);
                }

                byte[] contextImageWatermarkData = null;
                if (m_includeImages && !m_dataReader.IsDBNull(GetColumnIndex(ContextImageWatermarkColumnName)))
                {
                    var contextCropWatermarkDataLength = m_dataReader.GetBytes(GetColumnIndex(ContextImageWatermarkColumnName), 0, null, 0, 0);
                    contextImageWatermarkData = new byte[contextCropWatermarkDataLength];
                    m_dataReader.GetBytes(GetColumnIndex(ContextImageWatermarkColumnName), 0, contextImageWatermarkData, 0, (int)contextCropWatermarkDataLength);
                }

                // The tireimage data and watermark follow the same rule and end up as the
                // overview-or-tire image.
                byte[] overviewOrTireImageData = null;
                if (m_includeImages && !m_dataReader.IsDBNull(GetColumnIndex(OverviewOrTireImageDataColumnName)))
                {
                    var tireDataLength = m_dataReader.GetBytes(GetColumnIndex(OverviewOrTireImageDataColumnName), 0, null, 0, 0);
                    overviewOrTireImageData = new byte[tireDataLength];
                    m_dataReader.GetBytes(GetColumnIndex(OverviewOrTireImageDataColumnName), 0, overviewOrTireImageData, 0, (int)tireDataLength);
                }

                byte[] overviewOrTireWatermarkData = null;
                if (m_includeImages && !m_dataReader.IsDBNull(GetColumnIndex(OverviewOrTireImageWatermarkColumnName)))
                {
                    var tireCropWatermarkDataLength = m_dataReader.GetBytes(GetColumnIndex(OverviewOrTireImageWatermarkColumnName), 0, null, 0, 0);
                    overviewOrTireWatermarkData = new byte[tireCropWatermarkDataLength];
                    m_dataReader.GetBytes(GetColumnIndex(OverviewOrTireImageWatermarkColumnName), 0, overviewOrTireWatermarkData, 0, (int)tireCropWatermarkDataLength);
                }
                // Instantiate the optional plate image
                var plateImage = lprImageData != null
                    ? new CameraImage(m_dataReader.GetGuid(GetColumnIndex(LprImageIdColumnName)),
                        m_dataReader.GetDateTime(GetColumnIndex(LprImageTimestampColumnName)),
                        null,
                        null,
                        lprImageData,
                        lprImageData.Length, lprImageWatermarkData)
                    : null;

                // As with the plate image above, an image object exists only when its data was
                // copied. When the data is absent, its ID and timestamp columns are never read.
                // When the data is present, the ID and timestamp have no null checks and must be
                // set. A null watermark is passed on as null.
                var contextImage = contextImageData != null
                    ? new CameraImage(m_dataReader.GetGuid(GetColumnIndex(ContextImageIdColumnName)),
                        m_dataReader.GetDateTime(GetColumnIndex(ContextImageTimestampColumnName)),
                        null,
                        null,
                        contextImageData,
                        contextImageData.Length,
                        contextImageWatermarkData)
                    : null;

                // The same rule applies to the tireimage columns, which become the
                // overview-or-tire image.
                var overviewOrTireImage = overviewOrTireImageData != null
                    ? new CameraImage(m_dataReader.GetGuid(GetColumnIndex(OverviewOrTireImageIdColumnName)),
                        m_dataReader.GetDateTime(GetColumnIndex(OverviewOrTireImageTimestampColumnName)),
                        null,
                        null,
                        overviewOrTireImageData,
                        overviewOrTireImageData.Length,
                        overviewOrTireWatermarkData)
                    : null;

                // Export to string, rather than retreive varbinary data directly.
                var recordAttributes = m_dataReader.IsDBNull(GetColumnIndex(AttributesColumnName))
                    ? null
                    : ExtractRecordAttributes(m_dataReader.GetString(GetColumnIndex(AttributesColumnName)));

                // recordAttributes is null when the Attributes column is null and an empty list
                // when it is empty. The source column must hold a ReadSourceType member name or
                // value with exact case; any other text makes Enum.Parse throw, which ends the
                // enumeration. The read ID, timestamp and plate have no null checks and must be
                // present.
                var read = new Vehicle(m_dataReader.GetGuid(GetColumnIndex(ReadIdColumnName)),
                    m_dataReader.GetDateTime(GetColumnIndex(TimestampColumnName)),
                    patroller,
                    user,
                    (ReadSourceType)Enum.Parse(typeof(ReadSourceType), m_dataReader.GetString(GetColumnIndex(ReadSourceTypeColumnName))),
                    m_dataReader.GetString(GetColumnIndex(PlateColumnName)), unitState)
                {
                    // Point2D again takes longitude before latitude, and a null coordinate becomes
                    // 0.0. Null analytics info is passed as an empty string, and null address
                    // parts default to 0 or an empty string.
                    Location = new Point2D(
                        !m_dataReader.IsDBNull(GetColumnIndex(LongitudeColumnName)) ? m_dataReader.GetDouble(GetColumnIndex(LongitudeColumnName)) : 0.0,
                        !m_dataReader.IsDBNull(GetColumnIndex(LatitudeColumnName)) ? m_dataReader.GetDouble(GetColumnIndex(LatitudeColumnName)) : 0.0),
                    LprImage = plateImage,
                    ContextImage = contextImage,
                    Watermark = watermark,
                    OverviewOrTireImage = overviewOrTireImage,
                    AnalyticsInfoAttributes = Vehicle.DeserializeAnalyticsInfoAttributes(!m_dataReader.IsDBNull(GetColumnIndex(AnalyticsInfoColumnName)) ? m_dataReader.GetString(GetColumnIndex(AnalyticsInfoColumnName)) : String.Empty),
                    Address = new Address(
                        !m_dataReader.IsDBNull(GetColumnIndex(StreetNumberColumnName)) ? m_dataReader.GetInt32(GetColumnIndex(StreetNumberColumnName)) : 0,
                        !m_dataReader.IsDBNull(GetColumnIndex(StreetNameColumnName)) ? m_dataReader.GetString(GetColumnIndex(StreetNameColumnName)) : String.Empty,
                        !m_dataReader.IsDBNull(GetColumnIndex(CityColumnName)) ? m_dataReader.GetString(GetColumnIndex(CityColumnName)) : String.Empty,
                        !m_dataReader.IsDBNull(GetColumnIndex(PostalCodeColumnName)) ? m_dataReader.GetString(GetColumnIndex(PostalCodeColumnName)) : String.Empty,
                        !m_dataReader.IsDBNull(GetColumnIndex(BackwardIntersectionStreetNameColumnName)) ? m_dataReader.GetString(GetColumnIndex(BackwardIntersectionStreetNameColumnName)) : String.Empty,
                        !m_dataReader.IsDBNull(GetColumnIndex(ForwardIntersectionStreetNameColumnName)) ? m_dataReader.GetString(GetColumnIndex(ForwardIntersectionStreetNameColumnName)) : String.Empty)
                }.AddAttributes(recordAttributes);

                // The adapter's result becomes both the yielded record and the value Current
                // returns.
                m_current = PatrollerReadDataAdapter.Build(read);
                yield return m_current;
            }
        }
        #endregion
    }
}
