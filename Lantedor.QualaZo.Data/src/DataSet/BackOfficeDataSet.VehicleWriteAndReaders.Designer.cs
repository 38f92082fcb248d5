using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlTypes;
using System.Drawing;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using Lantedor.QualaZo.Common.Data;
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Common.Identity;
using Lantedor.QualaZo.Common.Imaging;
using Lantedor.QualaZo.Common.Interfaces.Identity;
using Lantedor.LicensePlateManagement.Common.Enumerations;
using JetBrains.Annotations;
using UserStatus = Lantedor.LicensePlateManagement.Common.Enumerations.UserStatus;

#pragma warning disable 1591
#region Types
namespace Lantedor.QualaZo.Data.DataSet {
    
    
    public partial class BackOfficeDataSet : System.Data.DataSet {

        #region Methods
        /// <summary> Writes user account into database. </summary>
        /// <param name="pUser">User to write.</param>
        /// <param name="pDbTransaction">Transaction to write in.</param>
        /// <exception cref="System.Exception">If the record could not be written into the database.</exception>   
        internal void WriteUser([NotNull] IUser pUser, [CanBeNull] DbTransaction pDbTransaction)
        {
            DbCommand commandWrite = QualazoDatabase.GetStoredProcedureCommand("DEBUG_OE_CreateUser_Write");

            QualazoDatabase.Database.AddInParameter(commandWrite, "Name", DbType.String, pUser.FullName);
            QualazoDatabase.Database.AddInParameter(commandWrite, "Identifier", DbType.String, pUser.LoginName);
            QualazoDatabase.Database.AddInParameter(commandWrite, "Password", DbType.String, pUser.Password);
            QualazoDatabase.Database.AddInParameter(commandWrite, "UserID", DbType.Guid, pUser.UserId);
            QualazoDatabase.Database.AddInParameter(commandWrite, "UserStatus", DbType.Int32, (int)pUser.UserStatus);
            QualazoDatabase.Database.AddInParameter(commandWrite, "PasswordExpiryDate", DbType.DateTime, pUser.PasswordExpiryDate);
            QualazoDatabase.Database.AddInParameter(commandWrite, "NeedChangePassword", DbType.Boolean, pUser.NeedChangePassword);
            QualazoDatabase.Database.AddInParameter(commandWrite, "UserType", DbType.Int32, pUser.UserType);
            QualazoDatabase.Database.AddInParameter(commandWrite, "TenantId", DbType.String, (pUser as CloudUser)?.TenantId ?? "");
            QualazoDatabase.Database.AddInParameter(commandWrite, "PrincipalId", DbType.String, (pUser as CloudUser)?.PrincipalId ?? "");

            QualazoDatabase.Database.AddParameter(commandWrite, "RETURN_VALUE", DbType.Int32,
                                                 ParameterDirection.ReturnValue, string.Empty, DataRowVersion.Default,
                                                 null);

            if (pDbTransaction != null)
            {
                QualazoDatabase.Database.ExecuteNonQuery(commandWrite, pDbTransaction);
            }
            else
            {
                QualazoDatabase.Database.ExecuteNonQuery(commandWrite);
            }

            int insertAndUpdateReturnValue = (int)QualazoDatabase.Database.GetParameterValue(commandWrite, "RETURN_VALUE");

            if (insertAndUpdateReturnValue != 0)
            {
                var ex = new Exception($"Error number: {insertAndUpdateReturnValue}");
                throw new Exception(string.Format(InsertRecordErrorMessage, "DEBUG_OE_CreateUser_Write"), ex);
            }
        }

        /// <summary> Assures that vehicle's user is up to date on remote sites.</summary>
        /// <remarks> Any read (or hit) from remote sites must have a valid user to support shared reads and hits.</remarks> 
        /// <param name="vehicle">Vehicle to process.</param>
        private void CheckRemoteUser(Vehicle vehicle)
        {
            if (vehicle.User == null)
                return;

            Action updateUser = () =>
            {
                WriteUser(vehicle.User.UserId, vehicle.User.FullName, vehicle.User.LoginName, string.Empty, false,
                    UserStatus.Activated, SqlDateTime.MinValue.Value, false);
            };

            try
            {
                var userOnSite = ReadUser(vehicle.User.UserId);
                if (userOnSite == null)
                    updateUser();
            }
            catch (Exception)
            {
                updateUser();
            }
        }

        internal void WriteVehicle([NotNull] Vehicle pVehicle, TimeSpan duration, DbTransaction pDbTransaction)
        {
            Guid? unitId = null;
            if (pVehicle.Unit != null)
            {
                unitId = pVehicle.Unit.UnitId;
            }

            if (unitId != null)
            {
                if (m_persistentPatrollerUnit?.UnitId != unitId)
                {
                    CheckRemoteUser(pVehicle);
                }
            }

            if (pVehicle.UnitState != null && pVehicle.UnitState.Position != null)
            {
                WriteUnitState(pVehicle.UnitState, pDbTransaction);
            }

            lock (m_commandWriteRead)
            {
                QualazoDatabase.Database.SetParameterValue(m_commandWriteRead, "TimeStamp", pVehicle.TimeStamp);
                QualazoDatabase.Database.SetParameterValue(m_commandWriteRead, "Expiration", pVehicle.TimeStamp + duration);
                QualazoDatabase.Database.SetParameterValue(m_commandWriteRead, "Source", Enum.GetName(typeof(ReadSourceType), pVehicle.ReadSource));
                QualazoDatabase.Database.SetParameterValue(m_commandWriteRead, "PlateOrPrimaryIdentifier", pVehicle.PlateNumber);
                if (pVehicle.UnitState == null || pVehicle.UnitState.UnitStateId == Guid.Empty || pVehicle.UnitState.Position == null)
                {
                    QualazoDatabase.Database.SetParameterValue(m_commandWriteRead, "UnitStateID", null);
                }
                else
                {
                    QualazoDatabase.Database.SetParameterValue(m_commandWriteRead, "UnitStateID", pVehicle.UnitState.UnitStateId);
                }
                QualazoDatabase.Database.SetParameterValue(m_commandWriteRead, "UnitID", unitId);
                if (pVehicle.User == null || pVehicle.User.UserId == Guid.Empty)
                {
                    QualazoDatabase.Database.SetParameterValue(m_commandWriteRead, "UserID", null);
                }
                else
                {
                    QualazoDatabase.Database.SetParameterValue(m_commandWriteRead, "UserID", pVehicle.User.UserId);
                }
                QualazoDatabase.Database.SetParameterValue(m_commandWriteRead, "IsUploadedToCloud", pVehicle.IsSharedRead ? pVehicle.IsSharedRead : pVehicle.IsUploadedToCloud);
                QualazoDatabase.Database.SetParameterValue(m_commandWriteRead, "AreTireImagesUploadedToCloud", pVehicle.IsSharedRead ? pVehicle.IsSharedRead : pVehicle.AreTireImagesUploadedToCloud);
                QualazoDatabase.Database.SetParameterValue(m_commandWriteRead, "Latitude", pVehicle.Location.HasValue ? QualazoDatabase.CheckDouble(pVehicle.Location.Value.Y) : 0);
                QualazoDatabase.Database.SetParameterValue(m_commandWriteRead, "Longitude", pVehicle.Location.HasValue ? QualazoDatabase.CheckDouble(pVehicle.Location.Value.X) : 0);
                QualazoDatabase.Database.SetParameterValue(m_commandWriteRead, "ReadID", pVehicle.VehicleId);
                QualazoDatabase.Database.SetParameterValue(m_commandWriteRead, "OldVehicleId", pVehicle.OldVehicleId);
                QualazoDatabase.Database.SetParameterValue(m_commandWriteRead, "IsEdited", pVehicle.IsEdited);
                QualazoDatabase.Database.SetParameterValue(m_commandWriteRead, "Watermark", Vehicle.ComputeWatermark(pVehicle, 1));
                var analyticsInfo = Vehicle.SerializeAnalyticsInfoAttributes(pVehicle.AnalyticsInfoAttributes);
                if (analyticsInfo != null)
                {
                    QualazoDatabase.Database.SetParameterValue(m_commandWriteRead, "AnalyticsInfo", analyticsInfo.ToString());
                }
                else
                {
                    QualazoDatabase.Database.SetParameterValue(m_commandWriteRead, "AnalyticsInfo", null);
                }
                if (pVehicle.Address != null)
                {
                    QualazoDatabase.Database.SetParameterValue(m_commandWriteRead, "StreetNumber", pVehicle.Address.CivicNumber);
                    QualazoDatabase.Database.SetParameterValue(m_commandWriteRead, "StreetName", pVehicle.Address.Street);
                    QualazoDatabase.Database.SetParameterValue(m_commandWriteRead, "City", pVehicle.Address.City);
                    QualazoDatabase.Database.SetParameterValue(m_commandWriteRead, "PostalCode", pVehicle.Address.PostalCode);
                    QualazoDatabase.Database.SetParameterValue(m_commandWriteRead, "ForwardIntersectionStreetName", pVehicle.Address.ForwardIntersectionStreetName);
                    QualazoDatabase.Database.SetParameterValue(m_commandWriteRead, "BackwardIntersectionStreetName", pVehicle.Address.BackwardIntersectionStreetName);
                }
                else
                {
                    QualazoDatabase.Database.SetParameterValue(m_commandWriteRead, "StreetNumber", null);
                    QualazoDatabase.Database.SetParameterValue(m_commandWriteRead, "StreetName", null);
                    QualazoDatabase.Database.SetParameterValue(m_commandWriteRead, "City", null);
                    QualazoDatabase.Database.SetParameterValue(m_commandWriteRead, "PostalCode", null);
                    QualazoDatabase.Database.SetParameterValue(m_commandWriteRead, "ForwardIntersectionStreetName", null);
                    QualazoDatabase.Database.SetParameterValue(m_commandWriteRead, "BackwardIntersectionStreetName", null);
                }

                if (pDbTransaction != null)
                {
                    QualazoDatabase.Database.ExecuteNonQuery(m_commandWriteRead, pDbTransaction);
                }
                else
                {
                    QualazoDatabase.Database.ExecuteNonQuery(m_commandWriteRead);
                }

                int insertAndUpdateReturnValue = (int)QualazoDatabase.Database.GetParameterValue(m_commandWriteRead, "RETURN_VALUE");
                if (insertAndUpdateReturnValue == 0)
                {
                    MessageLogger.This.WriteInfo("READ already in DB. Skipping." +
                        Environment.NewLine +
                        Dump(m_commandWriteRead));
                    return;
                }
                else if (insertAndUpdateReturnValue > 1)
                {
                    MessageLogger.This.WriteWarning(string.Format("Could not write READ in DB. Return value={0}.{1}{2}", insertAndUpdateReturnValue, Environment.NewLine, Dump(m_commandWriteRead)));
                    Exception innerException = new Exception(string.Format("Read '{0}' could not be inserted in the database", pVehicle.Identifier));
                    Exception ex = new Exception(string.Format(InsertRecordErrorMessage, "DEBUG_OE_CreateRead_Write"), innerException);
                    throw ex;
                }
                else
                {
                    MessageLogger.This.WriteDebug(string.Format("READ '{0}' written in DB. Return value={1}", pVehicle.Identifier, insertAndUpdateReturnValue));
                }

                var attributeIds = new List<Guid>();
                foreach (RecordAttribute attr in pVehicle.Attributes)
                {
                    var attrId = WriteRecordAttribute(attr, pDbTransaction);
                    if (!attributeIds.Contains(attrId))
                        attributeIds.Add(attrId);
                }

                lock (m_commandWriteEntityAttribute)
                {
                    foreach (var attrId in attributeIds)
                    {
                        QualazoDatabase.Database.SetParameterValue(m_commandWriteEntityAttribute, "ReadID", pVehicle.VehicleId);
                        QualazoDatabase.Database.SetParameterValue(m_commandWriteEntityAttribute, "AttributeID", attrId);

                        if (pDbTransaction != null)
                        {
                            QualazoDatabase.Database.ExecuteNonQuery(m_commandWriteEntityAttribute, pDbTransaction);
                        }
                        else
                        {
                            QualazoDatabase.Database.ExecuteNonQuery(m_commandWriteEntityAttribute);
                        }
                    }
                }

                if (pVehicle.LprImage != null)
                {
                    WriteCameraImage(pVehicle.LprImage, ImagePurposeType.LPR, pVehicle, pDbTransaction);
                }
                if (pVehicle.ContextImage != null)
                {
                    WriteCameraImage(pVehicle.ContextImage, ImagePurposeType.Context, pVehicle, pDbTransaction);
                }
                if (pVehicle.OverviewOrTireImage != null)
                {
                    WriteCameraImage(pVehicle.OverviewOrTireImage, ImagePurposeType.Overview, pVehicle, pDbTransaction);
                }
            }
        }

        private void AddToWhereClause([NotNull] ref string whereClause, string newCondition)
        {
            if (string.IsNullOrEmpty(whereClause))
            {
                whereClause = "where ";
            }
            else
            {
                whereClause += Environment.NewLine + "and ";
            }

            whereClause += newCondition;
        }

        private static string Dump(System.Data.Common.DbCommand command)
        {
            try
            {
                var builder = new StringBuilder();
                var parameterCount = command.Parameters?.Count ?? 0;
                builder.Append($"{command.CommandText} - {parameterCount} parameters");
                if (parameterCount > 0)
                {
                    builder.AppendLine(":");
                    foreach (DbParameter parameter in command.Parameters)
                    {
                        builder.Append(parameter.ParameterName);
                        builder.Append("=");
                        builder.Append(parameter.Value?.ToString());
                        builder.AppendLine();
                    }
                }
                else
                {
                    builder.AppendLine();
                }
                return builder.ToString();
            }
            catch
            {
            }
            return string.Empty;
        }

        [NotNull]
        private DataTable ExecuteReportQuery(System.Data.Common.DbCommand command, bool replaceNullsWithZeroes)
        {
            var table = new DataTable();
            using (var reader = QualazoDatabase.Database.ExecuteReader(command))
            {
                // Replace void values with zeroes for reports
                table.RowChanged += ReportsHandleRowChanged;
                table.Load(reader);
                table.RowChanged -= ReportsHandleRowChanged;
                if (replaceNullsWithZeroes)
                {
                    RemoveNullOccurencesForReports(table);
                }
                return table;
            }
        }

        private List<Guid> GetGuids([NotNull] string query)
        {
            var command = QualazoDatabase.Database.GetSqlStringCommand(" ");
            command.CommandText = query;
            return GetGuids(command);
        }

        private List<Guid> GetGuids([NotNull] DbCommand pDbCommand)
        {
            lock (Guids)
            {
                Guids.Clear();

                using (var reader = QualazoDatabase.Database.ExecuteReader(pDbCommand))
                {
                    Guids.Load(reader);
                }

                List<Guid> guids = new List<Guid>();
                foreach (GuidsRow GuidRow in Guids)
                {
                    guids.Add(GuidRow.Guid);
                }
                return guids;
            }
        }

        [NotNull]
        private List<RecordAttribute> GetReadAttributes(Guid pReadId)
        {
            lock (m_commandGetAttributesFromReadId)
            {
                QualazoDatabase.Database.SetParameterValue(m_commandGetAttributesFromReadId, "ReadID", pReadId);
                return ReadAttributes(m_commandGetAttributesFromReadId);
            }
        }

        [NotNull]
        private List<VehicleLocation> GetVehicleLocations(System.Data.Common.DbCommand pDbCommand)
        {
            ReadLocations.Clear();

            using (var reader = QualazoDatabase.Database.ExecuteReader(pDbCommand))
            {
                // Discard rows with missing lat&lng values
                ReadLocations.ReadLocationsRowChanged += ReadLocationsHandleReadLocationsRowChanged;
                ReadLocations.Load(reader);
                ReadLocations.ReadLocationsRowChanged -= ReadLocationsHandleReadLocationsRowChanged;
            }

            var locations = new List<VehicleLocation>();

            foreach (ReadLocationsRow row in ReadLocations)
            {
                locations.Add(MobileTranslator.CreateVehicleLocation(row, m_persistentPatrollerUnit?.Color ?? Color.Empty));
            }

            return locations;
        }

        [NotNull]
        private List<RecordAttribute> ReadAttributes([NotNull] System.Data.Common.DbCommand pDbCommand)
        {
            var attributes = new List<RecordAttribute>();
            using (var reader = QualazoDatabase.Database.ExecuteReader(pDbCommand))
            {
                while (reader.Read())
                    attributes.Add(MobileTranslator.CreateRecordAttribute(reader));
            }
            return attributes;
        }


        [NotNull]
        private CamerasRow ReadCameraInfo(Guid pCameraId)
        {
            DbCommand commandRead = QualazoDatabase.GetStoredProcedureCommand("DEBUG_OE_GetCameras_Read");
            QualazoDatabase.Database.AddInParameter(commandRead, "CameraID", DbType.Guid, pCameraId);

            lock (Cameras)
            {
                Cameras.Clear();

                using (var reader = QualazoDatabase.Database.ExecuteReader(commandRead))
                {
                    Cameras.Load(reader);
                }

                if (Cameras.Count > 1)
                {
                    throw new Exception(string.Format(MoreThanOnceErrorMessage, Cameras.GetType()));
                }
                if (Cameras.Count == 0)
                {
                    throw new Exception(string.Format(NotExistsErrorMessage, Cameras.GetType()));
                }
                return Cameras[0].Clone();
            }
        }


        [NotNull]
        private IDataReader ReadCameraInfoReader(Guid pCameraId)
        {
            DbCommand commandRead = QualazoDatabase.GetStoredProcedureCommand("DEBUG_OE_GetCameras_Read");
            QualazoDatabase.Database.AddInParameter(commandRead, "CameraID", DbType.Guid, pCameraId);

            return QualazoDatabase.Database.ExecuteReader(commandRead);
        }

        [NotNull]
        private List<Hit> ReadHit([NotNull] DbCommand pDbCommand, Vehicle pVehicle, bool getImages = true)
        {
            var hitsRows = new List<HitsRow>();
            lock (Hits)
            {
                Hits.Clear();

                using (var reader = QualazoDatabase.Database.ExecuteReader(pDbCommand))
                {
                    Hits.Load(reader);
                }

                foreach (HitsRow row in Hits)
                {
                    hitsRows.Add(row.Clone());
                }
            }

            var hits = new List<Hit>();
            foreach (HitsRow row in hitsRows)
            {
                List<Guid> vehicleOvertimeImageIds = new List<Guid>();

                // hit is an overtime, find images ids
                RecordAttribute tiresImage1 = null;
                RecordAttribute tiresImage2 = null;

                var hitAttributes = ReadAttributes(row.hitID);
                var overTimeType = hitAttributes.Find(a => a.Key == "HitType");
                if (overTimeType != null && overTimeType.Value == "Overtime")
                {
                    tiresImage1 = hitAttributes.Find(a => a.Key == TireImage1AttributeName);
                    tiresImage2 = hitAttributes.Find(a => a.Key == TireImage2AttributeName);
                    if (tiresImage1 != null)
                        vehicleOvertimeImageIds.Add(Guid.Parse(tiresImage1.Value));
                    if (tiresImage2 != null)
                        vehicleOvertimeImageIds.Add(Guid.Parse(tiresImage2.Value));
                }

                // read vehicle only if no vehicle was provided (i.e rootless search)
                var vehicle = pVehicle ?? ReadVehicle(row.readID, getImages, vehicleOvertimeImageIds);

                // Hotlist category
                string hotlistCategory = ReadHotlistCategory(row.hotlistCategoryID);

                var userAction = Enum.IsDefined(typeof(UserActionType), row.userAction) ? (UserActionType)Enum.Parse(typeof(UserActionType), row.userAction) : 0;
                var hit = MobileTranslator.CreateHit(row, vehicle, hotlistCategory, hitAttributes, userAction);

                if (hit.HitType == HitType.Overtime || hit.HitType == HitType.Overtime)
                {
                    var vehicleOvertime = ReadVehicle(hit.VehicleOvertimeGuid, getImages, vehicleOvertimeImageIds);
                    if (vehicleOvertime == null)
                    {
                        // database might not be fully updated, skip the hit.
                        MessageManager.This.PostWarningOnceOverShortMesssage("Database", $"Overtime Hit incomplete data, cannot find read '{hit.VehicleOvertimeGuid}'. Hit will be ignored.");
                        continue;
                    }

                    hit.VehicleOvertime = vehicleOvertime;
                }
                hits.Add(hit);
            }
            return hits;
        }

        private List<RecordAttribute> ReadAttributes(Guid pHitId)
        {
            var commandReadAttributes = QualazoDatabase.GetStoredProcedureCommand("DEBUG_OE_GetAttributesByHotListOrUserOrRead_Read");
            QualazoDatabase.Database.AddInParameter(commandReadAttributes, "HitID", DbType.Guid, pHitId);

            return ReadAttributes(commandReadAttributes);
        }


        [NotNull]
        private string ReadHotlistCategory(Guid pHotlistCategoryId)
        {
            DbCommand commandRead = QualazoDatabase.GetStoredProcedureCommand("DEBUG_OE_GetHotlistCategories_Read");
            QualazoDatabase.Database.AddInParameter(commandRead, "HotListCategoryId", DbType.Guid, pHotlistCategoryId);

            lock (HotlistCategory)
            {
                HotlistCategory.Clear();

                using (var reader = QualazoDatabase.Database.ExecuteReader(commandRead))
                {
                    HotlistCategory.Load(reader);
                }

                if (HotlistCategory.Count > 1)
                {
                    throw new Exception(string.Format(MoreThanOnceErrorMessage, HotlistCategory.GetType()));
                }
                if (HotlistCategory.Count == 0)
                {
                    throw new Exception(string.Format(NotExistsErrorMessage, HotlistCategory.GetType()));
                }
                return HotlistCategory[0].Clone().hotlistCategory;
            }
        }

        /// <summary> Handles read locations rows changed. </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event arguments.</param>
        private void ReadLocationsHandleReadLocationsRowChanged(object sender, ReadLocationsRowChangeEvent e)
        {
            if (ReadLocationRowAdded == null)
                return;

            if (e.Row.RowState == DataRowState.Detached)
                return;

            if (e.Row.IsLatitudeNull() || e.Row.IsLongitudeNull())
            {
                e.Row.Table.Rows.Remove(e.Row);
                return;
            }

            var currentTime = DateTime.Now;
            if (currentTime - m_distanceBetweenEventsTimeSpan <= m_lastFiredRowEventTime)
                return;

            ReadLocationRowAdded(new RowBoundEventArgs(e.Row.Table.Rows.Count, currentTime));
            m_lastFiredRowEventTime = currentTime;
        }

        [NotNull]
        private List<ManualHotlistEntry> ReadManualHotlistEntry([NotNull] DbCommand pCommand)
        {
            var manualHotlistEntriesList = new List<ManualHotlistEntry>();
            lock (ManualHotlistEntries)
            {
                ManualHotlistEntries.Clear();
                using (var reader = QualazoDatabase.Database.ExecuteReader(pCommand))
                {
                    ManualHotlistEntries.Load(reader);
                }

                foreach (ManualHotlistEntriesRow row in ManualHotlistEntries)
                {
                    // Hotlist category
                    string hotlistCategory = ReadHotlistCategory(row.hotlistCategoryID);

                    // User
                    IUser user = null;
                    if (!row.IsuserIDNull())
                    {
                        user = ReadUser(row.userID);
                    }

                    var manualHotlistEntry = MobileTranslator.CreateManualHotlistEntry(row, hotlistCategory, user, LowerAlphaPattern, AlphaNumericPattern);

                    var serializer = new XmlSerializer(typeof(List<RecordAttribute>));
                    using (var reader1 = new StringReader(row.attributes))
                    {
                        var recordAttributes = serializer.Deserialize(reader1) as List<RecordAttribute>;

                        // add attributes to the hotlist record while they don't exist yet
                        if (recordAttributes != null)
                        {
                            foreach (var att in recordAttributes)
                            {
                                if (!manualHotlistEntry.HotlistRecord.HasAttribute(att.Key))
                                {
                                    var hotlistAttribute = new Lantedor.Matcher.Strategies.Simple.HotlistRecordAttribute(att.Key, att.Value);
                                    manualHotlistEntry.HotlistRecord.AddOrReplaceAttribute(hotlistAttribute);
                                }
                            }
                        }
                    }

                    manualHotlistEntriesList.Add(manualHotlistEntry);
                }
            }

            return manualHotlistEntriesList;
        }
        #endregion
    }
}
#endregion
#pragma warning restore 1591
