using Lantedor.QualaZo.Common.Communication;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Common.Facades;
using Lantedor.QualaZo.Common.Identity;
using Lantedor.QualaZo.Common.Imaging;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Services.GeneratedProxy;
using Lantedor.QualaZo.Common.Interfaces.Identity;
using Lantedor.QualaZo.Common.Security.Permissions;
using System;
using System.Collections.Generic;
using System.Data;
using CameraOrientationType = Lantedor.QualaZo.Common.Enumerations.CameraOrientationType;
using Hit = Lantedor.QualaZo.Common.Entities.Hit;
using HitType = Lantedor.QualaZo.Common.Entities.HitType;

namespace Lantedor.QualaZo.Common.Data
{
    /// <summary>Database engine for navigating, reading and writing from the database.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    public interface IDatabaseInterop : IUserWriter, IManualHotlistEntryReader, IUserReader, IDisposable
    {
        /// <summary>
        /// Name of the separate database used for long-term overtime data.
        /// </summary>
        string DatabaseLongTermName { get; }

        /// <summary>
        /// Determines whether the database exists.
        /// </summary>
        /// <returns><c>True</c> if the database exists, <c>False</c> otherwise.</returns>
        bool ExistsDatabase();

        /// <summary>Drop the database from the server. Do not mark this database as dropped at dispose.
        /// </summary>
        void DropDatabase();

        /// <summary>
        /// Passing true for excludeManualHotlistEntries keeps manual hotlist entries while
        /// everything else is removed.
        /// </summary>
        void DeleteAllRecords(bool excludeManualHotlistEntries, bool isOffload);

        /// <summary>
        /// The default argument is DateTime.MinValue, so callers that omit it pass the earliest
        /// possible date.
        /// </summary>
        void DeleteOldTireImages(DateTime dayOfLongTermOvertime = new DateTime());

        /// <summary>
        /// Hits and other items each get their own cutoff, so hits can be kept longer than reads.
        /// </summary>
        void DeleteOldRecords(DateTime hitMaximumDateTime, DateTime otherItemsMaximumDateTime);

        /// <summary>
        /// Deletes expired manual hotlist entries.
        /// </summary>
        void DeleteOldManualHotlistEntries();


        /// <summary>
        /// Deletes the manual hotlist entry from the database.
        /// </summary>
        /// <param name="manualHotlistEntry">The manual hotlist entry.</param>
        void DeleteManualHotlistEntry(ManualHotlistEntry manualHotlistEntry);

        /// <summary>
        /// Copies vehicles of the named zone into the named database for long-term overtime.
        /// </summary>
        void BackupVehiclesForLongTermOvertime(string zoneName, string databaseName);

        /// <summary>
        /// Loads the backup file and discards data dated before deleteBeforeDate; the result tells
        /// whether it succeeded.
        /// </summary>
        bool ReplicateDataFromLongTermOvertime(string backupFile, DateTime deleteBeforeDate);
        List<Guid> GetPermitSharingVehicleList(string plateNumber, string permitId, DateTime dateTimeStart);
        /// <summary>
        /// Returns a Guid rather than a bool; the meaning of the value for a vehicle that is not a
        /// hit is not shown.
        /// </summary>
        Guid IsVehicleHit(Guid pVehicleGuid);

        /// <summary>
        /// Gets or sets a value indicating whether the database connection is alive.
        /// </summary>
        bool IsDatabaseConnected { get; set; }

        /// <summary>The exception encounted during the last database operation
        /// </summary>
        DatabaseNotAvailableException DatabaseException { get; }

        /// <summary>
        /// Returns an int count for the update on the read matched by plate number and timestamp.
        /// </summary>
        int UpdateVehicleOdometry(string plateNumber, DateTime timeStamp, double odometry, UnitState unitState);

        /// <summary>
        /// Takes read ids and returns the ids that qualify as hits.
        /// </summary>
        List<Guid> ValidReadsAsHitsQuery(List<Guid> reads);

        /// <summary>
        /// The odometry bounds limit the tire images returned, on top of the filter in the query.
        /// </summary>
        List<Guid> QueryTireImages(ITireImagesQuery query, double fromOdometry, double toOdometry);

        /// <summary>
        /// Raised with row arguments each time a vehicle location row is added.
        /// </summary>
        event RowBoundHandler VehicleLocationRowsAdded; //< A new row was added for a vehicle

        /// <summary>Raised once per database lifetime when it is full.
        /// </summary>
        event EventHandler<DatabaseFullEventArgs> DatabaseFull;

        /// <summary>Raised everytime the size of the database is checked and it is above the threshold
        /// </summary>
        event EventHandler<DiskOccupancyEventArgs> DatabaseDiskOccupancy;

        /// <summary>Raised everytime the size of the database is checked and it is above the threshold
        /// </summary>
        event EventHandler<DiskOccupancyEventArgs> OffloadDiskOccupancy;

        /// <summary>
        /// Returns full Unit entities, whereas GetAllUnits returns PatrollerInfo summaries.
        /// </summary>
        List<Unit> ReadAllUnits();

        /// <summary>
        /// Get the associated privileges of an access level type
        /// </summary>
        /// <param name="accessLevelType">The access level type.</param>
        /// <returns></returns>
        Dictionary<PrivilegeType, int> GetPrivilegesFromAccessLevelType(AccessLevelType accessLevelType);

        /// <summary>
        /// Call it before relying on newer schema features.
        /// </summary>
        DatabaseVersion GetDatabaseVersion();
        /// <summary>
        /// Finds a read by its timestamp and plate number instead of by id.
        /// </summary>
        Vehicle ReadVehicle(DateTime timeStamp, string plateNumber);
        /// <summary>
        /// The int argument sets how many hours back reads are loaded for linking.
        /// </summary>
        List<Vehicle> LoadLinkReads(int hoursToPersistReads);
        /// <summary>
        /// Same as LoadLinkReads but limited to one long-term overtime zone.
        /// </summary>
        List<Vehicle> LoadLongTermLinkReads(int hoursToPersistReads, string zoneName);
        /// <summary>
        /// Stores the image under the given purpose, linked to the given vehicle.
        /// </summary>
        void WriteCameraImage(CameraImage cameraImage, ImagePurposeType imagePurpose, Vehicle vehicle);
        void UpdateCameraImage(CameraImage cameraImage);
        CameraImage ReadTireImage(Guid tireImageId);
        void WriteCameraTireImages(IEnumerable<CameraImage> cameraImages);
        /// <summary>
        /// Removes every tire image row at once, not just old ones.
        /// </summary>
        void TruncateTireImageTable();
        /// <summary>
        /// Returns the Guid of the written camera record.
        /// </summary>
        Guid WriteCamera(string cameraName, string sourceName, Guid unitId);
        void WriteHit(Hit pHit);
        void WriteManualHotlistEntry(ManualHotlistEntry pManualHotlistEntry);
        void WriteUnitState(UnitState pUnitState);
        void WriteUnit(Unit pUnit);
        void UpdateUnit(Unit unit);
        void WriteUnitActivePeriod(UnitActivePeriod pUnitActivePeriod);
        void WriteUserLogin(UserLogin pUserLogin);
        /// <summary>
        /// The duration is passed along with the vehicle when it is written.
        /// </summary>
        void WriteVehicle(Vehicle pVehicle, TimeSpan duration);
        void UpdateVehicleAttributes(Vehicle pVehicle);
        void DeletePermitIdAttribute(Vehicle pVehicle);
        /// <summary>
        /// Pass false to clear the uploaded flag so the read is sent again.
        /// </summary>
        void MarkReadAsUploadedToCloud(Guid readId, bool isUploaded = true);
        /// <summary>
        /// Pass false to clear the flag so the tire images are sent again.
        /// </summary>
        void MarkTireImagesAsUploadedToCloud(Guid readId, bool isUploaded = true);
        UnitState ReadUnitState(Guid pUnitStateId);
        UnitState ReadUnitStateFromVehicleId(Guid vehicleId);
        List<Guid> SearchUnitStates();

        /// <summary>
        /// The condition string is passed through and narrows the plate search.
        /// </summary>
        List<Guid> SearchHitsByPlateNumber(string plateNumber, string condition);
        Hit ReadHit(Guid pHitId);
        List<Guid> SearchAllHits();
        List<Guid> SearchHitsByDate(DateTime fromDate, DateTime toDate);
        List<Guid> SearchHitsByVehicleIDs(List<Guid> vehicleIds);
        /// <summary>
        /// Null dates leave that end of the range open.
        /// </summary>
        List<Guid> SearchHitsByDateAndCovertType(string condition, DateTime? fromDate, DateTime? toDate);
        /// <summary>
        /// Maps hit id to plate for the lastX most recent hits.
        /// </summary>
        Dictionary<Guid, string> ReadLastXHitsPlateAndGuid(int lastX);

        /// <summary>
        /// Keyed by duplicate key and mapped to a time, over the given window and hit type.
        /// </summary>
        IDictionary<DuplicateHitKey, DateTime> GetHitDuplicateInfos(TimeSpan rangeOfHits, HitType hitType);
        List<Hit> ReadHitsFromVehicle(Vehicle vehicle, bool getImages);
        /// <summary>
        /// By default images are loaded and covert hits are kept.
        /// </summary>
        List<Hit> ReadHitsFromVehicleId(Guid vehicleId, bool getImages = true, bool filterOutCovertHits = false);
        UserLogin ReadUserLogin(Guid pUserLoginId);
        List<Guid> SearchAllUserLogins();
        Vehicle ReadVehicle(Guid pVehicleId);
        Vehicle ReadVehicle(Guid pVehicleId, bool pReadCameraImages);
        List<VehicleLocation> ReadVehicleLocations(DateTime fromDate, DateTime toDate);
        List<VehicleLocation> ReadVehicleLocationsByZone(DateTime fromDate, DateTime toDate, string zoneName);
        List<VehicleInfoStruct> ReadVehiclePlates(DateTime fromDate, DateTime toDate, Guid patrollerId);
        List<Guid> SearchVehiclesByDate(DateTime fromDate, DateTime toDate, Guid patrollerId);
        /// <summary>
        /// A null upload flag leaves that flag out of the filter; userLoginIds narrows results to
        /// those logins.
        /// </summary>
        List<Guid> SearchVehiclesByDateUserAndUpload(DateTime fromDate, DateTime toDate, Guid patrollerId, Guid[] userLoginIds, bool? uploadedToCloud, bool? tireImagesUploadedToCloud);
        List<Guid> SearchVehiclesByDateAndZone(DateTime fromDate, DateTime toDate, Guid patrollerId, string zoneName);


        IEnumerable<PatrollerInfo> GetAllUnits();
        /// <summary>
        /// A null lastOffload leaves the start of the range open.
        /// </summary>
        IEnumerable<LicensePlateManagement.Common.Entities.UserLoginData> GetAllUserActivity(Guid patrollerId, DateTime? lastOffload);

        IEnumerable<HitData> GetAllHits(Guid patrollerId, DateTime? lastOffload);
        /// <summary>
        /// orphanReads defaults to true; includeImages sets whether image data comes with each
        /// read.
        /// </summary>
        IEnumerable<PatrollerReadData> GetReads(Guid patrollerId, DateTime? lastOffload, bool includeImages, bool orphanReads=true);
        IEnumerable<PositionData> GetOrphanPositions(Guid patrollerId, DateTime? lastOffload);
        DateTime? GetLastOffloadTime();
        void UpdateLastOffloadTime(DateTime newLastOffloadTime);

        /// <summary>
        /// Gives three counts through out parameters without loading the data itself.
        /// </summary>
        void GetContentOfNextOffload(out int readsCount, out int hitsCount, out int positionsCount);


        #region Server only
        /// <summary>
        /// Members from here to the end of the region are server only.
        /// </summary>
        void UpdatePatrollerName(Guid applicationGuid, string newName);
        DataTable GetReadCountBetween(DateTime from, DateTime to);
        /// <summary>
        /// The second pair of dates gives the overtime range alongside the read range.
        /// </summary>
        DataTable GetReadCountBetween(DateTime from, DateTime to, DateTime overtimeFrom, DateTime overtimeTo);
        int GetReadsCount(DateTime from, DateTime to);
        CameraImage ReadVehicleImage(Guid sourceVehicleId, ImagePurposeType purpose);
        /// <summary>
        /// The caller provides the query text used for the count.
        /// </summary>
        int GetAcceptedHitsCount(string query);
        void DeleteHitByGuid(Guid hitId);
        void DeleteReadByGuid(Guid readId);
        /// <summary>
        /// Read counts come per camera orientation; hits and manual reads are single totals.
        /// </summary>
        void GetReadHitCount(IUserProvider userProvider, out Dictionary<CameraOrientationType, int> oCameraOrientationReadCount, out int oHitCount, out int oManualReadCount);

        /// <summary>
        /// Gets the MLPI reads which can definitely be removed
        /// </summary>
        List<Guid> GetDeletableMlpiReads(Guid zoneId, Guid rowId);

        /// <summary>
        /// Gets the mlpi zones that have reads.
        /// </summary>
        /// <returns></returns>
        Dictionary<KeyValuePair<Guid, Guid>, int> GetReadCountPerMlpiZone();


        /// <summary>
        /// Checks existence without loading the read.
        /// </summary>
        bool ReadExists(Guid readId);
        #endregion


        /// <summary>
        /// Tells whether the named long-term overtime zone holds any reads.
        /// </summary>
        bool IsContainingLtoReads(string ltoZoneName);

        /// <summary>
        /// Looks only from fromTimestampLocal onward, given in local time.
        /// </summary>
        bool HasSharedPermitViolation(string permitId, DateTime fromTimestampLocal);
        RulesHistory ReadDataSharingRuleHistory();
        void WriteDataSharingRuleHistory(RulesHistory rulesHistory);
        List<Vehicle> GetVehiclesFromIds(IList<Guid> vehicleIds, bool includeCameraImages);
        /// <summary>
        /// Replaces the read with id oldReadId by pVehicle; duration is passed as in WriteVehicle.
        /// </summary>
        void ReplaceVehicle(Vehicle pVehicle, Guid oldReadId, TimeSpan duration);

        /// <summary>
        /// Reads the patroller configuration stored in the database; an empty configuration when
        /// none is stored.
        /// </summary>
        PatrollerConfigurationXml GetConfiguration();

        /// <summary>
        /// The Security Center password stored when the patroller was paired; null when it is not
        /// paired.
        /// </summary>
        string GetSecuritycenterPassword();

        /// <summary>
        /// Returns long identifiers of the cities that have read evidence between the two dates.
        /// </summary>
        List<long> GetAllCitiesForReadEvidences(DateTime from, DateTime to);
    }
}
