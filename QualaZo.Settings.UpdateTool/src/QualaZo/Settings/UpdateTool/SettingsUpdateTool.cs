/*
 * Migrates the settings files of an installed application from one version to the next, one
 * version step at a time. Upgrade walks a chain of steps: hard-coded blocks up to 6.2, then a loop
 * driven by m_upgradeDictionary. Every step calls SettingsUpdateVersions, which overwrites the
 * tool's own config with a per-version-pair file and re-initialises SettingsInterop so the static
 * SettingsUpdateToolMapper table is refilled. It then copies config, xml, txt and key files from
 * the previous step's output and applies the table to the destination: file renames, key renames,
 * preserved old defaults. The folder fields carry state between steps, so one instance serves a
 * whole upgrade; FreshInstall instead applies fixed per-type config files in place.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using QualaZo;
using QualaZo.Common.Settings;
using QualaZo.Settings.UpdateTool.Upgrades;
using Lantedor.QualaZo.Common;
using Lantedor.QualaZo.Common.Configuration;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Common.Helpers;
using Lantedor.QualaZo.Common.Infrastructure.Extensions;
using Lantedor.QualaZo.Resource.Strings;
using Lantedor.IO;
using Lantedor.LicensePlateManagement.Common.Xml;
using Lantedor.Upgrades;



namespace QualaZo.Settings.UpdateTool
{
    /// <summary>
    /// The instance fields hold the current step's folders, application and selected mapper
    /// entries, and each SettingsUpdateVersions call overwrites them. Upgrade therefore depends on
    /// calling every step on this same instance, in order.
    /// </summary>
    internal class SettingsUpdateTool
    {
        /// <summary>
        /// The pattern also matches ".dll.config" and ".exe.config" files;
        /// CopyConfigFilesFromSourceToDestination drops those afterwards by a substring test on the
        /// lowercased path.
        /// </summary>
        private const string AllConfigPattern = "*.config";
        private const string DllConfigExtension = ".dll.config";
        private const string ExeConfigExtension = ".exe.config";
        /// <summary>
        /// The trailing space is part of the match, so only paths holding this prefix followed by a
        /// space are skipped for MobileServer. A name with a dot right after the prefix, like the
        /// LPR config UpdateLpr moves, is still copied.
        /// </summary>
        private const string ImmConfigPattern = "QualaZo.IMM ";
        private const string KeyExtension = "*.key";
        private const string LprConfigPattern = "QualaZo.LPR ";
        /// <summary>
        /// The table-driven loop in Upgrade runs only when the destination version's major number
        /// is at least this value. For example, a destination of "5.2" never enters it.
        /// </summary>
        private const int MinTableDrivenMajorVersion = 6;
        /// <summary>
        /// Serves as the "unknown version" marker returned by VersionInstalled and rejected by
        /// VerifyVersions. UpdateConfidenceThreshold also reuses the same string as its default
        /// threshold value.
        /// </summary>
        private const string NullVersion = "0.0";
        private const string SettingsViewerExeName = "QualaZo.SettingsViewer.exe";
        private const string TxtFilesExtension = "*.txt";
        private const string XmlFilesExtension = "*.xml";
        /// <summary>
        /// Keys are "major.minor" strings naming the version a step starts from. A key ending in
        /// "+" also covers later minors of the same major that have no key of their own.
        /// </summary>
        private readonly Dictionary<string, UpgradeMethod> m_upgradeDictionary;
        private ApplicationType m_application;
        private string m_destinationFolderPath;
        /// <summary>
        /// Rebuilt by UpdateSettingsToUpdate on every Update or SetSettingValues call. It holds
        /// only the mapper entries whose application flags overlap the application being processed.
        /// </summary>
        private List<SettingsToUpdate> m_settingsToUpdate;
        private string m_sourceFolderPath;
        /// <summary>
        /// Null until the first SettingsUpdateVersions call. After each call it holds that step's
        /// destination, so the next step copies its input from there instead of from the caller's
        /// source.
        /// </summary>
        private string m_previousStepFolderPath;
        /// <summary>
        /// Reset at the start of every UpdatePath call. It only feeds the summary list of changed
        /// files written to the log at its end.
        /// </summary>
        private List<string> m_modifiedFileNames;
        /// <summary>
        /// Path of the config file that the Load*ConfigFile methods overwrite before
        /// re-initialising SettingsInterop. UpdatePath skips this path so the tool never rewrites
        /// its own settings.
        /// </summary>
        private static string SettingsUpdateToolConfigPath
        {
            get
            {
                // Maps the executable's full path to a sibling ".config" name. For example,
                // "C:\Tool\SettingsUpdate.exe" becomes "C:\Tool\SettingsUpdate.config".
                return SettingsUpdateToolExePath.Replace("exe", "config");
            }
        }

        private static string SettingsUpdateToolExePath
        {
            get
            {
                return System.Reflection.Assembly.GetExecutingAssembly().Location;
            }
        }

        /// <summary>
        /// Reads the two-part version of SettingsViewerExeName in the current source folder. It
        /// returns NullVersion when the folder holds no such file; only UpdateLpr uses this value.
        /// </summary>
        private string VersionInstalled
        {
            get
            {
                string versionNumber = NullVersion;
                // An exact file name with no wildcard and no recursion gives at most one match, in
                // the top folder only.
                String[] files = System.IO.Directory.GetFiles(m_sourceFolderPath, SettingsViewerExeName);

                if (files.Length == 1)
                {
                    // Loading the file by path reads its assembly name from that executable
                    // itself, not from anything already loaded in this process.
                    Assembly dll = Assembly.LoadFile(files[0]);

                    if (dll == null)
                    {
                        versionNumber = NullVersion;
                    }
                    else
                    {
                        versionNumber = dll.GetName().Version.ToString(2);
                    }
                }

                return versionNumber;
            }
        }

        #region Public Methods..

        public SettingsUpdateTool()
        {
            // "6.2", "6.5" and "6.7+" only run the generic copy-and-map step for n to n+1. Upgrade
            // reaches "6.7+" for any later 6.x through its nearest-key search; for example, 6.9
            // runs DefaultMinorUpdate and becomes 6.10.
            m_upgradeDictionary = new Dictionary<string, UpgradeMethod>
            {
                { "6.2", DefaultMinorUpdate },
                { "6.3", UpdateFrom63To64 },
                { "6.4", UpdateFrom64To65 },
                { "6.5", DefaultMinorUpdate },
                { "6.6", UpdateFrom66To67 },
                { "6.7+", DefaultMinorUpdate }
            };
        }

        /// <summary>
        /// Performs one version step. It sets the folders, loads the mapping file for the version
        /// pair, copies the step's input files into the destination, and applies the mapper table
        /// to the destination's subfolders for the application.
        /// </summary>
        public void SettingsUpdateVersions(String sourceFolderPath, String destinationFolderPath, ApplicationType application, String versionInstalled, String versionToInstall)
        {
            Program.UpdateLogFile.WriteLine("SettingsUpdateVersions: source = " + sourceFolderPath);
            Program.UpdateLogFile.WriteLine("SettingsUpdateVersions: destination = " + destinationFolderPath);
            Program.UpdateLogFile.WriteLine("SettingsUpdateVersions: application = " + application);
            Program.UpdateLogFile.WriteLine("SettingsUpdateVersions: version installed = " + versionInstalled);
            Program.UpdateLogFile.WriteLine("SettingsUpdateVersions: version to install = " + versionToInstall);

            // Overwrites m_sourceFolderPath with the caller's source on every call, before the
            // block below may redirect it to the previous step's output.
            InitializeFolders(sourceFolderPath, destinationFolderPath);

            // UpdateSubFolders and CopyConfigFilesFromSourceToDestination read this field to pick
            // which folders and files to handle.
            m_application = application;

            // Must run before UpdateSubFolders, because it swaps in the mapper table that
            // UpdateSettingsToUpdate reads. When no file exists for this pair, the previous pair's
            // table is applied again.
            LoadUpdateSettingsConfigFile(versionInstalled, versionToInstall);

            // Each step after the first starts from what the step before it wrote: copied from
            // the folder it wrote, or, when it wrote this destination, as it stands there.
            if (m_previousStepFolderPath != m_destinationFolderPath)
            {
                // On the first step the field is null and the caller's source stays in use.
                // Example: for 4.2 to 4.3 to 4.0, the second step is called with the original
                // source but copies from the temp folder the first step wrote.
                m_sourceFolderPath = m_previousStepFolderPath ?? m_sourceFolderPath;
                CopyConfigFilesFromSourceToDestination();
            }
            // Recording the destination here lets the next step skip copying when it writes to the
            // same folder, so its input is this step's output as it stands.
            m_previousStepFolderPath = m_destinationFolderPath;

            // Only the destination's files are rewritten here; the source path is used by Update
            // just to check that the folder exists and to compare it with the destination.
            UpdateSubFolders();
        }

        /// <summary>
        /// Applies settings for a new installation in place, with no copying. First the
        /// installation-type file is applied, then the update-type file, each through
        /// SetSettingValues for MobileClient.
        /// </summary>
        internal void FreshInstall(String destinationFolderPath, InstallationType installation, UpdateType update)
        {
            // InstallationType represents the type of the installed product
            // UpdateType represents the type of the product currently configured

            m_destinationFolderPath = AddBackSlash(destinationFolderPath);

            // True only for InstallationType.Sharp when its file exists next to the tool. Any
            // other type skips this first pass.
            if (LoadSpecificSettingsConfigFile(installation))
            {
                SetSettingValues(ApplicationType.MobileClient);
            }

            // Applied second. UpdateConfigFile never overwrites a key that already exists, so
            // where both files set the same key in the same file, the value from the
            // installation-type pass is kept.
            if (LoadSpecificSettingsConfigFile(update))
            {
                SetSettingValues(ApplicationType.MobileClient);
            }

            // Leaves SettingsInterop uninitialised after the install, so no mapper table stays
            // loaded.
            SettingsInterop.Clear();


        }

        /// <summary>
        /// Runs the whole chain from sourceVersion to destinationVersion for MobileClient only.
        /// Steps up to 5.1 write to fixed temp folders; later steps write straight into the
        /// destination.
        /// </summary>
        internal void Upgrade(string sourceFolderPath, string destinationFolderPath, ApplicationType application, string sourceVersion, string destinationVersion)
        {
            // Any other application type is logged and returns with no folder touched and no
            // exception.
            if (application != ApplicationType.MobileClient)
            {
                Program.UpdateLogFile.WriteLine("This tool only supports application upgrade for : " + ApplicationType.MobileClient);
                return;
            }

            InitializeFolders(sourceFolderPath, destinationFolderPath);
            Program.UpdateLogFile.WriteLine("Version installed: " + application + " " + sourceVersion);

            // Collects temp folders, plus the backup and transcript folders found later, so they
            // can all be deleted once the chain succeeds.
            var tempUpgradeFolders = new List<DirectoryInfo>(); // temp folders to delete after update

            String currentVersion = sourceVersion;
            // Equal versions, or either one being "0.0", return false. The whole method then does
            // nothing and raises no error.
            if (VerifyVersions(sourceVersion, destinationVersion))
            {
                // Create temp folder for next version
                if (!IsTargetVersionReached(currentVersion, destinationVersion) && currentVersion == "4.2")
                {
                    // The folder name is fixed under the user's temp path. CreateDirectory
                    // succeeds when the folder already exists, leaving any earlier contents in
                    // place.
                    var tempFolder43 = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "TempQualaZoUpgradeTool43"));
                    tempUpgradeFolders.Add(tempFolder43);

                    // This step writes to the temp folder. The next SettingsUpdateVersions call
                    // then copies from it through m_previousStepFolderPath.
                    UpdateFrom42To43(sourceFolderPath, tempFolder43.FullName, application);
                    currentVersion = "4.3";
                }

                if (!IsTargetVersionReached(currentVersion, destinationVersion) && currentVersion == "4.3")
                {
                    var tempFolder44 = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "TempQualaZoUpgradeTool44"));
                    tempUpgradeFolders.Add(tempFolder44);

                    UpdateFrom43To40(sourceFolderPath, tempFolder44.FullName);
                    // This step's target version is "4.0", so the next block, which starts from
                    // "4.0", picks up the chain.
                    currentVersion = "4.0";
                }

                if (!IsTargetVersionReached(currentVersion, destinationVersion) && currentVersion == "4.0")
                {
                    var tempFolder50 = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "TempQualaZoUpgradeTool50"));
                    tempUpgradeFolders.Add(tempFolder50);

                    UpdateFrom40To50(sourceFolderPath, tempFolder50.FullName);
                    currentVersion = "5.0";
                }

                if (!IsTargetVersionReached(currentVersion, destinationVersion) && currentVersion == "5.0")
                {
                    var tempFolder51 = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "TempQualaZoUpgradeTool51"));
                    tempUpgradeFolders.Add(tempFolder51);

                    UpdateFrom50To51(sourceFolderPath, tempFolder51.FullName);
                    currentVersion = "5.1";
                }

                if (!IsTargetVersionReached(currentVersion, destinationVersion) && currentVersion == "5.1")
                {
                    var tempFolder52 = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "TempQualaZoUpgradeTool52"));
                    tempUpgradeFolders.Add(tempFolder52);
                    // From this step on the output goes to the real destination. Once
                    // m_previousStepFolderPath equals it, later steps skip the copy and work on
                    // the files in place.
                    UpdateFrom51To52(sourceFolderPath, destinationFolderPath);
                    currentVersion = "5.2";
                }

                if (!IsTargetVersionReached(currentVersion, destinationVersion) && currentVersion == "5.2")
                {
                    var tempFolder60 = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "TempQualaZoUpgradeTool60"));
                    tempUpgradeFolders.Add(tempFolder60);
                    UpdateFrom52To60(sourceFolderPath, destinationFolderPath);
                    currentVersion = "6.0";
                }

                if (!IsTargetVersionReached(currentVersion, destinationVersion) && currentVersion == "6.0")
                {
                    UpdateFrom60To61(sourceFolderPath, destinationFolderPath);
                    currentVersion = "6.1";
                }

                if(!IsTargetVersionReached(currentVersion, destinationVersion) && currentVersion == "6.1")
                {
                    UpdateFrom61To62(sourceFolderPath, destinationFolderPath);
                    currentVersion = "6.2";
                }

                 // The "+" is stripped only for parsing and sorting. Result: "6.7+", "6.6", "6.5",
                 // "6.4", "6.3", "6.2", so the first match in a filter is the highest key.
                 List<string> orderedUpgradeKeys =
                     m_upgradeDictionary.Keys.OrderByDescending(s => Version.Parse(s.Replace("+", ""))).ToList();
                
                // The major-version test keeps destinations below 6 out of the table. Each pass
                // must move currentVersion forward through the ref argument.
                while (!IsTargetVersionReached(currentVersion, destinationVersion) &&
                       MinTableDrivenMajorVersion <= Version.Parse(destinationVersion).Major)
                {
                    if (m_upgradeDictionary.ContainsKey(currentVersion))
                    {
                        // The step method receives currentVersion by ref and sets it to the
                        // version it reached, so the loop restarts with that value.
                        m_upgradeDictionary[currentVersion](sourceFolderPath, destinationFolderPath,
                            ref currentVersion);
                        continue;
                    }

                    
                    // Picks the highest key with the same major number that is not above the
                    // current version. Example: current "6.9" yields "6.7+"; current "3.0" yields
                    // null because no key has major 3.
                    string nearestKeyAtOrBelow = orderedUpgradeKeys.Where(key =>
                        Version.Parse(currentVersion).Major == Version.Parse(key.Replace("+", "")).Major && 
                        Version.Parse(currentVersion) >= Version.Parse(key.Replace("+", ""))).FirstOrDefault();

                    // Exact matches were handled above. A nearest key without "+" therefore means
                    // no step starts at this version, and the loop stops.
                    if (nearestKeyAtOrBelow != null && nearestKeyAtOrBelow.Contains("+"))
                    {
                        m_upgradeDictionary[nearestKeyAtOrBelow](sourceFolderPath, destinationFolderPath,
                            ref currentVersion);
                        continue;
                    }

                    break;
                }

               // Any chain that stops short ends here. Example: source "3.0" with destination
               // "6.7" matches no hard-coded block and no key, so this throws before the cleanup
               // below.
               if (!IsTargetVersionReached(currentVersion, destinationVersion))
                {
                    string message = $"Version '{currentVersion}' not supported.";
                    Program.UpdateLogFile.WriteLine("SettingsUpdateVersions: " + message);
                    throw new InvalidOperationException(message);
                }

                // The following runs only after the target version is reached; the two file names
                // live in the product folder under the common application data folder.
                var fileName = "PlateLink.bin";
                var fileLckName = "PlateLink.LCK";
                var qualaZoCommonFolderPath =
                    Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                var serverAdminFolderPath = Path.Combine(qualaZoCommonFolderPath, Product.CompanyAndProductNamePath);
                var serverAdminBinaryFilePath = Path.Combine(serverAdminFolderPath, fileName);
                var serverAdminLckFilePath = Path.Combine(serverAdminFolderPath, fileLckName);
                // When the binary file exists, any lock file is replaced by a fresh empty one.
                // Nothing is created when the binary is absent.
                if (File.Exists(serverAdminBinaryFilePath))
                {
                    if (File.Exists(serverAdminLckFilePath))
                    {
                        File.Delete(serverAdminLckFilePath);
                    }

                    // File.Create returns an open stream; disposing it at once releases the handle
                    // and leaves a zero-length file.
                    File.Create(serverAdminLckFilePath).Dispose();
                }
                
                // The updater service's Backup and Transcripts folders under the destination are
                // deleted together with the temp folders.
                foreach (DirectoryInfo folderInfo in GetBackupFolderOfUpdaterService(destinationFolderPath))
                {
                    tempUpgradeFolders.Add(folderInfo);
                }

                // Delete any temp folders created
                foreach (DirectoryInfo tempUpgradeFolder in tempUpgradeFolders)
                {
                    // DirectoryInfo.Delete fails on read-only files, so every file below the
                    // folder has its flag cleared first.
                    var files = tempUpgradeFolder.GetFiles("*.*", SearchOption.AllDirectories);
                    foreach (var file in files)
                    {
                        if (file.IsReadOnly)
                            file.IsReadOnly = false;
                    }

                    // Cleanup happens only on the success path. An exception in any earlier step
                    // leaves the temp folders on disk.
                    tempUpgradeFolder.Delete(true);
                }
            }
        }

        #endregion

        #region Private Methods..

        /// <summary>
        /// Null or empty input is returned unchanged. Example: "C:\A" becomes "C:\A\", while
        /// "C:\A\" stays as it is.
        /// </summary>
        private static string AddBackSlash(String folderPath)
        {
            if (!string.IsNullOrEmpty(folderPath))
            {
                if (!folderPath.EndsWith("\\"))
                {
                    folderPath += "\\";
                }
            }

            return folderPath;
        }

        /// <summary>
        /// Returns only the subfolders that exist, so the result may be empty.
        /// </summary>
        private static IEnumerable<DirectoryInfo> GetBackupFolderOfUpdaterService(String destinationFolder)
        {
            var folderList = new List<DirectoryInfo>();

            var updaterServiceBackupFolderPath = Path.Combine(destinationFolder, "Backup");
            if (Directory.Exists(updaterServiceBackupFolderPath))
            {
                folderList.Add(new DirectoryInfo(updaterServiceBackupFolderPath));
            }

            var updaterServiceTranscriptFolderPath = Path.Combine(destinationFolder, "Transcripts");
            if (Directory.Exists(updaterServiceTranscriptFolderPath))
            {
                folderList.Add(new DirectoryInfo(updaterServiceTranscriptFolderPath));
            }

            return folderList;
        }

        /// <summary>
        /// Returns the appSettings elements themselves, not their entries. Callers iterate each
        /// element's ChildNodes, and configPath is used only in the exception message.
        /// </summary>
        private static XmlNodeList GetConfigurationSettingsNodes(XmlElement documentElement, string configPath)
        {
            // Find the configuration settings which are different in 2.0/3.0 frameworks.
            XmlNodeList configSettingsNode = documentElement.SelectNodes("/configuration/appSettings")
                                             ?? documentElement.SelectNodes("/appSettings");

            if (configSettingsNode == null)
            {
                StringBuilder strBuilder = new StringBuilder();
                strBuilder.Append("Cannot find <appSettings> node in config file: ");
                strBuilder.Append(configPath);
                throw new SettingsPropertyNotFoundException(strBuilder.ToString());
            }

            return configSettingsNode;
        }

        /// <summary>
        /// The XPath expressions are absolute, so the element passed in only supplies the document.
        /// The method throws SettingsPropertyNotFoundException when neither path matches.
        /// </summary>
        private static XmlNode GetConfigurationSettingsSingleNode(XmlElement documentElement, string configPath)
        {
            var configSettingsNode = documentElement.SelectSingleNode("/configuration/appSettings")
                                     ?? documentElement.SelectSingleNode("/appSettings");

            if (configSettingsNode == null)
            {
                StringBuilder strBuilder = new StringBuilder();
                strBuilder.Append("Cannot find <appSettings> node in config file: ");
                strBuilder.Append(configPath);
                throw new SettingsPropertyNotFoundException(strBuilder.ToString());
            }

            return configSettingsNode;
        }

        /// <summary>
        /// Picks one file from the Config folder next to the tool by update type; unlisted types
        /// get StandardSettings.config. The file is copied over the tool's config and
        /// SettingsInterop is re-initialised so the mapper table reflects it.
        /// </summary>
        private static bool LoadSpecificSettingsConfigFile(UpdateType updateType)
        {
            Program.UpdateLogFile.WriteLine("LoadSpecificSettingsConfigFile: updateType = " + updateType);

            // Cleared before the file check, so on a false return no settings stay loaded, and
            // FreshInstall then skips SetSettingValues.
            SettingsInterop.Clear();

            String filePath = Path.GetDirectoryName(SettingsUpdateToolExePath) + "\\Config\\";

            // Determine which config file to use
            switch (updateType)
            {
                case UpdateType.University:
                    filePath += "UniversitySettings.config";
                    break;
                case UpdateType.OvertimeWithTireImages:
                    filePath += "OvertimeWithTireImagesSettings.config";
                    break;
                case UpdateType.OvertimeWithoutTireImages:
                    filePath += "OvertimeWithoutTireImagesSettings.config";
                    break;
                case UpdateType.Maps:
                    filePath += "SupportMaps.config";
                    break;
                case UpdateType.Standalone:
                    filePath += "StandaloneSettings.config";
                    break;
                case UpdateType.MobileLicensePlateInventory:
                    filePath += "MobileLicensePlateInventory.config";
                    break;
                default:
                    filePath += "StandardSettings.config";
                    break;
            }

            if (!File.Exists(filePath))
            {
                Program.UpdateLogFile.WriteLine(filePath + " not found.");
                return false;
            }

            Program.UpdateLogFile.WriteLine("LoadSpecificSettingsConfigFile: copy " + filePath);
            // Overwriting the tool's own config comes first, so the Init call below reads this
            // file's entries.
            FileManager.Copy(filePath, SettingsUpdateToolConfigPath, true);

            SettingsInterop.Init(Assembly.GetExecutingAssembly());

            Program.UpdateLogFile.WriteLine();
            return true;
        }

        /// <summary>
        /// Applies only to InstallationType.Sharp. Every other type returns false after
        /// SettingsInterop has been cleared.
        /// </summary>
        private static bool LoadSpecificSettingsConfigFile(InstallationType installationType)
        {
            Program.UpdateLogFile.WriteLine("LoadSpecificSettingsConfigFile: installationType = " + installationType);

            SettingsInterop.Clear();

            if (installationType != InstallationType.Sharp)
                return false;

            String filePath = Path.GetDirectoryName(SettingsUpdateToolExePath) + "\\Config\\SharpSettings.config";

            if (!File.Exists(filePath))
            {
                Program.UpdateLogFile.WriteLine(filePath + " not found.");
                return false;
            }

            Program.UpdateLogFile.WriteLine("LoadSpecificSettingsConfigFile: SettingsUpdateToolConfigPath = " + SettingsUpdateToolConfigPath);
            FileManager.Copy(filePath, SettingsUpdateToolConfigPath, true);

            SettingsInterop.Init(Assembly.GetExecutingAssembly());
            return true;
        }

        private static void LoadUpdateSettingsConfigFile(String versionInstalled, String versionToInstall)
        {
            // The file name joins both versions, for example
            // "QualaZo.Settings.UpdateTool.6.5.6.6.config". If no such file exists, nothing is
            // reloaded and the settings from the last load stay in effect.
            String filePath = Path.GetDirectoryName(SettingsUpdateToolExePath) + "\\Config\\QualaZo.Settings.UpdateTool." + versionInstalled + "." + versionToInstall + ".config";

            // Clear runs after the copy and before Init, so the table is rebuilt wholly from the
            // new file rather than merged with the previous load.
            if (File.Exists(filePath))
            {
                Program.UpdateLogFile.WriteLine("LoadUpdateSettingsConfigFile: Version installed = " + versionInstalled);
                Program.UpdateLogFile.WriteLine("                            : Version to install = " + versionToInstall);
                Program.UpdateLogFile.WriteLine("LoadUpdateSettingsConfigFile: Copying from " + filePath);
                Program.UpdateLogFile.WriteLine("                            : Copying to " + SettingsUpdateToolConfigPath);

                FileManager.Copy(filePath, SettingsUpdateToolConfigPath, true);

                SettingsInterop.Clear();

                SettingsInterop.Init(Assembly.GetExecutingAssembly());
            }
        }

        /// <summary>
        /// Expects SettingsManager.config in the destination. It counts connections by the
        /// PlateReaderHost keys, then for each index from 0 to count minus 1 moves
        /// CameraOrientation under Cameras[0] and adds two camera entries.
        /// </summary>
        private static void UpdateConnectionSettings(string destinationFolderPath)
        {
            // Get settings of SettingsManager.config.
            var configFileName = Path.Combine(destinationFolderPath, "SettingsManager.config");

            XmlDocument xmlDocument = new XmlDocument();
            xmlDocument.Load(configFileName);

            var settingsNodes = xmlDocument.SelectNodes("//add");
            var connections = 0;
            if (settingsNodes == null)
            {
                return;
            }

            foreach (XmlNode settingsNode in settingsNodes)
            {
                if (settingsNode.Attributes != null)
                {
                    // Get the key in the config file .
                    var key = settingsNode.Attributes["key"].Value;

                    // Matches keys like
                    // "PlateEventAccumulator.ConnectionSettings[2].PlateReaderHost". Only the
                    // number of matches is kept, not the indexes themselves.
                    if (Regex.IsMatch(key, "PlateEventAccumulator.ConnectionSettings" + @"\[[0-9]+\]" + ".PlateReaderHost"))
                    {
                        connections++;
                    }
                }
            }

            for (int i = 0; i < connections; i++)
            {
                // Move the camera orientation setting to the correct xml element
                XmlNode cameraOrientationNode =
                    xmlDocument.SelectSingleNode("//add[@key=\"PlateEventAccumulator.ConnectionSettings[" + i + "].CameraOrientation\"]");
                if (cameraOrientationNode != null && cameraOrientationNode.Attributes != null)
                {
                    // Only the key is renamed. The orientation value stays and now belongs to the
                    // first camera of that connection.
                    cameraOrientationNode.Attributes["key"].Value = "PlateEventAccumulator.ConnectionSettings[" + i + "].Cameras[0].CameraOrientation";
                }

                // Throws when the document has no appSettings element, which ends the 5.0 to 5.1
                // step.
                XmlNode configSettingsNode = GetConfigurationSettingsSingleNode(xmlDocument.DocumentElement,
                    configFileName);

                if (configSettingsNode != null)
                {
                    XmlDocumentFragment addElement = xmlDocument.CreateDocumentFragment();
                    addElement.InnerXml = "<add key=\""
                                          + "PlateEventAccumulator.ConnectionSettings[" + i + "].Cameras.Length"
                                          + "\" value=\"" + 1 + "\" />";
                    // Inserting after LastChild appends at the end of appSettings. Each connection
                    // gets "Cameras.Length" set to 1 and a camera name of "Lpr Camera".
                    configSettingsNode.InsertAfter(addElement, configSettingsNode.LastChild);

                    addElement = xmlDocument.CreateDocumentFragment();
                    addElement.InnerXml = "<add key=\""
                                          + "PlateEventAccumulator.ConnectionSettings[" + i + "].Cameras[0].LprCameraName"
                                          + "\" value=\"" + "Lpr Camera" + "\" />";
                    configSettingsNode.InsertAfter(addElement, configSettingsNode.LastChild);
                }
            }

            xmlDocument.SaveAtomically(configFileName, ".new.tmp");
        }

        /// <summary>
        /// Compares plain strings, so "6.0" and "6.00" count as different versions. The result is
        /// written both to the divider block and as single lines.
        /// </summary>
        private static bool VerifyVersions(String sourceVersion, String destinationVersion)
        {
            String originalVersion = sourceVersion;
            String newVersion = destinationVersion;

            bool valid = originalVersion != newVersion && originalVersion != NullVersion && newVersion != NullVersion;

            WriteLines(new[] { "Installed version: " + originalVersion, "Version to install: " + newVersion, "Valid versions: " + valid });

            Program.UpdateLogFile.WriteLine("VerifyVersions: versionInstalled = " + originalVersion);
            Program.UpdateLogFile.WriteLine("VerifyVersions: versionToInstall = " + newVersion);
            Program.UpdateLogFile.WriteLine("VerifyVersions: versionsValid = " + valid);

            return valid;
        }

        /// <summary>
        /// Writes a divider first, so each call shows up as a separate block in the update log.
        /// </summary>
        private static void WriteLines(IEnumerable<string> pMessages)
        {
            Program.UpdateLogFile.WriteDivider();
            foreach (var message in pMessages)
            {
                Program.UpdateLogFile.WriteLine(message);
            }
        }

        #region Copy methods..

        /// <summary>
        /// Copies recursively four kinds of files from the current source: *.config, *.xml, *.txt
        /// and *.key. Each keeps its relative path under the destination, and existing files are
        /// overwritten.
        /// </summary>
        private void CopyConfigFilesFromSourceToDestination()
        {
            Program.UpdateLogFile.WriteLine("CopyConfigFilesFromSourceToDestination: source = " + m_sourceFolderPath);
            Program.UpdateLogFile.WriteLine("                                      : destination = " + m_destinationFolderPath);

            String[] configFiles = System.IO.Directory.GetFiles(m_sourceFolderPath, AllConfigPattern, SearchOption.AllDirectories);

            if (configFiles != null && configFiles.Length > 0)
            {
                foreach (String configFile in configFiles)
                {
                    Program.UpdateLogFile.WriteLine("CopyConfigFilesFromSourceToDestination: Processing = " + configFile);

                    // Lowercasing is used only for the tests below. The copy uses the original
                    // path.
                    String configFileLower = configFile.ToLower();

                    // A substring test on the whole path, so a file whose path contains
                    // ".dll.config" or ".exe.config" anywhere is skipped.
                    if (configFileLower.Contains(DllConfigExtension) || configFileLower.Contains(ExeConfigExtension))
                    {
                        Program.UpdateLogFile.WriteLine("CopyConfigFilesFromSourceToDestination: Skipped");
                        continue;
                    }

                    // Only MobileServer drops the two extra name patterns; other application types
                    // copy those files.
                    if (m_application == ApplicationType.MobileServer)
                    {
                        if (configFileLower.Contains(ImmConfigPattern.ToLower()) ||
                            configFileLower.Contains(LprConfigPattern.ToLower()))
                        {
                            Program.UpdateLogFile.WriteLine("CopyConfigFilesFromSourceToDestination: Skipped");
                            continue;
                        }
                    }

                    // Both folder paths end in a backslash, so the prefix swap keeps the relative
                    // part. Example: "C:\Src\a\b.config" with source "C:\Src\" and destination
                    // "D:\Dst\" gives "D:\Dst\a\b.config".
                    String destinationFilePath = configFile.Replace(m_sourceFolderPath, m_destinationFolderPath);
                    // Creates the target subfolder first, because a file in a nested folder of the
                    // source may have no matching folder in the destination yet.
                    FileManager.CreateFolder(System.IO.Path.GetDirectoryName(destinationFilePath));
                    FileManager.Copy(configFile, destinationFilePath, true);

                    Program.UpdateLogFile.WriteLine("CopyConfigFilesFromSourceToDestination: Copied to " + destinationFilePath);
                }
            }

            // The xml, txt and key passes apply no filters: every match is copied whatever the
            // application type.
            String[] xmlFiles = System.IO.Directory.GetFiles(m_sourceFolderPath, XmlFilesExtension, SearchOption.AllDirectories);

            if (xmlFiles != null && xmlFiles.Length > 0)
            {
                foreach (var xmlFile in xmlFiles)
                {
                    Program.UpdateLogFile.WriteLine("CopyConfigFilesFromSourceToDestination: Processing = " + xmlFile);

                    String destinationFilePath = xmlFile.Replace(m_sourceFolderPath, m_destinationFolderPath);
                    FileManager.CreateFolder(System.IO.Path.GetDirectoryName(destinationFilePath));
                    FileManager.Copy(xmlFile, destinationFilePath, true);

                    Program.UpdateLogFile.WriteLine("CopyConfigFilesFromSourceToDestination: Copied to " + destinationFilePath);
                }
            }

            String[] txtFiles = System.IO.Directory.GetFiles(m_sourceFolderPath, TxtFilesExtension, SearchOption.AllDirectories);

            if (txtFiles != null && txtFiles.Length > 0)
            {
                foreach (String txtFile in txtFiles)
                {
                    Program.UpdateLogFile.WriteLine("CopyConfigFilesFromSourceToDestination: Processing = " + txtFile);

                    String destinationFilePath = txtFile.Replace(m_sourceFolderPath, m_destinationFolderPath);
                    FileManager.CreateFolder(System.IO.Path.GetDirectoryName(destinationFilePath));
                    FileManager.Copy(txtFile, destinationFilePath, true);

                    Program.UpdateLogFile.WriteLine("CopyConfigFilesFromSourceToDestination: Copied to " + destinationFilePath);
                }
            }

            String[] keyFiles = System.IO.Directory.GetFiles(m_sourceFolderPath, KeyExtension, SearchOption.AllDirectories);

            if (keyFiles != null && keyFiles.Length > 0)
            {
                foreach (String keyFile in keyFiles)
                {
                    Program.UpdateLogFile.WriteLine("CopyConfigFilesFromSourceToDestination: Processing = " + keyFile);

                    String destinationFilePath = keyFile.Replace(m_sourceFolderPath, m_destinationFolderPath);
                    FileManager.CreateFolder(System.IO.Path.GetDirectoryName(destinationFilePath));
                    FileManager.Copy(keyFile, destinationFilePath, true);

                    Program.UpdateLogFile.WriteLine("CopyConfigFilesFromSourceToDestination: Copied to " + destinationFilePath);
                }
            }
        }

        #endregion

        #region Update methods...

        /// <summary>
        /// Runs only the generic step. Example: "6.5" gives target "6.6", log label
        /// "DefaultUpdate65To66:", and currentVersion ends as "6.6".
        /// </summary>
        private void DefaultMinorUpdate(string sourceFolder, string destinationFolder, ref string currentVersion)
        {
            string versionToInstall = IncrementMinorVersion(currentVersion);

            string updateType = $"DefaultUpdate{currentVersion.Replace(".", "")}To{versionToInstall.Replace(".", "")}:";

            Program.UpdateLogFile.WriteLine($"{updateType} source = " + sourceFolder);
            Program.UpdateLogFile.WriteLine($"{updateType} destination = " + destinationFolder);

            SettingsUpdateVersions(sourceFolder, destinationFolder,
                ApplicationType.MobileClient, currentVersion, versionToInstall);
            currentVersion = versionToInstall;
        }

        /// <summary>
        /// Works on numbers, not text: "6.9" becomes "6.10". Version.Parse throws on a string that
        /// is not a valid version.
        /// </summary>
        private string IncrementMinorVersion(string version)
        {
            
            var currentVersion = Version.Parse(version);
            return $"{currentVersion.Major}.{currentVersion.Minor + 1}";
        }


        /// <summary>
        /// Both fields gain a trailing backslash, because Update, UpdateLpr and the copy's prefix
        /// swap build paths by string concatenation.
        /// </summary>
        private void InitializeFolders(String sourceFolderPath, String destinationFolderPath)
        {
            // Complete folder paths with "\"
            m_sourceFolderPath = AddBackSlash(sourceFolderPath);
            m_destinationFolderPath = AddBackSlash(destinationFolderPath);

            // Check destination folder
            FileManager.CreateFolder(m_destinationFolderPath);
        }


        /// <summary>
        /// Exact string equality; no version parsing is involved.
        /// </summary>
        private static bool IsTargetVersionReached(String currentVersion, String targetVersion)
        {
            return currentVersion == targetVersion;
        }

        /// <summary>
        /// Works in place on the destination alone. Unlike Update, it also writes the specific
        /// values through UpdateSpecificValue.
        /// </summary>
        private void SetSettingValues(ApplicationType application)
        {
            FileManager.CreateFolder(m_destinationFolderPath);

            UpdateSettingsToUpdate(application);

            UpdateConfigFiles(m_destinationFolderPath, application);

            UpdateSpecificValue(m_destinationFolderPath);
        }

        /// <summary>
        /// Uses the same subfolder on both sides, so only the two base folders differ.
        /// </summary>
        private void Update(string subFolderPath, ApplicationType application)
        {
            Update(subFolderPath, subFolderPath, application);
        }


        /// <summary>
        /// Combines both base folders with the subfolder. It returns early when the two paths are
        /// equal or the source folder is missing, and otherwise applies the mapper to the
        /// destination folder only.
        /// </summary>
        private void Update(string sourceSubFolderPath, string destinationSubFolderPath, ApplicationType application)
        {
            String sourceFolderPath = m_sourceFolderPath + sourceSubFolderPath;
            String destinationFolderPath = m_destinationFolderPath + destinationSubFolderPath;

            Program.UpdateLogFile.WriteLine("Update: source = " + sourceFolderPath);
            Program.UpdateLogFile.WriteLine("Update: destination = " + destinationFolderPath);
            Program.UpdateLogFile.WriteLine("Update: application type = " + application);

            // When a step's source and destination resolve to the same folder, no mapping is
            // applied at all.
            if (sourceFolderPath == destinationFolderPath)
            {
                Program.UpdateLogFile.WriteLine("Update: source and destination are the same");
                return;
            }

            if (!System.IO.Directory.Exists(sourceFolderPath))
            {
                Program.UpdateLogFile.WriteLine("Update: source folder does not exist.");
                return;
            }

            FileManager.CreateFolder(destinationFolderPath);

            // Selected per call, so UpdateSubFolders can apply different entries to the root and
            // to bin or IO.Services.
            UpdateSettingsToUpdate(application);

            UpdateConfigFiles(destinationFolderPath, application);
        }

        private void UpdateBin()
        {
            // BackOffice is passed explicitly, so bin gets the BackOffice entries.
            // RenameConfigFiles therefore copies old files there rather than moving them.
            Update("bin\\", ApplicationType.BackOffice);
        }

        /// <summary>
        /// If the patroller uses the internal navigation box, the ConfidenceThreshold 
        /// setting is created at 0.1, otherwise at 0.0. An existing value is preserved.
        /// </summary>
        private void UpdateConfidenceThreshold(string destinationFolder)
        {
            string pbpConfigPath = Path.Combine(destinationFolder, "Lantedor.QualaZo.Patroller.Core.config");
            string mapConfigPath = Path.Combine(destinationFolder, "Lantedor.QualaZo.Configuration.config");
            string newThresholdValue = NullVersion;

            //What is the current value of patroller navigation equipment for the 
            //currently existing config 
            XmlDocument configDoc = new XmlDocument();
            // Loads the patroller core config with no existence check; XmlDocument.Load throws
            // when that file is missing.
            configDoc.Load(pbpConfigPath);

            string patrollerNavType = "None";
            bool gpsNavEnabled = false;

            XmlNode navEquipmentSetting = configDoc.SelectSingleNode("//add[@key=\"Mobile.Patroller.Navigation.NavEquipmentType\"]");
            if (navEquipmentSetting != null)
            {
                patrollerNavType = navEquipmentSetting.Attributes["value"].Value;
            }

            // Only "InternalNavBox" gives "0.1". Any other value, or a missing key read as "None",
            // keeps the default "0.0".
            gpsNavEnabled = (patrollerNavType == "InternalNavBox");
            if (gpsNavEnabled)
            {
                newThresholdValue = "0.1";
            }

            // Create the Confidence Threshold in the map settings configuration...
            XmlDocument mapConfDoc = new XmlDocument();
            mapConfDoc.Load(mapConfigPath);
            var confidenceThresholdNode = mapConfDoc.SelectSingleNode("//add[@key=\"Mapping.Mobile.MapEngine.MapCorrection.ConfidenceValueThreshold\"]");

            if (confidenceThresholdNode == null)
            {

                // Throws when the map config has no appSettings element.
                var configMapSection = GetConfigurationSettingsSingleNode(mapConfDoc.DocumentElement,
                    mapConfigPath);

                XmlElement newElem = mapConfDoc.CreateElement("add");
                XmlAttribute newElemAttributeKey = mapConfDoc.CreateAttribute("key");
                XmlAttribute newElemAttributeValue = mapConfDoc.CreateAttribute("value");

                newElemAttributeKey.Value = "Mapping.Mobile.MapEngine.MapCorrection.ConfidenceValueThreshold";
                newElemAttributeValue.Value = newThresholdValue;

                newElem.Attributes.Append(newElemAttributeKey);
                newElem.Attributes.Append(newElemAttributeValue);

                configMapSection.AppendChild(newElem);
            }
            else
            {
                Program.UpdateLogFile.WriteLine("Preserving (not overwriting) the existing value of 'Mapping.Mobile.MapEngine.MapCorrection.ConfidenceValueThreshold': " + confidenceThresholdNode.Attributes["value"].Value);
                Program.UpdateLogFile.WriteLine();
            }

            // The map file is saved even when the existing value was preserved.
            mapConfDoc.SaveAtomically(mapConfigPath, ".new.tmp");
        }

        private void UpdateFrom40To50(String sourceFolder, String destinationFolder)
        {
            Program.UpdateLogFile.WriteLine("UpdateFrom40To50: source = " + sourceFolder);
            Program.UpdateLogFile.WriteLine("UpdateFrom40To50: destination = " + destinationFolder);
            SettingsUpdateVersions(sourceFolder, destinationFolder, ApplicationType.MobileClient, "4.0", "5.0");
        }

        private void UpdateFrom42To43(string sourceFolder, string destinationFolder, ApplicationType application)
        {
            Program.UpdateLogFile.WriteLine(string.Format("UpdateFrom42To43 {0}: {1}->{2}", application, sourceFolder, destinationFolder));
            SettingsUpdateVersions(sourceFolder, destinationFolder, application, "4.2", "4.3");
        }

        private void UpdateFrom43To40(string sourceFolder, string destinationFolder)
        {
            Program.UpdateLogFile.WriteLine(string.Format("UpdateFrom43To44: {0}->{1}", sourceFolder, destinationFolder));
            // The version pair given here is "4.3" to "4.0". That pair picks the mapping file
            // name, and "4.0" is where Upgrade continues.
            SettingsUpdateVersions(sourceFolder, destinationFolder, ApplicationType.MobileClient, "4.3", "4.0");
        }

        private void UpdateFrom50To51(String sourceFolder, String destinationFolder)
        {
            Program.UpdateLogFile.WriteLine("UpdateFrom50To51: source = " + sourceFolder);
            Program.UpdateLogFile.WriteLine("UpdateFrom50To51: destination = " + destinationFolder);

            SettingsUpdateVersions(sourceFolder, destinationFolder, ApplicationType.MobileClient, "5.0", "5.1");
            // These run after the generic step has filled the destination, so they edit the copied
            // files.
            UpdateOptionsInstallationType(destinationFolder);
            UpdateConnectionSettings(destinationFolder);
        }

        private void UpdateFrom51To52(String sourceFolder, String destinationFolder)
        {
            Program.UpdateLogFile.WriteLine("UpdateFrom51To52: source = " + sourceFolder);
            Program.UpdateLogFile.WriteLine("UpdateFrom51To512 destination = " + destinationFolder);

            SettingsUpdateVersions(sourceFolder, destinationFolder, ApplicationType.MobileClient, "5.1", "5.2");
            UpdateOptionsInstallationType(destinationFolder);

            // Runs after the Options edit. It takes no folder argument.
            OptionsFilesUpgradeTo52 optionsFilesUpgradeTo52 = new OptionsFilesUpgradeTo52();
            optionsFilesUpgradeTo52.Execute();
        }

        private void UpdateFrom52To60(String sourceFolder, String destinationFolder)
        {
            Program.UpdateLogFile.WriteLine("UpdateFrom52To60: source = " + sourceFolder);
            Program.UpdateLogFile.WriteLine("UpdateFrom52To60 destination = " + destinationFolder);

            SettingsUpdateVersions(sourceFolder, destinationFolder, ApplicationType.MobileClient, "5.2", "6.0");
            UpdateOptionsInstallationType(destinationFolder);
            var settingsManagerPath = Path.Combine(destinationFolder, "SettingsManager.config");
            var newAddOnConfigFilePath = Path.Combine(destinationFolder, "Lantedor.QualaZo.Configuration.config");

            // File.Move fails when the target exists, so an older file under the new name is
            // removed before the rename.
            if (File.Exists(newAddOnConfigFilePath))
            {
                File.Delete(newAddOnConfigFilePath);
            }

            if (File.Exists(settingsManagerPath))
            {
                // From here on the renamed file is edited; SettingsManager.config no longer exists
                // in the destination.
                File.Move(settingsManagerPath, newAddOnConfigFilePath);

                var newAddOnConfigDocument = new XmlDocument();
                newAddOnConfigDocument.Load(newAddOnConfigFilePath);
                var wcfOffloadSetting =
                    newAddOnConfigDocument.SelectSingleNode(
                        "//add[@key='Offload.OffloadMethod' and @value='WcfTransfer']");
                // The filter matches only entries whose offload method is WcfTransfer. Those are
                // switched to the LantedorRpc name, and other methods are left as they are.
                if (wcfOffloadSetting != null)
                {
                    string oldValue = wcfOffloadSetting.Attributes["value"].Value;
                    Program.UpdateLogFile.WriteLine("Old Options=" + oldValue);
                    // The value written is the name of OffloadType.LiveTransfer. The file is saved
                    // only when this entry was found.
                    wcfOffloadSetting.Attributes["value"].Value = OffloadType.LiveTransfer.ToString();
                    newAddOnConfigDocument.SaveAtomically(newAddOnConfigFilePath, ".new.tmp");
                    Program.UpdateLogFile.WriteLine("New Options=" + OffloadType.LiveTransfer);
                }
            }

            var patrollerConfigPath = Path.Combine(destinationFolder, "Patroller.exe.config");

            if (!File.Exists(patrollerConfigPath))
            {
                Program.UpdateLogFile.WriteLine($"Unable to find the configuration file {patrollerConfigPath}");
            }
            else
            {
                var lines = File.ReadAllLines(patrollerConfigPath);
                for (int i = 0; i < lines.Length; i++)
                {
                    // Only the first line containing the port setting is changed. Removing the
                    // comment markers on that line turns the setting on, and later lines are left
                    // as they are.
                    if (lines[i].Contains("UpdaterCallbackPort"))
                    {
                        lines[i] = lines[i]
                            .Replace("<!--", string.Empty)
                            .Replace("-->", string.Empty);
                        break;
                    }
                }

                FileManager.WriteAllLinesAtomically(patrollerConfigPath, lines, ".new.tmp");
            }

            var securiyCenterProxyPath = Path.Combine(destinationFolder, "QualaZo.SecurityCenterProxy.config");
            var newScProxyFilePath = Path.Combine(destinationFolder, "Lantedor.QualaZo.SecurityCenterProxy.config");
            if (File.Exists(newScProxyFilePath))
            {
                File.Delete(newScProxyFilePath);
            }
            // The proxy config is renamed only if it exists. Any file already under the new name
            // was deleted above, even when there is nothing to rename.
            if (File.Exists(securiyCenterProxyPath))
            {
                File.Move(securiyCenterProxyPath, newScProxyFilePath);
            }
            
            var IOServicesPath = Path.Combine(destinationFolder, "QualaZo.IO.Services.Server.config");
            var newIoFilePath = Path.Combine(destinationFolder, "Lantedor.QualaZo.Patroller.Core.config");
            if (File.Exists(newIoFilePath))
            {
                File.Delete(newIoFilePath);
            }
            // When the IO services config exists, it becomes the core config and receives the
            // mobile client entries. Otherwise the mobile client config itself is moved to that
            // name.
            if (File.Exists(IOServicesPath))
            {
                File.Move(IOServicesPath, newIoFilePath);

                var mobileClientDocumentPath = Path.Combine(destinationFolder, "QualaZo.Mobile.MobileClient.config");

                if (File.Exists(mobileClientDocumentPath))
                {
                    XmlDocument mobileClientConfigDocument = new XmlDocument();
                    mobileClientConfigDocument.Load(mobileClientDocumentPath);

                    XmlDocument newPbpConfigDocument = new XmlDocument();
                    newPbpConfigDocument.Load(newIoFilePath);

                    // Throws when the renamed core config has no appSettings element.
                    var newConfigSectionNode = GetConfigurationSettingsSingleNode(newPbpConfigDocument.DocumentElement,
                    newIoFilePath);

                    var settingNodes = GetConfigurationSettingsNodes(mobileClientConfigDocument.DocumentElement,
                        newIoFilePath);

                    foreach (XmlNode xmlNode in settingNodes)
                    {
                        foreach (XmlNode childNode in xmlNode.ChildNodes)
                        {
                            // A node from another XmlDocument cannot be appended directly, so it
                            // is imported first. The deep import also copies its attributes.
                            XmlNode importedNode = newPbpConfigDocument.ImportNode(childNode, true);

                            // Entries are appended without checking for duplicate keys. The mobile
                            // client file itself is kept.
                            newConfigSectionNode.AppendChild(importedNode);
                        }
                    }

                    newPbpConfigDocument.SaveAtomically(newIoFilePath, ".new.tmp");
                }
            }
            else
            {
                var mobileClientDocumentPath = Path.Combine(destinationFolder, "QualaZo.Mobile.MobileClient.config");

                if (File.Exists(mobileClientDocumentPath))
                {
                    File.Move(mobileClientDocumentPath, newIoFilePath);
                }
            }

            // Copy the xml files to the machine application folder
            var qualaZoCommonFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            var clientHook52FolderPath = Path.Combine(qualaZoCommonFolderPath, "Lantedor Security Center 5.2");
            // The target folder is created first so the copies below have somewhere to go.
            if (!Directory.Exists(Product.MachineApplicationData))
            {
                Directory.CreateDirectory(Product.MachineApplicationData);
            }
            if (Directory.Exists(clientHook52FolderPath))
            {
                // Only the top level of that folder is searched, and same-named files in the
                // target are overwritten.
                foreach (var file in Directory.GetFiles(clientHook52FolderPath, XmlFilesExtension, SearchOption.TopDirectoryOnly))
                {
                    File.Copy(file, Path.Combine(Product.MachineApplicationData, Path.GetFileName(file)), true);
                }
            }

            var optionsFilesUpgradeTo60 = new OptionsFilesUpgradeTo60();
            optionsFilesUpgradeTo60.Execute();
        }

        private void UpdateFrom60To61(String sourceFolder, String destinationFolder)
        {
            Program.UpdateLogFile.WriteLine("UpdateFrom60To61: source = " + sourceFolder);
            Program.UpdateLogFile.WriteLine("UpdateFrom60To61 destination = " + destinationFolder);

            // Runs the generic 6.0 to 6.1 step, then replaces the ICU and GPS flags with a single
            // navigation type and moves the plate editing permission.
            SettingsUpdateVersions(sourceFolder, destinationFolder, ApplicationType.MobileClient, "6.0", "6.1");
            UpdateOptionsInstallationType(destinationFolder);

            var pbpConfigPath = Path.Combine(destinationFolder, "Lantedor.QualaZo.Patroller.Core.config");

            // Ensure that we have a valid Patroller Configuration file
            if (File.Exists(pbpConfigPath))
            {
                var configDoc = new XmlDocument();
                configDoc.Load(pbpConfigPath);

                var configSection = GetConfigurationSettingsSingleNode(configDoc.DocumentElement, pbpConfigPath);

                var useIcu = false;
                var useGps = false;

                XmlNode useGpsKey = null;
                XmlNode useIcuKey = null;
                foreach (XmlNode node in configSection.ChildNodes)
                {
                    var attributes = node.Attributes;
                    if (attributes == null)
                        continue;
                    var paramKey = attributes["key"];
                    var paramValue = attributes["value"];

                    if (paramKey.Value == "IO.Services.Icu.UseIcu")
                    {
                        // Convert.ToBoolean accepts "true" or "false" in any case and throws on
                        // other text.
                        useIcu = Convert.ToBoolean(paramValue.Value);
                        useIcuKey = node;
                    }

                    if (paramKey.Value == "IO.Services.Gps.UseGps")
                    {
                        useGps = Convert.ToBoolean(paramValue.Value);
                        useGpsKey = node;
                    }
                } // foreach

                var navType = NavEquipmentType.None;
                // ICU wins. When both flags are true the type is InternalNavBox, and only the ICU
                // key is removed while the GPS key stays.
                if (useIcu)
                {
                    navType = NavEquipmentType.InternalNavBox;
                    if (useIcuKey != null)
                    {
                        configSection.RemoveChild(useIcuKey);
                    }
                }
                else if (useGps)
                {
                    navType = NavEquipmentType.GpsOnly;
                    if (useGpsKey != null)
                    {
                        configSection.RemoveChild(useGpsKey);
                    }
                }

                // When neither flag is true, no navigation key is added and both old keys are left
                // in the file.
                if (navType != NavEquipmentType.None)
                {
                    // Add the key element to the config document
                    XmlElement newElem = configDoc.CreateElement("add");
                    XmlAttribute newElemAttributeKey = configDoc.CreateAttribute("key");
                    newElemAttributeKey.Value = "Mobile.Patroller.Navigation.NavEquipmentType";
                    XmlAttribute newElemAttributeValue = configDoc.CreateAttribute("value");
                    // Stored as the enum name, for example "GpsOnly". UpdateConfidenceThreshold
                    // later compares this value with "InternalNavBox".
                    newElemAttributeValue.Value = navType.ToString();
                    newElem.Attributes.Append(newElemAttributeKey);
                    newElem.Attributes.Append(newElemAttributeValue);
                    configSection.AppendChild(newElem);
                }

                configDoc.SaveAtomically(pbpConfigPath, ".new.tmp");
            }

            //updating configuration
            var mapConfigFilePath = Path.Combine(destinationFolder, "Lantedor.QualaZo.Configuration.config");
            if (File.Exists(mapConfigFilePath))
            {
                var mapConfigDoc = new XmlDocument();
                mapConfigDoc.Load(mapConfigFilePath);

                var editPlateSetting =
                    mapConfigDoc.SelectSingleNode(
                        "//add[@key='Hit.Mlpi.EnableReadModification']");

                if (editPlateSetting != null)
                {
                    bool mlpiPermissionLevelValue;
                    // An unparsable or false value skips the override. The old key is still
                    // removed below in both cases.
                    if (bool.TryParse(editPlateSetting.Attributes["value"].Value, out mlpiPermissionLevelValue) &&
                        mlpiPermissionLevelValue)
                    {
                        var permissionOverrideSetting =
                            mapConfigDoc.SelectSingleNode(
                                "//add[@key='Mobile.Patroller.Hit.EnablePlateEditing']");

                        if (permissionOverrideSetting != null)
                        {
                            permissionOverrideSetting.ParentNode.RemoveChild(permissionOverrideSetting);
                        }

                        // Any previous override is removed first so the file holds exactly one.
                        // Its value is true.ToString(), which is "True".
                        permissionOverrideSetting = mapConfigDoc.CreateElement("add");
                        var keyAttr = mapConfigDoc.CreateAttribute("key");
                        keyAttr.Value = "Mobile.Patroller.Hit.EnablePlateEditing";
                        var valueAttr = mapConfigDoc.CreateAttribute("value");
                        valueAttr.Value = true.ToString();
                        permissionOverrideSetting.Attributes.Append(keyAttr);
                        permissionOverrideSetting.Attributes.Append(valueAttr);

                        editPlateSetting.ParentNode.AppendChild(permissionOverrideSetting);
                    }

                    // Remove the MLPI permission setting loaded from configuration.
                    editPlateSetting.ParentNode.RemoveChild(editPlateSetting);
                }

                // Remove/Update current Pbp Context value in the configuration file.
                var pbpContextUpdate = new UpdatePbpContextToPatroller61(Program.UpdateLogFile, sourceFolder, destinationFolder, mapConfigDoc);
                // Works on the loaded document before it is saved, so its changes go out in the
                // same save below.
                pbpContextUpdate.Execute();

                // Ensures the configuration file is writeable
                var fileAttr = File.GetAttributes(mapConfigFilePath);
                // Copied files can keep a read-only flag, which would make the save fail, so the
                // flag is cleared first.
                if (fileAttr.HasFlag(FileAttributes.ReadOnly))
                {
                    File.SetAttributes(mapConfigFilePath, fileAttr & ~FileAttributes.ReadOnly);
                }

                mapConfigDoc.SaveAtomically(mapConfigFilePath, ".new.tmp");
            }
        }

        private void UpdateFrom61To62(string sourceFolder, string destinationFolder)
        {
            Program.UpdateLogFile.WriteLine("UpdateFrom61To62: source = " + sourceFolder);
            Program.UpdateLogFile.WriteLine("UpdateFrom61To62: destination = " + destinationFolder);

            // Runs the generic 6.1 to 6.2 step, then sets the allowed differences to 1 in part of
            // the matcher settings file when that file exists.
            SettingsUpdateVersions(sourceFolder, destinationFolder, ApplicationType.MobileClient, "6.1", "6.2");
            UpdateOptionsInstallationType(destinationFolder);

            var licensePlateMatcherSettingsPath = Path.Combine(destinationFolder, "MatcherSettings.xml");

            if (File.Exists(licensePlateMatcherSettingsPath))
            {
                var licensePlateMatcherXml = XDocument.Load(licensePlateMatcherSettingsPath);

                // Select <PerLengthSetting> with 'position() >= 5 and position() <= 8'
                // Please refer to XPath Predicate.
                var exampleSettingNodes =
                    licensePlateMatcherXml.XPathSelectElements(
                        "//PermitMatcher/PerLengthSettings/PerLengthSetting" + "[position() >= 5 and position() <= 8]");

                // XPath positions are 1-based and counted among the PerLengthSetting children of
                // each PerLengthSettings element, so the fifth to eighth entries of every list
                // change.
                foreach (var node in exampleSettingNodes)
                {
                    if (node.Attribute("NumberOfDifferencesAllowed").Value != "1")
                    {
                        // Only values not already "1" are written. The file is saved either way.
                        node.SetAttributeValue("NumberOfDifferencesAllowed", 1);
                    }
                }

                // Ensures the configuration file is writeable
                var fileAttr = File.GetAttributes(licensePlateMatcherSettingsPath);
                if (fileAttr.HasFlag(FileAttributes.ReadOnly))
                {
                    File.SetAttributes(licensePlateMatcherSettingsPath, fileAttr & ~FileAttributes.ReadOnly);
                }

                licensePlateMatcherXml.SaveAtomically(licensePlateMatcherSettingsPath, ".new.tmp");
            }
        }

        /// <summary>
        /// Table step for 6.3. UpdateConfidenceThreshold loads both config files without checking
        /// that they exist, and then the ref version moves to "6.4".
        /// </summary>
        private void UpdateFrom63To64(string sourceFolder, string destinationFolder, ref string currentVersion)
        {
            Program.UpdateLogFile.WriteLine("UpdateFrom63To64: source = " + sourceFolder);
            Program.UpdateLogFile.WriteLine("UpdateFrom63To64: destination = " + destinationFolder);

            SettingsUpdateVersions(sourceFolder, destinationFolder, ApplicationType.MobileClient, "6.3", "6.4");
            UpdateConfidenceThreshold(destinationFolder);
            currentVersion = IncrementMinorVersion(currentVersion);
        }

        /// <summary>
        /// Table step for 6.4. It moves a machine-level environment flag into the proxy config as
        /// "Gateway.UseFifo" and then removes the variable.
        /// </summary>
        private void UpdateFrom64To65(string sourceFolder, string destinationFolder, ref string currentVersion)
        {
            Program.UpdateLogFile.WriteLine("UpdateFrom64To65: source = " + sourceFolder);
            Program.UpdateLogFile.WriteLine("UpdateFrom64To65: destination = " + destinationFolder);

            SettingsUpdateVersions(sourceFolder, destinationFolder, ApplicationType.MobileClient, "6.4", "6.5");

            // Move the FIFO environment variable into the Security Center proxy configuration
            var configPath = Path.Combine(destinationFolder, "Lantedor.QualaZo.SecurityCenterProxy.config");

            // Without the proxy config the variable is left untouched and the step still advances
            // to "6.5".
            if (!File.Exists(configPath))
            {
                currentVersion = IncrementMinorVersion(currentVersion);
                return;
            }

            XmlDocument privateConfigDocument = new XmlDocument();
            privateConfigDocument.Load(configPath);

            const string environmenVariableName = "Feature_Patroller_FIFO_Active";
            var environmentVariableValue = Environment.GetEnvironmentVariable(environmenVariableName, EnvironmentVariableTarget.Machine);

            // An unset variable adds no setting, removes nothing, and leaves the file unsaved.
            if (environmentVariableValue == null)
            {
                Program.UpdateLogFile.WriteLineFormat("UpdateFrom64To65: Environment variable {0} is null", environmenVariableName);
            }
            else
            {
                environmentVariableValue = environmentVariableValue.Trim();
                Program.UpdateLogFile.WriteLineFormat("UpdateFrom64To65: Environment variable {0} is set to {1}", environmenVariableName, environmentVariableValue);

                // Add the new setting in the app settings configuration...
                var useFifoSetting = privateConfigDocument.CreateElement("add");
                var useFifoKeyAttribute = privateConfigDocument.CreateAttribute("key");
                useFifoKeyAttribute.Value = "Gateway.UseFifo";

                var useFifoValueAttribute = privateConfigDocument.CreateAttribute("value");

                // Compared case-insensitively after trimming, so " TRUE " gives "True" and "false"
                // gives "False".
                if (String.Compare(environmentVariableValue, "true", StringComparison.InvariantCultureIgnoreCase) == 0)
                {
                    useFifoValueAttribute.Value = true.ToString();
                }
                else if (String.Compare(environmentVariableValue, "false", StringComparison.InvariantCultureIgnoreCase) == 0)
                {
                    useFifoValueAttribute.Value = false.ToString();
                }
                else
                {
                    Program.UpdateLogFile.WriteLine("UpdateFrom64To65: Could not parse environment variable " + environmenVariableName);
                }

                useFifoSetting.Attributes.Append(useFifoKeyAttribute);
                useFifoSetting.Attributes.Append(useFifoValueAttribute);

                // Searches the whole document, so appSettings is found at any depth.
                XmlNode appSettings = privateConfigDocument.SelectSingleNode("//appSettings");
                appSettings.AppendChild(useFifoSetting);

                privateConfigDocument.SaveAtomically(configPath, ".new.tmp");

                // The variable is removed only after the file is saved. A failure here is logged
                // and rethrown, which stops Upgrade with the new setting already written.
                try
                {
                    Environment.SetEnvironmentVariable(environmenVariableName, null, EnvironmentVariableTarget.Machine);
                }
                catch (Exception ex)
                {
                    Program.UpdateLogFile.WriteLineFormat("UpdateFrom64To65: Exception during environment variable removal: {0}", ex);
                    throw;
                }
            }

            currentVersion = IncrementMinorVersion(currentVersion);
        }

        /// <summary>
        /// Table step for 6.6. When the private configuration holds the generic SQL connection
        /// string, its password is stored encrypted.
        /// </summary>
        private void UpdateFrom66To67(string sourceFolder, string destinationFolder, ref string currentVersion)
        {
            Program.UpdateLogFile.WriteLine("UpdateFrom66To67: source = " + sourceFolder);
            Program.UpdateLogFile.WriteLine("UpdateFrom66To67: destination = " + destinationFolder);

            SettingsUpdateVersions(sourceFolder, destinationFolder, ApplicationType.MobileClient, "6.6", "6.7");

            var privateConfigurationFilePath = Path.Combine(destinationFolder, "Lantedor.QualaZo.Configuration.config");

            if (File.Exists(privateConfigurationFilePath))
            {
                var privateConfigDocument = new XmlDocument();
                privateConfigDocument.Load(privateConfigurationFilePath);

                // Encrypt the password
                var connectionStringNode = privateConfigDocument.SelectSingleNode("//add[@key='Database.SQL2005.ConnectionStringGeneric']");

                // Only a file with that entry is changed. A missing file or entry still advances
                // the version.
                if (connectionStringNode?.Attributes != null)
                {
                    try
                    {
                        // The setting is made known by loading its assembly's settings, as the Patroller
                        // programs do; it takes the destination's value, and its value after the call
                        // (the password encrypted) goes back into the destination.
                        SettingsInterop.Init(typeof(Lantedor.QualaZo.Configuration.SettingsManager).Assembly);
                        Lantedor.QualaZo.Configuration.SettingsManager.SettingConnectionStringFormat = connectionStringNode.Attributes["value"].Value;
                        SqlConnectionStringBuilderHelper.ReturnConnectionString(connectionStringNode.Attributes["value"].Value);
                        connectionStringNode.Attributes["value"].Value = Lantedor.QualaZo.Configuration.SettingsManager.SettingConnectionStringFormat;
                        privateConfigDocument.SaveAtomically(privateConfigurationFilePath, ".new.tmp");
                    }
                    catch (Exception ex)
                    {
                        Program.UpdateLogFile.WriteLine(
                            "UpdateFrom66To67: An error occurred while encrypting the password: " + ex.Message);
                    }
                }
            }

            currentVersion = IncrementMinorVersion(currentVersion);
        }
        private void UpdateIOServices()
        {
            // The default enum value is zero. Because UpdateSettingsToUpdate tests
            // (SettingApplication & application) != 0, no mapper entry is selected for this
            // folder.
            Update(@"IO.Services\", default(ApplicationType));
        }

        /// <summary>
        /// Moves the LPR config from the destination root into an "LPR" subfolder. This happens
        /// only when the source folder's viewer executable reports version "4.1".
        /// </summary>
        private void UpdateLpr()
        {
            Program.UpdateLogFile.WriteLine("UpdateLpr: destination = " + m_destinationFolderPath);

            // GetFiles with a plain name searches only the destination's top folder.
            String[] filesFound = System.IO.Directory.GetFiles(m_destinationFolderPath, "QualaZo.LPR.config");

            if (filesFound.Length != 1)
            {
                Program.UpdateLogFile.WriteLine("UpdateLpr: QualaZo.LPR.config not found");
                return;
            }

            if (VersionInstalled != "4.1")
            {
                Program.UpdateLogFile.WriteLine("UpdateLpr: VersionInstalled == 4.1");
                return;
            }

            String newDestinationFolderPath = m_destinationFolderPath + "LPR\\";

            FileManager.CreateFolder(newDestinationFolderPath);

            Program.UpdateLogFile.WriteLine("UpdateLpr: Moving to " + newDestinationFolderPath);

            // A move, not a copy, so the file no longer exists in the root afterwards.
            FileManager.Move(filesFound[0], newDestinationFolderPath + System.IO.Path.GetFileName(filesFound[0]));
        }

        /// <summary>
        /// Expects the Options value to be a plain integer. A missing Options.config is logged and
        /// skipped.
        /// </summary>
        private void UpdateOptionsInstallationType(String destinationFolder)
        {
            string lOptionFileName = "Options.config";

            string lOptionFileNamePath = Path.Combine(destinationFolder, lOptionFileName);

            if (!File.Exists(lOptionFileNamePath))
            {
                Program.UpdateLogFile.WriteLine(lOptionFileNamePath + " not found.");
                return;
            }

            XmlDocument lConfigDoc = new XmlDocument();
            lConfigDoc.Load(lOptionFileNamePath);
            XmlNode lOptions = lConfigDoc.DocumentElement.SelectSingleNode("//add[@key='Options']");

            if (lOptions != null)
            {
                string oldOptions = lOptions.Attributes["value"].Value;
                Program.UpdateLogFile.WriteLine("Old Options=" + oldOptions);
                int options = Int32.Parse(oldOptions);

                // Values above 3 get the flag 2 set, which turns 4 into 6 as the inline note says, once
                // however many steps run. Values from 0 to 3 are logged and left unchanged.
                // Int32.Parse throws if the stored value is not an integer.
                if (options > 3)
                {
                    // Update InstallationType to Virtual (which is the same as remove INSTALLSTATE_LOCAL condition) (4+2=6)
                    options |= 2;
                    // Example: 4 becomes 6 and 5 becomes 7. A value that already has the flag 2,
                    // such as 6, gives the same number back but is still saved.
                    lOptions.Attributes["value"].Value = options.ToString();
                    lConfigDoc.SaveAtomically(lOptionFileNamePath, ".new.tmp");
                }
                Program.UpdateLogFile.WriteLine("New Options=" + options);
            }
        }

        /// <summary>
        /// An empty subfolder means the mapper is applied to the top of the destination.
        /// </summary>
        private void UpdateRoot(ApplicationType pApplication)
        {
            Update(String.Empty, pApplication);
        }


        /// <summary>
        /// Rebuilds the list from the static table loaded by SettingsInterop. The bitwise test lets
        /// one entry whose SettingApplication combines several types apply to each of them.
        /// </summary>
        private void UpdateSettingsToUpdate(ApplicationType application)
        {
            Program.UpdateLogFile.WriteLine("UpdateSettingsToUpdate: application type = " + application);

            m_settingsToUpdate = new List<SettingsToUpdate>();

            // Get the settings to update for a given application type...
            foreach (var settingsToUpdate in SettingsUpdateToolMapper)
            {
                if ((settingsToUpdate.SettingApplication & application) != 0)
                {
                    m_settingsToUpdate.Add(settingsToUpdate);
                    Program.UpdateLogFile.WriteLine("UpdateSettingsToUpdate: setting to apply = " + settingsToUpdate.SettingSpecificConfigurationPath + " (" + settingsToUpdate.SettingSpecificConfigurationValue + ")");
                }
            }

            Program.UpdateLogFile.WriteLine();
        }

        /// <summary>
        /// Types other than these three match no case, and no subfolder is updated.
        /// </summary>
        private void UpdateSubFolders()
        {
            Program.UpdateLogFile.WriteLine("UpdateSubFolders: application = " + m_application);

            // Root first, then the type's extra folders. UpdateLpr runs last, after the root's
            // files have been mapped.
            switch (m_application)
            {
                case ApplicationType.BackOffice:
                    UpdateRoot(ApplicationType.BackOffice);
                    UpdateBin();
                    break;

                case ApplicationType.MobileServer:
                    UpdateRoot(ApplicationType.MobileServer);
                    UpdateIOServices();
                    UpdateLpr();
                    break;

                case ApplicationType.MobileClient:
                    UpdateRoot(ApplicationType.MobileClient);
                    break;
            }
        }


        #region Update config files...

        /// <summary>
        /// This table is empty in code: its entries (key renames, defaults, specific values) are
        /// loaded from the tool's config file through SettingsInterop, which cannot set a readonly field.
        /// </summary>
        [Settings("Settings.UpdateTool.Mapper", Comment = "Describes the changes for a setting: its old path, new path, new default value if changed.")]
        private static SettingsToUpdate[] SettingsUpdateToolMapper = new SettingsToUpdate[]
        {
        };

        /// <summary>
        /// Appends a key and value entry under appSettings and saves the whole document to the
        /// given path, creating its folder first. It returns false only when the document or
        /// element is null.
        /// </summary>
        private static bool AddAddElement(XmlDocument pXmlDocument, XmlElement pAppSettingsElement, string pConfigFileNamePath, string pKey, string pValue)
        {
            if (pXmlDocument == null || pAppSettingsElement == null)
            {
                return false;
            }

            // Add a new XML element containing the setting path and value...
            XmlElement addElement = XmlUtility.CreateEmptyElement(pXmlDocument, "add", pAppSettingsElement);

            XmlUtility.AddAttribute(pXmlDocument, addElement, "key", pKey);
            XmlUtility.AddAttribute(pXmlDocument, addElement, "value", pValue);

            CreateRequiredFolders(pConfigFileNamePath);           
            pXmlDocument.SaveAtomically(pConfigFileNamePath, ".new.tmp");
            return true;
        }

        /// <summary>
        /// Builds a new document with a configuration root and an empty appSettings element, then
        /// adds the single entry and saves it.
        /// </summary>
        private static bool CreateConfigFile(string pConfigFileNamePath, string pKey, string pValue)
        {
            XmlDocument xmlDoc = new XmlDocument();

            XmlElement configurationElement = XmlUtility.GetHeader(xmlDoc, "configuration");
            XmlElement appSettingsElement = XmlUtility.CreateEmptyElement(xmlDoc, "appSettings", configurationElement);
            return AddAddElement(xmlDoc, appSettingsElement, pConfigFileNamePath, pKey, pValue);
        }

        private static void CreateRequiredFolders(string path)
        {
            // Directory.CreateDirectory also creates missing parent folders and does nothing when
            // the folder exists.
            System.IO.Directory.CreateDirectory(Path.GetDirectoryName(path));
        }

        /// <summary>
        /// Falls back to the old file name when no new one is given, so the setting stays in the
        /// same file.
        /// </summary>
        private static string GetSettingNewConfigFileName(SettingsToUpdate pSettingsToUpdate)
        {
            if (pSettingsToUpdate == SettingsToUpdate.Empty)
            {
                return null;
            }

            // Use new and old config file names to handle files being renamed from one version to another...
            string lNewConfigFileName = pSettingsToUpdate.SettingNewConfigFileName;
            string lOldConfigFileName = pSettingsToUpdate.SettingOldConfigFileName;

            return string.IsNullOrEmpty(lNewConfigFileName) ? lOldConfigFileName : lNewConfigFileName;
        }

        /// <summary>
        /// Likewise falls back to the old key when no new key is given.
        /// </summary>
        private static string GetSettingNewPath(SettingsToUpdate pSettingsToUpdate)
        {
            if (pSettingsToUpdate == SettingsToUpdate.Empty)
            {
                return null;
            }

            // Use new and old paths to handle paths being renamed from one version to another...
            string lNewPath = pSettingsToUpdate.SettingNewPath;
            string lOldPath = pSettingsToUpdate.SettingOldPath;

            return string.IsNullOrEmpty(lNewPath) ? lOldPath : lNewPath;
        }

        /// <summary>
        /// A plain string inequality: old "10" and new "20" count as changed, while two nulls do
        /// not.
        /// </summary>
        private static bool HasDefaultValueChanged(SettingsToUpdate pSettingsToUpdate)
        {
            return pSettingsToUpdate != SettingsToUpdate.Empty && pSettingsToUpdate.SettingOldDefaultValue != pSettingsToUpdate.SettingNewDefaultValue;
        }

        /// <summary>
        /// Never overwrites. An existing key is logged and left alone; a missing key is appended,
        /// and true is returned only then.
        /// </summary>
        private static bool UpdateConfigFile(string pConfigFileNamePath, string pKey, string pValue)
        {
            XmlDocument xmlDoc = new XmlDocument();
            // Load the XML document...
            xmlDoc.Load(pConfigFileNamePath);

            // Select the setting...
            XmlElement addElement = (XmlElement)xmlDoc.SelectSingleNode("//appSettings/add[@key='" + pKey + "']");

            if (addElement != null)
            {
                Program.UpdateLogFile.WriteLine("UpdateConfigFile: leave existing key " + pKey + " unchanged in " + pConfigFileNamePath);
                return false;
            }

            // When the file has no appSettings element, AddAddElement receives null and returns
            // false without saving.
            XmlElement appSettingsElement = (XmlElement)xmlDoc.SelectSingleNode("//appSettings");
            return AddAddElement(xmlDoc, appSettingsElement, pConfigFileNamePath, pKey, pValue);
        }

        /// <summary>
        /// For each selected entry whose default changed, it writes the old default under the new
        /// key. Settings that relied on the old default therefore keep that value.
        /// </summary>
        private void UpdateDefaultValue(string pDestinationFolderPath)
        {
            if (m_settingsToUpdate != null && m_settingsToUpdate.Count > 0)
            {
                foreach (SettingsToUpdate settingsUpdated in m_settingsToUpdate)
                {
                    if (HasDefaultValueChanged(settingsUpdated))
                    {
                        UpdateDefaultValue(settingsUpdated, pDestinationFolderPath);
                    }
                }

                Program.UpdateLogFile.WriteLine();
            }
        }

        private void UpdateDefaultValue(SettingsToUpdate pSettingsToUpdate, string pDestinationFolderPath)
        {
            var lConfigFileName = GetSettingNewConfigFileName(pSettingsToUpdate);
            var lConfigFileNamePath = pDestinationFolderPath + lConfigFileName;

            var lPath = GetSettingNewPath(pSettingsToUpdate);
            // Deliberately the old default. Example: old "10", new "20", key absent: the key is
            // written with "10". An existing key is not touched.
            var lDefaultValue = pSettingsToUpdate.SettingOldDefaultValue;

            // A missing target file is created with only this entry; an existing one only gains
            // the key if it is absent.
            var modified = File.Exists(lConfigFileNamePath) ?
                UpdateConfigFile(lConfigFileNamePath, lPath, lDefaultValue)
                : CreateConfigFile(lConfigFileNamePath, lPath, lDefaultValue);

            if (modified)
            {
                Program.UpdateLogFile.WriteLine("UpdateDefaultValue: Default value of " + lPath + " has changed in " + lConfigFileNamePath);

                WriteLines(new[]
                {
                    "Update default values",
                    "File: " + Path.GetFileName(lConfigFileNamePath),
                    "Path: " + lPath,
                    $"Default value maintained: '{lDefaultValue}' (new default value: '{pSettingsToUpdate.SettingNewDefaultValue}')."
                });
            }
        }

        /// <summary>
        /// Matches the exact file name, with case mattering, and only for entries that really
        /// rename the file. With no match, Find returns the type's default value.
        /// </summary>
        private SettingsToUpdate GetRenameFromOldConfigFileName(string oldConfigFileName)
        {
            return m_settingsToUpdate.Find(
                s =>
                s.SettingOldConfigFileName == oldConfigFileName
                && !string.IsNullOrEmpty(s.SettingNewConfigFileName)
                && s.SettingOldConfigFileName != s.SettingNewConfigFileName);
        }

        /// <summary>
        /// Returns the first entry whose old key equals the given key. The list's order decides
        /// between duplicates.
        /// </summary>
        private SettingsToUpdate GetMatchFromOldPath(string pSettingOldPath)
        {
            // Return the file configuration update matching the pSettingOldPath
            return m_settingsToUpdate.Find(pSettingsToUpdate => pSettingsToUpdate.SettingOldPath == pSettingOldPath);
        }

        /// <summary>
        /// False when there is no new key or it equals the old one, so those entries never rename a
        /// key.
        /// </summary>
        private static bool HasPathChanged(string pOldPath, string pNewPath)
        {
            return !string.IsNullOrEmpty(pNewPath) && pOldPath != pNewPath;
        }

        /// <summary>
        /// Renames or copies top-level config files according to the table, then lists the folder
        /// again so the callers see the new names.
        /// </summary>
        private string[] RenameConfigFiles(string pDestinationFolderPath, ApplicationType pApplication)
        {
            String[] configFiles = System.IO.Directory.GetFiles(pDestinationFolderPath, AllConfigPattern);

            if (configFiles != null && configFiles.Length > 0)
            {
                foreach (String configFile in configFiles)
                {
                    SettingsToUpdate settingToCopy = GetRenameFromOldConfigFileName(Path.GetFileName(configFile));

                    if (settingToCopy == SettingsToUpdate.Empty)
                        continue;

                    String newConfigFileNamePath = Path.GetDirectoryName(configFile) + "\\" + settingToCopy.SettingNewConfigFileName;

                    // The copy mode is used for the server admin and maintains existing configurations
                    if (pApplication == ApplicationType.BackOffice)
                    {
                        // BackOffice copies with overwrite, so the old file remains and the new
                        // name takes its content.
                        FileManager.Copy(configFile, newConfigFileNamePath, true);
                    }
                    else
                    {
                        // Move files with new names
                        if (!File.Exists(newConfigFileNamePath))
                        {
                            FileManager.Move(configFile, newConfigFileNamePath);
                        }
                        else
                        {
                            // The old file's keys are added to the existing new file only where
                            // missing, so the new file's values win. The old file is then deleted.
                            UpdateConfigFileValues(configFile, newConfigFileNamePath);

                            File.Delete(configFile);
                        }
                    }

                    WriteLines(new[] { "Rename config files", "Old name: " + configFile, "New name: " + newConfigFileNamePath });
                }

                // Listed again because moves and deletes changed the folder's contents.
                configFiles = System.IO.Directory.GetFiles(pDestinationFolderPath, AllConfigPattern);
            }

            return configFiles;
        }


        private void UpdateConfigFiles(string pDestinationFolderPath, ApplicationType pApplication)
        {
            // Keys must be renamed first so the default check finds the settings under their new
            // paths.
            UpdatePath(pDestinationFolderPath, pApplication);
            UpdateDefaultValue(pDestinationFolderPath);
        }

        /// <summary>
        /// Calls UpdateConfigFile for each entry, which loads and saves the new file once per added
        /// key.
        /// </summary>
        private static void UpdateConfigFileValues(string lConfigFileName, string lNewConfigFileName)
        {
            XmlDocument xmlDoc = new XmlDocument();
            // Load the XML document...
            xmlDoc.Load(lConfigFileName);

            // This XPath finds all of the application setting nodes...
            XmlNodeList nodes = xmlDoc.SelectNodes("//add");

            if (nodes == null)
            {
                return;
            }

            foreach (XmlNode node in nodes)
            {
                if (node.Attributes == null)
                {
                    return;
                }
                // Get the key in the config file .
                string key = node.Attributes["key"].Value;
                string value = node.Attributes["value"].Value;
                UpdateConfigFile(lNewConfigFileName, key, value);
            }
        }

        /// <summary>
        /// Renames matching keys in each config file of the folder and sets a given value where one
        /// exists. Each file is saved once, only if something changed.
        /// </summary>
        private void UpdatePath(string pDestinationSubFolderPath, ApplicationType pApplication)
        {
            Program.UpdateLogFile.WriteLine("UpdatePath: destination = " + pDestinationSubFolderPath);
            Program.UpdateLogFile.WriteLine("UpdatePath: application type = " + pApplication);

            string[] configFiles = RenameConfigFiles(pDestinationSubFolderPath, pApplication);

            m_modifiedFileNames = new List<string>();
            // One document object is reused; each Load replaces its whole content.
            XmlDocument xmlDoc = new XmlDocument();

            foreach (String configFile in configFiles)
            {
                Program.UpdateLogFile.WriteLine("UpdatePath: processing " + configFile);

                // Skips the tool's own config, which holds the mapper table itself.
                if (string.IsNullOrEmpty(configFile) || configFile.Contains(SettingsUpdateToolConfigPath))
                    continue;

                int numberOfChanges = 0;

                xmlDoc.Load(configFile);

                XmlNodeList nodes = xmlDoc.SelectNodes("//add");

                if (nodes == null || nodes.Count == 0)
                    continue;

                foreach (XmlNode node in nodes)
                {
                    if (node.Attributes == null)
                        continue;

                    XmlAttribute xmlKeyAttribute = node.Attributes["key"];
                    if (xmlKeyAttribute == null)
                        continue;

                    // Find the key in the file update configuration...
                    var match = GetMatchFromOldPath(xmlKeyAttribute.Value);

                    if (match == SettingsToUpdate.Empty)
                        continue;

                    var oldPath = match.SettingOldPath;

                    // Get the new path...
                    var newPath = match.SettingNewPath;

                    if (!HasPathChanged(oldPath, newPath))
                        continue;
                    if (oldPath == "Offload.Interop.LocalFile.Directory")
                    {
                        XmlAttribute xmlValueAttribiute = node.Attributes["value"];
                        if (xmlValueAttribiute != null)
                        {
                            string old = xmlValueAttribiute.Value;
                            // Keeps only the drive root of the stored folder. Example:
                            // "D:\Offload\Files" becomes "D:\". A given specific value below still
                            // replaces it.
                            xmlValueAttribiute.Value = Path.GetPathRoot(xmlValueAttribiute.Value);
                            WriteLines(new[] { "Update value", "File: " + Path.GetFileName(configFile), $"Set value to '{xmlValueAttribiute.Value}' from '{old}' for key '{xmlKeyAttribute.Value}'" });
                        }
                    }

                    // Change the key to the new path...
                    xmlKeyAttribute.Value = match.SettingNewPath;

                    // Unlike UpdateValue, this overwrites the existing value on a renamed key.
                    if (!string.IsNullOrEmpty(match.SettingSpecificConfigurationValue))
                    {
                        XmlAttribute xmlValueAttribute = node.Attributes["value"];
                        if (xmlValueAttribute != null)
                        {
                            string lValue = xmlValueAttribute.Value;
                            xmlValueAttribute.Value = match.SettingSpecificConfigurationValue;
                            WriteLines(new[] { "Update value", "File: " + Path.GetFileName(configFile), $"Set value to '{match.SettingSpecificConfigurationValue}' from '{lValue}' for key '{xmlKeyAttribute.Value}'" });
                        }
                    }


                    // Increase the number of changes made to the settings...
                    numberOfChanges++;

                    // A file is listed once no matter how many of its keys changed.
                    if (!m_modifiedFileNames.Contains(configFile))
                    {
                        m_modifiedFileNames.Add(configFile);
                    }

                    WriteLines(new[] { "Update path", "File: " + Path.GetFileName(configFile), $"Path from '{oldPath}' to '{newPath}'" });
                }

                // Save the changes, finally...
                if (numberOfChanges > 0)
                {
                    xmlDoc.SaveAtomically(configFile, ".new.tmp");
                }
            }

            if (m_modifiedFileNames.Count > 0)
            {
                string fileNames = string.Empty;

                foreach (string modifiedFile in m_modifiedFileNames)
                {
                    fileNames += Path.GetFileName(modifiedFile) + "\n";
                }

                WriteLines(new[] { "Update path", "Updated Files", fileNames });
            }

            Program.UpdateLogFile.WriteLine();
        }
        #endregion


        #region Update specific value...

        /// <summary>
        /// Returns null for the empty entry and for an empty file name. UpdateValue treats both as
        /// "skip".
        /// </summary>
        private static string GetSettingConfigFileName(SettingsToUpdate pSettingsToUpdate)
        {
            if (pSettingsToUpdate == SettingsToUpdate.Empty)
            {
                return null;
            }

            string settingConfigFileName = pSettingsToUpdate.SettingSpecificConfigurationFileName;

            if (string.IsNullOrEmpty(settingConfigFileName))
            {
                return null;
            }

            return settingConfigFileName;
        }


        /// <summary>
        /// Null for the empty entry or an empty key. This key is the one UpdateValue writes.
        /// </summary>
        private static string GetSettingPath(SettingsToUpdate pSettingsToUpdate)
        {
            if (pSettingsToUpdate == SettingsToUpdate.Empty)
            {
                return null;
            }

            string settingPath = pSettingsToUpdate.SettingSpecificConfigurationPath;
            if (string.IsNullOrEmpty(settingPath))
            {
                return null;
            }
            return settingPath;
        }


        /// <summary>
        /// Null for the empty entry or an empty value, so the written entry's value is null when
        /// the mapper gives none.
        /// </summary>
        private static string GetSettingValue(SettingsToUpdate pSettingsToUpdate)
        {
            if (pSettingsToUpdate == SettingsToUpdate.Empty)
            {
                return null;
            }

            string settingValue = pSettingsToUpdate.SettingSpecificConfigurationValue;
            if (string.IsNullOrEmpty(settingValue))
            {
                return null;
            }
            return settingValue;
        }

        /// <summary>
        /// Runs on every entry selected by the last UpdateSettingsToUpdate call. Entries without a
        /// specific file are skipped inside UpdateValue.
        /// </summary>
        private void UpdateSpecificValue(string pDestinationFolderPath)
        {
            foreach (SettingsToUpdate settingsUpdated in m_settingsToUpdate)
            {
                UpdateValue(settingsUpdated, pDestinationFolderPath);
            }

            Program.UpdateLogFile.WriteLine();
        }

        /// <summary>
        /// Writes the entry's specific key and value into its own file below the folder. The file
        /// is created when missing, and an existing key keeps its current value.
        /// </summary>
        private void UpdateValue(SettingsToUpdate pSettingsToUpdate, string pDestinationFolderPath)
        {
            if (string.IsNullOrEmpty(GetSettingConfigFileName(pSettingsToUpdate)))
            {
                Program.UpdateLogFile.WriteLine("UpdateValue: Skipped = " + pSettingsToUpdate.SettingOldPath);
                return;
            }

            string lConfigFileName = GetSettingConfigFileName(pSettingsToUpdate);
            string lConfigFileNamePath = pDestinationFolderPath + lConfigFileName;

            string lPath = GetSettingPath(pSettingsToUpdate);
            string lValue = GetSettingValue(pSettingsToUpdate);

            var modified = File.Exists(lConfigFileNamePath) ?
                UpdateConfigFile(lConfigFileNamePath, lPath, lValue)
                : CreateConfigFile(lConfigFileNamePath, lPath, lValue);

            if (modified)
            {
                Program.UpdateLogFile.WriteLine("UpdateValue: updated " + lPath + " in " + lConfigFileNamePath);

                WriteLines(new[]
                {
                    "Update values",
                    "File: " + Path.GetFileName(lConfigFileNamePath),
                    "Path: " + lPath,
                    "Value: " + lValue
                });
            }
        }
        #endregion

        #endregion

        #endregion
        /// <summary>
        /// The ref argument lets each table step report the version it reached. Every shown table
        /// method advances it by one minor version, which is what moves the loop in Upgrade
        /// forward.
        /// </summary>
        private delegate void UpgradeMethod(string sourceFolder, string destinationFolder, ref string currentVersion);
    }
}
