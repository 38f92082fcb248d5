using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

using Lantedor.QualaZo.Common;
using Lantedor.QualaZo.Common.Communication;
using Lantedor.QualaZo.Common.Configuration;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Common.Reflection;
using Lantedor.QualaZo.Common.Text.RegularExpressions;
using Lantedor.LicensePlateManagement.Common.Enumerations;
using Lantedor.QualaZo.Resource.Strings;

namespace Lantedor.QualaZo.Configuration
{
    /// <summary>
    /// Holds the application settings and their default values.
    /// </summary>
    public static class SettingsManager
    {
        #region Additional Context Images Settings

        /// <summary>
        /// Indicates whether debug logs should be enabled for Context Images
        /// When true, will enable log level logging for Context Images.  Logs can 
        /// Be found in the common QualaZo logs folder.</summary>
        [Common.Settings("Mobile.Context.AdditionalContextImages.SettingEnableContextImagesDebugLogs",
            Comment = "Enable debug logs for context images (in the common Patroller.log file).", Invisible = true)]
        public static bool SettingEnableContextImagesDebugLogs = false;

        /// <summary>
        /// Max shutter time for the Messoa camera.
        /// </summary>
        [Common.Settings("Mobile.Context.AdditionalContextImages.MessoaMaxShutterTime",
            Comment = "Max shutter time for Messoa camera.", Invisible = true)]
        public static string SettingMessoaMaxShutterTime = "1/500";

        /// <summary>
        /// Stream 1 quality level for the Messoa camera.
        /// </summary>
        [Common.Settings("Mobile.Context.AdditionalContextImages.Stream1MjpegQualityLvl",
            Comment = "Stream 1 quality level for Messoa camera.", Invisible = true)]
        public static string SettingStreamQualityLvl = "mid";

        /// <summary>
        /// Stream 1 resolution for the Messoa camera.
        /// </summary>
        [Common.Settings("Mobile.Context.AdditionalContextImages.StreamResolution",
            Comment = "Stream 1 resolution for Messoa camera.", Invisible = true)]
        public static string SettingStreamResolution = "1280x720";

        /// <summary>
        /// Stream 1 frame rate for the Messoa camera.
        /// </summary>
        [Common.Settings("Mobile.Context.AdditionalContextImages.StreamFrameRate",
            Comment = "Stream 1 frame rate for Messoa camera.", Invisible = true)]
        public static string SettingStreamFrameRate = "25";

        /// <summary>
        /// When use additional context images, this setting indicates if Patroller shows the Overview image instead of the context image in its top window.
        /// </summary>
        [Common.Settings("Mobile.Context.AdditionalContextImages.ReplaceContextImageWithOverviewImage",
            Comment = "Indicates if Patroller shows the Overview image instead of the context image in its top window (used only for AdditionalContextImage feature).", Invisible = true)]
        public static bool SettingReplaceContextImageWithOverviewImage = false;

        /// <summary>
        /// Indicates whether the Patroller adds additional context images to a read.
        /// </summary>
        [Common.Settings("Mobile.Context.AdditionalContextImages.UseAdditionalContextImages",
            Comment = "Indicates whether additionnal context images will be added to a read.")]
        public static bool SettingUseAdditionalContextImages = false;

        /// <summary>
        /// Indicates whether the Patroller should use external camera A.
        /// </summary>
        [Common.Settings("Mobile.Context.AdditionalContextImages.UseExternalCameraA",
            Comment = "Indicates whether camera A will be used.")]
        public static bool SettingUseExternalCameraA = false;

        /// <summary>Camera type of the 1st external camera</summary>
        [Common.Settings("Mobile.Context.AdditionalContextImages.Camera1Type",
           Comment = "Camera type of the 1st external camera")]
        public static CameraType SettingCameraAType = CameraType.Axis;

        /// <summary>IP address of the 1st external camera</summary>
        [Common.Settings("Mobile.Context.AdditionalContextImages.Camera1CamAddress",
           Comment = "IP address of the 1st external camera")]
        public static string SettingCameraAAddress = string.Empty;

        /// <summary>Port of the 1st external camera</summary>
        [Common.Settings("Mobile.Context.AdditionalContextImages.Camera1CamPort",
           Comment = "Port of the 1st external camera")]
        public static int SettingCameraAPort = defaultCameraPort;

        /// <summary>User to access the 1st external camera</summary>
        [Common.Settings("Mobile.Context.AdditionalContextImages.Camera1CamUser",
           Comment = "User to access the 1st external camera")]
        public static string SettingCameraAUser = defaultUsername;

        /// <summary>Password to access the 1st external camera</summary>
        [Common.Settings("Mobile.Context.AdditionalContextImages.Camera1CamPwd",
           Comment = "Password to access the 1st external camera")]
        public static string SettingCameraAPwd = defaultPassword;

        /// <summary>Initialisation string for the 1st external camera</summary>
        [Common.Settings("Mobile.Context.AdditionalContextImages.Camera1CamInit",
           Comment = "Initialisation string for the 1st external camera")]
        public static string SettingCameraAInit = defaultInitParams;

        /// <summary>
        /// Indicates whether the Patroller should use external camera B.
        /// </summary>
        [Common.Settings("Mobile.Context.AdditionalContextImages.UseExternalCameraB",
            Comment = "Indicates whether camera B will be used.")]
        public static bool SettingUseExternalCameraB = false;

        /// <summary>Camera type of the 2nd external camera</summary>
        [Common.Settings("Mobile.Context.AdditionalContextImages.Camera2Type",
           Comment = "Camera type of the 2nd external camera")]
        public static CameraType SettingCameraBType = CameraType.Axis;

        /// <summary>IP address of the 2nd external camera</summary>
        [Common.Settings("Mobile.Context.AdditionalContextImages.Camera2CamAddress",
           Comment = "IP address of the 2nd external camera")]
        public static string SettingCameraBAddress = string.Empty;

        /// <summary>Port of the 2nd external camera</summary>
        [Common.Settings("Mobile.Context.AdditionalContextImages.Camera2CamPort",
           Comment = "Port of the 2nd external camera")]
        public static int SettingCameraBPort = defaultCameraPort;

        /// <summary>User to access the 2nd external camera</summary>
        [Common.Settings("Mobile.Context.AdditionalContextImages.Camera2CamUser",
           Comment = "User to access the 2nd external camera")]
        public static string SettingCameraBUser = defaultUsername;

        /// <summary>Password to access the 2nd external camera</summary>
        [Common.Settings("Mobile.Context.AdditionalContextImages.Camera2CamPwd",
           Comment = "Password to access the 2nd external camera")]
        public static string SettingCameraBPwd = defaultPassword;

        /// <summary>Initialisation string for the 2nd external camera</summary>
        [Common.Settings("Mobile.Context.AdditionalContextImages.Camera2CamInit",
           Comment = "Initialisation string for the 2nd external camera")]
        public static string SettingCameraBInit = defaultInitParams;

        /// <summary>
        /// Indicates whether the Patroller should use external camera C.
        /// </summary>
        [Common.Settings("Mobile.Context.AdditionalContextImages.UseExternalCameraC",
            Comment = "Indicates whether camera C will be used.")]
        public static bool SettingUseExternalCameraC = false;

        /// <summary>Camera type of the 3rd external camera</summary>
        [Common.Settings("Mobile.Context.AdditionalContextImages.Camera3Type",
           Comment = "Camera type of the 3rd external camera")]
        public static CameraType SettingCameraCType = CameraType.Axis;

        /// <summary>IP address of the 3rd external camera</summary>
        [Common.Settings("Mobile.Context.AdditionalContextImages.Camera3CamAddress",
           Comment = "IP address of the 3rd external camera")]
        public static string SettingCameraCAddress = string.Empty;

        /// <summary>Port of the 3rd external camera</summary>
        [Common.Settings("Mobile.Context.AdditionalContextImages.Camera3CamPort",
           Comment = "Port of the 3rd external camera")]
        public static int SettingCameraCPort = defaultCameraPort;

        /// <summary>User to access the 3rd external camera</summary>
        [Common.Settings("Mobile.Context.AdditionalContextImages.Camera3CamUser",
           Comment = "User to access the 3rd external camera")]
        public static string SettingCameraCUser = defaultUsername;

        /// <summary>Password to access the 3rd external camera</summary>
        [Common.Settings("Mobile.Context.AdditionalContextImages.Camera3CamPwd",
           Comment = "Password to access the 3rd external camera")]
        public static string SettingCameraCPwd = defaultPassword;

        /// <summary>Initialisation string for the 3rd external camera</summary>
        [Common.Settings("Mobile.Context.AdditionalContextImages.Camera3CamInit",
           Comment = "Initialisation string for the 3rd external camera")]
        public static string SettingCameraCInit = defaultInitParams;

        /// <summary>
        /// Indicates whether the Patroller should use external camera D.
        /// </summary>
        [Common.Settings("Mobile.Context.AdditionalContextImages.UseExternalCameraD",
            Comment = "Indicates whether camera D will be used.")]
        public static bool SettingUseExternalCameraD = false;

        /// <summary>Camera type of the 4th external camera</summary>
        [Common.Settings("Mobile.Context.AdditionalContextImages.Camera4Type",
           Comment = "Camera type of the 4th external camera")]
        public static CameraType SettingCameraDType = CameraType.Axis;

        /// <summary>IP address of the 4th external camera</summary>
        [Common.Settings("Mobile.Context.AdditionalContextImages.Camera4CamAddress",
           Comment = "IP address of the 4th external camera")]
        public static string SettingCameraDAddress = string.Empty;

        /// <summary>Port of the 4th external camera</summary>
        [Common.Settings("Mobile.Context.AdditionalContextImages.Camera4CamPort",
           Comment = "Port of the 4th external camera")]
        public static int SettingCameraDPort = defaultCameraPort;

        /// <summary>User to access the 4th external camera</summary>
        [Common.Settings("Mobile.Context.AdditionalContextImages.Camera4CamUser",
           Comment = "User to access the 4th external camera")]
        public static string SettingCameraDUser = defaultUsername;

        /// <summary>Password to access the 4th external camera</summary>
        [Common.Settings("Mobile.Context.AdditionalContextImages.Camera4CamPwd",
           Comment = "Password to access the 4th external camera")]
        public static string SettingCameraDPwd = defaultPassword;

        /// <summary>Initialisation string for the 4th external camera</summary>
        [Common.Settings("Mobile.Context.AdditionalContextImages.Camera4CamInit",
           Comment = "Initialisation string for the 4th external camera")]
        public static string SettingCameraDInit = defaultInitParams;

        /// <summary>
        /// Capture sequence for the front left camera.
        /// </summary>
        [Common.Settings("Mobile.Context.AdditionalContextImages.FrontLeftCameraCaptureSequence",
           Comment = "Space-separated distance offsets for additional images for front left camera reads")]
        public static string SettingFrontLeftCameraCaptureSequence = "A:-8.0 B:-4.0 C:4.0 D:8.0";

        /// <summary>
        /// Capture sequence for the front right camera.
        /// </summary>
        [Common.Settings("Mobile.Context.AdditionalContextImages.FrontRightCameraCaptureSequence",
           Comment = "Space-separated distance offsets for additional images for front right camera reads")]
        public static string SettingFrontRightCameraCaptureSequence = "A:-8.0 B:-4.0 C:4.0 D:8.0";

        /// <summary>
        /// Capture sequence for the rear left camera.
        /// </summary>
        [Common.Settings("Mobile.Context.AdditionalContextImages.RearLeftCameraCaptureSequence",
           Comment = "Space-separated distance offsets for additional images for rear left camera reads")]
        public static string SettingRearLeftCameraCaptureSequence = "A:-8.0 B:-4.0 C:4.0 D:8.0";

        /// <summary>
        /// Capture sequence for the rear right camera.
        /// </summary>
        [Common.Settings("Mobile.Context.AdditionalContextImages.RearRightCameraCaptureSequence",
           Comment = "Space-separated distance offsets for additional images for rear rigth camera reads")]
        public static string SettingRearRightCameraCaptureSequence = "A:-8.0 B:-4.0 C:4.0 D:8.0";

        /// <summary>
        /// Whether or not to add a time overlay on the patroller UI for additional images.
        /// </summary>
        [Common.Settings("Mobile.Context.AdditionalContextImages.TimeOverlayIsActive",
           Comment = "Whether or not to add a date/time overlay on additional images")]
        public static bool SettingTimeOverlayIsActive = false;

        /// <summary>
        /// Setting that will be used to define which where is the time overlay.
        /// Possible Values: Top Left, Top Middle, Top Right, Bottom Left, Bottom Middle, Bottom Right
        /// Default: Top Left
        /// </summary>
        [Common.Settings("Mobile.Context.AdditionalContextImages.TimeOverlayPosition",
           Comment = "Where the date and time overlay appears in the image")]
        public static TimeStampOverlayPosition SettingTimeOverlayPosition = TimeStampOverlayPosition.TopLeft;

        /// <summary>
        /// Setting that will set the color of the overlay.
        /// Default is Black
        /// </summary>
        [Common.Settings("Mobile.Context.AdditionalContextImages.TimeOverlayColor",
           Comment = "Color in which to draw the date and time on additional images")]
        public static KnownColor SettingTimeOverlayColor = KnownColor.Black;

        /// <summary>
        /// This is the format of Timestamp.
        /// Default format is yyyy-MM-dd HH:mm:ss.fff
        /// </summary>
        [Common.Settings("Mobile.Context.AdditionalContextImages.TimeOverlayFormat",
           Comment = "Date and time format of overlay text")]
        public static string SettingTimeOverlayFormat = "yyyy-MM-dd HH:mm:ss.fff";

        /// <summary>
        /// Size in points of the date and time overlay text.
        /// </summary>
        [Common.Settings("Mobile.Context.AdditionalContextImages.TimeOverlaySize",
           Comment = "Size in points of the date and time overlay text")]
        public static int SettingTimeOverlaySize = 12;

        #endregion

        #region Patroller Disk Space Settings

        /// <summary>The number of disk space in gigabytes that will be 
        /// the minimum before the warning message should be displayed.</summary>
        [Common.Settings("Mobile.Patroller.DiskSpaceForWarning",
            Comment = "Remaining disk space in gigabytes below which Patroller will show a warning to the user.", Invisible = true)]
        public static int DiskSpaceForWarning = 5;

        /// <summary>The number of disk space in gigabytes that will be 
        /// the minimum before the degraded mode should be displayed.</summary>
        [Common.Settings("Mobile.Patroller.DiskSpaceForDegradedMode",
            Comment = "Remaining disk space in gigabytes below which Patroller will run in degraded mode.", Invisible = true)]
        public static int DiskSpaceForDegradedMode = 1;

        #endregion

        #region Hit Settings

        /// <summary>
        /// Allows the user to fix Plate OCR Errors on Hits Only.
        /// </summary>
        [Common.Settings("Mobile.Patroller.Hit.EnablePlateEditing",
                        Comment = "Enables the user to edit the plate number; under the condition that the hit is not yet acknowledged and also it's not a manual entry. Applies only for HotlistHit")]
        public static bool EnablePlateEditing = false;

        /// <summary>
        /// Enables a hit to trigger the trunk unit IO.
        /// </summary>
        [Common.Settings("Mobile.Patroller.Hit.EnableTriggerIoOnHit",
                        Comment = "Enables a hit to trigger the trunk unit IO.")]
        public static bool SettingEnableTriggerIOonHit = false;

        /// <summary>
        /// Selected output pin to trigger on hit.
        /// </summary>
        [Common.Settings("Mobile.Patroller.Hit.SelectedOutputName",
                        Comment = "Selected output pin to trigger on hit.")]
        public static string SettingSelectedOutputName = "1";

        /// <summary>
        /// Duration of the output trigger pulse (in ms).
        /// </summary>
        [Common.Settings("Mobile.Patroller.Hit.IOTriggerPulseDuration",
                        Comment = "Duration of the output trigger pulse (in ms).")]
        public static int SettingIoTriggerPulseDuration = 500;

        /// <summary>Image Paramaters used for overview image from Axis camera</summary>
        [Common.Settings("Mobile.Context.StreetSweeper.ImageParamaterString",
                        Comment = "String of parameters for the images")]
        public static string ParamString = "resolution=1600x1200&rotation=180";

        /// <summary>
        /// Represents the radius to look for a valid address. Unit is meters.
        /// </summary>
        [Common.Settings("IO.Services.Gps.AddressSearchRadius",
                        Comment = "The radius to search for a valid address.")]
        public static int SettingsAddressSearchRadius = 50;

        /// <summary>
        ///  If True, adds a timestamp overlay to the Context Image.
        /// </summary>
        [Common.Settings("Mobile.Context.StreetSweeper.AddTimeStampOverlay",
                        Comment = "Add TimeStamp to context image")]
        public static bool SettingAddTimeStampOverlay = false;

        /// <summary>
        /// When a hit occurs in Law Enforcement, enables the pop-up window.
        /// </summary>
        [Common.Settings("Mobile.Patroller.Hit.AllowPopupHit",
                        Comment = "Show popup window when a hit occurs")]
        public static bool SettingAllowPopupHit = true;

        /// <summary>
        /// Temporary. Allow multiple hits with same records in a row.
        /// </summary>
        [Common.Settings("Hit.AllowSameHitsInARow",
                        Comment = "Temporary setting to allow multiple hits with same records in a row.")]
        public static bool SettingAllowSameHitsInARow = false;

        /// <summary>
        /// Lever-arm offset from reference point to accelerometer (in LPR unit).
        /// </summary>
        [Common.Settings("IO.Services.AccelerometerOffset",
             Comment = "Lever-arm offset from reference point to accelerometer (in LPR unit)", Invisible = true)]
        public static string SettingAccelerometerOffset = string.Empty;

        /// <summary>
        /// Lever-arm offset from reference point to GPS antenna (right / forward / upward).
        /// </summary>
        [Common.Settings("IO.Services.AntennaOffset",
           Comment = "Lever-arm offset from reference point to GPS antenna", Invisible = true)]
        public static string SettingAntennaOffset = string.Empty;

        /// <summary>
        /// Backing field; it starts false because it has no initializer.
        /// </summary>
        private static bool m_settingAutoEnforceHotlistHit;

        /// <summary>Indicates whether to enforce Hotlist hit automatically.</summary>
        [Common.Settings("Hit.AutoEnforce.AutoEnforceHotlistHit")]
        public static bool SettingAutoEnforceHotlistHit
        {
            get { return m_settingAutoEnforceHotlistHit; }

            set
            {
                // Turning this on also turns on SettingEnforceAfterAcceptHit. Turning it off
                // leaves that flag as it was.
                if (value)
                {
                    // Can only be set if SettingEnforceAfterAcceptHit is true. 
                    SettingEnforceAfterAcceptHit = true;
                }

                // Stored after the dependency is raised, so readers never see this flag true while
                // the dependency is still false through this setter.
                m_settingAutoEnforceHotlistHit = value;
            }
        }

        /// <summary>Indicates whether to Auto accept Overtime hit automatically.</summary>
        [Common.Settings("Hit.AutoAccept.AutoAcceptOvertimeHit")]
        public static bool SettingAutoAcceptOvertimeHit = false;

        private static bool m_settingAutoEnforceOvertimeHit;

        /// <summary>Indicates whether to enforce Overtime hit automatically .</summary>
        [Common.Settings("Hit.AutoEnforce.AutoEnforceOvertimeHit")]
        public static bool SettingAutoEnforceOvertimeHit
        {
            get
            {
                return m_settingAutoEnforceOvertimeHit;
            }
            set
            {
                // Turning this on raises both the auto-accept and the enforce-after-accept flags
                // for overtime. Turning it off clears neither.
                if (value)
                {
                    // Can only be set if SettingAutoAcceptOvertimeHit is true. 
                    SettingAutoAcceptOvertimeHit = true;

                    // Can only be set if SettingEnforceAfterAcceptOvertimeHit is true.
                    SettingEnforceAfterAcceptOvertimeHit = true;
                }

                m_settingAutoEnforceOvertimeHit = value;
            }
        }

        /// <summary>Indicates whether to Auto accept permit hit automatically.</summary>
        [Common.Settings("Hit.AutoAccept.AutoAcceptPermitHit")]
        public static bool SettingAutoAcceptPermitHit = false;

        private static bool m_settingAutoEnforcePermitHit;

        /// <summary>Indicates whether to enforce permit hit automatically.</summary>
        [Common.Settings("Hit.AutoEnforce.AutoEnforcePermitHit")]
        public static bool SettingAutoEnforcePermitHit
        {
            get { return m_settingAutoEnforcePermitHit; }

            set
            {
                // Turning this on raises both permit flags. Turning it off leaves them unchanged.
                if (value)
                {
                    // Can only be set if SettingAutoAcceptPermitHit is true. 
                    SettingAutoAcceptPermitHit = true;

                    // Can only be set if SettingEnforceAfterAcceptPermitHit is true.
                    SettingEnforceAfterAcceptPermitHit = true;
                }

                m_settingAutoEnforcePermitHit = value;
            }
        }

        /// <summary>Indicates whether to Auto accept shared permit hit automatically.</summary>
        [Common.Settings("Hit.AutoAccept.AutoAcceptSharedPermitHit")]
        public static bool SettingAutoAcceptSharedPermitHit = false;

        private static bool m_settingAutoEnforceSharedPermitHit;

        /// <summary>Indicates whether to enforce Shared Permit hit automatically.</summary>
        [Common.Settings("Hit.AutoEnforce.AutoEnforceSharedPermitHit")]
        public static bool SettingAutoEnforceSharedPermitHit
        {
            get { return m_settingAutoEnforceSharedPermitHit; }

            set
            {
                // Turning this on raises both shared permit flags. Turning it off leaves them
                // unchanged.
                if (value)
                {
                    // Can only be set if SettingAutoAcceptSharedPermitHit is true. 
                    SettingAutoAcceptSharedPermitHit = true;

                    // Can only be set if SettingEnforceAfterAcceptSharedPermitHit is true.
                    SettingEnforceAfterAcceptSharedPermitHit = true;
                }

                m_settingAutoEnforceSharedPermitHit = value;
            }
        }

        /// <summary>Indicates whether to download download files infos like hotlists automatically when green LED appears
        /// </summary>
        [Common.Settings("Mobile.Patroller.UserInterface.AutoPopUpListDownloadInfos",
                        Comment = "Set to true to automatically pop up the screen displaying download files infos like hotlists when the download is complete and the LED turns green")]
        public static bool SettingAutoPopUpListDownloadInfos = false;

        /// <summary> Minimal number of points for the auto selection. </summary>
        [Common.Settings("Hit.AutoSelectMinimalPoints",
                        Invisible = PatrollerInstallationType.CurbSense)]
        public static int SettingAutoSelectMinimalPoints = 2;

        /// <summary> Auto select permits for overtime. </summary>
        public static bool SettingAutoSelectOvertime = false;

        /// <summary> Auto select permits for shared permit. </summary>
        public static bool SettingAutoSelectPermit = false;

        /// <summary>
        /// Preferred column of the permits table to sort on
        /// </summary>
        [Common.Settings("Permit.PreferredSortColumn",
                         Comment = "Preferred column of the permits table to sort on")]
        public static string SettingPreferredPermitSortColumn = null;

        /// <summary>
        /// Preferred direction of sort for the Patroller Permit selection table
        /// </summary>
        [Common.Settings("Permit.PreferSortAscending",
                         Comment = "Preferred direction of sort for the PreferredPermitSortColumn")]
        public static bool SettingPreferPermitSortAscending = false;

        /// <summary>
        /// Preferred column of the shared permits table to sort on
        /// </summary>
        [Common.Settings("SharedPermit.PreferredSortColumn",
                         Comment = "Preferred column of the shared permits table to sort on")]
        public static string SettingPreferredSharedPermitSortColumn = null;

        /// <summary>
        /// Preferred direction of sort for the Patroller Shared Permit selection table
        /// </summary>
        [Common.Settings("SharedPermit.PreferSortAscending",
                         Comment = "Preferred direction of sort for the PreferredSharedPermitSortColumn")]
        public static bool SettingPreferSharedPermitSortAscending = false;

        /// <summary>
        /// Preferred column of the zone select table to sort on
        /// </summary>
        [Common.Settings("Zone.PreferredZoneSortColumn",
                         Comment = "Preferred column of the zone select table to sort on")]
        public static string SettingPreferredZoneSortColumn = null;

        /// <summary>
        /// Preferred direction of sort for the Patroller Zone selection table
        /// </summary>
        [Common.Settings("Zone.PreferSortAscending",
                         Comment = "Preferred direction of sort for the PreferredZoneSortColumn")]
        public static bool SettingPreferZoneSortAscending = false;

        /// <summary>
        /// Maximum distance to snap onto a defined zone
        /// </summary>
        [Common.Settings("Hit.AutoSelectRadius",
                        Invisible = PatrollerInstallationType.CurbSense)]
        public static double SettingAutoSelectRadius = 5.0;

        /// <summary>
        /// When set, skip the calculation of inactive permits associated to PermitRestrictions (save CPU
        /// on hit detection)
        /// </summary>
        [Common.Settings("Hit.SkipInactivePermitsHitDetection",
                        Comment = "When set, skip the calculation of inactive permits associated to PermitRestrictions (save CPU on hit detection)")]
        public static bool SkipInactivePermitsHitDetection = false;

        /// <summary>Auto select Zone.</summary>
        public static bool SettingAutoSelectZone = false;

        #endregion

        #region General

        /// <summary>Initial value for the camera exposure control at startup.</summary>
        [Common.Settings("Mobile.IMM.CameraExposureOnStartup",
           Comment = "Initial value for the camera exposure control at the start of the application.")]
        public static int SettingCameraExposureOnStartup = 14;

        /// <summary>Software Authentication Credentials for the Axis camera</summary>
        [Common.Settings("Mobile.Context.StreetSweeper.CameraLogin",
            Comment = "Login name. Leave blank if credentials are not required")]
        public static string SettingCameraLogin = "root";

        /// <summary>Software Authentication Credentials for the Axis camera</summary>
        [Common.Settings("Mobile.Context.StreetSweeper.CameraPassword",
            Comment = "Password. Leave blank if credentials are not required")]
        public static string SettingCameraPassword = defaultUsername;

        /// <summary>Server name for the Axis camera</summary>
        [Common.Settings("Mobile.Context.StreetSweeper.CameraServerName",
            Comment = "Machine name or ip address of camera.")]
        public static string SettingCameraServerName = "192.168.10.112";

        /// <summary>Array of connections for PlateEventAccumulator</summary>
        [Common.Settings("PlateEventAccumulator.ConnectionSettings", Comment = "List of all Sharps to connect to.")]
        public static ConnectionSettings[] SettingConnections = new ConnectionSettings[] { };

        /// <summary>Connection string format</summary>
        [Common.Settings("Database.SQL2005.ConnectionStringGeneric",
           Comment = "The connection string format to the database.")]
        public static string SettingConnectionStringFormat = DefaultConnectionString;

        /// <summary>Contex file name</summary>
        [Common.Settings("Mobile.Context.FileName", Comment = "Full name of the context file to be used.")]
        public static string SettingContextFileName = string.Empty;

        /// <summary>
        /// Flag to continue writing data into database after size threshold reached
        /// </summary>
        [Common.Settings("Mobile.Database.ContinueWritingBeyondSizeThreshold",
            Invisible = true, Comment = "Flag to continue writing data to database after size threshold has been reached. This setting is used in conjuction with DatabaseSizePollerInterval and DatabaseSizeThreshold")]
        public static bool SettingContinueWritingBeyondSizeThreshold = false;

        /// <summary>
        /// Size in seconds.
        /// </summary>
        [Common.Settings("Mobile.Database.DatabaseSizePollerInterval",
            Invisible = true, Comment = "Interval in seconds at which a poller will check the database size. If size is beyond the DatabaseSizeThreshold setting, the user will be warned the user.")]
        public static int SettingDatabaseSizePollerInterval = 30;

        /// <summary>
        /// Size in megabytes.
        /// </summary>
        [Common.Settings("Mobile.Database.DatabaseSizeThreshold",
            Invisible = true, Comment = "Size of the database beyond which the user should be warned that it is almost full. The value is in megabytes.")]
        public static int SettingDatabaseSizeThreshold = 3800;

        /// <summary>
        /// Id of the default plate state to use when keying in plates. If empty, then the last state selected will become the default.
        /// </summary>
        [Common.Settings("Mobile.Patroller.Keyboard.DefaultPlateState",
                         Comment = "Default state when entering plates manually.")]
        public static string SettingDefaultPlateState = "";

        /// <summary>
        /// Overrides the Patroller's plate distance.
        /// </summary>
        [Common.Settings("Mobile.Patroller.PlatePositionTranslationOverride.Distance",
            Comment = "Overrides the distance of the plate to the camera")]
        public static string PlatePositionTranslationOverrideDistance = "";

        /// <summary>
        /// Overrides the Patroller's plate orientation.
        /// </summary>
        [Common.Settings("Mobile.Patroller.PlatePositionTranslationOverride.Orientation",
            Comment = "Overrides the orientation of the camera")]
        public static string PlatePositionTranslationOverrideOrientation = "";

        /// <summary>
        /// Delay time, in seconds, to report lost connection between SC and Patroller to SC.
        /// It is used only for MotoScan which connects to SC on Patroller's sled.
        /// When the connection is lost, this setting let SC wait the specified delay, hopping
        /// to have the connection back. If the connection is not re-established after the delay,
        /// the loss is notified.
        /// </summary>
        [Common.Settings("Gateway.DelayBeforeReportingLostConnection",
            Invisible = true, Comment = "Delay (in seconds) before reporting a lost connection between Patroller and SC (only for MotoScan).")]
        public static int SettingDelayBeforeReportingLostConnection = 1;

        /// <summary>
        /// When offloading, if true, will delete all event records of the following tables: userlogins, images, hotlisthits, vehicles, unitstates, tireimages, cameras, and attributes.
        /// </summary>
        [Common.Settings("Offload.DeleteRecordsOnSuccessfulOffload",
            Comment = "If true, on a successful offload, will delete all records of userlogins, images, hotlisthits, vehicles, unitstates, tireimages, cameras, and attributes. ")]
        public static bool SettingDeleteRecordsOnSuccessfulOffload = false;

        /// <summary>
        /// If true, display hits in sorted order by priority
        /// If false, display hits based on the time they were detected
        /// </summary>
        [Common.Settings("Mobile.Patroller.Hit.DisplayHitsByPriority",
                        Comment = "Setting to display hits by priority if true otherwise they will be displayed by detection time")]
        public static bool SettingDisplayHitsByPriority = false;

        /// <summary>Display Hotlist Status LED on the top right</summary>
        [Common.Settings("Mobile.Patroller.UserInterface.DisplayHotlistStatusLED",
                        Comment = "Set to true to display the hotlist status LED.")]
        public static bool SettingDisplayHotlistStatusLed = false;

        /// <summary>Enable the General Context Menu.</summary>
        [Common.Settings("Mobile.Patroller.System.EnableContextMenu",
                        Comment = "Enable the general context menu.")]
        public static bool SettingEnableContextMenu = true;

        /// <summary>Enable Right slide buttons</summary>
        [Common.Settings("Mobile.Patroller.UserInterface.EnableMainButtons",
                        Comment = "Set to false to have the following buttons disabled: Hit, Zone, ShowDue, Manual Capture, Cameras. In RivertonStreetSweeper context, this setting has to be false")]
        public static bool SettingEnableMainButtons = true;

        /// <summary>
        /// Gets or sets the enable state of the minimize button.
        /// </summary>
        [Common.Settings("Mobile.Patroller.System.EnableMinimizeButton",
                        Comment = "The enable state of the Minimize button.")]
        public static bool SettingEnableMinimizeButton = false;

        /// <summary>Hides the read details panel.</summary>
        [Common.Settings("Mobile.Patroller.UserInterface.HideReadDetails",
                        Comment = "Indicates whether the read details pane should be hidden.")]
        public static bool SettingHideReadDetails = false;

        /// <summary>Show or Hide the windows taskbar if it is present.</summary>
        [Common.Settings("Mobile.Patroller.UserInterface.IsTaskbarDisplayed",
                        Comment = "Indicates whether the local taskbar is displayed or not.")]
        public static bool SettingIsTaskbarDisplayed = true;

        /// <summary>
        /// Backing field for SettingNtpUrl. The property stores any value, including null or empty,
        /// without checking it.
        /// </summary>
        private static string s_settingNtpUrl = "pool.ntp.org";

        /// <summary>NTP URL to check the local time.</summary>
        [Common.Settings("Mobile.Patroller.System.NtpUrl",
                        Comment = "URL used to check the internet time", Invisible = true)]
        public static string SettingNtpUrl
        {
            get { return s_settingNtpUrl; }
            set { s_settingNtpUrl = value; }
        }

        /// <summary>Indicates whether a read can be deleted.</summary>
        [Common.Settings("Hit.Mlpi.EnableReadDeletion",
                        Comment = "Indicates whether a read can be deleted.")]
        public static bool SettingEnableReadDeletion = false;

        /// <summary>Enables the simple host service.</summary>
        [Common.Settings("SimpleHost.UseService",
                        Invisible = false, Comment = "If true, the simple host service will be started. This service enables a client to get information from the database.")]
        public static bool SettingEnableSimpleHost = false;

        /// <summary>Maximum size of the queue which the hit caching listener will use when it is caching pending hits.</summary>
        [Common.Settings("SimpleHost.DefaultMaxPendingHitsQueueSize",
                        Invisible = true, Comment = "Maximum size of the queue which the HitChachingListener will use when it is caching pending hits.")]
        public static int SettingDefaultMaxPendingHitsQueueSize = 50;

        /// <summary>Enables the enforcement popup when too many reads are passed from MLPI.</summary>
        [Common.Settings("Hit.Mlpi.EnableTooManyReadsPopup",
                        Comment = "In Mlpi mode, enables a pop-up message if too many plate are read in for a given row.")]
        public static bool SettingEnableTooManyReadsPopup = false;

        /// <summary>
        /// If true, all messages exchanged between the Gateway and the Patroller are encrypted.
        /// </summary>
        [Common.Settings("Gateway.EncryptCommunicationChannel",
                        Comment = "If true, all messages exchanged between the Gateway and the Patroller will be encrypted.")]
        public static bool SettingEncryptWcfCommunicationChannel = false;

        /// <summary>
        /// Font size scaling, in percent, applied on the read details and on the hit panels.
        /// Minimum is 100%, maximum is 150%.
        /// </summary>
        [Common.Settings("Mobile.Patroller.Display", Invisible = true, Minimum = 100, Maximum = 150,
                        Comment = "Scales the font size on the Read and Hit panels.")]
        public static double SettingFontSizeScaling = 100;

        /// <summary>
        /// Defines the embedded mode. Application interaction is limited from outside of the application when embedded.
        /// </summary>
        [Common.Settings("EmbeddedMode.EnableEmbeddedMode",
                        Comment = "Enables embedded mode. Patroller application window interaction is limited to be embedded.")]
        public static bool SettingsEmbeddedMode = false;

        /// <summary>
        /// Embedded mode window width size when embedded mode.
        /// </summary>
        [Common.Settings("EmbeddedMode.WindowSizeWidth",
                        Comment = "Patroller application window width when embedded.", Minimum = 640, Maximum = 10000)]
        public static int SettingsEmbeddedModeWindowsWidth = 1280;

        /// <summary>
        /// Embedded mode window height size when embedded mode.
        /// </summary>
        [Common.Settings("EmbeddedMode.WindowSizeHeight",
                        Comment = "Patroller application window height when embedded.", Minimum = 358, Maximum = 10000)]
        public static int SettingsEmbeddedModeWindowsHeight = 720;

        /// <summary>
        /// Embedded mode window top position when embedded mode.
        /// </summary>
        [Common.Settings("EmbeddedMode.WindowPositionTop",
                        Comment = "Patroller application window top pixel when embedded.", Minimum = 0, Maximum = 10000)]
        public static int SettingsEmbeddedModeWindowsTop = 0;

        /// <summary>
        /// Embedded mode window left position when embedded mode.
        /// </summary>
        [Common.Settings("EmbeddedMode.WindowPositionLeft",
                        Comment = "Patroller application window left pixel when embedded.", Minimum = 0, Maximum = 10000)]
        public static int SettingsEmbeddedModeWindowsLeft = 0;

        /// <summary>
        /// Enforce a hotlist hit after the user selects the accept button.
        /// </summary>
        [Common.Settings("Mobile.Patroller.Hit.EnforceAfterAcceptHit",
                        Comment = "Enforce hit after user select accept button. Applies only for HotlistHit")]
        public static bool SettingEnforceAfterAcceptHit = false;

        /// <summary>Enforce an overtime hit after the user selects the accept button.</summary>
        [Common.Settings("Mobile.Patroller.Hit.EnforceAfterAcceptOvertimeHit",
                        Comment = "Enforce hit after user select accept button. Applies only for OvertimeHit")]
        public static bool SettingEnforceAfterAcceptOvertimeHit = false;

        /// <summary>Enforce a permit hit after the user selects the accept button.</summary>
        [Common.Settings("Mobile.Patroller.Hit.EnforceAfterAcceptPermitHit",
                        Comment = "Enforce hit after user select accept button. Applies only for PermitHit")]
        public static bool SettingEnforceAfterAcceptPermitHit = false;

        /// <summary>Enforce a shared permit hit after the user selects the accept button.</summary>
        [Common.Settings("Mobile.Patroller.Hit.EnforceAfterAcceptSharedPermitHit",
                        Comment = "Enforce hit after user select accept button. Applies only for SharedPermitHit")]
        public static bool SettingEnforceAfterAcceptSharedPermitHit = false;

        /// <summary>Possible expiry in number of days for new wanted.</summary>
        [Common.Settings("Mobile.Patroller.ExpirationOptionsForNewWanted",
                        Comment = "The possible values of expiry in days for new wanted. If empty, will skip this functionality.")]
        public static int[] SettingExpirationOptionsForNewWanted = new int[] { };

        /// <summary>The folder path where the database files will be created and replicated.
        /// If null or empty then the default path will be used when creating the database.</summary>
        [Common.Settings("Database.SQL2005.Folder",
            Comment = "The folder path where the database files will be created and replicated. If left empty, the database files will be created in the server default directory.",
            RegularExpression = RegexType.Path)]
        public static string SettingFolder = GetDefaultSettingFolder();

        /// <summary>
        /// If true, will disable all exit APPLICATION methods (window x button, alt-f4, etc.) except for the offload exit.
        /// OffloadMethod must be set to other than None and setting Offload.OffloadExit must be set to other than None.
        /// Also, Offload.OffloadEventTypes must have UnitState and Read data selected.
        /// </summary>
        [Common.Settings("Offload.ForceOffloadBeforeExit",
            Comment = "If true, will disable all methods of exiting application except via an offload. Setting Offload.OffloadMethod must be other than None and setting Offload.OffloadExit must be other than None for this to take effect.")]
        public static bool SettingForceOffloadBeforeExit = false;

        /// <summary>
        /// Defines a tolerance to trust the gps merge odometry calibration factor. Any calibration results less than a magnitude 
        /// of MapEngine.GpsCorrection.GpsOdometryCalibrationTolerance can be trusted to brings positive contributions toward optimal gps odometry calibration.
        /// </summary>
        [Common.Settings("Mapping.Mobile.MapEngine.GpsCorrection.GpsOdometryCalibrationTolerance",
                           Comment = "Represents the error within which the odometry calibration factor is correct with near 100% certainty. For instance, a value of 0.4 means that we're pretty much 100% sure that a calibration result from the gps matcher is accurate withing 40%. The smaller the value, the more aggressive will be the gps odometry calibration corrections.")]
        public static double SettingGpsOdometryCalibrationTolerance = 0.4;

        /// <summary>
        /// Hides the New Wanted button. False for operations that require New Wanted.
        /// </summary>
        [Common.Settings("Mobile.Patroller.UserInterface.HideNewWantedButton",
                        Comment = "Set to true to hide the button that let the user enter new wanted plates.")]
        public static bool SettingHideNewWanted = false;

        /// <summary>
        /// Hides the Review Options in the Hit Viewer. 
        /// This setting should not be used in conjunction with SettingHideNewWanted
        /// </summary>
        [Common.Settings("Mobile.Patroller.UserInterface.HideReviewOptions",
                        Comment = "Set to true to hide the 'Review reads' and 'Review hits' buttons.")]
        public static bool SettingHideReviewOptions = false;

        /// <summary>
        /// Sets the maximum width allowed for the attributes
        /// </summary>
        [Common.Settings("Mobile.Patroller.UserInterface.HitViewer.AttributesMaxWidth",
                        Comment = "Sets the maximum width allowed for the attributes.")]
        public static int HitViewerAttributesMaxWidth = 400;

        /// <summary>
        /// true to circle plate on context image
        /// </summary>
        [Common.Settings("Mobile.Patroller.HighlightPlateOnContextImage",
                        Comment = "true to circle plate on context image")]
        public static bool SettingHighlightPlateOnContextImage = true;

        /// <summary>
        /// The minimum amount of time in hours that a particular hit record remains in the database. Records
        /// that are older than this value will be deleted from the database at the start of the next shift.
        /// </summary>
        [Common.Settings("Mobile.Database.Durations.HitRecordStorageDuration",
                        Comment = "The minimum amount of time in hours that a particular hit record remains in the database. Records that are older than this value will be deleted from the database at the start of the next shift. Minimum value: 0.")]
        public static int SettingHitRecordStorageDuration = 144;

        /// <summary>Turns on/off incremental backup for in-vehicle application.</summary>
        [Common.Settings("Offload.IsBackupIncremental",
                       Comment = "Turn On/Off incremental backup for in-vehicle application.")]
        public static bool SettingIsOffloadIncremental = true;

        /// <summary>
        /// Turn on/off the past read rematching.
        /// </summary>
        [Common.Settings("Mobile.Patroller.Hit.IsPastReadMatchingEnabled",
           Comment = "Enable the read re-matching feature")]
        public static bool SettingIsPastReadMatchingEnabled = false;

        /// <summary>
        /// Defines if the user can select its own hotlist for matching
        /// </summary>
        [Common.Settings("Mobile.Patroller.Hit.IsUserSelectableHotlistEnabled",
                        Comment = "Enable the user selectable hotlist feature")]
        public static bool SettingIsUserSelectableHotlistEnabled = false;

        /// <summary>
        /// Creates debug information regarding the events that occur during the channel encryption process.
        /// This can be very useful in ironning out any issues during testing. In production environement this setting
        /// should remain OFF, as it impacts performance.
        /// </summary>
        [Common.Settings("Gateway.LogChannelEncryptionEvents",
                        Comment = "Enable or Disable writing the channel encryption events into log file 'WcfChannelEncryptionLogFile'. WARNING: DO NOT USE IN PRODUCTION, ONLY FOR DEBUGGING...",
                        Invisible = true)]
        public static bool SettingLogWcfChannelEncryptionEvents = false;

        /// <summary>
        /// Defines if we use the real-time read retention. If true, we won't save the reads in the database
        /// </summary>
        [Common.Settings("LawEnforcementPrivacy.RealTimeReadRetention",
                        Comment = "Enable the real-time retention for the read. No saved in DB. Real-time application delete",
                        Title = "Enable real-time read retention")]
        public static bool SettingsRealTimeReadRetention = false;

        /// <summary>
        /// Defines the duration in minutes after which a read will be deleted when using the real-time read retention.
        /// Only used when SettingsRealTimeReadRetention is enabled.
        /// </summary>
        [Common.Settings("LawEnforcementPrivacy.ReadRetentionTime",
                        Comment = "Lifetime of the reads in minute for the real-time retention",
                        Maximum = 60, Minimum = 1, Title = "Read retention time (minutes)")]
        public static int SettingsRealTimeReadRetentionTime = 3;

        /// <summary>Defines the CalveRix speed correction.</summary>
        [Common.Settings("Mapping.Mobile.MapEngine.MapCorrection.MapDistanceCorrectionSpeed",
                        Invisible = true, Comment = "Represents the map matching correction speed for the vehicle location, expressed in m/m (corrected meters/traveled meters). The greater the value, the more aggressive will be the map matching location corrections.")]
        public static double SettingMapDistanceCorrectionSpeed = 0.3;

        /// <summary>
        /// Default value for downloaded config.
        /// </summary>
        public static double s_settingMapCorrectionConfidenceValueThresholdQualaZoNavigationDefault = 0.1; // 10%.

        /// <summary>
        /// Default value for in-memory options file.
        /// </summary>
        public static double s_settingMapCorrectionConfidenceValueThresholNavBoxDefault = 0.0; // 0%. Map matching always enabled.

        /// <summary>Defines the map matching confidence value threshold</summary>
        [Common.Settings("Mapping.Mobile.MapEngine.MapCorrection.ConfidenceValueThreshold",
                        Invisible = true, Comment = "The minimum confidence value we accept to apply the map matching correction. The confidence value comes from BeNomap map matching. From CalveRix documentation, under 0.5 the result is not trustable, no correction in that case. Put to 0 to disable the use of the confidence value")]
        public static double SettingMapCorrectionConfidenceValueThreshold = s_settingMapCorrectionConfidenceValueThresholNavBoxDefault;

        /// <summary>
        /// If the distance (in meters) between the vehicle and the closest map item is greater than this value, no snapping will occur.
        /// </summary>
        [Common.Settings("Mapping.Mobile.MapEngine.MapCorrection.MaxDistanceError",
                        Comment = "If the distance (in meters) between the vehicle and the closest map item is greater than this value, no snapping will occur.")]
        public static double SettingMaxDistanceError = 20;

        /// <summary>
        /// The maximum amount of time in hours that a particular user can be logged out and still resume his shift 
        /// when login back in again. When this period is elapsed, of if a different user logs in, then it is considered to be 
        /// a new shift and the data presented to the user reflects that. A value of zero desactivates this bridging feature,
        /// meaning that is is a new shift every time a user logs in.
        ///
        /// Setting this value to a value over the minimum storage duration and under the record display duration will 
        /// have the following behavior; if the user is logged out at a time that is covered by the record display duration, and
        /// is logged back in again at a time that is also covered by the record display duration, then it is deemed to be a continuation
        /// of his shift as long as the logout duration has not been exceeded.
        ///</summary>
        [Common.Settings("Mobile.Database.Durations.MaxLogoutDuration",
                        Comment = "The maximum amount of time in hours that a particular user can be logged out and still resume his shift when login back in again. When this period is elapsed, of if a different user logs in, then it is considered to be a new shift and the data presented to the user reflects that. A value of zero desactivates this bridging feature, meaning that is is a new shift every time a user logs in. Minimum value: 0.")]
        public static int SettingMaxLogoutDuration = 4;

        /// <summary>
        /// Angle above which the map is realigned with the vehicle heading.
        /// </summary>
        [Common.Settings("Mapping.Display.MapRotation.MinAngleToRotateMap",
            Invisible = true, Comment = "Minimum angle difference between vehicle heading and map orientation that is required before the map is realigned with the vehicle heading.")]
        public static int SettingMinAngleToRotateMap = 5;

        /// <summary>
        /// The minimum confidence score to accept a read. Reads with a confidence score under
        /// this value will be discarded.
        /// </summary>
        [Common.Settings("ConfidenceScore.MinimumConfidenceScore",
                        Comment = "Minimum confidence score to accept a read. Reads with confidence score below this value will be rejected.",
                        Maximum = 100,
                        Minimum = 0,
                        Title = "Min confidence score to accept read"
                    )]
        public static int SettingMinConfidenceScoreToAcceptRead = 0;

        /// <summary>The database name in Mobile.</summary>
        [Common.Settings("Database.SQL2005.DatabaseNameMobile",
           Comment = "The database name in Mobile. Will only be used in Mobile application.")]
        public static string SettingName = "QualaZoMobile";

        /// <summary>
        /// Maximum number of backups allowed for position log file.
        /// </summary>
        [Common.Settings("Mobile.Simulation.MaximumNumberOfBackups",
                        Comment = "Maximum number of backups allowed for the log file 'MapPositionDebugFile'")]
        public static int SettingNumberOfBackupOfPositionDebugFile = 1;

        /// <summary>
        /// Allow Simulator Odometry Speed setting
        /// </summary>
        [Common.Settings("Mobile.Simulation.OdometrySimulatorSpeed(m/s)")]
        public static int SettingOdometrySpeed = 5;

        /// <summary>
        /// Drive where the offload will be done.
        /// </summary>
        [Common.Settings("Offload.OffloadDrive", Comment = "Drive where the offload will be done. E.g.: D:\\",
            RegularExpression = RegexType.Drive)]
        public static string SettingOffloadDrive = AssemblyUtil.ExecutableRootPath;

        /// <summary>
        /// When we started the offload process, this is the list of types that will be exported,
        /// unless saved with a user offload process.
        /// </summary>
        [Common.Settings("Offload.EventTypes", Comment = "Types of events offloaded to the server.")]
        public static OffloadEventType SettingOffloadEventTypes = OffloadEventType.HitEnforced |
                                                                  OffloadEventType.HitNotEnforced |
                                                                  OffloadEventType.HitRejected |
                                                                  OffloadEventType.Read |
                                                                  OffloadEventType.UnitState;

        /// <summary>
        /// The exit procedure after offload : None, go back to the application; Exit, MobileServer, MobileClient and IO.Services, if running, are exited; Shutdown.
        /// Note that, first, if PowerManagement.UsePowerManagement is true, the mode is automatically set to Shutdown.Next, 'Shutdown' doesn't work with laptops.
        /// </summary>
        [Common.Settings("Offload.OffloadExit",
            Comment = "The exit procedure after offload: 'None', go back to the application; 'Exit', MobileServer, MobileClient and IO.Services, if running, are exited; 'Shutdown'. Note that, first, if PowerManagement.UsePowerManagement is set to true, the mode is automatically set to Shutdown. Next, 'Shutdown' doesn't work with laptops: choose 'Exit' instead.")]
        public static OffloadExitType SettingOffloadExit = OffloadExitType.None;

        /// <summary>Indicates if all the unused images will be included in a backup</summary>
        [Common.Settings("Offload.AreAllImagesIncludedOnBackup",
          Comment = "Specifies if all the images will be offloaded (=true), or only those that belong to a Hit (=false).")]
        public static bool SettingOffloadIncludesAllImages = true;

        /// <summary>
        /// The maximum file size (in MB) of each offloaded file created when using encryption.
        /// </summary>
        [Common.Settings("Offload.MaxFileSize",
            Comment = "The maximum size (in MB) for any given offload file, approximately. Once an offload file reaches this size the offload will continue in a new file")]
        public static double SettingOffloadMaxFileSizeInMb = 1;

        /// <summary>Path to a file that contains the public key for encryption</summary>
        [Common.Settings("Offload.PublicKey",
            Comment = "Path to the public key file that will be used to protect the encryption of the offload files")]
        public static string SettingOffloadPublicKey = string.Empty;

        /// <summary>The timeout for SQL queries. Since 7M we are using the batched off-loader. 
        /// This changed the SQL queries timeout from infinite to 1800.</summary>
        [Common.Settings("Database.SQL2005.OffloadQueryTimeout",
            Comment = "The timeout for reads/hits SQL queries in seconds. Although used when offloading, these queries are not only used by the offload workflow.")]
        public static int SettingOffloadQueryTimeout = (int)TimeSpan.FromMinutes(30).TotalSeconds;

        /// <summary>
        /// If true, offloaded data is encrypted.
        /// </summary>
        [Common.Settings("Offload.UseEncryption",
            Comment = "When checked, offload data will be encrypted")]
        public static bool SettingOffloadUseEncryption = false;

        /// <summary>The number of seconds is gone back to retrieve the overview image.</summary>
        [Common.Settings("Mobile.Context.StreetSweeper.OverviewImageDelay",
                        Comment = "The number of seconds is gone back to retrieve the overview image.")]
        public static int SettingOverviewImageDelay = 2;

        /// <summary>The full simulator path.</summary>
        [Common.Settings("Mobile.Simulation.PathSimulationFile")]
        public static string SettingPathSimulationFile = @"D:\QualaZo\Simulator\GpsOdometry\MapPositionDebugFile.log";

        /// <summary>
        /// Enable to pause plates reading while accepting hits
        /// </summary>
        [Common.Settings("Mobile.Patroller.Hit.PauseReadPlates",
                        Comment = "Enable to pause plates reading while accepting hits.")]
        public static bool SettingPauseReadPlates = false;

        /// <summary>Enable or Disable writing debugging information into log file 'MapPositionDebugFile'</summary>
        [Common.Settings("Mobile.Simulation.LogGPS_OdometryFile",
            Comment = "Enable or Disable writing debugging information into log file 'MapPositionDebugFile'")]
        public static bool SettingPositionDebugFile = false;

        /// <summary>
        /// Determines the preferred open parking bay for long-term overtime operations
        /// </summary>
        [Common.Settings("Hit.Overtime.PerferredLongTermOvertimeZone")]
        public static string SettingPreferredLongTermOvertimeZone = string.Empty;

        /// <summary>
        /// Absolute path of the folder where to save hits for the MDT system.
        /// </summary>
        [Common.Settings("Mobile.Context.Scofflaw.MDT.QueriesPath",
            Comment = "Absolute path of the folder where to save hits as .txt files. May end without '\\'.")]
        public static string SettingQueriesPath = "C:\\ScofflawMDTShared\\Queries\\";

        /// <summary>
        /// Define if we add a space between Plate type and the Plate number in the dbf.
        /// </summary>
        [Common.Settings("Mobile.Context.Scofflaw.MDT.AddSpaceAfterPlateType",
            Comment = "Indicates whether a space character must be inserted between the Plate type and the Plate number in the output file.")]
        public static bool SettingAddSpaceAfterPlateType = true;

        /// <summary>To enable read fusion</summary>
        [Common.Settings("ReadFusion.Enabled", Comment = "Is read fusion enabled.")]
        public static bool SettingReadFusionEnabled = false;

        /// <summary>
        /// Defines the maximum amount of time in seconds to wait before a read can be propagated when doing read fusing.
        /// </summary>
        [Common.Settings("ReadFusion.MaxLatencySeconds",
            Comment = "Maximum latency (in seconds) between the reception of the read and the propagation to the remaining of the Patroller (when doing read fusing).", Maximum = 30, Minimum = 1, Title = "Maximum latency (in seconds)")]
        public static int SettingReadFusingMaxLatencySeconds = 3;

        /// <summary>Indicates whether the IMM is reading plates when the vehicle is moving backward.</summary>
        [Common.Settings("Mobile.IMM.Plates.Read.WhenMovingBackward",
                        Comment = "Determines whether the plates are read when the vehicle is moving backward.")]
        public static bool SettingReadPlatesWhenMovingBackward = true;

        /// <summary>Indicates whether the IMM is reading plates when the vehicle is stopped.</summary>
        [Common.Settings("Mobile.IMM.Plates.Read.WhenStopped",
                        Comment = "Determines whether the plates are read when the vehicle is stopped.")]
        public static bool SettingReadPlatesWhenStopped = true;

        /// <summary>
        /// The minimum amount of time in hours that a particular record is displayed to the user
        /// (This value should always be greater than the setting LinkReadPersistanceDuration in case of overtime)
        /// Records that are older than this value will disappear from the user at the start of the next shift.
        /// </summary>
        [Common.Settings("Mobile.Database.Durations.RecordDisplayDuration",
                        Comment = "The minimum amount of time in hours that a particular record is displayed to the user. (This value should always be greater than the setting LinkReadPersistanceDuration in case of overtime)"
        + "  Records that are older than this value will disappear from the user at the start of the next shift. Minimum value: 0.")]
        public static int SettingRecordDisplayDuration = 12;

        /// <summary>
        /// The minimum amount of time in hours that a particular record is searchable by the user.
        /// Records that are older than this value will not be searchable anymore at the start of the next shift.
        /// </summary>
        [Common.Settings("Mobile.Database.Durations.RecordSearchDuration",
                        Comment = "The minimum amount of time in hours that a particular record is searchable by the user. Records that are older than this value will not be searchable anymore at the start of the next shift. Minimum value: 0.")]
        public static int SettingRecordSearchDuration = 48;

        /// <summary>
        /// The minimum amount of time in hours that a particular record remains in the database. Records
        /// that are older than this value will be deleted from the database at the start of the next shift.
        /// </summary>
        [Common.Settings("Mobile.Database.Durations.RecordStorageDuration",
                        Comment = "The minimum amount of time in hours that a particular record remains in the database. Records that are older than this value will be deleted from the database at the start of the next shift. Minimum value: 0.")]
        public static int SettingRecordStorageDuration = 144;

        /// <summary>Same position radius in meters.</summary>
        [Common.Settings("Hit.Overtime.SamePositionRadius",
                        Comment = "Same position tolerance in meters", Minimum = 0.0)]
        public static double SettingSamePositionRadius = 15.0;

        /// <summary>Setting for the port number to discover slaves with UDP.</summary>
        [Common.Settings("SharpDiscovery.Port", Comment = "Set the port number used to discover the sharps using UDP. The sharps must be configured to use the same port.")]
        public static int SettingsDiscoveryPort = 5000;

        /// <summary>
        /// Debug setting. Setting to true will output the decrypted file as it is loaded
        /// in memory. Warning: the file may be huge!.
        /// </summary>
        [Common.Settings("Hit.Hotlist.DumpDecryptedFile", Comment = "Set to true to output the decrypted file as it is loaded in memory.", Invisible = true)]
        public static bool SettingsDumpDecryptedFile = false;

        /// <summary>Defines the seuil to limit the number of OCR errors treated by license plate entry.</summary>
        [Common.Settings("Hit.Hotlist.FuzzyMatcherThreshold", Comment =
            "Defines the maximum number of entries the Fuzzy Matcher can support. If the number of entries of a Plate list exceeds that number, the Simple Matcher is automatically selected.",
                        Invisible = true)]
        public static int SettingsFuzzyMatcherThreshold = (int)Math.Pow(10, 6) * 2;// 2 million entries

        /// <summary>
        /// Enable the forced exact match to prevent all fuzzy logic when doing a match with the shared permits.
        /// </summary>
        [Common.Settings("SharedPermit.Hits.ForceExactMatch",
                         Comment = "Force the Shared Permit matcher to perform an exact match regardless of MatcherSettings.",
                         Invisible = PatrollerInstallationType.CurbSense)]
        public static bool SettingsForceExactMatch = true;

        /// <summary>
        /// Url of the service where the simple host service is offered.
        /// </summary>
        [Common.Settings("SimpleHost.Address",
            Comment = "The network address where the service is offered.", Invisible = true)]
        public static string SettingSHAddress = DefaultSimpleHostServiceUrl;

        /// <summary>
        /// If true, will popup a textbox to enter a comment for a new wanted. Only supported on non-touch screens.
        /// </summary>
        [Common.Settings("Mobile.Patroller.ShowCommentFormForNewWanted",
            Comment = "If true, will popup a textbox to enter a comment for a new wanted. Only supported on non-touch screens.")]
        public static bool SettingShowCommentFormForNewWanted = false;

        /// <summary>
        /// Setting to choose in which order the hits are shown.
        /// If true, the first hit encountered is displayed - display record (1/n)
        /// If false, the latest hit is displayed - display record (n/n)
        /// </summary>
        [Common.Settings("Mobile.Patroller.Hit.FirstOnTop",
                        Comment = "Setting to choose in which order the hits are shown. If true, the first hit encountered is displayed - display record (1/n)")]
        public static bool SettingShowHitFirstOnTop = false;

        /// <summary>Display the overview label if the overview image exists.</summary>
        [Common.Settings("Mobile.Patroller.UserInterface.ShowOverviewLabel",
                        Comment = "Set to true display the label of overview if the overview image exists")]
        public static bool SettingShowOverviewLabel = false;

        /// <summary>Shutter speed value when the weather control is set to cloudy.</summary>
        [Common.Settings("Mobile.IMM.ShutterSpeedForCloudy",
           Invisible = true, Comment = "The shutter speed value when weather control is set to cloudy.")]
        public static int SettingShutterSpeedForCloudy = 4;

        /// <summary>
        /// If set to true then the app will be on top and that's where it's the most visible.
        /// if set to false then the app will be minized and not see
        /// </summary>
        [Common.Settings("Mobile.Patroller.Minimize.SilentMode",
                        Comment = "If set to true, the application will be minimized to the system tray. The window will only appear when a hit is encountered")]
        public static bool SettingSilentMode = false;

        /// <summary>Gets or sets the value that indicates if the simulator is activated or not.</summary>
        public static bool SettingUseSimulator = false;

        /// <summary>Gets or sets the value that indicates which simulator to activate.</summary>
        [Common.Settings("Mobile.Simulation.UseSimulator")]
        public static SimulatorType SettingUseSimulatorType = SimulatorType.None;

        /// <summary>
        /// The simulator address
        /// </summary>
        public static string SettingSimulatorAddress = "localhost";

        /// <summary>
        /// The simulator port
        /// </summary>
        public static int SettingSimulatorPort = 1234;

        /// <summary>Navigation diagnostic logging mode.</summary>
        [Common.Settings("Traces.NavigationDiagnosticLogs",
            Comment = "Enables logging of QualaZo Navigation diagnostic blob. This settings should be used for debug purposes only.")]
        public static NavLogMode SettingsNavigationDiagnosticLogs = NavLogMode.Off;

        /// <summary>When enabled, logs of certain user actions are added as they are performed.</summary>
        [Common.Settings("Traces.EnableUserActionsLogs",
            Comment = "Enables logging of certain user actions alongside the regular logs. This settings should be used for debug purposes only.")]
        public static bool SettingsLogUserActions = true;

        /// <summary>When enabled, logs detailed messages.</summary>
        [Common.Settings("Traces.EnableAdvancedDebuggingLogs",
            Comment = "Enables logging of more detailed messages than the regular logs. This settings should be used for debug purposes only.")]
        public static bool SettingsLogDebugMessages = false;

        /// <summary>
        /// Snap the map orientation on multiples of 90 degrees when rotation of map done at vehicle heading change.
        /// Useful for airport maps that are aligned by design.
        /// </summary>
        [Common.Settings("Mapping.Display.MapRotation.SnapMapRotationTo90Degrees",
                        Invisible = true, Comment = "Snap the map orientation on multiples of 90 degrees. Useful for airport maps that are aligned by design.", Title = "Snap map rotation to 90 degrees")]
        public static bool SettingSnapMapRotationTo90Degrees = false;

        /// <summary>Offline source type</summary>
        [Common.Settings("Mobile.IMM.SourceType", Invisible = true)]
        public static SourceType SettingSourceType = SourceType.Sharp;

        /// <summary>Periodically in minute calculate the due vehicles and the return vehicles</summary>
        [Common.Settings("Hit.PeriodicTransfer",
                        Comment = "Periodically in minutes check the validity of downloaded hotlists and permits")]
        public static int SettingsPeriodicTransfer = 240;

        /// <summary>
        /// Maximum number of hours we can going in the past to rematch reads against the Hotlist
        /// </summary>
        [Common.Settings("Mobile.Patroller.Hit.PastReadMatchingMaximumLookBack",
                        Comment = "Maximum look back in time we rematch the old read")]
        public static int SettingPastReadMatchingMaximumLookBack = 4;

        /// <summary>
        /// If set to true, the application starts in a minimized state.
        /// </summary>
        [Common.Settings("Mobile.Patroller.Minimize.StartApplicationMinimized",
                        Comment = "If set to true, the application will start in a minimized state. Not practical if a login is required.")]
        public static bool SettingStartApplicationMinimized = false;

        /// <summary>Suspends the plate reads at startup.</summary>
        [Common.Settings("Mobile.IMM.StartSuspendedMode", Comment = "To suspend at startup plate reads.")]
        public static bool SettingStartSuspendedMode = false;

        /// <summary>
        /// Setting to choose which hit matcher to use. The simple hit matcher is faster but does not
        /// support fuzzy mapping. False = uses a more complex matcher that support fuzzy
        /// matches. True = uses a simple matcher, supporting many millions copies of data.
        /// Fuzzy matching (=OCR errors) is not possible with True.
        /// </summary>
        [Common.Settings("Hit.Hotlist.UseSimpleMatcher", Invisible = true,
                        Comment = "Set to true to use a simple matcher that can support many millions of entries. Simple matchers do not support fuzzy matches.")]
        public static bool SettingsUseSimpleHotlistMatcher = false;

        /// <summary>
        /// Disables the patroller updater service connection.
        /// </summary>
        [Common.Settings("Gateway.UpdateProvider.Disabled",
                        Comment = "Set to true to disable the updater service connection.", Invisible = true)]
        [Obsolete]
        public static bool SettingsUpdateProviderDisabled = false;

        /// <summary>
        /// This is the port used for periodically synching Sharps with Patroller time.
        /// If this is different than 0, the sharps will be synchronized regularly with the patroller.
        /// </summary>
        [Common.Settings("Mobile.IMM.SynchSharpTimeOnPatrollerTimePort",
            Comment = "If different than 0, the sharps connected to the patroller will periodically synchronize their date and time with the patroller using that port.", Invisible = true)]
        public static int SettingSynchSharpTimeOnPatrollerTimePort = 4546;

        /// <summary>
        /// If true, disables time synchronization between Patroller and SC. This
        /// option may be useful for customers who have high latency between Patroller and
        /// SC and already have external means of synchronization.
        /// In the event that high latency exists between Patroller and SC, time
        /// synchronization may yield incorrect results since the synchronization
        /// calculations rely on the request and response latencies to be approximately
        /// equivalent (which risks to be untrue when dealing with large latencies).
        /// </summary>
        [Common.Settings("Mobile.IMM.DisableSCTimeSynchronization",
                        Comment = "If set disables time synchronization between Patroller and SC. This option may be useful for customers who have high latency between Patroller and SC and already have external means of synchronization.In the event that high latency exists between Patroller and SC, time synchronization may yield incorrect results since the synchronization calculations rely on the request and response latencies to be approximately equivalent (which risks to be untrue when dealing with large latencies)",
            Invisible = true)]
        public static bool SettingDisableSCTimeSynchronization = false;

        /// <summary>The system unit type.</summary>
        [Common.Settings("Mapping.Mobile.SystemUnit",
                        Comment = "Displays speed and distance in the selected system unit (km/h or MPH, m or ') in diagnostics.")]
        public static SystemUnitType SettingSystemUnit = SystemUnitType.Metric;

        /// <summary>
        /// Setting that will set the color of the overlay.
        /// Default is Black
        /// </summary>
        [Common.Settings("Mobile.Context.StreetSweeper.TimeStampOverlayColor",
           Comment = "Color of the Overlay")]
        public static KnownColor SettingTimeStampOverlayColor = KnownColor.Black;

        /// <summary>
        /// This is the format of Timestamp.
        /// Default format is yyyy-MM-dd HH:mm:ss.fff
        /// </summary>
        [Common.Settings("Mobile.Context.StreetSweeper.TimeStampOverlayFormat",
           Comment = "This is the format of Timestamp.\r\nDefault format is yyyy-MM-dd HH:mm:ss.fff")]
        public static string SettingTimeStampOverlayFormat = "yyyy-MM-dd HH:mm:ss.fff";

        /// <summary>
        /// Setting that will be used to define which where is the time overlay.
        /// Possible Values: Top Left, Top Middle, Top Right, Bottom Left, Bottom Middle, Bottom Right
        /// Default: Top Left
        /// </summary>
        [Common.Settings("Mobile.Context.StreetSweeper.TimeStampOverlayPosition",
           Comment = "Position of the Timestamp overlay.\r\nPossible Values: Top Left, Top Middle, Top Right, Bottom Left, Bottom Middle, Bottom Right\r\nDefault: Top Left")]
        public static TimeStampOverlayPosition SettingTimeStampOverlayPosition = TimeStampOverlayPosition.TopLeft;

        /// <summary>
        /// This is the maximal height in pixel of the text.
        /// If the text doesn't fit on the part of the screen, the size will be lower.
        /// </summary>
        [Common.Settings("Mobile.Context.StreetSweeper.TimeStampOverlaySize",
           Comment = "This is the maximal height in pixel of the text.\r\nIf the text doesn't fit on the part of the screen, the size will be lower.")]
        public static int SettingTimeStampOverlaySize = 12;

        /// <summary>
        /// Comma-separated values for analytics fields that must be visible.
        /// </summary>
        [Common.Settings("Analytics.VisibleFields",
           Comment = "Comma-separated values indicating which analytics fields should be displayed.")]
        public static string SettingVisibleAnalytics = string.Empty;

        #endregion

        #region Consts

        public const string DefaultSimpleHostServiceUrl = @"http://localhost:8001/SimpleHost";
        /// <summary>
        /// {0} is the slot for the catalog name; the string must be formatted before use.
        /// </summary>
        public const string DefaultConnectionString = "Data Source=(local)\\SQLEXPRESS;Initial Catalog={0};Integrated Security=True;Connect Timeout=30"; // Default settings

        /// <summary>
        /// These are const, so the field initializers earlier in the class see these values even
        /// though they are declared later.
        /// </summary>
        private const string defaultUsername = "admin";
        private const string defaultPassword = "1234";
        private const int defaultCameraPort = 554;
        private const CameraType defaultCameraType = CameraType.Axis;
        private const string defaultInitParams = "resolution=1024x768&rotation=0";

        #endregion

        #region Sharp Settings

        /// <summary><![CDATA[The base folder in which all settings will default to if reset]]></summary>
        public static string DefaultBaseFolder = AssemblyUtil.ExecutableRootPath + "QualaZo\\";

        #endregion

        #region RoamingSasSettings Settings

        /// <summary>The base folder of the application data.</summary>
        private static string s_settingBaseFolder = SettingsManager.DefaultBaseFolder;

        /// <summary>Display Vector Parking Lot Overlay</summary>
        private static bool s_settingDisplayParkingLotOverlay = true;

        private static double s_settingDistanceTravelledBeforeSaving = 0.3;

        private static double s_settingDistanceTravelledBeforeSavingAt45Angle = 0.3;

        /// <summary> Whether to save overtime logs or not.</summary>
        private static bool s_settingEnableOvertimeLogs;

        private static bool s_settingEnableWcfService;
        /// <summary> The number of hours we keep the overtime persist </summary>
        private static int s_settingHoursOvertimePersist = 12;

        /// <summary>The database file path</summary>
        private static string s_settingImagesDbFolderPath = "";

        /// <summary> Indicates that a vehicle is permitted to park in a time limited
        /// section</summary>
        private static bool s_settingIsTimeLimitPermittedParkingEnabled = false;

        /// <summary>
        /// Runs after every static field initializer in this class, so fields such as
        /// s_settingBaseFolder already hold their initial values. Until line 1420 runs,
        /// s_settingsOptions is still PatrollerInstallationType.LawEnforcement, so any setter that
        /// consults the installation type before then applies the Standard rules.
        /// </summary>
        static SettingsManager()
        {
            System.Guid optionsFileGuid;
            PatrollerInstallationType installType;
            OptionsFileHelper.LoadOptionsFile(out optionsFileGuid, out installType, false);
            // Must be stored before the next lines. UseMaps, IsCurbSenseMode,
            // OverwriteDefaultValues and every restricting setter read s_settingsOptions, not the
            // local copy.
            s_settingsOptions = installType;

            // UseMaps has only a private setter. This sets SettingMappingMethod to Calverix when
            // the Mapped flag is present and to None otherwise.
            UseMaps = s_settingsOptions.HasFlag(PatrollerInstallationType.SupportsMapInfo);

            // Replaces the false initial value of SettingHideNewWanted, so CurbSense installations
            // start with the New Wanted button hidden.
            SettingHideNewWanted = s_settingsOptions.IsCurbSenseMode();

            // Called last so the installation type is already known when defaults are overwritten.
            OverwriteDefaultValues();
        }

        /// <summary>
        /// Makes validity checks and cleans up anything that is wrong for reject reasons.
        /// </summary>
        /// <param name="pRejectReasons"></param>
        /// <returns></returns>
        public static string[] CheckReasonsValidity(string[] pRejectReasons)
        {
            // A null array is returned as null and an empty array is returned as the same
            // instance, not a copy.
            if (pRejectReasons == null || pRejectReasons.Length == 0)
            {
                return pRejectReasons;
            }

            List<string> goodReasons = new List<string>();

            // Order is kept and duplicates are kept. Only null and "" entries are dropped;
            // whitespace-only entries pass because IsNullOrEmpty does not trim. For example, {
            // "A", null, "", " ", "A" } gives { "A", " ", "A" }.
            foreach (string reason in pRejectReasons)
            {
                if (!string.IsNullOrEmpty(reason))
                {
                    goodReasons.Add(reason);
                }
            }

            // When the input is non-empty, a new array is always returned, even if nothing was
            // removed.
            return goodReasons.ToArray();
        }

        /// <summary>
        /// Retrieves the default setting folder absolute path.
        /// </summary>
        /// <returns></returns>
        public static string GetDefaultSettingFolder()
        {
            // An empty or null location means the product is not installed, and the fallback root
            // below is used.
            string applicationFolder = Lantedor.QualaZo.Common.Configuration.Product.Location;

            // Not installed.
            if (string.IsNullOrEmpty(applicationFolder))
            {
                return @"C:\";
            }

            // Goes up two levels from the product location. For example, C:\QualaZo\Bin\App.exe
            // gives C:\QualaZo, and the next line makes it C:\QualaZo\Data. If GetDirectoryName
            // returns null (a root such as C:\), the original value is kept.
            applicationFolder = Path.GetDirectoryName(Path.GetDirectoryName(applicationFolder)) ?? applicationFolder;
            applicationFolder = Path.Combine(applicationFolder, "Data");

            // Value is <Search_Root>:\QualaZo\Data.
            return applicationFolder;
        }

        /// <summary>
        /// Indicates if the hit is automatically accepted or not
        /// </summary>
        /// <param name="hitType"></param>
        /// <returns></returns>
        public static bool IsAutoAcceptingHit(Common.Entities.HitType hitType)
        {
            // Never auto accept in infraction mode.
            if ((s_settingsOptions & InfractionInstallations) == 0)
            {
                // The Infraction flag is tested with a bitwise AND, so any installation that
                // includes Infraction among other flags returns false. For Hotlist hits the result
                // follows SettingAutoEnforceHotlistHit; the other hit types follow their
                // AutoAccept setting.
                return hitType == Common.Entities.HitType.Hotlist     && SettingAutoEnforceHotlistHit
                    || hitType == Common.Entities.HitType.SharedPermit && SettingAutoAcceptSharedPermitHit
                    || hitType == Common.Entities.HitType.Overtime && SettingAutoAcceptOvertimeHit
                    || hitType == Common.Entities.HitType.Permit && SettingAutoAcceptPermitHit;
            }

            // Reached for every hit type when the Infraction flag is present, and the result is
            // the same for unknown hit types.
            return false;
        }

        /// <summary>
        /// Indicates if the enforcement is disabled for a given hit.
        /// </summary>
        /// <param name="hitType"></param>
        /// <returns></returns>
        public static bool IsByPassingEnforcementHit(Common.Entities.HitType hitType)
        {
            // Never bypass in infraction mode.
            if ((s_settingsOptions & InfractionInstallations) == 0)
            {
                // Maps each hit type to its EnforceAfterAccept flag. Hit types not listed fall
                // through to false.
                return hitType == Common.Entities.HitType.Hotlist     && SettingEnforceAfterAcceptHit
                    || hitType == Common.Entities.HitType.SharedPermit && SettingEnforceAfterAcceptSharedPermitHit
                    || hitType == Common.Entities.HitType.Overtime && SettingEnforceAfterAcceptOvertimeHit
                    || hitType == Common.Entities.HitType.Permit && SettingEnforceAfterAcceptPermitHit;
            }

            return false;
        }

        /// <summary>
        /// Indicates if the hit is automatically enforced or not
        /// </summary>
        /// <param name="hitType"></param>
        /// <returns></returns>
        public static bool IsAutoEnforcingHit(Common.Entities.HitType hitType)
        {
            // Never auto enforce in infraction mode.
            if ((s_settingsOptions & InfractionInstallations) == 0)
            {
                // Maps each hit type to its AutoEnforce property. Those properties raise their
                // dependent flags when set to true, so a true result implies those flags were
                // raised at that time.
                return hitType == Common.Entities.HitType.Hotlist     && SettingAutoEnforceHotlistHit
                    || hitType == Common.Entities.HitType.SharedPermit && SettingAutoEnforceSharedPermitHit
                    || hitType == Common.Entities.HitType.Overtime && SettingAutoEnforceOvertimeHit
                    || hitType == Common.Entities.HitType.Permit && SettingAutoEnforcePermitHit;
            }

            return false;
        }

        private static void OverwriteDefaultValues()
        {
            // In a Standalone installation a zero logout duration disables shift bridging, so
            // every login starts a new shift whatever value was configured.
            if (InstallationType.HasFlag(PatrollerInstallationType.Standalone))
            {
                SettingMaxLogoutDuration = 0;
            }

            // Reset every boot because it might have been overwritten by a AVC that doesn't have the proper path set
            PlateLinkUrls plateLinkUrls = new PlateLinkUrls();
            // These three URIs come from PlateLinkUrls, not from stored settings, so any value
            // loaded for Hit.DataSharing.STSUri, ServiceUri or PrincipalManagerUri before this
            // point is replaced.
            SettingStsUri = plateLinkUrls.StsUri;
            SettingPlateLinkUri = plateLinkUrls.PlateLinkServiceUri;
            SettingPrincipalManagerUri = plateLinkUrls.PrincipalManagerUri;
        }

        #endregion

        #region Settings Properties

        /// <summary>Allow the user to disable Patroller Server WCF Service</summary>
        [Common.Settings("Gateway.ConnectToGateway",
                        Comment = "If true, the Mobile WCF service will be started. This service allows external applications to get images from the cameras.")]
        public static bool SettingEnableWCFService
        {
            get
            {
                return s_settingEnableWcfService;
            }

            // The requested value is discarded for Standalone and CurbSense. The field is forced
            // to false, so reading the property afterwards never returns true on those
            // installations.
            set
            {
                // WCF Service is NOT available in any Standalone offer, nor in CurbSense mode.
                if (IsStandalone || InstallationType.IsCurbSenseMode())
                {
                    s_settingEnableWcfService = false;
                    return;
                }

                s_settingEnableWcfService = value;
            }
        }

        /// <summary>
        /// Login type.
        /// </summary>
        [Common.Settings("Mobile.Database.Login")]
        public static LoginType SettingLogin
        {
            // In CurbSense the stored s_settingLogin is ignored on read, so setting the property
            // there has no visible effect.
            get
            {
                // Cloud-based LPR modes must always use cloud login. 
                return InstallationType.IsCurbSenseMode() 
                    ? LoginType.CloudLogin
                    : s_settingLogin;
            }
            set
            {
                // When the login type cannot be selected (Standalone or CurbSense), any assigned
                // value is stored as NoLogin.
                s_settingLogin = CanSelectLoginType
                    ? value
                    : LoginType.NoLogin;
            }
        }
        private static LoginType s_settingLogin = LoginType.NoLogin;

        /// <summary>
        /// Indicates if the login type can be selected.
        /// </summary>
        public static bool CanSelectLoginType
        {
            // Uses the same two conditions as the WCF service restriction, so both features are
            // unavailable on exactly the same installations.
            get { return !IsStandalone && !s_settingsOptions.IsCurbSenseMode(); }
        }

        /// <summary>
        /// Indicates if the installation is standalone.
        /// </summary>
        public static bool IsStandalone
        {
            get { return s_settingsOptions.HasFlag(PatrollerInstallationType.Standalone); }
        }

        /// <summary>
        /// Indicates if real-time read retention is enabled.
        /// </summary>
        public static bool IsRealTimeReadRetentionEnabled
        {
            get
            {
                // Both conditions are required. The setting alone has no effect unless the
                // installation is law enforcement only.
                return SettingsRealTimeReadRetention 
                    && InstallationType.IsLawEnforcementOnly(); // Unrelated to cloud mode. 
            }
        }

        /// <summary>
        /// Maximum latency before a read is propagated when doing read fusing.
        /// </summary>
        public static TimeSpan ReadFusingMaxLatency
        {
            // Converted on every read, so a change to the seconds setting applies immediately. For
            // example, 3 gives 00:00:03.
            get { return TimeSpan.FromSeconds(SettingReadFusingMaxLatencySeconds); }
        }

        /// <summary>
        /// Type of the reads, in function of the installation type and of the tracked hits.
        /// </summary>
        public static ReadType ReadType
        {
            get
            {
                // The tracking type is read once so both tests below see the same value.
                TrackingHitVehicleReadType trackingType = SettingTrackingHitVehicleReadType;
                ReadType readType = default(ReadType);
                // Any of the three flags gives a Hotlist base. Otherwise the result starts as
                // ReadType.None.
                if (s_settingsOptions.HasAtLeastOneFlag(
                    PatrollerInstallationType.CurbSense |
                    PatrollerInstallationType.Standalone |
                    PatrollerInstallationType.LawEnforcement))
                {
                    readType = ReadType.Standard;
                }

                // OR'ed in regardless of the installation branch. For example, an installation
                // without CurbSense, Standalone or Standard that tracks SharedPermit yields
                // SharedPermit alone, and one with Standard yields Hotlist | SharedPermit.
                if ((trackingType & TrackingHitVehicleReadType.SharedPermit) != 0)
                {
                    readType |= ReadType.SharedPermit;
                }

                return readType;
            }
        }

        /// <summary>
        /// Base folder of the application data. Always ends with a backslash.
        /// </summary>
        public static string SettingBaseFolder
        {
            get { return s_settingBaseFolder; }

            set
            {
                // Null, "" and one-character values fall back to DefaultBaseFolder. For example,
                // "D" is replaced, while "D:" is kept.
                if (string.IsNullOrEmpty(value) || value.Length < 2)
                {
                    value = DefaultBaseFolder;
                }

                s_settingBaseFolder = value;
                // Keeps the "always ends with a backslash" rule. For example, "D:" becomes "D:\"
                // and "D:\QualaZo\" is left unchanged.
                if (!string.IsNullOrEmpty(s_settingBaseFolder) && s_settingBaseFolder[s_settingBaseFolder.Length - 1] != '\\')
                {
                    s_settingBaseFolder += "\\";
                }
            }
        }

        /// <summary>
        /// Type of offload to use.
        /// </summary>
        [Common.Settings("Offload.OffloadMethod",
                        Comment = "Possible choices are: None, LocalFile and LiveTransfer.")]
        public static OffloadType SettingOffloadType
        {
            get { return s_settingOffloadType; }

            set
            {
                // Only LiveTransfer is refused on Standalone, and it turns into None rather than
                // keeping the previous value. LocalFile is still accepted there.
                if (IsStandalone && value == OffloadType.LiveTransfer)
                {
                    s_settingOffloadType = OffloadType.None;
                    return;
                }

                s_settingOffloadType = value;
            }
        }

        private static OffloadType s_settingOffloadType = OffloadType.None;

        /// <summary>
        /// Hardcoded folder for the TireImages db.
        /// This part of the image pool functionality has been deprecated.
        /// </summary>
        [System.Obsolete("This setting has been merged with Database.SQL2005.Folder. It is kept for clean up purposes")]
        [Common.Settings("Database.SQL2005.ImagesDatabaseFolder", Invisible = true, ReadOnly = true,
                        Comment = "The folder path of the location to store the separate image database.")]
        private static string SettingImagesDbFolderPath

        {
            get { return s_settingImagesDbFolderPath; }

            set
            {
                // Remove TireImages.db. We don't use them anymore.
                if (!string.IsNullOrEmpty(value))
                {
                    // Matches any file whose name ends in TireImages.db in that folder only, not
                    // in subfolders.
                    foreach (string tiFilename in Directory.GetFiles(value, "*TireImages.db"))
                    {
                        // A file that cannot be deleted is skipped silently so the remaining files
                        // are still attempted.
                        try
                        {
                            File.Delete(tiFilename);
                        }
                        catch
                        {
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Display parking lots overlay over the map.
        /// </summary>
        [Common.Settings("Mobile.Patroller.UserInterface.DisplayParkingLotOverlay",
                        Comment = "Display parking lots overlay over the map")]
        public static bool SettingDisplayParkingLotOverlay
        {
            get { return s_settingDisplayParkingLotOverlay; }
            set { s_settingDisplayParkingLotOverlay = value; }
        }

        /// <summary>The distance travelled for a tire image to be registered.</summary>
        /// <remarks>
        /// 0.3 for Overtime slot in a drive way, a parking lot.
        /// 0.5 for time limited areas.
        /// </remarks>
        [Common.Settings("TireDistance.DistanceTravelledBeforeSaving",
                        Comment = "Distance that must be travelled before saving a tire image where the car is parallel parked. Default is 0.3 meters")]
        public static double SettingDistanceTravelledBeforeSaving
        {
            get { return s_settingDistanceTravelledBeforeSaving; }

            set
            {
                // Without the Overtime flag the value is pinned to 0.3 whatever is assigned, which
                // matches the field's initial value.
                if ((s_settingsOptions & OvertimeInstallations) != 0)
                {
                    s_settingDistanceTravelledBeforeSaving = value;
                }
                else
                {
                    s_settingDistanceTravelledBeforeSaving = 0.3;
                }
            }
        }

        /// <summary>The distance travelled for a tire image to be registered at 45 degree angle.</summary>
        /// <remarks>
        /// 0.5 for Overtime slot in a drive way.
        /// 0.5 for time limited areas
        /// </remarks>
        [Common.Settings("TireDistance.DistanceTravelledBeforeSavingAt45Angle",
                        Comment = "Distance that must be travelled before saving a tire image where the car is parked with a 45 degree angle. Default is 0.3 meters")]
        public static double SettingDistanceTravelledBeforeSavingAt45Angle
        {
            get { return s_settingDistanceTravelledBeforeSavingAt45Angle; }

            set
            {
                // Same rule as the parallel-parked distance: outside Overtime installations it is
                // always 0.3.
                if ((s_settingsOptions & OvertimeInstallations) != 0)
                {
                    s_settingDistanceTravelledBeforeSavingAt45Angle = value;
                }
                else
                {
                    s_settingDistanceTravelledBeforeSavingAt45Angle = 0.3;
                }
            }
        }

        /// <summary>
        /// Whether to save overtime logs or not.
        /// </summary>
        [Common.Settings("Hit.Overtime.EnableOvertimeLogs", Comment = "Enable overtime logs.")]
        public static bool SettingEnableOvertimeLogs
        {
            get { return s_settingEnableOvertimeLogs; }

            set
            {
                // Any one of these four flags allows the value. Otherwise logging is forced off.
                if (s_settingsOptions.HasAtLeastOneFlag(
                    PatrollerInstallationType.LawEnforcement |
                    OvertimeInstallations |
                    ScofflawInstallations |
                    InfractionInstallations))
                {
                    s_settingEnableOvertimeLogs = value;
                }
                else
                {
                    s_settingEnableOvertimeLogs = false;
                }
            }
        }

        /// <summary> The number of hours we keep the overtime persist </summary>
        /// <remarks> Ex 3 hours overtime rule with 12 hours  default LinkReadPersistanceDuration
        /// 1st read at 2:00 2nd read at 14:01 no hits appear because the we forgot the 1st read after 12 hours
        /// </remarks>
        [Common.Settings("Hit.Overtime.LinkReadPersistanceDuration",
            Comment = "The duration a read can generate an overtime hit (in hours). Ex: 3 hours overtime rule, with 12 hours default LinkReadPersistanceDuration, 1st read at 2:00, 2nd read at 14:01, result in no hit.")]
        public static int SettingHoursOvertimePersist
        {
            get { return s_settingHoursOvertimePersist; }

            set
            {
                // Outside these installation types the duration is pinned to 12 hours, which is
                // the initial value.
                if (s_settingsOptions.HasAtLeastOneFlag(
                    PatrollerInstallationType.LawEnforcement |
                    OvertimeInstallations |
                    ScofflawInstallations |
                    InfractionInstallations))
                {
                    s_settingHoursOvertimePersist = value;
                }
                else
                {
                    s_settingHoursOvertimePersist = 12;
                }
            }
        }


        /// <summary>
        /// Enable the Time Limited Permitted Parking
        /// </summary>
        [Common.Settings("Mobile.Patroller.Hit.IsTimeLimitPermittedParkingEnabled",
                        Comment = "Enable the time limit permitted parking feature")]
        public static bool SettingIsTimeLimitPermittedParkingEnabled
        {
            get
            {
                return s_settingIsTimeLimitPermittedParkingEnabled;
            }

            set
            {
                // Requires one of the three flags and also excludes CurbSense. Scofflaw alone is
                // not enough here, unlike the overtime settings above.
                if (s_settingsOptions.HasAtLeastOneFlag(
                    PatrollerInstallationType.LawEnforcement |
                    OvertimeInstallations |
                    InfractionInstallations) 
                    && !InstallationType.IsCurbSenseMode())
                {
                    s_settingIsTimeLimitPermittedParkingEnabled = value;
                }
                else
                {
                    s_settingIsTimeLimitPermittedParkingEnabled = false;
                }
            }
        }

        /// <summary>
        /// Indicates if the time limited permitted parking feature is enabled
        /// </summary>
        public static bool IsTimeLimitPermittedParkingEnabled
        {
            // All three conditions must hold, so enabling the setting alone does nothing without
            // permits and some overtime type.
            get { return SettingUsePermit && SettingUseOvertime != OvertimeType.None && SettingIsTimeLimitPermittedParkingEnabled; }
        }

        /// <summary>Gets a value indicating the live type. (Received and decided reads,
        /// position/unit state, notification, all).</summary>
        [Common.Settings("Mobile.Live.LiveType", Comment = "Types of events that are sent live to the server.")]
        public static LiveType SettingLive
        {
            get { return s_settingLive; }

            set
            {
                // Assigned first and masked afterwards, so on Mlpi installations Positions is
                // removed from whatever combination was requested. For example, Reads | Positions
                // becomes Reads.
                s_settingLive = value;
                if ((s_settingsOptions & PatrollerInstallationType.MobileLicensePlateInventory) != 0)
                {
                    s_settingLive = s_settingLive & ~LiveType.UnitState;
                }
            }
        }

        /// <summary>
        /// Whether or not to send live data asynchronously to the server.
        /// </summary>
        [Common.Settings("Mobile.Live.AsynchronousSend",
                Comment = "Whether or not to send live data asynchronously to the server.", Invisible = false)]
        public static bool SettingLiveAsynchronousSend = true;

        /// <summary>Maximum time (in seconds) to wait before sending a live position (unit state).</summary>
        [Common.Settings("Mobile.Live.MaxTimePositions", Comment = "Maximum time (in seconds) to wait before sending a live position (unit state).", Invisible = true)]
        public static int SettingLiveMaxTimePositions
        {
            get { return s_settingLiveMaxTimePositions; }

            set
            {
                // Negative values are ignored and the previous value is kept. Zero is accepted.
                if (value >= 0)
                {
                    s_settingLiveMaxTimePositions = value;
                }
            }
        }

        /// <summary>Minimum distance (in meters) to travel before sending a live position (unit state).</summary>
        /// <remarks>Minimum depends on GPS accuracy.</remarks>
        [Common.Settings("Mobile.Live.MinDistancePositions", Comment = "Minimum distance (in meters) to travel before sending a live position (unit state). Minimum value depends on GPS accuracy.", Invisible = true)]
        public static double SettingLiveMinDistancePositions
        {
            get { return s_settingLiveMinDistancePositions; }

            set
            {
                // Negative distances are ignored and the previous value is kept. Zero is accepted.
                if (value >= 0)
                {
                    s_settingLiveMinDistancePositions = value;
                }
            }
        }

        private static LiveType s_settingLive = LiveType.Nothing;
        private static int s_settingLiveMaxTimePositions = 0;
        private static double s_settingLiveMinDistancePositions = 0;

        /// <summary>Gets the type of the Mapping method.</summary>
        /// <value>The type of the Mapping method.</value>
        public static MappingMethodType SettingMappingMethod { get; private set; } // (Post V 7.0)

        /// <summary>The length of the longest vehicle</summary>
        [Common.Settings("TireDistance.MaximumVehicleLength",
                        Comment = "Length of longest vehicle that can be processed where the car is parallel parked.  Default 11 meters.")]
        public static double SettingMaximumVehicleLength
        {
            get { return s_settingMaximumVehicleLength; }

            set
            {
                // Outside Overtime installations the length is pinned to 11, the initial value.
                if ((s_settingsOptions & OvertimeInstallations) != 0)
                {
                    s_settingMaximumVehicleLength = value;
                }
                else
                {
                    s_settingMaximumVehicleLength = 11;
                }
            }
        }

        private static double s_settingMaximumVehicleLength = 11;

        /// <summary>The length of the longest vehicle for a car parked at 45 degree angles. Default 5 meters.</summary>
        [Common.Settings("TireDistance.MaximumVehicleLengthAt45Angle",
                        Comment = "Length of longest vehicle that can be processed where the car is parked with a 45 degree angle.  Default 5 meters.")]
        public static double SettingMaximumVehicleLengthAt45Angle
        {
            get { return s_settingMaximumVehicleLengthAt45Angle; }

            set
            {
                // Outside Overtime installations the length is pinned to 5, the initial value.
                if ((s_settingsOptions & OvertimeInstallations) != 0)
                {
                    s_settingMaximumVehicleLengthAt45Angle = value;
                }
                else
                {
                    s_settingMaximumVehicleLengthAt45Angle = 5;
                }
            }
        }

        private static double s_settingMaximumVehicleLengthAt45Angle = 5;

        /// <summary> The number of minutes that before the vehicle is due between, if after these many minutes, the vehicle should be shown under due vehicles
        /// form.</summary>
        [Common.Settings("Hit.Overtime.MinutesToDueVehicles", Comment = "Minutes before the vehicles will be due")]
        public static int SettingMinutesToDueVehicles
        {
            get { return s_settingMinutesToDueVehicles; }

            set
            {
                // Outside these four installation types the value is pinned to 5 minutes.
                if (s_settingsOptions.HasAtLeastOneFlag(
                    PatrollerInstallationType.LawEnforcement |
                    OvertimeInstallations |
                    ScofflawInstallations |
                    InfractionInstallations))
                {
                    s_settingMinutesToDueVehicles = value;
                }
                else
                {
                    s_settingMinutesToDueVehicles = 5;
                }
            }
        }

        private static int s_settingMinutesToDueVehicles = 5;

        /// <summary>Type of plate for MDT file creation</summary>
        [Common.Settings("Mobile.Context.Scofflaw.MDT.PlateType", Comment = "Only one letter.")]
        [System.Reflection.Obfuscation(Exclude = true)]
        public static string SettingPlateType
        {
            get { return s_settingPlateType; }

            set
            {
                // Only a single character is accepted, and it is stored upper-cased. For example,
                // "b" becomes "B". Null, "" or longer strings are ignored and the previous value
                // is kept.
                if (!string.IsNullOrEmpty(value) && value.Length == 1)
                {
                    s_settingPlateType = value.ToUpper();
                }
            }
        }

        /// <summary>Whether to select tire images to create a hit.</summary>
        [Common.Settings("Mobile.TireImages.ReviewTireImages", Comment = "Enable user to review all tire images for each read")]
        public static bool SettingReviewTireImages
        {
            get { return s_settingReviewTireImages; }

            set
            {
                // Outside Overtime installations tire image review is always off.
                if ((s_settingsOptions & OvertimeInstallations) != 0)
                {
                    s_settingReviewTireImages = value;
                }
                else
                {
                    s_settingReviewTireImages = false;
                }
            }
        }

        private static bool s_settingReviewTireImages = false;

        /// <summary>Setting to save tire images if car is parallel parked</summary>
        [Common.Settings("TireDistance.TireCamToPlateDistance",
                        Comment = "Distance from the tire camera to the vehicle license plate (meters) where the car is parallel parked.  Default 4 meters")]
        public static double SettingTireCamToPlateDistance
        {
            get { return s_settingTireCamToPlateDistance; }

            set
            {
                // Outside Overtime installations the distance is pinned to 4, the initial value.
                if ((s_settingsOptions & OvertimeInstallations) != 0)
                {
                    s_settingTireCamToPlateDistance = value;
                }
                else
                {
                    s_settingTireCamToPlateDistance = 4;
                }
            }
        }

        private static double s_settingTireCamToPlateDistance = 4;

        /// <summary>Distance from the back tire camera to platecamera where car is parked at 45 degree angle</summary>
        [Common.Settings("TireDistance.TireCamToPlateDistanceAt45Angle",
                        Comment = "Distance from the tire camera to the vehicle license plate (meters) where the car is parked with a 45 degree angle.  Default 3 meters")]
        public static double SettingTireCamToPlateDistanceAt45Angle
        {
            get { return s_settingTireCamToPlateDistanceAt45Angle; }

            set
            {
                // Outside Overtime installations the distance is pinned to 3, the initial value.
                if ((s_settingsOptions & OvertimeInstallations) != 0)
                {
                    s_settingTireCamToPlateDistanceAt45Angle = value;
                }
                else
                {
                    s_settingTireCamToPlateDistanceAt45Angle = 3;
                }
            }
        }

        private static double s_settingTireCamToPlateDistanceAt45Angle = 3;

        /// <summary> Name of the unit to which we are connected.</summary>
        [Common.Settings("Mobile.Database.UnitName")]
        public static string SettingUnitName
        {
            get { return s_settingUnitName; }

            set
            {
                s_settingUnitName = value;
            }
        }

        /// <summary>
        /// Determine the type of overtime to be used. (None, overtime without tire, overtime with tires)
        /// </summary>
        [Common.Settings("Hit.Overtime.UseOvertime",
            Comment = "'None' means no Overtime, 'OvertimeWithTireImages' means overtime with saving tire images, 'OvertimeWithoutTireImages' means overtime without saving tire images.")]
        public static OvertimeType SettingUseOvertime
        {
            get { return s_settingsUseOvertime; }

            set
            {
                // Full overtime choice is allowed only for a non-Standalone Overtime installation.
                if ((s_settingsOptions & OvertimeInstallations) != 0 && IsStandalone == false)
                {
                    s_settingsUseOvertime = value;
                }
                else if ((s_settingsOptions & (PatrollerInstallationType.LawEnforcement | ScofflawInstallations | InfractionInstallations)) != 0 && IsStandalone == false)
                {
                    // These installation types cannot switch to OvertimeWithTireImages. That
                    // request keeps the current value, while None and OvertimeWithoutTireImages
                    // are accepted.
                    s_settingsUseOvertime = (value == OvertimeType.OvertimeWithTireImages) ? s_settingsUseOvertime : value;
                }
                else
                {
                    // Standalone, and every other installation type, always gets None.
                    s_settingsUseOvertime = OvertimeType.None;
                }
            }
        }

        private static OvertimeType s_settingsUseOvertime = OvertimeType.None;

        /// <summary>
        /// Indicates whether to use data sharing or not
        /// </summary>
        [Common.Settings("Hit.DataSharing.IsUseDataSharing", Comment = "Activate the PlateLink feature", Invisible = true)]
        public static bool SettingIsUseDataSharing
        {
            get
            {
                return s_settingIsUseDataSharing;
            }

            set
            {
                // Unlike most restrictions here, Standalone alone is enough to accept the value,
                // whatever other flags are set.
                if ((s_settingsOptions & (PatrollerInstallationType.LawEnforcement | OvertimeInstallations | ScofflawInstallations)) != 0 || IsStandalone)
                {
                    s_settingIsUseDataSharing = value;
                }
                else
                {
                    s_settingIsUseDataSharing = false;
                }
            }
        }

        private static bool s_settingIsUseDataSharing = false;

        /// <summary>
        /// URI of the STS used by the Gateway.
        /// </summary>
        [Common.Settings("Hit.DataSharing.STSUri", Comment = "URI of the PlateLink STS", Invisible = true)]
        public static string SettingStsUri = "";

        /// <summary>
        /// Period (in seconds) to wait before scanning if the read is visible in PlateLink.
        /// </summary>
        [Common.Settings("Hit.DataSharing.RefreshInterval", Comment = "Delay (in seconds) before we try to download the reads from PlateLink again while in a zone.", Invisible = true)]
        public static double SettingRefreshInterval = TimeSpan.FromMinutes(2).TotalSeconds;

        /// <inheritdoc cref="PlateLinkUrls.PlateLinkServiceUri"/>
        [Common.Settings("Hit.DataSharing.ServiceUri", Comment = "URI of the PlateLink cloud service", Invisible = true)]
        public static string SettingPlateLinkUri = "";

        /// <inheritdoc cref="PlateLinkUrls.PrincipalManagerUri"/>
        [Common.Settings("Hit.DataSharing.PrincipalManagerUri", Comment = "URI of the PlateLink Registration service", Invisible = true)]
        public static string SettingPrincipalManagerUri = "";


        /// <summary>
        /// Should Platelink be used for Overtime reads
        /// </summary>
        [Common.Settings("Hit.DataSharing.UsePlateLinkForOvertime", Comment = "Use Plate Link for Overtime reads or not.")]
        public static bool SettingUsePlateLinkForOvertime = true;

        /// <summary>
        /// Should Platelink be used for shared reads
        /// </summary>
        [Common.Settings("Hit.DataSharing.UsePlateLinkForSharedReads", Comment = "Use Plate Link for Shared reads or not.")]
        public static bool SettingUsePlateLinkForSharedReads = true;

        /// <summary>Registration ID used by the gateway.</summary>
        [Common.Settings("Hit.DataSharing.RegistrationId", Comment = "This is the ID under which the Patroller will register to Plate Link.", Invisible = true)]
        public static string SettingPlateLinkRegistrationId = "";
        #region Curbsense Settings
        /// <summary>
        /// RegionId of the Cloud Service to choose when accessing Curbsense. 
        /// </summary>
        [Common.Settings("CurbSense.RegionId", Comment = "Id of the region that will provide Cloud services for CurbSense functionalities", Invisible = true)]
        public static string SettingRegionId = string.Empty;

        /// <summary>
        /// Name of the region of the Cloud Service to choose when accessing Curbsense. 
        /// Only used as an indication in the UI (when changing the value in the registry)
        /// </summary>
        [Common.Settings("CurbSense.RegionName", Comment = "Localized name of the CurbSense region. Only used as an indication", Invisible = true)]
        public static string SettingRegionName = string.Empty;

        /// <summary>
        /// The Endpoint to access the Main STS endpoint of the Platform
        /// </summary>
        [Common.Settings("CurbSense.StsEndpoint", Comment = "Endpoint used to login into CurbSense", Invisible = true)]
        public static string SettingStsEndpoint = string.Empty;

        /// <summary>
        /// The Endpoint used to connect with the Patroller Gateway
        /// </summary>
        [Common.Settings("CurbSense.PatrollerGatewayEndpoint", Comment = "Endpoint used to interact with the CurbSense Patroller gateway", Invisible = true)]
        public static string SettingPatrollerGatewayEndpoint = string.Empty;
        #endregion

        #region Pay By Plate Settings

        /// <summary>
        /// Empties the folders where XML export and Plate Copy data is written.
        /// </summary>
        [Common.Settings("Hit.PayByPlate.ClearXmlOnStartup", Comment = "Empties the folders where XML export and Plate Copy data is written.")]
        public static bool ClearXmlOnStartup = true;

        /// <summary>
        /// Allows Pay-By-Plate to enable and disable the enforce button.
        /// </summary>
        [Common.Settings("Hit.PayByPlate.DisableEnforceButtonOnFalseHits", Comment = "Allows Pay-By-Plate to enable and disable the enforce button.")]
        public static bool DisableEnforceButtonOnFalseHits = true;

        /// <summary>
        /// Disables the enforce button if the last chance lookup failed.
        /// </summary>
        [Common.Settings("Hit.PayByPlate.DisableEnforceButtonOnValidationError", Comment = "Disables the enforce button if the last chance lookup failed for any reason.")]
        public static bool DisableEnforceButtonOnValidationError = true;

        /// <summary>
        /// Port of the pay by plate plugin service.
        /// </summary>
        [Common.Settings("Hit.PayByPlate.SecurityCenterCommunicationPort", Comment = "Pay by plate plugin service port. Used by Patroller to connect to plugin.", Minimum = 1, Maximum = 80000)]
        public static int ScCommunicationPort = 8787;

        /// <summary>
        /// Connection timeout (in seconds) for the communication with the server plugin.
        /// </summary>
        [Common.Settings("Hit.PayByPlate.SecurityCenterCommunicationTimeOut", Comment = "Connection timeout for communication with the server plugin (seconds)", Minimum = 5, Maximum = 3600)]
        public static int ScCommunicationTimeOut = 450;

        /// <summary>
        /// Failover url #1 of the pay by plate plugin service.
        /// </summary>
        [Common.Settings("Hit.PayByPlate.SecurityCenterFailoverUrl1", Comment = "Pay by plate plugin failover service url #1. Used by Patroller to connect to server plugin.")]
        public static string ScFailoverUrl1 = string.Empty;

        /// <summary>
        /// Failover url #2 of the pay by plate plugin service.
        /// </summary>
        [Common.Settings("Hit.PayByPlate.SecurityCenterFailoverUrl2", Comment = "Pay by plate plugin failover service url #2. Used by Patroller to connect to server plugin.")]
        public static string ScFailoverUrl2 = string.Empty;

        /// <summary>
        /// Failover url #3 of the pay by plate plugin service.
        /// </summary>
        [Common.Settings("Hit.PayByPlate.SecurityCenterFailoverUrl3", Comment = "Pay by plate plugin failover service url #3. Used by Patroller to connect to server plugin.")]
        public static string ScFailoverUrl3 = string.Empty;

        /// <summary>
        /// Url of the pay by plate plugin service.
        /// </summary>
        [Common.Settings("Hit.PayByPlate.SecurityCenterUrl", Comment = "Pay by plate plugin service url. Used by Patroller to connect to server plugin.")]
        public static string ScUrl = "http://localhost";

        /// <summary>
        /// Shows a waiting message when entering a new zone.
        /// </summary>
        [Common.Settings("Hit.PayByPlate.ShowSyncStatusOnPermitSelection", Comment = "Show waiting message when entering a new zone")]
        public static bool ShowSyncStatusOnPermitSelection = true;

        /// <summary>
        /// Forces a permit update when an incorrect hit was detected.
        /// </summary>
        [Common.Settings("Hit.PayByPlate.UpdatePermitOnFalseHits", Comment = "Force a permit update when an incorrect hit was detected.")]
        public static bool UpdatePermitOnFalseHits = false;

        /// <summary>
        /// Requests a permit file update when selecting the permit.
        /// </summary>
        [Common.Settings("Hit.PayByPlate.UpdatePermitOnPermitSelection", Comment = "Request a permit file to be updated when selecting the permit.")]
        public static bool UpdatePermitOnPermitSelection = false;

        /// <summary>
        /// Turns the Pay-By-Plate feature on or off.
        /// </summary>
        [Common.Settings("Hit.PayByPlate.UsePayByPlate", Comment = "Allows to turn off the Pay-By-Plate feature.")]
        public static bool UsePayByPlate = false;

        #endregion
        /// <summary>
        /// Type of permit usage (manual or automatic). When this setting changes, any images from previous permits are deleted and applicable
        /// permit restrictions are updated.
        /// Any change will be taken into account for only after restarting the application.
        /// </summary>
        [Common.Settings("Hit.Permit.UsePermit",
            Comment = "Any change will be taken into account for only after restarting the application.")]
        public static bool SettingUsePermit
        {
            get { return s_settingUsePermit; }

            set
            {
                // Same rule as data sharing but also allows Infraction. Any other installation is
                // forced to false.
                if ((s_settingsOptions & (PatrollerInstallationType.LawEnforcement | OvertimeInstallations | ScofflawInstallations | InfractionInstallations)) != 0 || IsStandalone)
                {
                    s_settingUsePermit = value;
                }
                else
                {
                    s_settingUsePermit = false;
                }
            }
        }

        /// <summary>Enable debugging log for wheel imagine</summary>
        [Common.Settings("Traces.EnableTireImagingLogs", Comment = "Enable or Disable writing debugging information into log file 'WheelImagingDebugFile'. WARNING: DO NOT USE IN PRODUCTION, ONLY FOR DEBUGGING...")]
        public static bool SettingWheelImagingDebugFile
        {
            get
            {
                return s_settingWheelImagingDebugFile;
            }

            set
            {
                // Outside Overtime installations the wheel imaging debug log is always off.
                if ((s_settingsOptions & OvertimeInstallations) != 0)
                {
                    s_settingWheelImagingDebugFile = value;
                }
                else
                {
                    s_settingWheelImagingDebugFile = false;
                }
            }
        }

        private static bool s_settingWheelImagingDebugFile = false;

        /// <summary>
        /// Enable debug logs for matching settings
        /// </summary>
        [Common.Settings("Traces.EnableMatchingInformationLogs", Comment = "Enable or Disable writing debugging information and verbose into log file 'Matching.log'. WARNING: DO NOT USE IN PRODUCTION, ONLY FOR DEBUGGING...")]
        public static bool SettingEnableMatchingInfoLogs
        {
            get
            {
                return s_settingEnableMatchingInfoFile;
            }

            set
            {
                s_settingEnableMatchingInfoFile = value;
            }
        }

        private static bool s_settingEnableMatchingInfoFile = false;

        /// <summary>
        /// Enable debugging log for plate link
        /// </summary>
        [Common.Settings("Traces.EnablePlateLinkInformationLogs", Comment = "Enable or Disable writing debugging information and verbose into log file 'PlateLink.log'. WARNING: DO NOT USE IN PRODUCTION, ONLY FOR DEBUGGING...")]
        public static bool SettingEnablePlateLinkInfoLogs
        {
            get
            {
                return s_settingEnablePlateLinkInfoFile;
            }

            set
            {
                s_settingEnablePlateLinkInfoFile = value;
            }
        }

        private static bool s_settingEnablePlateLinkInfoFile = false;

        /// <summary>
        /// Enable debugging log for CurbSense
        /// </summary>
        [Common.Settings("Traces.EnableCurbSenseInformationLogs", Comment = "Enable or Disable writing debugging information and verbose into log file 'CurbSense.log'. WARNING: DO NOT USE IN PRODUCTION, ONLY FOR DEBUGGING...")]
        public static bool SettingEnableCurbSenseInfoLogs
        {
            get
            {
                return s_settingEnableCurbSenseInfoFile;
            }

            set
            {
                s_settingEnableCurbSenseInfoFile = value;
            }
        }

        private static bool s_settingEnableCurbSenseInfoFile = false;

        /// <summary>
        /// Enable debugging log for read fusion.
        /// </summary>
        [Common.Settings("Traces.EnableReadFusionInformationLogs", Comment = "Enable or Disable writing debugging information and verbose into log file 'ReadFusion.log'. WARNING: DO NOT USE IN PRODUCTION, ONLY FOR DEBUGGING...")]
        public static bool SettingEnableReadFusionInfoLogs { get; set; }

        /// <summary>
        /// Indicates wheel imaging option. Mandatory: both passes must select wheel
        /// imaging. Optional: if wheel imaging is not selected, a normal hit will be created.
        /// </summary>
        [Common.Settings("Mobile.TireImages.WheelImagingEnforced",
            Comment = "If Mandatory, the user is required to select wheel imaging for both passes in order to enforce a hit. If optional , the user can enforce a hit without selecting wheel imaging")]
        public static WheelImagingEnforcedType SettingWheelImagingEnforced
        {
            get { return s_settingWheelImagingEnforced; }

            set
            {
                // Outside Overtime installations enforcement is always Optional, so wheel imaging
                // cannot be made mandatory there.
                if ((s_settingsOptions & OvertimeInstallations) != 0)
                {
                    s_settingWheelImagingEnforced = value;
                }
                else
                {
                    s_settingWheelImagingEnforced = WheelImagingEnforcedType.Optional;
                }
            }
        }

        private static WheelImagingEnforcedType s_settingWheelImagingEnforced = WheelImagingEnforcedType.Optional;

        /// <summary>
        /// Voice used for texttospeech. Not saved in database. If string is not in
        /// TextToSpeech.GetAvailableVoices() then the taskbar voice will be proposed.
        /// </summary>
        [Common.Settings("Mobile.Patroller.TextToSpeechVoice",
                        Comment = "Voice used for text-to-speech in Patroller")]
        public static string TextToSpeechVoice
        {
            get
            {
                return s_textToSpeechVoice;
            }

            set
            {
                // Options are set only for the installation types that support text-to-speech.
                if ((InstallationType & PatrollerInstallationType.LawEnforcement) != 0 ||
                    (InstallationType & OvertimeInstallations) != 0 ||
                    (InstallationType & ScofflawInstallations) != 0 ||
                    (InstallationType & InfractionInstallations) != 0)
                {
                    s_textToSpeechVoice = value;
                }
            }
        }

        private static string s_textToSpeechVoice = Language.STE_LABEL_NONE;

        /// <summary>
        /// This setting is deprecated and is only kept here so that existing tests won't break.
        /// </summary>
        [System.Reflection.Obfuscation(Exclude = true)]
        public static bool UseMaps // (pre V.7.0)
        {
            // True for any mapping method other than None, not only Calverix.
            get { return SettingMappingMethod != MappingMethodType.None; }// (pre V.7.0)
            // Can only express Calverix or None, so setting it overwrites any other mapping method.
            private set { SettingMappingMethod = value ? MappingMethodType.CalveRix : MappingMethodType.None; }// (pre V.7.0)
        }

        /// <summary>
        /// Type of track hit and vehicle read selection criteria.
        /// At startup, the vehicle read type determined in function of the kind of hits tracked.
        /// </summary>
        [Common.Settings("Hit.TrackingHitVehicleReadType",
            Comment = "At startup, the vehicle read type determined in function of the kind of hits tracked. Used to persist the startup value and UI if restart.")]
        private static TrackingHitVehicleReadType SettingTrackingHitVehicleReadType
        {
            get { return s_settingTrackingHitVehicleReadType; }

            set
            {
                // Assigned first and then masked, so the removals below apply to whatever
                // combination was requested.
                s_settingTrackingHitVehicleReadType = value;
                // VehicleWithReadDirection is dropped unless the installation has one of these
                // four flags or is Standalone.
                if (((s_settingsOptions & (PatrollerInstallationType.LawEnforcement | OvertimeInstallations | ScofflawInstallations | InfractionInstallations)) == 0) && (IsStandalone == false))
                {
                    s_settingTrackingHitVehicleReadType &= ~TrackingHitVehicleReadType.VehicleWithReadDirection;
                }

                // VehicleLocationCalculatedFromLeftInternalCamera is kept only for Standard or
                // Standalone installations.
                if (((s_settingsOptions & PatrollerInstallationType.LawEnforcement) == 0) && (IsStandalone == false))
                {
                    s_settingTrackingHitVehicleReadType &= ~TrackingHitVehicleReadType.VehicleLocationCalculatedFromLeftInternalCamera;
                }
            }
        }

        private static TrackingHitVehicleReadType s_settingTrackingHitVehicleReadType = TrackingHitVehicleReadType.Standard;

        /// <summary>
        /// Injects the no infraction attribute when the No Infraction option is selected on a hit.
        /// </summary>
        [Common.Settings("Hit.InjectNoInfractionAttribute",
            Comment = "For Fabrikam Survey. Injects the StatInf=RIEN attribute when the No Infraction option is selected on a hit.",
            Invisible = PatrollerInstallationType.CurbSense)]
        public static bool SettingsInjectNoInfractionAttribute { get; set; }

        /// <summary>Options used to enable/disable features. WARNING: Must be defined here to be read from registry and replace the above static values EVEY TIME the application is executed.</summary>
        public static PatrollerInstallationType InstallationType
        {
            // Read-only from outside. The value is fixed by the static constructor from the
            // options file.
            get { return s_settingsOptions; }
        }

        /// <summary>
        /// Standard only until the static constructor replaces it with the type read from the
        /// options file.
        /// </summary>
        private static PatrollerInstallationType s_settingsOptions = PatrollerInstallationType.LawEnforcement;

        /// <summary>The overtime offers of PatrollerInstallationType: city parking, with or without wheel imaging.</summary>
        private const PatrollerInstallationType OvertimeInstallations =
            PatrollerInstallationType.CityParkingEnforcement | PatrollerInstallationType.CityParkingEnforcementWithWheelImaging;

        /// <summary>No PatrollerInstallationType is a scofflaw offer.</summary>
        private const PatrollerInstallationType ScofflawInstallations = PatrollerInstallationType.None;

        /// <summary>No PatrollerInstallationType is an infraction offer.</summary>
        private const PatrollerInstallationType InfractionInstallations = PatrollerInstallationType.None;

        #endregion

        /// <summary>Name of the unit to which we are connected.</summary>
        private static string s_settingUnitName = "Unit 1";

        /// <summary>
        /// Type of permit usage (manual or automatic). When this setting changes, any images from previous permits are deleted and applicable
        /// permit restrictions are updated.
        /// Any change will be taken into account for only after restarting the application.
        /// </summary>
        private static bool s_settingUsePermit = false;

        /// <summary>Valid plate type for Scofflaw MDT file creation.</summary>
        private static string s_settingPlateType = "B";

        /// <summary>
        /// Position of the timestamp overlay in the image.
        /// </summary>
        public enum TimeStampOverlayPosition
        {
            /// <summary>
            /// Explicit values fix each position's number, so reordering the members does not
            /// change any stored or compared integer.
            /// </summary>
            TopLeft = 0,
            TopMiddle = 1,
            TopRight = 2,
            BottomLeft = 3,
            BottomMiddle = 4,
            BottomRight = 5,
        }
    }
}
