/*
 * Holds the names of database stored procedures as compile-time string constants, so data-layer
 * code can refer to a procedure through a member of this static class instead of repeating its
 * text. The class has no state and no methods; each constant is only ever read. Every value begins
 * with DEBUG_OE_, and many end in _Read or _Write, though several entries carry neither suffix.
 * Because the members are const, the C# compiler copies each value into any code that references
 * it, so an assembly compiled against an older value keeps that older text until it is rebuilt.
 */
namespace Lantedor.QualaZo.Data.Configuration
{
    /// <summary>
    /// Database commands are string that represents stored-procedures to execute in the
    /// database.
    /// 
    /// One key point here is that the stored-procedure in the database need to be identical, so the 
    /// Server and the Passport must match.
    /// </summary>
    internal static class DatabaseCommands
    {
        #region Commands

        /// <summary>
        /// Only the string value reaches the database, and member names here do not always match
        /// it: this Reads member holds the BackupDBForLongTermOvertime procedure name.
        /// </summary>
        internal const string BackupReadsForLongTermOvertime = "DEBUG_OE_BackupDBForLongTermOvertime";
        internal const string CheckReadExistenceCommand = "DEBUG_OE_CheckReadsExistence";
		internal const string DeleteHitByGuidCommand = "DEBUG_OE_DeleteHitByGuid";
		internal const string DeleteReadByGuidCommand = "DEBUG_OE_DeleteReadByGuid";
        internal const string DeleteRecordsCommand = "DEBUG_OE_DeleteRecords";
        /// <summary>
        /// Both user deletes end in _Write, while the hit and read deletes above carry no suffix,
        /// so the suffix cannot be used to tell which procedures change data.
        /// </summary>
        internal const string DeleteUserByGuidCommand = "DEBUG_OE_DeleteUserByGuid_Write";
		internal const string DeleteUserCommand = "DEBUG_OE_DeleteUser_Write";
        internal const string GetAllSettings = "DEBUG_OE_GetAllXmlSettings";
        /// <summary>
        /// The value spells Deleteable while the member spells Deletable; the text is sent exactly
        /// as written, so changing its spelling to match the member changes which procedure is
        /// looked up.
        /// </summary>
        internal const string GetDeletableMlpiReads = "DEBUG_OE_GetDeleteableMlpiReads";
        /// <summary>
        /// Despite the Empty in the member name, the value is the GetRead_UnitState_IDs procedure;
        /// trace callers by the value.
        /// </summary>
        internal const string GetEmptyReadInfoCommand = "DEBUG_OE_GetRead_UnitState_IDs";
		internal const string GetHitIDsFromReadIDs = "DEBUG_OE_GetHitIDsFromReadIDs_Read";
		internal const string GetLastReadAtPositionExceptSpecifiedRead = "DEBUG_OE_GetLastReadAtPositionExceptSpecifiedRead";
		internal const string GetLastXReadsPlateAndGuid = "DEBUG_OE_GetLastXReadsPlateAndGuid";
        /// <summary>
        /// The long-term overtime lookup is a separate procedure from the plain linked-reads one
        /// that follows, not a flag passed to it.
        /// </summary>
        internal const string GetLinkedLongTermReadsFromLastNHoursCommand = "DEBUG_OE_GetLinkedLongTermOvertimeReadsFromLastNHours_Read";
        internal const string GetLinkedReadsFromLastNHoursCommand = "DEBUG_OE_GetLinkedReadsFromLastNHours_Read";
		internal const string GetReadBeforeDateTimeCommand = "DEBUG_OE_GetReadBeforeDateTime";
		internal const string GetReadCountPerZone = "DEBUG_OE_GetReadCountPerZone";
        internal const string GetReadFromTimeStampAndPlateNumber = "DEBUG_OE_GetReadByTimeStampAndPlateNumber";
		internal const string GetReadHitCount = "DEBUG_OE_GetReadHitCount";
        internal const string GetReadInfoCommand = "DEBUG_OE_GetReadInfo";
		internal const string GetReadLocationsByDateAndMap = "DEBUG_OE_GetReadLocationsPerDateAndMap_Read";
        internal const string GetReadLocationsByDateAndMapAndZone = "DEBUG_OE_GetReadLocationsPerDateAndMapAndZone_Read";
		internal const string GetReadPlatesCommand = "DEBUG_OE_GetReadPlates_Read";
        /// <summary>
        /// The map, table or unit-state variant and its Guid counterpart are distinct procedures,
        /// as are GetReads and GetReadsGuid.
        /// </summary>
        internal const string GetReadsByMapOrTableOrUnitStateCommand = "DEBUG_OE_GetReadsByMapOrTableOrUnitState_Read";
        internal const string GetReadsCommand = "DEBUG_OE_GetReads_Read";
        internal const string GetReadsGuidByMapOrTableOrUnitStateCommand = "DEBUG_OE_GetReadsGuidByMapOrTableOrUnitState_Read";
        internal const string GetReadsGuidCommand = "DEBUG_OE_GetReadsGuid_Read";
        internal const string GetReadsProtectedCommand = "DEBUG_OE_GetReadsProtected_Read";
        /// <summary>
        /// The report members pair a Get prefix with procedure names that begin with Report and
        /// carry no _Read suffix.
        /// </summary>
        internal const string GetReportHitsPerHourPerCamera = "DEBUG_OE_ReportPlateHitsPerHourPerCamera";
        internal const string GetReportPermitZoneCountByDate = "DEBUG_OE_ReportPermitZoneCountByDate";
        internal const string GetReportPermitZoneCountByZone = "DEBUG_OE_ReportPermitZoneCountByZone";
        internal const string GetReportPermitZoneCountDetail = "DEBUG_OE_ReportPermitZoneCountDetail";
        internal const string GetReportReadsPerHourPerCamera = "DEBUG_OE_ReportPlateReadsPerHourPerCamera";
        internal const string GetReportReadStats = "DEBUG_OE_ReportReadStats";
        /// <summary>
        /// The member says PerDay, but the value is the ReportUserLoginsPerMonth procedure.
        /// </summary>
        internal const string GetReportsLoginRecordsPerDay = "DEBUG_OE_ReportUserLoginsPerMonth";
        internal const string GetReportsPermitsZoneCounts = "DEBUG_OE_ReportPermitsZoneCounting";
        internal const string GetReportsReadHitsPerDay = "DEBUG_OE_ReportsHitsPerDay";
        internal const string GetReportsReadPlatesPerHour = "DEBUG_OE_ReportPlateReadsPerHour";
		internal const string GetReportsReadsPerUnit = "DEBUG_OE_ReportReadsPerUnit";
        internal const string GetReportsShiftPerHour = "DEBUG_OE_ReportShiftsPerHour";
        internal const string GetReportsUsagePerDay = "DEBUG_OE_ReportUsagePerDay";
        /// <summary>
        /// The two setting members hold differently stemmed values: GetXmlSettings here and
        /// UpdateSettings, without Xml, for UpdateXmlSetting.
        /// </summary>
        internal const string GetXmlSetting = "DEBUG_OE_GetXmlSettings";
        /// <summary>
        /// The value reverses the member's word order, naming ReadIsHit.
        /// </summary>
        internal const string IsReadAHit = "DEBUG_OE_ReadIsHit";
        /// <summary>
        /// None of the three maintenance values has a suffix, which confirms that _Read or _Write
        /// cannot be relied on to classify a procedure.
        /// </summary>
        internal const string MaintenanceReadDbSizeMb = "DEBUG_OE_MaintenanceReadDbSizeMb";
        internal const string MaintenanceReadAvailableBytes = "DEBUG_OE_MaintenanceReadAvailableBytes";
        internal const string MaintenanceReadMaxDbSizeMb = "DEBUG_OE_MaintenanceReadMaxDbSizeMb";
        /// <summary>
        /// ReadAllDatabaseInfo and ReadLatestDatabaseInfo both end in _Read, and WriteDatabaseInfo
        /// is the matching _Write entry.
        /// </summary>
        internal const string ReadAllDatabaseInfo = "DEBUG_OE_GetAllDatabaseInfo_Read";
        internal const string ReadAttributesByHotlistOrReadOrUserCommand = "DEBUG_OE_GetAttributesByHotListOrUserOrRead_Read";
		internal const string ReadCamerasCommand = "DEBUG_OE_GetCameras_Read";
		internal const string ReadHitColorCommand = "DEBUG_OE_GetHitColorAndMultipleInfoFromReadID";
		internal const string ReadHitsCommand = "DEBUG_OE_GetHits_Read";
		internal const string ReadHitsGuidCommand = "DEBUG_OE_GetHitsGuid_Read";
        internal const string ReadHotlistCategoriesCommand = "DEBUG_OE_GetHotlistCategories_Read";
        internal const string ReadImagesCommand = "DEBUG_OE_GetImagesRead";
		internal const string ReadLastXHitsPlateAndGuid = "DEBUG_OE_GetLastXHitsPlateAndGuid";
        internal const string ReadLatestDatabaseInfo = "DEBUG_OE_GetLatestDatabaseInfo_Read";
		internal const string ReadManualHotlistEntriesCommand = "DEBUG_OE_GetManualHotlistEntries_Read";
		internal const string ReadManualHotlistEntriesGuidCommand = "DEBUG_OE_GetManualHotlistEntriesGuid_Read";
        internal const string ReadMetadata = "DEBUG_OE_GetMetadata";
        internal const string ReadReadTypes = "DEBUG_OE_GetReadTypes";
		internal const string ReadTireImagesCommand = "DEBUG_OE_GetTireImagesRead";
        internal const string ReadUnitActivePeriodsCommand = "DEBUG_OE_GetUnitActivePeriods_Read";
		internal const string ReadUnitStatesCommand = "DEBUG_OE_GetUnitStates_Read";
		internal const string ReadUnitStatesGuidCommand = "DEBUG_OE_GetUnitStatesGuid_Read";
		internal const string ReadUserLoginsCommand = "DEBUG_OE_GetUserLogins_Read";
        internal const string ReadUserLoginsGuidCommand = "DEBUG_OE_GetUserLoginsGuid_Read";
        internal const string ReadUsersCommand = "DEBUG_OE_GetUsers_Read";
        internal const string ReadUsersGuidCommand = "DEBUG_OE_GetUsersGuid_Read";
        /// <summary>
        /// The member says Database while the value says Data; the value is the name that is sent.
        /// </summary>
        internal const string ReplicateDatabaseForLongTermOvertimeCommand = "DEBUG_OE_ReplicateDataFromLongTermOvertime";
        internal const string ScanUnprocessedHitsCommand = "DEBUG_OE_ScanUnprocessedHits";
		internal const string ScanUnprocessedReadsCommand = "DEBUG_OE_ScanUnprocessedReads";
        /// <summary>
        /// Only the tire image table has a truncate entry among these names; the other removals go
        /// through Delete procedures.
        /// </summary>
        internal const string TruncateTireImageTableCommand = "DEBUG_OE_TruncateTireImagesTable";
        internal const string UpdateHitAttributeCommand = "DEBUG_OE_UpdateHitAttributes";
		internal const string UpdateHitFlagAttributeCommand = "DEBUG_OE_UpdateHitFlagAttribute";
		internal const string UpdateReadAttributeCommand = "DEBUG_OE_UpdateReadAttributes";
        /// <summary>
        /// The member name is general, but the value is the narrower
        /// UpdateReadProtectedAttribute_Write procedure.
        /// </summary>
        internal const string UpdateReadCommand = "DEBUG_OE_UpdateReadProtectedAttribute_Write";
		internal const string UpdateReadFlagAttributeCommand = "DEBUG_OE_UpdateReadFlagAttribute";
		internal const string UpdateReadOdometryCommand = "DEBUG_OE_UpdateReadOdometry";
		internal const string UpdateReadPlateCommand = "DEBUG_OE_UpdateReadPlate_Write";
		internal const string UpdateReadUnitStateCommand = "DEBUG_OE_UpdateReadUnitState";
        /// <summary>
        /// These two Mark members sit out of alphabetical order among the Update members;
        /// declaration order has no effect on any value.
        /// </summary>
        internal const string MarkReadAsUploaded = "DEBUG_OE_MarkReadAsUploaded";
        internal const string MarkTireImagesAsUploaded = "DEBUG_OE_MarkTireImagesAsUploaded";
        internal const string UpdateUserCommand = "DEBUG_OE_UpdateUser_Write";
        internal const string UpdateXmlSetting = "DEBUG_OE_UpdateSettings";
        internal const string WriteAttributeCommand = "DEBUG_OE_CreateAttribute_Write";
        internal const string WriteCameraCommand = "DEBUG_OE_CreateCamera_Write";
        internal const string WriteDatabaseInfo = "DEBUG_OE_CreateDatabaseInfo_Write";
        internal const string WriteEntityAttributeCommand = "DEBUG_OE_CreateEntityAttribute_Write";
		/// <summary>
		/// The value is CreateOrUpdateHit_Write, so this one name covers both creating and updating
		/// a hit.
		/// </summary>
		internal const string WriteHitCommand = "DEBUG_OE_CreateOrUpdateHit_Write";
		internal const string WriteImageCommand = "DEBUG_OE_CreateImage_Write";
        /// <summary>
        /// This update entry sits among the Write members, but its value updates an image rather
        /// than creating one.
        /// </summary>
        internal const string UpdateImageCommand = "DEBUG_OE_UpdateImage_Write";
        internal const string WriteLinkCommand = "DEBUG_OE_CreateLink_Write";
		/// <summary>
		/// The value starts with Live rather than Create and names a separate one-per-unit
		/// procedure, distinct from WriteUnitStateCommand.
		/// </summary>
		internal const string WriteLiveUnitStateCommand = "DEBUG_OE_LiveCreateUnitStateOnePerUnit_Write";
        internal const string WriteManualHotlistEntryCommand = "DEBUG_OE_CreateManualHotlistEntry_Write";
		/// <summary>
		/// Despite Camera in its name, the value is the CreateOrUpdateUnitState_Write procedure,
		/// while WriteCameraCommand holds CreateCamera_Write; choose between them by value.
		/// </summary>
		internal const string WriteOrUpdateCameraCommand = "DEBUG_OE_CreateOrUpdateUnitState_Write";
		internal const string WriteReadCommand = "DEBUG_OE_CreateRead_Write";
		internal const string WriteTireImageCommand = "DEBUG_OE_CreateTireImage_Write";
        internal const string WriteUnitActivePeriodCommand = "DEBUG_OE_CreateUnitActivePeriod_Write";
        internal const string WriteUnitStateCommand = "DEBUG_OE_CreateUnitState_Write";
        internal const string WriteUserCommand = "DEBUG_OE_CreateUser_Write";
        internal const string WriteUserLoginCommand = "DEBUG_OE_CreateUserLogin_Write";
        /// <summary>
        /// WriteVehicleLinkCommand and WriteLinkCommand hold two separate procedure names, so a
        /// caller reaches a different procedure depending on which member it references.
        /// </summary>
        internal const string WriteVehicleLinkCommand = "DEBUG_OE_CreateVehicleLink_Write";

        #endregion Commands
    }
}
