using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Text;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Imaging;
using Lantedor.QualaZo.Common.Identity;
using Lantedor.QualaZo.Common.Security;
using Lantedor.QualaZo.Common.Text;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Common.Communication;
using Lantedor.QualaZo.Common;
using System.Linq;
using Lantedor.Matcher;

namespace Lantedor.QualaZo.Data.DataSet
{
    /// <summary>
    /// A class containing all stored procedures methods to write and read QualaZo data from the
    /// central database.
    /// </summary>
    public partial class BackOfficeDataSet : System.Data.DataSet
    {
        #region Constructor-Like Methods

        /// <summary>
        /// Sets the read to uploaded to stop data collector 2 from resending data to back office.
        /// </summary>
        /// <param name="readId">ID of the read to set as uploaded or not</param>
        /// <param name="isUploaded">true if it is uploaded, false if it is not uploaded</param>
        /// <returns>return value</returns>
        public int MarkReadAsUploaded(Guid readId, bool isUploaded)
        {
            DbCommand dbCommand = this.QualazoDatabase.GetStoredProcedureCommand("DEBUG_OE_MarkReadAsUploaded");
            // Both mark methods share MarkAsUploaded and differ only in the stored procedure they
            // run.
            return MarkAsUploaded(readId, isUploaded, dbCommand);
        }

        /// <summary>
        /// Sets the tire images to uploaded to stop data collector 2 from resending data to back office
        /// </summary>
        /// <param name="readId">ID of the read to set as uploaded or not</param>
        /// <param name="isUploaded">true if it is uploaded, false if it is not uploaded</param>
        /// <returns>return value</returns>
        public int MarkTireImagesAsUploaded(Guid readId, bool isUploaded)
        {
            DbCommand dbCommand = this.QualazoDatabase.GetStoredProcedureCommand("DEBUG_OE_MarkTireImagesAsUploaded");
            return MarkAsUploaded(readId, isUploaded, dbCommand);
        }

        /// <summary>
        /// Update LPR patroller name when it changes in LPR setting
        /// </summary>
        /// <param name="applicationGuid">patroller gui</param>
        /// <param name="newName">new name</param>
        public void UpdateUnitName(Guid applicationGuid, string newName)
        {
            if (m_persistentPatrollerUnit != null)
            {
                // The name only changes when the Guid matches the unit that is kept; any other
                // Guid, or no unit being kept, is ignored.
                if (m_persistentPatrollerUnit.UnitId.Equals(applicationGuid))
                {
                    m_persistentPatrollerUnit.Name = newName;
                }
            }
        }

        /// <summary>
        /// Function To Check if the set of Reads are valid to become a newly created hit.
        /// </summary>
        /// <param name="reads">the list of Guids of Current reads that Would be in the hit</param>
        /// <returns>a list of validReads which then becomes a list of Validated Hits</returns>
        public List<Guid> ValidReadsAsHitsQuery(List<Guid> reads)
        {
            var ckQuery = new StringBuilder();
            ckQuery.Append("select [hitID] ");
            ckQuery.Append("FROM [Hits] ");
            ckQuery.Append("where readID in (");
            foreach (var read in reads)
            {
                // Each Guid is written into the SQL text quoted as a string literal; Guid.ToString
                // has a fixed format of hex digits and dashes.
                ckQuery.Append("'" + read + "',");
            }
            // The trailing null closes the comma list after the last Guid, so the IN list is valid
            // SQL even when reads is empty; a null never matches, so an empty list returns no
            // rows.
            ckQuery.Append("null);");

            // GetSqlStringCommand needs some text to build the command, so a single space is
            // passed and the real query is assigned on the next line.
            DbCommand Command = this.QualazoDatabase.Database.GetSqlStringCommand(" ");
            Command.CommandText = ckQuery.ToString();
            var dt = ExecuteReportQuery(Command, true);
            // Only the first column (hitID) is read; it is parsed from its string form, so a NULL
            // hitID would make new Guid throw.
            return dt.Rows.Cast<DataRow>().Select(row => new Guid(row[0].ToString())).ToList();
        }

        #endregion Constructor-Like Methods

        #region Write Methods

        /// <summary>
        /// Writes the camera in the database. All write methods must lock
        /// their respective writing commands (i.e. lock (m_commandWriteCamera), because this allows
        /// the creation in a 3-tier deployment environment of a dataset that handles multiple
        /// connections at the same time (a camera may try to write when a read is changed or vice-versa).
        /// Please acquired locks in the same order as the deadlock that was patched on 7.7.  E.g. Write Camera before Image
        /// </summary>
        /// <param name="pCameraName">Camera name</param>
        /// <param name="pSourceName">Source name</param>
        /// <param name="pUnitId">Associated PatrollerId</param>
        /// <param name="pDbTransaction">Transaction of the database.</param>
        public Guid WriteCamera(string pCameraName, string pSourceName, Guid pUnitId, DbTransaction pDbTransaction)
        {
            // m_commandWriteCamera is one shared command object whose parameters are set, run and
            // read back inside this lock; without the lock, two threads could mix their parameter
            // values. When a caller needs more than one of these locks, it takes the camera lock
            // before the image lock, so the order stays the same everywhere and the two cannot
            // deadlock.
            lock (m_commandWriteCamera)
            {
                this.QualazoDatabase.Database.SetParameterValue(m_commandWriteCamera, "CameraName", pCameraName);
                this.QualazoDatabase.Database.SetParameterValue(m_commandWriteCamera, "SourceName", pSourceName);
                this.QualazoDatabase.Database.SetParameterValue(m_commandWriteCamera, "UnitID", pUnitId);

                if (pDbTransaction != null)
                {
                    this.QualazoDatabase.Database.ExecuteNonQuery(m_commandWriteCamera, pDbTransaction);
                }
                else
                {
                    this.QualazoDatabase.Database.ExecuteNonQuery(m_commandWriteCamera);
                }

                // A nonzero return code from the stored procedure is turned into an exception,
                // with the code kept in the inner exception.
                int returnValue = (int)this.QualazoDatabase.Database.GetParameterValue(m_commandWriteCamera, "RETURN_VALUE");
                if (returnValue != 0)
                {
                    Exception ex = new Exception(string.Format("Error number: {0}", returnValue));
                    throw new Exception(string.Format(InsertRecordErrorMessage, m_commandWriteCamera.CommandText), ex);
                }

                // CameraID is an output parameter filled in by the stored procedure, so it can
                // only be read after the command has run.
                return (Guid)this.QualazoDatabase.Database.GetParameterValue(m_commandWriteCamera, "CameraID");
            }
        }

        /// <summary>
        /// Write the camera image in the database. All write methods must lock
        /// their respective writing commands (i.e. lock (m_commandWriteImage), because this allows
        /// the creation in a 3-tier deployment environment of a dataset that handles multiple
        /// connections at the same time (a camera may try to write  when a read is changed or vice-versa).
        /// </summary>
        /// <param name="pCameraImage">The camera image</param>
        /// <param name="pImagePurpose">The image purpose (read image or hit image)</param>
        /// <param name="pVehicle">The associated vehicle</param>
        public bool WriteCameraImage(CameraImage pCameraImage, ImagePurposeType pImagePurpose, Vehicle pVehicle, DbTransaction pDbTransaction)
        {
            lock (m_commandWriteImage)
            {
                this.QualazoDatabase.Database.SetParameterValue(m_commandWriteImage, "TimeStamp", pCameraImage.TimeStamp);
                this.QualazoDatabase.Database.SetParameterValue(m_commandWriteImage, "Purpose", pImagePurpose);
                this.QualazoDatabase.Database.SetParameterValue(m_commandWriteImage, "ReadID", pVehicle.VehicleId);
                // An empty byte array is sent as null, so a missing image and an empty one are
                // stored the same way.
                this.QualazoDatabase.Database.SetParameterValue(m_commandWriteImage, "Data", pCameraImage.CompressedData == null || pCameraImage.CompressedData.Length == 0 ? null : pCameraImage.CompressedData);

                // Guid.Empty is sent as a null ImageID.
                if (pCameraImage.ImageId == Guid.Empty)
                {
                    this.QualazoDatabase.Database.SetParameterValue(m_commandWriteImage, "ImageID", null);
                }
                else
                {
                    this.QualazoDatabase.Database.SetParameterValue(m_commandWriteImage, "ImageID", pCameraImage.ImageId);
                }

                // Null camera and source names are sent as empty strings.
                this.QualazoDatabase.Database.SetParameterValue(m_commandWriteImage, "CameraName", string.IsNullOrEmpty(pCameraImage.CameraName) ? string.Empty : pCameraImage.CameraName);
                this.QualazoDatabase.Database.SetParameterValue(m_commandWriteImage, "SourceName", string.IsNullOrEmpty(pCameraImage.SourceName) ? string.Empty : pCameraImage.SourceName);
                this.QualazoDatabase.Database.SetParameterValue(m_commandWriteImage, "Watermark", s_emptyWatermark);

                if (pDbTransaction != null)
                {
                    this.QualazoDatabase.Database.ExecuteNonQuery(m_commandWriteImage, pDbTransaction);
                }
                else
                {
                    this.QualazoDatabase.Database.ExecuteNonQuery(m_commandWriteImage);
                }

                int returnValue = (int)this.QualazoDatabase.Database.GetParameterValue(m_commandWriteImage, "RETURN_VALUE");
                // Unlike WriteCamera, a nonzero return code here comes back as false instead of
                // throwing.
                return returnValue == 0;
            }
        }

        /// <summary>
        /// Utility method to update the content of a captured camera image.
        /// </summary>
        /// <param name="cameraImage">image to update.</param>
        /// <param name="dbTransaction">transaction to use to write the data to the database.</param>
        public void UpdateCameraImage(CameraImage cameraImage, DbTransaction dbTransaction)
        {
            Guard.ArgumentNotNull(cameraImage, nameof(cameraImage));

            // Data may be empty...
            if (cameraImage.CompressedData == null || cameraImage.CompressedData.Length == 0)
            {
                return;
            }

            lock (m_commandUpdateImage)
            {
                this.QualazoDatabase.Database.SetParameterValue(m_commandUpdateImage, "ImageID", cameraImage.ImageId);
                this.QualazoDatabase.Database.SetParameterValue(m_commandUpdateImage, "Data", cameraImage.CompressedData);

                if (dbTransaction != null)
                {
                    this.QualazoDatabase.Database.ExecuteNonQuery(m_commandUpdateImage, dbTransaction);
                }
                else
                {
                    this.QualazoDatabase.Database.ExecuteNonQuery(m_commandUpdateImage);
                }
            }
        }

        /// <summary>
        /// Write the camera tire image in the database. All write methods must lock
        /// their respective writing commands (i.e. lock (m_commandWriteTireImage), because this allows
        /// the creation in a 3-tier deployment environment of a dataset that handles multiple
        /// connections at the same time (a camera may try to write  when a read is changed or vice-versa).
        /// </summary>
        /// <param name="pCameraImage">The camera image</param>
        /// <param name="pCameraId">ID of the camera associated with the image</param>
        public bool WriteCameraTireImage(CameraImage pCameraImage, Guid pCameraId, DbTransaction pDbTransaction)
        {
            lock (m_commandWriteTireImage)
            {
                this.QualazoDatabase.Database.SetParameterValue(m_commandWriteTireImage, "TimeStamp", pCameraImage.TimeStamp);
                this.QualazoDatabase.Database.SetParameterValue(m_commandWriteTireImage, "Purpose", ImagePurposeType.Tire);
                this.QualazoDatabase.Database.SetParameterValue(m_commandWriteTireImage, "TireImageID", pCameraImage.ImageId);
                this.QualazoDatabase.Database.SetParameterValue(m_commandWriteTireImage, "CameraID", pCameraId);
                this.QualazoDatabase.Database.SetParameterValue(m_commandWriteTireImage, "ArcLengthDistance", pCameraImage.ArcLengthDistance);
                // CompressedData is sent as it is here, even when it is null or empty, unlike in
                // WriteCameraImage.
                this.QualazoDatabase.Database.SetParameterValue(m_commandWriteTireImage, "data", pCameraImage.CompressedData);

                if (pDbTransaction != null)
                {
                    this.QualazoDatabase.Database.ExecuteNonQuery(m_commandWriteTireImage, pDbTransaction);
                }
                else
                {
                    this.QualazoDatabase.Database.ExecuteNonQuery(m_commandWriteTireImage);
                }

                int returnValue = (int)this.QualazoDatabase.Database.GetParameterValue(m_commandWriteTireImage, "RETURN_VALUE");
                return returnValue == 0;
            }
        }

        /// <summary>
        /// Write unit activity period in database
        /// </summary>
        /// <param name="pUnitActivePeriod">The UnitActivePeriod to write to database</param>
        /// <param name="pDbTransaction">Database transaction. If set to null, no transaction is used.</param>
        public void WriteUnitActivePeriod(UnitActivePeriod pUnitActivePeriod, DbTransaction pDbTransaction)
        {
            // The unit is written before its activity period, so the period's UnitID refers to a
            // unit that has already been saved. A null Unit throws before anything is written.
            if (pUnitActivePeriod.Unit != null)
            {
                WriteUnit(pUnitActivePeriod.Unit);
            }
            else
            {
                NullReferenceException nullException = new NullReferenceException("UnitActivePeriod.Unit null");
                throw new Exception(NullReferenceMessage, nullException);
            }

            // A new command is built on each call, so this method does not need a lock like the
            // cached write commands do.
            DbCommand dbCommand = this.QualazoDatabase.GetStoredProcedureCommand("DEBUG_OE_CreateUnitActivePeriod_Write");
            this.QualazoDatabase.Database.AddInParameter(dbCommand, "UnitID", DbType.Guid, pUnitActivePeriod.Unit.UnitId);
            this.QualazoDatabase.Database.AddInParameter(dbCommand, "StartTime", DbType.DateTime, pUnitActivePeriod.StartTime);
            this.QualazoDatabase.Database.AddInParameter(dbCommand, "StopTime", DbType.DateTime, pUnitActivePeriod.StopTime);
            this.QualazoDatabase.Database.AddInParameter(dbCommand, "UnitActiveID", DbType.Guid, pUnitActivePeriod.UnitActivePeriodId);
            this.QualazoDatabase.Database.AddParameter(dbCommand, "RETURN_VALUE", DbType.Int32, ParameterDirection.ReturnValue, string.Empty, DataRowVersion.Default, null);

            if (pDbTransaction != null)
            {
                this.QualazoDatabase.Database.ExecuteNonQuery(dbCommand, pDbTransaction);
            }
            else
            {
                this.QualazoDatabase.Database.ExecuteNonQuery(dbCommand);
            }

            int returnValue = (int)this.QualazoDatabase.Database.GetParameterValue(dbCommand, "RETURN_VALUE");
            if (returnValue != 0)
            {
                Exception ex = new Exception(string.Format("Error number: {0}", returnValue));
                throw new Exception(string.Format(InsertRecordErrorMessage, dbCommand.CommandText), ex);
            }
        }

        /// <summary>
        /// Write login time and log out time in database
        /// </summary>
        /// <param name="pUserLogin">The UserLogin to write to database</param>
        /// <param name="pDbTransaction">Database transaction. If set to null, no transaction is used.</param>
        public void WriteUserLogin(UserLogin pUserLogin, DbTransaction pDbTransaction)
        {
            // User and Unit are checked before any command is built, so a bad login writes
            // nothing.
            if (pUserLogin.User == null)
            {
                NullReferenceException nullException = new NullReferenceException("UserLogin.User null");
                throw new Exception(NullReferenceMessage, nullException);
            }

            if (pUserLogin.Unit == null)
            {
                NullReferenceException nullException = new NullReferenceException("UserLogin.Unit null");
                throw new Exception(NullReferenceMessage, nullException);
            }

            DbCommand dbCommand = this.QualazoDatabase.GetStoredProcedureCommand("DEBUG_OE_CreateUserLogin_Write");
            this.QualazoDatabase.Database.AddInParameter(dbCommand, "UnitID", DbType.Guid, pUserLogin.Unit.UnitId);
            this.QualazoDatabase.Database.AddInParameter(dbCommand, "UserID", DbType.Guid, pUserLogin.User.UserId);
            this.QualazoDatabase.Database.AddInParameter(dbCommand, "LogInTime", DbType.DateTime, pUserLogin.LoginTime);
            this.QualazoDatabase.Database.AddInParameter(dbCommand, "LogOutTime", DbType.DateTime, pUserLogin.LogoutTime);
            this.QualazoDatabase.Database.AddInParameter(dbCommand, "UserLoginID", DbType.Guid, pUserLogin.UserLoginId);
            this.QualazoDatabase.Database.AddParameter(dbCommand, "RETURN_VALUE", DbType.Int32, ParameterDirection.ReturnValue, string.Empty, DataRowVersion.Default, null);

            if (pDbTransaction != null)
            {
                this.QualazoDatabase.Database.ExecuteNonQuery(dbCommand, pDbTransaction);
            }
            else
            {
                this.QualazoDatabase.Database.ExecuteNonQuery(dbCommand);
            }

            int returnValue = (int)this.QualazoDatabase.Database.GetParameterValue(dbCommand, "RETURN_VALUE");
            if (returnValue != 0)
            {
                Exception ex = new Exception(string.Format("Error number: {0}", returnValue));
                throw new Exception(string.Format(InsertRecordErrorMessage, dbCommand.CommandText), ex);
            }
        }
        #endregion Write Methods

        #region Delete Methods

        /// <summary>
        /// Delete a manual hotlist entry from the database.
        /// </summary>
        /// <param name="manualHotlistEntry">The manual hotlist entry to delete.</param>
        internal void DeleteManualHotlistEntry(ManualHotlistEntry manualHotlistEntry)
        {
            var queryParser = new Formatter("DELETE FROM ManualHotlistEntries WHERE manualHotlistEntryID = @ManualHotlistEntryID");

            var dbCommand = this.QualazoDatabase.Database.GetSqlStringCommand(" ");
            dbCommand.CommandText = queryParser.GetFormattedString();

            this.QualazoDatabase.Database.AddInParameter(dbCommand, "ManualHotlistEntryID", DbType.Guid, manualHotlistEntry.ManualHotlistEntryId);
            this.QualazoDatabase.Database.ExecuteNonQuery(dbCommand);
        }

        /// <summary>
        /// Removes the permit id attribute from the specified vehicle. If successful, the vehicle is updated as well.
        /// </summary>
        /// <param name="vehicle">The vehicle.</param>
        /// <param name="t">The SQL database transaction.</param>
        internal void DeletePermitIdAttribute(Vehicle vehicle, DbTransaction t)
        {
            Guard.ArgumentNotNull(vehicle, nameof(vehicle));
            // CheckForSharedRead runs before the delete; it may throw, and then nothing is
            // deleted.
            vehicle.CheckForSharedRead();

            // Only the PermitID attribute rows of this one read are removed; the Attributes rows
            // are left as they are.
            var queryParser = new Formatter("DELETE FROM READATTRIBUTES WHERE attributeID IN ");
            queryParser.Append(@"(SELECT a.attributeID FROM Attributes a WHERE a.attributeName = 'PermitID') AND readID = @ReadID");

            // This command is disposed by the using block, unlike the other commands in this file.
            using (DbCommand dbCommand = this.QualazoDatabase.Database.GetSqlStringCommand(" "))
            {
                dbCommand.CommandText = queryParser.GetFormattedString();
                this.QualazoDatabase.Database.AddInParameter(dbCommand, "ReadID", DbType.Guid, vehicle.VehicleId);
                if (t != null)
                {
                    this.QualazoDatabase.Database.ExecuteNonQuery(dbCommand, t);
                }
                else
                {
                    this.QualazoDatabase.Database.ExecuteNonQuery(dbCommand);
                }
            }
        }

        /// <summary>
        /// Deletes the Hit and all associated images associated with the specified Guid.
        /// </summary>
        /// <param name="hitId">The hit chg.</param>
        internal void DeleteHitByGuid(Guid hitId)
        {
            DbCommand dbCommand = this.QualazoDatabase.GetStoredProcedureCommand("DEBUG_OE_DeleteHitByGuid");
            this.QualazoDatabase.Database.AddInParameter(dbCommand, "HitId", DbType.Guid, hitId);
            this.QualazoDatabase.Database.ExecuteNonQuery(dbCommand);
        }

        /// <summary>
        /// Deletes the Read and all associated images, hits and attributes associated with the specified Guid.
        /// </summary>
        /// <param name="readId">Read Guid</param>
        /// <param name="t">The database transaction.</param>
        internal void DeleteReadByGuid(Guid readId, DbTransaction t)
        {
            DbCommand dbCommand = this.QualazoDatabase.GetStoredProcedureCommand("DEBUG_OE_DeleteReadByGuid");
            this.QualazoDatabase.Database.AddInParameter(dbCommand, "ReadId", DbType.Guid, readId);

            if (t != null)
            {
                this.QualazoDatabase.Database.ExecuteNonQuery(dbCommand, t);
            }
            else
            {
                this.QualazoDatabase.Database.ExecuteNonQuery(dbCommand);
            }
        }

        /// <summary>
        /// Deletes the User and any data associated with it. This includes the following tables: Reads, Vehicle Active Periods, and User Logins. This is not reversable.
        /// </summary>
        /// <param name="userId">Guid associated with User to delete</param>
        internal void DeleteUserByGuid(Guid userId)
        {
            DbCommand dbCommand = this.QualazoDatabase.GetStoredProcedureCommand("DEBUG_OE_DeleteUserByGuid_Write");
            this.QualazoDatabase.Database.AddInParameter(dbCommand, "UserId", DbType.Guid, userId);
            this.QualazoDatabase.Database.ExecuteNonQuery(dbCommand);
        }

        #endregion Delete Methods

        /// <summary>
        /// Fetches all MLPI reads deletable by LotoEnforcement.
        /// </summary>
        internal List<Guid> GetDeletableMlpiReads(Guid zoneId, Guid rowId)
        {
            var dbCommand = this.QualazoDatabase.GetStoredProcedureCommand("DEBUG_OE_GetDeleteableMlpiReads");
            List<Guid> readIds = new List<Guid>();
            // Guid.Empty means "no filter": the parameter is left off and the stored procedure
            // uses its default. Ids are sent as strings, not as DbType.Guid.
            if (!Guid.Empty.Equals(zoneId))
            {
                this.QualazoDatabase.Database.AddInParameter(dbCommand, "ZoneId", DbType.String, zoneId.ToString());
            }

            if (!Guid.Empty.Equals(rowId))
            {
                this.QualazoDatabase.Database.AddInParameter(dbCommand, "RowId", DbType.String, rowId.ToString());
            }

            using (var dataReader = this.QualazoDatabase.Database.ExecuteReader(dbCommand))
            {
                while (dataReader.Read())
                {
                    // readID is read through its string form; a NULL value would make new Guid
                    // throw.
                    readIds.Add(new Guid(dataReader["readID"].ToString()));
                }
            }
            return readIds;
        }

        /// <summary>
        /// Reads hits from a vehicle. This is called in the "GetHits" function of Vehicle.cs.
        /// </summary>
        /// <param name="pReadId">reads guid</param>
        /// <param name="getImages">get images in the structure for hits</param>
        /// <param name="filterOutCovert">True == returns only non-covert or false positives, false == grabs all hits</param>
        /// <returns>List of hits associated with the vehicle.</returns>
        internal List<Hit> GetHitsFromReadId(Guid pReadId, bool getImages = true, bool filterOutCovert = false)
        {
            DbCommand dbCommand = this.QualazoDatabase.GetStoredProcedureCommand("DEBUG_OE_GetHits_Read");
            this.QualazoDatabase.Database.AddInParameter(dbCommand, "ReadID", DbType.Guid, pReadId);
            List<Hit> hits = ReadHit(dbCommand, null, getImages);

            var overtimeQuery = new StringBuilder();
            overtimeQuery.Append("select h.hitid as [Guid] ");
            overtimeQuery.Append("from hits h ");
            overtimeQuery.Append("inner join hitattributes ha on h.hitid = ha.hitid ");
            overtimeQuery.Append("inner join attributes a on a.attributeid = ha.attributeid ");
            // The read Guid is compared as text against the attribute value, so the stored value
            // must use the same string form that Guid.ToString produces.
            overtimeQuery.Append("where a.attributename = 'VehicleOvertimeGUID' and a.value = '");
            overtimeQuery.Append(pReadId);
            overtimeQuery.Append("'");

            var overtimeHitIds = GetGuids(overtimeQuery.ToString());
            foreach (var id in overtimeHitIds)
            {
                // Hits linked through the VehicleOvertimeGUID attribute can already be among those
                // returned by the stored procedure, so they are added only when that HitId is not
                // yet in the list.
                if (!hits.Exists(h => h.HitId == id))
                    hits.Add(ReadHit(id, getImages));
            }

            if (filterOutCovert)
            {
                // The filter is done after the overtime hits are added, so those hits are filtered
                // too. Any CovertType ordered at or above CovertFalsePositive is removed.
                var covertHits = hits.Where((hit) => hit.HitRecord.CovertType >= CovertType.CovertFalsePositive).ToList();
                foreach (var hit in covertHits)
                {
                    hits.Remove(hit);
                }
            }
            return hits;
        }

        /// <summary>
        /// Reads hits from a vehicle. This is called in the "GetHits" function of Vehicle.cs.
        /// </summary>
        /// <param name="vehicle">Vehicle</param>
        /// <param name="getImages">get images in the structure for hits</param>
        /// <returns>List of hits associated with the vehicle.</returns>
        internal List<Hit> GetHitsFromVehicle(Vehicle vehicle, bool getImages = true)
        {
            DbCommand dbCommand = this.QualazoDatabase.GetStoredProcedureCommand("DEBUG_OE_GetHits_Read");
            this.QualazoDatabase.Database.AddInParameter(dbCommand, "ReadID", DbType.Guid, vehicle.VehicleId);

            return ReadHit(dbCommand, vehicle, getImages);
        }

        /// <summary>
        /// Loads the number of mlpi reads per zone.
        /// </summary>
        internal Dictionary<KeyValuePair<Guid, Guid>, int> GetReadCountPerMlpiZone()
        {
            var zoneRowPairs = new Dictionary<KeyValuePair<Guid, Guid>, int>();

            DbCommand dbCommand = this.QualazoDatabase.GetStoredProcedureCommand("DEBUG_OE_GetReadCountPerZone");

            // This reader is put in a using block, so it is closed when the loop ends or a
            // parse throws.
            using (var dataReader = this.QualazoDatabase.Database.ExecuteReader(dbCommand))
            {
                while (dataReader.Read())
                {
                    // Columns 0 and 2 hold the zone and row ids as strings and column 4 holds the
                    // count; columns 1 and 3 are skipped. Guid.Parse throws on a value that is not a
                    // Guid.
                    Guid zone = Guid.Parse(dataReader.GetString(0));
                    Guid row = Guid.Parse(dataReader.GetString(2));
                    KeyValuePair<Guid, Guid> zoneRowPair = new KeyValuePair<Guid, Guid>(zone, row);

                    // When the same zone and row pair comes back more than once, only the first row's
                    // count is kept.
                    if (!zoneRowPairs.ContainsKey(zoneRowPair))
                    {
                        int readCount = dataReader.GetInt32(4);
                        zoneRowPairs.Add(zoneRowPair, readCount);
                    }
                }
            }

            return zoneRowPairs;
        }

        /// <summary>
        /// Gets the Read Hit Count.
        /// </summary>
        /// <param pName="userProvider">userProvider</param>
        /// <param pName="oCameraOrientationReadCount">read count depending on the orientation of the camera used to see license plates</param>
        /// <param pName="oHitCount">hit count</param>
        /// <param pName="oManualReadCount">manual read count</param>
        internal void GetReadHitCount(IUserProvider userProvider, out Dictionary<CameraOrientationType, int> oCameraOrientationReadCount, out int oHitCount, out int oManualReadCount)
        {
            DbCommand dbCommand = this.QualazoDatabase.GetStoredProcedureCommand("DEBUG_OE_GetReadHitCount");
            this.QualazoDatabase.Database.AddInParameter(dbCommand, "UserID", DbType.Guid, userProvider.User.UserId);
            this.QualazoDatabase.Database.AddInParameter(dbCommand, "UserLoginTime", DbType.DateTime, userProvider.UserLogin.LoginTime);

            // The result sets are read in a fixed order: read counts per orientation, then the
            // manual read count, then the hit count. The hit count is only read when the manual
            // count set has a row.
            using (IDataReader dataReader = this.QualazoDatabase.Database.ExecuteReader(dbCommand))
            {
                // The out values are set only after ExecuteReader returns, so if it throws the caller
                // gets no values.
                oCameraOrientationReadCount = new Dictionary<CameraOrientationType, int>();
                oManualReadCount = 0;
                oHitCount = 0;

                while (dataReader.Read())
                {
                    // The orientation comes back as text and must match a CameraOrientationType name,
                    // or Enum.Parse throws. A repeated orientation keeps its first count.
                    CameraOrientationType plateOrientation = (CameraOrientationType)Enum.Parse(typeof(CameraOrientationType), dataReader.GetString(0));
                    int cameraOrientationReadCount = dataReader.GetInt32(1);

                    if (!oCameraOrientationReadCount.ContainsKey(plateOrientation))
                    {
                        oCameraOrientationReadCount.Add(plateOrientation, cameraOrientationReadCount);
                    }
                }

                if (dataReader.NextResult() && dataReader.Read())
                {
                    oManualReadCount = dataReader.GetInt32(0);

                    if (dataReader.NextResult() && dataReader.Read())
                    {
                        oHitCount = dataReader.GetInt32(0);
                    }
                }
            }
        }

        /// <summary>
        /// Get vehicle data. Called when data are added to the cache.
        /// </summary>
        /// <param name="pVehicleIds">Vehicle Ids</param>
        /// <param name="pReadCameraImages">To read camera images or not.</param>
        internal List<Vehicle> GetVehicles(IList<Guid> pVehicleIds, bool pReadCameraImages)
        {
            // The Reads table is cleared before any vehicle is loaded, so rows filled by an
            // earlier call are not kept.
            Reads.Clear();
            List<Vehicle> vehicles = new List<Vehicle>();

            foreach (Guid vehicleId in pVehicleIds)
            {
                // Vehicles are loaded one at a time in the order of pVehicleIds, so the result
                // keeps that order and repeats any duplicate id.
                vehicles.Add(ReadVehicle(vehicleId, pReadCameraImages));
            }

            return vehicles;
        }
    }
}
