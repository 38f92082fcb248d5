/*
 * Builds and caches the stored-procedure commands that the back-office data set reuses, and reads
 * database version info, hits, hotlist categories, users, cameras and camera images into the data
 * set's tables, turning rows into entity objects. InitializeCommands must run before any method
 * that locks or executes an m_command field, such as ReadExists, because those fields are only
 * assigned there. Most read methods follow one pattern: create a command, lock the target
 * DataTable, clear it, load it from a data reader, then walk its rows into a list. The lock covers
 * the whole clear-load-iterate sequence so two threads sharing one table cannot interleave. Entity
 * building is handed to MobileTranslator, and related data comes from other reads such as
 * ReadVehicle, ReadAttributes and ReadCameraInfo.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Data.Common;

using Lantedor.QualaZo.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Data;

using Lantedor.QualaZo.Common;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Common.Imaging;
using Lantedor.QualaZo.Common.Interfaces.Identity;
using Lantedor.QualaZo.Common.Data;
using Lantedor.QualaZo.Common.Diagnostics;

namespace Lantedor.QualaZo.Data.DataSet
{
    /// <summary>
    /// Represents a strongly typed in-memory cache of data.
    /// </summary>
    public partial class BackOfficeDataSet : System.Data.DataSet
    {
        /// <summary>
        /// Creates every cached command afresh and declares its parameters by name and type only.
        /// Values are supplied later, per execution, through SetParameterValue. Each call replaces
        /// all command fields, so code still holding an earlier command object keeps using the old
        /// one.
        /// </summary>
        internal void InitializeCommands()
        {
            // This will clear any previously instantiated commands.
            // This can be useful if we switch between different databases and versions.
            m_commandGetReadFromId = QualazoDatabase.GetStoredProcedureCommand(ReadGetReadFromIdSP);
            // The names declared here are the names later passed to SetParameterValue, as
            // ReadExists does with "ReadID", so renaming a parameter means changing both places
            // and keeping it in line with the stored procedure.
            QualazoDatabase.Database.AddInParameter(m_commandGetReadFromId, "ReadID", DbType.Guid);

            m_commandReadUnitStateFromId = QualazoDatabase.GetStoredProcedureCommand(ReadUnitStateFromIdSP);
            QualazoDatabase.Database.AddInParameter(m_commandReadUnitStateFromId, "UnitStateID", DbType.Guid);

            m_commandReadUserFromId = QualazoDatabase.GetStoredProcedureCommand(ReadUserFromIdSP);
            QualazoDatabase.Database.AddInParameter(m_commandReadUserFromId, "UserID", DbType.Guid);

            m_commandGetAttributesFromReadId = QualazoDatabase.GetStoredProcedureCommand(ReadGetAttributesFromReadIdSP);
            QualazoDatabase.Database.AddInParameter(m_commandGetAttributesFromReadId, "ReadID", DbType.Guid);

            m_commandReadCameraImageFromReadIdAndPurpose = QualazoDatabase.GetStoredProcedureCommand(ReadGetCameraImageSP);
            QualazoDatabase.Database.AddInParameter(m_commandReadCameraImageFromReadIdAndPurpose, "ReadID", DbType.Guid);
            // This command looks up an image by two keys, ReadID and Purpose, and both must be set
            // before each execution.
            QualazoDatabase.Database.AddInParameter(m_commandReadCameraImageFromReadIdAndPurpose, "Purpose", DbType.String);

            m_commandWriteImage = QualazoDatabase.GetStoredProcedureCommand(WriteImageSP);
            QualazoDatabase.Database.AddInParameter(m_commandWriteImage, "TimeStamp", DbType.DateTime);
            QualazoDatabase.Database.AddInParameter(m_commandWriteImage, "Purpose", DbType.String);
            QualazoDatabase.Database.AddInParameter(m_commandWriteImage, "ReadID", DbType.Guid);
            // The image bytes are declared with SqlDbType.Image, while the Watermark below uses
            // the portable DbType.Binary.
            QualazoDatabase.Database.AddInParameter(m_commandWriteImage, "Data", SqlDbType.Image);
            QualazoDatabase.Database.AddInParameter(m_commandWriteImage, "ImageID", DbType.Guid);
            QualazoDatabase.Database.AddInParameter(m_commandWriteImage, "CameraName", DbType.String);
            QualazoDatabase.Database.AddInParameter(m_commandWriteImage, "SourceName", DbType.String);
            QualazoDatabase.Database.AddInParameter(m_commandWriteImage, "Watermark", DbType.Binary);
            // The RETURN_VALUE parameter receives the procedure's integer return status after
            // execution; it is never given an input value.
            QualazoDatabase.Database.AddParameter(m_commandWriteImage, "RETURN_VALUE", DbType.Int32, ParameterDirection.ReturnValue, string.Empty, DataRowVersion.Default, null);

            m_commandUpdateImage = QualazoDatabase.GetStoredProcedureCommand(UpdateImageSP);
            QualazoDatabase.Database.AddInParameter(m_commandUpdateImage, "ImageID", DbType.Guid);
            QualazoDatabase.Database.AddInParameter(m_commandUpdateImage, "Data", DbType.Binary);

            m_commandWriteCamera = QualazoDatabase.GetStoredProcedureCommand(WriteCameraSP);
            QualazoDatabase.Database.AddInParameter(m_commandWriteCamera, "CameraName", DbType.String);
            QualazoDatabase.Database.AddInParameter(m_commandWriteCamera, "SourceName", DbType.String);
            QualazoDatabase.Database.AddInParameter(m_commandWriteCamera, "UnitID", DbType.Guid);
            // CameraID is an output parameter sized 0x10, which is 16 bytes, the size of a Guid,
            // and its value is read back after the procedure runs.
            QualazoDatabase.Database.AddOutParameter(m_commandWriteCamera, "CameraID", DbType.Guid, 0x10);
            QualazoDatabase.Database.AddParameter(m_commandWriteCamera, "RETURN_VALUE", DbType.Int32, ParameterDirection.ReturnValue, string.Empty, DataRowVersion.Default, null);

            // The create-read command carries the full read record: time, source, plate, the unit,
            // unit state and user ids, position, a watermark, analytics XML, a street address and
            // several status flags.
            m_commandWriteRead = QualazoDatabase.GetStoredProcedureCommand(WriteReadSP);
            QualazoDatabase.Database.AddInParameter(m_commandWriteRead, "TimeStamp", DbType.DateTime);
            QualazoDatabase.Database.AddInParameter(m_commandWriteRead, "Source", DbType.String);
            QualazoDatabase.Database.AddInParameter(m_commandWriteRead, "PlateOrPrimaryIdentifier", DbType.String);
            QualazoDatabase.Database.AddInParameter(m_commandWriteRead, "UnitStateID", DbType.Guid);
            QualazoDatabase.Database.AddInParameter(m_commandWriteRead, "UnitID", DbType.Guid);
            QualazoDatabase.Database.AddInParameter(m_commandWriteRead, "UserID", DbType.Guid);
            QualazoDatabase.Database.AddInParameter(m_commandWriteRead, "Latitude", DbType.Double);
            QualazoDatabase.Database.AddInParameter(m_commandWriteRead, "Longitude", DbType.Double);
            QualazoDatabase.Database.AddInParameter(m_commandWriteRead, "ReadID", DbType.Guid);
            QualazoDatabase.Database.AddInParameter(m_commandWriteRead, "Watermark", DbType.Binary);
            // AnalyticsInfo is declared as DbType.Xml, so the value bound here is sent as XML
            // rather than plain text.
            QualazoDatabase.Database.AddInParameter(m_commandWriteRead, "AnalyticsInfo", DbType.Xml);
            QualazoDatabase.Database.AddInParameter(m_commandWriteRead, "StreetNumber", DbType.Int32);
            QualazoDatabase.Database.AddInParameter(m_commandWriteRead, "StreetName", DbType.String);
            QualazoDatabase.Database.AddInParameter(m_commandWriteRead, "City", DbType.String);
            QualazoDatabase.Database.AddInParameter(m_commandWriteRead, "PostalCode", DbType.String);
            QualazoDatabase.Database.AddInParameter(m_commandWriteRead, "ForwardIntersectionStreetName", DbType.String);
            QualazoDatabase.Database.AddInParameter(m_commandWriteRead, "BackwardIntersectionStreetName", DbType.String);
            // The cloud-upload flags and IsEdited are declared as DbType.Byte rather than Boolean,
            // unlike the flagValue parameters further down, so callers bind byte values for them.
            QualazoDatabase.Database.AddInParameter(m_commandWriteRead, "IsUploadedToCloud", DbType.Byte);
            QualazoDatabase.Database.AddInParameter(m_commandWriteRead, "AreTireImagesUploadedToCloud", DbType.Byte);
            QualazoDatabase.Database.AddInParameter(m_commandWriteRead, "OldVehicleId", DbType.Guid);
            QualazoDatabase.Database.AddInParameter(m_commandWriteRead, "Expiration", DbType.DateTime);
            QualazoDatabase.Database.AddInParameter(m_commandWriteRead, "IsEdited", DbType.Byte);
            QualazoDatabase.Database.AddParameter(m_commandWriteRead, "RETURN_VALUE", DbType.Int32, ParameterDirection.ReturnValue, string.Empty, DataRowVersion.Default, null);

            m_commandWriteAttribute = QualazoDatabase.GetStoredProcedureCommand(WriteAttributeSP);
            QualazoDatabase.Database.AddInParameter(m_commandWriteAttribute, "AttributeName", DbType.String);
            QualazoDatabase.Database.AddInParameter(m_commandWriteAttribute, "Value", DbType.String);
            // As with CameraID, AttributeID is a 16-byte Guid output parameter that comes back
            // from the procedure.
            QualazoDatabase.Database.AddOutParameter(m_commandWriteAttribute, "AttributeID", DbType.Guid, 0x10);
            QualazoDatabase.Database.AddParameter(m_commandWriteAttribute, "RETURN_VALUE", DbType.Int32, ParameterDirection.ReturnValue, string.Empty, DataRowVersion.Default, null);

            // Binds a read to an attribute through two Guid inputs, ReadID and AttributeID.
            m_commandWriteEntityAttribute = QualazoDatabase.GetStoredProcedureCommand(WriteEntityAttributeSP);
            QualazoDatabase.Database.AddInParameter(m_commandWriteEntityAttribute, "ReadID", DbType.Guid);
            QualazoDatabase.Database.AddInParameter(m_commandWriteEntityAttribute, "AttributeID", DbType.Guid);
            QualazoDatabase.Database.AddParameter(m_commandWriteEntityAttribute, "RETURN_VALUE", DbType.Int32, ParameterDirection.ReturnValue, string.Empty, DataRowVersion.Default, null);

            m_commandWriteTireImage = QualazoDatabase.GetStoredProcedureCommand(WriteTireImageSP);
            QualazoDatabase.Database.AddInParameter(m_commandWriteTireImage, "TimeStamp", DbType.DateTime);
            QualazoDatabase.Database.AddInParameter(m_commandWriteTireImage, "Purpose", DbType.String);
            QualazoDatabase.Database.AddInParameter(m_commandWriteTireImage, "TireImageID", DbType.Guid);
            QualazoDatabase.Database.AddInParameter(m_commandWriteTireImage, "CameraID", DbType.Guid);
            QualazoDatabase.Database.AddInParameter(m_commandWriteTireImage, "ArcLengthDistance", DbType.Double);
            // This parameter is named "data" in lower case, while the image command above uses
            // "Data", so the exact spelling matters when its value is set.
            QualazoDatabase.Database.AddInParameter(m_commandWriteTireImage, "data", SqlDbType.Image);
            QualazoDatabase.Database.AddParameter(m_commandWriteTireImage, "RETURN_VALUE", DbType.Int32, ParameterDirection.ReturnValue, string.Empty, DataRowVersion.Default, null);

            m_commandWriteLink = QualazoDatabase.GetStoredProcedureCommand(WriteLinkSP);
            QualazoDatabase.Database.AddInParameter(m_commandWriteLink, "Parent", DbType.Guid);
            QualazoDatabase.Database.AddInParameter(m_commandWriteLink, "PlateNumber", DbType.String);
            QualazoDatabase.Database.AddParameter(m_commandWriteLink, "RETURN_VALUE", DbType.Int32, ParameterDirection.ReturnValue, string.Empty, DataRowVersion.Default, null);

            m_commandWriteReadLink = QualazoDatabase.GetStoredProcedureCommand(WriteReadLinkSP);
            // Both inputs are Guids: NewRead is the read being linked and Parent is the read it is
            // linked to.
            QualazoDatabase.Database.AddInParameter(m_commandWriteReadLink, "NewRead", DbType.Guid);
            QualazoDatabase.Database.AddInParameter(m_commandWriteReadLink, "Parent", DbType.Guid);
            QualazoDatabase.Database.AddParameter(m_commandWriteReadLink, "RETURN_VALUE", DbType.Int32, ParameterDirection.ReturnValue, string.Empty, DataRowVersion.Default, null);

            //Retrieves methods
            m_commandReadLastXReadsPlateAndGuid = QualazoDatabase.GetStoredProcedureCommand(ReadLastXReadsPlateAndGuidSP);
            // LastX is an Int32 count that limits how many recent rows the procedure returns.
            QualazoDatabase.Database.AddInParameter(m_commandReadLastXReadsPlateAndGuid, "LastX", DbType.Int32);

            m_commandReadLastXHitsPlateAndGuid = QualazoDatabase.GetStoredProcedureCommand(ReadLastXHitsPlateAndGuidSP);
            QualazoDatabase.Database.AddInParameter(m_commandReadLastXHitsPlateAndGuid, "LastX", DbType.Int32);

            // These two commands declare no parameters and can be executed as they are.
            m_commandReadReadTypes = QualazoDatabase.GetStoredProcedureCommand(ReadGetReadTypesSP);
            m_commandReadMetadata = QualazoDatabase.GetStoredProcedureCommand(ReadGetMetadataSP);

            m_commandUpdateReadPlate = QualazoDatabase.GetStoredProcedureCommand(UpdateReadPlateSP);
            QualazoDatabase.Database.AddInParameter(m_commandUpdateReadPlate, "PlateOrPrimaryIdentifier", DbType.String);
            QualazoDatabase.Database.AddInParameter(m_commandUpdateReadPlate, "Watermark", DbType.Binary);
            QualazoDatabase.Database.AddInParameter(m_commandUpdateReadPlate, "ReadID", DbType.Guid);
            QualazoDatabase.Database.AddInParameter(m_commandUpdateReadPlate, "Source", DbType.String);
            QualazoDatabase.Database.AddParameter(m_commandUpdateReadPlate, "RETURN_VALUE", DbType.Int32, ParameterDirection.ReturnValue, string.Empty, DataRowVersion.Default, null);

            m_commandAddUpdateReadFlagAttribute = QualazoDatabase.GetStoredProcedureCommand(UpdateReadFlagAttributeSP);
            // The flag-attribute commands use lower-camel parameter names such as "readID" and
            // "flagOrder", so SetParameterValue calls must match that casing.
            QualazoDatabase.Database.AddInParameter(m_commandAddUpdateReadFlagAttribute, "readID", DbType.Guid);
            QualazoDatabase.Database.AddInParameter(m_commandAddUpdateReadFlagAttribute, "attributeName", DbType.String);
            QualazoDatabase.Database.AddInParameter(m_commandAddUpdateReadFlagAttribute, "flagOrder", DbType.Int32);
            QualazoDatabase.Database.AddInParameter(m_commandAddUpdateReadFlagAttribute, "flagValue", DbType.Boolean);

            m_commandAddUpdateHitFlagAttribute = QualazoDatabase.GetStoredProcedureCommand(UpdateHitFlagAttributeSP);
            QualazoDatabase.Database.AddInParameter(m_commandAddUpdateHitFlagAttribute, "hitID", DbType.Guid);
            QualazoDatabase.Database.AddInParameter(m_commandAddUpdateHitFlagAttribute, "attributeName", DbType.String);
            QualazoDatabase.Database.AddInParameter(m_commandAddUpdateHitFlagAttribute, "flagOrder", DbType.Int32);
            QualazoDatabase.Database.AddInParameter(m_commandAddUpdateHitFlagAttribute, "flagValue", DbType.Boolean);
        }

        /// <summary>
        /// Name of Stored procedure to get a read given a read guid.
        /// </summary>
        private const string ReadGetReadFromIdSP = "DEBUG_OE_GetReads_Read";

        /// <summary>
        /// Name of Stored procedure to get unit state info given a unit state id.
        /// </summary>
        private const string ReadUnitStateFromIdSP = "DEBUG_OE_GetUnitStates_Read";

        /// <summary>
        /// Name of Stored procedure to get user info given a user id.
        /// </summary>
        private const string ReadUserFromIdSP = "DEBUG_OE_GetUsers_Read";

        /// <summary>
        /// Name of Stored procedure to get read attributes given a read id.
        /// </summary>
        private const string ReadGetAttributesFromReadIdSP = "DEBUG_OE_GetAttributesByHotListOrUserOrRead_Read";

        /// <summary>
        /// Name of Stored procedure to get camera image given a read id and purpose.
        /// </summary>
        private const string ReadGetCameraImageSP = "DEBUG_OE_GetImagesRead";

        /// <summary>
        /// Name of Stored procedure to get all read types.
        /// </summary>
        private const string ReadGetReadTypesSP = "DEBUG_OE_GetReadTypes";

        /// <summary>
        /// Name of Stored procedure to get all meta data.
        /// </summary>
        private const string ReadGetMetadataSP = "DEBUG_OE_GetMetadata";

        /// <inheritdoc />
        internal Guid GetHitIdOfRead(Guid pReadGuid)
        {
            // When ReadHitFromReadID finds no hit, Guid.Empty is returned, so callers test for
            // Guid.Empty rather than for null.
            var currHit = ReadHitFromReadID(pReadGuid);
            return currHit == null ? Guid.Empty : currHit.HitId;
        }

        /// <summary>
        /// Name of stored procedure to write a new image.
        /// </summary>
        private const string WriteImageSP = "DEBUG_OE_CreateImage_Write";

        /// <summary>
        /// Name of stored procedure to update an image.
        /// </summary>
        private const string UpdateImageSP = "DEBUG_OE_UpdateImage_Write";

        /// <summary>
        /// Name of stored procedure to write a new camera.
        /// </summary>
        private const string WriteCameraSP = "DEBUG_OE_CreateCamera_Write";

        /// <summary>
        /// Name of stored procedure to write a new read.
        /// </summary>
        private const string WriteReadSP = "DEBUG_OE_CreateRead_Write";

        /// <summary>
        /// Name of stored procedure to write a new read attribute.
        /// </summary>
        private const string WriteAttributeSP = "DEBUG_OE_CreateAttribute_Write";

        /// <summary>
        /// Name of stored procedure to add attribute to specific read.
        /// </summary>
        private const string WriteEntityAttributeSP = "DEBUG_OE_CreateEntityAttribute_Write";

        /// <summary>
        /// Name of stored procedure to write new tire image.
        /// </summary>
        private const string WriteTireImageSP = "DEBUG_OE_CreateTireImage_Write";

        /// <summary>
        /// Name of stored procedure to create vehicle link.
        /// </summary>
        private const string WriteLinkSP = "DEBUG_OE_CreateVehicleLink_Write";

        /// <summary>
        /// Name of stored procedure to create read link.
        /// </summary>
        private const string WriteReadLinkSP = "DEBUG_OE_CreateVehicleLink_Write";

        /// <summary>
        /// Name of stored procedure to read the last X reads plate and guid.
        /// </summary>
        private const string ReadLastXReadsPlateAndGuidSP = "DEBUG_OE_GetLastXReadsPlateAndGuid";

        /// <summary>
        /// Name of stored procedure to read the last X hits plate and guid.
        /// </summary>
        private const string ReadLastXHitsPlateAndGuidSP = "DEBUG_OE_GetLastXHitsPlateAndGuid";

        /// <summary>
        /// Name of stored procedure to update an existing read with the new plate number as well as the watermark/metadata if specificed
        /// </summary>
        private const string UpdateReadPlateSP = "DEBUG_OE_UpdateReadPlate_Write";

        /// <summary>
        /// Name of stored procedure to update an existing read for a flag attribute.
        /// </summary>
        private const string UpdateReadFlagAttributeSP = "DEBUG_OE_UpdateReadFlagAttribute";

        /// <summary>
        /// Name of stored procedure to update an existing hit for a flag attribute.
        /// </summary>
        private const string UpdateHitFlagAttributeSP = "DEBUG_OE_UpdateHitFlagAttribute";
        
        /// <inheritdoc />
        internal List<DatabaseVersion> ReadAllDatabaseInfo()
        {
            // A new command is built on each call and not cached, so only the DatabaseInfo table
            // needs locking here.
            var readAllDatabaseInfo = QualazoDatabase.GetStoredProcedureCommand("DEBUG_OE_GetAllDatabaseInfo_Read");

            var databaseVersions = new List<DatabaseVersion>();
            lock (DatabaseInfo)
            {
                // The table is cleared before loading so that rows from an earlier call cannot
                // remain or be merged with the new result.
                DatabaseInfo.Clear();
                using (IDataReader dataReader = QualazoDatabase.Database.ExecuteReader(readAllDatabaseInfo))
                {
                    DatabaseInfo.Load(dataReader);
                }
                try
                {
                    // Each row's versionGuid and databaseUpdateDate are cast directly, so a
                    // missing column or a DBNull value throws here and is caught below.
                    foreach (DataSet.BackOfficeDataSet.DatabaseInfoRow singleDatabaseInfo in DatabaseInfo)
                    {
                        var databaseVersion = new DatabaseVersion((Guid)singleDatabaseInfo["versionGuid"], (DateTime)singleDatabaseInfo["databaseUpdateDate"]);
                        databaseVersions.Add(databaseVersion);
                    }
                }
                catch (Exception reason)
                {
                    // The failure is first posted to the message manager under "Database", and the
                    // bare throw then rethrows the same exception with its stack trace intact.
                    MessageManager.This.PostInfo("Database", reason.Message);
                    throw; // For some reason we couldn't read from table "DatabaseInfo".
                }
            }

            // The list holds new DatabaseVersion objects, so it stays valid after a later call
            // clears DatabaseInfo.
            return databaseVersions;
        }

        /// <inheritdoc />
        internal DatabaseVersion ReadDatabaseInfo()
        {
            // Same load pattern as ReadAllDatabaseInfo, but this procedure is expected to return
            // the latest version, and only the first row is used.
            var readLatestDatabaseInfo = QualazoDatabase.GetStoredProcedureCommand("DEBUG_OE_GetLatestDatabaseInfo_Read");
            lock (DatabaseInfo)
            {
                DatabaseInfo.Clear();
                using (IDataReader dataReader = QualazoDatabase.Database.ExecuteReader(readLatestDatabaseInfo))
                {
                    DatabaseInfo.Load(dataReader);
                }
                // An empty table returns null instead of throwing, so callers must handle a null
                // version.
                if (DatabaseInfo.Count == 0)
                {
                    return null;
                }
                const string columnName = "versionGuid";
                // Two checks are needed. Columns.Contains covers a result set that has no
                // versionGuid column at all, and IsNull covers a row where the column exists but
                // holds no value.
                var isVersionGuidReadable = DatabaseInfo[0].Table.Columns.Contains(columnName);
                if (!isVersionGuidReadable || DatabaseInfo[0].IsNull(columnName))
                {
                    var error = "The database has not a version guid in table DatabaseInfo. Please drop the database to recreate it at next launch.";
                    // Either case is raised as DatabaseNotAvailableException marked
                    // IncompatibleVersion, wrapping an exception that carries the explanatory
                    // text.
                    throw new DatabaseNotAvailableException(new Exception(error)) { DatabaseState = DatabaseState.IncompatibleVersion};
                }
                // versionGuid is parsed from its string form, so a column holding either a Guid or
                // its text form gives the same result, while databaseUpdateDate is cast directly
                // and throws if it is not a DateTime.
                return new DatabaseVersion(new Guid(DatabaseInfo[0][columnName].ToString()),(DateTime)DatabaseInfo[0]["databaseUpdateDate"]);
            }
        }

        /// <inheritdoc />
        internal List<Hit> ReadAllHits(bool pIsUsingInterfaceMethod)
        {
            // The interface path gets hit ids from SearchAllHits and runs ReadHit for each with
            // images, so it makes one query per hit plus that overload's own lookups, and it never
            // touches the Hits table here.
            if (pIsUsingInterfaceMethod)
            {
                var hitIds = SearchAllHits();
                var readAllHits = new List<Hit>();
                foreach (var hitId in hitIds)
                {
                    readAllHits.Add(ReadHit(hitId, true));
                }

                return readAllHits;
            }

            // The direct path runs the hits procedure with no HitID or ReadID filter and loads
            // every row it returns.
            var readAllHitsCommand = QualazoDatabase.GetStoredProcedureCommand("DEBUG_OE_GetHits_Read");

            lock (Hits)
            {
                // The Hits lock is held through the whole loop below, including the nested
                // vehicle, category and attribute reads for each row.
                Hits.Clear();
                using (var dataReader = QualazoDatabase.Database.ExecuteReader(readAllHitsCommand))
                {
                    Hits.Load(dataReader);
                }

                var hits = new List<Hit>();
                foreach (HitsRow row in Hits)
                {
                    // Each hit row needs three more reads: the vehicle by readID, the hotlist
                    // category by its id, and the attributes by hitID.
                    var vehicle = ReadVehicle(row.readID);
                    var hotlistCategory = ReadHotlistCategory(row.hotlistCategoryID);
                    var attributes = ReadAttributes(row.hitID);
                    // userAction is stored as a name. Enum.IsDefined with a string matches names
                    // exactly and is case sensitive, so any value that is not a UserActionType
                    // member name becomes None instead of making Enum.Parse throw.
                    var userAction = Enum.IsDefined(typeof(UserActionType), row.userAction) ? (UserActionType)Enum.Parse(typeof(UserActionType), row.userAction) : UserActionType.None;
                    hits.Add(MobileTranslator.CreateHit(row, vehicle, hotlistCategory, attributes, userAction));
                }
                return hits;
            }
        }

        /// <summary>
        /// Name of stored procedure to read all the hotlist categories.
        /// </summary>
        private const string ReadHotlistCategoryAllSP = "DEBUG_OE_GetHotlistCategories_Read";

        /// <inheritdoc />
        internal List<string> ReadAllHotlistCategories()
        {
            var readAllCategories = QualazoDatabase.GetStoredProcedureCommand(ReadHotlistCategoryAllSP);

            // Same clear-and-load pattern, guarded by the HotlistCategory table's lock.
            lock (HotlistCategory)
            {
                HotlistCategory.Clear();
                using (IDataReader dataReader = QualazoDatabase.Database.ExecuteReader(readAllCategories))
                {
                    HotlistCategory.Load(dataReader);
                }

                var allCategories = new List<string>();
                foreach (HotlistCategoryRow categoryInfo in HotlistCategory)
                {
                    // Names are lower-cased before the duplicate check, so for example "Stolen"
                    // and "STOLEN" both yield one "stolen" entry. ToLower uses the current
                    // culture.
                    if (!allCategories.Contains(categoryInfo.hotlistCategory.ToLower()))
                    {
                        allCategories.Add(categoryInfo.hotlistCategory.ToLower());
                    }
                }
                return allCategories;
            }
        }

        /// <summary>
        /// Name of stored procedure to read all manual hotlist entries.
        /// </summary>
        private const string ReadManualHotlistEntriesSP = "DEBUG_OE_GetManualHotlistEntries_Read";

        /// <inheritdoc />
        internal List<Unit> ReadAllUnits()
        {
            var allUnits = new List<Unit>();
            // No database call is made: the list holds only m_persistentPatrollerUnit when it is
            // set, and is empty otherwise.
            if (m_persistentPatrollerUnit != null)
            {
                allUnits.Add(m_persistentPatrollerUnit);
            }
            return allUnits;
        }

        /// <inheritdoc />
        internal List<IUser> ReadAllUsers()
        {
            // A fresh command for the user procedure is created here, with no UserID parameter
            // added, and ReadUsers does the execution and row conversion.
            var readUsers = QualazoDatabase.GetStoredProcedureCommand(ReadUserFromIdSP);
            return ReadUsers(readUsers);
        }

        /// <inheritdoc />
        internal bool ReadExists(Guid readId)
        {
            // The cached command is shared, so setting its ReadID and executing it must happen
            // under one lock. Otherwise another thread could swap the parameter between the two
            // steps.
            lock (m_commandGetReadFromId)
            {
                QualazoDatabase.Database.SetParameterValue(m_commandGetReadFromId, "ReadID", readId);

                using (var dataReader = QualazoDatabase.Database.ExecuteReader(m_commandGetReadFromId))
                {
                    // The result is true when the procedure returns at least one row, and the
                    // reader is disposed when the using block exits.
                    return dataReader.Read();
                }
            }
        }

        /// <inheritdoc />
        internal List<ManualHotlistEntry> ReadAllManualHotlistEntries()
        {
            // Delegates to ReadManualHotlistEntry, which executes the given command and builds the
            // entries.
            var readAllEntriesCommand = QualazoDatabase.GetStoredProcedureCommand(ReadManualHotlistEntriesSP);
            return ReadManualHotlistEntry(readAllEntriesCommand);
        }
        
        /// <inheritdoc />
        internal List<BackOfficeDataSet.CamerasRow> ReadCameras()
        {
            var readCameras = QualazoDatabase.GetStoredProcedureCommand("DEBUG_OE_GetCameras_Read");
            QualazoDatabase.Database.AddInParameter(readCameras, "CameraID", DbType.String);
            // The Cameras table is cleared and reloaded under its own lock on every call.
            lock (Cameras)
            {
                Cameras.Clear();
                using (IDataReader dataReader = QualazoDatabase.Database.ExecuteReader(readCameras))
                {
                    Cameras.Load(dataReader);
                }
                
                // The list holds the rows owned by the Cameras table, not copies, and a later call
                // to this method clears that table.
                var camerasInDatabase = new List<BackOfficeDataSet.CamerasRow>();
                foreach (BackOfficeDataSet.CamerasRow camera in Cameras)
                {
                    camerasInDatabase.Add(camera);
                }
                return camerasInDatabase;
            }
        }

        /// <inheritdoc />
        internal CameraImage ReadCameraImage(Guid pImageId)
        {
            var readImages = QualazoDatabase.GetStoredProcedureCommand(ReadGetCameraImageSP);
                
            // This is a new command for the image procedure, bound only to ImageID with its value
            // set at creation. It is separate from the cached ReadID and Purpose command built in
            // InitializeCommands.
            QualazoDatabase.Database.AddInParameter(readImages, "ImageID", DbType.Guid, pImageId);
            ImagesRow row;
            lock (Images)
            {
                Images.Clear();
                using (IDataReader dataReader = QualazoDatabase.Database.ExecuteReader(readImages))
                {
                    Images.Load(dataReader);
                }
                // Exactly one image row is required. More than one row and no rows both throw,
                // with a message formatted with the table's type.
                if (Images.Count > 1)
                {
                    throw new Exception(string.Format(MoreThanOnceErrorMessage, Images.GetType()));
                }
                if (Images.Count == 0)
                {
                    throw new Exception(string.Format(NotExistsErrorMessage, Images.GetType()));
                }
                // Get a copy of the 1 result in the Images table for later use.  This avoid a lock clash with
                // other threads on this method.
                row = Images[0].Clone();
            }

            // The camera lookup runs after the Images lock is released, using the cloned row's
            // cameraID.
            var camera = ReadCameraInfo(row.cameraID);
            string sourceName;
            // Reading sourceName can throw, for example when the typed row holds DBNull in that
            // column, and any such exception is turned into an empty source name.
            try { sourceName = camera.sourceName; }
            catch { sourceName = string.Empty; }

            return MobileTranslator.CreateCameraImage(row, camera.name, sourceName);
        }

        /// <inheritdoc />
        internal Hit ReadHit(Guid pHitId, bool getImages = true)
        {
            // Builds a hits command filtered by HitID and passes it to the command-based ReadHit
            // overload with no vehicle.
            var readHits = QualazoDatabase.GetStoredProcedureCommand("DEBUG_OE_GetHits_Read");
            QualazoDatabase.Database.AddInParameter(readHits, "HitID", DbType.Guid, pHitId);
            var hits = ReadHit(readHits, null, getImages);
            // A HitID is expected to match at most one hit, so more than one result throws, while
            // no result returns null.
            if (hits.Count > 1)
            {
                throw new Exception(string.Format(MoreThanOnceErrorMessage, Hits.GetType()));
            }
            return hits.Count == 0 ? null : hits[0];
        }

        /// <inheritdoc />
        internal Hit ReadHit(Vehicle pVehicle, bool getImages = true)
        {
            var readHits = QualazoDatabase.GetStoredProcedureCommand("DEBUG_OE_GetHits_Read");
            // This overload filters on ReadID using the vehicle's VehicleId. If several hits come
            // back it returns the first one instead of throwing, unlike the HitID overload above.
            QualazoDatabase.Database.AddInParameter(readHits, "ReadID", DbType.Guid, pVehicle.VehicleId);
            var hits = ReadHit(readHits, pVehicle, getImages);
            return (hits.Count == 0) ? null : hits[0];
        }
    }
}
