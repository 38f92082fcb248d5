namespace Lantedor.QualaZo.Resource.Strings {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    public partial class Language {

        public static string STE_BUTTON_MONITOR
        {
            get => ResourceManager.GetString("STE_BUTTON_MONITOR", resourceCulture);
        }

        public static string STE_BUTTON_START_CALIBRATION
        {
            get => ResourceManager.GetString("STE_BUTTON_START_CALIBRATION", resourceCulture);
        }

        public static string STE_LABEL_SETUP_SUBSYSTEM_STATE
        {
            get => ResourceManager.GetString("STE_LABEL_SETUP_SUBSYSTEM_STATE", resourceCulture);
        }
        
        public static string STE_PATROLLER_OPTION_HITS_APPLY_OVERTIME_RULE_PERMIT_HOLDERS {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_HITS_APPLY_OVERTIME_RULE_PERMIT_HOLDERS", resourceCulture);
            }
        }
        
        public static string STE_NAVIGATIONSTATE_CALIBRATIONINPROGRESS {
            get {
                return ResourceManager.GetString("STE_NAVIGATIONSTATE_CALIBRATIONINPROGRESS", resourceCulture);
            }
        }
        
        public static string STE_NAVIGATIONSTATE_INITIALIZING {
            get {
                return ResourceManager.GetString("STE_NAVIGATIONSTATE_INITIALIZING", resourceCulture);
            }
        }
        
        public static string STE_NAVIGATIONSTATE_INVALIDGPSCOORDS {
            get {
                return ResourceManager.GetString("STE_NAVIGATIONSTATE_INVALIDGPSCOORDS", resourceCulture);
            }
        }
        
        public static string STE_NAVIGATIONSTATE_GPSSIGNALLOWORMISSING {
            get {
                return ResourceManager.GetString("STE_NAVIGATIONSTATE_GPSSIGNALLOWORMISSING", resourceCulture);
            }
        }
        
        public static string STE_NAVIGATIONSTATE_DRSPEEDEXCEEDED {
            get {
                return ResourceManager.GetString("STE_NAVIGATIONSTATE_DRSPEEDEXCEEDED", resourceCulture);
            }
        }
        
        public static string STE_NAVIGATIONSTATE_TEMPERATURETHRESHOLDEXCEEDED {
            get {
                return ResourceManager.GetString("STE_NAVIGATIONSTATE_TEMPERATURETHRESHOLDEXCEEDED", resourceCulture);
            }
        }
        
        public static string STE_NAVIGATIONSTATE_DRNOTSETUP {
            get {
                return ResourceManager.GetString("STE_NAVIGATIONSTATE_DRNOTSETUP", resourceCulture);
            }
        }
        
        public static string STE_NAVIGATIONSTATE_DRUNAVAILABLE {
            get {
                return ResourceManager.GetString("STE_NAVIGATIONSTATE_DRUNAVAILABLE", resourceCulture);
            }
        }
        
        public static string STE_NAVIGATIONSTATE_RECOVEREDFROMCRITICALTEMPERATURE {
            get {
                return ResourceManager.GetString("STE_NAVIGATIONSTATE_RECOVEREDFROMCRITICALTEMPERATURE", resourceCulture);
            }
        }
        
        public static string STE_NAVIGATIONSTATE_CANNOTCOMMUNICATEWITHGPS {
            get {
                return ResourceManager.GetString("STE_NAVIGATIONSTATE_CANNOTCOMMUNICATEWITHGPS", resourceCulture);
            }
        }
        
        public static string STE_NAVIGATIONSTATE_TEMPERATURECRITICALEXCEEDED {
            get {
                return ResourceManager.GetString("STE_NAVIGATIONSTATE_TEMPERATURECRITICALEXCEEDED", resourceCulture);
            }
        }
        
        public static string STE_NAVIGATIONSTATE_POWERRAILFAILURE {
            get {
                return ResourceManager.GetString("STE_NAVIGATIONSTATE_POWERRAILFAILURE", resourceCulture);
            }
        }
        
        public static string STE_NAVIGATOR_LOST_CONNECTION {
            get {
                return ResourceManager.GetString("STE_NAVIGATOR_LOST_CONNECTION", resourceCulture);
            }
        }
        
        public static string STE_TITLE_NAVIGATION_MONITORING {
            get {
                return ResourceManager.GetString("STE_TITLE_NAVIGATION_MONITORING", resourceCulture);
            }
        }
        
        public static string STE_COLUMN_NAVIGATION_TIME {
            get {
                return ResourceManager.GetString("STE_COLUMN_NAVIGATION_TIME", resourceCulture);
            }
        }
        
        public static string STE_COLUMN_NAVIGATION_QUALITY {
            get {
                return ResourceManager.GetString("STE_COLUMN_NAVIGATION_QUALITY", resourceCulture);
            }
        }
        
        public static string STE_COLUMN_NAVIGATION_ORIENTATION {
            get {
                return ResourceManager.GetString("STE_COLUMN_NAVIGATION_ORIENTATION", resourceCulture);
            }
        }
        
        public static string STE_COLUMN_NAVIGATION_ALTITUDE {
            get {
                return ResourceManager.GetString("STE_COLUMN_NAVIGATION_ALTITUDE", resourceCulture);
            }
        }
        
        public static string STE_COLUMN_NAVIGATION_LATITUDE {
            get {
                return ResourceManager.GetString("STE_COLUMN_NAVIGATION_LATITUDE", resourceCulture);
            }
        }
        
        public static string STE_COLUMN_NAVIGATION_LONGITUDE {
            get {
                return ResourceManager.GetString("STE_COLUMN_NAVIGATION_LONGITUDE", resourceCulture);
            }
        }
        
        public static string STE_COLUMN_NAVIGATION_SPEED_KMH {
            get {
                return ResourceManager.GetString("STE_COLUMN_NAVIGATION_SPEED_KMH", resourceCulture);
            }
        }
        
        public static string STE_COLUMN_NAVIGATION_DISTANCE_M {
            get {
                return ResourceManager.GetString("STE_COLUMN_NAVIGATION_DISTANCE_M", resourceCulture);
            }
        }
        
        public static string STE_COLUMN_NAVIGATION_SATELLITES {
            get {
                return ResourceManager.GetString("STE_COLUMN_NAVIGATION_SATELLITES", resourceCulture);
            }
        }
        
        public static string STE_COLUMN_NAVIGATION_MALFUNCTIONS {
            get {
                return ResourceManager.GetString("STE_COLUMN_NAVIGATION_MALFUNCTIONS", resourceCulture);
            }
        }
        
        public static string STE_COLUMN_NAVIGATION_TAG {
            get {
                return ResourceManager.GetString("STE_COLUMN_NAVIGATION_TAG", resourceCulture);
            }
        }
        
        public static string STE_COLUMN_NAVIGATION_STATE {
            get {
                return ResourceManager.GetString("STE_COLUMN_NAVIGATION_STATE", resourceCulture);
            }
        }
        
        public static string STE_COLUMN_NAVIGATION_COUNT {
            get {
                return ResourceManager.GetString("STE_COLUMN_NAVIGATION_COUNT", resourceCulture);
            }
        }
        
        public static string STE_COLUMN_NAVIGATION_MISSED {
            get {
                return ResourceManager.GetString("STE_COLUMN_NAVIGATION_MISSED", resourceCulture);
            }
        }
        
        public static string STE_COLUMN_NAVIGATION_ERROR {
            get {
                return ResourceManager.GetString("STE_COLUMN_NAVIGATION_ERROR", resourceCulture);
            }
        }
        
        public static string STE_COLUMN_NAVIGATION_LAST_READ {
            get {
                return ResourceManager.GetString("STE_COLUMN_NAVIGATION_LAST_READ", resourceCulture);
            }
        }
        
        public static string STE_LABEL_NAVIGATION_ENGINE_STOPPED {
            get {
                return ResourceManager.GetString("STE_LABEL_NAVIGATION_ENGINE_STOPPED", resourceCulture);
            }
        }
        
        public static string STE_LABEL_NAVIGATION_ENGINE_STARTED {
            get {
                return ResourceManager.GetString("STE_LABEL_NAVIGATION_ENGINE_STARTED", resourceCulture);
            }
        }
        
        public static string STE_LABEL_NAVIGATION_VEHICLE_STILL {
            get {
                return ResourceManager.GetString("STE_LABEL_NAVIGATION_VEHICLE_STILL", resourceCulture);
            }
        }
        
        public static string STE_LABEL_NAVIGATION_VEHICLE_MOVING {
            get {
                return ResourceManager.GetString("STE_LABEL_NAVIGATION_VEHICLE_MOVING", resourceCulture);
            }
        }
        
        public static string STE_LABEL_NAVIGATION_DIRECTION_BACKWARD {
            get {
                return ResourceManager.GetString("STE_LABEL_NAVIGATION_DIRECTION_BACKWARD", resourceCulture);
            }
        }
        
        public static string STE_LABEL_NAVIGATION_DIRECTION_FORWARD {
            get {
                return ResourceManager.GetString("STE_LABEL_NAVIGATION_DIRECTION_FORWARD", resourceCulture);
            }
        }
        
        public static string STE_LABEL_IGNITION_OFF {
            get {
                return ResourceManager.GetString("STE_LABEL_IGNITION_OFF", resourceCulture);
            }
        }
        
        public static string STE_LABEL_IGNITION_ON {
            get {
                return ResourceManager.GetString("STE_LABEL_IGNITION_ON", resourceCulture);
            }
        }
        
        public static string STE_LABEL_CATEGORY_IGNITION_STATE {
            get {
                return ResourceManager.GetString("STE_LABEL_CATEGORY_IGNITION_STATE", resourceCulture);
            }
        }
        
        public static string STE_PATROLLER_DIAGNOSTICS_MAP_MATCHING {
            get {
                return ResourceManager.GetString("STE_PATROLLER_DIAGNOSTICS_MAP_MATCHING", resourceCulture);
            }
        }
        
        public static string STE_LABEL_NAVIGATION_VEHICLE {
            get {
                return ResourceManager.GetString("STE_LABEL_NAVIGATION_VEHICLE", resourceCulture);
            }
        }
        
        public static string STE_LABEL_NAVIGATION_DIRECTION {
            get {
                return ResourceManager.GetString("STE_LABEL_NAVIGATION_DIRECTION", resourceCulture);
            }
        }
        
        public static string STE_LABEL_NAVIGATION_IGNITION {
            get {
                return ResourceManager.GetString("STE_LABEL_NAVIGATION_IGNITION", resourceCulture);
            }
        }
        
        public static string STE_COLUMN_NAVIGATION_ALTITUDE_FT {
            get {
                return ResourceManager.GetString("STE_COLUMN_NAVIGATION_ALTITUDE_FT", resourceCulture);
            }
        }
        
        public static string STE_COLUMN_NAVIGATION_SPEED_MPH {
            get {
                return ResourceManager.GetString("STE_COLUMN_NAVIGATION_SPEED_MPH", resourceCulture);
            }
        }
        
        public static string STE_COLUMN_NAVIGATION_DISTANCE_FT {
            get {
                return ResourceManager.GetString("STE_COLUMN_NAVIGATION_DISTANCE_FT", resourceCulture);
            }
        }
        
        public static string STE_LABEL_SETUP_OUTCOME_ALIGNMENT_ERROR {
            get {
                return ResourceManager.GetString("STE_LABEL_SETUP_OUTCOME_ALIGNMENT_ERROR", resourceCulture);
            }
        }
        
        public static string STE_OPTION_WARNING_USE_PERMIT {
            get {
                return ResourceManager.GetString("STE_OPTION_WARNING_USE_PERMIT", resourceCulture);
            }
        }
        
        public static string STE_MESSAGE_DISCOVERY_TRUNK_WITHOUT_CAMERA {
            get {
                return ResourceManager.GetString("STE_MESSAGE_DISCOVERY_TRUNK_WITHOUT_CAMERA", resourceCulture);
            }
        }
        
        public static string STE_BUTTON_LAYOUT {
            get {
                return ResourceManager.GetString("STE_BUTTON_LAYOUT", resourceCulture);
            }
        }
        
        public static string STE_LABEL_SETUP_INSTRUCTION_DRIVE {
            get {
                return ResourceManager.GetString("STE_LABEL_SETUP_INSTRUCTION_DRIVE", resourceCulture);
            }
        }
        
        public static string STE_NAVIGATION_LOCATION_CENTERED {
            get {
                return ResourceManager.GetString("STE_NAVIGATION_LOCATION_CENTERED", resourceCulture);
            }
        }
        
        public static string STE_NAVIGATION_LOCATION_TOWARDFRONT {
            get {
                return ResourceManager.GetString("STE_NAVIGATION_LOCATION_TOWARDFRONT", resourceCulture);
            }
        }
        
        public static string STE_NAVIGATION_LOCATION_TOWARDBACK {
            get {
                return ResourceManager.GetString("STE_NAVIGATION_LOCATION_TOWARDBACK", resourceCulture);
            }
        }
        
        public static string STE_NAVIGATION_LOCATION_TOWARDRIGHT {
            get {
                return ResourceManager.GetString("STE_NAVIGATION_LOCATION_TOWARDRIGHT", resourceCulture);
            }
        }
        
        public static string STE_NAVIGATION_LOCATION_TOWARDLEFT {
            get {
                return ResourceManager.GetString("STE_NAVIGATION_LOCATION_TOWARDLEFT", resourceCulture);
            }
        }
        
        public static string STE_NAVIGATION_LOCATION_ABOVEREARAXLE {
            get {
                return ResourceManager.GetString("STE_NAVIGATION_LOCATION_ABOVEREARAXLE", resourceCulture);
            }
        }
        
        public static string STE_NAVIGATION_LOCATION_BELOWREARAXLE {
            get {
                return ResourceManager.GetString("STE_NAVIGATION_LOCATION_BELOWREARAXLE", resourceCulture);
            }
        }
        
        public static string STE_ERROR_OFFSETS_CANTSAVE {
            get {
                return ResourceManager.GetString("STE_ERROR_OFFSETS_CANTSAVE", resourceCulture);
            }
        }
        
        public static string STE_ERROR_OFFSETS_CANTLOAD {
            get {
                return ResourceManager.GetString("STE_ERROR_OFFSETS_CANTLOAD", resourceCulture);
            }
        }
        
        public static string STE_ERROR_OFFSETS_USINGLASTVALUES {
            get {
                return ResourceManager.GetString("STE_ERROR_OFFSETS_USINGLASTVALUES", resourceCulture);
            }
        }
        
        public static string STE_MESSAGE_MEASUREMENTS_RELATIVE_TO_REAR_AXLE {
            get {
                return ResourceManager.GetString("STE_MESSAGE_MEASUREMENTS_RELATIVE_TO_REAR_AXLE", resourceCulture);
            }
        }
        
        public static string STE_BUTTON_SHOW_SENSOR_DETAILS {
            get {
                return ResourceManager.GetString("STE_BUTTON_SHOW_SENSOR_DETAILS", resourceCulture);
            }
        }
        
        public static string STE_BUTTON_HIDE_SENSOR_DETAILS {
            get {
                return ResourceManager.GetString("STE_BUTTON_HIDE_SENSOR_DETAILS", resourceCulture);
            }
        }
        
        public static string STE_LABEL_GPS_MANEUVERS_STRAIGHT {
            get {
                return ResourceManager.GetString("STE_LABEL_GPS_MANEUVERS_STRAIGHT", resourceCulture);
            }
        }
        
        public static string STE_LABEL_GPS_MANEUVERS_FORWARD10S_MT {
            get {
                return ResourceManager.GetString("STE_LABEL_GPS_MANEUVERS_FORWARD10S_MT", resourceCulture);
            }
        }
        
        public static string STE_LABEL_GPS_MANEUVERS_FORWARD10S_IM {
            get {
                return ResourceManager.GetString("STE_LABEL_GPS_MANEUVERS_FORWARD10S_IM", resourceCulture);
            }
        }
        
        public static string STE_LABEL_GPS_MANEUVERS_FORWARD_MT {
            get {
                return ResourceManager.GetString("STE_LABEL_GPS_MANEUVERS_FORWARD_MT", resourceCulture);
            }
        }
        
        public static string STE_LABEL_GPS_MANEUVERS_FORWARD_IM {
            get {
                return ResourceManager.GetString("STE_LABEL_GPS_MANEUVERS_FORWARD_IM", resourceCulture);
            }
        }
        
        public static string STE_LABEL_GPS_MANEUVERS_HILLS {
            get {
                return ResourceManager.GetString("STE_LABEL_GPS_MANEUVERS_HILLS", resourceCulture);
            }
        }
        
        public static string STE_LABEL_GPS_MANEUVERS_SHARP_TURN {
            get {
                return ResourceManager.GetString("STE_LABEL_GPS_MANEUVERS_SHARP_TURN", resourceCulture);
            }
        }
        
        public static string STE_LABEL_GPS_MANEUVERS_SMOOTH_TURN {
            get {
                return ResourceManager.GetString("STE_LABEL_GPS_MANEUVERS_SMOOTH_TURN", resourceCulture);
            }
        }
        
        public static string STE_LABEL_SETUP_TIPS_FIGURE8 {
            get {
                return ResourceManager.GetString("STE_LABEL_SETUP_TIPS_FIGURE8", resourceCulture);
            }
        }
        
        public static string STE_LABEL_SETUP_TIPS_MANEUVERS {
            get {
                return ResourceManager.GetString("STE_LABEL_SETUP_TIPS_MANEUVERS", resourceCulture);
            }
        }
        
        public static string STE_TITLE_NAVIGATION_LAYOUT {
            get {
                return ResourceManager.GetString("STE_TITLE_NAVIGATION_LAYOUT", resourceCulture);
            }
        }
        
        public static string STE_LABEL_NAVIGATION_GNSS_ANTENNA_OFFSET {
            get {
                return ResourceManager.GetString("STE_LABEL_NAVIGATION_GNSS_ANTENNA_OFFSET", resourceCulture);
            }
        }
        
        public static string STE_LABEL_NAVIGATION_ACCELEROMETER_OFFSET {
            get {
                return ResourceManager.GetString("STE_LABEL_NAVIGATION_ACCELEROMETER_OFFSET", resourceCulture);
            }
        }
        
        public static string STE_LABEL_CALIBRATION_LEGAL_WARNING {
            get {
                return ResourceManager.GetString("STE_LABEL_CALIBRATION_LEGAL_WARNING", resourceCulture);
            }
        }
        
        public static string STE_CHECKBOX_ACKNOWLEDGE {
            get {
                return ResourceManager.GetString("STE_CHECKBOX_ACKNOWLEDGE", resourceCulture);
            }
        }
        
        public static string STE_PATROLLER_OPTION_POSITIONING_EQUIPMENT_TYPE {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_POSITIONING_EQUIPMENT_TYPE", resourceCulture);
            }
        }
        
        public static string STE_LABEL_CALIBRATION_REVERSE_POLARITY {
            get {
                return ResourceManager.GetString("STE_LABEL_CALIBRATION_REVERSE_POLARITY", resourceCulture);
            }
        }
        
        public static string STE_LABEL_CALIBRATION_WHEEL_TICKS {
            get {
                return ResourceManager.GetString("STE_LABEL_CALIBRATION_WHEEL_TICKS", resourceCulture);
            }
        }
        
        public static string STE_LABEL_CALIBRATION_REVERSE_HIGH_POLARITY {
            get {
                return ResourceManager.GetString("STE_LABEL_CALIBRATION_REVERSE_HIGH_POLARITY", resourceCulture);
            }
        }
        
        public static string STE_LABEL_CALIBRATION_REVERSE_LOW_POLARITY {
            get {
                return ResourceManager.GetString("STE_LABEL_CALIBRATION_REVERSE_LOW_POLARITY", resourceCulture);
            }
        }
        
        public static string STE_LABEL_CENTIMETERS {
            get {
                return ResourceManager.GetString("STE_LABEL_CENTIMETERS", resourceCulture);
            }
        }
        
        public static string STE_PATROLLER_ACTIVE_WHEN_HIGH {
            get {
                return ResourceManager.GetString("STE_PATROLLER_ACTIVE_WHEN_HIGH", resourceCulture);
            }
        }
        
        public static string STE_PATROLLER_ACTIVE_WHEN_LOW {
            get {
                return ResourceManager.GetString("STE_PATROLLER_ACTIVE_WHEN_LOW", resourceCulture);
            }
        }
        
        public static string STE_CALIBRATION_PREREQUISITE_MESSAGE {
            get {
                return ResourceManager.GetString("STE_CALIBRATION_PREREQUISITE_MESSAGE", resourceCulture);
            }
        }
        
        public static string STE_LABEL_INCHES {
            get {
                return ResourceManager.GetString("STE_LABEL_INCHES", resourceCulture);
            }
        }
        
        public static string STE_MESSAGE_MEASUREMENTS_RELATIVE_TO_REAR_AXLE_IMPERIAL {
            get {
                return ResourceManager.GetString("STE_MESSAGE_MEASUREMENTS_RELATIVE_TO_REAR_AXLE_IMPERIAL", resourceCulture);
            }
        }
        
        public static string STE_LABEL_CALIBRATION {
            get {
                return ResourceManager.GetString("STE_LABEL_CALIBRATION", resourceCulture);
            }
        }
        
        public static string STE_LABEL_CALIBRATION_TIME_WARNING_INTRO {
            get {
                return ResourceManager.GetString("STE_LABEL_CALIBRATION_TIME_WARNING_INTRO", resourceCulture);
            }
        }
        
        public static string STE_LABEL_CALIBRATION_TIME_WARNING {
            get {
                return ResourceManager.GetString("STE_LABEL_CALIBRATION_TIME_WARNING", resourceCulture);
            }
        }
        
        public static string STE_LABEL_CALIBRATION_INSTRUCTIONS_TITLE {
            get {
                return ResourceManager.GetString("STE_LABEL_CALIBRATION_INSTRUCTIONS_TITLE", resourceCulture);
            }
        }
        
        public static string STE_LABEL_CALIBRATION_INSTRUCTION_CAN_BE_ANY_ORDER {
            get {
                return ResourceManager.GetString("STE_LABEL_CALIBRATION_INSTRUCTION_CAN_BE_ANY_ORDER", resourceCulture);
            }
        }
        
        public static string STE_LABEL_CALIBRATION_INSTRUCTION_VEHICLE_CAN_BE_REPOSITIONED {
            get {
                return ResourceManager.GetString("STE_LABEL_CALIBRATION_INSTRUCTION_VEHICLE_CAN_BE_REPOSITIONED", resourceCulture);
            }
        }
        
        public static string STE_LABEL_CALIBRATION_INSTRUCTION_NO_TIME_LIMIT {
            get {
                return ResourceManager.GetString("STE_LABEL_CALIBRATION_INSTRUCTION_NO_TIME_LIMIT", resourceCulture);
            }
        }
        
        public static string STE_LABEL_CALIBRATION_INSTRUCTION_REPEAT_UNTIL_COMPLETE {
            get {
                return ResourceManager.GetString("STE_LABEL_CALIBRATION_INSTRUCTION_REPEAT_UNTIL_COMPLETE", resourceCulture);
            }
        }
        
        public static string STE_LABEL_CALIBRATION_INSTRUCTION_NO_OPERATOR_FEEDBACK {
            get {
                return ResourceManager.GetString("STE_LABEL_CALIBRATION_INSTRUCTION_NO_OPERATOR_FEEDBACK", resourceCulture);
            }
        }
        
        public static string STE_MESSAGE_UNABLE_TO_DOWNLOAD_IMAGE {
            get {
                return ResourceManager.GetString("STE_MESSAGE_UNABLE_TO_DOWNLOAD_IMAGE", resourceCulture);
            }
        }
        
        public static string STE_MESSAGE_CONNECTED_CLOUD_SERVICES {
            get {
                return ResourceManager.GetString("STE_MESSAGE_CONNECTED_CLOUD_SERVICES", resourceCulture);
            }
        }
        
        public static string STE_MESSAGE_X_READS_DOWNLOADED {
            get {
                return ResourceManager.GetString("STE_MESSAGE_X_READS_DOWNLOADED", resourceCulture);
            }
        }
        
        public static string STE_MESSAGE_DOWNLOADING_READS {
            get {
                return ResourceManager.GetString("STE_MESSAGE_DOWNLOADING_READS", resourceCulture);
            }
        }
        
        public static string STE_LABEL_CLOUD_SERVICES {
            get {
                return ResourceManager.GetString("STE_LABEL_CLOUD_SERVICES", resourceCulture);
            }
        }
        
        public static string STE_LABEL_PLATELINK {
            get {
                return ResourceManager.GetString("STE_LABEL_PLATELINK", resourceCulture);
            }
        }
        
        public static string STE_LABEL_PENDING_UPLOAD {
            get {
                return ResourceManager.GetString("STE_LABEL_PENDING_UPLOAD", resourceCulture);
            }
        }
        
        public static string STE_LABEL_PENDING_TIRE_IMAGES_SETS {
            get {
                return ResourceManager.GetString("STE_LABEL_PENDING_TIRE_IMAGES_SETS", resourceCulture);
            }
        }
        
        public static string STE_MESSAGE_ERROR_LOGIN_CLOUD_SERVICES {
            get {
                return ResourceManager.GetString("STE_MESSAGE_ERROR_LOGIN_CLOUD_SERVICES", resourceCulture);
            }
        }
        
        public static string STE_LABEL_SCURL_PLACEHOLDER {
            get {
                return ResourceManager.GetString("STE_LABEL_SCURL_PLACEHOLDER", resourceCulture);
            }
        }
        
        public static string STE_PATROLLER_OPTION_READ_FUSION_ENABLED {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_READ_FUSION_ENABLED", resourceCulture);
            }
        }
        
        public static string STE_PATROLLER_OPTION_SECURITYCENTER_USE_MTOM {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_SECURITYCENTER_USE_MTOM", resourceCulture);
            }
        }
        
        public static string STE_PATROLLER_OPTION_SECURITYCENTER_USE_FIFO {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_SECURITYCENTER_USE_FIFO", resourceCulture);
            }
        }
        
        public static string STE_LABEL_PLATELINK_REGISTRATION {
            get {
                return ResourceManager.GetString("STE_LABEL_PLATELINK_REGISTRATION", resourceCulture);
            }
        }
        
        public static string STE_LABEL_CALIBRATION_TIME_WARNING_TITLE {
            get {
                return ResourceManager.GetString("STE_LABEL_CALIBRATION_TIME_WARNING_TITLE", resourceCulture);
            }
        }
        
        public static string STE_PATROLLER_OPTION_POSITIONING_REVERSE_HIGH {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_POSITIONING_REVERSE_HIGH", resourceCulture);
            }
        }
        
        public static string STE_PATROLLER_OPTION_POSITIONING_REVERSE_LOW {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_POSITIONING_REVERSE_LOW", resourceCulture);
            }
        }
        
        public static string STE_MSG_PLATELINK_NOT_REGISTERED {
            get {
                return ResourceManager.GetString("STE_MSG_PLATELINK_NOT_REGISTERED", resourceCulture);
            }
        }
        
        public static string STE_MSG_PLATELINK_REGISTERED_AS {
            get {
                return ResourceManager.GetString("STE_MSG_PLATELINK_REGISTERED_AS", resourceCulture);
            }
        }
        
        public static string STE_BUTTON_PLATELINK_REGISTER {
            get {
                return ResourceManager.GetString("STE_BUTTON_PLATELINK_REGISTER", resourceCulture);
            }
        }
        
        public static string STE_BUTTON_PLATELINK_UNREGISTER {
            get {
                return ResourceManager.GetString("STE_BUTTON_PLATELINK_UNREGISTER", resourceCulture);
            }
        }
        
        public static string STE_LABEL_UPLOAD_IN_PROGRESS {
            get {
                return ResourceManager.GetString("STE_LABEL_UPLOAD_IN_PROGRESS", resourceCulture);
            }
        }
        
        public static string STE_MESSAGE_QUESTION_CANCEL_UPLOAD_AND_EXIT {
            get {
                return ResourceManager.GetString("STE_MESSAGE_QUESTION_CANCEL_UPLOAD_AND_EXIT", resourceCulture);
            }
        }
        
        public static string STE_MESSAGE_QUESTION_CANCEL_UPLOAD_AND_SHUTDOWN {
            get {
                return ResourceManager.GetString("STE_MESSAGE_QUESTION_CANCEL_UPLOAD_AND_SHUTDOWN", resourceCulture);
            }
        }
        
        public static string STE_MESSAGE_QUESTION_CANCEL_OFFLOAD_AND_DELETE {
            get {
                return ResourceManager.GetString("STE_MESSAGE_QUESTION_CANCEL_OFFLOAD_AND_DELETE", resourceCulture);
            }
        }
        
        public static string STE_PATROLLER_OPTION_CAMERAS_MINIMUM_CONFIDENCE_SCORE {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_CAMERAS_MINIMUM_CONFIDENCE_SCORE", resourceCulture);
            }
        }
        
        public static string STE_PATROLLER_OPTION_CAMERAS_FUSED_CAMERAS {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_CAMERAS_FUSED_CAMERAS", resourceCulture);
            }
        }
        
        public static string STE_PATROLLER_OPTION_CAMERAS_WARNING_NO_FUSED_CAMERAS {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_CAMERAS_WARNING_NO_FUSED_CAMERAS", resourceCulture);
            }
        }
        
        public static string STE_PATROLLER_DIAGNOSTICS_PLATELINK_ERROR_NOT_REGISTERED {
            get {
                return ResourceManager.GetString("STE_PATROLLER_DIAGNOSTICS_PLATELINK_ERROR_NOT_REGISTERED", resourceCulture);
            }
        }
        
        public static string STE_MSG_PLATELINK_FORBIDDEN {
            get {
                return ResourceManager.GetString("STE_MSG_PLATELINK_FORBIDDEN", resourceCulture);
            }
        }
        
        public static string STE_MSG_PLATELINK_REGISTRATION_ERROR {
            get {
                return ResourceManager.GetString("STE_MSG_PLATELINK_REGISTRATION_ERROR", resourceCulture);
            }
        }
        
        public static string STE_MSG_PLATELINK_UNAUTHORIZED {
            get {
                return ResourceManager.GetString("STE_MSG_PLATELINK_UNAUTHORIZED", resourceCulture);
            }
        }
        
        public static string STE_PATROLLER_DIAGNOSTICS_PLATELINK_ERROR_LOGIN_COMMUNICATION {
            get {
                return ResourceManager.GetString("STE_PATROLLER_DIAGNOSTICS_PLATELINK_ERROR_LOGIN_COMMUNICATION", resourceCulture);
            }
        }
        
        public static string STE_MSG_PLATELINK_REGISTRATION_ERROR_TIME_TITLE {
            get {
                return ResourceManager.GetString("STE_MSG_PLATELINK_REGISTRATION_ERROR_TIME_TITLE", resourceCulture);
            }
        }
        
        public static string STE_MSG_PLATELINK_REGISTRATION_ERROR_TIME_INFO {
            get {
                return ResourceManager.GetString("STE_MSG_PLATELINK_REGISTRATION_ERROR_TIME_INFO", resourceCulture);
            }
        }
        
        public static string STE_MSG_PLATELINK_ERROR_REGISTER {
            get {
                return ResourceManager.GetString("STE_MSG_PLATELINK_ERROR_REGISTER", resourceCulture);
            }
        }
        
        public static string STE_MSG_PLATELINK_CHECK_TIME {
            get {
                return ResourceManager.GetString("STE_MSG_PLATELINK_CHECK_TIME", resourceCulture);
            }
        }
        
        public static string STE_PATROLLER_DIAGNOSTICS_PLATELINK_ERROR_NOT_ACTIVE {
            get {
                return ResourceManager.GetString("STE_PATROLLER_DIAGNOSTICS_PLATELINK_ERROR_NOT_ACTIVE", resourceCulture);
            }
        }
    }
}
