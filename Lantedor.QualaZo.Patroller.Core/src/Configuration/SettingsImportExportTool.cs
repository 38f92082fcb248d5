using Lantedor.QualaZo.Common.Configuration;
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Common.Facades;
using Lantedor.QualaZo.Common.Infrastructure.Extensions;
using Lantedor.QualaZo.Patroller.Core.Utilities;
using Lantedor.QualaZo.Resource.Strings;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;
using System.Xml;
using static Lantedor.QualaZo.Common.Configuration.PatrollerKnownFolders;

namespace Lantedor.QualaZo.Patroller.Core.Configuration
{
    /// <summary>
    /// Tool to import and export patroller settings.
    /// </summary>
    public class SettingsImportExportTool
    {
        #region Private Members

        /// <summary>
        /// Options config file.
        /// </summary>
        private const string SourceOptionsConfigFile = "options.config";
        /// <summary>
        /// Target options config file.
        /// </summary>
        private static readonly string TargetOptionsConfigFile = Path.Combine(TargetMobileClient, SourceOptionsConfigFile);
        /// <summary>
        /// Zip file name (without zip file extension).
        /// </summary>
        private static string s_zipFileName;
        #endregion

        #region Public Members

        /// <summary>
        /// Zip file name without the file extension. Also used to validate the selected zip file path.
        /// </summary>
        public static string ZipFileName
        {
            get
            {
                // The name is built once and cached for the life of the process, so a change to
                // the product version only shows up after a restart.
                if (String.IsNullOrEmpty(s_zipFileName))
                {
                    var version = Product.Version;
                    // Only major and minor go into the name, so archives from any build of the
                    // same release, for example 5.11, pass the prefix check in
                    // IsSettingsFileValid.
                    s_zipFileName = $"PatrollerSettings {version.Major}.{version.Minor}";
                }
                return s_zipFileName;
            }
        }

        /// <summary>
        /// Source folder where files should be copied from
        /// </summary>
        private static string SourceFolder => Path.GetDirectoryName(Product.Location) + Path.DirectorySeparatorChar;

        /// <summary>
        /// Error message.
        /// </summary>
        public string ErrorMessage { get; private set; }

        /// <summary>
        /// Triggered when the export process has completed
        /// </summary>
        public event Action<CreationResult, string> ExportCompleted;

        /// <summary>
        /// Triggered when the import process has completed
        /// </summary>
        public event Action<CreationResult, string> ImportCompleted;

        #endregion

        #region Public Methods

        /// <summary>
        /// Verifies if the specified settings file was created using this tool.
        /// </summary>
        /// <param name="path">Settings file path.</param>
        /// <returns><see langword="true"/> if the file is a settings, <see langword="false"/> otherwise.</returns>
        public static bool IsSettingsFileValid(string path)
        {
            var isValid = false;

            if (File.Exists(path))
            {
                var fileName = Path.GetFileName(path);
                if(fileName != null)
                {
                    // Validity is only a file name prefix test; the archive contents are not
                    // opened or checked here.
                    isValid = fileName.StartsWith(ZipFileName + " ");
                }
            }

            MessageManager.This.PostInfo("Settings Import Export", $"Settings file is {(isValid ? "valid" : "NOT valid")}: '{path}'");
            return isValid;
        }

        /// <summary>
        /// Exports the patroller settings to a zip file on the desktop.
        /// </summary>
        /// <returns>Task to be completed async.</returns>
        public Task ExportSettingsAsync()
        {
            // Cleared before the work starts, so a caller reading ErrorMessage after the completed
            // event sees only this run's outcome.
            ErrorMessage = string.Empty;
            return Task.Factory.StartNew
                (
                    () =>
                    {
                        var zipFilePath = GenerateZipFilePath();

                        MessageManager.This.PostInfo("Settings Import Export", "Exporting settings...");

                        var settingsBuilder = ZipBuilderFactory.New(config =>
                        {
                            config.UsingSourceFolder(SourceFolder);
                            config.IncludePatrollerSettings();
                        });

                        var task = settingsBuilder.BuildAsync(zipFilePath);
                        // Blocking here is acceptable because this body already runs on a worker
                        // thread started by the task factory.
                        task.Wait();

                        if (task.Result.Equals(CreationResult.Failed))
                        {
                            MessageManager.This.PostError("Settings Import Export", "Settings export has failed");
                            ErrorMessage = Language.STE_MESSAGE_SETTINGS_EXPORT_ERROR;
                        }
                        else
                        {
                            MessageManager.This.PostInfo("Settings Import Export", "Settings export was successful");
                        }

                        // The completed event is raised on the worker thread, not on the caller's
                        // thread, for both success and failure.
                        RaiseExportCompleted(task.Result, zipFilePath);
                    }
                );
        }

        /// <summary>
        /// Imports patroller settings from the specified zip file.
        /// </summary>
        /// <param name="filePath">Zip file path.</param>
        /// <returns>Task to be completed async.</returns>
        public Task ImportSettingsAsync(string filePath)
        {
            ErrorMessage = string.Empty;
            return Task.Factory.StartNew
                (
                    () =>
                    {
                        try
                        {
                            MessageManager.This.PostInfo("Settings Import Export", "Creating settings backup...");
                            // The backup goes to the desktop under a " Backup" name, so it cannot
                            // be confused with a normal export and it still starts with
                            // ZipFileName.
                            var zipFilePath = GenerateZipFilePath(true);

                            var settingsBuilder = ZipBuilderFactory.New(config =>
                            {
                                config.UsingSourceFolder(SourceFolder);
                                config.IncludePatrollerSettings();

                                // The backup build deletes the settings files it has archived, so
                                // the import writes into a clean state; options.config is kept
                                // because it is merged rather than replaced.
                                config.SetDeleteFilesOnSuccess(true);
                                config.ExcludeFromDeletion(SourceOptionsConfigFile);
                            });

                            // Stays Error when the backup fails, and in that case no import is
                            // attempted at all.
                            var creationResult = CreationResult.Failed;

                            var exportTask = settingsBuilder.BuildAsync(zipFilePath);
                            exportTask.Wait();

                            if (exportTask.Result.Equals(CreationResult.Succeeded))
                            {
                                creationResult = CreationResult.Succeeded;
                                if (!ImportSettings(filePath))
                                {
                                    creationResult = CreationResult.Failed;
                                    ErrorMessage = $"{Language.STE_MESSAGE_SETTINGS_IMPORT_ERROR} {Language.STE_MESSAGE_SETTINGS_IMPORT_ERROR_RESTORE_OK}";
                                    // Restoring from the backup just taken is the rollback path;
                                    // it runs only after the first import has already removed its
                                    // own partial files.
                                    if (!ImportSettings(zipFilePath))
                                    {
                                        ErrorMessage = $"{Language.STE_MESSAGE_SETTINGS_IMPORT_ERROR} {Language.STE_MESSAGE_SETTINGS_IMPORT_ERROR_RESTORE_FAILED}";
                                    }
                                }
                            }
                             
                            if (creationResult.Equals(CreationResult.Failed))
                            {
                                MessageManager.This.PostError("Settings Import Export", $"Settings import has failed: {ErrorMessage}");
                            }
                            else
                            {
                                MessageManager.This.PostInfo("Settings Import Export", "Settings import was successful");
                            }

                            // The path reported is the backup archive, not the imported file, so
                            // the caller can point the user at it.
                            RaiseImportCompleted(creationResult, zipFilePath);
                        }
                        catch (Exception e)
                        {
                            MessageManager.This.PostError("Settings Import Export", "Import of settings has failed", e);
                            ErrorMessage = Language.STE_MESSAGE_SETTINGS_IMPORT_ERROR;
                            // An empty path tells listeners that no backup archive can be
                            // referenced.
                            RaiseImportCompleted(CreationResult.Failed, string.Empty);
                        }
                    }
                );
        }

        /// <summary>
        /// Extracts a file from a zip.
        /// </summary>
        /// <param name="targetFile">Path to extract the file to.</param>
        /// <param name="zipEntry">Zip entry representing the file to be extracted.</param>
        private static void ExtractFile(string targetFile, ZipArchiveEntry zipEntry)
        {
            MessageManager.This.PostInfo("Settings Import Export", $"Extracting '{zipEntry.Name}' to '{targetFile}'");
            using (var stream = zipEntry.Open())
            {
                var directoryPath = Path.GetDirectoryName(targetFile);
                

                if (directoryPath != null && !Directory.Exists(directoryPath))
                {
                    Directory.CreateDirectory(directoryPath);
                }
              
                using (var fileStream = File.Create(targetFile))
                {
                    // The buffer is sized to the entry's uncompressed length, so it is allocated
                    // once per entry; an empty entry gives a zero-length buffer, the first read
                    // returns 0, and an empty file is created.
                    var buffer = new byte[zipEntry.Length];
                    int bytesRead;
                    do
                    {
                        bytesRead = stream.Read(buffer, 0, buffer.Length);
                        fileStream.Write(buffer, 0, bytesRead);
                    } while (bytesRead > 0);
                }
            }
        }

        #endregion

        #region Private Methods
        /// <summary>
        /// Generates a file path to export the settings to.
        /// </summary>
        /// <param name="isBackup">Flag indicating whether the zip file is a backup.</param>
        /// <returns>Zip file path.</returns>
        private static string GenerateZipFilePath(bool isBackup = false)
        {
            // The second-resolution timestamp keeps names unique between runs, but two calls
            // within the same second produce the same path.
            var fileName = isBackup
                ? $"{ZipFileName} Backup [{DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss")}].zip"
                : $"{ZipFileName} [{DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss")}].zip";

            return $"{Environment.GetFolderPath(Environment.SpecialFolder.Desktop)}{Path.DirectorySeparatorChar}{fileName}";
        }

        /// <summary>
        /// Imports the options.config file.
        /// </summary>
        /// <param name="optionsConfigPath">Target options config path.</param>
        /// <param name="entry">Zip archive entry for the options.config file.</param>
        private static void ImportOptionsConfig(string optionsConfigPath, ZipArchiveEntry entry)
        {
            // An existing options.config is merged: only the Options value is copied from the
            // archive so the rest of the local file is preserved.
            if (File.Exists(optionsConfigPath))
            {
                // Extract options section from the options.config entry in the zip file.
                using (var inputStream = entry.Open())
                {
                    var patrollerOptionsConfig = new XmlDocument();
                    patrollerOptionsConfig.Load(inputStream);
                    var optionsSection = patrollerOptionsConfig.SelectSingleNode("//configuration/appSettings/add[@key='Options']/@value");

                    // If either document lacks the Options setting, the local file is left
                    // untouched and no error is reported.
                    if (optionsSection != null)
                    {
                        // Load existing options config file and import the options section from the zip package
                        var importedOptionsConfig = new XmlDocument();
                        importedOptionsConfig.Load(optionsConfigPath);
                        var existingOptionsConfig = importedOptionsConfig.SelectSingleNode("//configuration/appSettings/add[@key='Options']/@value");
                        if (existingOptionsConfig != null)
                        {
                            // Override options section with new settings
                            existingOptionsConfig.Value = optionsSection.Value;
                            // Saved atomically so a failure part-way cannot leave a truncated
                            // options.config.
                            importedOptionsConfig.SaveAtomically(optionsConfigPath);
                        }
                    }
                }
            }
            else
            {
                // Options.config file does not exist, create it
                ExtractFile(optionsConfigPath, entry);
            }
        }

        /// <summary>
        /// Imports the specific settings from a zip file back into the patroller app.
        /// </summary>
        /// <param name="zipFilePath">Zip file path.</param>
        /// <returns><see langword="true"/>if the import has succeeded, <see langword="false"/> otherwise.</returns>
        private static bool ImportSettings(string zipFilePath)
        {
            // Stays false when the archive holds no matching entries, so an empty or unrelated zip
            // counts as a failed import.
            var success = false;

            var createdFiles = new List<string>();
            try
            {
                MessageManager.This.PostInfo("Settings Import Export", "Importing settings...");
                MessageManager.This.PostInfo("Settings Import Export", $"Extracting zip file '{zipFilePath}'");
                using (var zipArchive = ZipFile.OpenRead(zipFilePath))
                {
                    // Only configuration and XML entries are imported; anything else in the
                    // archive is ignored.
                    var patrollerSettings = zipArchive.Entries.Where(e => e.Name.EndsWith(".config") || e.Name.EndsWith(".gconfig") || e.Name.EndsWith(".xml"));
                    foreach (var entry in patrollerSettings)
                    {
                        // Creates local file path from zip entry
                        var newName = entry.FullName.Replace('/', Path.DirectorySeparatorChar);
                        // Entries matching no known folder are written relative to the current
                        // working directory.
                        var localPath = ".";

                        if (newName.StartsWith(TargetHotlistFiles))
                        {
                            // Elements located in Program data folder path goes to local application data folder path
                            localPath = SourceHotlistFiles;
                        }
                        else if (newName.StartsWith(TargetPermitFiles))
                        {
                            // Elements located in Program data folder path goes to local application data folder path
                            localPath = SourcePermitFiles;
                        }
                        else if (newName.StartsWith(TargetConfigurationFiles))
                        {
                            // Elements located in Program data folder path goes to local application data folder path
                            localPath = SourceConfigurationFiles;
                        }
                        else
                        {
                            if (newName.EqualsIgnoreCase(TargetOptionsConfigFile))
                            {
                                var optionsConfigPath = Path.Combine(PatrollerExecutable, SourceOptionsConfigFile);
                                ImportOptionsConfig(optionsConfigPath, entry);
                                // options.config is merged in place, so it is neither tracked for
                                // rollback nor passed to the generic extraction below.
                                continue;
                            }
                            else
                            {
                                if (newName.StartsWith(TargetMobileClient))
                                {
                                    // Elements located in .\QualaZo\Patroller Folder
                                    localPath = PatrollerExecutable;
                                }
                                else if (newName.StartsWith(TargetCommonAppData))
                                {
                                    // Elements located in C:\ProgramData\QualaZo folder goes to program data folder path
                                    localPath = SourceCommonAppData;
                                }
                                else if (newName.StartsWith(TargetLocalAppData))
                                {
                                    // Elements located in C:\ProgramData\QualaZo folder goes to program data folder path
                                    localPath = SourceLocalAppData;
                                }
                            }
                        }

                        // Only the file name is kept, so any subfolders inside the archive are
                        // flattened into the target folder.
                        var filePath = Path.Combine(localPath, Path.GetFileName(entry.Name) ?? string.Empty);
                        // The path is recorded before extraction so that a half-written file is
                        // also removed on failure.
                        createdFiles.Add(filePath);
                        ExtractFile(filePath, entry);
                        success = true;
                    }
                }
            }
            catch
            {
                success = false;
                // Rollback deletes only files written by this call; a merged options.config is not
                // reverted.
                foreach (string filePath in createdFiles.Where(File.Exists))
                {
                    File.Delete(filePath);
                }
            }
            finally
            {
                createdFiles.Clear();
            }
            return success;
        }
        #endregion

        #region Private Events
        private void RaiseExportCompleted(CreationResult result, string path)
        {
            ExportCompleted?.Invoke(result, path);
        }

        private void RaiseImportCompleted(CreationResult result, string path)
        {
            ImportCompleted?.Invoke(result, path);
        }
        #endregion
    }
}
