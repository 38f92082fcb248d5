using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Common.Facades;
using Lantedor.QualaZo.Common.Identity;
using Lantedor.QualaZo.Common.Imaging;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Services.GeneratedProxy;
using System;
using System.Collections.Generic;
using System.Data;
using Hit = Lantedor.QualaZo.Common.Entities.Hit;
using HitType = Lantedor.QualaZo.Common.Entities.HitType;

namespace Lantedor.QualaZo.Common.Data
{

    /// <summary>
    /// The database interface for the QualaZo clients and server components.
    /// </summary>
    public interface IDatabaseProvider
    {
        /// <summary>
        /// Indicates whether the database has enough disk space to write to it.
        /// </summary>
        /// <value>
        /// <c>true</c> if there is enough disk space; otherwise, <c>false</c>.
        /// </value>
        /// <remarks>
        /// The database interface can become full if there is too many readings, causing too 
        /// much disk space to be occupied in the database. In this case the database trimms 
        /// old readings to absorb the new ones. However, if this trimming is not possible,
        /// as it is the case with new account logins (they have to be added for sure), 
        /// then the database interface becomes overloaded.
        /// </remarks>
        bool EnoughDiskSpace { get; }

        /// <summary>
        /// Determines whether the database is connected. This should only be used in export tests!
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is database connected; otherwise, <c>false</c>.
        /// </value>
        bool IsDatabaseConnected { get; }


        /// <summary>
        /// Name of the long-term database; it matches the interop member of the same name.
        /// </summary>
        string DatabaseLongTermName { get; }
        /// <summary>
        /// Deletes all records.
        /// </summary>
        /// <param name="excludeManualHotlistEntries">If set to <c>true</c> then manual hotlist entries will be excluded from the configated delete.</param>
        /// <param name="isOffload">if set to <c>true</c> [is offload] offload.</param>
        /// <returns><c>True</c> if all records were deleted and import canceled.</returns>
        bool DeleteAllRecords(bool excludeManualHotlistEntries, bool isOffload);

        /// <summary>
        /// Deletes the old records.
        /// </summary>
        void DeleteOldRecords();

        /// <summary>
        /// Return vehicle in the database with the proper guid.
        /// Returns NULL otherwise
        /// </summary>
        /// <param name="pVehicleId">The vehicle ID.</param>
        /// <returns>the Vehicle object</returns>
        Vehicle ReadVehicle(Guid pVehicleId);

        /// <summary>
        /// pPersistVehicle sets whether the vehicle read here is persisted.
        /// </summary>
        Vehicle ReadVehicle(Guid pVehicleId, bool pPersistVehicle);

        /// <summary>
        /// Reads the vehicle.
        /// </summary>
        /// <param name="pTimeStamp">The time stamp.</param>
        /// <param name="pPlateNumber">The plate number.</param>
        /// <returns></returns>
        Vehicle ReadVehicle(DateTime pTimeStamp, string pPlateNumber);

        /// <summary>
        /// Reads the vehicle locations.
        /// </summary>
        /// <returns></returns>
        List<VehicleLocation> ReadVehicleLocations();

        /// <summary>
        /// Searches for all the vehicles of a specific patroller.
        /// </summary>
        /// <param name="patrollerId">The patroller id.</param>
        /// <param name="forCurrentSession">if set to <c>true</c> will search only vehicle that have been created since the current session began, since the now.</param>
        /// <returns>list of GUIDs of all the vehicles</returns>
        List<Guid> SearchAllVehicles(Guid patrollerId, bool forCurrentSession);

        /// <summary>
        /// Null date bounds or upload flags leave that filter out; forCurrentSession limits to the
        /// current session.
        /// </summary>
        List<Guid> SearchVehicles(Guid patrollerId, bool forCurrentSession, DateTime? minimumDateTime, DateTime? maximumDateTime, bool? uploadedToCloud, bool? tireImagesUploadedToCloud);


        /// <summary>
        /// Return hit in the database with the proper guid.
        /// Returns NULL otherwise
        /// </summary>
        /// <param name="pHitId">id of the hit</param>
        /// <returns>the Hit object</returns>
        Hit ReadHit(Guid pHitId);

        /// <summary>
        /// pPersistHit sets whether the hit read here is persisted.
        /// </summary>
        Hit ReadHit(Guid pHitId, bool pPersistHit);

        /// <summary>
        /// Searches for all hits.
        /// </summary>
        /// <returns></returns>
        List<Guid> SearchAllHits();


        /// <summary>
        /// Check if the current database works with a recent enough version of msde2000. (required for GetMLPI Methods)
        /// </summary>
        /// <returns>true if enough recent, false otherwise</returns>
        bool DatabaseHasSearcheableHits();

        /// <summary>
        /// Return a list of the hits GUID linked with a list of vehicle's GUID.
        /// MCS/NU specific
        /// </summary>
        /// <param name="pVehiclesGuid">the guids of the hits</param>
        /// <returns>a list</returns>
        List<Guid> GetHitsOfVehicles(List<Guid> pVehiclesGuid);

        /// <summary>
        /// Query reads as hits. This method allows the caller to abstract the querying mechanism for manual entries.
        /// </summary>
        /// <param name="reads">the ids of hits passed</param>
        /// <returns></returns>
        List<Guid> ValidReadsAsHitsQuery(List<Guid> reads);

        /// <summary>
        /// Odometry bounds narrow the result on top of the query filter.
        /// </summary>
        List<Guid> QueryTireImages(ITireImagesQuery query, double fromOdometry, double toOdometry);
        /// <summary>
        /// Unlike the interop version, takes a time span instead of explicit dates.
        /// </summary>
        List<long> GetAllCitiesForReadEvidences(TimeSpan timespan);
        /// <summary>
        /// Returns a Guid rather than a bool.
        /// </summary>
        Guid IsVehicleHit(Guid guid);
        

        /// <summary>
        /// Clears only the permit id attribute of the vehicle.
        /// </summary>
        void DeletePermitIdAttribute(Vehicle vehicle);

        /// <summary>
        /// Takes no condition string, unlike the interop version.
        /// </summary>
        List<Guid> SearchHitsByPlateNumber(string plateNumber);

        /// <summary>
        /// These three accessors expose the underlying reader and writer parts.
        /// </summary>
        IManualHotlistEntryReader ManualHotlistEntryReader { get; }

        IUserReader UserReader { get; }

        IUserWriter UserWriter { get; }

        /// <summary>
        /// When true, the database is dropped on dispose.
        /// </summary>
        bool DropDatabaseAtDispose { get; set; }

        /// <summary>
        /// Refreshes the stored current-user data.
        /// </summary>
        void UpdateCurrentUser();

        /// <summary>
        /// Search the information for a vehicle.
        /// </summary>
        /// <param name="vehicleId">GUID of vehicle to read</param>
        /// <param name="getImages">True if desired to get images.</param>
        /// <param name="getHits">True if desired to get hits.</param>
        /// <param name="filterOutCovertHits">True to filter out the covert hits.</param>
        /// <returns>A Vehicle</returns>
        Vehicle ReadVehicleWithImagesAndHits(Guid vehicleId, bool getImages, bool getHits, bool filterOutCovertHits);

        /// <summary>
        /// Looks up a unit by id; the overload with no argument takes no id.
        /// </summary>
        Unit GetUnit(Guid unitId);

        /// <summary>
        /// Takes no id argument.
        /// </summary>
        Unit GetUnit();
        UnitState ReadUnitStateFromVehicleId(Guid vehicleId);

        #region Server only
        /// <summary>
        /// Members from here to the end of the region are server only.
        /// </summary>
        void UpdatePatrollerName(Guid applicationGuid, string newName);

        /// <summary>
        /// Takes no arguments and returns read counts as a table.
        /// </summary>
        DataTable GetReadsCount();

        int GetReadsCount(DateTime from, DateTime to);

        CameraImage ReadVehicleImage(Guid sourceVehicleId, ImagePurposeType purpose);

        /// <summary>
        /// Takes no arguments, unlike the interop version that takes a query string.
        /// </summary>
        int GetAcceptedHitsCount();

        #endregion
        /// <summary>
        /// Writes the unit active period and logs out in one call.
        /// </summary>
        void WriteUnitActivePeriodAndLogOut();
        /// <summary>
        /// Insert tire images to database.
        /// </summary>
        /// <param name="pCameraImages">The camera images.</param>
        /// <returns></returns>
        bool InsertTireImages(IEnumerable<CameraImage> pCameraImages);


        /// <summary>
        /// Tells whether the database is reported as full, separate from EnoughDiskSpace.
        /// </summary>
        bool IsDatabaseFull { get; }
        /// <summary>
        /// Returns an int count for the update.
        /// </summary>
        int UpdateVehicleOdometry(string plateNumber, DateTime timeStamp, double odometry, UnitState unitState);

        /// <summary>
        /// Returns the Guid of the camera record.
        /// </summary>
        Guid WriteCamera(string cameraName, string sourceName, Guid unitId);

        /// <summary>
        /// Looks up a tire image by its id.
        /// </summary>
        CameraImage ReadTireImage(Guid tireImageId);

        /// <summary>
        /// Reads the data sharing rule history.
        /// </summary>
        RulesHistory ReadDataSharingRuleHistory();

        /// <summary>
        /// Writes the rules history as the counterpart of ReadDataSharingRuleHistory.
        /// </summary>
        void WriteDataSharingRuleHistory(RulesHistory rulesHistory);

        /// <summary>
        /// Takes no duration, unlike the interop WriteVehicle.
        /// </summary>
        void WriteVehicle(Vehicle pVehicle);

        /// <summary>
        /// Pass false to clear the uploaded flag.
        /// </summary>
        void MarkTireImagesAsUploadedToCloud(Guid readId, bool isUploaded = true);
        List<Vehicle> GetVehiclesFromIds(IList<Guid> vehicleIds, bool includeCameraImages);
        /// <summary>
        /// Pass false to clear the uploaded flag.
        /// </summary>
        void MarkReadAsUploadedToCloud(Guid readId, bool isUploaded=true);

        /// <summary>
        /// Hours decide how far back reads are loaded.
        /// </summary>
        List<Vehicle> LoadLinkReads(int pHoursToPersistReads);
        List<Vehicle> LoadLongTermLinkReads(int pHoursToPersistReads, string zoneName);
        /// <summary>
        /// Reads older than deleteBeforeDate are discarded during replication.
        /// </summary>
        bool ReplicateDataFromLongTermOvertime(string backupFile, DateTime deleteBeforeDate);
        List<Hit> ReadHitsFromVehicle(Vehicle vehicle, bool getImages);
        /// <summary>
        /// These flags have no defaults here, unlike the interop version.
        /// </summary>
        List<Hit> ReadHitsFromVehicleId(Guid vehicleId, bool getImages, bool filterOutCovertHits);
        List<VehicleInfoStruct> ReadVehiclePlates(DateTime fromDate, DateTime toDate, Guid patrollerId);
        /// <summary>
        /// Keyed by duplicate key and mapped to a time for the window and hit type.
        /// </summary>
        IDictionary<DuplicateHitKey, DateTime> GetHitDuplicateInfos(TimeSpan rangeOfHits, HitType hitType);
        bool HasSharedPermitViolation(string permitId, DateTime fromTimestampLocal);
        /// <summary>
        /// Only vehicles from pDateTimeStart onward are listed.
        /// </summary>
        List<Guid> GetPermitSharingVehicleList(string pPlateNumber, string pPermitId, DateTime pDateTimeStart);
        
        /// <summary>
        /// Update vehicle already in the database.
        /// </summary>
        /// <param name="pVehicle">The vehicle object</param>
        void UpdateVehicleAttributes(Vehicle pVehicle);
        /// <summary>
        /// Client only.
        /// Replace both hotlist hit and read, and update vehicle and camera image.
        /// </summary>
        /// <param name="remoteVehicle">new vehicle</param>
        /// <param name="oldVehicleId">old vehicle id</param>
        void ReplaceVehicle(Vehicle remoteVehicle, Guid oldVehicleId);

        /// <summary>
        /// Overrides the reads retention time for the remainder of this session.
        /// </summary>
        /// <param name="retentionDuration">Duration for which reads will be persisted</param>
        void OverrideReadsRetentionTime(TimeSpan retentionDuration);

        /// <summary>
        /// What the settings units read from this database are used for.
        /// </summary>
        UsageFlags UsageFlags { get; }

        /// <summary>
        /// The binary XML of the patroller configuration stored in the database.
        /// </summary>
        byte[] ConfigurationBinary { get; }

        /// <summary>
        /// The user login of the current session; null when no user is logged in.
        /// </summary>
        UserLogin SessionInfo { get; }
    }
}
