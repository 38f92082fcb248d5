namespace Lantedor.QualaZo.Patroller.Core.Configuration
{
    /// <summary>
    /// Lists the name of settings (stored in the ConfigurationManager).
    /// </summary>
    public static class OptionNames
    {
        /// <summary>
        /// Options in the [Advanced] section.
        /// </summary>
        public static class Advanced
        {
            /// <summary>
            /// Extra black border on the right of the screen to hide the SecurityCenter widgets.
            /// </summary>
            public const string FullscreenOffsetBox = "FullscreenOffsetBox";
        }

        /// <summary>
        /// Options in the [Cameras] section.
        /// </summary>
        public static class Cameras
        {
            /// <summary>
            /// Address of camera 1.
            /// </summary>
            public const string Camera1CamAddress = "Camera1CamAddress";
            /// <summary>
            /// Startup options of the camera 1.
            /// </summary>
            public const string Camera1CamInit = "Camera1CamInit";
            /// <summary>
            /// Password to use for connection on camera 1.
            /// </summary>
            public const string Camera1CamPwd = "Camera1CamPwd";
            /// <summary>
            /// User name to use for connection on camera 1.
            /// </summary>
            public const string Camera1CamUser = "Camera1CamUser";
            /// <summary>
            /// Backend type of camera 1.
            /// </summary>
            public const string Camera1Type = "Camera1Type";

            /// <summary>
            /// Address of camera 2.
            /// </summary>
            public const string Camera2CamAddress = "Camera2CamAddress";
            /// <summary>
            /// Startup options of the camera 2.
            /// </summary>
            public const string Camera2CamInit = "Camera2CamInit";
            /// <summary>
            /// Password to use for connection on camera 2.
            /// </summary>
            public const string Camera2CamPwd = "Camera2CamPwd";
            /// <summary>
            /// User name to use for connection on camera 2.
            /// </summary>
            public const string Camera2CamUser = "Camera2CamUser";
            /// <summary>
            /// Backend type of camera 2.
            /// </summary>
            public const string Camera2Type = "Camera2Type";

            /// <summary>
            /// Address of camera 3.
            /// </summary>
            public const string Camera3CamAddress = "Camera3CamAddress";
            /// <summary>
            /// Startup options of the camera 3.
            /// </summary>
            public const string Camera3CamInit = "Camera3CamInit";
            /// <summary>
            /// Password to use for connection on camera 3.
            /// </summary>
            public const string Camera3CamPwd = "Camera3CamPwd";
            /// <summary>
            /// User name to use for connection on camera 3.
            /// </summary>
            public const string Camera3CamUser = "Camera3CamUser";
            /// <summary>
            /// Backend type of camera 3.
            /// </summary>
            public const string Camera3Type = "Camera3Type";

            /// <summary>
            /// Address of camera 4.
            /// </summary>
            public const string Camera4CamAddress = "Camera4CamAddress";
            /// <summary>
            /// Startup options of the camera 4.
            /// </summary>
            public const string Camera4CamInit = "Camera4CamInit";
            /// <summary>
            /// Password to use for connection on camera 4.
            /// </summary>
            public const string Camera4CamPwd = "Camera4CamPwd";
            /// <summary>
            /// User name to use for connection on camera 4.
            /// </summary>
            public const string Camera4CamUser = "Camera4CamUser";
            /// <summary>
            /// Backend type of camera 4.
            /// </summary>
            public const string Camera4Type = "Camera4Type";

            /// <summary>
            /// Section that contains all the camera connection data.
            /// </summary>
            public const string CameraConnections = "Cameras";
            /// <summary>
            /// How long the shutter of the iCLASS remains open when capturing an image.
            /// </summary>
            public const string Exposure = "Exposure";
            /// <summary>
            /// Camera used when Capture Sequence is FrontLeft
            /// </summary>
            public const string FrontLeftCameraCaptureSequence = "FrontLeftCameraCaptureSequence";
            /// <summary>
            /// Camera used when Capture Sequence is FrontRight
            /// </summary>
            public const string FrontRightCameraCaptureSequence = "FrontRightCameraCaptureSequence";
            /// <summary>
            /// Indicate if the engine is supended.
            /// </summary>
            public const string IsSuspended = "IsSuspended";
            /// <summary>
            /// Lower threshold under which reads are ignored.
            /// </summary>
            public const string MinimumConfidenceScore = "MinimumConfidenceScore";
            /// <summary>
            /// Whether the Read Fusion feature is enabled or not.
            /// </summary>
            public const string ReadFusionEnabled = "ReadFusionEnabled";
            /// <summary>
            /// Camera used when Capture Sequence is RearLeft
            /// </summary>
            public const string RearLeftCameraCaptureSequence = "RearLeftCameraCaptureSequence";
            /// <summary>
            /// Camera used when Capture Sequence is RearRight
            /// </summary>
            public const string RearRightCameraCaptureSequence = "RearRightCameraCaptureSequence";
            /// <summary>
            /// Port used by the iCLASS to listen to broadcast messages.
            /// </summary>
            public const string SharpDiscoveryPort = "SharpDiscoveryPort";

            /// <summary>
            /// Color of the clock overlay
            /// </summary>
            public const string TimeOverlayColor = "TimeOverlayColor";
            /// <summary>
            /// Format of the clock overlay
            /// </summary>
            public const string TimeOverlayFormat = "TimeOverlayFormat";
            /// <summary>
            /// Whether the time overlay is on or not
            /// </summary>
            public const string TimeOverlayIsActive = "TimeOverlayIsActive";
            /// <summary>
            /// Position of the clock overlay
            /// </summary>
            public const string TimeOverlayPosition = "TimeOverlayPosition";
            /// <summary>
            /// Size of the clock overlay
            /// </summary>
            public const string TimeOverlaySize = "TimeOverlaySize";

            /// <summary>
            /// Indicate whether or not to use additional context images
            /// </summary>
            public const string UseAdditionalContextImages = "UseAdditionalContextImages";
            /// <summary>
            /// If true, external camera A is considered as connected and is added to the capture manager
            /// </summary>
            public const string UseExternalCameraA = "UseExternalCameraA";
            /// <summary>
            /// If true, external camera B is considered as connected and is added to the capture manager
            /// </summary>
            public const string UseExternalCameraB = "UseExternalCameraB";
            /// <summary>
            /// If true, external camera C is considered as connected and is added to the capture manager
            /// </summary>
            public const string UseExternalCameraC = "UseExternalCameraC";
            /// <summary>
            /// If true, external camera D is considered as connected and is added to the capture manager
            /// </summary>
            public const string UseExternalCameraD = "UseExternalCameraD";
            /// <summary>
            /// Indicate if the LPR analytics should be displayed in ScyLite
            /// </summary>
            public const string VisibleAnalytics = "VisibleAnalytics";
        }

        /// <summary>
        /// Options in the [Context] section.
        /// </summary>
        public static class Context
        {
            /// <summary>
            /// The name of the context that was internally saved by the last user.
            /// </summary>
            public const string SelectedContext = "SelectedContext";
        }

        /// <summary>
        /// Options in the [CurbSense] section.
        /// </summary>
        public static class CurbSense
        {
            /// <summary>
            /// The Curb Sense endpoint (which allows for CS authentication).
            /// </summary>
            public const string PatrollerGatewayEndpoint = "PatrollerGatewayEndpoint";
            /// <summary>
            /// The id of the region to which the Patroller belongs to in Curb Sense.
            /// </summary>
            public const string RegionId = "RegionId";
            /// <summary>
            /// The name of the region to which the Patroller belongs to in Curb Sense.
            /// </summary>
            public const string RegionName = "RegionName";
            /// <summary>
            /// The Identity server endpoint (all client authentication goes through identity server).
            /// </summary>
            public const string StsEndpoint = "StsEndpoint";
        }

        /// <summary>
        /// Options in the [General] section.
        /// </summary>
        public static class General
        {
            /// <summary>
            /// Encrypted connection string to use to connect to the patroller server.
            /// </summary>
            public const string ConnectionString = "ConnectionString";

            /// <summary>
            /// Parameter corresponding to the dynamic part of the connection string
            /// </summary>
            public const string ConnectionStringConfigurableParameter = "ConnectionStringConfigurableParameter";

            /// <summary>
            /// If we don't use the default name for the database, this name will be used.
            /// </summary>
            public const string DatabaseName = "DatabaseName";
            /// <summary>
            /// Path to the folder where the user records and images are saved.
            /// </summary>
            public const string Folder = "Folder";
            /// <summary>
            /// Desired capacities for the record storage.
            /// </summary>
            public const string HitRecordStorage = "HitRecordStorage";
            /// <summary>
            /// The customer login identifier.
            /// </summary>
            public const string LoginType = "LoginType";
            /// <summary>
            /// The maximum LPR duration in a day.
            /// </summary>
            public const string MaxLogout = "MaxLogout";
            /// <summary>
            /// The query timeout used when offloading
            /// </summary>
            public const string OffloadQueryTimeout = "OffloadQueryTimeout";
            /// <summary>
            /// Determines up to which level we compress the images.
            /// </summary>
            public const string RecordDisplay = "RecordDisplay";
            /// <summary>
            /// Determines if we disable or not the edit capacities in the plate search dialog.
            /// </summary>
            public const string RecordSearch = "RecordSearch";
            /// <summary>
            /// Desired capacities for the record storage.
            /// </summary>
            public const string RecordStorage = "RecordStorage";
            /// <summary>
            /// The server address to use by default.
            /// </summary>
            public const string Server = "Server";
            /// <summary>
            /// The unit number.
            /// </summary>
            public const string UnitName = "UnitName";

            /// <summary>
            /// Users used to authenticate to the LPR database.
            /// </summary>
            public const string UserId = "UserId";

            /// <summary>
            /// Use Windows authentication to connect to the Sql server.
            /// </summary>
            public const string UseWindowsAuthentication = "UseWindowsAuthentication";
        }

        /// <summary>
        /// Options in the [Hits] section.
        /// </summary>
        public static class Hits
        {
            /// <summary>
            /// How far we need to travel before switching to the next slot of 45 deg.
            /// </summary>
            public const string Angle45DistanceTravelledBeforeSaving = "Angle45DistanceTravelledBeforeSaving";
            /// <summary>
            /// Maximum vehicle length that we consider for 45 deg.
            /// </summary>
            public const string Angle45MaximumVehicleLength = "Angle45MaximumVehicleLength";
            /// <summary>
            /// Base distance from tire cam to the plate for 45 deg cameras.
            /// </summary>
            public const string Angle45TireCamToPlateDistance = "Angle45TireCamToPlateDistance";

            /// <summary>
            /// The user will not have a choice to force accept/enforce the hit, a hit will always be forced-enforced after being generated.
            /// </summary>
            public const string AutoAcceptOvertimeHit = "AutoAcceptOvertimeHit";
            /// <summary>
            /// The user will not have a choice to force accept/enforce the hit, a hit will always be forced-enforced after being generated.
            /// </summary>
            public const string AutoAcceptPermitHit = "AutoAcceptPermitHit";
            /// <summary>
            /// The user will not have a choice to force accept/enforce the hit, a hit will always be forced-enforced after being generated.
            /// </summary>
            public const string AutoAcceptSharedPermitHit = "AutoAcceptSharedPermitHit";
            /// <summary>
            /// Any hotlist hit triggered will be auto-accepted.
            /// </summary>
            public const string AutoEnforceHotlistHit = "AutoEnforceHotlistHit";
            /// <summary>
            /// A overtime hit triggered will be auto-accepted then auto enforced
            /// </summary>
            public const string AutoEnforceOvertimeHit = "AutoEnforceOvertimeHit";
            /// <summary>
            /// A permit hit triggered will be auto-accepted then auto enforced
            /// </summary>
            public const string AutoEnforcePermitHit = "AutoEnforcePermitHit";
            /// <summary>
            /// A shared permit hit triggered will be auto-accepted then auto enforced
            /// </summary>
            public const string AutoEnforceSharedPermitHit = "AutoEnforceSharedPermitHit";
            /// <summary>
            /// whether the overtime logs management functionality should be shown in LPR 
            /// </summary>
            public const string EnableOvertimeLogs = "EnableOvertimeLogs";
            /// <summary>
            /// Indicates if the edit plate feature is enabled.
            /// If the edition is enabled, the plate icon will be visible.
            /// </summary>
            public const string EnablePlateEditing = "EnablePlateEditing";
            /// <summary>
            /// Indicate if the Delete all button is enabled.
            /// </summary>
            public const string EnableReadDeletion = "EnableReadDeletion";
            /// <summary>
            /// Indicate if we warn the user when restart read and the queue of read is getting too long.
            /// </summary>
            public const string EnableTooManyReadsPopup = "EnableTooManyReadsPopup";
            /// <summary>
            /// whether the LPR should trigger IO when a hit is issued
            /// </summary>
            public const string EnableTriggerIoOnHit = "EnableTriggerIoOnHit";
            /// <summary>
            /// Indicates if we enable a force enforce menu item in the hit modal for hotlist items hits.
            /// </summary>
            public const string EnforceAfterAcceptHotlistHit = "EnforceAfterAcceptHotlistHit";
            /// <summary>
            /// Indicates if we enable a force enforce menu item in the hit modal for overtime hits.
            /// </summary>
            public const string EnforceAfterAcceptOvertimeHit = "EnforceAfterAcceptOvertimeHit";
            /// <summary>
            /// Indicates if we enable a force enforce menu item in the hit modal for permit hits.
            /// </summary>
            public const string EnforceAfterAcceptPermitHit = "EnforceAfterAcceptPermitHit";
            /// <summary>
            /// Indicates if we enable a force enforce menu items in the hit modal for sharedpermit hits.
            /// </summary>
            public const string EnforceAfterAcceptSharedPermitHit = "EnforceAfterAcceptSharedPermitHit";
            /// <summary>
            /// The list of expiration period options available when creating a new wanted from the software.
            /// </summary>
            public const string ExpirationOptionsForNewWanted = "ExpirationOptionsForNewWanted";
            /// <summary>
            /// The duration of the IO trigger pulse
            /// </summary>
            public const string IOTriggerPulseDuration = "IOTriggerPulseDuration";
            /// <summary>
            /// Indicates if we accept popup hit.
            /// </summary>
            public const string IsAllowPopupHit = "IsAllowPopupHit";
            /// <summary>
            /// Indicates if we accept to match against Hotlist the same plates read in a row.
            /// </summary>
            public const string IsAllowSameHitsInARow = "IsAllowSameHitsInARow";
            /// <summary>
            /// Indicates if we display hits by priority or just take the last one.
            /// </summary>
            public const string IsDisplayHitsByPriority = "IsDisplayHitsByPriority";
            /// <summary>
            /// Indicates whether to look for first match or last match in hotlists
            /// </summary>
            public const string IsFirstOnTop = "IsFirstOnTop";
            /// <summary>
            /// Indicate whether the new wanted creator should be disabled. This is used for patrollers that are not
            /// used in a standalone context.
            /// </summary>
            public const string IsNewWantedDisabled = "IsNewWantedDisabled";
            /// <summary>
            /// Indicate whether or not to enable the new wanted plate management.
            /// </summary>
            public const string IsNewWantedManagementEnabled = "IsNewWantedManagementEnabled";
            /// <summary>
            /// Indicate whether the past read matching feature is active or not
            /// </summary>
            public const string IsPastReadMatchingEnabled = "IsPastReadMatchingEnabled";
            /// <summary>
            /// If yes, all read plate queue will be reset when user release mouse on the map.
            /// </summary>
            public const string IsPauseReadPlates = "IsPauseReadPlates";
            /// <summary>
            /// Shows the comment form when creating a new wanted.
            /// </summary>
            public const string IsShowCommentFormForNewWanted = "IsShowCommentFormForNewWanted";
            /// <summary>
            /// Indicates whether or not the time-limited permitted parking enforcement is enabled
            /// </summary>
            public const string IsTimeLimitPermittedParkingEnabled = "IsTimeLimitPermittedParkingEnabled";
            /// <summary>
            /// Indicates whether Data Sharing is in use or not.
            /// </summary>
            public const string IsUseDataSharing = "IsUseDataSharing";
            /// <summary>
            /// Indicates if we need to check for overtime logs and possibly create a hit.
            /// </summary>
            public const string IsUseOvertime = "IsUseOvertime";
            /// <summary>
            /// Indicates if we need to check if the read has a valid permit.
            /// </summary>
            public const string IsUsePermit = "IsUsePermit";
            /// <summary>
            /// Whether or not to enable internal management of hotlist for the permanent hotlist.
            /// </summary>
            public const string IsUserSelectableHotlistEnabled = "IsUserSelectableHotlistEnabled";
            /// <summary>
            /// Indicates if we need to check if the read has a valid shared permit.
            /// </summary>
            public const string IsUseSharedPermit = "IsUseSharedPermit";
            /// <summary>
            /// Defines whether or not the metadata of the tire image should be shown in the context image.
            /// </summary>
            public const string IsUseTireImage = "IsUseTireImage";
            /// <summary>
            /// The LPR duration before reset of the history.
            /// </summary>
            public const string LinkReadPersistanceDuration = "LinkReadPersistanceDuration";
            /// <summary>
            /// The time limit below which the resource will display as Due on the map
            /// </summary>
            public const string MinutesToDueVehicles = "MinutesToDueVehicles";
            /// <summary>
            /// Indicates what's the overtime type of hit to use
            /// </summary>
            public const string OvertimeType = "OvertimeType";
            /// <summary>
            /// How far we need to travel before switching to the next slot of 90 deg.
            /// </summary>
            public const string ParallelDistanceTravelledBeforeSaving = "ParallelDistanceTravelledBeforeSaving";
            /// <summary>
            /// Maximum vehicle length that we consider for 90 deg.
            /// </summary>
            public const string ParallelMaximumVehicleLength = "ParallelMaximumVehicleLength";
            /// <summary>
            /// Base distance from tire cam to the plate for 90 deg cameras.
            /// </summary>
            public const string ParallelTireCamToPlateDistance = "ParallelTireCamToPlateDistance";
            /// <summary>
            /// Maximum time period to go back when matching past reads.
            /// Defined in days
            /// </summary>
            public const string PastReadMatchingMaximumLookBack = "PastReadMatchingMaximumLookBack";
            /// <summary>
            /// Refers to long-term overtime videofeed to use for NCP calculation.
            /// If not set then if there are multiple light evaluators for an LPR profile the system will
            /// be situated in an undefined state where it chooses the first available feed as is.
            /// </summary>
            public const string PerferredLongTermOvertimeZone = "PerferredLongTermOvertimeZone";
            /// <summary>
            /// ApplicationId the the registration id used by PlateLink.
            /// </summary>
            public const string PlateLinkRegistrationId = "PlateLinkRegistrationId";
            /// <summary>
            /// The URI used to connect to PlateLink.
            /// </summary>
            public const string PlateLinkUri = "PlateLinkUri";
            /// <summary>
            /// The URI to Security Center's principal server (where the configuration is saved).
            /// </summary>
            public const string PrincipalManagerUri = "PrincipalManagerUri";
            /// <summary>
            /// Setting key in the [Hits] section. The stored key text is the constant's own name,
            /// so renaming the string orphans values already saved under the old key.
            /// </summary>
            public const string SamePositionRadius = "SamePositionRadius";
            /// <summary>
            /// The output that will be pulsed by the patroller.
            /// </summary>
            public const string SelectedOutputName = "SelectedOutputName";
            /// <summary>
            /// The URI to the Security Center's Sts (which allows for SC authentication).
            /// </summary>
            public const string StsUri = "StsUri";
            /// <summary>
            /// Name of the TextToSpeech voice.
            /// </summary>
            public const string TextToSpeechVoice = "TextToSpeechVoice";
            /// <summary>
            /// Indicates if we need to use plate link's information to check overtime.
            /// </summary>
            public const string UsePlateLinkForOvertime = "UsePlateLinkForOvertime";
            /// <summary>
            /// Indicates if we need to use plate link's information to check shared read.
            /// </summary>
            public const string UsePlateLinkForSharedReads = "UsePlateLinkForSharedReads";
            /// <summary>
            /// When a new plate is read, we use a simple similar match to compare it with the hot list.
            /// Set to False by default.
            /// </summary>
            public const string UseSimpleMatcher = "UseSimpleMatcher";
            /// <summary>
            /// Indicates that we need to have at least 2 reads (one for each camera) to generate a hit.
            /// </summary>
            public const string WheelImagingEnforced = "WheelImagingEnforced";
        }

        /// <summary>
        /// Options in the [Offload] section.
        /// </summary>
        public static class Offload
        {
            /// <summary>
            /// Indicates whether or not the offloaded LPR records should be deleted from the db.
            /// </summary>
            public const string DeleteRecordsAfterSuccessOffload = "DeleteRecordsAfterSuccessOffload";
            /// <summary>
            /// Force an offload when the user selects 'Exit Windows' or 'Exit Application', indicates if it will also execute the OffloadExitType operation
            /// </summary>
            public const string ForceOffloadBeforeExit = "ForceOffloadBeforeExit";
            /// <summary>
            /// Includes all LPR pictures on the backup, including overview?
            /// </summary>
            public const string IncludeAllImagesOnBackup = "IncludeAllImagesOnBackup";
            /// <summary>
            /// How big is each temp file containing offloaded LPR records?
            /// </summary>
            public const string MaxOffloadFileSize = "MaxOffloadFileSize";
            /// <summary>
            /// Drive letter to use to offload data (usually for drag and drop).
            /// </summary>
            public const string OffloadDrive = "OffloadDrive";
            /// <summary>
            /// Encryption public key used when offloading data.
            /// </summary>
            public const string OffloadEncryptionPublicKey = "OffloadEncryptionPublicKey";
            /// <summary>
            /// What types of LPR records should we offload?
            /// </summary>
            public const string OffloadEventTypes = "OffloadEventTypes";
            /// <summary>
            /// Possible operation that the LPR should make when the user select 'Exit Windows' or 'Exit Application'
            /// </summary>
            public const string OffloadExitType = "OffloadExitType";
            /// <summary>
            /// Indicates if incremental backup is enabled
            /// </summary>
            public const string OffloadIncrementalBackup = "OffloadIncrementalBackup";
            /// <summary>
            /// Default offload method.
            /// </summary>
            public const string OffloadMethod = "OffloadMethod";
            /// <summary>
            /// Offload or not encrypted data.
            /// </summary>
            public const string UseEncryptionForOffload = "UseEncryptionForOffload";
        }

        /// <summary>
        /// Options in the [PayByPlate] section.
        /// </summary>
        public static class PayByPlate
        {
            /// <summary>
            /// Indicates if we clear xml when dat is loaded at startup.
            /// </summary>
            public const string ClearXmlOnStartup = "ClearXmlOnStartup";
            /// <summary>
            /// If a plate read is rejected as a false hit, will the Enforce button be disabled?
            /// </summary>
            public const string DisableEnforceButtonOnFalseHits = "DisableEnforceButtonOnFalseHits";
            /// <summary>
            /// The Enforce button will be disabled when there is a validation error on permit selection.
            /// </summary>
            public const string DisableEnforceButtonOnValidationError = "DisableEnforceButtonOnValidationError";
            /// <summary>
            /// Port to use when connecting to Security Center.
            /// </summary>
            public const string ScCommunicationPort = "SecurityCenterCommunicationPort";
            /// <summary>
            /// Time-out value for Security Center communication
            /// </summary>
            public const string ScCommunicationTimeOut = "SecurityCenterCommunicationTimeOut";
            /// <summary>
            /// Failover Parking server address 1 (see PrimaryUrlAddress for more details).
            /// </summary>
            public const string ScFailoverUrl1 = "SecurityCenterFailoverUrl1";
            /// <summary>
            /// Failover Parking server address 2 (see PrimaryUrlAddress for more details).
            /// </summary>
            public const string ScFailoverUrl2 = "SecurityCenterFailoverUrl2";
            /// <summary>
            /// Failover Parking server address 3 (see PrimaryUrlAddress for more details).
            /// </summary>
            public const string ScFailoverUrl3 = "SecurityCenterFailoverUrl3";
            /// <summary>
            /// Address where to reach Security Center.
            /// </summary>
            public const string ScUrl = "SecurityCenterUrl";
            /// <summary>
            /// Indicates if we display the sync status of the selected permit when selecting a new read zone.
            /// </summary>
            public const string ShowSyncStatusOnPermitSelection = "ShowSyncStatusOnPermitSelection";
            /// <summary>
            /// If a read plate is rejected as a false hit, will the permit be updated in Security Center?
            /// </summary>
            public const string UpdatePermitOnFalseHits = "UpdatePermitOnFalseHits";
            /// <summary>
            /// Indicates if we need to update the Pay-by-Plate permit when detecting that the permit has been updated to Security Center.
            /// </summary>
            public const string UpdatePermitOnPermitSelection = "UpdatePermitOnPermitSelection";
            /// <summary>
            /// Indicates if Pay-by-Plate is actually used for the primary permit.
            /// </summary>
            public const string UsePayByPlate = "UsePayByPlate";
        }

        /// <summary>
        /// Options in the [Positioning] section.
        /// </summary>
        public static class Positioning
        {
            ///<summary>
            /// This option saves and loads the accelerometer's offset.
            /// </summary>
            public const string AccelerometerOffset = "AccelerometerOffset";
            /// <summary>
            /// Address Search Radius in meters
            /// </summary>
            public const string AddressSearchRadius = "AddressSearchRadius";
            ///<summary>
            /// This option saves and loads the antenna's offset.
            /// </summary>
            public const string AntennaOffset = "AntennaOffset";
            /// <summary>
            /// Baudrate to communicate with the GPS.
            /// </summary>
            public const string BaudRate = "BaudRate";
            /// <summary>
            /// Indicates how many consecutive invalid gps data strings are received before restarting the gps receiver
            /// </summary>
            public const string ConsecutiveInvalidGpsStringsBeforeRestart = "ConsecutiveInvalidGpsStringsBeforeRestart";
            /// <summary>
            /// Use the Valid Parking Zone for onscreen overlay
            /// </summary>
            public const string DisplayParkingLotOverlay = "DisplayParkingLotOverlay";
            ///<summary>
            /// If there is more than one USB GPS connected to the Patroller. Search for a device with the name "GpsDeviceName".
            ///</summary>
            public const string GpsDeviceName = "GpsDeviceName";
            /// <summary>
            /// Indicate if we should do a calibration operation in function of the distance interval.
            /// </summary>
            public const string GpsDistanceTolerance = "GpsDistanceTolerance";
            /// <summary>
            /// Indicates if we should do a calibration operation in function of the time interval.
            /// </summary>
            public const string GpsOdometryCalibrationTolerance = "GpsOdometryCalibrationTolerance";
            ///<summary>
            /// GPS USB Product ID, if missing the default value is used.
            ///</summary>
            public const string GpsProductId = "GpsProductId";
            ///<summary>
            /// GPS USB Vendor ID, if missing the default value is used.
            ///</summary>
            public const string GpsVendorId = "GpsVendorId";
            /// <summary>
            /// Initialization string to send after a GPS restart.
            /// </summary>
            public const string InitString = "InitString";
            /// <summary>
            /// Indicates if we capture pictures and read plates when the Patrol Car is stopped.
            /// </summary>
            public const string IsReadWhenCarIsStopped = "IsReadWhenCarIsStopped";
            /// <summary>
            /// Indicates if we capture pictures and read plates when the Patrol Car is moving backward.
            /// </summary>
            public const string IsReadWhenMovingBackwards = "IsReadWhenMovingBackwards";
            /// <summary>
            /// Indicates whether or not the patrol car is moving backwards.
            /// </summary>
            public const string IsReverse = "IsReverse";
            /// <summary>
            /// Indicates if we wants to receive data from the GPS.
            /// </summary>
            public const string IsUseGps = "IsUseGps";
            /// <summary>
            /// Indicates if we wants to receive data from the NavBox.
            /// </summary>
            public const string IsUseOdometry = "IsUseOdometry";
            /// <summary>
            /// Indicates if the car path is displayed on the map.
            /// </summary>
            public const string IsVehicleRouteVisible = "IsVehicleRouteVisible";
            /// <summary>
            /// Which map engine to use by default
            /// </summary>
            public const string MappingType = "MappingType";
            /// <summary>
            /// Maximum error threshold for a vehicle route saved within a hit
            /// </summary>
            public const string MaxDistanceError = "MaxDistanceError";
            /// <summary>
            /// Type of resource used to filter the GPS device name.
            /// </summary>
            public const string NavEquipmentType = "NavEquipmentType";
            /// <summary>
            /// Noise parameter.
            /// </summary>
            public const string Noise = "Noise";
            /// <summary>
            /// Port used to receive the data from the NavBox.
            /// </summary>
            public const string OdometryPort = "OdometryPort";
            /// <summary>
            /// Contains internal user-specific options for the map engine
            /// </summary>
            public const string PatrollerMapEngineOptions = "PatrollerMapEngineOptions";
            /// <summary>
            /// COM port to use to communicate with the GPS.
            /// </summary>
            public const string Port = "Port";
            /// <summary>
            /// Scale parameter.
            /// </summary>
            public const string Scale = "Scale";
            /// <summary>
            /// Sensitivity parameter.
            /// </summary>
            public const string Sensitivity = "Sensitivity";
            /// <summary>
            /// The delay in seconds from the ignition being turned off to shutting down the System
            /// </summary>
            public const string ShutdownDelay = "ShutdownDelay";
            /// <summary>
            /// The GPS real port number.
            /// </summary>
            public const string StaticPortNumber = "StaticPortNumber";
            /// <summary>
            /// Indicate if we use any positioning mechanism to track the car position.
            /// </summary>
            public const string UsePositioning = "UsePositioning";
            /// <summary>
            /// Indicates if the NavBox diagnostic mode is Normal (False) or Verbose (True)
            /// </summary>
            public const string VerboseDiagnostic = "VerboseDiagnostic";
        }

        /// <summary>
        /// Options in the [SecurityCenter] section.
        /// </summary>
        public static class SecurityCenter
        {
            /// <summary>
            /// Indicate whether or not a live connection is establish with the server to transmit live vehicle events
            /// </summary>
            public const string ConnectToSecurityCenter = "ConnectToSecurityCenter";
            /// <summary>
            /// Indicates if the communication channel with the server should be encrypted or not.
            /// </summary>
            public const string EncryptCommunicationChannel = "EncryptCommunicationChannel";
            /// <summary>
            /// IP address of the Lantedor server.
            /// </summary>
            public const string LantedorServerIpAddress = "LantedorServerIpAddress";
            /// <summary>
            /// Port used to connect to the Lantedor server.
            /// </summary>
            public const string LantedorServerPort = "LantedorServerPort";
            /// <summary>
            /// Indicates if MTOM must be used.
            /// </summary>
            public const string LantedorServerUseMtom = "LantedorServerUseMtom";
            /// <summary>
            /// Indicates the duration [in minutes] of the periodic transfer of live events.
            /// </summary>
            public const string PeriodicTransferInterval = "PeriodicTransferInterval";
            /// <summary>
            /// Selects the events sent to the server.
            /// </summary>
            public const string TransmittedLiveEventsTypes = "TransmittedLiveEventsTypes";
            /// <summary>
            /// Setting key in the [SecurityCenter] section. As with every key here, the string is
            /// what gets looked up in storage, so it must stay identical to what existing
            /// configurations already hold.
            /// </summary>
            public const string UseFifo = "UseFifo";
        }

        /// <summary>
        /// Options in the [UserInterface] section.
        /// </summary>
        public static class UserInterface
        {
            /// <summary>
            /// The default state to use for the plate.
            /// </summary>
            public const string DefaultPlateState = "DefaultPlateState";
            /// <summary>
            /// Maximum width of the Hit viewer HIT Attributes area.
            /// </summary>
            public const string HitViewerAttributesMaximumWidth = "HitViewerAttributesMaximumWidth";
            /// <summary>
            /// Indicates whether or not the hotlists' downloaded confirmation dialog should be shown.
            /// </summary>
            public const string IsAutoPopupListDownloadInfos = "IsAutoPopupListDownloadInfos";
            /// <summary>
            /// Indicates if we display the hotlist status LEDs under each camera view.
            /// </summary>
            public const string IsDisplayHotlistStatusLed = "IsDisplayHotlistStatusLed";
            /// <summary>
            /// Indicates whether or not we enable the context menu for the map.
            /// </summary>
            public const string IsEnableContextMenu = "IsEnableContextMenu";
            /// <summary>
            /// indicate whether or not to enable the application's Main Buttons
            /// </summary>
            public const string IsEnableMainButtons = "IsEnableMainButtons";
            /// <summary>
            /// Allow user to minimize the application or not.
            /// </summary>
            public const string IsEnableMinimizeButton = "IsEnableMinimizeButton";
            /// <summary>
            /// Indicates whether or not printing is enabled in LPR.
            /// </summary>
            public const string IsEnablePrinting = "IsEnablePrinting";
            /// <summary>
            /// True to highlight on the context image the plate read, False to have a plain context image.
            /// </summary>
            public const string IsHighlightPlateOnContextImage = "IsHighlightPlateOnContextImage";
            /// <summary>
            /// Indicate if the manual capture button has been disabled.
            /// </summary>
            public const string IsManualCaptureButtonEnabled = "IsManualCaptureButtonEnabled";
            /// <summary>
            /// When a vehicle get in or get out the parking lot, should we play a sound.
            /// </summary>
            public const string IsPlaySoundOnVehicleEvent = "IsPlaySoundOnVehicleEvent";
            /// <summary>
            /// Do we play sound when the window is minimized?
            /// </summary>
            public const string IsPlaySoundsWhenMinimized = "IsPlaySoundsWhenMinimized";
            /// <summary>
            /// Are we enabling the read details?
            /// </summary>
            public const string IsReadDetailsDisabled = "IsReadDetailsDisabled";
            /// <summary>
            /// Indicates whether or not the review page should be displayed.
            /// </summary>
            public const string IsReviewDisabled = "IsReviewDisabled";
            /// <summary>
            /// Indicates whether or not the overview labels should be displayed when read-capture fusion is enabled.
            /// </summary>
            public const string IsShowOverviewLabel = "IsShowOverviewLabel";
            /// <summary>
            /// Is the application silent, that is, no sound played, no dialog shown?
            /// </summary>
            public const string IsSilentMode = "IsSilentMode";
            /// <summary>
            /// Indicates whether or not the LPR application should start minimized.
            /// </summary>
            public const string IsStartApplicationMinimized = "IsStartApplicationMinimized";
            /// <summary>
            /// Displays the taskbar on startup.
            /// </summary>
            public const string IsTaskbarDisplayed = "IsTaskbarDisplayed";
            /// <summary>
            /// Indicates whether or not the taskbar should be visible in fullscreen mode.
            /// </summary>
            public const string IsTaskbarVisibleWhenFullscreen = "IsTaskbarVisibleWhenFullscreen";
            /// <summary>
            /// Indicate whether to use the Virtual Keyboard or not.
            /// </summary>
            public const string IsVirtualKeyboardEnabled = "IsVirtualKeyboardEnabled";
            /// <summary>
            /// NTP URL used for timestamps synchronization with a supervisor application.
            /// </summary>
            public const string NtpUrl = "NtpUrl";
            /// <summary>
            /// Indicates whether to show the Patroller name in the tray.
            /// </summary>
            public const string ShowPatrollerNameInTray = "ShowPatrollerNameInTray";
            /// <summary>
            /// Indicates whether to show the username in the tray.
            /// </summary>
            public const string ShowUserNameInTray = "ShowUserNameInTray";
            /// <summary>
            /// bis number in Street Manager
            /// </summary>
            public const string SystemUnit = "SystemUnit";
        }

        /// <summary>
        /// Options in the [UserSettings] section.
        /// </summary>
        public static class UserSettings
        {
            /// <summary>
            /// Indicates if we need to automatically select the appropriate overtime from the list of overtime available.
            /// </summary>
            public const string AutoselectActiveOvertime = "AutoselectActiveOvertime";
            /// <summary>
            /// Indicates if we need to automatically select the appropriate permit from the list of permits available.
            /// </summary>
            public const string AutoselectActivePermit = "AutoselectActivePermit";
            /// <summary>
            /// Indicates if we need to automatically select the appropriate zone from the list of zones available.
            /// </summary>
            public const string AutoselectActiveZone = "AutoselectActiveZone";
            /// <summary>
            /// Stores the initial position on the map.
            /// </summary>
            public const string InitialGpsPosition = "InitialGpsPosition";
            /// <summary>
            /// Indicates whether or not the map mode is enabled. Preferred by the user.
            /// </summary>
            public const string IsMapMode = "IsMapMode";
            /// <summary>
            /// Indicates whether the map will rotate as it gets updated on the screen or not, at startup (currently 2 possible values).
            /// </summary>
            public const string IsMapRotatingAtStartup = "IsMapRotatingAtStartup";
            /// <summary>
            /// Stores the last used location display type
            /// </summary>
            public const string LocationDisplayType = "LocationDisplayType";
            /// <summary>
            /// MLPI selection mode determines how the MLPI feature works. Options are:
            /// - everything on (include all matching profiles)
            /// - English focused (disable non-English profiles as soon as an English profile matches)
            /// - American focused (disable non-local profiles as soon as a local profile matches)
            /// </summary>
            public const string MlpiSelectionMode = "MlpiSelectionMode";
            /// <summary>
            /// Last selection by the user of post read hotlists
            /// </summary>
            public const string PostReadMatchingHotlists = "PostReadMatchingHotlists";
            /// <summary>
            /// Indicates if we need to sort the permit list in ascending order when updating the user control.
            /// </summary>
            public const string PreferPermitSortAscending = "PreferPermitSortAscending";
            /// <summary>
            /// This indicates the column we need to use to sort the permit when the control is updated.
            /// </summary>
            public const string PreferredPermitSortColumn = "PreferredPermitSortColumn";
            /// <summary>
            /// This indicates the column we need to use to sort the permit when the control is updated.
            /// </summary>
            public const string PreferredSharedPermitSortColumn = "PreferredSharedPermitSortColumn";
            /// <summary>
            /// This indicates the column we need to use to sort the zone when the control is updated.
            /// </summary>
            public const string PreferredZoneSortColumn = "PreferredZoneSortColumn";
            /// <summary>
            /// Indicates if we need to sort the permit list in ascending order when updating the user control.
            /// </summary>
            public const string PreferSharedPermitSortAscending = "PreferSharedPermitSortAscending";
            /// <summary>
            /// Indicates if we need to sort the permit list in ascending order when updating the user control.
            /// </summary>
            public const string PreferZoneSortAscending = "PreferZoneSortAscending";
            /// <summary>
            /// The path to access the files when using the standalone import feature
            /// </summary>
            public const string StandaloneImportDlgImportPath = "StandaloneImportDlgImportPath";
            /// <summary>
            /// The user's selected color when using the standalone import feature
            /// </summary>
            public const string StandaloneImportDlgSelectedColor = "StandaloneImportDlgSelectedColor";
            /// <summary>
            /// The user's selected priority when using the standalone import feature
            /// </summary>
            public const string StandaloneImportDlgSelectedPriority = "StandaloneImportDlgSelectedPriority";
            /// <summary>
            /// The user's selected hotlist template when using the standalone import feature
            /// </summary>
            public const string StandaloneImportDlgSelectedTemplate = "StandaloneImportDlgSelectedTemplate";
            /// <summary>
            /// The user's selected hotlist type when using the standalone import feature
            /// </summary>
            public const string StandaloneImportDlgSelectedType = "StandaloneImportDlgSelectedType";
            /// <summary>
            /// The GUI text size
            /// </summary>
            public const string TextSize = "TextSize";
            /// <summary>
            /// Volume that we use when the application starts.
            /// </summary>
            public const string Volume = "VolumeAtStartup";
            /// <summary>
            /// Volume that we use when the mute button is pressed.
            /// </summary>
            public const string VolumeMuted = "VolumeMuted";

            /// <summary>
            /// Window settings.
            /// </summary>
            public static class Window
            {
                /// <summary>
                /// Height of the main application
                /// </summary>
                public const string Height = "Height";
                /// <summary>
                /// Is the main application in fullscreen mode
                /// </summary>
                public const string IsFullscreen = "IsFullscreen";
                /// <summary>
                /// Position on the left border of the screen
                /// </summary>
                public const string Left = "Left";
                /// <summary>
                /// Position on the top border of the screen
                /// </summary>
                public const string Top = "Top";
                /// <summary>
                /// Width of the main application
                /// </summary>
                public const string Width = "Width";
                /// <summary>
                /// The size of the window that contains the button.
                /// </summary>
                public const string WindowState = "WindowState";

            }

        }
    }
}
