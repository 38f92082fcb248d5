/*
 * Holds every user-facing text and every fixed file, folder and XML name the wizard uses. Each one
 * is a read-only static property that returns a string literal. Nothing is kept in fields, so the
 * class has no state and needs no setup or call order. XmlConfiguration uses the configuration
 * file name, root element name and key names to build and query its file. MainWindow reads the
 * ToolLocationKey value back and compares it with enum names.
 */
namespace Lantedor.Qualazo.Tools.PatrollerTransferTool
{
    public static class GlobalConstants
    {
        /// <summary>
        /// Button captions such as Back, Next, Cancel and Finish are plain display literals; the
        /// code shown never compares them with anything, so rewording them changes only what is
        /// displayed.
        /// </summary>
        public static string BackButtonText
        {
            get
            {
                return "Back";
            }
        }

        /// <summary>
        /// The folder browser's help text sends the user to look the root folder path up rather
        /// than guess it.
        /// </summary>
        public static string BrowseFolderDescription
        {
            get
            {
                return "Select LPR Manager root folder. To find the LPR Manager root folder, check in the LPR Manager configuration in Config Tool.";
            }
        }

        public static string CancelButtonText
        {
            get
            {
                return "Cancel";
            }
        }

        public static string ConfigurationFilesFolderName
        {
            get
            {
                return "ConfigurationFiles";
            }
        }

        /// <summary>
        /// Every ErrorMessage property is a fixed sentence with no placeholder except
        /// ErrorMessageNoLprmFolderOnSelectedDrive, so none of them can say which file, drive or
        /// size caused the failure.
        /// </summary>
        public static string ErrorMessageCannotFindLprmRootDrive
        {
            get
            {
                return "Cannot find the drive where the LPR Manager root folder is located.";
            }
        }

        public static string ErrorMessageCannotFindPatroller
        {
            get
            {
                return "Cannot find Patroller";
            }
        }

        public static string ErrorMessageCannotFindPatrollerRootDrive
        {
            get
            {
                return "Cannot find the drive where Patroller is installed.";
            }
        }

        /// <summary>
        /// This text is rebuilt on every call from two other properties, so renaming
        /// UsbRootFolderName or ConfigurationFilesFolderName changes it too. With the current
        /// values it reads "The folder Patroller Transfer Tool\ConfigurationFiles doesn't exist on
        /// selected drive."; the doubled backslash in the source becomes one backslash in the
        /// result.
        /// </summary>
        public static string ErrorMessageNoLprmFolderOnSelectedDrive
        {
            get
            {
                return $"The folder {UsbRootFolderName}\\{ConfigurationFilesFolderName} doesn't exist on selected drive.";
            }
        }

        public static string ErrorMessageNoOffloadFilesToExport
        {
            get
            {
                return "There are no offload files to export.";
            }
        }

        public static string ErrorMessageNoOffloadFilesToImport
        {
            get
            {
                return "There are no offload files to import.";
            }
        }

        public static string ErrorMessageNoOffloadFolder
        {
            get
            {
                return "Offload source folder does not exist.";
            }
        }

        public static string ErrorMessageNoSettingsFilesToExport
        {
            get
            {
                return "There are no settings files to export.";
            }
        }

        public static string ErrorMessageNoSettingsFilesToImport
        {
            get
            {
                return "There are no settings files to import.";
            }
        }

        public static string ErrorMessageNoSettingsFolder
        {
            get
            {
                return "The source folder of the settings files doesn't exist.";
            }
        }

        /// <summary>
        /// This message covers the selected portable drive, while the two messages after it cover
        /// the fixed drive, one when importing offload files and one when importing settings files.
        /// </summary>
        public static string ErrorMessageNotEnoughSpaceOnDrive
        {
            get
            {
                return "There is not enough free space on selected drive.";
            }
        }

        public static string ErrorMessageNotEnoughSpaceOnFixedDriveToImportOffload
        {
            get
            {
                return "There is not enough free space on the drive to import offload files.";
            }
        }

        public static string ErrorMessageNotEnoughSpaceOnFixedDriveToImportSettings
        {
            get
            {
                return "There is not enough free space on the drive to import settings files.";
            }
        }

        public static string ErrorMessageOffloadDestinationFolderDoesNotExist
        {
            get
            {
                return "The destination folder for the offload files doesn't exist.";
            }
        }

        public static string ErrorMessageSelectedDriveNotConnected
        {
            get
            {
                return "The selected drive is no longer connected.";
            }
        }

        public static string ErrorMessageSettingsDestinationFolderDoesNotExist
        {
            get
            {
                return "The destination folder for the settings files doesn't exist.";
            }
        }

        public static string ExportFiles
        {
            get
            {
                return "Export files";
            }
        }

        public static string ExportOffloadPatrollerDescription
        {
            get
            {
                return "Transfer offload files from Patroller to a portable drive.";
            }
        }

        public static string ExportSettingsServerDescription
        {
            get
            {
                return "Transfer settings files from Security Center server to a portable drive.";
            }
        }

        public static string FinishButtonText
        {
            get
            {
                return "Finish";
            }
        }

        /// <summary>
        /// GeneralFolderName and the other FolderName values are each one path segment with no
        /// separators; of them only UsbRootFolderName contains spaces.
        /// </summary>
        public static string GeneralFolderName
        {
            get
            {
                return "General";
            }
        }

        public static string HotlistFilesFolderName
        {
            get
            {
                return "HotlistFiles";
            }
        }

        public static string ImportFiles
        {
            get
            {
                return "Import files";
            }
        }

        public static string ImportFolderQuestion
        {
            get
            {
                return "Import offload files to which folder?";
            }
        }

        public static string ImportOffloadServerDescription
        {
            get
            {
                return "Transfer offload files from a portable drive to Security Center server.";
            }
        }

        public static string ImportSettingsPatrollerDescription
        {
            get
            {
                return "Transfer settings files from a portable drive to Patroller.";
            }
        }

        public static string InsertUsbKey
        {
            get
            {
                return "Insert USB key";
            }
        }

        public static string LocationQuestion
        {
            get
            {
                return "Where is this tool running from?";
            }
        }

        /// <summary>
        /// XmlConfiguration uses this as an element name when it creates the file and as an XPath
        /// step when it reads or writes. It must therefore stay a valid XML name with no spaces or
        /// slashes. A new value would not match files created earlier, and GetValue would return an
        /// empty string for it.
        /// </summary>
        public static string LprmRootFolderKey
        {
            get
            {
                return "LprmRootFolder";
            }
        }

        public static string ManualTransferFolderName
        {
            get
            {
                return "ManualTransfer";
            }
        }

        public static string MatchersSettingsFileName
        {
            get
            {
                return "MatchersSettings.xml";
            }
        }

        public static string MobileClientFolderName
        {
            get
            {
                return "MobileClient";
            }
        }

        public static string NextButtonText
        {
            get
            {
                return "Next";
            }
        }

        public static string NoFilesImport
        {
            get
            {
                return "No files to import.";
            }
        }

        public static string NoSpaceAvailable
        {
            get
            {
                return "Not enough space available";
            }
        }

        public static string NoUsbKeyDetected
        {
            get
            {
                return "No USB key detected";
            }
        }

        public static string OffloadFolderName
        {
            get
            {
                return "Offload";
            }
        }

        public static string OffloadPublicKeyFileName
        {
            get
            {
                return "OffloadPublicKey.xml";
            }
        }

        /// <summary>
        /// The literal has a space before the colon and none after it, so anything appended
        /// directly ends up touching the colon.
        /// </summary>
        public static string OffloadSizeDescription
        {
            get
            {
                return "Total offload size is :";
            }
        }

        public static string Patroller
        {
            get
            {
                return "Patroller";
            }
        }

        public static string PatrollerLocationDescription
        {
            get
            {
                return "Select this option if you are running this tool on Patroller.";
            }
        }

        public static string PatrollerProgramName
        {
            get
            {
                return "Lantedor QualaZo Patroller";
            }
        }

        public static string PatrollerSettingsFileName
        {
            get
            {
                return "PatrollerSettings.xml";
            }
        }

        public static string PatrollerUsersFileName
        {
            get
            {
                return "PatrollerUsers.xml";
            }
        }

        public static string PermitFilesFolderName
        {
            get
            {
                return "PermitFiles";
            }
        }

        public static string SelectLprmRootFolder
        {
            get
            {
                return "Select LPR Manager root folder";
            }
        }

        public static string Server
        {
            get
            {
                return "Security Center server";
            }
        }

        public static string ServerLocationDescription
        {
            get
            {
                return "Select this option if you are running this tool on Security Center server.";
            }
        }

        public static string TaskQuestion
        {
            get
            {
                return "Which task would you like to accomplish?";
            }
        }

        /// <summary>
        /// This is the element that stores the run location. MainWindow compares its text with
        /// ToolLocation.Server.ToString() and ToolLocation.Patroller.ToString(), so the stored text
        /// must be exactly one of those enum member names. Any other text, including an empty one,
        /// leads to the location question. The same XML-name rules as for LprmRootFolderKey apply.
        /// </summary>
        public static string ToolLocationKey
        {
            get
            {
                return "ToolLocation";
            }
        }

        public static string TransferringFiles
        {
            get
            {
                return "Transferring files...";
            }
        }

        public static string UnableToRemoveMedia
        {
            get
            {
                return "Unable to remove media";
            }
        }

        /// <summary>
        /// The name contains spaces, so it works as a folder name but could not serve as an XML key
        /// the way ToolLocationKey and LprmRootFolderKey do.
        /// </summary>
        public static string UsbRootFolderName
        {
            get
            {
                return "Patroller Transfer Tool";
            }
        }

        public static string UsbSelection
        {
            get
            {
                return "Select a drive or insert another USB key";
            }
        }

        /// <summary>
        /// This is a bare file name, so XmlConfiguration resolves it against the process's current
        /// working directory, which need not be the executable's folder. Launching the tool from
        /// another working directory reads or creates a different file.
        /// </summary>
        public static string XmlConfigurationFileName
        {
            get
            {
                return "Configuration.xml";
            }
        }

        /// <summary>
        /// CreateXmlConfigurationFile writes this as the root element, and it is the first step of
        /// every XPath query. For a file with a different root, GetValue returns empty strings and
        /// SetValue changes no values.
        /// </summary>
        public static string XmlConfigurationRootElementName
        {
            get
            {
                return "Configuration";
            }
        }

        public static string ZonesFileName
        {
            get
            {
                return "Zones.xml";
            }
        }
    }
}
