namespace Lantedor.QualaZo.Resource.Strings {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    public partial class Language {

        public static string STE_LABEL_DIAGNOSTICS {
            get {
                return ResourceManager.GetString("STE_LABEL_DIAGNOSTICS", resourceCulture);
            }
        }
        
        public static string STE_LABEL_EXPIRATION_IN_DAYS {
            get {
                return ResourceManager.GetString("STE_LABEL_EXPIRATION_IN_DAYS", resourceCulture);
            }
        }
        
        public static string STE_LABEL_COMMENT {
            get {
                return ResourceManager.GetString("STE_LABEL_COMMENT", resourceCulture);
            }
        }
        
        public static string STE_LABEL_ROLLBACK {
            get {
                return ResourceManager.GetString("STE_LABEL_ROLLBACK", resourceCulture);
            }
        }
        
        public static string STE_LABEL_SHUTDOWN {
            get {
                return ResourceManager.GetString("STE_LABEL_SHUTDOWN", resourceCulture);
            }
        }
        
        public static string STE_LABEL_LOGOUT {
            get {
                return ResourceManager.GetString("STE_LABEL_LOGOUT", resourceCulture);
            }
        }
        
        public static string STE_PATROLLER_OPTION_UI_SHOW_TASKBAR_WHEN_FULLSCREEN {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_UI_SHOW_TASKBAR_WHEN_FULLSCREEN", resourceCulture);
            }
        }
        
        public static string STE_PATROLLER_OPTION_UI_ENABLE_PRINTING {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_UI_ENABLE_PRINTING", resourceCulture);
            }
        }
        
        public static string STE_MENU_IOSERVICES {
            get {
                return ResourceManager.GetString("STE_MENU_IOSERVICES", resourceCulture);
            }
        }
        
        public static string STE_MENU_CLEAR_DB_EXIT {
            get {
                return ResourceManager.GetString("STE_MENU_CLEAR_DB_EXIT", resourceCulture);
            }
        }
        
        public static string STE_MENU_DROP_DB_EXIT {
            get {
                return ResourceManager.GetString("STE_MENU_DROP_DB_EXIT", resourceCulture);
            }
        }
        
        public static string STE_PATROLLER_MESSAGE_CAMERA_ORIENTATION {
            get {
                return ResourceManager.GetString("STE_PATROLLER_MESSAGE_CAMERA_ORIENTATION", resourceCulture);
            }
        }
        
        public static string STE_PATROLLER_OPTION_UI_FULLSCREEN_OFFSET_BOX {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_UI_FULLSCREEN_OFFSET_BOX", resourceCulture);
            }
        }
        
        public static string STE_ACTION_SUSPEND_READS {
            get {
                return ResourceManager.GetString("STE_ACTION_SUSPEND_READS", resourceCulture);
            }
        }
        
        public static string STE_ACTION_RESUME_READS {
            get {
                return ResourceManager.GetString("STE_ACTION_RESUME_READS", resourceCulture);
            }
        }
        
        public static string STE_ACTION_DISPLAY_ERRORS_ONLY {
            get {
                return ResourceManager.GetString("STE_ACTION_DISPLAY_ERRORS_ONLY", resourceCulture);
            }
        }
        
        public static string STE_MESSAGE_CANNOT_RETRIEVE_CURRENT_LOCATION {
            get {
                return ResourceManager.GetString("STE_MESSAGE_CANNOT_RETRIEVE_CURRENT_LOCATION", resourceCulture);
            }
        }
        
        public static string STE_LABEL_PCT_SHOW_DEFAULT_VALUE {
            get {
                return ResourceManager.GetString("STE_LABEL_PCT_SHOW_DEFAULT_VALUE", resourceCulture);
            }
        }
        
        public static string STE_LABEL_CAMERAS {
            get {
                return ResourceManager.GetString("STE_LABEL_CAMERAS", resourceCulture);
            }
        }
        
        public static string STE_LABEL_PATROLLER_CONTEXT {
            get {
                return ResourceManager.GetString("STE_LABEL_PATROLLER_CONTEXT", resourceCulture);
            }
        }
        
        public static string STE_LABEL_POSITIONING {
            get {
                return ResourceManager.GetString("STE_LABEL_POSITIONING", resourceCulture);
            }
        }
        
        public static string STE_LABEL_USER_INTERFACE {
            get {
                return ResourceManager.GetString("STE_LABEL_USER_INTERFACE", resourceCulture);
            }
        }
        
        public static string STE_BUTTON_OFFLOAD_AND_EXIT {
            get {
                return ResourceManager.GetString("STE_BUTTON_OFFLOAD_AND_EXIT", resourceCulture);
            }
        }
        
        public static string STE_BUTTON_OFFLOAD_AND_SHUTDOWN {
            get {
                return ResourceManager.GetString("STE_BUTTON_OFFLOAD_AND_SHUTDOWN", resourceCulture);
            }
        }
        
        public static string STE_MESSAGE_LOGINSUCCESSFUL {
            get {
                return ResourceManager.GetString("STE_MESSAGE_LOGINSUCCESSFUL", resourceCulture);
            }
        }
        
        public static string STE_MESSAGE_LOGINFAIL_ACCOUNTDEACTIVATED {
            get {
                return ResourceManager.GetString("STE_MESSAGE_LOGINFAIL_ACCOUNTDEACTIVATED", resourceCulture);
            }
        }
        
        public static string STE_MESSAGE_LOGINFAIL_WRONGPASSWORD {
            get {
                return ResourceManager.GetString("STE_MESSAGE_LOGINFAIL_WRONGPASSWORD", resourceCulture);
            }
        }
        
        public static string STE_MESSAGE_LOGINFAIL_ACCOUNTLOCKED {
            get {
                return ResourceManager.GetString("STE_MESSAGE_LOGINFAIL_ACCOUNTLOCKED", resourceCulture);
            }
        }
        
        public static string STE_MESSAGE_LOGINFAIL_INVALIDCREDENTIALS {
            get {
                return ResourceManager.GetString("STE_MESSAGE_LOGINFAIL_INVALIDCREDENTIALS", resourceCulture);
            }
        }
        
        public static string STE_MESSAGE_LOGINFAIL_PASSWORDEXPIRED {
            get {
                return ResourceManager.GetString("STE_MESSAGE_LOGINFAIL_PASSWORDEXPIRED", resourceCulture);
            }
        }
        
        public static string STE_MESSAGE_UPDATECOMPLETED {
            get {
                return ResourceManager.GetString("STE_MESSAGE_UPDATECOMPLETED", resourceCulture);
            }
        }
        
        public static string STE_MESSAGE_MANUALCAPTUREADDED {
            get {
                return ResourceManager.GetString("STE_MESSAGE_MANUALCAPTUREADDED", resourceCulture);
            }
        }
        
        public static string STE_MESSAGE_NEWWANTED_ADDED {
            get {
                return ResourceManager.GetString("STE_MESSAGE_NEWWANTED_ADDED", resourceCulture);
            }
        }
        
        public static string STE_MESSAGE_NEWWANTED_ADDFAIL {
            get {
                return ResourceManager.GetString("STE_MESSAGE_NEWWANTED_ADDFAIL", resourceCulture);
            }
        }
        
        public static string STE_TITLE_COLUMN_UNRESOLVED {
            get {
                return ResourceManager.GetString("STE_TITLE_COLUMN_UNRESOLVED", resourceCulture);
            }
        }
        
        public static string STE_TITLE_COLUMN_READHITRATIO {
            get {
                return ResourceManager.GetString("STE_TITLE_COLUMN_READHITRATIO", resourceCulture);
            }
        }
        
        public static string STE_LABEL_IMAGE_TYPE_TIRE {
            get {
                return ResourceManager.GetString("STE_LABEL_IMAGE_TYPE_TIRE", resourceCulture);
            }
        }
        
        public static string STE_LABEL_HITUSERACTION_ENFORCED {
            get {
                return ResourceManager.GetString("STE_LABEL_HITUSERACTION_ENFORCED", resourceCulture);
            }
        }
        
        public static string STE_PATROLLER_OPTION_ERROR_SAVE {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_ERROR_SAVE", resourceCulture);
            }
        }
        
        public static string STE_PATROLLER_OPTION_UI_IS_MANUAL_CAPTURE_ENABLED {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_UI_IS_MANUAL_CAPTURE_ENABLED", resourceCulture);
            }
        }
        
        public static string STE_PATROLLER_OPTION_CAMERAS_DISCOVERY_PORT {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_CAMERAS_DISCOVERY_PORT", resourceCulture);
            }
        }
        
        public static string STE_MESSAGE_SOME_CHANGES_NOT_SAVED {
            get {
                return ResourceManager.GetString("STE_MESSAGE_SOME_CHANGES_NOT_SAVED", resourceCulture);
            }
        }
        
        public static string STE_MESSAGE_RESET_OPTIONS_TO_DEFAULT {
            get {
                return ResourceManager.GetString("STE_MESSAGE_RESET_OPTIONS_TO_DEFAULT", resourceCulture);
            }
        }
        
        public static string STE_ACTION_LAUNCH_PATROLLER {
            get {
                return ResourceManager.GetString("STE_ACTION_LAUNCH_PATROLLER", resourceCulture);
            }
        }
        
        public static string STE_LABEL_CURRENT_PERMIT_SELECTION {
            get {
                return ResourceManager.GetString("STE_LABEL_CURRENT_PERMIT_SELECTION", resourceCulture);
            }
        }
        
        public static string STE_LABEL_CURRENT_ZONE_SELECTION {
            get {
                return ResourceManager.GetString("STE_LABEL_CURRENT_ZONE_SELECTION", resourceCulture);
            }
        }
        
        public static string STE_MESSAGE_OFFLOAD_FAILED {
            get {
                return ResourceManager.GetString("STE_MESSAGE_OFFLOAD_FAILED", resourceCulture);
            }
        }
        
        public static string STE_MESSAGE_ADDRESS_CANNOT_BE_RESOLVED {
            get {
                return ResourceManager.GetString("STE_MESSAGE_ADDRESS_CANNOT_BE_RESOLVED", resourceCulture);
            }
        }
        
        public static string STE_MESSAGE_DISCOVERY_REQUEST_FAILED_X {
            get {
                return ResourceManager.GetString("STE_MESSAGE_DISCOVERY_REQUEST_FAILED_X", resourceCulture);
            }
        }
        
        public static string STE_LABEL_CURRENT_MLPI_SELECTION {
            get {
                return ResourceManager.GetString("STE_LABEL_CURRENT_MLPI_SELECTION", resourceCulture);
            }
        }
        
        public static string STE_BUTTON_DUE {
            get {
                return ResourceManager.GetString("STE_BUTTON_DUE", resourceCulture);
            }
        }
        
        public static string STE_BUTTON_REVIEW {
            get {
                return ResourceManager.GetString("STE_BUTTON_REVIEW", resourceCulture);
            }
        }
        
        public static string STE_LABEL_NO_CONTEXT_IMAGE {
            get {
                return ResourceManager.GetString("STE_LABEL_NO_CONTEXT_IMAGE", resourceCulture);
            }
        }
        
        public static string STE_LABEL_NO_PLATE_IMAGE {
            get {
                return ResourceManager.GetString("STE_LABEL_NO_PLATE_IMAGE", resourceCulture);
            }
        }
        
        public static string STE_LABEL_SWITCH_TO_MAP {
            get {
                return ResourceManager.GetString("STE_LABEL_SWITCH_TO_MAP", resourceCulture);
            }
        }
        
        public static string STE_LABEL_PLATE_STATE {
            get {
                return ResourceManager.GetString("STE_LABEL_PLATE_STATE", resourceCulture);
            }
        }
        
        public static string STE_PATROLLER_OPTION_UI_SYSTEM_UNIT {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_UI_SYSTEM_UNIT", resourceCulture);
            }
        }
        
        public static string STE_MESSAGE_QUESTION_CANCEL_OFFLOAD_AND_EXIT {
            get {
                return ResourceManager.GetString("STE_MESSAGE_QUESTION_CANCEL_OFFLOAD_AND_EXIT", resourceCulture);
            }
        }
        
        public static string STE_MESSAGE_QUESTION_CANCEL_OFFLOAD_AND_SHUTDOWN {
            get {
                return ResourceManager.GetString("STE_MESSAGE_QUESTION_CANCEL_OFFLOAD_AND_SHUTDOWN", resourceCulture);
            }
        }
        
        public static string STE_LABEL_OFFLOAD_IN_PROGRESS {
            get {
                return ResourceManager.GetString("STE_LABEL_OFFLOAD_IN_PROGRESS", resourceCulture);
            }
        }
        
        public static string STE_MESSAGE_DO_YOU_WANT_TO_SHUTDOWN {
            get {
                return ResourceManager.GetString("STE_MESSAGE_DO_YOU_WANT_TO_SHUTDOWN", resourceCulture);
            }
        }
        
        public static string STE_PATROLLER_MESSAGE_CAMERA_ORIENTATION_NOT_SET {
            get {
                return ResourceManager.GetString("STE_PATROLLER_MESSAGE_CAMERA_ORIENTATION_NOT_SET", resourceCulture);
            }
        }
        
        public static string STE_LABEL_WINDOWS_TIME_HAS_CHANGED {
            get {
                return ResourceManager.GetString("STE_LABEL_WINDOWS_TIME_HAS_CHANGED", resourceCulture);
            }
        }
        
        public static string STE_LABEL_SYNCHRONIZE_SHARPS_TIME {
            get {
                return ResourceManager.GetString("STE_LABEL_SYNCHRONIZE_SHARPS_TIME", resourceCulture);
            }
        }
        
        public static string STE_LABEL_CONFIRM_CLEAR_DATABASE {
            get {
                return ResourceManager.GetString("STE_LABEL_CONFIRM_CLEAR_DATABASE", resourceCulture);
            }
        }
        
        public static string STE_LABEL_CLEAR_DATABASE {
            get {
                return ResourceManager.GetString("STE_LABEL_CLEAR_DATABASE", resourceCulture);
            }
        }
        
        public static string STE_ERROR_CONNECTING_DATABASE {
            get {
                return ResourceManager.GetString("STE_ERROR_CONNECTING_DATABASE", resourceCulture);
            }
        }
        
        public static string STE_ERROR_SERVEROFFLINE_DBCORRUPTED {
            get {
                return ResourceManager.GetString("STE_ERROR_SERVEROFFLINE_DBCORRUPTED", resourceCulture);
            }
        }
        
        public static string STE_ACTION_DROP_DATBASE_EXIT {
            get {
                return ResourceManager.GetString("STE_ACTION_DROP_DATBASE_EXIT", resourceCulture);
            }
        }
        
        public static string STE_LABEL_CONFIRM_DROP_DATABASE {
            get {
                return ResourceManager.GetString("STE_LABEL_CONFIRM_DROP_DATABASE", resourceCulture);
            }
        }
        
        public static string STE_LABEL_DROP_DATABASE {
            get {
                return ResourceManager.GetString("STE_LABEL_DROP_DATABASE", resourceCulture);
            }
        }
        
        public static string STE_LABEL_OVERTIME_HIT {
            get {
                return ResourceManager.GetString("STE_LABEL_OVERTIME_HIT", resourceCulture);
            }
        }
        
        public static string STE_LABEL_PERMIT_HIT {
            get {
                return ResourceManager.GetString("STE_LABEL_PERMIT_HIT", resourceCulture);
            }
        }
        
        public static string STE_LABEL_SHARED_PERMIT_HIT {
            get {
                return ResourceManager.GetString("STE_LABEL_SHARED_PERMIT_HIT", resourceCulture);
            }
        }
        
        public static string STE_LABEL_CAMERA_SELECTION_BOTH {
            get {
                return ResourceManager.GetString("STE_LABEL_CAMERA_SELECTION_BOTH", resourceCulture);
            }
        }
        
        public static string STE_PATROLLER_MESSAGE_DUPLICATE_CAMERAS {
            get {
                return ResourceManager.GetString("STE_PATROLLER_MESSAGE_DUPLICATE_CAMERAS", resourceCulture);
            }
        }
        
        public static string STE_LABEL_MULTIPLE_HIT {
            get {
                return ResourceManager.GetString("STE_LABEL_MULTIPLE_HIT", resourceCulture);
            }
        }
        
        public static string STE_PATROLLER_MESSAGE_UNIT {
            get {
                return ResourceManager.GetString("STE_PATROLLER_MESSAGE_UNIT", resourceCulture);
            }
        }
        
        public static string STE_LABEL_PATROLLER_CONTEXTCAMERA {
            get {
                return ResourceManager.GetString("STE_LABEL_PATROLLER_CONTEXTCAMERA", resourceCulture);
            }
        }
        
        public static string STE_PATROLLER_DIAGNOSTICS_POSITIONING {
            get {
                return ResourceManager.GetString("STE_PATROLLER_DIAGNOSTICS_POSITIONING", resourceCulture);
            }
        }
        
        public static string STE_PATROLLER_DIAGNOSTICS_UNIT_STATE {
            get {
                return ResourceManager.GetString("STE_PATROLLER_DIAGNOSTICS_UNIT_STATE", resourceCulture);
            }
        }
        
        public static string STE_PATROLLER_DIAGNOSTICS_OFFLOAD_MESSAGE {
            get {
                return ResourceManager.GetString("STE_PATROLLER_DIAGNOSTICS_OFFLOAD_MESSAGE", resourceCulture);
            }
        }
        
        public static string STE_PATROLLER_DIAGNOSTICS_OFFLOAD_CONNECTION_AVAILABLE {
            get {
                return ResourceManager.GetString("STE_PATROLLER_DIAGNOSTICS_OFFLOAD_CONNECTION_AVAILABLE", resourceCulture);
            }
        }
        
        public static string STE_PATROLLER_DIAGNOSTICS_OFFLOAD_CONNECTION_NOTAVAILABLE {
            get {
                return ResourceManager.GetString("STE_PATROLLER_DIAGNOSTICS_OFFLOAD_CONNECTION_NOTAVAILABLE", resourceCulture);
            }
        }
        
        public static string STE_PATROLLER_DIAGNOSTICS_OFFLOAD_STATUS {
            get {
                return ResourceManager.GetString("STE_PATROLLER_DIAGNOSTICS_OFFLOAD_STATUS", resourceCulture);
            }
        }
        
        public static string STE_PATROLLER_DIAGNOSTICS_NOINFO {
            get {
                return ResourceManager.GetString("STE_PATROLLER_DIAGNOSTICS_NOINFO", resourceCulture);
            }
        }
        
        public static string STE_PATROLLER_DIAGNOSTICS_GPS_INFOS {
            get {
                return ResourceManager.GetString("STE_PATROLLER_DIAGNOSTICS_GPS_INFOS", resourceCulture);
            }
        }
        
        public static string STE_PATROLLER_DIAGNOSTICS_ODOMETRY_INFOS {
            get {
                return ResourceManager.GetString("STE_PATROLLER_DIAGNOSTICS_ODOMETRY_INFOS", resourceCulture);
            }
        }
        
        public static string STE_PATROLLER_DIAGNOSTICS_CAMERAS_RUNNING {
            get {
                return ResourceManager.GetString("STE_PATROLLER_DIAGNOSTICS_CAMERAS_RUNNING", resourceCulture);
            }
        }
        
        public static string STE_PATROLLER_DIAGNOSTICS_CAMERAS_DISCONNECTED {
            get {
                return ResourceManager.GetString("STE_PATROLLER_DIAGNOSTICS_CAMERAS_DISCONNECTED", resourceCulture);
            }
        }
        
        public static string STE_PATROLLER_DIAGNOSTICS_POSITIONING_INFOS {
            get {
                return ResourceManager.GetString("STE_PATROLLER_DIAGNOSTICS_POSITIONING_INFOS", resourceCulture);
            }
        }
        
        public static string STE_PATROLLER_DIAGNOSTICS_MAP_INFOS {
            get {
                return ResourceManager.GetString("STE_PATROLLER_DIAGNOSTICS_MAP_INFOS", resourceCulture);
            }
        }
        
        public static string STE_PATROLLER_DIAGNOSTICS_UNIT_STATE_INFOS {
            get {
                return ResourceManager.GetString("STE_PATROLLER_DIAGNOSTICS_UNIT_STATE_INFOS", resourceCulture);
            }
        }
        
        public static string STE_MESSAGE_DEFINED {
            get {
                return ResourceManager.GetString("STE_MESSAGE_DEFINED", resourceCulture);
            }
        }
        
        public static string STE_MESSAGE_UNDEFINED {
            get {
                return ResourceManager.GetString("STE_MESSAGE_UNDEFINED", resourceCulture);
            }
        }
        
        public static string STE_PATROLLER_OPTION_SHOW_VEHICLE_ROUTE {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_SHOW_VEHICLE_ROUTE", resourceCulture);
            }
        }
        
        public static string STE_LABEL_READ_FIRST_SEEN {
            get {
                return ResourceManager.GetString("STE_LABEL_READ_FIRST_SEEN", resourceCulture);
            }
        }
        
        public static string STE_LABEL_READ_LAST_SEEN {
            get {
                return ResourceManager.GetString("STE_LABEL_READ_LAST_SEEN", resourceCulture);
            }
        }
        
        public static string STE_LABEL_UPDATE_AVAILABLE_TO_MOBILESHARPS {
            get {
                return ResourceManager.GetString("STE_LABEL_UPDATE_AVAILABLE_TO_MOBILESHARPS", resourceCulture);
            }
        }
        
        public static string STE_LABEL_UPDATE_AVAILABLE_TO_PATROLLER {
            get {
                return ResourceManager.GetString("STE_LABEL_UPDATE_AVAILABLE_TO_PATROLLER", resourceCulture);
            }
        }
        
        public static string STE_LABEL_ROLLBACK_PATROLLER_HOTFIX {
            get {
                return ResourceManager.GetString("STE_LABEL_ROLLBACK_PATROLLER_HOTFIX", resourceCulture);
            }
        }
        
        public static string STE_LABEL_ROLLBACK_SHARPS_HOTFIXES {
            get {
                return ResourceManager.GetString("STE_LABEL_ROLLBACK_SHARPS_HOTFIXES", resourceCulture);
            }
        }
        
        public static string STE_LABEL_ADDITIONAL_INFO {
            get {
                return ResourceManager.GetString("STE_LABEL_ADDITIONAL_INFO", resourceCulture);
            }
        }
        
        public static string STE_PATROLLER_DIAGNOSTICS_ROLE_CONNECTED {
            get {
                return ResourceManager.GetString("STE_PATROLLER_DIAGNOSTICS_ROLE_CONNECTED", resourceCulture);
            }
        }
        
        public static string STE_PATROLLER_DIAGNOSTICS_ROLE_DISCONNECTED {
            get {
                return ResourceManager.GetString("STE_PATROLLER_DIAGNOSTICS_ROLE_DISCONNECTED", resourceCulture);
            }
        }
        
        public static string STE_LABEL_EXPIRY_DATE {
            get {
                return ResourceManager.GetString("STE_LABEL_EXPIRY_DATE", resourceCulture);
            }
        }
        
        public static string STE_MESSAGE_NEWWANTED_EDIT_SUCCESS {
            get {
                return ResourceManager.GetString("STE_MESSAGE_NEWWANTED_EDIT_SUCCESS", resourceCulture);
            }
        }
        
        public static string STE_MESSAGE_NEWWANTED_EDIT_ERROR {
            get {
                return ResourceManager.GetString("STE_MESSAGE_NEWWANTED_EDIT_ERROR", resourceCulture);
            }
        }
        
        public static string STE_MESSAGE_CANNOT_LOGON_NOT_CONNECTED_TO_SC_PASSWORD_CHANGE {
            get {
                return ResourceManager.GetString("STE_MESSAGE_CANNOT_LOGON_NOT_CONNECTED_TO_SC_PASSWORD_CHANGE", resourceCulture);
            }
        }
        
        public static string STE_MESSAGE_DELETE_NEW_WANTED {
            get {
                return ResourceManager.GetString("STE_MESSAGE_DELETE_NEW_WANTED", resourceCulture);
            }
        }
        
        public static string STE_LABEL_NEWWANTED_MANAGEMENT {
            get {
                return ResourceManager.GetString("STE_LABEL_NEWWANTED_MANAGEMENT", resourceCulture);
            }
        }
        
        public static string STE_LABEL_ENABLE_NEWWANTED_MANAGEMENT {
            get {
                return ResourceManager.GetString("STE_LABEL_ENABLE_NEWWANTED_MANAGEMENT", resourceCulture);
            }
        }
        
        public static string STE_ACTION_MANAGE {
            get {
                return ResourceManager.GetString("STE_ACTION_MANAGE", resourceCulture);
            }
        }
        
        public static string STE_LABEL_LOGON_TYPE_NO_LOGON {
            get {
                return ResourceManager.GetString("STE_LABEL_LOGON_TYPE_NO_LOGON", resourceCulture);
            }
        }
        
        public static string STE_LABEL_LOGON_TYPE_WINDOWS {
            get {
                return ResourceManager.GetString("STE_LABEL_LOGON_TYPE_WINDOWS", resourceCulture);
            }
        }
        
        public static string STE_LABEL_LOGON_TYPE_SECURE_NAME {
            get {
                return ResourceManager.GetString("STE_LABEL_LOGON_TYPE_SECURE_NAME", resourceCulture);
            }
        }
        
        public static string STE_LABEL_LOGON_TYPE_SECURE_NAME_AND_PASSWORD {
            get {
                return ResourceManager.GetString("STE_LABEL_LOGON_TYPE_SECURE_NAME_AND_PASSWORD", resourceCulture);
            }
        }
        
        public static string STE_LABEL_PATROLLER_READ_ELAPSED {
            get {
                return ResourceManager.GetString("STE_LABEL_PATROLLER_READ_ELAPSED", resourceCulture);
            }
        }
        
        public static string STE_LABEL_PATROLLER_READ_ZONE {
            get {
                return ResourceManager.GetString("STE_LABEL_PATROLLER_READ_ZONE", resourceCulture);
            }
        }
        
        public static string STE_LABEL_PATROLLER_READ_VIOLATION {
            get {
                return ResourceManager.GetString("STE_LABEL_PATROLLER_READ_VIOLATION", resourceCulture);
            }
        }
        
        public static string STE_LABEL_OFFLOAD_TYPE_LOCAL_FILE {
            get {
                return ResourceManager.GetString("STE_LABEL_OFFLOAD_TYPE_LOCAL_FILE", resourceCulture);
            }
        }
        
        public static string STE_LABEL_OFFLOAD_TYPE_WCF {
            get {
                return ResourceManager.GetString("STE_LABEL_OFFLOAD_TYPE_WCF", resourceCulture);
            }
        }
        
        public static string STE_LABEL_RULE_SELECTION {
            get {
                return ResourceManager.GetString("STE_LABEL_RULE_SELECTION", resourceCulture);
            }
        }
        
        public static string STE_LABEL_NUMBER_OF_IMAGES {
            get {
                return ResourceManager.GetString("STE_LABEL_NUMBER_OF_IMAGES", resourceCulture);
            }
        }
        
        public static string STE_LABEL_FIRST_READ {
            get {
                return ResourceManager.GetString("STE_LABEL_FIRST_READ", resourceCulture);
            }
        }
        
        public static string STE_LABEL_SECOND_READ {
            get {
                return ResourceManager.GetString("STE_LABEL_SECOND_READ", resourceCulture);
            }
        }
        
        public static string STE_MESSAGE_PASSWORD_CANNOT_BE_CHANGED_MUST_BE_RESET_BY_ADMIN {
            get {
                return ResourceManager.GetString("STE_MESSAGE_PASSWORD_CANNOT_BE_CHANGED_MUST_BE_RESET_BY_ADMIN", resourceCulture);
            }
        }
        
        public static string STE_LABEL_SELECT_WHEEL_IMAGE {
            get {
                return ResourceManager.GetString("STE_LABEL_SELECT_WHEEL_IMAGE", resourceCulture);
            }
        }
        
        public static string STE_MESSAGE_WARNING_TIREIMAGES_SET_OFF {
            get {
                return ResourceManager.GetString("STE_MESSAGE_WARNING_TIREIMAGES_SET_OFF", resourceCulture);
            }
        }
        
        public static string STE_PATROLLER_OPTION_UI_SHOW_USER_NAME_IN_TRAY {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_UI_SHOW_USER_NAME_IN_TRAY", resourceCulture);
            }
        }
        
        public static string STE_PATROLLER_OPTION_UI_SHOW_PATROLLER_NAME_IN_TRAY {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_UI_SHOW_PATROLLER_NAME_IN_TRAY", resourceCulture);
            }
        }
        
        public static string STE_LABEL_INTERVAL_BETWEEN_TIRE_IMAGES {
            get {
                return ResourceManager.GetString("STE_LABEL_INTERVAL_BETWEEN_TIRE_IMAGES", resourceCulture);
            }
        }
        
        public static string STE_LABEL_CORRECT_PLATE_VALUE {
            get {
                return ResourceManager.GetString("STE_LABEL_CORRECT_PLATE_VALUE", resourceCulture);
            }
        }
        
        public static string STE_LABEL_FIRST_READ_CORRECT_VALUE {
            get {
                return ResourceManager.GetString("STE_LABEL_FIRST_READ_CORRECT_VALUE", resourceCulture);
            }
        }
        
        public static string STE_LABEL_SECOND_READ_CORRECT_VALUE {
            get {
                return ResourceManager.GetString("STE_LABEL_SECOND_READ_CORRECT_VALUE", resourceCulture);
            }
        }
        
        public static string STE_MESSAGE_UPDATEPARTIALLYSUCCEEDED {
            get {
                return ResourceManager.GetString("STE_MESSAGE_UPDATEPARTIALLYSUCCEEDED", resourceCulture);
            }
        }
        
        public static string STE_MESSAGE_UPDATEFAILED {
            get {
                return ResourceManager.GetString("STE_MESSAGE_UPDATEFAILED", resourceCulture);
            }
        }
        
        public static string STE_PATROLLER_OPTION_HITS_ENFORCE_AFTER_ACCEPT_PERMIT_HIT {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_HITS_ENFORCE_AFTER_ACCEPT_PERMIT_HIT", resourceCulture);
            }
        }
        
        public static string STE_PATROLLER_OPTION_HITS_ENFORCE_AFTER_ACCEPT_SHARED_PERMIT_HIT {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_HITS_ENFORCE_AFTER_ACCEPT_SHARED_PERMIT_HIT", resourceCulture);
            }
        }
        
        public static string STE_ERROR_SHARPCONFIG_PARAMSNULL {
            get {
                return ResourceManager.GetString("STE_ERROR_SHARPCONFIG_PARAMSNULL", resourceCulture);
            }
        }
        
        public static string STE_ERROR_SHARPCONFIG_AUTOCONFSKIPPEDPORT {
            get {
                return ResourceManager.GetString("STE_ERROR_SHARPCONFIG_AUTOCONFSKIPPEDPORT", resourceCulture);
            }
        }
        
        public static string STE_ERROR_SHARPCONFIG_FAULTOCCURED {
            get {
                return ResourceManager.GetString("STE_ERROR_SHARPCONFIG_FAULTOCCURED", resourceCulture);
            }
        }
        
        public static string STE_ERROR_SHARPCONFIG_EXCEPTIONOCCURED {
            get {
                return ResourceManager.GetString("STE_ERROR_SHARPCONFIG_EXCEPTIONOCCURED", resourceCulture);
            }
        }
        
        public static string STE_MSG_SHARPCONFIG_EXTALREADYCONFIGURED {
            get {
                return ResourceManager.GetString("STE_MSG_SHARPCONFIG_EXTALREADYCONFIGURED", resourceCulture);
            }
        }
        
        public static string STE_MSG_SHARPCONFIG_EXTNOWCONFIGURED {
            get {
                return ResourceManager.GetString("STE_MSG_SHARPCONFIG_EXTNOWCONFIGURED", resourceCulture);
            }
        }
    }
}
