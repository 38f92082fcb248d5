namespace Lantedor.QualaZo.Resource.Strings {
    using System;
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    public partial class Language {

        /// <summary>
        ///   Look up a localized string similar to Query timeout , this timeout in seconds is used for sql command execution.(set to Zero to have an infinite time out).
        /// </summary>
        public static string STE_PATROLLER_OPTION_GENERAL_OFFLOAD_QUERY_TIMEOUT {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_GENERAL_OFFLOAD_QUERY_TIMEOUT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Patroller name , What name to use to identify this Patroller.
        /// </summary>
        public static string STE_PATROLLER_OPTION_GENERAL_PATROLLER_NAME {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_GENERAL_PATROLLER_NAME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Login type , Which SQL login type to use.</summary>
        public static string STE_PATROLLER_OPTION_GENERAL_LOGIN_TYPE {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_GENERAL_LOGIN_TYPE", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Database name , Database name to use.</summary>
        public static string STE_PATROLLER_OPTION_GENERAL_DATABASE_NAME {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_GENERAL_DATABASE_NAME", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Connection string configurable parameters , Parameters to use to configure the SQL database connection string.</summary>
        public static string STE_PATROLLER_OPTION_GENERAL_CONNECTION_STRING_CONFIGURABLE_PARAMETERS {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_GENERAL_CONNECTION_STRING_CONFIGURABLE_PARAMETERS", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Advanced.</summary>
        public static string STE_PATROLLER_OPTION_ADVANCED {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_ADVANCED", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Common.</summary>
        public static string STE_PATROLLER_OPTION_COMMON {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_COMMON", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to System.</summary>
        public static string STE_PATROLLER_OPTION_SYSTEM {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_SYSTEM", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Use Hotlists.</summary>
        public static string STE_PATROLLER_OPTION_HITS_HOTLISTS {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_HITS_HOTLISTS", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Enable permit parking.</summary>
        public static string STE_PATROLLER_OPTION_HITS_PERMITS {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_HITS_PERMITS", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Enable overtime parking.</summary>
        public static string STE_PATROLLER_OPTION_HITS_OVERTIME {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_HITS_OVERTIME", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Add new license plate to enforcement hit list.</summary>
        public static string STE_PATROLLER_OPTION_HITS_ENABLE_NEW_WANTED {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_HITS_ENABLE_NEW_WANTED", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Show comment form for new license plate to enforcement.</summary>
        public static string STE_PATROLLER_OPTION_HITS_SHOW_COMMENT_FORM_NEW_WANTED {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_HITS_SHOW_COMMENT_FORM_NEW_WANTED", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Expiration date for new license plates to enforcement, specify the number of days added to the current date , Only applies to manual plates that are added in patroler.
        /// </summary>
        public static string STE_PATROLLER_OPTION_HITS_EXPIRATION_NEW_WANTED {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_HITS_EXPIRATION_NEW_WANTED", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Allow multiple time for same hits row .</summary>
        public static string STE_PATROLLER_OPTION_HITS_ALLOW_SAME_HITS_ROW {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_HITS_ALLOW_SAME_HITS_ROW", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Enable pause reading plates on new hits.</summary>
        public static string STE_PATROLLER_OPTION_HITS_PAUSE_READ_PLATES {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_HITS_PAUSE_READ_PLATES", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Enable new detailed form for hits when not in silent mode.</summary>
        public static string STE_PATROLLER_OPTION_HITS_ALLOW_POPUP_HIT {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_HITS_ALLOW_POPUP_HIT", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Bring first hit to top on new hit.</summary>
        public static string STE_PATROLLER_OPTION_HITS_FIRST_ON_TOP {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_HITS_FIRST_ON_TOP", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Display hits by priority.</summary>
        public static string STE_PATROLLER_OPTION_HITS_DISPLAY_HITS_BY_PRIORITY {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_HITS_DISPLAY_HITS_BY_PRIORITY", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Advanced settings, temporarily disable overtime on unwanted plates or near unwanted places.</summary>
        public static string STE_PATROLLER_OPTION_HITS_ADVANCED_OVERTIME_SETTINGS {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_HITS_ADVANCED_OVERTIME_SETTINGS", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Persistance of unwanted read to disable temporarily attempt to overtime validations , persist an unwanted read in path to disable overtime parking attempt for the specified number of minutes.</summary>
        public static string STE_PATROLLER_OPTION_HITS_LINK_READ_PERSISTANCE_DURATION {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_HITS_LINK_READ_PERSISTANCE_DURATION", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Delay before overtime recidives will enforce.</summary>
        public static string STE_PATROLLER_OPTION_HITS_MINUTES_TO_DUE_VEHICLES {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_HITS_MINUTES_TO_DUE_VEHICLES", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Use the Controller overtime parking status, enables overtime parking restrictions.</summary>
        public static string STE_PATROLLER_OPTION_HITS_USE_OVERTIME {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_HITS_USE_OVERTIME", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Wheel imaging.</summary>
        public static string STE_PATROLLER_OPTION_HITS_USE_TIRE_IMAGES {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_HITS_USE_TIRE_IMAGES", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Enable wheel imaging, enforcement will be possible only if tire images are attached to hits.</summary>
        public static string STE_PATROLLER_OPTION_HITS_WHEEL_IMAGING_ENFORCED {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_HITS_WHEEL_IMAGING_ENFORCED", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Line marked on road.</summary>
        public static string STE_PATROLLER_OPTION_HITS_PARALLEL {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_HITS_PARALLEL", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Distance from car perpendicular to the car on the sidewalk.</summary>
        public static string STE_PATROLLER_OPTION_HITS_45_DEGREE_ANGLE {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_HITS_45_DEGREE_ANGLE", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Distance between license plate camera and tire camera.</summary>
        public static string STE_PATROLLER_OPTION_HITS_TIRE_CAM_PLATE_DISTANCE {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_HITS_TIRE_CAM_PLATE_DISTANCE", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Maximum length between front and rear wheel configurations.</summary>
        public static string STE_PATROLLER_OPTION_HITS_MAXIMUM_VEHICLE_LENGTH {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_HITS_MAXIMUM_VEHICLE_LENGTH", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Threshold distance between saving first and second set of images.</summary>
        public static string STE_PATROLLER_OPTION_HITS_DISTANCE_TRAVELLED_BEFORE_SAVING {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_HITS_DISTANCE_TRAVELLED_BEFORE_SAVING", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Use Permits: application of permit parking, platform will determine overtime limitations in relation with foreign plate confirmation.</summary>
        public static string STE_PATROLLER_OPTION_HITS_USE_PERMIT {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_HITS_USE_PERMIT", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Use Shared Permits: validate for each permit if the license plate follows permit sharing constraints.</summary>
        public static string STE_PATROLLER_OPTION_HITS_USE_SHARED_PERMIT {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_HITS_USE_SHARED_PERMIT", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Navigation.</summary>
        public static string STE_PATROLLER_OPTION_POSITIONING_GPS {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_POSITIONING_GPS", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Odometer.</summary>
        public static string STE_PATROLLER_OPTION_POSITIONING_ODOMETRY {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_POSITIONING_ODOMETRY", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Maps.</summary>
        public static string STE_PATROLLER_OPTION_POSITIONING_MAPS {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_POSITIONING_MAPS", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Enable using GPS.</summary>
        public static string STE_PATROLLER_OPTION_POSITIONING_USE_GPS {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_POSITIONING_USE_GPS", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Consecutive invalid seconds.</summary>
        public static string STE_PATROLLER_OPTION_POSITIONING_CONSECUTIVE_INVALID_GPS {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_POSITIONING_CONSECUTIVE_INVALID_GPS", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Noise.</summary>
        public static string STE_PATROLLER_OPTION_POSITIONING_NOISE {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_POSITIONING_NOISE", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Use Navbox.</summary>
        public static string STE_PATROLLER_OPTION_POSITIONING_INIT_STRING {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_POSITIONING_INIT_STRING", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Use map location.</summary>
        public static string STE_PATROLLER_OPTION_POSITIONING_USE_MAPS {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_POSITIONING_USE_MAPS", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Type of mapping.</summary>
        public static string STE_PATROLLER_OPTION_POSITIONING_MAPPING_TYPE {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_POSITIONING_MAPPING_TYPE", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to GPS distance threshold.</summary>
        public static string STE_PATROLLER_OPTION_POSITIONING_GPS_DISTANCE_TOLERANCE {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_POSITIONING_GPS_DISTANCE_TOLERANCE", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to GPS odometry differences during maintenance.</summary>
        public static string STE_PATROLLER_OPTION_POSITIONING_GPS_ODOMETRY_CALIBRATION_TOLERANCE {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_POSITIONING_GPS_ODOMETRY_CALIBRATION_TOLERANCE", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Error Correction Threshold.</summary>
        public static string STE_PATROLLER_OPTION_POSITIONING_MAX_DISTANCE_ERROR {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_POSITIONING_MAX_DISTANCE_ERROR", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Mode Navbox.</summary>
        public static string STE_PATROLLER_OPTION_POSITIONING_NAVBOX {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_POSITIONING_NAVBOX", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Shutdown delay.</summary>
        public static string STE_PATROLLER_OPTION_POSITIONING_SHUTDOWN_DELAY {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_POSITIONING_SHUTDOWN_DELAY", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Enable using odometry.</summary>
        public static string STE_PATROLLER_OPTION_POSITIONING_USE_ODOMETRY {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_POSITIONING_USE_ODOMETRY", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Use car reverse.</summary>
        public static string STE_PATROLLER_OPTION_POSITIONING_USE_REVERSE {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_POSITIONING_USE_REVERSE", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Scale.</summary>
        public static string STE_PATROLLER_OPTION_POSITIONING_SCALE {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_POSITIONING_SCALE", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Sensitivity.</summary>
        public static string STE_PATROLLER_OPTION_POSITIONING_SENSITIVITY {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_POSITIONING_SENSITIVITY", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Possible to read when car stopped (post).</summary>
        public static string STE_PATROLLER_OPTION_POSITIONING_READ_CAR_STOPPED {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_POSITIONING_READ_CAR_STOPPED", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Possible to read when moving reverse (conventionnal only).</summary>
        public static string STE_PATROLLER_OPTION_POSITIONING_READ_MOVING_BACKWARDS {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_POSITIONING_READ_MOVING_BACKWARDS", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Live connection.</summary>
        public static string STE_PATROLLER_OPTION_SECURITYCENTER_LIVE_CONNECTION {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_SECURITYCENTER_LIVE_CONNECTION", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Offload settings.</summary>
        public static string STE_PATROLLER_OPTION_SECURITYCENTER_OFFLOAD {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_SECURITYCENTER_OFFLOAD", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Connect to Security Center through TCP.</summary>
        public static string STE_PATROLLER_OPTION_SECURITYCENTER_CONNECT_TO_SC {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_SECURITYCENTER_CONNECT_TO_SC", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Security Center IP.</summary>
        public static string STE_PATROLLER_OPTION_SECURITYCENTER_IP_ADDRESS {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_SECURITYCENTER_IP_ADDRESS", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Encrypt communications with Security Center.</summary>
        public static string STE_PATROLLER_OPTION_SECURITYCENTER_ENCRYPT_COMMUNICATION {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_SECURITYCENTER_ENCRYPT_COMMUNICATION", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Report live events (the car is moving, stops and indicators activation).</summary>
        public static string STE_PATROLLER_OPTION_SECURITYCENTER_LIVE_EVENTS {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_SECURITYCENTER_LIVE_EVENTS", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Report activity in realtime (hits and overtimes) .</summary>
        public static string STE_PATROLLER_OPTION_SECURITYCENTER_HITS {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_SECURITYCENTER_HITS", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Report license plate reads in real time.</summary>
        public static string STE_PATROLLER_OPTION_SECURITYCENTER_READS {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_SECURITYCENTER_READS", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Report the unit at a regular interval (Time to transmit position).</summary>
        public static string STE_PATROLLER_OPTION_SECURITYCENTER_UNIT_POSITION {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_SECURITYCENTER_UNIT_POSITION", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Enable periodic data transfer (Time between transfer).</summary>
        public static string STE_PATROLLER_OPTION_SECURITYCENTER_PERIODIC_TRANSFER {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_SECURITYCENTER_PERIODIC_TRANSFER", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Offload method.</summary>
        public static string STE_PATROLLER_OPTION_SECURITYCENTER_OFFLOAD_METHOD {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_SECURITYCENTER_OFFLOAD_METHOD", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to External drive to use (leave empty for auto detection).</summary>
        public static string STE_PATROLLER_OPTION_SECURITYCENTER_OFFLOAD_DRIVE {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_SECURITYCENTER_OFFLOAD_DRIVE", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Use data encryption.</summary>
        public static string STE_PATROLLER_OPTION_SECURITYCENTER_USE_ENCRYPTION {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_SECURITYCENTER_USE_ENCRYPTION", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Public key.</summary>
        public static string STE_PATROLLER_OPTION_SECURITYCENTER_PUBLIC_KEY {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_SECURITYCENTER_PUBLIC_KEY", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Include images in the backup files (You can disable and just retrieve SQL offload).</summary>
        public static string STE_PATROLLER_OPTION_SECURITYCENTER_INCLUDE_IMAGES_BACKUP {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_SECURITYCENTER_INCLUDE_IMAGES_BACKUP", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Incremental backup (Create a signe full restore and many incremental backup).</summary>
        public static string STE_PATROLLER_OPTION_SECURITYCENTER_INCREMENTAL_BACKUP {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_SECURITYCENTER_INCREMENTAL_BACKUP", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Maximum offload file size.</summary>
        public static string STE_PATROLLER_OPTION_SECURITYCENTER_MAX_FILE_SIZE {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_SECURITYCENTER_MAX_FILE_SIZE", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Force offload when exiting the application.</summary>
        public static string STE_PATROLLER_OPTION_SECURITYCENTER_FORCE_OFFLOAD_EXIT {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_SECURITYCENTER_FORCE_OFFLOAD_EXIT", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Action when exiting the application.</summary>
        public static string STE_PATROLLER_OPTION_SECURITYCENTER_OFFLOAD_EXIT {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_SECURITYCENTER_OFFLOAD_EXIT", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Delete record after offload.</summary>
        public static string STE_PATROLLER_OPTION_SECURITYCENTER_DELETE_RECORD_OFFLOAD {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_SECURITYCENTER_DELETE_RECORD_OFFLOAD", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Reset license plate state when a plate read is done.</summary>
        public static string STE_PATROLLER_OPTION_UI_DEFAULT_PLATE_STATE {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_UI_DEFAULT_PLATE_STATE", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Colorize license plate image following unit verification.</summary>
        public static string STE_PATROLLER_OPTION_UI_HIGHLIGHT_PLATE_CONTEXT_IMAGE {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_UI_HIGHLIGHT_PLATE_CONTEXT_IMAGE", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Show license plate status overview in the interface.</summary>
        public static string STE_PATROLLER_OPTION_UI_SHOW_OVERVIEW {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_UI_SHOW_OVERVIEW", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Enable or disable hits reviewing by verifiers.</summary>
        public static string STE_PATROLLER_OPTION_UI_ENABLE_REVIEWS {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_UI_ENABLE_REVIEWS", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Flag license plates with their last hotlist update status, green for known list of infraction and red when no lists are available on the unit.</summary>
        public static string STE_PATROLLER_OPTION_UI_HOTLIST_STATUS_LED {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_UI_HOTLIST_STATUS_LED", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Automatically show the download information dialog when a transfer occurs.</summary>
        public static string STE_PATROLLER_OPTION_UI_AUTO_POPUP_DOWNLOAD_INFOS {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_UI_AUTO_POPUP_DOWNLOAD_INFOS", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Enable audio on event.</summary>
        public static string STE_PATROLLER_OPTION_UI_PLAY_SOUND_VEHICLE_EVENT {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_UI_PLAY_SOUND_VEHICLE_EVENT", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Allow audio alerts in minimized mode.</summary>
        public static string STE_PATROLLER_OPTION_UI_PLAY_SOUNDS_MINIMIZED {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_UI_PLAY_SOUNDS_MINIMIZED", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Let the operator minimize the interface.</summary>
        public static string STE_PATROLLER_OPTION_UI_ENABLE_MINIMIZE_BUTTON {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_UI_ENABLE_MINIMIZE_BUTTON", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Let the operator run commands from a context menu activated by a double click action.</summary>
        public static string STE_PATROLLER_OPTION_UI_ENABLE_CONTEXT_MENU {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_UI_ENABLE_CONTEXT_MENU", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Application should open in minimized mode when starting.</summary>
        public static string STE_PATROLLER_OPTION_UI_START_MINIMIZED {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_UI_START_MINIMIZED", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Disable visual popups and sound alert on enforcement.</summary>
        public static string STE_PATROLLER_OPTION_UI_SILENT_MODE {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_UI_SILENT_MODE", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Enable ignition to control the playing/pausing of license plate recognition.</summary>
        public static string STE_PATROLLER_OPTION_UI_ENABLE_MAIN_BUTTONS {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_UI_ENABLE_MAIN_BUTTONS", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to (meters).
        /// </summary>
        public static string STE_UNIT_METERS {
            get {
                return ResourceManager.GetString("STE_UNIT_METERS", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Set to current unit position.
        /// </summary>
        public static string STE_MENU_ITEM_SET_CURRENT_POSITION {
            get {
                return ResourceManager.GetString("STE_MENU_ITEM_SET_CURRENT_POSITION", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Live feeds.
        /// </summary>
        public static string STE_LABEL_LIVE_FEEDS {
            get {
                return ResourceManager.GetString("STE_LABEL_LIVE_FEEDS", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Manual Capture.
        /// </summary>
        public static string STE_LABEL_MANUAL_CAPTURE {
            get {
                return ResourceManager.GetString("STE_LABEL_MANUAL_CAPTURE", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to New license plate.
        /// </summary>
        public static string STE_LABEL_NEW_WANTED {
            get {
                return ResourceManager.GetString("STE_LABEL_NEW_WANTED", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Permit.
        /// </summary>
        public static string STE_LABEL_PERMITS {
            get {
                return ResourceManager.GetString("STE_LABEL_PERMITS", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Information.
        /// </summary>
        public static string STE_LABEL_INFO {
            get {
                return ResourceManager.GetString("STE_LABEL_INFO", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Enforce.
        /// </summary>
        public static string STE_BUTTON_HIT_ENFORCE {
            get {
                return ResourceManager.GetString("STE_BUTTON_HIT_ENFORCE", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Reject.
        /// </summary>
        public static string STE_BUTTON_HIT_REJECT {
            get {
                return ResourceManager.GetString("STE_BUTTON_HIT_REJECT", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to No infraction.
        /// </summary>
        public static string STE_BUTTON_HIT_NO_INFRACTION {
            get {
                return ResourceManager.GetString("STE_BUTTON_HIT_NO_INFRACTION", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Requires internet connection.
        /// </summary>
        public static string STE_PATROLLER_LABEL_REQUIRES_INTERNET {
            get {
                return ResourceManager.GetString("STE_PATROLLER_LABEL_REQUIRES_INTERNET", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Accept.
        /// </summary>
        public static string STE_BUTTON_HIT_ACCEPT {
            get {
                return ResourceManager.GetString("STE_BUTTON_HIT_ACCEPT", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Not enforced.
        /// </summary>
        public static string STE_BUTTON_HIT_NOT_ENFORCE {
            get {
                return ResourceManager.GetString("STE_BUTTON_HIT_NOT_ENFORCE", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Step {0} / {1}.
        /// </summary>
        public static string STE_LABEL_STEP_X_OF_Y {
            get {
                return ResourceManager.GetString("STE_LABEL_STEP_X_OF_Y", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to {0} item{1}.
        /// </summary>
        public static string STE_LABEL_ITEMS_COUNT {
            get {
                return ResourceManager.GetString("STE_LABEL_ITEMS_COUNT", resourceCulture);
            }
        }
        public static string STE_LABEL_ITEMS_COUNT_WITH_X_SELECTED {
            get {
                return ResourceManager.GetString("STE_LABEL_ITEMS_COUNT_WITH_X_SELECTED", resourceCulture);
            }
        }
        public static string STE_LABEL_HIT_AUTO_ENFORCE_AFTER_ACCEPT {
            get {
                return ResourceManager.GetString("STE_LABEL_HIT_AUTO_ENFORCE_AFTER_ACCEPT", resourceCulture);
            }
        }
        public static string STE_UPDATE_STATUS_NOT_AVAILABLE {
            get {
                return ResourceManager.GetString("STE_UPDATE_STATUS_NOT_AVAILABLE", resourceCulture);
            }
        }
        public static string STE_PATROLLER_OPTION_HITS_AUTO_ENFORCE_OVERTIME_HITS {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_HITS_AUTO_ENFORCE_OVERTIME_HITS", resourceCulture);
            }
        }

        public static string STE_PATROLLER_OPTION_HITS_AUTO_ENFORCE_HOTLIST_HITS {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_HITS_AUTO_ENFORCE_HOTLIST_HITS", resourceCulture);
            }
        }

        public static string STE_PATROLLER_OPTION_HITS_AUTO_ENFORCE_PERMIT_HITS {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_HITS_AUTO_ENFORCE_PERMIT_HITS", resourceCulture);
            }
        }

        public static string STE_PATROLLER_OPTION_HITS_AUTO_ENFORCE_SHAREDPERMIT_HITS {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_HITS_AUTO_ENFORCE_SHAREDPERMIT_HITS", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Reads.
        /// </summary>
        public static string STE_LABEL_READS {
            get {
                return ResourceManager.GetString("STE_LABEL_READS", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Hits.
        /// </summary>
        public static string STE_LABEL_HITS {
            get {
                return ResourceManager.GetString("STE_LABEL_HITS", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Last Offload: {0}.
        /// </summary>
        public static string STE_LABEL_LAST_OFFLOAD_TIME {
            get {
                return ResourceManager.GetString("STE_LABEL_LAST_OFFLOAD_TIME", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Offload terminated successfully..
        /// </summary>
        public static string STE_MESSAGE_OFFLOAD_TERMINATED_SUCCESSFULLY {
            get {
                return ResourceManager.GetString("STE_MESSAGE_OFFLOAD_TERMINATED_SUCCESSFULLY", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Not connected to Security Center.
        /// </summary>
        public static string STE_MESSAGE_NOT_CONNECTED_TO_SECURITYCENTER {
            get {
                return ResourceManager.GetString("STE_MESSAGE_NOT_CONNECTED_TO_SECURITYCENTER", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Front center.
        /// </summary>
        public static string STE_LABEL_FRONT_CENTER {
            get {
                return ResourceManager.GetString("STE_LABEL_FRONT_CENTER", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Rear center.
        /// </summary>
        public static string STE_LABEL_REAR_CENTER {
            get {
                return ResourceManager.GetString("STE_LABEL_REAR_CENTER", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Front left.
        /// </summary>
        public static string STE_LABEL_FRONT_LEFT {
            get {
                return ResourceManager.GetString("STE_LABEL_FRONT_LEFT", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Front right.
        /// </summary>
        public static string STE_LABEL_FRONT_RIGHT {
            get {
                return ResourceManager.GetString("STE_LABEL_FRONT_RIGHT", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Rear left.
        /// </summary>
        public static string STE_LABEL_REAR_LEFT {
            get {
                return ResourceManager.GetString("STE_LABEL_REAR_LEFT", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Rear right.
        /// </summary>
        public static string STE_LABEL_REAR_RIGHT {
            get {
                return ResourceManager.GetString("STE_LABEL_REAR_RIGHT", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Password changed.
        /// </summary>
        public static string STE_MESSAGE_PASSWORD_CHANGED_SUCCESSFULLY {
            get {
                return ResourceManager.GetString("STE_MESSAGE_PASSWORD_CHANGED_SUCCESSFULLY", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Offload completed, would you like to exit the application?.
        /// </summary>
        public static string STE_MESSAGE_OFFLOAD_EXIT_ACTION_EXIT {
            get {
                return ResourceManager.GetString("STE_MESSAGE_OFFLOAD_EXIT_ACTION_EXIT", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Offload completed, would you like to shutdown the unit?.
        /// </summary>
        public static string STE_MESSAGE_OFFLOAD_EXIT_ACTION_SHUTDOWN {
            get {
                return ResourceManager.GetString("STE_MESSAGE_OFFLOAD_EXIT_ACTION_SHUTDOWN", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Offload will be done to a local file. Plug your external drive in USB to offload to target destination..
        /// </summary>
        public static string STE_MESSAGE_OFFLOAD_WILL_BE_DONE_TO_LOCAL_FILE {
            get {
                return ResourceManager.GetString("STE_MESSAGE_OFFLOAD_WILL_BE_DONE_TO_LOCAL_FILE", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Inspect log.
        /// </summary>
        public static string STE_BUTTON_VIEW_LOG_FILE {
            get {
                return ResourceManager.GetString("STE_BUTTON_VIEW_LOG_FILE", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Plate.
        /// </summary>
        public static string STE_LABEL_PLATE {
            get {
                return ResourceManager.GetString("STE_LABEL_PLATE", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Orientation.
        /// </summary>
        public static string STE_LABEL_ORIENTATION {
            get {
                return ResourceManager.GetString("STE_LABEL_ORIENTATION", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Go live.
        /// </summary>
        public static string STE_BUTTON_GO_LIVE {
            get {
                return ResourceManager.GetString("STE_BUTTON_GO_LIVE", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Entries: {0}.
        /// </summary>
        public static string STE_LABEL_ENTRIES {
            get {
                return ResourceManager.GetString("STE_LABEL_ENTRIES", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Source last modified: {0}.
        /// </summary>
        public static string STE_LABEL_SOURCE_LAST_MODIFIED {
            get {
                return ResourceManager.GetString("STE_LABEL_SOURCE_LAST_MODIFIED", resourceCulture);
            }
        }
        public static string STE_LABEL_NO_VIDEO_AVAILABLE {
            get {
                return ResourceManager.GetString("STE_LABEL_NO_VIDEO_AVAILABLE", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Exposure.
        /// </summary>
        public static string STE_LABEL_EXPOSURE {
            get {
                return ResourceManager.GetString("STE_LABEL_EXPOSURE", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Map behavior.
        /// </summary>
        public static string STE_LABEL_MAP_BEHAVIOR {
            get {
                return ResourceManager.GetString("STE_LABEL_MAP_BEHAVIOR", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Outside weather.
        /// </summary>
        public static string STE_LABEL_OUTSIDE_WEATHER {
            get {
                return ResourceManager.GetString("STE_LABEL_OUTSIDE_WEATHER", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Mute.
        /// </summary>
        public static string STE_BUTTON_MUTE {
            get {
                return ResourceManager.GetString("STE_BUTTON_MUTE", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Zone selection.
        /// </summary>
        public static string STE_LABEL_ZONE_SELECTION {
            get {
                return ResourceManager.GetString("STE_LABEL_ZONE_SELECTION", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Messages.
        /// </summary>
        public static string STE_LABEL_MESSAGES {
            get {
                return ResourceManager.GetString("STE_LABEL_MESSAGES", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Download information.
        /// </summary>
        public static string STE_LABEL_DOWNLOAD_INFO {
            get {
                return ResourceManager.GetString("STE_LABEL_DOWNLOAD_INFO", resourceCulture);
            }
        }
    }
}
