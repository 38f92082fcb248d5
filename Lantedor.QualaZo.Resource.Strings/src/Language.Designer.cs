namespace Lantedor.QualaZo.Resource.Strings
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Language.resx.tt", "1.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public partial class Language
    {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;
    
        internal Language()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if ((resourceMan == null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Lantedor.QualaZo.Resource.Strings.Language", typeof(Language).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        public static string STE_ADMINTOOL_DATABASE
        {
            get
            {
                return ResourceManager.GetString("STE_ADMINTOOL_DATABASE", resourceCulture);
            }
        }

        public static string STE_BUTTON_ADD
        {
            get
            {
                return ResourceManager.GetString("STE_BUTTON_ADD", resourceCulture);
            }
        }

        public static string STE_BUTTON_APPLY
        {
            get
            {
                return ResourceManager.GetString("STE_BUTTON_APPLY", resourceCulture);
            }
        }

        public static string STE_BUTTON_CANCEL
        {
            get
            {
                return ResourceManager.GetString("STE_BUTTON_CANCEL", resourceCulture);
            }
        }

        public static string STE_BUTTON_OK
        {
            get
            {
                return ResourceManager.GetString("STE_BUTTON_OK", resourceCulture);
            }
        }

        public static string STE_BUTTON_SEARCH
        {
            get
            {
                return ResourceManager.GetString("STE_BUTTON_SEARCH", resourceCulture);
            }
        }

        public static string STE_BUTTON_TOOLTIP_EDIT
        {
            get
            {
                return ResourceManager.GetString("STE_BUTTON_TOOLTIP_EDIT", resourceCulture);
            }
        }

        public static string STE_LABEL_BAUDRATE
        {
            get
            {
                return ResourceManager.GetString("STE_LABEL_BAUDRATE", resourceCulture);
            }
        }

        public static string STE_LABEL_OF
        {
            get
            {
                return ResourceManager.GetString("STE_LABEL_OF", resourceCulture);
            }
        }

        public static string STE_LABEL_PASSWORD
        {
            get
            {
                return ResourceManager.GetString("STE_LABEL_PASSWORD", resourceCulture);
            }
        }

        public static string STE_LABEL_TREEVIEW_DISPLAYCATEGORY
        {
            get
            {
                return ResourceManager.GetString("STE_LABEL_TREEVIEW_DISPLAYCATEGORY", resourceCulture);
            }
        }

        public static string STE_LABEL_USERNAME
        {
            get
            {
                return ResourceManager.GetString("STE_LABEL_USERNAME", resourceCulture);
            }
        }

        public static string STE_MENU_HELP_ABOUT
        {
            get
            {
                return ResourceManager.GetString("STE_MENU_HELP_ABOUT", resourceCulture);
            }
        }

        public static string STE_MENU_SYSTEM_EXIT
        {
            get
            {
                return ResourceManager.GetString("STE_MENU_SYSTEM_EXIT", resourceCulture);
            }
        }

        public static string STE_MSGBOX_BODY_SAVEMODIFIEDCONFIG
        {
            get
            {
                return ResourceManager.GetString("STE_MSGBOX_BODY_SAVEMODIFIEDCONFIG", resourceCulture);
            }
        }

        public static string STE_TITLE_ERROR
        {
            get
            {
                return ResourceManager.GetString("STE_TITLE_ERROR", resourceCulture);
            }
        }

        public static string STE_TITLE_WARNING
        {
            get
            {
                return ResourceManager.GetString("STE_TITLE_WARNING", resourceCulture);
            }
        }

        public static string STE_LABEL_CONFIRM_PASSWORD
        {
            get
            {
                return ResourceManager.GetString("STE_LABEL_CONFIRM_PASSWORD", resourceCulture);
            }
        }

        public static string STE_LABEL_NEW_PASSWORD
        {
            get
            {
                return ResourceManager.GetString("STE_LABEL_NEW_PASSWORD", resourceCulture);
            }
        }

        public static string STE_TITLE_PASSWORD_MODIFICATION
        {
            get
            {
                return ResourceManager.GetString("STE_TITLE_PASSWORD_MODIFICATION", resourceCulture);
            }
        }

        public static string STE_LABEL_NOTSPECIFIED
        {
            get
            {
                return ResourceManager.GetString("STE_LABEL_NOTSPECIFIED", resourceCulture);
            }
        }

        public static string STE_BUTTON_NO
        {
            get
            {
                return ResourceManager.GetString("STE_BUTTON_NO", resourceCulture);
            }
        }

        public static string STE_BUTTON_YES
        {
            get
            {
                return ResourceManager.GetString("STE_BUTTON_YES", resourceCulture);
            }
        }

        public static string STE_BUTTON_RESET
        {
            get
            {
                return ResourceManager.GetString("STE_BUTTON_RESET", resourceCulture);
            }
        }

        public static string STE_LABEL_PORT
        {
            get
            {
                return ResourceManager.GetString("STE_LABEL_PORT", resourceCulture);
            }
        }

        public static string STE_LABEL_EXIT
        {
            get
            {
                return ResourceManager.GetString("STE_LABEL_EXIT", resourceCulture);
            }
        }

        public static string STE_ACTION_NONE
        {
            get
            {
                return ResourceManager.GetString("STE_ACTION_NONE", resourceCulture);
            }
        }

        public static string STE_LABEL_STATE
        {
            get
            {
                return ResourceManager.GetString("STE_LABEL_STATE", resourceCulture);
            }
        }

        public static string STE_LABEL_CAMERA
        {
            get
            {
                return ResourceManager.GetString("STE_LABEL_CAMERA", resourceCulture);
            }
        }

        public static string STE_LABEL_FILE_VERSIONS
        {
            get
            {
                return ResourceManager.GetString("STE_LABEL_FILE_VERSIONS", resourceCulture);
            }
        }

        public static string STE_LABEL_STATUS
        {
            get
            {
                return ResourceManager.GetString("STE_LABEL_STATUS", resourceCulture);
            }
        }

        public static string STE_LABEL_CONNECTING
        {
            get
            {
                return ResourceManager.GetString("STE_LABEL_CONNECTING", resourceCulture);
            }
        }

        public static string STE_LABEL_FAILED
        {
            get
            {
                return ResourceManager.GetString("STE_LABEL_FAILED", resourceCulture);
            }
        }

        public static string STE_LABEL_SUCCEEDED
        {
            get
            {
                return ResourceManager.GetString("STE_LABEL_SUCCEEDED", resourceCulture);
            }
        }

        public static string STE_LABEL_NONE
        {
            get
            {
                return ResourceManager.GetString("STE_LABEL_NONE", resourceCulture);
            }
        }

        public static string STE_LABEL_TYPE
        {
            get
            {
                return ResourceManager.GetString("STE_LABEL_TYPE", resourceCulture);
            }
        }

        public static string STE_LABEL_LOADING_ELLIPSIS
        {
            get
            {
                return ResourceManager.GetString("STE_LABEL_LOADING_ELLIPSIS", resourceCulture);
            }
        }

        public static string STE_LABEL_HOURS
        {
            get
            {
                return ResourceManager.GetString("STE_LABEL_HOURS", resourceCulture);
            }
        }

        public static string STE_LABEL_REPORTHEADER_TIMESTAMP
        {
            get
            {
                return ResourceManager.GetString("STE_LABEL_REPORTHEADER_TIMESTAMP", resourceCulture);
            }
        }

        public static string STE_LABEL_ALL
        {
            get
            {
                return ResourceManager.GetString("STE_LABEL_ALL", resourceCulture);
            }
        }

        public static string STE_LABEL_BACKUP
        {
            get
            {
                return ResourceManager.GetString("STE_LABEL_BACKUP", resourceCulture);
            }
        }

        public static string STE_LABEL_COUNT
        {
            get
            {
                return ResourceManager.GetString("STE_LABEL_COUNT", resourceCulture);
            }
        }

        public static string STE_LABEL_QUERYING
        {
            get
            {
                return ResourceManager.GetString("STE_LABEL_QUERYING", resourceCulture);
            }
        }

        public static string STE_TOOLTIP_COMMIT
        {
            get
            {
                return ResourceManager.GetString("STE_TOOLTIP_COMMIT", resourceCulture);
            }
        }

        public static string STE_TOOLTIP_ROLLBACK
        {
            get
            {
                return ResourceManager.GetString("STE_TOOLTIP_ROLLBACK", resourceCulture);
            }
        }

        public static string STE_TOOLTIP_INSERT_ITEM
        {
            get
            {
                return ResourceManager.GetString("STE_TOOLTIP_INSERT_ITEM", resourceCulture);
            }
        }

        public static string STE_TOOLTIP_REMOVE_ITEM
        {
            get
            {
                return ResourceManager.GetString("STE_TOOLTIP_REMOVE_ITEM", resourceCulture);
            }
        }

        public static string STE_TOOLTIP_EDIT_ITEM
        {
            get
            {
                return ResourceManager.GetString("STE_TOOLTIP_EDIT_ITEM", resourceCulture);
            }
        }

        public static string STE_TOOLTIP_START_DISCOVERY
        {
            get
            {
                return ResourceManager.GetString("STE_TOOLTIP_START_DISCOVERY", resourceCulture);
            }
        }

        public static string STE_LABEL_COMPLETED
        {
            get
            {
                return ResourceManager.GetString("STE_LABEL_COMPLETED", resourceCulture);
            }
        }

        public static string STE_LABEL_VERSION
        {
            get
            {
                return ResourceManager.GetString("STE_LABEL_VERSION", resourceCulture);
            }
        }

        public static string STE_LABEL_GENERAL
        {
            get
            {
                return ResourceManager.GetString("STE_LABEL_GENERAL", resourceCulture);
            }
        }

        public static string STE_MENU_SYSTEM_CHANGEPASSWORD
        {
            get
            {
                return ResourceManager.GetString("STE_MENU_SYSTEM_CHANGEPASSWORD", resourceCulture);
            }
        }

        public static string STE_LABEL_OLD_PASSWORD
        {
            get
            {
                return ResourceManager.GetString("STE_LABEL_OLD_PASSWORD", resourceCulture);
            }
        }

        public static string STE_LABEL_EXPANDO_ENTITYNAME_UC_CAMERAS
        {
            get
            {
                return ResourceManager.GetString("STE_LABEL_EXPANDO_ENTITYNAME_UC_CAMERAS", resourceCulture);
            }
        }

        public static string STE_LABEL_FILENAME
        {
            get
            {
                return ResourceManager.GetString("STE_LABEL_FILENAME", resourceCulture);
            }
        }

        public static string STE_LABEL_EDIT
        {
            get
            {
                return ResourceManager.GetString("STE_LABEL_EDIT", resourceCulture);
            }
        }

        public static string STE_LABEL_PENDING
        {
            get
            {
                return ResourceManager.GetString("STE_LABEL_PENDING", resourceCulture);
            }
        }

        public static string STE_LABEL_CANCELLED
        {
            get
            {
                return ResourceManager.GetString("STE_LABEL_CANCELLED", resourceCulture);
            }
        }

        public static string STE_LABEL_IN_PROGRESS
        {
            get
            {
                return ResourceManager.GetString("STE_LABEL_IN_PROGRESS", resourceCulture);
            }
        }

        public static string STE_ERROR_CANNOTCHANGEPASSWORD
        {
            get
            {
                return ResourceManager.GetString("STE_ERROR_CANNOTCHANGEPASSWORD", resourceCulture);
            }
        }

        public static string STE_LABEL_SYNCHRONIZENOW
        {
            get
            {
                return ResourceManager.GetString("STE_LABEL_SYNCHRONIZENOW", resourceCulture);
            }
        }

        public static string STE_LABEL_QUIT
        {
            get
            {
                return ResourceManager.GetString("STE_LABEL_QUIT", resourceCulture);
            }
        }

        public static string STE_LABEL_CLEAR
        {
            get
            {
                return ResourceManager.GetString("STE_LABEL_CLEAR", resourceCulture);
            }
        }

        public static string STE_LABEL_YES
        {
            get
            {
                return ResourceManager.GetString("STE_LABEL_YES", resourceCulture);
            }
        }

        public static string STE_LABEL_NO
        {
            get
            {
                return ResourceManager.GetString("STE_LABEL_NO", resourceCulture);
            }
        }

        public static string STE_LABEL_STARTED
        {
            get
            {
                return ResourceManager.GetString("STE_LABEL_STARTED", resourceCulture);
            }
        }

        public static string STE_LABEL_MAP
        {
            get
            {
                return ResourceManager.GetString("STE_LABEL_MAP", resourceCulture);
            }
        }

        public static string STE_FIELD_UNITNAME
        {
            get
            {
                return ResourceManager.GetString("STE_FIELD_UNITNAME", resourceCulture);
            }
        }

        public static string STE_BUTTON_START
        {
            get
            {
                return ResourceManager.GetString("STE_BUTTON_START", resourceCulture);
            }
        }

        public static string STE_LABEL_PREVIOUS
        {
            get
            {
                return ResourceManager.GetString("STE_LABEL_PREVIOUS", resourceCulture);
            }
        }

        public static string STE_LABEL_NEXT
        {
            get
            {
                return ResourceManager.GetString("STE_LABEL_NEXT", resourceCulture);
            }
        }

        public static string STE_LABEL_CANCEL
        {
            get
            {
                return ResourceManager.GetString("STE_LABEL_CANCEL", resourceCulture);
            }
        }

        public static string STE_WEEKDAY_MONDAY
        {
            get
            {
                return ResourceManager.GetString("STE_WEEKDAY_MONDAY", resourceCulture);
            }
        }

        public static string STE_WEEKDAY_TUESDAY
        {
            get
            {
                return ResourceManager.GetString("STE_WEEKDAY_TUESDAY", resourceCulture);
            }
        }

        public static string STE_WEEKDAY_WEDNESDAY
        {
            get
            {
                return ResourceManager.GetString("STE_WEEKDAY_WEDNESDAY", resourceCulture);
            }
        }

        public static string STE_WEEKDAY_THURSDAY
        {
            get
            {
                return ResourceManager.GetString("STE_WEEKDAY_THURSDAY", resourceCulture);
            }
        }

        public static string STE_WEEKDAY_FRIDAY
        {
            get
            {
                return ResourceManager.GetString("STE_WEEKDAY_FRIDAY", resourceCulture);
            }
        }

        public static string STE_WEEKDAY_SATURDAY
        {
            get
            {
                return ResourceManager.GetString("STE_WEEKDAY_SATURDAY", resourceCulture);
            }
        }

        public static string STE_WEEKDAY_SUNDAY
        {
            get
            {
                return ResourceManager.GetString("STE_WEEKDAY_SUNDAY", resourceCulture);
            }
        }

        public static string STE_LABEL_DATETIME
        {
            get
            {
                return ResourceManager.GetString("STE_LABEL_DATETIME", resourceCulture);
            }
        }

        public static string STE_LABEL_UPDATE
        {
            get
            {
                return ResourceManager.GetString("STE_LABEL_UPDATE", resourceCulture);
            }
        }

        public static string STE_BUTTON_SAVE
        {
            get
            {
                return ResourceManager.GetString("STE_BUTTON_SAVE", resourceCulture);
            }
        }

        public static string STE_LABEL_LEFT
        {
            get
            {
                return ResourceManager.GetString("STE_LABEL_LEFT", resourceCulture);
            }
        }

        public static string STE_LABEL_RIGHT
        {
            get
            {
                return ResourceManager.GetString("STE_LABEL_RIGHT", resourceCulture);
            }
        }

        public static string STE_LABEL_OK
        {
            get
            {
                return ResourceManager.GetString("STE_LABEL_OK", resourceCulture);
            }
        }

        public static string STE_BROWSER_TEXT_HINT
        {
            get
            {
                return ResourceManager.GetString("STE_BROWSER_TEXT_HINT", resourceCulture);
            }
        }

        public static string STE_BROWSER_CLEAR_FILTER
        {
            get
            {
                return ResourceManager.GetString("STE_BROWSER_CLEAR_FILTER", resourceCulture);
            }
        }

        public static string STE_LABEL_NEVER
        {
            get
            {
                return ResourceManager.GetString("STE_LABEL_NEVER", resourceCulture);
            }
        }

        public static string STE_LABEL_SAVE
        {
            get
            {
                return ResourceManager.GetString("STE_LABEL_SAVE", resourceCulture);
            }
        }

        public static string STE_ERROR_REQUIREDFIELDEMPTY
        {
            get
            {
                return ResourceManager.GetString("STE_ERROR_REQUIREDFIELDEMPTY", resourceCulture);
            }
        }

        public static string STE_BUTTON_DONTSAVE
        {
            get
            {
                return ResourceManager.GetString("STE_BUTTON_DONTSAVE", resourceCulture);
            }
        }

        public static string STE_BUTTON_DONTAPPLY
        {
            get
            {
                return ResourceManager.GetString("STE_BUTTON_DONTAPPLY", resourceCulture);
            }
        }

        public static string STE_BUTTON_CONTINUE
        {
            get
            {
                return ResourceManager.GetString("STE_BUTTON_CONTINUE", resourceCulture);
            }
        }

        public static string STE_LABEL_WARNING
        {
            get
            {
                return ResourceManager.GetString("STE_LABEL_WARNING", resourceCulture);
            }
        }

        public static string STE_DELIMITER_ELLIPSIS
        {
            get
            {
                return ResourceManager.GetString("STE_DELIMITER_ELLIPSIS", resourceCulture);
            }
        }

        public static string STE_BUTTON_DELETE
        {
            get
            {
                return ResourceManager.GetString("STE_BUTTON_DELETE", resourceCulture);
            }
        }

        public static string STE_LABEL_WIDTH
        {
            get
            {
                return ResourceManager.GetString("STE_LABEL_WIDTH", resourceCulture);
            }
        }

        public static string STE_LABEL_PATH
        {
            get
            {
                return ResourceManager.GetString("STE_LABEL_PATH", resourceCulture);
            }
        }

        public static string STE_LABEL_NOT_STARTED
        {
            get
            {
                return ResourceManager.GetString("STE_LABEL_NOT_STARTED", resourceCulture);
            }
        }

        public static string STE_CONVERSION_STATUS_INPROGRESS
        {
            get
            {
                return ResourceManager.GetString("STE_CONVERSION_STATUS_INPROGRESS", resourceCulture);
            }
        }

        public static string STE_LABEL_MINUTES
        {
            get
            {
                return ResourceManager.GetString("STE_LABEL_MINUTES", resourceCulture);
            }
        }

        public static string STE_LABEL_SECONDS
        {
            get
            {
                return ResourceManager.GetString("STE_LABEL_SECONDS", resourceCulture);
            }
        }

        public static string STE_LABEL_OPTIONS
        {
            get
            {
                return ResourceManager.GetString("STE_LABEL_OPTIONS", resourceCulture);
            }
        }

        public static string STE_LABEL_HEIGHT
        {
            get
            {
                return ResourceManager.GetString("STE_LABEL_HEIGHT", resourceCulture);
            }
        }

        public static string STE_MENU_LOGON
        {
            get
            {
                return ResourceManager.GetString("STE_MENU_LOGON", resourceCulture);
            }
        }

        public static string STE_ENTITY_TYPE_NAME_AUTOPATROLLER
        {
            get
            {
                return ResourceManager.GetString("STE_ENTITY_TYPE_NAME_AUTOPATROLLER", resourceCulture);
            }
        }

        public static string STE_LABEL_HOTLIST
        {
            get
            {
                return ResourceManager.GetString("STE_LABEL_HOTLIST", resourceCulture);
            }
        }

        public static string STE_LABEL_OFFLOAD
        {
            get
            {
                return ResourceManager.GetString("STE_LABEL_OFFLOAD", resourceCulture);
            }
        }

        public static string STE_LABEL_ZONES
        {
            get
            {
                return ResourceManager.GetString("STE_LABEL_ZONES", resourceCulture);
            }
        }

        public static string STE_LABEL_OVERTIME
        {
            get
            {
                return ResourceManager.GetString("STE_LABEL_OVERTIME", resourceCulture);
            }
        }

        public static string STE_LABEL_PERMIT
        {
            get
            {
                return ResourceManager.GetString("STE_LABEL_PERMIT", resourceCulture);
            }
        }

        public static string STE_LABEL_SHAREDPERMIT
        {
            get
            {
                return ResourceManager.GetString("STE_LABEL_SHAREDPERMIT", resourceCulture);
            }
        }

        public static string STE_PATROLLERTYPE_LEGACY
        {
            get
            {
                return ResourceManager.GetString("STE_PATROLLERTYPE_LEGACY", resourceCulture);
            }
        }

        public static string STE_PATROLLERTYPE_SUPPORTS_MAPINFO
        {
            get
            {
                return ResourceManager.GetString("STE_PATROLLERTYPE_SUPPORTS_MAPINFO", resourceCulture);
            }
        }

        public static string STE_PATROLLERTYPE_LAW_ENFORCEMENT
        {
            get
            {
                return ResourceManager.GetString("STE_PATROLLERTYPE_LAW_ENFORCEMENT", resourceCulture);
            }
        }

        public static string STE_PATROLLERTYPE_CITY_PARKING_ENFORCEMENT
        {
            get
            {
                return ResourceManager.GetString("STE_PATROLLERTYPE_CITY_PARKING_ENFORCEMENT", resourceCulture);
            }
        }

        public static string STE_PATROLLERTYPE_UNIVERSITY_PARKING_ENFORCEMENT
        {
            get
            {
                return ResourceManager.GetString("STE_PATROLLERTYPE_UNIVERSITY_PARKING_ENFORCEMENT", resourceCulture);
            }
        }

        public static string STE_LABEL_IMAGE_TYPE_LPR
        {
            get
            {
                return ResourceManager.GetString("STE_LABEL_IMAGE_TYPE_LPR", resourceCulture);
            }
        }

        public static string STE_LABEL_HOTLIST_HIT
        {
            get
            {
                return ResourceManager.GetString("STE_LABEL_HOTLIST_HIT", resourceCulture);
            }
        }

        public static string STE_ERROR_PASSWORDS_DONT_MATCH
        {
            get
            {
                return ResourceManager.GetString("STE_ERROR_PASSWORDS_DONT_MATCH", resourceCulture);
            }
        }

        public static string STE_PATROLLERTYPE_GHOST
        {
            get
            {
                return ResourceManager.GetString("STE_PATROLLERTYPE_GHOST", resourceCulture);
            }
        }

        public static string STE_LABEL_WATERMARK_UNKNOWN
        {
            get
            {
                return ResourceManager.GetString("STE_LABEL_WATERMARK_UNKNOWN", resourceCulture);
            }
        }

        public static string STE_LABEL_WATERMARK_TAMPERED
        {
            get
            {
                return ResourceManager.GetString("STE_LABEL_WATERMARK_TAMPERED", resourceCulture);
            }
        }

        public static string STE_LABEL_WATERMARK_GOOD
        {
            get
            {
                return ResourceManager.GetString("STE_LABEL_WATERMARK_GOOD", resourceCulture);
            }
        }

        public static string STE_LABEL_HITUSERACTION_ACCEPTED
        {
            get
            {
                return ResourceManager.GetString("STE_LABEL_HITUSERACTION_ACCEPTED", resourceCulture);
            }
        }

        public static string STE_LABEL_HITUSERACTION_NOTENFORCED
        {
            get
            {
                return ResourceManager.GetString("STE_LABEL_HITUSERACTION_NOTENFORCED", resourceCulture);
            }
        }

        public static string STE_LABEL_HITUSERACTION_REJECTED
        {
            get
            {
                return ResourceManager.GetString("STE_LABEL_HITUSERACTION_REJECTED", resourceCulture);
            }
        }

        public static string STE_TITLE_SECURITYCENTER
        {
            get
            {
                return ResourceManager.GetString("STE_TITLE_SECURITYCENTER", resourceCulture);
            }
        }

        public static string STE_LABEL_LPR_HIT_CATEGORY
        {
            get
            {
                return ResourceManager.GetString("STE_LABEL_LPR_HIT_CATEGORY", resourceCulture);
            }
        }

        public static string STE_FIELD_TOTAL
        {
            get
            {
                return ResourceManager.GetString("STE_FIELD_TOTAL", resourceCulture);
            }
        }

        public static string STE_FIELD_ZONE
        {
            get
            {
                return ResourceManager.GetString("STE_FIELD_ZONE", resourceCulture);
            }
        }

        public static string STE_FIELD_HITS
        {
            get
            {
                return ResourceManager.GetString("STE_FIELD_HITS", resourceCulture);
            }
        }

        public static string STE_LABEL_WATERMARK_INCONCLUSIVE
        {
            get
            {
                return ResourceManager.GetString("STE_LABEL_WATERMARK_INCONCLUSIVE", resourceCulture);
            }
        }

        public static string STE_LABEL_STATISTICS
        {
            get
            {
                return ResourceManager.GetString("STE_LABEL_STATISTICS", resourceCulture);
            }
        }

        public static string STE_LABEL_LONGITUDE
        {
            get
            {
                return ResourceManager.GetString("STE_LABEL_LONGITUDE", resourceCulture);
            }
        }

        public static string STE_LABEL_LATITUDE
        {
            get
            {
                return ResourceManager.GetString("STE_LABEL_LATITUDE", resourceCulture);
            }
        }

        public static string STE_MESSAGE_HELP_FILE_NOT_FOUND
        {
            get
            {
                return ResourceManager.GetString("STE_MESSAGE_HELP_FILE_NOT_FOUND", resourceCulture);
            }
        }

        public static string STE_MESSAGE_HELP_FILE_EMPTY_OR_NULL
        {
            get
            {
                return ResourceManager.GetString("STE_MESSAGE_HELP_FILE_EMPTY_OR_NULL", resourceCulture);
            }
        }

        public static string STE_MESSAGE_HELP_FILE_LOAD_ERROR
        {
            get
            {
                return ResourceManager.GetString("STE_MESSAGE_HELP_FILE_LOAD_ERROR", resourceCulture);
            }
        }

        public static string STE_PATROLLERTYPE_MOBILE_LICENSE_PLATE_INVENTORY
        {
            get
            {
                return ResourceManager.GetString("STE_PATROLLERTYPE_MOBILE_LICENSE_PLATE_INVENTORY", resourceCulture);
            }
        }

        public static string STE_LABEL_ROUTE
        {
            get
            {
                return ResourceManager.GetString("STE_LABEL_ROUTE", resourceCulture);
            }
        }

        public static string STE_LABEL_CONFIGURATION
        {
            get
            {
                return ResourceManager.GetString("STE_LABEL_CONFIGURATION", resourceCulture);
            }
        }

        public static string STE_LABEL_MESSAGE
        {
            get
            {
                return ResourceManager.GetString("STE_LABEL_MESSAGE", resourceCulture);
            }
        }

        public static string STE_TITLE_COLUMN_READ_COUNT
        {
            get
            {
                return ResourceManager.GetString("STE_TITLE_COLUMN_READ_COUNT", resourceCulture);
            }
        }

        public static string STE_LABEL_NO_ITEMS_TO_DISPLAY
        {
            get
            {
                return ResourceManager.GetString("STE_LABEL_NO_ITEMS_TO_DISPLAY", resourceCulture);
            }
        }

        public static string STE_ENTITY_TYPE_UNITS
        {
            get
            {
                return ResourceManager.GetString("STE_ENTITY_TYPE_UNITS", resourceCulture);
            }
        }

        public static string STE_LABEL_ADVANCED
        {
            get
            {
                return ResourceManager.GetString("STE_LABEL_ADVANCED", resourceCulture);
            }
        }

        public static string STE_LABEL_ARCHIVINGMODE_MANUAL
        {
            get
            {
                return ResourceManager.GetString("STE_LABEL_ARCHIVINGMODE_MANUAL", resourceCulture);
            }
        }

        public static string STE_ABBREVIATION_MEGABYTES
        {
            get
            {
                return ResourceManager.GetString("STE_ABBREVIATION_MEGABYTES", resourceCulture);
            }
        }

        public static string STE_LABEL_COPY_CONFIG_APPLY_CHANGES_QUESTION
        {
            get
            {
                return ResourceManager.GetString("STE_LABEL_COPY_CONFIG_APPLY_CHANGES_QUESTION", resourceCulture);
            }
        }

        public static string STE_LABEL_UNAVAILABLE
        {
            get
            {
                return ResourceManager.GetString("STE_LABEL_UNAVAILABLE", resourceCulture);
            }
        }

        public static string STE_BUTTON_RESTORE_FACTORY_DEFAULT
        {
            get
            {
                return ResourceManager.GetString("STE_BUTTON_RESTORE_FACTORY_DEFAULT", resourceCulture);
            }
        }

        public static string STE_ACTION_SPCPTZDLG_IR516_THERMAL_CAMERA_AUTO
        {
            get
            {
                return ResourceManager.GetString("STE_ACTION_SPCPTZDLG_IR516_THERMAL_CAMERA_AUTO", resourceCulture);
            }
        }

        public static string STE_LABEL_VOLUME
        {
            get
            {
                return ResourceManager.GetString("STE_LABEL_VOLUME", resourceCulture);
            }
        }

        public static string STE_ERROR_UNABLE_TO_UPDATE_NEWPASSWORD
        {
            get
            {
                return ResourceManager.GetString("STE_ERROR_UNABLE_TO_UPDATE_NEWPASSWORD", resourceCulture);
            }
        }

        public static string STE_LICENSE_INVALIDPASSWORD
        {
            get
            {
                return ResourceManager.GetString("STE_LICENSE_INVALIDPASSWORD", resourceCulture);
            }
        }

        public static string STE_LABEL_PATROLLER
        {
            get
            {
                return ResourceManager.GetString("STE_LABEL_PATROLLER", resourceCulture);
            }
        }

        public static string STE_LABEL_ENFORCED_HIT_ATT
        {
            get
            {
                return ResourceManager.GetString("STE_LABEL_ENFORCED_HIT_ATT", resourceCulture);
            }
        }

        public static string STE_TOOLTIP_MINIMIZE_SPLASHSCREEN
        {
            get
            {
                return ResourceManager.GetString("STE_TOOLTIP_MINIMIZE_SPLASHSCREEN", resourceCulture);
            }
        }

        public static string STE_TOOLTIP_CANCEL_SPLASHSCREEN
        {
            get
            {
                return ResourceManager.GetString("STE_TOOLTIP_CANCEL_SPLASHSCREEN", resourceCulture);
            }
        }

        public static string STE_PATROLLER_OPTION_CAMERAS_ENTER_ADDRESS_HERE
        {
            get
            {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_CAMERAS_ENTER_ADDRESS_HERE", resourceCulture);
            }
        }

        public static string STE_PATROLLER_OPTION_CAMERAS_CAMERA_EXPOSURE_ON_STARTUP
        {
            get
            {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_CAMERAS_CAMERA_EXPOSURE_ON_STARTUP", resourceCulture);
            }
        }

        public static string STE_PATROLLER_OPTION_CAMERAS_START_SUSPENDED_MODE
        {
            get
            {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_CAMERAS_START_SUSPENDED_MODE", resourceCulture);
            }
        }

        public static string STE_PATROLLER_OPTION_CAMERAS_ADVANCED_DATABASE_SETTINGS
        {
            get
            {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_CAMERAS_ADVANCED_DATABASE_SETTINGS", resourceCulture);
            }
        }

        public static string STE_PATROLLER_OPTION_GENERAL_MAX_LOGOUT
        {
            get
            {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_GENERAL_MAX_LOGOUT", resourceCulture);
            }
        }

        public static string STE_PATROLLER_OPTION_GENERAL_RECORD_STORAGE
        {
            get
            {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_GENERAL_RECORD_STORAGE", resourceCulture);
            }
        }

        public static string STE_PATROLLER_OPTION_GENERAL_HIT_RECORD_STORAGE
        {
            get
            {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_GENERAL_HIT_RECORD_STORAGE", resourceCulture);
            }
        }

        public static string STE_PATROLLER_OPTION_GENERAL_RECORD_SEARCH
        {
            get
            {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_GENERAL_RECORD_SEARCH", resourceCulture);
            }
        }

        public static string STE_PATROLLER_OPTION_GENERAL_RECORD_DISPLAY
        {
            get
            {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_GENERAL_RECORD_DISPLAY", resourceCulture);
            }
        }

        public static string STE_PATROLLER_OPTION_GENERAL_FOLDER
        {
            get
            {
                return ResourceManager.GetString("STE_PATROLLER_OPTION_GENERAL_FOLDER", resourceCulture);
            }
        }
    }
}
