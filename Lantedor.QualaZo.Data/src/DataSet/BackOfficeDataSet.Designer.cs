#pragma warning disable 1591

namespace Lantedor.QualaZo.Data.DataSet {
    
    
    public partial class BackOfficeDataSet : global::System.Data.DataSet {

        internal global::System.Collections.Generic.List<global::System.Guid> ReadHitCategory(string pHotlistCategory) {
            global::System.Data.Common.DbCommand dbCommand = QualazoDatabase.GetStoredProcedureCommand(@"DEBUG_OE_GetHotlistCategories_Read");
            QualazoDatabase.Database.AddInParameter(dbCommand, "HotlistCategory", global::System.Data.DbType.String, pHotlistCategory);
            lock (HotlistCategory) {
                HotlistCategory.Clear();
                using (global::System.Data.IDataReader dataReader = QualazoDatabase.Database.ExecuteReader(dbCommand)) {
                    HotlistCategory.Load(dataReader);
                }
                if ((HotlistCategory.Count == 0)) {
                    throw new global::System.Exception(string.Format(NotExistsErrorMessage, HotlistCategory.GetType()));
                }
                global::System.Collections.Generic.List<global::System.Guid> guids = new global::System.Collections.Generic.List<global::System.Guid>();
                foreach (BackOfficeDataSet.HotlistCategoryRow hotlistCategoryRow in HotlistCategory) {
					guids.Add(hotlistCategoryRow.hotlistCategoryID);
                }
                return guids;
            }
        }

        internal global::Lantedor.QualaZo.Common.Entities.Hit ReadHitFromReadID(global::System.Guid pReadID) {
            global::System.Collections.Generic.List<Lantedor.QualaZo.Common.Entities.Hit> hits = GetHitsFromReadId(pReadID, true, false);
            if (hits.Count > 0) {
                return hits[0];
            }
            return null;
        }

        internal global::System.Collections.Generic.List<global::Lantedor.QualaZo.Common.Entities.Vehicle> ReadLinkedLongTermReadsFromLastNHours(int pHoursToPersistReads, string zoneName) {
            global::System.Data.Common.DbCommand dbCommand = QualazoDatabase.GetStoredProcedureCommand("DEBUG_OE_GetLinkedLongTermOvertimeReadsFromLastNHours_Read");
            QualazoDatabase.Database.AddInParameter(dbCommand, "NbHours", global::System.Data.DbType.Int32, pHoursToPersistReads);
            QualazoDatabase.Database.AddInParameter(dbCommand, "zoneName", global::System.Data.DbType.String, zoneName);
            QualazoDatabase.Database.AddParameter(dbCommand, "RETURN_VALUE", global::System.Data.DbType.Int32, global::System.Data.ParameterDirection.ReturnValue, string.Empty, global::System.Data.DataRowVersion.Default, null);

            lock (Guids) {
                var linkedReadsFromLastNHours = GetGuids(dbCommand);

                // At this point, we should have access to the parameter value if it is filled by the sp.
                var returnValue = (int)QualazoDatabase.Database.GetParameterValue(dbCommand, "RETURN_VALUE");
                if (returnValue != 0) {
                    global::System.Exception cause = new global::System.Exception(string.Format("Error number: {0}", returnValue));
                    throw new global::System.Exception(string.Format(InsertRecordErrorMessage, "DEBUG_OE_GetLinkedReadsFromLastNHours_Read"), cause);
                }

                return GetVehicles(linkedReadsFromLastNHours, false);
            }
        }

        internal global::System.Collections.Generic.List<global::Lantedor.QualaZo.Common.Entities.Vehicle> ReadLinkedReadsFromLastNHours(int pHoursToPersistReads) {
            global::System.Data.Common.DbCommand dbCommand = QualazoDatabase.GetStoredProcedureCommand("DEBUG_OE_GetLinkedReadsFromLastNHours_Read");
            QualazoDatabase.Database.AddInParameter(dbCommand, "NbHours", global::System.Data.DbType.Int32, pHoursToPersistReads);
            QualazoDatabase.Database.AddParameter(dbCommand, "RETURN_VALUE", global::System.Data.DbType.Int32, global::System.Data.ParameterDirection.ReturnValue, string.Empty, global::System.Data.DataRowVersion.Default, null);

            lock (Guids) {
                var linkedReadsFromLastNHours = GetGuids(dbCommand);

                // At this point, we should have access to the parameter value if it is filled by the sp.
                var returnValue = (int)QualazoDatabase.Database.GetParameterValue(dbCommand, "RETURN_VALUE");
                if (returnValue != 0) {
                    global::System.Exception cause = new global::System.Exception(string.Format("Error number: {0}", returnValue));
                    throw new global::System.Exception(string.Format(InsertRecordErrorMessage, "DEBUG_OE_GetLinkedReadsFromLastNHours_Read"), cause);
                }

                return GetVehicles(linkedReadsFromLastNHours, false);
            }
        }

        internal global::Lantedor.QualaZo.Common.Entities.ManualHotlistEntry ReadManualHotlistEntry(global::System.Guid pManualHotlistEntryId) {
            global::System.Data.Common.DbCommand dbCommand = QualazoDatabase.GetStoredProcedureCommand("DEBUG_OE_GetManualHotlistEntries_Read");
            QualazoDatabase.Database.AddInParameter(dbCommand, "ManualHotlistEntryID", global::System.Data.DbType.Guid, pManualHotlistEntryId);
            var manualHotlistEntries = ReadManualHotlistEntry(dbCommand);
            if (manualHotlistEntries.Count > 1) {
                throw new global::System.Exception(string.Format(MoreThanOnceErrorMessage, ManualHotlistEntries.GetType()));
            }

            if (manualHotlistEntries.Count == 0) {
                throw new global::System.Exception(string.Format(NotExistsErrorMessage, ManualHotlistEntries.GetType()));
            }

            return manualHotlistEntries[0];
        }

        /// <summary>
        /// Returns the persistent patroller unit when its id matches, otherwise a new unit with the same patroller type.
        /// Returns null when no persistent patroller unit is set.
        /// </summary>
        /// <param name="pUnitId">ID of the unit</param>
        /// <returns>Unit or null</returns>
        internal global::Lantedor.QualaZo.Common.Entities.Unit ReadUnit(global::System.Guid pUnitId) {
            if (m_persistentPatrollerUnit != null) {
                if(m_persistentPatrollerUnit.UnitId.Equals(pUnitId))
                {
                    return m_persistentPatrollerUnit;
                }
                else
                {
                    return new global::Lantedor.QualaZo.Common.Entities.Unit(pUnitId, string.Empty, System.Drawing.Color.Red, m_persistentPatrollerUnit.PatrollerType);
                }
            }
            return null;
        }

        internal global::Lantedor.QualaZo.Common.Entities.UnitState ReadUnitState(global::System.Guid pUnitStateId) {
            lock (m_commandReadUnitStateFromId) {
                QualazoDatabase.Database.SetParameterValue(m_commandReadUnitStateFromId, "UnitStateID", pUnitStateId);
                using (global::System.Data.IDataReader dataReader = QualazoDatabase.Database.ExecuteReader(m_commandReadUnitStateFromId)) 
                {
                    if (!dataReader.Read()) 
                    {
                        return null;
                    }

                    global::Lantedor.QualaZo.Common.Entities.Unit unit = null;
                    global::Lantedor.QualaZo.Common.Interfaces.Identity.IUser user = null;
                    global::Lantedor.Geolocation.Position position = MobileTranslator.CreatePosition(dataReader);
                    if (dataReader[9] != global::System.DBNull.Value) {
                        user = ReadUser(dataReader.GetGuid(9));
                    }

                    if (dataReader[1] != global::System.DBNull.Value) {
                        unit = ReadUnit(dataReader.GetGuid(1));
                    }

                    global::Lantedor.QualaZo.Common.Entities.UnitState unitState = MobileTranslator.CreateUnitState(dataReader, position, unit, user);
                    return unitState;
                }
            }
        }

        internal global::Lantedor.QualaZo.Common.Entities.UnitState ReadUnitStateFromReadId(global::System.Guid readId) {
            global::Lantedor.QualaZo.Common.Entities.Vehicle vehicle = ReadVehicle(readId, false);
            return vehicle == null || vehicle.UnitState == null ? null : ReadUnitState(vehicle.UnitState.UnitStateId);
        }

        internal global::Lantedor.QualaZo.Common.Interfaces.Identity.IUser ReadUser(global::System.Guid pUserId) {
            lock (m_commandReadUserFromId) {
                QualazoDatabase.Database.SetParameterValue(m_commandReadUserFromId, "UserID", pUserId);
                using (global::System.Data.IDataReader dataReader = QualazoDatabase.Database.ExecuteReader(m_commandReadUserFromId)) {
                    if (!dataReader.Read()) {
                        return null;
                    }
                    return MobileTranslator.CreateUser(dataReader);
                }
            }
        }

        internal global::Lantedor.QualaZo.Common.Identity.UserLogin ReadUserLogin(global::System.Guid pUserLoginId) {
            global::System.Data.Common.DbCommand dbCommand = QualazoDatabase.GetStoredProcedureCommand("DEBUG_OE_GetUserLogins_Read");
            QualazoDatabase.Database.AddInParameter(dbCommand, "UserLoginID", global::System.Data.DbType.Guid, pUserLoginId);

            BackOfficeDataSet.UserLoginsRow userLoginsRow;
            lock (UserLogins) {
                UserLogins.Clear();
                using (global::System.Data.IDataReader dataReader = QualazoDatabase.Database.ExecuteReader(dbCommand)) {
                    UserLogins.Load(dataReader);
                }

                if (UserLogins.Count > 1) {
                    throw new global::System.Exception(string.Format(MoreThanOnceErrorMessage, UserLogins.GetType()));
                }
                if (UserLogins.Count == 0) {
                    throw new global::System.Exception(string.Format(NotExistsErrorMessage, UserLogins.GetType()));
                }

                userLoginsRow = UserLogins[0].Clone();
            }

            return MobileTranslator.CreateUserLogin(userLoginsRow, ReadUser(userLoginsRow.userID), ReadUnit(userLoginsRow.unitID));
        }

        internal global::System.Collections.Generic.List<global::Lantedor.QualaZo.Common.Interfaces.Identity.IUser> ReadUsersByLoginName(string pLoginName) {
            global::System.Data.Common.DbCommand dbCommand = QualazoDatabase.GetStoredProcedureCommand("DEBUG_OE_GetUsers_Read");
            QualazoDatabase.Database.AddInParameter(dbCommand, "Identifier", global::System.Data.DbType.String, pLoginName);

            return ReadUsers(dbCommand);
        }

        internal global::Lantedor.QualaZo.Common.Entities.Vehicle ReadVehicle(global::System.Guid pVehicleId) {
            return ReadVehicle(pVehicleId, true);
        }

        internal global::Lantedor.QualaZo.Common.Entities.Vehicle ReadVehicle(System.DateTime pTimeStamp, string pPlateNumber) {
            global::System.Data.Common.DbCommand dbCommand = QualazoDatabase.GetStoredProcedureCommand("DEBUG_OE_GetReadByTimeStampAndPlateNumber");
            QualazoDatabase.Database.AddInParameter(dbCommand, "TimeStamp", global::System.Data.DbType.DateTime, pTimeStamp);
            QualazoDatabase.Database.AddInParameter(dbCommand, "PlateNumber", global::System.Data.DbType.String, pPlateNumber);

            using (global::System.Data.IDataReader dataReader = QualazoDatabase.Database.ExecuteReader(dbCommand)) {
                if (!dataReader.Read()) {
                    global::Lantedor.QualaZo.Common.Diagnostics.MessageManager.This.PostWarning("Database", string.Format("Could not read vehicle with pTimeStamp = {0} and PlateNumber = {1}", pTimeStamp, pPlateNumber));
                    return null;
                }

                global::Lantedor.QualaZo.Common.Entities.UnitState unitState = null;
                if (dataReader[4] != global::System.DBNull.Value) {
                    unitState = ReadUnitState(dataReader.GetGuid(4));
                }

                global::Lantedor.QualaZo.Common.Interfaces.Identity.IUser user = null;
                if (unitState == null || unitState.User == null) {
                    if (dataReader[8] != global::System.DBNull.Value) {
                        user = ReadUser(dataReader.GetGuid(8));
                    }
                } else {
                    user = unitState.User;
                }

                global::Lantedor.QualaZo.Common.Entities.Unit unit = null;
                if (unitState == null || unitState.Unit == null) {
                    if (dataReader[5] != global::System.DBNull.Value) {
                        unit = ReadUnit(dataReader.GetGuid(5));
                    }
                } else {
                    unit = unitState.Unit;
                }

                global::System.Guid readID = dataReader.GetGuid(0);
                System.Collections.Generic.List<global::Lantedor.QualaZo.Common.Entities.RecordAttribute> lRecordAttribute = GetReadAttributes(readID);
                global::Lantedor.QualaZo.Common.Enumerations.ReadSourceType readSourceType = global::System.Enum.IsDefined(typeof(global::Lantedor.QualaZo.Common.Enumerations.ReadSourceType), dataReader.GetString(2)) ?
                                                                                            (global::Lantedor.QualaZo.Common.Enumerations.ReadSourceType)global::System.Enum.Parse(typeof(global::Lantedor.QualaZo.Common.Enumerations.ReadSourceType), dataReader.GetString(2)) :
                                                                                            global::Lantedor.QualaZo.Common.Enumerations.ReadSourceType.None;
                global::Lantedor.QualaZo.Common.Imaging.CameraImage vehicleImage = ReadCameraImage(readID, global::Lantedor.QualaZo.Common.Imaging.ImagePurposeType.LPR);
                global::Lantedor.QualaZo.Common.Imaging.CameraImage plateImage = ReadCameraImage(readID, global::Lantedor.QualaZo.Common.Imaging.ImagePurposeType.Context);

                
                return MobileTranslator.CreateVehicle(
                    dataReader, 
                    unitState,
                    vehicleImage,
                    plateImage,
                    lRecordAttribute,
                    unit,
                    user,
                    readSourceType);
            }
        }

        ///<summary>
        ///This method reads a vehicle from the db. It should be readonly
        ///</summary>
        ///<param name="pVehicleId">VehicleID of the vehicle to read</param> 
        ///<param name="pReadCameraImages">boolean flag to inform the function if you want to read Camera Images</param>
        internal global::Lantedor.QualaZo.Common.Entities.Vehicle ReadVehicle(global::System.Guid pVehicleId,
                                                                            bool pReadCameraImages)
        {
            return ReadVehicle(pVehicleId, pReadCameraImages, new System.Collections.Generic.List<global::System.Guid>());
        }

        ///<summary>
        ///This method reads a vehicle from the db. It should be readonly
        ///</summary>
        ///<param name="pVehicleId">VehicleID of the vehicle to read</param>
        ///<param name="pReadCameraImages">boolean flag to inform the function if you want to read Camera Images</param>
        ///<param name="imageGuids">List of image guids passed along when reading the overview or tire image</param>
        internal global::Lantedor.QualaZo.Common.Entities.Vehicle ReadVehicle(global::System.Guid pVehicleId, bool pReadCameraImages, System.Collections.Generic.List<global::System.Guid> imageGuids) {
            lock (m_commandGetReadFromId) {
                QualazoDatabase.Database.SetParameterValue(m_commandGetReadFromId, "ReadID", pVehicleId);
                using (global::System.Data.IDataReader dataReader = QualazoDatabase.Database.ExecuteReader(m_commandGetReadFromId)) {

                    // No Record found... 
                    if (!dataReader.Read()) {
                        global::Lantedor.QualaZo.Common.Diagnostics.MessageManager.This.PostWarningOnceOverShortMesssage("Database", string.Format("Could not read vehicle with id = {0}", pVehicleId));
                        return null;
                    }

                    global::Lantedor.QualaZo.Common.Entities.UnitState unitState = null;
                    if (dataReader[4] != global::System.DBNull.Value) {
                        unitState = ReadUnitState(dataReader.GetGuid(4));
                    }

                    global::Lantedor.QualaZo.Common.Interfaces.Identity.IUser user = null;
                    if (unitState == null || unitState.User == null) {
                        if (dataReader[8] != global::System.DBNull.Value) {
                            user = ReadUser(dataReader.GetGuid(8));
                        }
                    } else {
                        user = unitState.User;
                    }

                    global::Lantedor.QualaZo.Common.Entities.Unit unit = null;
                    if (unitState == null || unitState.Unit == null) {
                        if (dataReader[5] != global::System.DBNull.Value) {
                            unit = ReadUnit(dataReader.GetGuid(5));
                        }
                    } else {
                        unit = unitState.Unit;
                    }

                    System.Collections.Generic.List<global::Lantedor.QualaZo.Common.Entities.RecordAttribute> lRecordAttribute = GetReadAttributes(pVehicleId);
                    global::Lantedor.QualaZo.Common.Enumerations.ReadSourceType readSourceType = global::System.Enum.IsDefined(typeof(global::Lantedor.QualaZo.Common.Enumerations.ReadSourceType), dataReader.GetString(2)) ?
                                                                                                (global::Lantedor.QualaZo.Common.Enumerations.ReadSourceType)global::System.Enum.Parse(typeof(global::Lantedor.QualaZo.Common.Enumerations.ReadSourceType), dataReader.GetString(2)) :
                                                                                                global::Lantedor.QualaZo.Common.Enumerations.ReadSourceType.None;

                    // Optional Camera Images
                    global::Lantedor.QualaZo.Common.Imaging.CameraImage vehicleImage = null;
                    global::Lantedor.QualaZo.Common.Imaging.CameraImage plateImage = null;
                    global::Lantedor.QualaZo.Common.Imaging.CameraImage overviewOrTireImage = null;
                    if (pReadCameraImages) {
                        vehicleImage = ReadCameraImage(pVehicleId, global::Lantedor.QualaZo.Common.Imaging.ImagePurposeType.LPR);
                        plateImage = ReadCameraImage(pVehicleId, global::Lantedor.QualaZo.Common.Imaging.ImagePurposeType.Context);
                        overviewOrTireImage = ReadCameraImage(pVehicleId, global::Lantedor.QualaZo.Common.Imaging.ImagePurposeType.Overview, imageGuids);
                    }

                    var vehicle = MobileTranslator.CreateVehicle(
                        dataReader, 
                        unitState,
                        vehicleImage,
                        plateImage,
                        lRecordAttribute,
                        unit,
                        user,
                        readSourceType);
                    vehicle.OverviewOrTireImage = overviewOrTireImage;

                    return vehicle;
                }
            }
        }

        internal global::System.Collections.Generic.List<global::System.Guid> SearchAllHits() {
            global::System.Data.Common.DbCommand dbCommand = QualazoDatabase.GetStoredProcedureCommand("DEBUG_OE_GetHitsGuid_Read");
            return GetGuids(dbCommand);
        }

        internal global::System.Collections.Generic.List<global::System.Guid> SearchAllManualHotlistEntries() {
            global::System.Data.Common.DbCommand dbCommand = QualazoDatabase.GetStoredProcedureCommand("DEBUG_OE_GetManualHotlistEntriesGuid_Read");
            return GetGuids(dbCommand);
        }

        internal global::System.Collections.Generic.List<global::System.Guid> SearchAllUserLogins() {
            global::System.Data.Common.DbCommand dbCommand = QualazoDatabase.GetStoredProcedureCommand("DEBUG_OE_GetUserLoginsGuid_Read");
            return GetGuids(dbCommand);
        }

        internal global::System.Collections.Generic.List<global::System.Guid> SearchAllUsers() {
            global::System.Data.Common.DbCommand dbCommand = QualazoDatabase.GetStoredProcedureCommand("DEBUG_OE_GetUsersGuid_Read");
            return GetGuids(dbCommand);
        }

        internal global::System.Collections.Generic.List<global::System.Guid> SearchHitsByDate(System.DateTime pFromDate, System.DateTime pToDate) {
            global::System.Data.Common.DbCommand dbCommand = QualazoDatabase.GetStoredProcedureCommand("DEBUG_OE_GetHitsGuid_Read");
            QualazoDatabase.Database.AddInParameter(dbCommand, "DateStart", global::System.Data.DbType.DateTime, pFromDate);
            QualazoDatabase.Database.AddInParameter(dbCommand, "DateEnd", global::System.Data.DbType.DateTime, pToDate);
            return GetGuids(dbCommand);
        }

        internal global::System.Collections.Generic.List<global::System.Guid> SearchHitsByDateAndCovertType(string condition, global::System.Nullable<global::System.DateTime> pFromDate, global::System.Nullable<global::System.DateTime> pToDate) {
            global::System.Data.Common.DbCommand dbCommand = QualazoDatabase.Database.GetSqlStringCommand(" ");
            Common.Text.Formatter query = new Common.Text.Formatter(@"DECLARE @HitPriority TABLE (HitID UNIQUEIDENTIFIER NOT NULL PRIMARY KEY, priority int);DECLARE @CovertType TABLE (HitID UNIQUEIDENTIFIER NOT NULL PRIMARY KEY, covert int);INSERT @HitPriority SELECT   HitAttributes.hitID, Attributes.value FROM HitAttributes INNER JOIN  Attributes ON HitAttributes.attributeID = Attributes.attributeID WHERE    (Attributes.attributeName = N'hitpriority');INSERT @CovertType SELECT HitAttributes.hitID, Attributes.value FROM HitAttributes INNER JOIN  Attributes ON HitAttributes.attributeID = Attributes.attributeID WHERE    (Attributes.attributeName = N'hide_coverttype');DECLARE @guidHit TABLE (HitID UNIQUEIDENTIFIER NOT NULL PRIMARY KEY,readID uniqueidentifier, ts datetime, priorityHit int, covert int);INSERT @guidHit SELECT H.hitID as hitID, H.readID as vehID, H.dateTimeStamp as [TimeStamp],case when A_Priority.priority is not null then CAST(A_Priority.priority as int) else cast(100 as int) end as priority,case when A_Covert.covert is not null then CAST(A_Covert.covert as int) else cast(1 as int) end as covert FROM [dbo].[Hits] AS H LEFT OUTER JOIN @HitPriority AS A_Priority ON H.hitID = A_Priority.HitID LEFT OUTER JOIN @CovertType AS A_Covert ON H.hitID = A_Covert.HitID;  ");
            query.Append(" select HitID as [GUID] from @guidHit ");
            if (pFromDate.HasValue && pToDate.HasValue) {
                query.Append(" where (ts BETWEEN @DateTimeStart AND @DateTimeEnd) ");
                QualazoDatabase.Database.AddInParameter(dbCommand, "DateTimeStart", global::System.Data.DbType.DateTime, pFromDate);
                QualazoDatabase.Database.AddInParameter(dbCommand, "DateTimeEnd", global::System.Data.DbType.DateTime, pToDate);
                if (!string.IsNullOrEmpty(condition)) {
                    query.Append(" and " + condition);
                }
            } else if (!string.IsNullOrEmpty(condition)) {
                query.Append(" where " + condition);
            }
            query.Append(" order by ts , priorityHit;");
            dbCommand.CommandText = query.GetFormattedString();
            dbCommand.CommandTimeout = QualaZoDatabase.SettingCommandTimeout;
            return GetGuids(dbCommand);
        }

        internal global::System.Collections.Generic.List<global::System.Guid> SearchHitsByPlateNumber(string plateNumber, string condition) {
            global::System.Data.Common.DbCommand dbCommand = QualazoDatabase.Database.GetSqlStringCommand(" ");
            QualazoDatabase.Database.AddInParameter(dbCommand, "PlateNumber", global::System.Data.DbType.String, plateNumber);
            string query = @"SELECT DISTINCT Hits.hitID AS [GUID] FROM Hits WHERE Hits.hitID IN ( SELECT DISTINCT Hits.hitID AS [GUID] FROM Hits "
                + " INNER JOIN  HitAttributes ON Hits.hitID = HitAttributes.hitID "
                + " INNER JOIN  Attributes ON HitAttributes.attributeID = Attributes.attributeID WHERE (Hits.matchPlate LIKE N'%' + @PlateNumber + N'%') "
                + " UNION "
                + " SELECT DISTINCT Hits.hitID AS [GUID] FROM Hits INNER JOIN  HitAttributes ON Hits.hitID = HitAttributes.hitID INNER JOIN Attributes ON HitAttributes.attributeID = Attributes.attributeID "
                + " INNER JOIN  Reads ON Attributes.value = Reads.readID "
                + " WHERE     (Attributes.attributeName = N'vehicleRead' OR Attributes.attributeName = N'VehicleOvertimeGUID') AND  (Reads.plateOrPrimaryIdentifier " + " LIKE N'%' + @PlateNumber + N'%'))";
            if (!string.IsNullOrEmpty(condition)) {
                query += " AND Hits.hitID NOT IN ( ";
                query += condition + " )";
            }

            Common.Text.Formatter filter3Query = new Common.Text.Formatter(query);
            dbCommand.CommandText = filter3Query.GetFormattedString();
            dbCommand.CommandTimeout = QualaZoDatabase.SettingCommandTimeout;
            return GetGuids(dbCommand);
        }

        internal global::System.Collections.Generic.List<global::System.Guid> SearchHitsByReadIDs(global::System.Collections.Generic.List<global::System.Guid> pReadIDs) {
            global::System.Data.Common.DbCommand dbCommand = QualazoDatabase.GetStoredProcedureCommand("DEBUG_OE_GetHitIDsFromReadIDs_Read");
            
            // hand for SP over max of 8000 IList string length 
            global::System.Collections.Generic.List<global::System.Guid> guidsHits = new System.Collections.Generic.List<global::System.Guid>();

            global::System.Collections.Generic.List<string> guids = Common.Collection.CollectionTools.GetListOfCsvStringsFromListOfObjectsWithMaxLengthOfStrings(pReadIDs, 8000);
            foreach (string guid in guids) {
                dbCommand.Parameters.Clear();
                QualazoDatabase.Database.AddInParameter(dbCommand, "readGuidList", global::System.Data.DbType.String, guid);
                guidsHits.AddRange(GetGuids(dbCommand));
            }
            return guidsHits;
        }

        internal global::System.Collections.Generic.List<global::System.Guid> SearchReads(global::Lantedor.QualaZo.Data.ValueObjects.SearchReadsFilter filter) {
            var formatter = new Common.Text.Formatter(SearchReadsQuery);

            global::System.Data.Common.DbCommand dbCommand = QualazoDatabase.Database.GetSqlStringCommand(" ");

            if (!string.IsNullOrEmpty(filter.Plate)) {
                formatter.Append("[plateOrPrimaryIdentifier] = @Plate AND ");
                QualazoDatabase.Database.AddInParameter(dbCommand, "Plate", global::System.Data.DbType.String, filter.Plate);
            }

            #region Search by date
            // Filters the reads between two different dates (idependently from the order which one is set).
            if (filter.DateStart != null) {
                formatter.Append("([timeStamp] BETWEEN @DateTimeStart AND @DateTimeEnd OR [timeStamp] BETWEEN @DateTimeEnd AND @DateTimeStart) AND ");

                QualazoDatabase.Database.AddInParameter(dbCommand, "DateTimeStart", global::System.Data.DbType.DateTime, filter.DateStart.Value);
                QualazoDatabase.Database.AddInParameter(dbCommand, "DateTimeEnd", global::System.Data.DbType.DateTime, filter.DateEnd.Value);
            }
            #endregion Search by date

            #region Search by unit
            if (!string.IsNullOrEmpty(filter.UnitList)) {
                formatter.Append("[unitID] IN (SELECT GUID FROM dbo.StringToGuidList(@UnitIDArray)) AND ");
                QualazoDatabase.Database.AddInParameter(dbCommand, "UnitIDArray", global::System.Data.DbType.String, filter.UnitList);
            }
            #endregion Search by unit

            #region Search by camera
            if (!string.IsNullOrEmpty(filter.CameraList)) {
                formatter.Append("[sourcename] IN (SELECT GUID FROM dbo.StringToGuidList(@SourceIDArray)) AND ");
                QualazoDatabase.Database.AddInParameter(dbCommand, "SourceIDArray", global::System.Data.DbType.String, filter.CameraList);
            }
            #endregion Search by camera

            #region Search by position
            // Filters the reads between two different coordonate points (independently from which points are selected first).
            if (filter.LatitudeStart != null) {
                formatter.Append("([latitude] BETWEEN @LatitudeStart AND @LatitudeEnd OR [latitude] BETWEEN @LatitudeEnd AND @LatitudeStart) AND ([longitude] BETWEEN @LongitudeStart AND @LongitudeEnd OR [longitude] BETWEEN @LongitudeEnd AND @LongitudeStart) AND ");

                QualazoDatabase.Database.AddInParameter(dbCommand, "LatitudeStart", global::System.Data.DbType.Double, filter.LatitudeStart.Value);
                QualazoDatabase.Database.AddInParameter(dbCommand, "LatitudeEnd", global::System.Data.DbType.Double, filter.LatitudeEnd.Value);
                QualazoDatabase.Database.AddInParameter(dbCommand, "LongitudeStart", global::System.Data.DbType.Double, filter.LongitudeStart.Value);
                QualazoDatabase.Database.AddInParameter(dbCommand, "LongitudeEnd", global::System.Data.DbType.Double, filter.LongitudeEnd.Value);
            }
            #endregion Search by position

            #region Search by user
            if (!string.IsNullOrEmpty(filter.UserList)) {
                formatter.Append("[userID] IN (SELECT GUID FROM dbo.StringToGuidList(@UserIDArray)) AND ");
                QualazoDatabase.Database.AddInParameter(dbCommand, "UserIDArray", global::System.Data.DbType.String, filter.UserList);
            }
            #endregion Search by user

            #region Search by the isUploadedToCloud flag.
            if (filter.IsUploadedToCloud.HasValue) {
                formatter.Append("[IsUploadedToCloud] = @isUploadedToCloud AND ");
                QualazoDatabase.Database.AddInParameter(dbCommand, "isUploadedToCloud", global::System.Data.DbType.Boolean, filter.IsUploadedToCloud.Value);
            }
            #endregion Search by the isUploadedToCloud flag.

            #region Search by the areTireImagesUploadedToCloud flag.
            if (filter.AreTireImagesUploadedToCloud.HasValue) {
                formatter.Append("[AreTireImagesUploadedToCloud] = @areTireImagesUploadedToCloud AND ");
                QualazoDatabase.Database.AddInParameter(dbCommand, "areTireImagesUploadedToCloud", global::System.Data.DbType.Boolean, filter.AreTireImagesUploadedToCloud.Value);
            }
            #endregion Search by the areTireImagesUploadedToCloud flag.

            #region Search by the isEdited flag.
            if (filter.IsEdited.HasValue) {
                formatter.Append("[IsEdited] = @isEdited AND ");
                QualazoDatabase.Database.AddInParameter(dbCommand, "isEdited", global::System.Data.DbType.Boolean, filter.IsEdited.Value);
            }
            #endregion Search by the isEdited flag.

            // Final query
            formatter = new Common.Text.Formatter(formatter.GetFormattedString());
            formatter.Append(" ORDER BY [Reads].[timeStamp]");
            dbCommand.CommandText = formatter.GetFormattedString();
            return GetGuids(dbCommand);
        }
    }
}

#pragma warning restore 1591
