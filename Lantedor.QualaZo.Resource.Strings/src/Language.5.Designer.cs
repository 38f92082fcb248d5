#pragma warning disable 1591
namespace Lantedor.QualaZo.Resource.Strings {
    
    
    /// <summary>
    ///   Provides access to localized and strongly-typed resources.
    /// </summary>
    public partial class Language {
                
        #region Patroller
        /// <summary>
        ///   Looks up a localized string similar to The selected hit is not within validity period..
        /// </summary>
        public static string STE_MESSAGE_HIT_OUTSIDE_VALIDITY {
            get {
                return ResourceManager.GetString("STE_MESSAGE_HIT_OUTSIDE_VALIDITY", resourceCulture);
            }
        }

        public static string STE_MESSAGE_RESTRICTIONHIT_NOMATCH {
            get {
                return ResourceManager.GetString("STE_MESSAGE_RESTRICTIONHIT_NOMATCH", resourceCulture);
            }
        }

        public static string STE_MESSAGE_RESTRICTIONHIT_POSSIBLE_MATCH {
            get {
                return ResourceManager.GetString("STE_MESSAGE_RESTRICTIONHIT_POSSIBLE_MATCH", resourceCulture);
            }
        }

        public static string STE_MESSAGE_RESTRICTIONHIT_NOMATCH_OTHER {
            get {
                return ResourceManager.GetString("STE_MESSAGE_RESTRICTIONHIT_NOMATCH_OTHER", resourceCulture);
            }
        }

        public static string STE_SUFFIX_DAYS {
            get {
                return ResourceManager.GetString("STE_SUFFIX_DAYS", resourceCulture);
            }
        }

        public static string STE_SUFFIX_HOURS {
            get {
                return ResourceManager.GetString("STE_SUFFIX_HOURS", resourceCulture);
            }
        }

        public static string STE_SUFFIX_MINUTES {
            get {
                return ResourceManager.GetString("STE_SUFFIX_MINUTES", resourceCulture);
            }
        }

        public static string STE_SUFFIX_SECONDS {
            get {
                return ResourceManager.GetString("STE_SUFFIX_SECONDS", resourceCulture);
            }
        }

        public static string STE_MESSAGE_SQL_SERVER_AUTH_ERROR {
            get {
                return ResourceManager.GetString("STE_MESSAGE_SQL_SERVER_AUTH_ERROR", resourceCulture);
            }
        }

        public static string STE_PATROLLER_OPTION_HITS_ENFORCE_AFTER_ACCEPT_OVERTIME_HIT {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_HITS_ENFORCE_AFTER_ACCEPT_OVERTIME_HIT", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Are you sure you want to delete selected plate list(s)?.
        /// </summary>
        public static string STE_MESSAGE_CONFIRM_DELETE_PLATELIST {
            get {
                return ResourceManager.GetString("STE_MESSAGE_CONFIRM_DELETE_PLATELIST", resourceCulture);
            }
        }


        /// <summary>
        ///   Looks up a localized string similar to File:.
        /// </summary>
        public static string STE_LABEL_STANDALONE_TYPE_FILE {
            get {
                return ResourceManager.GetString("STE_LABEL_STANDALONE_TYPE_FILE", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to File format::.
        /// </summary>
        public static string STE_LABEL_STANDALONE_FILE_FORMAT {
            get {
                return ResourceManager.GetString("STE_LABEL_STANDALONE_FILE_FORMAT", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Color::.
        /// </summary>
        public static string STE_LABEL_STANDALONE_COLOR {
            get {
                return ResourceManager.GetString("STE_LABEL_STANDALONE_COLOR", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Priority::.
        /// </summary>
        public static string STE_LABEL_STANDALONE_PRIORITY {
            get {
                return ResourceManager.GetString("STE_LABEL_STANDALONE_PRIORITY", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Wildcards:.
        /// </summary>
        public static string STE_LABEL_STANDALONE_WILDCARDS {
            get {
                return ResourceManager.GetString("STE_LABEL_STANDALONE_WILDCARDS", resourceCulture);
            }
        }

        public static string STE_BUTTON_IMPORT {
            get {
                return ResourceManager.GetString("STE_BUTTON_IMPORT", resourceCulture);
            }
        }

        public static string STE_FILTER_STANDALONE_IMPORT {
            get {
                return ResourceManager.GetString("STE_FILTER_STANDALONE_IMPORT", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Offload pending hits before switching active context?.
        /// </summary>
        public static string STE_MESSAGE_OFFLOAD_PENDING_HITS {
            get {
                return ResourceManager.GetString("STE_MESSAGE_OFFLOAD_PENDING_HITS", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Camera IP address must be in a valid format (XXX.XXX.XXX.XXX) and/or not already in use..
        /// </summary>
        public static string STE_ERROR_CAMERA_IP {
            get {
                return ResourceManager.GetString("STE_ERROR_CAMERA_IP", resourceCulture);
            }
        }
         
        /// <summary>
        ///   Looks up a localized string similar to Changes will take effect after a restart of Patroller. 
        ///  Continue?.
        /// </summary>
        public static string STE_RESTART_WARNING {
            get {
                return ResourceManager.GetString("STE_RESTART_WARNING", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to No cameras are configured..
        /// </summary>
        public static string STE_PATROLLER_DIAGNOSTICS_CAMERAS_NOT_CONFIGURED {
            get {
                return ResourceManager.GetString("STE_PATROLLER_DIAGNOSTICS_CAMERAS_NOT_CONFIGURED", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Overtime should be disabled to avoid false overtime infraction..
        /// </summary>
        public static string STE_MESSAGE_WARNING_OVERTIME_SET_OFF {
            get {
                return ResourceManager.GetString("STE_MESSAGE_WARNING_OVERTIME_SET_OFF", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Edited.
        /// </summary>
        public static string STE_LABEL_PLATE_EDITED {
            get {
                return ResourceManager.GetString("STE_LABEL_PLATE_EDITED", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Misread.
        /// </summary>
        public static string STE_LABEL_PLATE_MISREAD {
            get {
                return ResourceManager.GetString("STE_LABEL_PLATE_MISREAD", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Cannot check prerequisites for the active context..
        /// </summary>
        public static string STE_PREREQUISITESCHECK_CHECK_SETTINGS_ERROR {
            get {
                return ResourceManager.GetString("STE_PREREQUISITESCHECK_CHECK_SETTINGS_ERROR", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Missing license(s).
        /// </summary>
        public static string STE_TITLE_MISSING_PREREQUISITES {
            get {
                return ResourceManager.GetString("STE_TITLE_MISSING_PREREQUISITES", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Inactive contexts:.
        /// </summary>
        public static string STE_LABEL_INACTIVE_CONTEXTS {
            get {
                return ResourceManager.GetString("STE_LABEL_INACTIVE_CONTEXTS", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Active contexts:.
        /// </summary>
        public static string STE_LABEL_ACTIVE_CONTEXTS {
            get {
                return ResourceManager.GetString("STE_LABEL_ACTIVE_CONTEXTS", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Activate the selected context.
        /// </summary>
        public static string STE_TOOLTIP_ACTIVATE_SELECTED_CONTEXT {
            get {
                return ResourceManager.GetString("STE_TOOLTIP_ACTIVATE_SELECTED_CONTEXT", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Dectivate the selected context.
        /// </summary>
        public static string STE_TOOLTIP_DEACTIVATE_SELECTED_CONTEXT {
            get {
                return ResourceManager.GetString("STE_TOOLTIP_DEACTIVATE_SELECTED_CONTEXT", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to GPS only.
        /// </summary>
        public static string STE_LABEL_GPS_ONLY {
            get {
                return ResourceManager.GetString("STE_LABEL_GPS_ONLY", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Navigator.
        /// </summary>
        public static string STE_LABEL_EXTERNAL_NAVBOX {
            get {
                return ResourceManager.GetString("STE_LABEL_EXTERNAL_NAVBOX", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Computed data with Global Positioning.
        /// </summary>
        public static string STE_LABEL_INTERNAL_NAVBOX {
            get {
                return ResourceManager.GetString("STE_LABEL_INTERNAL_NAVBOX", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to verbose diagnostic:.
        /// </summary>
        public static string STE_LABEL_VERBOSE_DIAGNOSTIC {
            get {
                return ResourceManager.GetString("STE_LABEL_VERBOSE_DIAGNOSTIC", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Equipments.
        /// </summary>
        public static string STE_TITLE_EQUIPMENTS {
            get {
                return ResourceManager.GetString("STE_TITLE_EQUIPMENTS", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to use positioning:.
        /// </summary>
        public static string STE_LABEL_USE_POSITIONING {
            get {
                return ResourceManager.GetString("STE_LABEL_USE_POSITIONING", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Discovery Test.
        /// </summary>
        public static string STE_BUTTON_DISCOVERY_TEST {
            get {
                return ResourceManager.GetString("STE_BUTTON_DISCOVERY_TEST", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Odometer Settings.
        /// </summary>
        public static string STE_TITLE_ODO_ADVANCED_SETTINGS {
            get {
                return ResourceManager.GetString("STE_TITLE_ODO_ADVANCED_SETTINGS", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to The advanced odometer settingss have changed.
        /// </summary>
        public static string STE_LABEL_SETTINGS_CHANGED {
            get {
                return ResourceManager.GetString("STE_LABEL_SETTINGS_CHANGED", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Invalid hit.
        /// </summary>
        public static string STE_LABEL_HIT_NOT_VALID {
            get {
                return ResourceManager.GetString("STE_LABEL_HIT_NOT_VALID", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Valid hit.
        /// </summary>
        public static string STE_LABEL_HIT_VALID {
            get {
                return ResourceManager.GetString("STE_LABEL_HIT_VALID", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to There are no updates available....
        /// </summary>
        public static string STE_LABEL_NO_UPDATES {
            get {
                return ResourceManager.GetString("STE_LABEL_NO_UPDATES", resourceCulture);
            }
        }
 
        
        /// <summary>
        ///   Looks up a localized string similar to Plate found in Infraction list.
        /// </summary>
        public static string STE_LABEL_PLATE_IN_INFRACTION {
            get {
                return ResourceManager.GetString("STE_LABEL_PLATE_IN_INFRACTION", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Plate is Valid.
        /// </summary>
        public static string STE_LABEL_PLATE_VALID {
            get {
                return ResourceManager.GetString("STE_LABEL_PLATE_VALID", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Cannot connect to the Patroller Desktop..
        /// </summary>
        public static string STE_MESSAGE_CANNOT_COMMUNICATE {
            get {
                return ResourceManager.GetString("STE_MESSAGE_CANNOT_COMMUNICATE", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Unable to synchronize Permits with provider..
        /// </summary>
        public static string STE_MESSAGE_CANNOT_SYNC_PERMIT {
            get {
                return ResourceManager.GetString("STE_MESSAGE_CANNOT_SYNC_PERMIT", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to An error occurs while trying to validate this Hit..
        /// </summary>
        public static string STE_MESSAGE_CANNOT_VALIDATE_HIT {
            get {
                return ResourceManager.GetString("STE_MESSAGE_CANNOT_VALIDATE_HIT", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Validating Hit.
        /// </summary>
        public static string STE_MESSAGE_HIT_VALIDATION {
            get {
                return ResourceManager.GetString("STE_MESSAGE_HIT_VALIDATION", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Waiting for the download of new data....
        /// </summary>
        public static string STE_MESSAGE_PATROLLER_WAITING_DOWNLOAD {
            get {
                return ResourceManager.GetString("STE_MESSAGE_PATROLLER_WAITING_DOWNLOAD", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Waiting for Patroller to Synchronize..
        /// </summary>
        public static string STE_MESSAGE_PATROLLER_WAITING_SYNC {
            get {
                return ResourceManager.GetString("STE_MESSAGE_PATROLLER_WAITING_SYNC", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Unable to Download new Data!.
        /// </summary>
        public static string STE_MESSAGE_PERMIT_NOT_DOWNLOADED {
            get {
                return ResourceManager.GetString("STE_MESSAGE_PERMIT_NOT_DOWNLOADED", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Permit and Offense successfully synchronized..
        /// </summary>
        public static string STE_MESSAGE_PERMIT_SYNC_SUCCESS {
            get {
                return ResourceManager.GetString("STE_MESSAGE_PERMIT_SYNC_SUCCESS", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Error Validating Hit with Provider..
        /// </summary>
        public static string STE_MESSAGE_PROVIDER_COMMUNICATION_ERROR {
            get {
                return ResourceManager.GetString("STE_MESSAGE_PROVIDER_COMMUNICATION_ERROR", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Could not connect to Server..
        /// </summary>
        public static string STE_MESSAGE_SERVER_TIMEOUT {
            get {
                return ResourceManager.GetString("STE_MESSAGE_SERVER_TIMEOUT", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Patroller is not connected to Security Center. Please wait while connecting to Security Center....
        /// </summary>
        public static string STE_MESSAGE_SERVICE_NOT_CONNECTED {
            get {
                return ResourceManager.GetString("STE_MESSAGE_SERVICE_NOT_CONNECTED", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Synchronization failed, Data may not contain all Permits..
        /// </summary>
        public static string STE_MESSAGE_SYNC_FAILED_NO_VALIDATION {
            get {
                return ResourceManager.GetString("STE_MESSAGE_SYNC_FAILED_NO_VALIDATION", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Unable to find the Permit on the provider system..
        /// </summary>
        public static string STE_MESSAGE_SYNC_RESULT_CANT_FIND_PERMIT {
            get {
                return ResourceManager.GetString("STE_MESSAGE_SYNC_RESULT_CANT_FIND_PERMIT", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Synchronization Provider is not properly configured..
        /// </summary>
        public static string STE_MESSAGE_SYNC_RESULT_NOT_CONFIGURED {
            get {
                return ResourceManager.GetString("STE_MESSAGE_SYNC_RESULT_NOT_CONFIGURED", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to An error occured in Permit provider..
        /// </summary>
        public static string STE_MESSAGE_SYNC_RESULT_PROVIDER_ERROR {
            get {
                return ResourceManager.GetString("STE_MESSAGE_SYNC_RESULT_PROVIDER_ERROR", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to The Selected Permit was synchronized properly..
        /// </summary>
        public static string STE_MESSAGE_SYNC_RESULT_SUCCESS {
            get {
                return ResourceManager.GetString("STE_MESSAGE_SYNC_RESULT_SUCCESS", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Timeout in Synchronization..
        /// </summary>
        public static string STE_MESSAGE_SYNC_RESULT_TIMEOUT {
            get {
                return ResourceManager.GetString("STE_MESSAGE_SYNC_RESULT_TIMEOUT", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Synchronization Canceled, Data may not contain all Permits..
        /// </summary>
        public static string STE_MESSAGE_SYNC_RESULT_UNEXPECTED_ERROR {
            get {
                return ResourceManager.GetString("STE_MESSAGE_SYNC_RESULT_UNEXPECTED_ERROR", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Permit already synchronized and up to date..
        /// </summary>
        public static string STE_MESSAGE_SYNC_RESULT_UP_TO_DATE {
            get {
                return ResourceManager.GetString("STE_MESSAGE_SYNC_RESULT_UP_TO_DATE", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Cannot connect to patroller web service..
        /// </summary>
        public static string STE_MESSAGE_TIMEOUT_ERROR {
            get {
                return ResourceManager.GetString("STE_MESSAGE_TIMEOUT_ERROR", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to An error occurs while trying to validate this Hit..
        /// </summary>
        public static string STE_MESSAGE_VALIDATION_ERROR {
            get {
                return ResourceManager.GetString("STE_MESSAGE_VALIDATION_ERROR", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Delete previous offload data on application startup.
        /// </summary>
        public static string STE_PATROLLER_OPTION_HITS_PAYBYPLATE_CLEARDATAONSTARTUP {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_HITS_PAYBYPLATE_CLEARDATAONSTARTUP", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Disable Enforce button on offload failure.
        /// </summary>
        public static string STE_PATROLLER_OPTION_HITS_PAYBYPLATE_DISABLEENFORCEBUTTONONERROR {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_HITS_PAYBYPLATE_DISABLEENFORCEBUTTONONERROR", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Disable Enforce button for invalid Patroller Hits.
        /// </summary>
        public static string STE_PATROLLER_OPTION_HITS_PAYBYPLATE_DISABLEENFORCEBUTTONONFALSEHITS {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_HITS_PAYBYPLATE_DISABLEENFORCEBUTTONONFALSEHITS", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Synchronize Data on invalid Patroller Hits (Align).
        /// </summary>
        public static string STE_PATROLLER_OPTION_HITS_PAYBYPLATE_UPDATEPERMITONFALSEHITS {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_HITS_PAYBYPLATE_UPDATEPERMITONFALSEHITS", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Synchronize Data on Manual Payment Enforcement.
        /// </summary>
        public static string STE_PATROLLER_OPTION_HITS_PAYBYPLATE_UPDATEPERMITONPERMITSELECTION {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_HITS_PAYBYPLATE_UPDATEPERMITONPERMITSELECTION", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Force synchronize on Automatic Enforcement.
        /// </summary>
        public static string STE_PATROLLER_OPTION_HITS_PAYBYPLATE_SHOWSYNCONPERMITSELECTION {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_HITS_PAYBYPLATE_SHOWSYNCONPERMITSELECTION", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Use Pay by Plate.
        /// </summary>
        public static string STE_PATROLLER_OPTION_HITS_USE_PAYBYPLATE {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_HITS_USE_PAYBYPLATE", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Use communication port (port offset on the Security Center Web Gateway).
        /// </summary>
        public static string STE_PATROLLER_OPTION_HITS_PAYBYPLATE_SCCOMMUNICATIONPORT {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_HITS_PAYBYPLATE_SCCOMMUNICATIONPORT", resourceCulture);
            }
        }
        public static string STE_PATROLLER_OPTION_HITS_PAYBYPLATE_SCURL {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_HITS_PAYBYPLATE_SCURL", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Failover URL:.
        /// </summary>
        public static string STE_PATROLLER_OPTION_HITS_PAYBYPLATE_SCFAILOVERURL1 {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_HITS_PAYBYPLATE_SCFAILOVERURL1", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Failover URL 2:.
        /// </summary>
        public static string STE_PATROLLER_OPTION_HITS_PAYBYPLATE_SCFAILOVERURL2 {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_HITS_PAYBYPLATE_SCFAILOVERURL2", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Failover URL 3:.
        /// </summary>
        public static string STE_PATROLLER_OPTION_HITS_PAYBYPLATE_SCFAILOVERURL3 {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_HITS_PAYBYPLATE_SCFAILOVERURL3", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Security Center Timeout (s):.
        /// </summary>
        public static string STE_PATROLLER_OPTION_HITS_PAYBYPLATE_SCTIMEOUT {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_HITS_PAYBYPLATE_SCTIMEOUT", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Pay By Plate Settings.
        /// </summary>
        public static string STE_PATROLLER_OPTION_HITS_PAYBYPLATE {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_HITS_PAYBYPLATE", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to License plate #.
        /// </summary>
        public static string STE_LABEL_PLATE_LIST {
            get {
                return ResourceManager.GetString("STE_LABEL_PLATE_LIST", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Offload did not complete.
        /// </summary>
        public static string STE_LABEL_OFFLOAD_DID_NOT_COMPLETE {
            get {
                return ResourceManager.GetString("STE_LABEL_OFFLOAD_DID_NOT_COMPLETE", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to More info...
        /// </summary>
        public static string STE_PATROLLER_DIAGNOSTICS_NAVBOX_INFOS {
            get {
                return ResourceManager.GetString("STE_PATROLLER_DIAGNOSTICS_NAVBOX_INFOS", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Connection to all Navigator boxes are operational.
        /// </summary>
        public static string STE_PATROLLER_DIAGNOSTICS_NAVBOX_OPERATIONAL {
            get {
                return ResourceManager.GetString("STE_PATROLLER_DIAGNOSTICS_NAVBOX_OPERATIONAL", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to One or more Navigator box is currently non operational.
        /// </summary>
        public static string STE_PATROLLER_DIAGNOSTICS_NAVBOX_NONOPERATIONAL {
            get {
                return ResourceManager.GetString("STE_PATROLLER_DIAGNOSTICS_NAVBOX_NONOPERATIONAL", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Enable Past Read Match.
        /// </summary>
        public static string STE_PATROLLER_LABEL_ENABLE_PRM {
            get {
                return ResourceManager.GetString("STE_PATROLLER_LABEL_ENABLE_PRM", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Past Read Match look back interval:.
        /// </summary>
        public static string STE_PATROLLER_LABEL_PRM_LOOK_BACK {
            get {
                return ResourceManager.GetString("STE_PATROLLER_LABEL_PRM_LOOK_BACK", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Static port:.
        /// </summary>
        public static string STE_LABEL_STATIC_PORT {
            get {
                return ResourceManager.GetString("STE_LABEL_STATIC_PORT", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Past Read Match for Plate:.
        /// </summary>
        public static string STE_TITLE_PAST_READ_MATCHING {
            get {
                return ResourceManager.GetString("STE_TITLE_PAST_READ_MATCHING", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Matching Cancelled.
        /// </summary>
        public static string STE_MSG_MATCHING_CANCELED {
            get {
                return ResourceManager.GetString("STE_MSG_MATCHING_CANCELED", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Matching Completed.
        /// </summary>
        public static string STE_MSG_MATCHING_COMPLETED {
            get {
                return ResourceManager.GetString("STE_MSG_MATCHING_COMPLETED", resourceCulture);
            }
        }        
        public static string STE_MSG_MATCHING_IN_PROGRESS {
            get {
                return ResourceManager.GetString("STE_MSG_MATCHING_IN_PROGRESS", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Detected New Wanted Plate List. Update of PRM cache.
        /// </summary>
        public static string STE_MSG_MATCHING_NEW_WANTED {
            get {
                return ResourceManager.GetString("STE_MSG_MATCHING_NEW_WANTED", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Detected Wanted List Update. Update of PRM cache.
        /// </summary>
        public static string STE_MSG_MATCHING_ON_UPDATE {
            get {
                return ResourceManager.GetString("STE_MSG_MATCHING_ON_UPDATE", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Matching Wanted List on Demand.
        /// </summary>
        public static string STE_MSG_MATCHING_ON_DEMAND {
            get {
                return ResourceManager.GetString("STE_MSG_MATCHING_ON_DEMAND", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to New Hits Found.
        /// </summary>
        public static string STE_MSG_MATCHING_NEW_HITS {
            get {
                return ResourceManager.GetString("STE_MSG_MATCHING_NEW_HITS", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Match that never reached the minimal match interval on {0}.
        /// </summary>
        public static string STE_LABEL_MATCH {
            get {
                return ResourceManager.GetString("STE_LABEL_MATCH", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Multiple matches that never reached the minimal match interval on {0}.
        /// </summary>
        public static string STE_LABEL_AND_MATCH {
            get {
                return ResourceManager.GetString("STE_LABEL_AND_MATCH", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to New Plates Added since last synchronisation on {0}.
        /// </summary>
        public static string STE_LABEL_NEW_PLATE_LIST {
            get {
                return ResourceManager.GetString("STE_LABEL_NEW_PLATE_LIST", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Last Synchronized:.
        /// </summary>
        public static string STE_LABEL_SOURCE_LAST_SYNCHRONIZED {
            get {
                return ResourceManager.GetString("STE_LABEL_SOURCE_LAST_SYNCHRONIZED", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Security Server is offline.
        /// </summary>
        public static string STE_ERROR_SERVEROFFLINE {
            get {
                return ResourceManager.GetString("STE_ERROR_SERVEROFFLINE", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to You do not have sufficient privileges to connect to Patroller..
        /// </summary>
        public static string STE_ERROR_SECURITY {
            get {
                return ResourceManager.GetString("STE_ERROR_SECURITY", resourceCulture);
            }
        }
        #endregion

        #region Offload List
        /// <summary>
        ///   Looks up a localized string similar to Select All.
        /// </summary>
        public static string STE_BUTTON_SELECT_ALL {
            get {
                return ResourceManager.GetString("STE_BUTTON_SELECT_ALL", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Deselect All.
        /// </summary>
        public static string STE_BUTTON_DESELECT_ALL {
            get {
                return ResourceManager.GetString("STE_BUTTON_DESELECT_ALL", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Current hotlist selection:.
        /// </summary>
        public static string STE_LABEL_CURRENT_HOTLIST_SELECTION {
            get {
                return ResourceManager.GetString("STE_LABEL_CURRENT_HOTLIST_SELECTION", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Enable selectable hotlist.
        /// </summary>
        public static string STE_PATROLLER_OPTION_HITS_ENABLE_SELECTABLE_HOTLIST {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_HITS_ENABLE_SELECTABLE_HOTLIST", resourceCulture);
            }
        }
        #endregion

        #region Setup Editor
        /// <summary>
        ///   Looks up a localized string similar to Maximum Duration Violation.
        /// </summary>
        public static string STE_LABEL_MAXIMUM_DURATION_VIOLATION {
            get {
                return ResourceManager.GetString("STE_LABEL_MAXIMUM_DURATION_VIOLATION", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Stop the vehicle, '{0}' again to complete setup..
        /// </summary>
        public static string STE_LABEL_SETUP_INSTRUCTION_STOP {
            get {
                return ResourceManager.GetString("STE_LABEL_SETUP_INSTRUCTION_STOP", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Move forward a few metres..
        /// </summary>
        public static string STE_LABEL_SETUP_INSTRUCTION_FORWARD {
            get {
                return ResourceManager.GetString("STE_LABEL_SETUP_INSTRUCTION_FORWARD", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Move backward the same number of metres as the previous step..
        /// </summary>
        public static string STE_LABEL_SETUP_INSTRUCTION_BACKWARD {
            get {
                return ResourceManager.GetString("STE_LABEL_SETUP_INSTRUCTION_BACKWARD", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Move forward for a minimum of 150m..
        /// </summary>
        public static string STE_LABEL_SETUP_INSTRUCTION_FORWARD_FAST {
            get {
                return ResourceManager.GetString("STE_LABEL_SETUP_INSTRUCTION_FORWARD_FAST", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Drive in a 8 in order to complete setup of the GPS..
        /// </summary>
        public static string STE_LABEL_SETUP_INSTRUCTION_EIGHT_FIGURES {
            get {
                return ResourceManager.GetString("STE_LABEL_SETUP_INSTRUCTION_EIGHT_FIGURES", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Waiting for pulses signal detection and calibration... This step should take no more than 8 seconds..
        /// </summary>
        public static string STE_LABEL_SETUP_STATE_PULSE_PROGRESS {
            get {
                return ResourceManager.GetString("STE_LABEL_SETUP_STATE_PULSE_PROGRESS", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Pulses calibration.
        /// </summary>
        public static string STE_LABEL_SETUP_STATE_PULSE_CALIBRATION {
            get {
                return ResourceManager.GetString("STE_LABEL_SETUP_STATE_PULSE_CALIBRATION", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Waiting for a minimum of 50m... This step should take no more than 60 seconds..
        /// </summary>
        public static string STE_LABEL_SETUP_STATE_GPS_PROGRESS {
            get {
                return ResourceManager.GetString("STE_LABEL_SETUP_STATE_GPS_PROGRESS", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to GPS calibration.
        /// </summary>
        public static string STE_LABEL_SETUP_STATE_GPS_CALIBRATION {
            get {
                return ResourceManager.GetString("STE_LABEL_SETUP_STATE_GPS_CALIBRATION", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Setup Done.
        /// </summary>
        public static string STE_LABEL_SETUP_STATE_SETUP_DONE {
            get {
                return ResourceManager.GetString("STE_LABEL_SETUP_STATE_SETUP_DONE", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Navigator setup successful..
        /// </summary>
        public static string STE_LABEL_SETUP_OUTCOME_COMPLETED {
            get {
                return ResourceManager.GetString("STE_LABEL_SETUP_OUTCOME_COMPLETED", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Navigator setup aborted by user..
        /// </summary>
        public static string STE_LABEL_SETUP_OUTCOME_ABORTED {
            get {
                return ResourceManager.GetString("STE_LABEL_SETUP_OUTCOME_ABORTED", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Signal pulse setup failed : pulse wait time exceeds the maximum of 10seconds..
        /// </summary>
        public static string STE_LABEL_SETUP_OUTCOME_PULSE_DETECTION_TIMEOUT {
            get {
                return ResourceManager.GetString("STE_LABEL_SETUP_OUTCOME_PULSE_DETECTION_TIMEOUT", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to GPS setup failed : driving in reverse not detected..
        /// </summary>
        public static string STE_LABEL_SETUP_OUTCOME_PULSE_REVERSE_NOT_DETECTED {
            get {
                return ResourceManager.GetString("STE_LABEL_SETUP_OUTCOME_PULSE_REVERSE_NOT_DETECTED", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Failed to initialize Navigator..
        /// </summary>
        public static string STE_LABEL_SETUP_OUTCOME_FAILED {
            get {
                return ResourceManager.GetString("STE_LABEL_SETUP_OUTCOME_FAILED", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Failed to get signal pulse data.
        /// </summary>
        public static string STE_LABEL_SETUP_OUTCOME_DR_NOT_AVAILABLE {
            get {
                return ResourceManager.GetString("STE_LABEL_SETUP_OUTCOME_DR_NOT_AVAILABLE", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Navigator setup aborted by user..
        /// </summary>
        public static string STE_LABEL_SETUP_PROGRESS_ABORTED {
            get {
                return ResourceManager.GetString("STE_LABEL_SETUP_PROGRESS_ABORTED", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Navigator setup aborted by user..
        /// </summary>
        public static string STE_LABEL_SETUP_INSTRUCTIONS_ABORTED {
            get {
                return ResourceManager.GetString("STE_LABEL_SETUP_INSTRUCTIONS_ABORTED", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Acquiring GPS signals... This step should take no more than 60 seconds..
        /// </summary>
        public static string STE_LABEL_SETUP_PROGRESS_ACQUIRING_GPS {
            get {
                return ResourceManager.GetString("STE_LABEL_SETUP_PROGRESS_ACQUIRING_GPS", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Waiting for the vehicle to become immobile...  This step should take no more than 10 seconds..
        /// </summary>
        public static string STE_LABEL_SETUP_INSTRUCTIONS_WAIT {
            get {
                return ResourceManager.GetString("STE_LABEL_SETUP_INSTRUCTIONS_WAIT", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Waiting for the vehicle to become immobile...  This step should take no more than 30 seconds..
        /// </summary>
        public static string STE_LABEL_SETUP_PROGRESS_WAITING_IMMOBILE {
            get {
                return ResourceManager.GetString("STE_LABEL_SETUP_PROGRESS_WAITING_IMMOBILE", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to There was a problem with your current Calibration. Please setup your Navigator box in order to continue..
        /// </summary>
        public static string STE_LABEL_SETUP_COULD_NOT_START_CALIBRATION {
            get {
                return ResourceManager.GetString("STE_LABEL_SETUP_COULD_NOT_START_CALIBRATION", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Navigator box.
        /// </summary>
        public static string STE_LABEL_NAVIGATOR_BOX_DESCRIPTION {
            get {
                return ResourceManager.GetString("STE_LABEL_NAVIGATOR_BOX_DESCRIPTION", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to No Navigator detected..
        /// </summary>
        public static string STE_LABEL_NAVIGATOR_NO_BOX_DETECTED {
            get {
                return ResourceManager.GetString("STE_LABEL_NAVIGATOR_NO_BOX_DETECTED", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to No cameras are configured..
        /// </summary>
        public static string STE_LABEL_NAVIGATOR_NO_CAMERA_CONFIGURED {
            get {
                return ResourceManager.GetString("STE_LABEL_NAVIGATOR_NO_CAMERA_CONFIGURED", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Calibration state not available..
        /// </summary>
        public static string STE_LABEL_NAVIGATOR_STATE_NOT_AVAILABLE {
            get {
                return ResourceManager.GetString("STE_LABEL_NAVIGATOR_STATE_NOT_AVAILABLE", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Not calibrated.
        /// </summary>
        public static string STE_LABEL_NAVIGATOR_STATE_NOT_CALIBRATED {
            get {
                return ResourceManager.GetString("STE_LABEL_NAVIGATOR_STATE_NOT_CALIBRATED", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Calibrated (no GPS).
        /// </summary>
        public static string STE_LABEL_NAVIGATOR_STATE_CALIBRATED_PULSE {
            get {
                return ResourceManager.GetString("STE_LABEL_NAVIGATOR_STATE_CALIBRATED_PULSE", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Overview.
        /// </summary>
        public static string STE_LABEL_SETUP_CALIBRATION {
            get {
                return ResourceManager.GetString("STE_LABEL_SETUP_CALIBRATION", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Pulses calibration.
        /// </summary>
        public static string STE_LABEL_SETUP_PULSE_COMPONENT {
            get {
                return ResourceManager.GetString("STE_LABEL_SETUP_PULSE_COMPONENT", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to GPS calibration.
        /// </summary>
        public static string STE_LABEL_SETUP_GPS_COMPONENT {
            get {
                return ResourceManager.GetString("STE_LABEL_SETUP_GPS_COMPONENT", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Close.
        /// </summary>
        public static string STE_BUTTON_CLOSE {
            get {
                return ResourceManager.GetString("STE_BUTTON_CLOSE", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Retry.
        /// </summary>
        public static string STE_BUTTON_RETRY {
            get {
                return ResourceManager.GetString("STE_BUTTON_RETRY", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Abort.
        /// </summary>
        public static string STE_BUTTON_ABORT {
            get {
                return ResourceManager.GetString("STE_BUTTON_ABORT", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Navigator setup... Serial Number : {0}.
        /// </summary>
        public static string STE_LABEL_NAVIGATOR_DISCOVERED {
            get {
                return ResourceManager.GetString("STE_LABEL_NAVIGATOR_DISCOVERED", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to GeneratingLabel_NAvigatorDiscovered.
        /// </summary>
        public static string STE_LABEL_MANY_NAVIGATORS_DISCOVERED {
            get {
                return ResourceManager.GetString("STE_LABEL_MANY_NAVIGATORS_DISCOVERED", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Calibration state.
        /// </summary>
        public static string STE_LABEL_CALIBRATION_STATE {
            get {
                return ResourceManager.GetString("STE_LABEL_CALIBRATION_STATE", resourceCulture);
            }
        }
        /// <summary>
        ///   Looks up a localized string similar to Recalibrate.
        /// </summary>
        public static string STE_BUTTON_CALIBRATE {
            get {
                return ResourceManager.GetString("STE_BUTTON_CALIBRATE", resourceCulture);
            }
        }
        #endregion
    }
}
#pragma warning restore 1591
