#pragma warning disable 1591

namespace Lantedor.QualaZo.Resource.Strings {
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    public partial class Language {

        /// <summary>
        ///   Localizable resource for future cloud offline config option to indicate that the Plate Fusing option requires the confidence score.
        /// </summary>
        public static string STE_MESSAGE_PLATEFUSING_REQUIRES_CONFIDENCE_SCORE {
            get {
                return ResourceManager.GetString("STE_MESSAGE_PLATEFUSING_REQUIRES_CONFIDENCE_SCORE", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizable resource message to display when no image loaded. (Same as frame viewer)
        /// </summary>
        public static string STE_LABEL_UNABLE_DOWNLOAD_IMAGE {
            get {
                return ResourceManager.GetString("STE_LABEL_UNABLE_DOWNLOAD_IMAGE", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizable resource in plate link panel text box to display the number of shared plate reads.
        /// </summary>
        public static string STE_LABEL_PLATELINK_SHARED_READS {
            get {
                return ResourceManager.GetString("STE_LABEL_PLATELINK_SHARED_READS", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizable resource in plate link panel text box to display that a shared read occured after the threshold.
        /// </summary>
        public static string STE_LABEL_PLATELINK_OVERTIME {
            get {
                return ResourceManager.GetString("STE_LABEL_PLATELINK_OVERTIME", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizable resource for the plate in Report sections.
        /// </summary>
        public static string STE_LABEL_REPORT_PLATE {
            get {
                return ResourceManager.GetString("STE_LABEL_REPORT_PLATE", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizable resource for the vehicle report in Report sections.
        /// </summary>
        public static string STE_LABEL_REPORT_VEHICLE_REPORT {
            get {
                return ResourceManager.GetString("STE_LABEL_REPORT_VEHICLE_REPORT", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizable resource for the location in Report sections.
        /// </summary>
        public static string STE_LABEL_REPORT_LOCATION {
            get {
                return ResourceManager.GetString("STE_LABEL_REPORT_LOCATION", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizable resource for the vehicle information in Report sections.
        /// </summary>
        public static string STE_LABEL_REPORT_VEHICLE_INFORMATION {
            get {
                return ResourceManager.GetString("STE_LABEL_REPORT_VEHICLE_INFORMATION", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizable resource for the GPS warning in Report sections.
        /// </summary>
        public static string STE_LABEL_REPORT_GPS_WARNING {
            get {
                return ResourceManager.GetString("STE_LABEL_REPORT_GPS_WARNING", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizable resource for the context in Report sections.
        /// </summary>
        public static string STE_LABEL_REPORT_CONTEXT {
            get {
                return ResourceManager.GetString("STE_LABEL_REPORT_CONTEXT", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizable resource for the map in Report sections.
        /// </summary>
        public static string STE_LABEL_REPORT_MAP {
            get {
                return ResourceManager.GetString("STE_LABEL_REPORT_MAP", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizable resource for the datetime in Report sections.
        /// </summary>
        public static string STE_LABEL_REPORT_DATE_TIME {
            get {
                return ResourceManager.GetString("STE_LABEL_REPORT_DATE_TIME", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizable resource for the label of the patroller option called: {0}
        /// </summary>
        public static string STE_PATROLLER_OPTION_HITS_TRIGGER_IO_ON_HIT {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_HITS_TRIGGER_IO_ON_HIT", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizable resource for the label of the patroller option called: {0}
        /// </summary>
        public static string STE_PATROLLER_OPTION_HITS_OUTPUT_NAME {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_HITS_OUTPUT_NAME", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizable resource for the label of Patroller type MotoScan
        /// </summary>
        public static string STE_PATROLLERTYPE_MOTOSCAN {
            get {
                return ResourceManager.GetString("STE_PATROLLERTYPE_MOTOSCAN", resourceCulture);
            }
        }

        /// <summary>
        /// Localizable resource for the label of Patroller type Parking Enforcement: Essential.
        /// </summary>
        public static string STE_PATROLLERTYPE_PARKING_ENFORCEMENT_ESSENTIAL {
            get {
                return ResourceManager.GetString("STE_PATROLLERTYPE_PARKING_ENFORCEMENT_ESSENTIAL", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizable resource for the label of the patroller option called: {0}
        /// </summary>
        public static string STE_PATROLLER_OPTION_HITS_OUTPUT_DURATION {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_HITS_OUTPUT_DURATION", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizable resource for the label of the patroller option called: {0}
        /// </summary>
        public static string STE_PATROLLER_OPTION_SECURITYCENTER_USE_ADDITIONAL_CONTEXT_IMAGES {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_SECURITYCENTER_USE_ADDITIONAL_CONTEXT_IMAGES", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizable resource for the label of the patroller option called: {0}
        /// </summary>
        public static string STE_PATROLLER_OPTION_SECURITYCENTER_CONTEXT_CAMERA_ADDRESS {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_SECURITYCENTER_CONTEXT_CAMERA_ADDRESS", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizable resource for the label of the patroller option called: {0}
        /// </summary>
        public static string STE_PATROLLER_OPTION_SECURITYCENTER_CONTEXT_CAMERA_USER {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_SECURITYCENTER_CONTEXT_CAMERA_USER", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizable resource for the label of the patroller option called: {0}
        /// </summary>
        public static string STE_PATROLLER_OPTION_SECURITYCENTER_CONTEXT_CAMERA_PASSWORD {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_SECURITYCENTER_CONTEXT_CAMERA_PASSWORD", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizable resource for the label of the patroller option called: {0}
        /// </summary>
        public static string STE_PATROLLER_OPTION_SECURITYCENTER_CONTEXT_CAMERA_CAPTURE_PARAMETER {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_SECURITYCENTER_CONTEXT_CAMERA_CAPTURE_PARAMETER", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizable resource for the label of the capture sequences panel in SecurityCenter.
        /// </summary>
        public static string STE_PATROLLER_OPTION_SECURITYCENTER_FRONT_RIGHT_LPR_CAMERA_CAPTURE_SEQUENCE {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_SECURITYCENTER_FRONT_RIGHT_LPR_CAMERA_CAPTURE_SEQUENCE", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizable resource for the label of the capture sequences panel in SecurityCenter.
        /// </summary>
        public static string STE_PATROLLER_OPTION_SECURITYCENTER_FRONT_LEFT_LPR_CAMERA_CAPTURE_SEQUENCE {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_SECURITYCENTER_FRONT_LEFT_LPR_CAMERA_CAPTURE_SEQUENCE", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizable resource for the label of the capture sequences panel in SecurityCenter.
        /// </summary>
        public static string STE_PATROLLER_OPTION_SECURITYCENTER_REAR_RIGHT_LPR_CAMERA_CAPTURE_SEQUENCE {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_SECURITYCENTER_REAR_RIGHT_LPR_CAMERA_CAPTURE_SEQUENCE", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizable resource for the label of the capture sequences panel in SecurityCenter.
        /// </summary>
        public static string STE_PATROLLER_OPTION_SECURITYCENTER_REAR_LEFT_LPR_CAMERA_CAPTURE_SEQUENCE {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_SECURITYCENTER_REAR_LEFT_LPR_CAMERA_CAPTURE_SEQUENCE", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizable resource for the label of the capture sequences panel in SecurityCenter.
        /// </summary>
        public static string STE_TITLE_CAPTURE_SEQUENCES {
            get {
                return ResourceManager.GetString("STE_TITLE_CAPTURE_SEQUENCES", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizable resource for the label of the first context camera panel in SecurityCenter.
        /// </summary>
        public static string STE_TITLE_FIRST_CONTEXT_CAMERA {
            get {
                return ResourceManager.GetString("STE_TITLE_FIRST_CONTEXT_CAMERA", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizable resource for the label of the second context camera panel in SecurityCenter.
        /// </summary>
        public static string STE_TITLE_SECOND_CONTEXT_CAMERA {
            get {
                return ResourceManager.GetString("STE_TITLE_SECOND_CONTEXT_CAMERA", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizable resource for the label of the third context camera panel in SecurityCenter.
        /// </summary>
        public static string STE_TITLE_THIRD_CONTEXT_CAMERA {
            get {
                return ResourceManager.GetString("STE_TITLE_THIRD_CONTEXT_CAMERA", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizable resource for the label of the fourth context camera panel in SecurityCenter.
        /// </summary>
        public static string STE_TITLE_FOURTH_CONTEXT_CAMERA {
            get {
                return ResourceManager.GetString("STE_TITLE_FOURTH_CONTEXT_CAMERA", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizable resource for the label of the patroller option called: {0}
        /// </summary>
        public static string STE_PATROLLER_OPTION_SECURITYCENTER_CONTEXT_CAMERA_POSITION {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_SECURITYCENTER_CONTEXT_CAMERA_POSITION", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizable resource for the label of the patroller option called: {0}
        /// </summary>
        public static string STE_PATROLLER_OPTION_SECURITYCENTER_USE_CONTEXT_CAMERA_A {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_SECURITYCENTER_USE_CONTEXT_CAMERA_A", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizable resource for the label of the patroller option called: {0}
        /// </summary>
        public static string STE_PATROLLER_OPTION_SECURITYCENTER_USE_CONTEXT_CAMERA_B {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_SECURITYCENTER_USE_CONTEXT_CAMERA_B", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizable resource for the label of the patroller option called: {0}
        /// </summary>
        public static string STE_PATROLLER_OPTION_SECURITYCENTER_USE_CONTEXT_CAMERA_C {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_SECURITYCENTER_USE_CONTEXT_CAMERA_C", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizable resource for the label of the patroller option called: {0}
        /// </summary>
        public static string STE_PATROLLER_OPTION_SECURITYCENTER_USE_CONTEXT_CAMERA_D {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_SECURITYCENTER_USE_CONTEXT_CAMERA_D", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizable resource for the label of the patroller option called: {0}
        /// </summary>
        public static string STE_PATROLLER_OPTION_HITS_AUTO_ACCEPT_OVERTIME_HITS {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_HITS_AUTO_ACCEPT_OVERTIME_HITS", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizable resource for the label of the patroller option called: {0}
        /// </summary>
        public static string STE_PATROLLER_OPTION_HITS_AUTO_ACCEPT_PERMIT_HITS {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_HITS_AUTO_ACCEPT_PERMIT_HITS", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizable resource for the label of the patroller option called: {0}
        /// </summary>
        public static string STE_PATROLLER_OPTION_HITS_AUTO_ACCEPT_SHAREDPERMIT_HITS {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_HITS_AUTO_ACCEPT_SHAREDPERMIT_HITS", resourceCulture);
            }
        }

        /// <summary>
        ///   When the disk is almost full.
        /// </summary>
        public static string STE_MESSAGE_ERROR_DISK_ALMOST_FULL {
            get {
                return ResourceManager.GetString("STE_MESSAGE_ERROR_DISK_ALMOST_FULL", resourceCulture);
            }
        }

        /// <summary>
        ///   When the disk is almost full and the database is in the offload disk
        /// </summary>
        public static string STE_MESSAGE_ERROR_DATABASE_DISK_ALMOST_FULL_INFO {
            get {
                return ResourceManager.GetString("STE_MESSAGE_ERROR_DATABASE_DISK_ALMOST_FULL_INFO", resourceCulture);
            }
        }

        /// <summary>
        ///   When the disk is almost full and the files in the offload disk
        /// </summary>
        public static string STE_MESSAGE_ERROR_OFFLOAD_DISK_ALMOST_FULL_INFO {
            get {
                return ResourceManager.GetString("STE_MESSAGE_ERROR_OFFLOAD_DISK_ALMOST_FULL_INFO", resourceCulture);
            }
        }

        /// <summary>
        ///   Tooltip text displayed on the About page For the OOB feature that needs product invite
        /// </summary>
        public static string STE_TOOLTIP_OOB_NEED_CONFIGURATION {
            get {
                return ResourceManager.GetString("STE_TOOLTIP_OOB_NEED_CONFIGURATION", resourceCulture);
            }
        }

        /// <summary>
        ///   Error message when STS url not available in current mode but service enable.
        /// </summary>
        public static string STE_ERROR_CURBSENSE_STS_URL_NOT_AVAILABLE {
            get {
                return ResourceManager.GetString("STE_ERROR_CURBSENSE_STS_URL_NOT_AVAILABLE", resourceCulture);
            }
        }

        /// <summary>
        ///   Label to display when the login to Curbsense services resulted with an error.
        /// </summary>
        public static string STE_MESSAGE_ERROR_LOGIN_CURBSENSE_SERVICES {
            get {
                return ResourceManager.GetString("STE_MESSAGE_ERROR_LOGIN_CURBSENSE_SERVICES", resourceCulture);
            }
        }

        /// <summary>
        ///   Label for the Region dropdown
        /// </summary>
        public static string STE_LABEL_CURBSENSE_REGION {
            get {
                return ResourceManager.GetString("STE_LABEL_CURBSENSE_REGION", resourceCulture);
            }
        }

        /// <summary>
        ///   Description of the error when no Curbsense region is defined at login.
        /// </summary>
        public static string STE_MESSAGE_ERROR_LOGIN_NO_CURBSENSE_REGION_DEFINED {
            get {
                return ResourceManager.GetString("STE_MESSAGE_ERROR_LOGIN_NO_CURBSENSE_REGION_DEFINED", resourceCulture);
            }
        }

        /// <summary>
        ///   Upload Mode Selection title label. The options are City and Custom. Means , Choose from city/custom the restrictions to download offline from Curbsense.
        /// </summary>
        public static string STE_LABEL_CURBSENSE_CITYSELECTION {
            get {
                return ResourceManager.GetString("STE_LABEL_CURBSENSE_CITYSELECTION", resourceCulture);
            }
        }

        /// <summary>
        ///   Label to display when message composer is loading on main page.
        /// </summary>
        public static string STE_SENTENCE_LOADING {
            get {
                return ResourceManager.GetString("STE_SENTENCE_LOADING", resourceCulture);
            }
        }

        /// <summary>
        ///   Label to display in My rights dialog.
        /// </summary>
        public static string STE_LABEL_MODEL {
            get {
                return ResourceManager.GetString("STE_LABEL_MODEL", resourceCulture);
            }
        }

        /// <summary>
        ///   Message to display when user try to login on a live file processing but does not have the Use Live File processing feature autorization.
        /// </summary>
        public static string STE_MESSAGE_ERROR_LOGIN_FEATURE_MISSING {
            get {
                return ResourceManager.GetString("STE_MESSAGE_ERROR_LOGIN_FEATURE_MISSING", resourceCulture);
            }
        }

        /// <summary>
        ///   Title text displayed on the dialog when cancel and shutting down curb sense upload and exit
        /// </summary>
        public static string STE_MESSAGE_QUESTION_CANCEL_CURB_SENSE_UPLOAD_AND_EXIT {
            get {
                return ResourceManager.GetString("STE_MESSAGE_QUESTION_CANCEL_CURB_SENSE_UPLOAD_AND_EXIT", resourceCulture);
            }
        }

        /// <summary>
        ///   Title text displayed on the dialog when cancelling curb sense upload and shutting down
        /// </summary>
        public static string STE_MESSAGE_QUESTION_CANCEL_CURB_SENSE_UPLOAD_AND_SHUTDOWN {
            get {
                return ResourceManager.GetString("STE_MESSAGE_QUESTION_CANCEL_CURB_SENSE_UPLOAD_AND_SHUTDOWN", resourceCulture);
            }
        }

        /// <summary>
        ///   Title text displayed on the dialog when cancelling curb sense upload and logout
        /// </summary>
        public static string STE_MESSAGE_QUESTION_CANCEL_CURB_SENSE_UPLOAD_AND_LOGOUT {
            get {
                return ResourceManager.GetString("STE_MESSAGE_QUESTION_CANCEL_CURB_SENSE_UPLOAD_AND_LOGOUT", resourceCulture);
            }
        }

        /// <summary>
        ///   Title text displayed in the error dialog when a curb sense error occurs
        /// </summary>
        public static string STE_MESSAGE_ERROR_CURB_SENSE_UPLOAD {
            get {
                return ResourceManager.GetString("STE_MESSAGE_ERROR_CURB_SENSE_UPLOAD", resourceCulture);
            }
        }

        /// <summary>
        ///   Title text displayed in the error dialog when no city for the current user are available
        /// </summary>
        public static string STE_MESSAGE_ERROR_CURB_SENSE_NO_CITY_FOR_CURRENT_USER {
            get {
                return ResourceManager.GetString("STE_MESSAGE_ERROR_CURB_SENSE_NO_CITY_FOR_CURRENT_USER", resourceCulture);
            }
        }

        /// <summary>
        ///   Title text displayed in the error dialog when the curb sense connection is lost
        /// </summary>
        public static string STE_MESSAGE_ERROR_CURB_SENSE_CONNECTION_LOST {
            get {
                return ResourceManager.GetString("STE_MESSAGE_ERROR_CURB_SENSE_CONNECTION_LOST", resourceCulture);
            }
        }

        /// <summary>
        ///   Title text displayed in the error dialog when not able to write the log file.
        /// </summary>
        public static string STE_MESSAGE_ERROR_WRITING_LOG_FILE {
            get {
                return ResourceManager.GetString("STE_MESSAGE_ERROR_WRITING_LOG_FILE", resourceCulture);
            }
        }

        /// <summary>
        ///   Title text displayed in the error dialog when not able to write the log file because the disk is full.
        /// </summary>
        public static string STE_MESSAGE_ERROR_WRITING_LOG_FILE_DISK_FULL {
            get {
                return ResourceManager.GetString("STE_MESSAGE_ERROR_WRITING_LOG_FILE_DISK_FULL", resourceCulture);
            }
        }

        /// <summary>
        ///   Title of the error message display when pressing start account session without an associated LPR camera name available.
        /// </summary>
        public static string STE_TITLE_ERROR_NO_LPR_CAMERA {
            get {
                return ResourceManager.GetString("STE_TITLE_ERROR_NO_LPR_CAMERA", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizable resource message to display when no LPR camera is assigned to any capture groups.
        /// </summary>
        public static string STE_MESSAGE_ERROR_NO_LPR_CAMERA {
            get {
                return ResourceManager.GetString("STE_MESSAGE_ERROR_NO_LPR_CAMERA", resourceCulture);
            }
        }
        
        /// <summary>
        ///   When the disk is too full and the database is in the offload disk
        /// </summary>
        public static string STE_MESSAGE_ERROR_DATABASE_DISK_TOO_FULL_INFO {
            get {
                return ResourceManager.GetString("STE_MESSAGE_ERROR_DATABASE_DISK_TOO_FULL_INFO", resourceCulture);
            }
        }

        /// <summary>
        ///   When the disk is too full.
        /// </summary>
        public static string STE_MESSAGE_ERROR_DISK_TOO_FULL {
            get {
                return ResourceManager.GetString("STE_MESSAGE_ERROR_DISK_TOO_FULL", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizable resource to display the label used when a button must close a dialog.
        /// </summary>
        public static string STE_LABEL_CLOSE {
            get {
                return ResourceManager.GetString("STE_LABEL_CLOSE", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizable resource message to display when disk space low.
        /// </summary>
        public static string STE_MESSAGE_LOW_DISK_SPACE {
            get {
                return ResourceManager.GetString("STE_MESSAGE_LOW_DISK_SPACE", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizable resource to display when the label to change the text size.
        /// </summary>
        public static string STE_LABEL_TEXT_SIZE {
            get {
                return ResourceManager.GetString("STE_LABEL_TEXT_SIZE", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizable resource text when the patroller loads a new navigation database.
        /// </summary>
        public static string STE_LABEL_LOADING_NAV_DATA {
            get {
                return ResourceManager.GetString("STE_LABEL_LOADING_NAV_DATA", resourceCulture);
            }
        }

        /// <summary>
        ///   Resource for text to be displayed when the tire camera option is selected but the capture groups containing the camera are not configured.
        /// </summary>
        public static string STE_PATROLLER_DIAGNOSTICS_TIRE_CAMERAS_UNCONFIGURED {
            get {
                return ResourceManager.GetString("STE_PATROLLER_DIAGNOSTICS_TIRE_CAMERAS_UNCONFIGURED", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizable resource to display the label for the category.
        /// </summary>
        public static string STE_LABEL_DIAGNOSTICS_PRECISE_PLATE_CATEGORY {
            get {
                return ResourceManager.GetString("STE_LABEL_DIAGNOSTICS_PRECISE_PLATE_CATEGORY", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizable resource to display the label for a normal situation.
        /// </summary>
        public static string STE_LABEL_DIAGNOSTICS_PRECISE_PLATE_NORMAL {
            get {
                return ResourceManager.GetString("STE_LABEL_DIAGNOSTICS_PRECISE_PLATE_NORMAL", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizable resource to display the label for a failure situation.
        /// </summary>
        public static string STE_LABEL_DIAGNOSTICS_PRECISE_PLATE_FAILURE {
            get {
                return ResourceManager.GetString("STE_LABEL_DIAGNOSTICS_PRECISE_PLATE_FAILURE", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizable resource when matching the crop settings on external camera.
        /// </summary>
        public static string STE_LABEL_WAITING_EXTERNAL_CAMERA {
            get {
                return ResourceManager.GetString("STE_LABEL_WAITING_EXTERNAL_CAMERA", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizable resource string for read details option.
        /// </summary>
        public static string STE_LABEL_UI_OPTION_ENABLE_READ_DETAILS {
            get {
                return ResourceManager.GetString("STE_LABEL_UI_OPTION_ENABLE_READ_DETAILS", resourceCulture);
            }
        }

        /// <summary>
        ///   Message displayed when user tries to logon but not connected to AD.
        /// </summary>
        public static string STE_MESSAGE_CANNOT_LOGON_NOT_CONNECTED_TO_AD {
            get {
                return ResourceManager.GetString("STE_MESSAGE_CANNOT_LOGON_NOT_CONNECTED_TO_AD", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizable resource string of header for distances column in the navigation table with unit as kilometers.
        /// </summary>
        public static string STE_COLUMN_NAVIGATION_DISTANCE_KM {
            get {
                return ResourceManager.GetString("STE_COLUMN_NAVIGATION_DISTANCE_KM", resourceCulture);
            }
        }

        /// <summary>
        ///   Localizable resource string of header for distances column in the navigation table with unit as miles.
        /// </summary>
        public static string STE_COLUMN_NAVIGATION_DISTANCE_MI {
            get {
                return ResourceManager.GetString("STE_COLUMN_NAVIGATION_DISTANCE_MI", resourceCulture);
            }
        }

        /// <summary>
        ///   STE resource for address search radius label.
        /// </summary>
        public static string STE_LABEL_OPTION_POSITIONING_ADDRESS_SEARCH_RADIUS {
            get {
                return ResourceManager.GetString("STE_LABEL_OPTION_POSITIONING_ADDRESS_SEARCH_RADIUS", resourceCulture);
            }
        }

        /// <summary>
        ///   Resource for text on alert popups. Tells conductor to click to mute all audible alerts.
        /// </summary>
        public static string STE_BUTTON_MUTE_ALL {
            get {
                return ResourceManager.GetString("STE_BUTTON_MUTE_ALL", resourceCulture);
            }
        }

        /// <summary>
        ///   Resource for text on alert popups. Tells conductor to click to unmute all audible alerts.
        /// </summary>
        public static string STE_BUTTON_UNMUTE_ALL {
            get {
                return ResourceManager.GetString("STE_BUTTON_UNMUTE_ALL", resourceCulture);
            }
        }

        /// <summary>
        ///   Message indicating a problem during the encryption or the decryption
        /// </summary>
        public static string STE_MESSAGE_ENCRYPTION_DECRYTION_ERROR {
            get {
                return ResourceManager.GetString("STE_MESSAGE_ENCRYPTION_DECRYTION_ERROR", resourceCulture);
            }
        }

        /// <summary>
        ///   Message indicating that the decryption process has failed
        /// </summary>
        public static string STE_MESSAGE_PASSWORD_DECRYPTION_FAILED {
            get {
                return ResourceManager.GetString("STE_MESSAGE_PASSWORD_DECRYPTION_FAILED", resourceCulture);
            }
        }

        /// <summary>
        ///   Message indicating that the encryption of a password has failed
        /// </summary>
        public static string STE_MESSAGE_PASSWORD_ENCRYPTION_FAILED {
            get {
                return ResourceManager.GetString("STE_MESSAGE_PASSWORD_ENCRYPTION_FAILED", resourceCulture);
            }
        }

        /// <summary>
        ///   Message to explain that the InitialCatalog property of an instance of NpgsqlConnectionStringBuilder is not configurable
        /// </summary>
        public static string STE_MESSAGE_CONNECTION_STRING_INITIAL_CATALOG_NOT_CONFIGURABLE {
            get {
                return ResourceManager.GetString("STE_MESSAGE_CONNECTION_STRING_INITIAL_CATALOG_NOT_CONFIGURABLE", resourceCulture);
            }
        }

        /// <summary>
        ///   Message displayed when the user specifies several parameters that can not be configured
        /// </summary>
        public static string STE_MESSAGE_CONNECTION_STRING_NON_CONFIGURABLE_PARAMETERS {
            get {
                return ResourceManager.GetString("STE_MESSAGE_CONNECTION_STRING_NON_CONFIGURABLE_PARAMETERS", resourceCulture);
            }
        }

        /// <summary>
        ///   Message displayed when a connection string is not formatted as a valid PostgreSQL connection string
        /// </summary>
        public static string STE_MESSAGE_CONNECTION_STRING_NOT_WELL_FORMATTED {
            get {
                return ResourceManager.GetString("STE_MESSAGE_CONNECTION_STRING_NOT_WELL_FORMATTED", resourceCulture);
            }
        }

        /// <summary>
        ///   Message displayed when a parameter is not valid in a PostgreSQL connection string
        /// </summary>
        public static string STE_MESSAGE_CONNECTION_STRING_PARAMETER_NOT_VALID {
            get {
                return ResourceManager.GetString("STE_MESSAGE_CONNECTION_STRING_PARAMETER_NOT_VALID", resourceCulture);
            }
        }

        /// <summary>
        ///   Message displayed when a supplied connection string value is not valid
        /// </summary>
        public static string STE_MESSAGE_CONNECTION_STRING_VALUE_NOT_VALID {
            get {
                return ResourceManager.GetString("STE_MESSAGE_CONNECTION_STRING_VALUE_NOT_VALID", resourceCulture);
            }
        }
    }
}
#pragma warning restore 1591
