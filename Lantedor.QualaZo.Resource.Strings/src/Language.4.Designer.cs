namespace Lantedor.QualaZo.Resource.Strings {
    /// Strongly-typed string resources.
    public partial class Language {
        
        /// <summary>
        ///   Looks up a localized string similar to Failed to load SharpConfig extension.
        /// </summary>
        public static string STE_ERROR_SHARPCONFIG_EXTENSIONLOADFAILED {
            get {
                return ResourceManager.GetString("STE_ERROR_SHARPCONFIG_EXTENSIONLOADFAILED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The extension doesn&apos;t support this SharpConfig feature.
        /// </summary>
        public static string STE_ERROR_SHARPCONFIG_EXTENSIONNOTSUPPORTED {
            get {
                return ResourceManager.GetString("STE_ERROR_SHARPCONFIG_EXTENSIONNOTSUPPORTED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The extension doesn&apos;t support automatic SharpConfig Patroller configuration.
        /// </summary>
        public static string STE_ERROR_SHARPCONFIG_AUTOCONFNOTSUPPORTED {
            get {
                return ResourceManager.GetString("STE_ERROR_SHARPCONFIG_AUTOCONFNOTSUPPORTED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please wait while outstanding hit notifications are being processed..
        /// </summary>
        public static string STE_PATROLLER_MESSAGE_UPDATE_PENDING_HITS {
            get {
                return ResourceManager.GetString("STE_PATROLLER_MESSAGE_UPDATE_PENDING_HITS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to (for more details, see events in the {0})..
        /// </summary>
        public static string STE_LABEL_SEE_EVENT_LOG {
            get {
                return ResourceManager.GetString("STE_LABEL_SEE_EVENT_LOG", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Area-Space.
        /// </summary>
        public static string STE_LABEL_INVENTORY_LOCATION {
            get {
                return ResourceManager.GetString("STE_LABEL_INVENTORY_LOCATION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Permanently delete all selected reads?.
        /// </summary>
        public static string STE_MESSAGE_CONFIRM_DELETE_READ {
            get {
                return ResourceManager.GetString("STE_MESSAGE_CONFIRM_DELETE_READ", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Permanently delete selected reads.
        /// </summary>
        public static string STE_LABEL_DELETE_READ {
            get {
                return ResourceManager.GetString("STE_LABEL_DELETE_READ", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Hit - {3}{4}{5} on list {0}{1} (Priority:{2}).
        /// </summary>
        public static string STE_LABEL_LPR_HIT_MATCHPLATE {
            get {
                return ResourceManager.GetString("STE_LABEL_LPR_HIT_MATCHPLATE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Use simple plate matcher (uses only QualaZo mandatory fields).
        /// </summary>
        public static string STE_PATROLLER_OPTION_HITS_USE_SIMPLE_MATCHER {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_HITS_USE_SIMPLE_MATCHER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enable manual plate editing.
        /// </summary>
        public static string STE_PATROLLER_OPTION_HITS_ENABLE_PLATE_EDITING {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_HITS_ENABLE_PLATE_EDITING", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delete all current reads.
        /// </summary>
        public static string STE_LABEL_DELETE_ALL_READS {
            get {
                return ResourceManager.GetString("STE_LABEL_DELETE_ALL_READS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Acknowledge.
        /// </summary>
        public static string STE_LABEL_ACK {
            get {
                return ResourceManager.GetString("STE_LABEL_ACK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sorry, too many items to display.
        /// </summary>
        public static string STE_LABEL_MLPI_TOOMANYREADS {
            get {
                return ResourceManager.GetString("STE_LABEL_MLPI_TOOMANYREADS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Too many items to display.
        /// </summary>
        public static string STE_LABEL_TOO_MANY_READS {
            get {
                return ResourceManager.GetString("STE_LABEL_TOO_MANY_READS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to All reads deletion.
        /// </summary>
        public static string STE_TITLE_MLPI_READS_DELETION {
            get {
                return ResourceManager.GetString("STE_TITLE_MLPI_READS_DELETION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You are about to delete all reads currently captured by last listed QualaZo™ SharpV. Are you sure you wish to proceed?.
        /// </summary>
        public static string STE_LABEL_MLPI_READS_DELETION_CONFIRMATION {
            get {
                return ResourceManager.GetString("STE_LABEL_MLPI_READS_DELETION_CONFIRMATION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Not all SharpVs were cleared.\nPlease retry deletion..
        /// </summary>
        public static string STE_MESSAGE_MLPI_READS_DELETION_FAILED {
            get {
                return ResourceManager.GetString("STE_MESSAGE_MLPI_READS_DELETION_FAILED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to All reads have been completely removed from SharpV database(s)..
        /// </summary>
        public static string STE_MESSAGE_MLPI_READS_DELETION_SUCCEEDED {
            get {
                return ResourceManager.GetString("STE_MESSAGE_MLPI_READS_DELETION_SUCCEEDED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Current/ Last seen (available space):.
        /// </summary>
        public static string STE_LABEL_MLPI_CURRENT_VS_AVAILABLE {
            get {
                return ResourceManager.GetString("STE_LABEL_MLPI_CURRENT_VS_AVAILABLE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reads deletion for standalone SharpV.
        /// </summary>
        public static string STE_TITLE_MLPI_READS_DELETION_ROW {
            get {
                return ResourceManager.GetString("STE_TITLE_MLPI_READS_DELETION_ROW", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You are about to delete all reads currently captured by SharpV {0} placed at row {1}. Are you sure you wish to proceed?.
        /// </summary>
        public static string STE_LABEL_MLPI_READS_ROW_DELETION_CONFIRMATION {
            get {
                return ResourceManager.GetString("STE_LABEL_MLPI_READS_ROW_DELETION_CONFIRMATION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enable Overtime Control logs.
        /// </summary>
        public static string STE_PATROLLER_OPTION_HITS_OVERTIME_ENABLE_LOGS {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_HITS_OVERTIME_ENABLE_LOGS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Hit - {3} on list {0}{1} (Priority:{2}).
        /// </summary>
        public static string STE_LABEL_LPR_HIT_MATCHPLATE_AND_STATE {
            get {
                return ResourceManager.GetString("STE_LABEL_LPR_HIT_MATCHPLATE_AND_STATE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enable virtual keyboard.
        /// </summary>
        public static string STE_PATROLLER_OPTION_ENABLE_VIRTUAL_KEYBOARD {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_ENABLE_VIRTUAL_KEYBOARD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Metric.
        /// </summary>
        public static string STE_PATROLLER_UNIT_METRIC {
            get {
                return ResourceManager.GetString("STE_PATROLLER_UNIT_METRIC", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Imperial.
        /// </summary>
        public static string STE_PATROLLER_UNIT_IMPERIAL {
            get {
                return ResourceManager.GetString("STE_PATROLLER_UNIT_IMPERIAL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enforcement Facilities.
        /// </summary>
        public static string STE_TITLE_PARKING_FACILITY {
            get {
                return ResourceManager.GetString("STE_TITLE_PARKING_FACILITY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enable reads deletion (requires credentials).
        /// </summary>
        public static string STE_PATROLLER_OPTION_MLPI_ENABLE_DELETION {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_MLPI_ENABLE_DELETION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enable reads modification (requires credentials).
        /// </summary>
        public static string STE_PATROLLER_OPTION_MLPI_ENABLE_MODIFICATION {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_MLPI_ENABLE_MODIFICATION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Alert in case of too many reads.
        /// </summary>
        public static string STE_PATROLLER_OPTION_MLPI_ENABLE_TOO_MANY_READS_POPUP {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_MLPI_ENABLE_TOO_MANY_READS_POPUP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enforcement facilities.
        /// </summary>
        public static string STE_PATROLLER_OPTION_HITS_MLPI {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_HITS_MLPI", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Operation options.
        /// </summary>
        public static string STE_PATROLLER_OPTIONS_OPERATION {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTIONS_OPERATION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to All reads deletion.
        /// </summary>
        public static string STE_TITLE_MLPI_READS_DELETION_PARKINGFACILITY {
            get {
                return ResourceManager.GetString("STE_TITLE_MLPI_READS_DELETION_PARKINGFACILITY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You are about to delete all reads currently captured by enforcement facility {0}. Are you sure you wish to proceed?.
        /// </summary>
        public static string STE_LABEL_MLPI_READS_PARKINGFACILITY_DELETION_CONFIRMATION {
            get {
                return ResourceManager.GetString("STE_LABEL_MLPI_READS_PARKINGFACILITY_DELETION_CONFIRMATION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SharpV {0} software updated successfully..
        /// </summary>
        public static string STE_EVENT_UPDATE_MOBILE_SHARP_SUCCEED {
            get {
                return ResourceManager.GetString("STE_EVENT_UPDATE_MOBILE_SHARP_SUCCEED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed to update SharpV {0} software, an application error occurred. .
        /// </summary>
        public static string STE_EVENT_UPDATE_MOBILE_SHARP_FAIL {
            get {
                return ResourceManager.GetString("STE_EVENT_UPDATE_MOBILE_SHARP_FAIL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Bypass Enforcement is ON. All hits displayed will only be for your reference and SecurityCenter will not be notified of any.
        /// </summary>
        public static string STE_MESSAGE_WARNING_BYPASS_ENFORCEMENT_SET_OFF {
            get {
                return ResourceManager.GetString("STE_MESSAGE_WARNING_BYPASS_ENFORCEMENT_SET_OFF", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Automatically offload evidence to SecurityCenter.
        /// </summary>
        public static string STE_PATROLLER_OPTION_SECURITYCENTER_OFFLOAD_EVENTS {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_SECURITYCENTER_OFFLOAD_EVENTS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up the localized legal information of the About box.
        /// </summary>
        public static string STE_ABOUT_LEGAL_INFO {
            get {
                return ResourceManager.GetString("STE_ABOUT_LEGAL_INFO", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Automatically offload evidence to SecurityCenter.
        /// </summary>
        public static string STE_PATROLLER_OPTION_SECURITYCENTER_HITS_ENFORCED {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_SECURITYCENTER_HITS_ENFORCED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Automatically offload evidence to SecurityCenter (enforcement off).
        /// </summary>
        public static string STE_PATROLLER_OPTION_SECURITYCENTER_HITS_NOT_ENFORCED {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_SECURITYCENTER_HITS_NOT_ENFORCED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Automatically offload evidence to SecurityCenter (rejected hits only).
        /// </summary>
        public static string STE_PATROLLER_OPTION_SECURITYCENTER_HITS_REJECTED {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_SECURITYCENTER_HITS_REJECTED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to All hits and associated reads available for wireless offload to SecurityCenter.
        /// </summary>
        public static string STE_LABEL_HITS_AND_ASSOCIATED_READS {
            get {
                return ResourceManager.GetString("STE_LABEL_HITS_AND_ASSOCIATED_READS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enable text to speech (TTS).
        /// </summary>
        public static string STE_PATROLLER_OPTION_HITS_ENABLE_TEXT_TO_SPEECH {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_HITS_ENABLE_TEXT_TO_SPEECH", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Auto select zone after timeout.
        /// </summary>
        public static string STE_PATROLLER_OPTION_HITS_ENABLE_AUTO_SELECTION {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_HITS_ENABLE_AUTO_SELECTION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enable default zone automatic selection.
        /// </summary>
        public static string STE_PATROLLER_OPTION_HITS_ENABLE_ZONE_AUTO_SELECTION {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_HITS_ENABLE_ZONE_AUTO_SELECTION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Automatic.
        /// </summary>
        public static string STE_LABEL_AUTO_SELECTION {
            get {
                return ResourceManager.GetString("STE_LABEL_AUTO_SELECTION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please choose the zone to enforce.
        /// </summary>
        public static string STE_MESSAGE_CHOOSE_ZONE {
            get {
                return ResourceManager.GetString("STE_MESSAGE_CHOOSE_ZONE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please choose the appropriate permit type..
        /// </summary>
        public static string STE_MESSAGE_CHOOSE_PERMIT {
            get {
                return ResourceManager.GetString("STE_MESSAGE_CHOOSE_PERMIT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Display parking lot pane.
        /// </summary>
        public static string STE_PATROLLER_OPTION_UI_DISPLAY_PARKING_LOT {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_UI_DISPLAY_PARKING_LOT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to TTS voice.
        /// </summary>
        public static string STE_PATROLLER_OPTION_HITS_TEXT_TO_SPEECH_VOICE {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_HITS_TEXT_TO_SPEECH_VOICE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to m.
        /// </summary>
        public static string STE_UNIT_ABREVIATION_METERS {
            get {
                return ResourceManager.GetString("STE_UNIT_ABREVIATION_METERS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to km.
        /// </summary>
        public static string STE_UNIT_ABREVIATION_KILOMETERS {
            get {
                return ResourceManager.GetString("STE_UNIT_ABREVIATION_KILOMETERS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ft.
        /// </summary>
        public static string STE_UNIT_ABREVIATION_FEETS {
            get {
                return ResourceManager.GetString("STE_UNIT_ABREVIATION_FEETS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to mi.
        /// </summary>
        public static string STE_UNIT_ABREVIATION_MILES {
            get {
                return ResourceManager.GetString("STE_UNIT_ABREVIATION_MILES", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to TTS voice.
        /// </summary>
        public static string STE_PATROLLER_OPTION_TTS_VOICE {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_TTS_VOICE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to _.
        /// </summary>
        public static string STE_PATROLLER_TTS_ENTER_ZONE_PROMPT {
            get {
                return ResourceManager.GetString("STE_PATROLLER_TTS_ENTER_ZONE_PROMPT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An error occurred while trying to update the database. Please ensure the SharpV software is up to date and restart the Patroller software..
        /// </summary>
        public static string STE_ERROR_DATABASE_OUTDATED {
            get {
                return ResourceManager.GetString("STE_ERROR_DATABASE_OUTDATED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The current database is more recent than the installed version. Please restart the Patroller software..
        /// </summary>
        public static string STE_ERROR_DATABASE_TOO_RECENT {
            get {
                return ResourceManager.GetString("STE_ERROR_DATABASE_TOO_RECENT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Your database is incompatible with this software version..
        /// </summary>
        public static string STE_ERROR_DATABASE_INCOMPATIBLE {
            get {
                return ResourceManager.GetString("STE_ERROR_DATABASE_INCOMPATIBLE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to N.
        /// </summary>
        public static string STE_LABEL_CARDINAL_ABBR_NORTH {
            get {
                return ResourceManager.GetString("STE_LABEL_CARDINAL_ABBR_NORTH", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to S.
        /// </summary>
        public static string STE_LABEL_CARDINAL_ABBR_SOUTH {
            get {
                return ResourceManager.GetString("STE_LABEL_CARDINAL_ABBR_SOUTH", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to E.
        /// </summary>
        public static string STE_LABEL_CARDINAL_ABBR_EAST {
            get {
                return ResourceManager.GetString("STE_LABEL_CARDINAL_ABBR_EAST", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to W.
        /// </summary>
        public static string STE_LABEL_CARDINAL_ABBR_WEST {
            get {
                return ResourceManager.GetString("STE_LABEL_CARDINAL_ABBR_WEST", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to lat {0}°, long {1}°.
        /// </summary>
        public static string STE_LABEL_DECIMAL_GPS_LOCATION_LAT_LONG {
            get {
                return ResourceManager.GetString("STE_LABEL_DECIMAL_GPS_LOCATION_LAT_LONG", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Configure item.
        /// </summary>
        public static string STE_TOOLTIP_CONFIGURE_ITEM {
            get {
                return ResourceManager.GetString("STE_TOOLTIP_CONFIGURE_ITEM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The portal could not be opened..
        /// </summary>
        public static string STE_MESSAGE_PORTAL_OPENINGFAILED {
            get {
                return ResourceManager.GetString("STE_MESSAGE_PORTAL_OPENINGFAILED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create diagnostic file.
        /// </summary>
        public static string STE_BUTTON_CREATE_DIAG_FILE {
            get {
                return ResourceManager.GetString("STE_BUTTON_CREATE_DIAG_FILE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Succeed to create configuration diagnostic file at:.
        /// </summary>
        public static string STE_MESSAGE_DIAG_FILE_SUCCEEDED {
            get {
                return ResourceManager.GetString("STE_MESSAGE_DIAG_FILE_SUCCEEDED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Partially create configuration diagnostic file at:.
        /// </summary>
        public static string STE_MESSAGE_DIAG_FILE_PARTIALLY_SUCCEEDED {
            get {
                return ResourceManager.GetString("STE_MESSAGE_DIAG_FILE_PARTIALLY_SUCCEEDED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed to create configuration diagnostic file..
        /// </summary>
        public static string STE_MESSAGE_DIAG_FILE_FAILED {
            get {
                return ResourceManager.GetString("STE_MESSAGE_DIAG_FILE_FAILED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create diagnostic file at:.
        /// </summary>
        public static string STE_MESSAGE_DIAG_FILE_LOCATION {
            get {
                return ResourceManager.GetString("STE_MESSAGE_DIAG_FILE_LOCATION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An unexpected error prevented to save the configuration diagnostic file..
        /// </summary>
        public static string STE_MESSAGE_DIAG_FILE_IMPOSSIBLE {
            get {
                return ResourceManager.GetString("STE_MESSAGE_DIAG_FILE_IMPOSSIBLE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The wheel imaging(VehImages.bin) has also been saved.\r\n.
        /// </summary>
        public static string STE_MESSAGE_DIAG_FILE_WHEEL_IMAGING {
            get {
                return ResourceManager.GetString("STE_MESSAGE_DIAG_FILE_WHEEL_IMAGING", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Wheel imaging file location:.
        /// </summary>
        public static string STE_MESSAGE_DIAG_FILE_WHEEL_IMAGING_LOCATION {
            get {
                return ResourceManager.GetString("STE_MESSAGE_DIAG_FILE_WHEEL_IMAGING_LOCATION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Server.
        /// </summary>
        public static string STE_LABEL_SERVER {
            get {
                return ResourceManager.GetString("STE_LABEL_SERVER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Use Windows authentication.
        /// </summary>
        public static string STE_LABEL_WINDOWS_AUTHENTICATION {
            get {
                return ResourceManager.GetString("STE_LABEL_WINDOWS_AUTHENTICATION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User ID.
        /// </summary>
        public static string STE_LABEL_USER_ID {
            get {
                return ResourceManager.GetString("STE_LABEL_USER_ID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Port number set to {0}.{1}This port number is used when the Auto-detect NavBox option above is not enabled..
        /// </summary>
        public static string STE_MESSAGE_NAVBOX_PORT_SET {
            get {
                return ResourceManager.GetString("STE_MESSAGE_NAVBOX_PORT_SET", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Navigator&apos;s GPS port number was detected as {0}.{1}Enable the option above to use this port for positioning..
        /// </summary>
        public static string STE_MESSAGE_NAVBOX_GPS_PORT_INFO {
            get {
                return ResourceManager.GetString("STE_MESSAGE_NAVBOX_GPS_PORT_INFO", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Navigator&apos;s GPS port number was not detected..
        /// </summary>
        public static string STE_MESSAGE_NAVBOX_GPS_NOT_FOUND {
            get {
                return ResourceManager.GetString("STE_MESSAGE_NAVBOX_GPS_NOT_FOUND", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Navigator&apos;s port number was not detected..
        /// </summary>
        public static string STE_MESSAGE_NAVBOX_PORT_NOT_FOUND {
            get {
                return ResourceManager.GetString("STE_MESSAGE_NAVBOX_PORT_NOT_FOUND", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to If the Navigator antenna is already powered from the NavBox, uncheck the &quot;Automatically open NavBox power source&quot; from the Advanced settings menu..
        /// </summary>
        public static string STE_MESSAGE_NAVBOX_INSTRUCTIONS {
            get {
                return ResourceManager.GetString("STE_MESSAGE_NAVBOX_INSTRUCTIONS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Auto-detect NavBox.
        /// </summary>
        public static string STE_PATROLLER_OPTION_AUTODETECT_NAVBOX {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_AUTODETECT_NAVBOX", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Test connection.
        /// </summary>
        public static string STE_BUTTON_TEST_CONNECTION {
            get {
                return ResourceManager.GetString("STE_BUTTON_TEST_CONNECTION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The connection to the database server failed.\n\nLantedor™ SharpTool might not function properly without a valid database connection..
        /// </summary>
        public static string STE_MESSAGE_CONNECTION_FAILED {
            get {
                return ResourceManager.GetString("STE_MESSAGE_CONNECTION_FAILED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The database server connection test succeeded..
        /// </summary>
        public static string STE_MESSAGE_CONNECTION_SUCCEEDED {
            get {
                return ResourceManager.GetString("STE_MESSAGE_CONNECTION_SUCCEEDED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SQL Server Error..
        /// </summary>
        public static string STE_MESSAGE_SQL_SERVER_ERROR {
            get {
                return ResourceManager.GetString("STE_MESSAGE_SQL_SERVER_ERROR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Hotlists.
        /// </summary>
        public static string STE_LABEL_HOTLISTS {
            get {
                return ResourceManager.GetString("STE_LABEL_HOTLISTS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Detected USB Devices.
        /// </summary>
        public static string STE_LABEL_DETECTED_USB_DEVICES {
            get {
                return ResourceManager.GetString("STE_LABEL_DETECTED_USB_DEVICES", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Completed.
        /// </summary>
        public static string STE_LABEL_DOWNLOAD_STATUS_COMPLETED {
            get {
                return ResourceManager.GetString("STE_LABEL_DOWNLOAD_STATUS_COMPLETED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error while downloading VIRP.
        /// </summary>
        public static string STE_LABEL_DOWNLOAD_STATUS_ERROR {
            get {
                return ResourceManager.GetString("STE_LABEL_DOWNLOAD_STATUS_ERROR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Advanced GPS settings.
        /// </summary>
        public static string STE_PATROLLER_OPTION_POSITIONING_GPS_ADVANCED_SETTINGS {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_POSITIONING_GPS_ADVANCED_SETTINGS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Analytics.
        /// </summary>
        public static string STE_TITLE_ANALYTICS {
            get {
                return ResourceManager.GetString("STE_TITLE_ANALYTICS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select a device:.
        /// </summary>
        public static string STE_LABEL_SELECT_DEVICE {
            get {
                return ResourceManager.GetString("STE_LABEL_SELECT_DEVICE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Available analytics:.
        /// </summary>
        public static string STE_LABEL_IGNORED_ANALYTICS_FIELDS {
            get {
                return ResourceManager.GetString("STE_LABEL_IGNORED_ANALYTICS_FIELDS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Displayed analytics:.
        /// </summary>
        public static string STE_LABEL_DISPLAYED_ANALYTICS_FIELDS {
            get {
                return ResourceManager.GetString("STE_LABEL_DISPLAYED_ANALYTICS_FIELDS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add analytic field.
        /// </summary>
        public static string STE_TITLE_ADD_ANALYTIC_FIELD {
            get {
                return ResourceManager.GetString("STE_TITLE_ADD_ANALYTIC_FIELD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Remove the selected fields.
        /// </summary>
        public static string STE_TOOLTIP_ANALYTICS_REMOVE_SELECTED_FIELDS {
            get {
                return ResourceManager.GetString("STE_TOOLTIP_ANALYTICS_REMOVE_SELECTED_FIELDS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add the selected fields.
        /// </summary>
        public static string STE_TOOLTIP_ANALYTICS_ADD_SELECTED_FIELDS {
            get {
                return ResourceManager.GetString("STE_TOOLTIP_ANALYTICS_ADD_SELECTED_FIELDS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add a new field.
        /// </summary>
        public static string STE_TOOLTIP_ANALYTICS_ADD_NEW_FIELDS {
            get {
                return ResourceManager.GetString("STE_TOOLTIP_ANALYTICS_ADD_NEW_FIELDS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The QualaZo™ module for Security Desk has not offloaded all reads and the SharpV local drive is near full capacity.\nTo operate adequately, please open emergency port (if none, retrieve SharpV) and execute the batch file located at root «C:\».
        /// </summary>
        public static string STE_ERROR_DATABASE_FULL {
            get {
                return ResourceManager.GetString("STE_ERROR_DATABASE_FULL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Database full, emergency operation..
        /// </summary>
        public static string STE_ERROR_DATABASE_FULL_INFO {
            get {
                return ResourceManager.GetString("STE_ERROR_DATABASE_FULL_INFO", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Radius (in m) for searching hit expiry for same position.
        /// </summary>
        public static string STE_PATROLLER_OPTION_HITS_SAME_POSITION_RADIUS {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_HITS_SAME_POSITION_RADIUS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SharpV is no longer supported on this machine.
        /// </summary>
        public static string STE_ERROR_SOFTWARE_LIMITATION {
            get {
                return ResourceManager.GetString("STE_ERROR_SOFTWARE_LIMITATION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to We can&apos;t start the Overtime Control feature: There are more than one SharpV licensed and we can&apos;t monitor all of them. Please disable the Overtime Control and restart the software..
        /// </summary>
        public static string STE_ERROR_OVERTIME_TOO_MANY_SHARPS {
            get {
                return ResourceManager.GetString("STE_ERROR_OVERTIME_TOO_MANY_SHARPS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Import Settings.
        /// </summary>
        public static string STE_BUTTON_SETTINGS_IMPORT {
            get {
                return ResourceManager.GetString("STE_BUTTON_SETTINGS_IMPORT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Export Settings.
        /// </summary>
        public static string STE_BUTTON_SETTINGS_EXPORT {
            get {
                return ResourceManager.GetString("STE_BUTTON_SETTINGS_EXPORT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Import settings.
        /// </summary>
        public static string STE_LABEL_SETTINGS_IMPORT {
            get {
                return ResourceManager.GetString("STE_LABEL_SETTINGS_IMPORT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Export settings.
        /// </summary>
        public static string STE_LABEL_SETTINGS_EXPORT {
            get {
                return ResourceManager.GetString("STE_LABEL_SETTINGS_EXPORT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Creating diagnostic file..
        /// </summary>
        public static string STE_MESSAGE_DIAG_FILE_CREATING {
            get {
                return ResourceManager.GetString("STE_MESSAGE_DIAG_FILE_CREATING", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Successfully exported the QualaZo™ settings file to:.
        /// </summary>
        public static string STE_MESSAGE_SETTINGS_FILE_SUCCEEDED {
            get {
                return ResourceManager.GetString("STE_MESSAGE_SETTINGS_FILE_SUCCEEDED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An unexpected error prevented exporting the QualaZo™ settings file..
        /// </summary>
        public static string STE_MESSAGE_SETTINGS_FILE_FAILED {
            get {
                return ResourceManager.GetString("STE_MESSAGE_SETTINGS_FILE_FAILED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Successfully exported &apos;{0}&apos;, however the following items were not exported:.
        /// </summary>
        public static string STE_MESSAGE_SETTINGS_FILE_PARTIALLY_SUCCEEDED {
            get {
                return ResourceManager.GetString("STE_MESSAGE_SETTINGS_FILE_PARTIALLY_SUCCEEDED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Exporting the QualaZo™ settings file to:.
        /// </summary>
        public static string STE_MESSAGE_SETTINGS_FILE_LOCATION {
            get {
                return ResourceManager.GetString("STE_MESSAGE_SETTINGS_FILE_LOCATION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An unexpected error prevented exporting the QualaZo™ settings file..
        /// </summary>
        public static string STE_MESSAGE_SETTINGS_FILE_IMPOSSIBLE {
            get {
                return ResourceManager.GetString("STE_MESSAGE_SETTINGS_FILE_IMPOSSIBLE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Exporting the QualaZo™ settings file..
        /// </summary>
        public static string STE_MESSAGE_SETTINGS_FILE_EXPORTING {
            get {
                return ResourceManager.GetString("STE_MESSAGE_SETTINGS_FILE_EXPORTING", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot import settings, unexpected error..
        /// </summary>
        public static string STE_MESSAGE_SETTINGS_IMPORT_ERROR {
            get {
                return ResourceManager.GetString("STE_MESSAGE_SETTINGS_IMPORT_ERROR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Your settings were successfully imported..
        /// </summary>
        public static string STE_MESSAGE_SETTINGS_IMPORT_FILE_SUCCEEDED {
            get {
                return ResourceManager.GetString("STE_MESSAGE_SETTINGS_IMPORT_FILE_SUCCEEDED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please install and run SharpV once before importing settings.
        ///Using settings from another machine without running SharpV on it once will produce unexpected issues..
        /// </summary>
        public static string STE_MESSAGE_SETTINGS_IMPORT_WARNING {
            get {
                return ResourceManager.GetString("STE_MESSAGE_SETTINGS_IMPORT_WARNING", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The file you selected does not correspond to a valid QualaZo™ settings file. Please select another settings file and retry..
        /// </summary>
        public static string STE_MESSAGE_SETTINGS_IMPORT_FILE_INVALID {
            get {
                return ResourceManager.GetString("STE_MESSAGE_SETTINGS_IMPORT_FILE_INVALID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please shut down Patroller™ application before performing a settings import..
        /// </summary>
        public static string STE_MESSAGE_SETTINGS_IMPORT_SHUTDOWN_PATROLLER {
            get {
                return ResourceManager.GetString("STE_MESSAGE_SETTINGS_IMPORT_SHUTDOWN_PATROLLER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please shut down Patroller Config Tool application before performing a settings import..
        /// </summary>
        public static string STE_MESSAGE_SETTINGS_IMPORT_SHUTDOWN_PCT {
            get {
                return ResourceManager.GetString("STE_MESSAGE_SETTINGS_IMPORT_SHUTDOWN_PCT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Settings import was aborted. Settings were successfully restored to their original state..
        /// </summary>
        public static string STE_MESSAGE_SETTINGS_IMPORT_ERROR_RESTORE_OK {
            get {
                return ResourceManager.GetString("STE_MESSAGE_SETTINGS_IMPORT_ERROR_RESTORE_OK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Settings import was aborted and then restoration to the original state was inconclusive. Please verify the settings and retry..
        /// </summary>
        public static string STE_MESSAGE_SETTINGS_IMPORT_ERROR_RESTORE_FAILED {
            get {
                return ResourceManager.GetString("STE_MESSAGE_SETTINGS_IMPORT_ERROR_RESTORE_FAILED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A current settings backup was created at:.
        /// </summary>
        public static string STE_MESSAGE_SETTINGS_BACKUP_FILE_LOCATION {
            get {
                return ResourceManager.GetString("STE_MESSAGE_SETTINGS_BACKUP_FILE_LOCATION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot export settings, unexpected error..
        /// </summary>
        public static string STE_MESSAGE_SETTINGS_EXPORT_ERROR {
            get {
                return ResourceManager.GetString("STE_MESSAGE_SETTINGS_EXPORT_ERROR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Importing the QualaZo™ settings file..
        /// </summary>
        public static string STE_MESSAGE_SETTINGS_FILE_IMPORTING {
            get {
                return ResourceManager.GetString("STE_MESSAGE_SETTINGS_FILE_IMPORTING", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please select the QualaZo™ settings file you wish to import..
        /// </summary>
        public static string STE_TITLE_SETTINGS_IMPORT_FILE_SELECT {
            get {
                return ResourceManager.GetString("STE_TITLE_SETTINGS_IMPORT_FILE_SELECT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to QualaZo™ Import Settings.
        /// </summary>
        public static string STE_TITLE_SETTINGS_IMPORT_FILE_INVALID {
            get {
                return ResourceManager.GetString("STE_TITLE_SETTINGS_IMPORT_FILE_INVALID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to As you chose to change Patroller running process privileges, we need to shutdown Patroller and restart it as administrator..
        /// </summary>
        public static string STE_CHANGE_TIME_RIGHTS_STEPS {
            get {
                return ResourceManager.GetString("STE_CHANGE_TIME_RIGHTS_STEPS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to One of requirement is not fulfiled.
        /// Please check if the permission for C:\Program files into Control Panel \ Programs \ Programs and Features.
        /// Please ask for adminitrative rights..
        /// </summary>
        public static string STE_PREREQUISITESCHECK_TIME_RIGHTS_ERROR {
            get {
                return ResourceManager.GetString("STE_PREREQUISITESCHECK_TIME_RIGHTS_ERROR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to One of requirement is not fulfiled.
        ///Please check if the permission for C:\Program files into Control Panel \ Programs \ Programs and Features..
        /// </summary>
        public static string STE_PREREQUISITESCHECK_UNKOWN_ERROR {
            get {
                return ResourceManager.GetString("STE_PREREQUISITESCHECK_UNKOWN_ERROR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An error occurs during check requirement: maybe SharpV has not been successfully installed into C:\Program files ?.
        /// </summary>
        public static string STE_PREREQUISITESCHECK_TIME_RIGHTS_UNKONW_ERROR {
            get {
                return ResourceManager.GetString("STE_PREREQUISITESCHECK_TIME_RIGHTS_UNKONW_ERROR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Preferred LTO zone.
        /// </summary>
        public static string STE_PATROLLER_OPTION_PREFERRED_LTO_ZONE {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_PREFERRED_LTO_ZONE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Persist LTO reads after wireless offload.
        /// </summary>
        public static string STE_PATROLLER_OPTION_LTO_READS_PERSIST_AFTER_OFFLOAD {
            get {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_LTO_READS_PERSIST_AFTER_OFFLOAD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Dropping QualaZo™ database..
        /// </summary>
        public static string STE_ERROR_DROPPING_DATABASE {
            get {
                return ResourceManager.GetString("STE_ERROR_DROPPING_DATABASE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unit positions.
        /// </summary>
        public static string STE_LABEL_UNIT_POSITIONS {
            get {
                return ResourceManager.GetString("STE_LABEL_UNIT_POSITIONS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Grouping between identical results:.
        /// </summary>
        public static string STE_LABEL_IDENTICAL_ITEMS_TAG {
            get {
                return ResourceManager.GetString("STE_LABEL_IDENTICAL_ITEMS_TAG", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No match found in SecurityCenter Permit Management.
        /// </summary>
        public static string STE_MESSAGE_PERMITHIT_NOMATCH {
            get {
                return ResourceManager.GetString("STE_MESSAGE_PERMITHIT_NOMATCH", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Possible misreads detected: {0} out of {1} characters are similar..
        /// </summary>
        public static string STE_MESSAGE_PERMITHIT_POSSIBLE_MATCH {
            get {
                return ResourceManager.GetString("STE_MESSAGE_PERMITHIT_POSSIBLE_MATCH", resourceCulture);
            }
        }
    }
}
