/*
 * Gives a typed DataSet of back-office tables a set of methods that query and update the database
 * through the QualazoDatabase wrapper and its Enterprise Library Database object, so that property
 * must be set before any of them is called. Reads of camera images, tire images, hits, plates and
 * vehicle locations either run stored procedures or build SQL text from the constant fragments at
 * the top, adding parameters only for the filters the caller supplies. The command fields used by
 * ReadCameraImage and ReadLastXHitsPlateAndGuid are shared and locked while their parameters are
 * set and the reader runs, and the TireImages table is locked while it is cleared, filled and
 * read. The update methods each run one stored procedure, some inside a caller's transaction, and
 * two of them hand back the procedure's return status.
 */
namespace Lantedor.QualaZo.Data.DataSet
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.Common;
    using System.Globalization;
    using System.Linq;

    using Lantedor.QualaZo.Common;
    using Lantedor.QualaZo.Common.Data;
    using Lantedor.QualaZo.Common.Entities;
    using Lantedor.QualaZo.Common.Enumerations;
    using Lantedor.QualaZo.Common.Facades;
    using Lantedor.QualaZo.Common.Imaging;
    using Lantedor.QualaZo.Common.Text;
    using Lantedor.QualaZo.Configuration;

    using Microsoft.Practices.EnterpriseLibrary.Data;

    /// <summary>
    /// Represents a strongly typed in-memory cache of data.
    /// </summary>
    [Serializable]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ComponentModel.ToolboxItem(true)]
    [System.Xml.Serialization.XmlSchemaProviderAttribute("GetTypedDataSetSchema")]
    [System.Xml.Serialization.XmlRootAttribute("BackOfficeDataSet")]
    [System.ComponentModel.Design.HelpKeywordAttribute("vs.data.DataSet")]
    public partial class BackOfficeDataSet : System.Data.DataSet
    {
        #region ERROR MESSAGES
        /// <summary>
        /// Format templates for the exceptions raised by the read methods; the {0} slot is filled
        /// through string.Format, as ReadTireImage does with a table type.
        /// </summary>
        private const string EnumErrorMessage = "BackOfficeDataSet Exception: this enum {0} could not be retrieved properly  from database";
        private const string NullReferenceMessage = "BackOfficeDataSet Exception: this object should not be null";
        private const string InsertRecordErrorMessage = "BackOfficeDataSet Exception: this record could not be inserted/updated by {0} SP into database";
        /// <summary>
        /// These two messages cover the outcomes ReadTireImage rejects: a lookup by id that returns
        /// more than one row, or none at all.
        /// </summary>
        private const string MoreThanOnceErrorMessage = "BackOfficeDataSet Exception: this {0} record is corrupted, Its instance exists more than one time into the database";
        private const string NotExistsErrorMessage = "BackOfficeDataSet Exception: this {0} record is corrupted, does not exist even if it is referenced by another class";
        #endregion

        #region GET READS queries
        /// <summary>
        /// Returns every read id for an exact plate match, oldest first; the column is aliased Guid
        /// so the result has the same single [Guid] column as SearchReadsQuery.
        /// </summary>
        private const string GetReadGuidByPlate = "SELECT [readID] AS [Guid] FROM [dbo].[Reads] WHERE [plateOrPrimaryIdentifier] = @Plate ORDER BY [timeStamp]";

        /// <summary>
        /// The inner join with Hits keeps only reads that have at least one hit, and a read with
        /// three hits comes back as three rows; the text ends in WHERE, so a caller must append a
        /// condition before running it.
        /// </summary>
        private const string GetReadsJoinedWithHits = "SELECT V.[readID] AS ReadID,V.[timeStamp] AS [TimeStamp],V.[source] AS Source,V.[plateOrPrimaryIdentifier] AS PlateOrPrimaryIdentifier,V.[unitStateID] AS UnitStateID,V.[unitID] AS UnitID,V.[latitude] AS Latitude,V.[longitude] AS Longitude,V.[userID] AS UserID, V.[analyticsInfo] AS AnalyticsInfo FROM [dbo].[Reads] AS V INNER JOIN Hits AS H ON V.[readID] = H.[readID] WHERE ";

        /// <summary>
        /// Same column list and aliases as GetReadsJoinedWithHits but over all reads and without
        /// the join, so each read appears once; it also ends in WHERE.
        /// </summary>
        private const string GetReadsquery = "SELECT [readID] AS ReadID,[timeStamp] AS [TimeStamp],[source] AS Source,[plateOrPrimaryIdentifier] AS PlateOrPrimaryIdentifier,[unitStateID] AS UnitStateID,[unitID] AS UnitID,[latitude] AS Latitude,[longitude] AS Longitude,[userID] AS UserID, [analyticsInfo] AS AnalyticsInfo FROM [dbo].[Reads] WHERE ";

        /// <summary>
        /// Id-only variant for searches: the condition appended after WHERE decides which read ids
        /// come back in the single [Guid] column.
        /// </summary>
        private const string SearchReadsQuery = "SELECT [readID] AS [Guid] FROM [dbo].[Reads] WHERE ";

        /// <summary>
        /// this is the query used to populate report Date tab, ReadLocation.
        /// it returns ID, plateorPrimaryIdentifier, timestamp, lat, long, unitstateId, isHit, 
        /// </summary>
        private const string GetReadLocationsQuery =
            "DECLARE @Hits TABLE " +
            "(ReadID UNIQUEIDENTIFIER NOT NULL PRIMARY KEY);" +

            "DECLARE @ReadType TABLE " +
            "(ReadID UNIQUEIDENTIFIER NOT NULL PRIMARY KEY, " +
            "readType smallint);" +

            "DECLARE @ZoneColor TABLE " +
            "(ReadID UNIQUEIDENTIFIER NOT NULL PRIMARY KEY, " +
            "zoneColor int);" +

            //Get Hits -- used to determine if this is a hit
            "INSERT @Hits " +
            "SELECT DISTINCT [readID] " +
            "FROM dbo.Hits;" +

            //Get ReadType
            "INSERT @ReadType " +
            "SELECT ReadAttributes.readID, MAX(Attributes.value) " +
            "FROM ReadAttributes INNER JOIN  Attributes " +
            "ON ReadAttributes.attributeID = Attributes.attributeID " +
            "WHERE Attributes.attributeName = N'ReadType' " +
            "GROUP BY ReadAttributes.readID; " +

            //Get Zone Color
            "INSERT @ZoneColor " +
            "SELECT   ReadAttributes.readID, Attributes.value " +
            "FROM         ReadAttributes INNER JOIN " +
            "Attributes ON ReadAttributes.attributeID = Attributes.attributeID " +
            "WHERE    (Attributes.attributeName = N'ZoneColor');" +

            //Get hide_coverttype attribute in hit
            "DECLARE @CovertType TABLE " +
            "(HitID UNIQUEIDENTIFIER NOT NULL PRIMARY KEY, " +
            "covert int); " +

            "INSERT @CovertType " +
            "SELECT  HitAttributes.hitID, Attributes.value " +
            "FROM HitAttributes INNER JOIN  Attributes  " +
            "ON HitAttributes.attributeID = Attributes.attributeID " +
            "WHERE (Attributes.attributeName = N'hide_coverttype'); " +

            // get columns needed for first two queries.
            "DECLARE @HitReads TABLE " +
            "(readID uniqueidentifier, HitID UNIQUEIDENTIFIER, plateOrPrimaryIdentifier nvarchar(50), [TimeStamp] datetime, latitude float, longitude float, unitStateId UNIQUEIDENTIFIER, unitID UNIQUEIDENTIFIER, userID UNIQUEIDENTIFIER); " +

            "INSERT @HitReads " +
            "SELECT  Reads.readID,Hits.hitID, Reads.plateOrPrimaryIdentifier, Reads.[timeStamp] as [TimeStamp], Reads.latitude as Latitude,  Reads.longitude as Longitude, Reads.unitStateID, Reads.unitID, Reads.userID " +
            "FROM Reads left outer JOIN  Hits " +
            "ON  Reads.readID =Hits.readID;  " +
            
            // --------- Retreive hit attributes for hitpriority
            "DECLARE @HitPriority TABLE " +
            "(HitID UNIQUEIDENTIFIER NOT NULL PRIMARY KEY, priority int)  " +

            // --------- Retreive hit attributes for hitColor
            "DECLARE @HitColor TABLE " +
            "(HitID UNIQUEIDENTIFIER NOT NULL PRIMARY KEY, Color nvarchar(20)); " +

            // --------- Retreive hit attributes for MultipleHit
            "DECLARE @MultipleHit TABLE " +
            "(HitID UNIQUEIDENTIFIER NOT NULL PRIMARY KEY, Nb nvarchar(7));  " +

            // ------------- Hit priority
            "INSERT @HitPriority " +
            "SELECT   " +
            "HitAttributes.hitID, Attributes.value " +
            "FROM HitAttributes INNER JOIN  Attributes  " +
            " ON HitAttributes.attributeID = Attributes.attributeID " +
            "WHERE    (Attributes.attributeName = 'hitpriority');  " +

            // ------------- Hit color
            "INSERT @HitColor " +
            "SELECT   " +
            "HitAttributes.hitID, Attributes.value " +
            "FROM HitAttributes INNER JOIN  Attributes  " +
            " ON HitAttributes.attributeID = Attributes.attributeID " +
            "WHERE    (Attributes.attributeName = 'hitcolor');  " +

            // ------------- Multiple Hit
            "INSERT @MultipleHit " +
            "SELECT   " +
            "HitAttributes.hitID, Attributes.value " +
            "FROM HitAttributes INNER JOIN  Attributes  " +
            "ON HitAttributes.attributeID = Attributes.attributeID " +
            "WHERE    (Attributes.attributeName = 'MultipleHit')";
        #endregion

        private const string TireImage1AttributeName = "TireImage1";
        private const string TireImage2AttributeName = "TireImage2";

        #region Sql Command properties
        /// <summary>
        /// ReadCameraImage and ReadLastXHitsPlateAndGuid lock these shared command objects while
        /// setting parameter values and running the reader, so one thread cannot overwrite
        /// another's parameter values between setting and execution.
        /// </summary>
        private DbCommand m_commandAddUpdateHitFlagAttribute;
        private DbCommand m_commandAddUpdateReadFlagAttribute;
        private DbCommand m_commandGetAttributesFromReadId;
        private DbCommand m_commandGetReadFromId;
        private DbCommand m_commandReadCameraImageFromReadIdAndPurpose;
        private DbCommand m_commandReadLastXHitsPlateAndGuid;
        private DbCommand m_commandReadLastXReadsPlateAndGuid;
        private DbCommand m_commandReadMetadata;
        private DbCommand m_commandReadReadTypes;
        private DbCommand m_commandReadUnitStateFromId;
        private DbCommand m_commandReadUserFromId;
        private DbCommand m_commandUpdateReadPlate;
        private DbCommand m_commandWriteAttribute;
        private DbCommand m_commandWriteCamera;
        private DbCommand m_commandWriteEntityAttribute;
        private DbCommand m_commandWriteImage;
        private DbCommand m_commandUpdateImage;
        private DbCommand m_commandWriteLink;
        private DbCommand m_commandWriteRead;
        private DbCommand m_commandWriteReadLink;
        private DbCommand m_commandWriteTireImage;
        #endregion

        #region CameraFilters
        /// <summary>
        /// SqlParameter name for each camera immediate ids. 
        /// It allows to filter reads for a specific immediate camera ids
        /// </summary>
        private const string CameraFilterSqlVarFormat = "@camera_ids_for_plate_reader_{0}_oriented_{1}";
        #endregion

        //Store Unit for PersitentPatroller scenario
        private Unit m_persistentPatrollerUnit;

        /// <summary>
        /// Backing fields for the typed tables; ReadTireImage uses TireImages as a shared scratch
        /// table, so code that fills a table must hold its lock from Clear until it has finished
        /// with the rows.
        /// </summary>
        private UsersDataTable tableUsers;
        private AttributesDataTable tableAttributes;
        private CamerasDataTable tableCameras;
        private HotlistCategoryDataTable tableHotlistCategory;
        private ImagesDataTable tableImages;
        private ReadsDataTable tableReads;
        private ManualHotlistEntriesDataTable tableManualHotlistEntries;
        private UserLoginsDataTable tableUserLogins;
        private HitsDataTable tableHits;
        private UnitStatesDataTable tableUnitStates;
        private UnitActivePeriodsDataTable tableUnitActivePeriods;
        private ReadLocationsDataTable tableReadLocations;
        private GuidsDataTable tableGuids;
        private StringsDataTable tableStrings;
        private DatabaseInfoDataTable tableDatabaseInfo;
        private LinksDataTable tableLinks;
        private ReadLinksDataTable tableReadLinks;

        private TireImagesDataTable tableTireImages;

        //Use to uniqualy identify a database (by server and catalog)
        public QualaZoDatabase QualazoDatabase { get; set; }

        /// <summary>
        /// Replaces null values by zero in every column except the first one
        /// </summary>
        /// <param name="pDataTable"></param>
        public static void RemoveNullOccurencesForReports(System.Data.DataTable pDataTable)
        {
            // Starts at column 1, so the first column keeps its nulls; every later DBNull cell
            // becomes 0, for example a row ("North", null, 5) ends as ("North", 0, 5).
            for (int xColumn = 1; xColumn < pDataTable.Columns.Count; xColumn++)
            {
                for (int xRow = 0; xRow < pDataTable.Rows.Count; xRow++)
                {
                    if (pDataTable.Rows[xRow].IsNull(pDataTable.Columns[xColumn]))
                    {
                        // The int 0 is assigned by column index and converted by the DataTable to
                        // the column's data type.
                        pDataTable.Rows[xRow][xColumn] = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the read element.
        /// </summary>
        /// <param name="plateNumber">The plate number.</param>
        /// <param name="creationTime">The creation time.</param>
        /// <returns></returns>
        public Dictionary<string, Guid> GetEmptyRead(string plateNumber, DateTime creationTime)
        {
            // Runs a stored procedure keyed by plate and creation time; the configured command
            // timeout is applied to this command before it executes.
            System.Data.Common.DbCommand dbCommand = this.QualazoDatabase.GetStoredProcedureCommand("DEBUG_OE_GetRead_UnitState_IDs");
            this.QualazoDatabase.Database.AddInParameter(dbCommand, "plateNumber", System.Data.DbType.String, plateNumber);
            this.QualazoDatabase.Database.AddInParameter(dbCommand, "creationTime", System.Data.DbType.DateTime, creationTime);
            dbCommand.CommandTimeout = QualaZoDatabase.SettingCommandTimeout;

            // Stays empty when the procedure returns no rows, so callers must check for the ReadId
            // key before indexing.
            var result = new Dictionary<string, Guid>();
            using (IDataReader dr = this.QualazoDatabase.Database.ExecuteReader(dbCommand))
            {
                // Only the first row is read; any further rows are ignored.
                if (dr.Read())
                {
                    // Column 0 is the read id and column 1 the unit state id; a DBNull in either
                    // becomes Guid.Empty, so a present key does not promise a real id.
                    result.Add(ReadId, (dr.IsDBNull(0)? Guid.Empty : dr.GetGuid(0)));
                    result.Add(UnitStateId, (dr.IsDBNull(1) ? Guid.Empty : dr.GetGuid(1)));
                }
            }

            return result;
        }
        /// <summary>
        /// Get all vehicle locations based on date range or starting date only
        /// </summary>
        /// <param name="dateStart">start date or null for open-ended</param>
        /// <param name="dateEnd">end date or null for open-ended</param>
        /// <returns>A list of unit information</returns>
        public List<VehicleLocation> GetVehicleLocations(DateTime? dateStart, DateTime? dateEnd)
        {
            // The command is disposed when the method returns; its text is set further down once
            // the whole batch has been built.
            using (DbCommand tCommand = this.QualazoDatabase.Database.GetSqlStringCommand(" "))
            {
                // The batch starts with GetReadLocationsQuery, which fills table variables: @Hits
                // holds each read id that has a hit once, @ReadType keeps the MAX ReadType
                // attribute per read, and @HitReads left-joins Reads to Hits, so a read without
                // hits has a null HitID and a read with two hits appears twice. Hit priority,
                // color, covert and multiple-hit values are keyed by HitID, and the SELECT
                // appended next joins them all back onto @HitReads.
                Formatter tFormatter = new Formatter(GetReadLocationsQuery);

                // Every attribute join is a left outer join, so missing values take the CASE
                // defaults: read type 0, zone color 0, priority 100, covert 1, empty hit color and
                // multiple-hit info '1/1'; IsHit is 1 only when the read id is in @Hits.
                tFormatter.Append(" SELECT V.readID as ReadID, V.plateOrPrimaryIdentifier,  V.[timeStamp] as [TimeStamp], " +
                    "V.latitude as Latitude,  V.longitude as Longitude, unitStateID as UnitStateID,  " +
                    "case when A_READTYPE.readType is not null then A_READTYPE.readType else cast(0 as smallint) end as ReadType, " +
                    "case when A_ZONE.zoneColor is not null then CAST(A_ZONE.zoneColor as int) else cast(0 as int) end as ZoneColor, " +
                    "case when H.[ReadID] is not null then cast(1 as bit) else cast(0 as bit) end as IsHit,  " +
                    "case when A_Priority.priority is not null then CAST(A_Priority.priority as int) else cast(100 as int) end as priority, " +
                    "case when A_Covert.covert is not null then CAST(A_Covert.covert as int) else cast(1 as int) end as covert, " +
                    "case when A_Color.Color is not null then A_Color.Color else '' end as HitColor,  " +
                    "case when A_MultipleHit.Nb is not null then A_MultipleHit.Nb else '1/1' end as MultipleHitInfo " +
                    "FROM @HitReads AS V  LEFT OUTER JOIN @ReadType AS A_READTYPE ON A_READTYPE.[readID] = V.[readID]  LEFT OUTER JOIN @ZoneColor AS A_ZONE ON A_ZONE.[readID] = V.[readID]   " +
                    "LEFT OUTER JOIN @Hits AS H ON H.[readID] = V.[readID] " +
                    "LEFT OUTER JOIN @HitPriority AS A_Priority ON V.HitID = A_Priority.HitID  " +
                    "LEFT OUTER JOIN @CovertType AS A_Covert ON V.HitID = A_Covert.HitID " +
                    "LEFT OUTER JOIN @HitColor AS A_Color ON V.HitID= A_Color.HitID  " +
                    "LEFT OUTER JOIN @MultipleHit AS A_MultipleHit ON V.HitID = A_MultipleHit.HitID  " +
                    "WHERE ");

                // The date filter is added only when both bounds are given; with just one bound no
                // date condition is used. BETWEEN is inclusive, so reads stamped exactly at either
                // bound are kept.
                if (dateStart != null && dateEnd != null)
                {
                    tFormatter.Append("([timeStamp] BETWEEN @DateTimeStart AND @DateTimeEnd) AND ");
                    // Parameter names are passed without the @ prefix; the Enterprise Library
                    // database builds the provider name that the @DateTimeStart and @DateTimeEnd
                    // markers in the text refer to.
                    this.QualazoDatabase.Database.AddInParameter(tCommand, "DateTimeStart", DbType.DateTime, dateStart.Value);
                    this.QualazoDatabase.Database.AddInParameter(tCommand, "DateTimeEnd", DbType.DateTime, dateEnd.Value);
                }

                //Clear readID filter
                tFormatter = new Formatter(tFormatter.GetFormattedString());

                // Rows are sorted by time and then by the multiple-hit text, which compares as a
                // string, so '1/3' comes before '2/3' for rows with the same timestamp.
                tFormatter.Append(" and V.[readID] is not null ORDER BY [timeStamp], multipleHitInfo");
                tCommand.CommandText = tFormatter.GetFormattedString();
                tCommand.CommandTimeout = QualaZoDatabase.SettingCommandTimeout;
                // The overload taking a command runs the finished batch and returns the location
                // list; the using block disposes the command after it returns.
                return GetVehicleLocations(tCommand);
            }
        }

        /// <summary>
        /// Gets the CameraImage given the camera read.
        /// </summary>
        /// <param name="pReadId">Id of the Read.</param>
        /// <param name="pImagePurposeType">Purpose of the image to read.</param>
        /// <returns>Returns the CameraImage or null if the Read was not found.</returns>
        public CameraImage ReadCameraImage(Guid pReadId, ImagePurposeType pImagePurposeType)
        {
            // An empty list means no image filter: the first row the procedure returns is taken.
            return this.ReadCameraImage(pReadId, pImagePurposeType, new List<Guid>());
        }

        /// <summary>
        /// Gets the CameraImage given the camera read.
        /// </summary>
        /// <param name="pReadId">Id of the Read.</param>
        /// <param name="pImagePurposeType">Purpose of the image to read.</param>
        /// <param name="pImageGuids">Image Guid to look for</param>
        /// <returns>Returns the CameraImage or null if the Read was not found.</returns>
        public CameraImage ReadCameraImage(Guid pReadId, ImagePurposeType pImagePurposeType, List<Guid> pImageGuids)
        {
            // The lock keeps the ReadID and Purpose values set below in place until this call's
            // reader has run.
            lock (this.m_commandReadCameraImageFromReadIdAndPurpose)
            {
                this.QualazoDatabase.Database.SetParameterValue(this.m_commandReadCameraImageFromReadIdAndPurpose, "ReadID", pReadId);
                // The purpose is sent as the enum member name, not its number, through
                // Enum.GetName.
                this.QualazoDatabase.Database.SetParameterValue(this.m_commandReadCameraImageFromReadIdAndPurpose, "Purpose", Enum.GetName(typeof(ImagePurposeType), pImagePurposeType));

                CameraImage result;
                using(IDataReader dr = QualazoDatabase.Database.ExecuteReader(m_commandReadCameraImageFromReadIdAndPurpose))
                {
                    // Each pass reads one image row. With no ids given, the loop ends after the
                    // first row; otherwise it keeps reading until a row's ImageId is in
                    // pImageGuids. If the rows run out first, null is returned, so an id list with
                    // no match looks the same as a missing read.
                    do
                    {
                        if (!dr.Read())
                        {
                            return null; //Could not found image
                        }

                        // Column 2 holds the camera id; a DBNull there means no camera lookup is
                        // made.
                        if (dr[2] == DBNull.Value)
                        {
                            /*
                             * There is some camera (i.e. onBoardCameras) setup which does not send metadata or video settings or other properties. 
                             * This built snapshots with default empty values to avoid issue in Lantedor.QualaZo.Unifided.ViewerAPI.
                            */
                            result = MobileTranslator.CreateCameraImage(dr, string.Empty, string.Empty);
                        }
                        else
                        {
                            using (var cameraInfoReader = ReadCameraInfoReader(dr.GetGuid(2))) //can not call another DB results before reaching the end of  our enumeration
                            {
                                if (cameraInfoReader.Read()) //camera name and video source
                                {
                                    // continue in a do-while jumps to the loop condition, so this
                                    // result is tested against pImageGuids and the empty-name
                                    // fallback below is skipped.
                                    result = MobileTranslator.CreateCameraImage(dr, cameraInfoReader);
                                    continue;
                                }
                                // Reached when the camera id is set but no camera row is found;
                                // the image still comes back, with empty camera name and source.
                                result = MobileTranslator.CreateCameraImage(dr, string.Empty, string.Empty);
                            }
                        }
                    } while (pImageGuids.Count > 0 && !pImageGuids.Contains(result.ImageId));
                }

                return result;
            }
        }

        /// <summary>
        /// Gets the last X hit's plate and read guid
        /// </summary>
        /// <param name="lastX">Number of last X hits to look for</param>
        /// <returns>A dictionary of the last X hit's platenumber and guid. Guid can be used to retreive all data of the hit</returns>
        public Dictionary<Guid, string> ReadLastXHitsPlateAndGuid(int lastX)
        {
            // Keys are read guids, so a guid returned twice by the procedure makes Dictionary.Add
            // throw an ArgumentException.
            var result = new Dictionary<Guid, string>();

            lock (this.m_commandReadLastXHitsPlateAndGuid)
            {
                // LastX is set on the shared command inside the lock, as in ReadCameraImage.
                this.QualazoDatabase.Database.SetParameterValue(this.m_commandReadLastXHitsPlateAndGuid, "LastX", lastX);

                using (IDataReader dataReader = QualazoDatabase.Database.ExecuteReader(m_commandReadLastXHitsPlateAndGuid))
                {
                    while (dataReader.Read())
                    {
                        // Column 0 is the read guid and column 1 the plate text; GetString needs a
                        // non-null plate.
                        result.Add(dataReader.GetGuid(0), dataReader.GetString(1));
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Gets the CameraImage given the tire read.
        /// </summary>
        /// <param name="pTireImageId">Id of the tire read.</param>
        /// <returns>Returns the CameraImage or throw exception.</returns>
        public CameraImage ReadTireImage(Guid pTireImageId)
        {
            // A new command is created on each call, so the lock below guards the TireImages table
            // rather than the command.
            DbCommand dbCommand = QualazoDatabase.GetStoredProcedureCommand("DEBUG_OE_GetTireImagesRead");
            QualazoDatabase.Database.AddInParameter(dbCommand, "TireImageID", DbType.Guid, pTireImageId);

            TireImagesRow tireImage;
            string cameraName;
            string cameraSourceName;
            byte[] imageData;

            lock (this.TireImages)
            {
                // Clearing first makes the count checks see only this call's rows; since the table
                // is shared, the clear, load, checks and row access all sit under one lock.
                this.TireImages.Clear();
                using (IDataReader dr = QualazoDatabase.Database.ExecuteReader(dbCommand))
                {
                    this.TireImages.Load(dr);
                }

                // The id must match exactly one row: two or more rows throw the MoreThanOnce
                // message and zero rows throw the NotExists message, so a missing image is an
                // exception here, not a null return.
                if (this.TireImages.Count > 1)
                {
                    throw new Exception(string.Format(MoreThanOnceErrorMessage, this.Images.GetType()));
                }
                else if (this.TireImages.Count == 0)
                {
                    throw new Exception(string.Format(NotExistsErrorMessage, this.Images.GetType()));
                }

                // The row is taken through Clone while the lock is still held, since another call
                // may clear the table as soon as it is released.
                tireImage = this.TireImages[0].Clone();
            }

            //Retreive camera
            try
            {
                // Any exception while looking up the camera leaves both names empty, so the tire
                // image is still returned without camera information.
                CamerasRow row = this.ReadCameraInfo(tireImage.cameraID);
                cameraName = row.name;
                cameraSourceName = row.sourceName;
            }
            catch
            {
                cameraName = string.Empty;
                cameraSourceName = string.Empty;
            }

            imageData = tireImage.data;
            // SpecifyKind marks the stored timestamp as local time without shifting its clock
            // value, and the length passed in is that of the byte array itself.
            return new CameraImage(tireImage.imageID, DateTime.SpecifyKind(tireImage.timeStamp, DateTimeKind.Local), cameraSourceName, cameraName, imageData, imageData.Length);
        }

        /// <summary>
        /// Gets vehicle locations based on name of the zone.
        /// Query is applied on date range if specified.
        /// </summary>
        /// <param name="fromDate">From date</param>
        /// <param name="toDate">To date</param>
        /// <param name="zoneName">Zone name</param>
        /// <returns>A list of query vehicle locations struct</returns>
        public List<VehicleLocation> ReadVehicleLocationsByZone(DateTime? fromDate, DateTime? toDate, string zoneName)
        {
            // Builds the same batch shape as GetVehicleLocations, but its prefix comes from
            // m_getReadLocationsByZone, which must declare @ZoneName as well as the table
            // variables the SELECT joins.
            using (DbCommand tCommand = this.QualazoDatabase.Database.GetSqlStringCommand(" "))
            {
                Formatter tFormatter = new Formatter(m_getReadLocationsByZone);

                // Same columns and defaults as in GetVehicleLocations, plus a left join from each
                // read to @ZoneName.
                tFormatter.Append(" SELECT V.readID as ReadID, V.plateOrPrimaryIdentifier,  V.[timeStamp] as [TimeStamp], " +
                                   "V.latitude as Latitude,  V.longitude as Longitude, unitStateID as UnitStateID,  " +
                                   "case when A_READTYPE.readType is not null then A_READTYPE.readType else cast(0 as smallint) end as ReadType, " +
                                   "case when A_ZONE.zoneColor is not null then CAST(A_ZONE.zoneColor as int) else cast(0 as int) end as ZoneColor, " +
                                   "case when H.[ReadID] is not null then cast(1 as bit) else cast(0 as bit) end as IsHit,  " +
                                   "case when A_Priority.priority is not null then CAST(A_Priority.priority as int) else cast(100 as int) end as priority, " +
                                   "case when A_Covert.covert is not null then CAST(A_Covert.covert as int) else cast(1 as int) end as covert, " +
                                   "case when A_Color.Color is not null then A_Color.Color else '' end as HitColor,  " +
                                   "case when A_MultipleHit.Nb is not null then A_MultipleHit.Nb else '1/1' end as MultipleHitInfo " +
                                   "FROM @HitReads AS V  " +
                                   "LEFT OUTER JOIN @ReadType AS A_READTYPE ON A_READTYPE.[readID] = V.[readID]  " +
                                   "LEFT OUTER JOIN @ZoneColor AS A_ZONE ON A_ZONE.[readID] = V.[readID]   " +
                                   "LEFT OUTER JOIN @Hits AS H ON H.[readID] = V.[readID] " +
                                   "LEFT OUTER JOIN @HitPriority AS A_Priority ON V.HitID = A_Priority.HitID  " +
                                   "LEFT OUTER JOIN @CovertType AS A_Covert ON V.HitID = A_Covert.HitID " +
                                   "LEFT OUTER JOIN @HitColor AS A_Color ON V.HitID= A_Color.HitID  " +
                                   "LEFT OUTER JOIN @MultipleHit AS A_MultipleHit ON V.HitID = A_MultipleHit.HitID  " +
                                   "LEFT OUTER JOIN @ZoneName AS A_ZONENAME ON A_ZONENAME.[ReadID] = V.[readID]  " +
                                   "WHERE ");

                // A null or empty zone name adds no zone condition. When a name is given, reads
                // with no zone row drop out, because their joined zoneName is null and never
                // equals the parameter.
                if (!string.IsNullOrEmpty(zoneName))
                {
                    tFormatter.Append("A_ZONENAME.zoneName = @ZoneNameValue AND ");
                    this.QualazoDatabase.Database.AddInParameter(tCommand, "ZoneNameValue", DbType.String, zoneName);
                }

                // As in GetVehicleLocations, the date range applies only when both dates are set;
                // it is joined to any zone condition by AND.
                if (fromDate != null && toDate != null)
                {
                    tFormatter.Append("([timeStamp] BETWEEN @DateTimeStart AND @DateTimeEnd) AND ");
                    this.QualazoDatabase.Database.AddInParameter(tCommand, "DateTimeStart", DbType.DateTime, fromDate.Value);
                    this.QualazoDatabase.Database.AddInParameter(tCommand, "DateTimeEnd", DbType.DateTime, toDate.Value);
                }

                //Clear readID filter
                tFormatter = new Formatter(tFormatter.GetFormattedString());

                tFormatter.Append(" and V.[readID] is not null ORDER BY [timeStamp], multipleHitInfo");
                tCommand.CommandText = tFormatter.GetFormattedString();
                tCommand.CommandTimeout = QualaZoDatabase.SettingCommandTimeout;
                // Runs through the same command-based overload as GetVehicleLocations, so both
                // location queries return rows of the same shape.
                return GetVehicleLocations(tCommand);
            }
        }

        /// <summary>
        /// Read plates from DB
        /// </summary>
        /// <param name="fromDate">From date</param>
        /// <param name="toDate">To date</param>
        /// <param name="patrollerId"> Patroller unit</param>
        /// <returns>A list of vehicle struct</returns>
        /// <exception cref="System.ArgumentException">Must be thrown when the start date is later than the end date.</exception>
        /// <exception cref="System.Data.DataException">Must be thrown when a database error occurs.</exception>
        public List<VehicleInfoStruct> ReadVehiclePlates(DateTime fromDate, DateTime toDate, Guid patrollerId)
        {
            // The patroller id is checked before the dates and before any database work.
            Guard.NotEmptyGuid(patrollerId, "patrollerId");

            // Equal dates pass, giving a range of one instant; only a start strictly later than
            // the end throws.
            if (fromDate > toDate)
            {
                throw new ArgumentException("The start date must be earlier than the end date", "fromDate");
            }

            List<VehicleInfoStruct> vehicleInfoStructs = new List<VehicleInfoStruct>();

            using (DbCommand dbCommand = this.QualazoDatabase.GetStoredProcedureCommand("DEBUG_OE_GetReadPlates_Read"))
            {
                this.QualazoDatabase.Database.AddInParameter(dbCommand, "DateTimeStart", DbType.DateTime, fromDate);
                this.QualazoDatabase.Database.AddInParameter(dbCommand, "DateTimeEnd", DbType.DateTime, toDate);
                this.QualazoDatabase.Database.AddInParameter(dbCommand, "PatrollerId", DbType.Guid, patrollerId);

                // The reader is loaded into an untyped DataTable and closed before the rows are
                // converted.
                DataTable readDataTable = new DataTable();
                using (IDataReader dr = this.QualazoDatabase.Database.ExecuteReader(dbCommand))
                {
                    readDataTable.Load(dr);
                }
                // Create a strongly typed dataset.
                foreach (System.Data.DataRow readRow in readDataTable.Rows)
                {
                    // Rows without a read id or plate are skipped rather than producing empty
                    // entries.
                    if (!readRow.IsNull("readID") && !readRow.IsNull("plateOrPrimaryIdentifier"))
                    {
                        string strSourceType = readRow["source"].ToString();
                        // Enum.IsDefined with a string matches member names exactly, so a numeric
                        // text such as "1" or a name in different casing falls back to
                        // ReadSourceType.None instead of throwing.
                        ReadSourceType eReadSourceType = Enum.IsDefined(typeof(ReadSourceType), strSourceType) ? (ReadSourceType)Enum.Parse(typeof(ReadSourceType), strSourceType) : ReadSourceType.None;
                        // cameraOrientation must hold integer text for int.Parse; a number that is
                        // no defined member makes Enum.GetName return null, so CameraOrientation
                        // is then null rather than a name.
                        vehicleInfoStructs.Add(new VehicleInfoStruct
                        {
                            VehiculeID = readRow["readID"].ToString(),
                            PlateNumber = readRow["plateOrPrimaryIdentifier"].ToString(),
                            Timestamp = readRow.Field<DateTime>("timestamp"),
                            State = readRow["state"].ToString(),
                            CameraOrientation = Enum.GetName(typeof(CameraOrientationType), Enum.ToObject(typeof(CameraOrientationType), int.Parse(readRow["cameraOrientation"].ToString()))),
                            SourceType = eReadSourceType
                        });
                    }
                }
            }

            return vehicleInfoStructs;
        }

        public List<Guid> SearchUnitStates()
        {
            // Runs a stored procedure with no parameters; GetGuids turns its result into the list
            // of unit state ids.
            DbCommand dbCommand = QualazoDatabase.GetStoredProcedureCommand("DEBUG_OE_GetUnitStatesGuid_Read");

            return this.GetGuids(dbCommand);
        }

        public List<Guid> QueryTireImages(ITireImagesQuery query, double fromOdometry, double toOdometry)
        {
            // A null query returns an empty list instead of throwing.
            if (query == null)
            {
                return new List<Guid>();
            }

            // These start empty; when the query has no vehicle id, whereClause stays empty and
            // every tire image id is returned, ordered by timestamp.
            string attributeFromClause = string.Empty;
            string attributeWhereClause = string.Empty;
            string whereClause = string.Empty;

            // vehicle Id
            if (query.VehicleId != Guid.Empty)
            {
                // The read is loaded first because its timestamp anchors the time window below; a
                // read that cannot be found throws rather than returning an empty list.
                Vehicle vehicle = ReadVehicle(query.VehicleId);

                if (vehicle == null)
                {
                    throw new Exception(string.Format("Could not find read with id = {0}", query.VehicleId));
                }

                // Since no unit information to filter TireImages with, ignore the query.
                if (vehicle.UnitState == null)
                {
                    // A read with no unit state returns an empty list, not all tire images.
                    return new List<Guid>();
                }

                // filter TireImages by odometry.
                AddToWhereClause(ref whereClause, string.Format(CultureInfo.InvariantCulture, "ti.arcLengthDistance BETWEEN {0} AND {1} ", fromOdometry, toOdometry));

                // The odometry range, formatted with the invariant culture so 12.5 is written 12.5
                // and not 12,5, is followed by a time window from the read's timestamp to 1 hour
                // 12 minutes later: a read at 10:00:00 matches tire images stamped 10:00:00
                // through 11:12:00, both ends included. Style 21 tells CONVERT to read the text as
                // yyyy-mm-dd hh:mi:ss.mmm.
                AddToWhereClause(ref whereClause, string.Format("ti.timestamp >= CONVERT(DATETIME, '{0}', 21) ", SqlInterop.ConvertToSqlDate(vehicle.TimeStamp)));
                AddToWhereClause(ref whereClause, string.Format("ti.timestamp <= CONVERT(DATETIME, '{0}', 21) ", SqlInterop.ConvertToSqlDate(vehicle.TimeStamp.AddHours(1).AddMinutes(12))));
            }

            // The clauses are joined with newlines, and ORDER BY timeStamp returns the ids in time
            // order.
            string query_sql = "SELECT ti.tireImageId AS [Guid] FROM tireImages ti " + Environment.NewLine +
                                whereClause + Environment.NewLine + Environment.NewLine +
                                attributeFromClause + attributeWhereClause + "ORDER BY timeStamp";

            return this.GetGuids(query_sql);
        }

        // update Attributes table and then ReadAttributes table
        private void UpdateReadAttribute(Guid readId, string attributeKey, string attributeValue, DbTransaction dbTransaction)
        {
            // The key and value both go to the procedure as strings, so callers must format
            // non-text values themselves.
            DbCommand dbCommand = this.QualazoDatabase.GetStoredProcedureCommand("DEBUG_OE_UpdateReadAttributes");
            this.QualazoDatabase.Database.AddInParameter(dbCommand, "ReadID", DbType.Guid, readId);
            this.QualazoDatabase.Database.AddInParameter(dbCommand, "AttributeKey", DbType.String, attributeKey);
            this.QualazoDatabase.Database.AddInParameter(dbCommand, "AttributeValue", DbType.String, attributeValue);

            // With a transaction the command runs inside it, together with the caller's other
            // work; with null it runs on its own.
            if (dbTransaction != null)
            {
                this.QualazoDatabase.Database.ExecuteNonQuery(dbCommand, dbTransaction);
            }
            else
            {
                this.QualazoDatabase.Database.ExecuteNonQuery(dbCommand);
            }
        }

        public int UpdateReadOdometry(string plateNumber, DateTime timeStamp, double odometry, DbTransaction transaction)
        {
            // The plate plus a window of 3 milliseconds on each side of timeStamp selects the
            // read: for a stamp of 08:15:30.500 the procedure receives 08:15:30.497 and
            // 08:15:30.503. A window rather than an exact time lets a value that SQL Server
            // datetime rounded to its 1/300-second steps still match.
            DbCommand dbCommand = this.QualazoDatabase.GetStoredProcedureCommand("DEBUG_OE_UpdateReadOdometry");
            this.QualazoDatabase.Database.AddInParameter(dbCommand, "plateNumber", DbType.String, plateNumber);
            this.QualazoDatabase.Database.AddInParameter(dbCommand, "creationTimeFrom", DbType.DateTime, timeStamp.AddMilliseconds(-3));
            this.QualazoDatabase.Database.AddInParameter(dbCommand, "creationTimeTo", DbType.DateTime, timeStamp.AddMilliseconds(3));
            this.QualazoDatabase.Database.AddInParameter(dbCommand, "odometry", DbType.Double, odometry);

            // The return-value parameter exposes the procedure's RETURN status, which can only be
            // read after ExecuteNonQuery has finished.
            this.QualazoDatabase.Database.AddParameter(dbCommand, "RETURN_VALUE", DbType.Int32,
                     ParameterDirection.ReturnValue, string.Empty, DataRowVersion.Default, null);

            if (transaction != null)
            {
                this.QualazoDatabase.Database.ExecuteNonQuery(dbCommand, transaction);
            }
            else
            {
                this.QualazoDatabase.Database.ExecuteNonQuery(dbCommand);
            }

            // The procedure's status is cast straight to int and handed back without being
            // checked.
            return (int)this.QualazoDatabase.Database.GetParameterValue(dbCommand, "RETURN_VALUE");
        }

        /// <summary>
        /// Update read unit state.
        /// </summary>
        /// <param name="readId">Read ID</param>
        /// <param name="unitStateId">Unit state ID</param>
        /// <returns>Return negative value if an issue occured during the update</returns>
        public int UpdateReadUnitState(Guid readId, Guid unitStateId)
        {
            // Takes no transaction, unlike UpdateReadOdometry, so it always runs as a command of
            // its own.
            DbCommand dbCommand = this.QualazoDatabase.GetStoredProcedureCommand("DEBUG_OE_UpdateReadUnitState");
            this.QualazoDatabase.Database.AddInParameter(dbCommand, "readID", DbType.Guid, readId);
            this.QualazoDatabase.Database.AddInParameter(dbCommand, "unitStateID", DbType.Guid, unitStateId);

            this.QualazoDatabase.Database.AddParameter(dbCommand, "RETURN_VALUE", DbType.Int32,
                    ParameterDirection.ReturnValue, string.Empty, DataRowVersion.Default, null);

            this.QualazoDatabase.Database.ExecuteNonQuery(dbCommand);

            // The status is read from RETURN_VALUE after execution and returned as is, so callers
            // must test it for a negative result.
            return (int)this.QualazoDatabase.Database.GetParameterValue(dbCommand, "RETURN_VALUE");
        }

        #region Event handlers

        /// <summary>
        /// Fired by the readlocations table when new data has arrived when populating the table
        /// </summary>
        public event RowBoundHandler ReadLocationRowAdded;

        /// <summary>
        /// This is the handler that is fired by the inner cameragroups datatable when new data has been populated in it.
        /// This will handle whether or not data should be in it and bind it to the report viewer accordingly.
        /// </summary>
        public event RowBoundHandler ReportsRowAdded;

        #endregion
    }
}
