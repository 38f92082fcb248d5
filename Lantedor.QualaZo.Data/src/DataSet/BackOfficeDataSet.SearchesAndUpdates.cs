/*
 * Builds and runs the SQL through which the back-office data set searches stored reads and writes
 * hits, users, manual hotlist entries, unit states and database info. Searches assemble
 * parameterised SQL text with a Formatter, registering each parameter on the command as its clause
 * is appended, then set CommandText last and hand the command to GetGuids. Writers mostly call
 * stored procedures; those given a DbTransaction run inside it when it is non-null and on their
 * own otherwise. Most procedure writers read RETURN_VALUE after execution and treat any non-zero
 * value as failure. WriteHit chains ReadHit, the hit procedure, per-attribute writes or tire-image
 * updates, and a final linking procedure, in that order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

using Lantedor.QualaZo.Common;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Common.Interfaces.Identity;
using Lantedor.QualaZo.Common.Text;
using Lantedor.LicensePlateManagement.Common.Enumerations;
using Lantedor.Matcher.Strategies.Simple;

namespace Lantedor.QualaZo.Data.DataSet
{
    /// <summary>
    /// Represents a strongly typed in-memory cache of data.
    ///</summary>
    public partial class BackOfficeDataSet : System.Data.DataSet
    {
        #region Public methods

        /// <summary>
        /// Returns the ids of reads that match every filter supplied, ordered by timestamp; a null
        /// or empty argument drops its filter. When pDateStart has a value, pDateEnd must also have
        /// one, and likewise for the latitude and longitude bounds after pLatitudeStart, because
        /// their Value is read without a check.
        /// </summary>
        internal List<Guid> SearchReadsByZone(String pPlate, DateTime? pDateStart, DateTime? pDateEnd, String pUnitArray, String pCameraArray, String pUserArray, double? pLatitudeStart, double? pLatitudeEnd, double? pLongitudeStart, double? pLongitudeEnd, string pZoneName)
        {
            // The prefix in m_searchReadsByZone must expose the Reads alias v, because the zone
            // joins and the ORDER BY clause refer to it.
            Formatter formatter = new Formatter(m_searchReadsByZone);

            // The command is created before the text is built so that each filter can add its
            // parameter at the same time as its clause; CommandText is assigned only after all
            // clauses are in place.
            DbCommand cmd = QualazoDatabase.Database.GetSqlStringCommand(" ");

            // Add Zones
            if (String.IsNullOrEmpty(pZoneName))
            {
                // Without a zone, the filters that follow are appended straight after WHERE.
                formatter.Append("WHERE ");
            }
            else
            {
                // A zone restricts the search to reads that have a ZoneName attribute whose value
                // equals pZoneName, reached through the ReadAttributes link table.
                formatter.Append("INNER JOIN ReadAttributes va ON v.readID = va.readID ");
                formatter.Append("INNER JOIN Attributes a ON va.attributeID = a.attributeID ");
                formatter.Append("WHERE a.attributeName = 'ZoneName' ");
                formatter.Append("AND a.value = @ZoneName AND ");
                QualazoDatabase.Database.AddInParameter(cmd, "ZoneName", DbType.String, pZoneName);
            }

            // Add Plate
            if (!String.IsNullOrEmpty(pPlate))
            {
                formatter.Append("[plateOrPrimaryIdentifier] = @Plate AND ");
                QualazoDatabase.Database.AddInParameter(cmd, "Plate", DbType.String, pPlate);
            }

            // Add Time Frame
            if (pDateStart != null)
            {
                // Both BETWEEN orders are tested, so the bounds may be given reversed: with a
                // start of 10:00 and an end of 09:00, a read at 09:30 still matches through the
                // second range.
                formatter.Append("([timeStamp] BETWEEN @DateTimeStart AND @DateTimeEnd OR [timeStamp] BETWEEN @DateTimeEnd AND @DateTimeStart) AND ");
                QualazoDatabase.Database.AddInParameter(cmd, "DateTimeStart", DbType.DateTime, pDateStart.Value);
                QualazoDatabase.Database.AddInParameter(cmd, "DateTimeEnd", DbType.DateTime, pDateEnd.Value);
            }

            // Add Selected Units
            if (!String.IsNullOrEmpty(pUnitArray))
            {
                // The id list is passed as a single string and split into GUIDs by the database
                // function StringToGuidList, so its format is whatever that function accepts.
                formatter.Append("[unitID] IN (SELECT GUID FROM dbo.StringToGuidList(@UnitIDArray)) AND ");
                QualazoDatabase.Database.AddInParameter(cmd, "UnitIDArray", DbType.String, pUnitArray);
            }

            // Add Selected Sources
            if (!String.IsNullOrEmpty(pCameraArray))
            {
                // Camera ids are compared against the sourcename column, using the same
                // string-to-GUID list function as units and users.
                formatter.Append("[sourcename] IN (SELECT GUID FROM dbo.StringToGuidList(@SourceIDArray)) AND ");
                QualazoDatabase.Database.AddInParameter(cmd, "SourceIDArray", DbType.String, pCameraArray);
            }

            // Add Coordinates
            if (pLatitudeStart != null)
            {
                // Square Selected Area
                formatter.Append("([latitude] BETWEEN @LatitudeStart AND @LatitudeEnd OR [latitude] BETWEEN @LatitudeEnd AND @LatitudeStart) AND ([longitude] BETWEEN @LongitudeStart AND @LongitudeEnd OR [longitude] BETWEEN @LongitudeEnd AND @LongitudeStart) AND ");

                // The four bounds form a latitude and longitude box, and each axis accepts its
                // bounds in either order. For example, a latitude start of 46.0 and end of 45.0
                // still matches 45.5.
                QualazoDatabase.Database.AddInParameter(cmd, "LatitudeStart", DbType.Double, pLatitudeStart.Value);
                QualazoDatabase.Database.AddInParameter(cmd, "LatitudeEnd", DbType.Double, pLatitudeEnd.Value);
                QualazoDatabase.Database.AddInParameter(cmd, "LongitudeStart", DbType.Double, pLongitudeStart.Value);
                QualazoDatabase.Database.AddInParameter(cmd, "LongitudeEnd", DbType.Double, pLongitudeEnd.Value);
            }

            // Add Selected Users
            if (!String.IsNullOrEmpty(pUserArray))
            {
                formatter.Append("[userID] IN (SELECT GUID FROM dbo.StringToGuidList(@UserIDArray)) AND ");
                QualazoDatabase.Database.AddInParameter(cmd, "UserIDArray", DbType.String, pUserArray);
            }

            // The ORDER BY clause is appended to a new Formatter built from the filter text
            // formatted so far, so it always comes after every filter clause.
            formatter = new Formatter(formatter.GetFormattedString());
            formatter.Append(" ORDER BY [v].[timeStamp]");
            cmd.CommandText = formatter.GetFormattedString();

            // The list that GetGuids returns for the finished command is returned as is.
            return GetGuids(cmd);
        }
        
        /// <summary>
        /// Returns true when at least one read at or after fromTimestampLocal carries a
        /// SharedPermitViolation attribute equal to permitId and has a hit whose user action is
        /// Enforced or Accepted. Only the existence of a row matters, so duplicate rows from the
        /// joins and the ordering do not change the result.
        /// </summary>
        public bool HasSharedPermitViolation(string permitId, DateTime fromTimestampLocal)
        {
            Guard.ArgumentNotNullOrEmptyString(permitId, "permitId");

            // Only a timestamp whose Kind is Local is accepted. Utc and Unspecified values raise
            // InvalidOperationException instead of being converted.
            if (fromTimestampLocal.Kind != DateTimeKind.Local)
            {
                throw new InvalidOperationException("The timestamp is not specified in the local timezone.");
            }
            var formatter = new Formatter();
            formatter.Append(" SELECT      R.ReadID AS GUID ");
            formatter.Append(" FROM        Reads R ");
            formatter.Append(" INNER JOIN  ReadAttributes RA ");
            formatter.Append(" ON          R.ReadID = RA.ReadID ");
            formatter.Append(" INNER JOIN  Attributes A ");
            formatter.Append(" ON          A.AttributeID = RA.AttributeID ");
            formatter.Append(" INNER JOIN  Hits H");
            formatter.Append(" ON          H.readID = R.readID  ");
            // The attribute name and value tests sit in the ON clause of the Hits join, but with
            // inner joins they filter rows just as WHERE conditions would.
            formatter.Append(" AND         A.AttributeName = 'SharedPermitViolation' ");
            formatter.Append(" AND         A.Value = @PermitID");
            formatter.Append(" WHERE       R.TimeStamp >= @FromTimestampLocal");
            formatter.Append(" AND         H.userAction IN('Enforced','Accepted')");
            formatter.Append(" ORDER BY    R.TimeStamp");

            // The command is disposed when the block exits, after the query has run.
            using (var cmd = QualazoDatabase.Database.GetSqlStringCommand(" "))
            {
                QualazoDatabase.Database.AddInParameter(cmd, "PermitID", DbType.String, permitId);
                QualazoDatabase.Database.AddInParameter(cmd, "FromTimestampLocal", DbType.DateTime, fromTimestampLocal);
                cmd.CommandText = formatter.GetFormattedString();

                return GetGuids(cmd).Any();
            }
        }


        /// <summary>
        /// Finds reads since pDateTimeStart, inclusive, that carry a PermitID attribute equal to
        /// pPermitId but belong to a different plate. For example, with permit P1 and plate ABC123,
        /// reads of XYZ789 recorded under P1 are returned, while those of ABC123 are excluded.
        /// </summary>
        internal List<Guid> SearchReadsViolatingPermitSharing(string pPlateNumber, string pPermitId, DateTime pDateTimeStart)
        {
            Formatter formatter = new Formatter(@"SELECT V.ReadID AS GUID FROM Reads V INNER JOIN ReadAttributes VA ON V.ReadID = VA.ReadID ");

            DbCommand cmd = QualazoDatabase.Database.GetSqlStringCommand(" ");

            formatter.Append(" INNER JOIN Attributes A ON A.AttributeID = VA.AttributeID AND A.AttributeName = 'PermitID' AND A.Value = @PermitID");
            QualazoDatabase.Database.AddInParameter(cmd, "PermitID", DbType.String, pPermitId);

            formatter.Append(" WHERE V.TimeStamp >= @DateTimeStart");
            QualazoDatabase.Database.AddInParameter(cmd, "DateTimeStart", DbType.DateTime, pDateTimeStart);

            formatter.Append(" AND V.PlateOrPrimaryIdentifier <> @PlateNumber");
            QualazoDatabase.Database.AddInParameter(cmd, "PlateNumber", DbType.String, pPlateNumber);

            formatter.Append(" ORDER BY V.TimeStamp");

            cmd.CommandText = formatter.GetFormattedString();

            return GetGuids(cmd);
        }

        #endregion

        #region Internal methods

        /// <summary>
        /// Calls the tire-image truncate procedure, inside pDbTransaction when one is given and on
        /// its own connection otherwise.
        /// </summary>
        internal void TruncateTireImageTable(DbTransaction pDbTransaction)
        {
            DbCommand cmd = QualazoDatabase.GetStoredProcedureCommand("DEBUG_OE_TruncateTireImagesTable");
            if (pDbTransaction != null)
            {
                QualazoDatabase.Database.ExecuteNonQuery(cmd, pDbTransaction);
            }
            else
            {
                QualazoDatabase.Database.ExecuteNonQuery(cmd);
            }
        }

        /// <summary>
        /// Writes each attribute of the vehicle against its VehicleId through UpdateReadAttribute,
        /// one call per attribute, all in the same transaction. A vehicle with no attributes causes
        /// no database call.
        /// </summary>
        internal void UpdateReadAttributes(Vehicle vehicle, DbTransaction sqlTransaction)
        {
            foreach (RecordAttribute attribute in vehicle.Attributes)
            {
                UpdateReadAttribute(vehicle.VehicleId, attribute.Key, attribute.Value, sqlTransaction);
            }
        }

        /// <summary>
        /// Updates the stored user row identified by pUser.UserId with the user's name, login,
        /// password, status and password-expiry settings.
        /// </summary>
        internal void UpdateUser(IUser pUser, DbTransaction pDbTransaction)
        {
            DbCommand cmd = QualazoDatabase.GetStoredProcedureCommand("DEBUG_OE_UpdateUser_Write");

            QualazoDatabase.Database.AddInParameter(cmd, "UserId", DbType.Guid, pUser.UserId);
            QualazoDatabase.Database.AddInParameter(cmd, "Name", DbType.String, pUser.FullName);
            QualazoDatabase.Database.AddInParameter(cmd, "Identifier", DbType.String, pUser.LoginName);
            QualazoDatabase.Database.AddInParameter(cmd, "Password", DbType.String, pUser.Password);
            QualazoDatabase.Database.AddInParameter(cmd, "UserStatus", DbType.Int32, (int)pUser.UserStatus);
            QualazoDatabase.Database.AddInParameter(cmd, "PasswordExpiryDate", DbType.DateTime, pUser.PasswordExpiryDate);
            QualazoDatabase.Database.AddInParameter(cmd, "NeedChangePassword", DbType.Boolean, pUser.NeedChangePassword);

            // The return-value parameter must be added before execution so that its value can be
            // read afterwards. A non-zero value means the procedure reported a failure.
            QualazoDatabase.Database.AddParameter(cmd, "RETURN_VALUE", DbType.Int32, ParameterDirection.ReturnValue, string.Empty, DataRowVersion.Default, null);

            if (pDbTransaction != null)
                QualazoDatabase.Database.ExecuteNonQuery(cmd, pDbTransaction);
            else
                QualazoDatabase.Database.ExecuteNonQuery(cmd);

            // The cast requires the procedure to have set a return value; it is read only after
            // ExecuteNonQuery has completed.
            var returnValue = (int)QualazoDatabase.Database.GetParameterValue(cmd, "RETURN_VALUE");

            if (returnValue != 0)
            {
                // The procedure's error number is kept in the inner exception, and the outer
                // message names the procedure through InsertRecordErrorMessage.
                Exception exception = new Exception(String.Format("Error number: {0}", returnValue));
                throw new Exception(String.Format(InsertRecordErrorMessage, "DEBUG_OE_UpdateUser_Write"), exception);
            }
        }

        /// <summary>
        /// Sets to newTireImageId the value of the attribute named attributeName that is linked to
        /// hitId through HitAttributes. If the hit has no such attribute, the UPDATE affects no
        /// rows and no error is raised.
        /// </summary>
        public void UpdateHitTireImage(Guid hitId, Guid newTireImageId, string attributeName, DbTransaction pDbTransaction)
        {
            Guard.ArgumentNotNull(hitId, "hitId");
            Guard.NotEmptyGuid(hitId, "hitId");

            Guard.ArgumentNotNull(newTireImageId, "newTireImageId");
            Guard.NotEmptyGuid(newTireImageId, "newTireImageId");

            Guard.ArgumentNotNullOrEmptyString(attributeName, "attributeName");

            if (newTireImageId == Guid.Empty)
            {
                return;
            }

            var formatter = new Formatter();
            formatter.Append(" UPDATE      Attributes ");
            formatter.Append(" SET         value = @newTireImageId");
            formatter.Append(" WHERE       attributeName = @attributeName");
            formatter.Append(" AND         attributeId IN");
            formatter.Append(" (                           ");
            formatter.Append("      SELECT  attributeId");
            formatter.Append("      FROM    HitAttributes");
            formatter.Append("      WHERE   hitId = @hitId");
            formatter.Append(" )");

            using (var cmd = QualazoDatabase.Database.GetSqlStringCommand(" "))
            {
                QualazoDatabase.Database.AddInParameter(cmd, "hitId", DbType.Guid, hitId);
                QualazoDatabase.Database.AddInParameter(cmd, "newTireImageId", DbType.Guid, newTireImageId);
                QualazoDatabase.Database.AddInParameter(cmd, "attributeName", DbType.String, attributeName);

                cmd.CommandText = formatter.GetFormattedString();

                // Like the other writers, the overload without a transaction is used when none is
                // given.
                if (pDbTransaction != null)
                    QualazoDatabase.Database.ExecuteNonQuery(cmd, pDbTransaction);
                else
                    QualazoDatabase.Database.ExecuteNonQuery(cmd);
            }
        }

        /// <summary>
        /// Records versionGuid through the database-info procedure. Because no transaction
        /// parameter exists, the command always runs on its own.
        /// </summary>
        internal bool WriteDatabaseInfo(Guid versionGuid)
        {
            var cmd = QualazoDatabase.GetStoredProcedureCommand("DEBUG_OE_CreateDatabaseInfo_Write");
            QualazoDatabase.Database.AddInParameter(cmd, "versionGuid", DbType.Guid, versionGuid);
            QualazoDatabase.Database.AddParameter(cmd, "RETURN_VALUE", DbType.Int32, ParameterDirection.ReturnValue, string.Empty, DataRowVersion.Default, null);
            QualazoDatabase.Database.ExecuteNonQuery(cmd);
            int returnValue = (int)QualazoDatabase.Database.GetParameterValue(cmd, "RETURN_VALUE");
            // The procedure's return value is treated as a status, so true means it returned 0.
            return (returnValue == 0);
        }
        /// <summary>
        /// Persists a hit and its attributes, then links those attributes to the hit. Every step
        /// uses pDbTransaction when it is given, so the steps can commit or roll back together.
        /// </summary>
        internal void WriteHit(Hit pHit, DbTransaction pDbTransaction)
        {
            // The stored state of the hit is read before it is written again, so that the loop
            // below can tell which tire-image attributes already exist for this hit.
            Hit persistedHitCache = ReadHit(pHit.HitId, true);          //ForShortCutCache

            DbCommand cmd = QualazoDatabase.GetStoredProcedureCommand("DEBUG_OE_CreateOrUpdateHit_Write");
            QualazoDatabase.Database.AddInParameter(cmd, "ReadID", DbType.Guid, pHit.Vehicle.VehicleId);
            QualazoDatabase.Database.AddInParameter(cmd, "MatchPlate", DbType.String, pHit.HitRecord.MatchPlateNumber);
            QualazoDatabase.Database.AddInParameter(cmd, "MatchState", DbType.String, pHit.HitRecord.PlateState);
            // The user action is stored as its enum member name rather than its numeric value.
            QualazoDatabase.Database.AddInParameter(cmd, "UserAction", DbType.String, Enum.GetName(typeof(UserActionType), pHit.UserAction));
            QualazoDatabase.Database.AddInParameter(cmd, "DisplayPlate", DbType.String, pHit.HitRecord.DisplayPlateNumber);
            QualazoDatabase.Database.AddInParameter(cmd, "HitID", DbType.Guid, pHit.HitId);
            // A null category is sent as an empty string.
            QualazoDatabase.Database.AddInParameter(cmd, "HotlistCategory", DbType.String, string.IsNullOrEmpty(pHit.HitRecord.Category) ? string.Empty : pHit.HitRecord.Category);
            QualazoDatabase.Database.AddInParameter(cmd, "DateTimeStamp", DbType.DateTime, pHit.TimeStamp);
            QualazoDatabase.Database.AddInParameter(cmd, "AcceptedHitCanEnforce", DbType.Boolean, pHit.AcceptedHitCanEnforce);
            QualazoDatabase.Database.AddInParameter(cmd, "AcceptedHitCanNotEnforce", DbType.Boolean, pHit.AcceptedHitCanNotEnforce);
            QualazoDatabase.Database.AddInParameter(cmd, "Watermark", DbType.Binary, Hit.ComputeWatermark(pHit, 1));

            QualazoDatabase.Database.AddParameter(cmd, "RETURN_VALUE", DbType.Int32, ParameterDirection.ReturnValue, string.Empty, DataRowVersion.Default, null);
            if (pDbTransaction != null)
                QualazoDatabase.Database.ExecuteNonQuery(cmd, pDbTransaction);
            else
                QualazoDatabase.Database.ExecuteNonQuery(cmd);
            var returnValue = (int)QualazoDatabase.Database.GetParameterValue(cmd, "RETURN_VALUE");

            if (returnValue != 0)
            {
                Exception exception = new Exception(String.Format("Error number: {0}", returnValue));
                throw new Exception(String.Format(InsertRecordErrorMessage, "DEBUG_OE_CreateOrUpdateHit_Write"), exception);
            }

            // Collects the distinct ids returned for newly written attributes, so each one is
            // linked to the hit only once even if two attributes resolve to the same id.
            var processedAttributeId = new List<Guid>();
            foreach (RecordAttribute attribute in pHit.HitRecord.Attributes)
            {
                // A tire image the hit already has is updated in place through UpdateHitTireImage
                // and is not added to the link list, because its link already exists. Guid.Parse
                // throws a FormatException if the attribute value is not a GUID.
                if (attribute.Key == TireImage1AttributeName &&
                    persistedHitCache != null &&
                    persistedHitCache.HitRecord[TireImage1AttributeName] != null)
                {
                    UpdateHitTireImage(pHit.HitId, Guid.Parse(attribute.Value), TireImage1AttributeName, pDbTransaction);
                    continue;
                }
                if (attribute.Key == TireImage2AttributeName &&
                    persistedHitCache != null &&
                    persistedHitCache.HitRecord[TireImage2AttributeName] != null)
                {
                    UpdateHitTireImage(pHit.HitId, Guid.Parse(attribute.Value), TireImage2AttributeName, pDbTransaction);
                    continue;
                }

                // Any other attribute, including a tire image that is not stored yet, is written
                // through WriteRecordAttribute, and the id it returns is kept for linking.
                Guid attributeId = WriteRecordAttribute(attribute, pDbTransaction);
                if (!processedAttributeId.Contains(attributeId))
                    processedAttributeId.Add(attributeId);
            }

            // A single command is prepared with typed parameters that have no values yet; each
            // pass of the loop sets HitID and AttributeID and executes it once.
            cmd = QualazoDatabase.GetStoredProcedureCommand("DEBUG_OE_CreateEntityAttribute_Write");
            cmd.Parameters.Clear();
            QualazoDatabase.Database.AddInParameter(cmd, "HitID", DbType.Guid);
            QualazoDatabase.Database.AddInParameter(cmd, "AttributeID", DbType.Guid);

            // When processedAttributeId is empty, no link rows are written.
            foreach (Guid attributeId in processedAttributeId)
            {
                QualazoDatabase.Database.SetParameterValue(cmd, "HitID", pHit.HitId);
                QualazoDatabase.Database.SetParameterValue(cmd, "AttributeID", attributeId);
                if (pDbTransaction != null)
                    QualazoDatabase.Database.ExecuteNonQuery(cmd, pDbTransaction);
                else
                    QualazoDatabase.Database.ExecuteNonQuery(cmd);
            }
        }

        /// <summary>
        /// Creates a manual hotlist entry through a stored procedure. An entry without a
        /// HotlistRecord is silently skipped, and an entry without a User is stored with a null
        /// UserID.
        /// </summary>
        internal void WriteManualHotlistEntry(ManualHotlistEntry pManualHotlistEntry, DbTransaction pDbTransaction)
        {
            if (pManualHotlistEntry.HotlistRecord == null)
                return;

            Guid? userId = null;
            if (pManualHotlistEntry.User != null)
                userId = pManualHotlistEntry.User.UserId;

            //Serialize attributes for Stored Procedure
            var hotlistAttributes = new List<HotlistRecordAttribute>(pManualHotlistEntry.HotlistRecord);
            // The hotlist attributes are copied into RecordAttribute key-value pairs so that
            // XmlSerializer can write them as a List<RecordAttribute> document for the Xml
            // parameter.
            var recordAttributes = hotlistAttributes.Select(a => new RecordAttribute(a.Key, a.Value)).ToList();             
            XmlSerializer serializer = new XmlSerializer(typeof(List<RecordAttribute>));
            StringWriter attributesWriter = new StringWriter();
            serializer.Serialize(attributesWriter, recordAttributes);
            
            DbCommand cmd = QualazoDatabase.GetStoredProcedureCommand("DEBUG_OE_CreateManualHotlistEntry_Write");
            QualazoDatabase.Database.AddInParameter(cmd, "HotlistCategory", DbType.String, pManualHotlistEntry.HotlistRecord.Category);
            QualazoDatabase.Database.AddInParameter(cmd, "Plate", DbType.String, pManualHotlistEntry.HotlistRecord.PlateNumber);
            QualazoDatabase.Database.AddInParameter(cmd, "State", DbType.String, pManualHotlistEntry.HotlistRecord.PlateState);
            QualazoDatabase.Database.AddInParameter(cmd, "TimeStamp", DbType.DateTime, pManualHotlistEntry.TimeStamp);
            QualazoDatabase.Database.AddInParameter(cmd, "UserID", DbType.Guid, userId);
            QualazoDatabase.Database.AddInParameter(cmd, "ManualHotlistEntryID", DbType.Guid, pManualHotlistEntry.ManualHotlistEntryId);
            const int bcnExpireMaximumDays = 20000;
            // The expiry is capped at bcnExpireMaximumDays: 30000 is sent as 20000, while 365 is
            // sent unchanged. Values below the cap, including negative ones, pass through as
            // given.
            QualazoDatabase.Database.AddInParameter(cmd, "ExpiryDays", DbType.Int32, pManualHotlistEntry.ExpirationInDays > bcnExpireMaximumDays ? bcnExpireMaximumDays : pManualHotlistEntry.ExpirationInDays);
            QualazoDatabase.Database.AddInParameter(cmd, "Comment", DbType.String, pManualHotlistEntry.Comment);
            QualazoDatabase.Database.AddInParameter(cmd, "Attributes", DbType.Xml, attributesWriter.ToString());
            QualazoDatabase.Database.AddParameter(cmd, "RETURN_VALUE", DbType.Int32, ParameterDirection.ReturnValue, string.Empty, DataRowVersion.Default, null);

            if (pDbTransaction != null)
                QualazoDatabase.Database.ExecuteNonQuery(cmd, pDbTransaction);
            else
                QualazoDatabase.Database.ExecuteNonQuery(cmd);

            var returnValue = (int)QualazoDatabase.Database.GetParameterValue(cmd, "RETURN_VALUE");

            if (returnValue != 0)
            {
                Exception exception = new Exception(String.Format("Error number: {0}", returnValue));
                throw new Exception(String.Format(InsertRecordErrorMessage, "DEBUG_OE_CreateManualHotlistEntry_Write"), exception);
            }
        }

        /// <summary>
        /// Nothing is written to the database here; only a new Unit built from the four given
        /// fields is kept in m_persistentPatrollerUnit, replacing any earlier one.
        /// </summary>
        internal void WriteUnit(Unit pUnit)
        {
            m_persistentPatrollerUnit = new Unit(pUnit.UnitId, pUnit.Name, pUnit.Color, pUnit.PatrollerType);
        }

        /// <summary>
        /// Creates the command for the unit-state procedure and hands it to the overload that takes
        /// a command, which performs the write.
        /// </summary>
        internal void WriteUnitState(UnitState pUnitState, DbTransaction pDbTransaction)
        {
            DbCommand cmd = QualazoDatabase.GetStoredProcedureCommand("DEBUG_OE_CreateUnitState_Write");
            WriteUnitState(pUnitState, pDbTransaction, cmd);
        }
        /// <summary>
        /// Creates a user through a stored procedure, with no transaction, and throws when the
        /// procedure returns a non-zero status. Unlike UpdateUser, it also sends a user type, a
        /// tenant and a principal.
        /// </summary>
        internal void WriteUser(Guid pUserGuid, string pDefaultUserName, string pDefaultUserIdentifier, string pDefaultUserPsswd, bool serverVersion, UserStatus userStatus, DateTime passwordExpirationDate, bool needChangePassword)
        { 
            DbCommand cmd = QualazoDatabase.GetStoredProcedureCommand("DEBUG_OE_CreateUser_Write");

            QualazoDatabase.Database.AddInParameter(cmd, "Name", DbType.String, pDefaultUserName);
            QualazoDatabase.Database.AddInParameter(cmd, "Identifier", DbType.String, pDefaultUserIdentifier);
            QualazoDatabase.Database.AddInParameter(cmd, "Password", DbType.String, pDefaultUserPsswd);
            QualazoDatabase.Database.AddInParameter(cmd, "UserID", DbType.Guid, pUserGuid);
            QualazoDatabase.Database.AddInParameter(cmd, "UserStatus", DbType.Int32, (int)userStatus);
            QualazoDatabase.Database.AddInParameter(cmd, "PasswordExpiryDate", DbType.DateTime, passwordExpirationDate);
            QualazoDatabase.Database.AddInParameter(cmd, "NeedChangePassword", DbType.Boolean, needChangePassword);
            QualazoDatabase.Database.AddInParameter(cmd, "UserType", DbType.Int32, UserType.SecurityCenter);
            // New users are always created as SecurityCenter users with an empty tenant and principal.
            QualazoDatabase.Database.AddInParameter(cmd, "TenantId", DbType.String, string.Empty);
            QualazoDatabase.Database.AddInParameter(cmd, "PrincipalId", DbType.String, string.Empty);

            QualazoDatabase.Database.AddParameter(cmd, "RETURN_VALUE", DbType.Int32, ParameterDirection.ReturnValue, string.Empty, DataRowVersion.Default, null);
            // With no transaction parameter, the insert always commits on its own, independently
            // of any surrounding work.
            QualazoDatabase.Database.ExecuteNonQuery(cmd);

            var returnValue = (int)QualazoDatabase.Database.GetParameterValue(cmd, "RETURN_VALUE");
            if (returnValue != 0)
            {
                Exception exception = new Exception(String.Format("Error number: {0}", returnValue));
                throw new Exception(String.Format(InsertRecordErrorMessage, "DEBUG_OE_CreateUser_Write"), exception);
            }
        }
        #endregion
    }
}
