/*
 * Builds a zip archive from ZipBuilderSettings: folders copied recursively or at one level, file
 * masks, custom files written by callbacks, with the errors met along the way written into an
 * error log entry. ZipBuilderFactory.New hands a ZipBuilderConfiguration to the caller, whose
 * Include* methods name the patroller's known folders (relative to the source folder).
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;
using Lantedor.QualaZo.Common.Configuration;
using Lantedor.QualaZo.Common.Facades;

namespace Lantedor.QualaZo.Patroller.Core.Utilities
{
    internal static class ZipBuilderFactory
    {
        public static ZipBuilder New(Action<ZipBuilderConfiguration> configure)
        {
            var settings = new ZipBuilderSettings();
            configure(new ZipBuilderConfiguration(settings));
            return new ZipBuilder(settings);
        }
    }

    internal class ZipBuilderConfiguration
    {
        private readonly ZipBuilderSettings m_settings;

        public ZipBuilderConfiguration(ZipBuilderSettings settings)
        {
            m_settings = settings;
        }

        public void UsingErrorLogFileName(string fileName) => m_settings.ErrorLogFileName = fileName;

        public void UsingSourceFolder(string folder) => m_settings.SourceFolder = folder;

        public void SetDeleteFilesOnSuccess(bool deleteFiles) => m_settings.DeleteFiles = deleteFiles;

        public void ExcludeFromDeletion(string fileName) => m_settings.DeleteFilesExclusions.Add(fileName);

        public void IncludeCustomFile(string fileName, Action<StreamWriter, TextWriter> write) => m_settings.CustomFileDefinitions[fileName] = write;

        public void IncludeLogs()
        {
            m_settings.FileMaskDefinitions.Add(Tuple.Create(string.Empty, "*.log", "Logs"));
            m_settings.RecursiveFolderDefinitions["Logs"] = "Logs";
        }

        public void IncludePatrollerSettings()
        {
            m_settings.FileMaskDefinitions.Add(Tuple.Create(string.Empty, "options.config", PatrollerKnownFolders.TargetMobileClient));
            m_settings.FileMaskDefinitions.Add(Tuple.Create(string.Empty, "*.gconfig", PatrollerKnownFolders.TargetMobileClient));
            m_settings.RecursiveFolderDefinitions["ConfigurationFiles"] = PatrollerKnownFolders.TargetConfigurationFiles;
            m_settings.RecursiveFolderDefinitions["HotlistFiles"] = PatrollerKnownFolders.TargetHotlistFiles;
            m_settings.RecursiveFolderDefinitions["PermitFiles"] = PatrollerKnownFolders.TargetPermitFiles;
        }

        public void IncludeMobileClient()
        {
            IncludePatrollerSettings();
            m_settings.RecursiveFolderDefinitions["Live"] = PatrollerKnownFolders.TargetLiveFiles;
            m_settings.RecursiveFolderDefinitions["TransferFiles"] = PatrollerKnownFolders.TargetTransferFiles;
            m_settings.RecursiveFolderDefinitions["TemplateFiles"] = PatrollerKnownFolders.TargetTemplateFiles;
        }

        public void IncludeApplicationData()
        {
            m_settings.RecursiveFolderDefinitions[PatrollerKnownFolders.SourceCommonAppData] = PatrollerKnownFolders.TargetCommonAppData;
            m_settings.RecursiveFolderDefinitions[PatrollerKnownFolders.SourceLocalAppData] = PatrollerKnownFolders.TargetLocalAppData;
        }
    }

    internal class ZipBuilder
    {
        private readonly ZipBuilderSettings m_settings;

        public ZipBuilder(ZipBuilderSettings settings)
        {
            m_settings = settings;
        }

        public Task<CreationResult> BuildAsync(string zipFilePath)
        {
            return Task.Run(() => Build(zipFilePath));
        }

        private CreationResult Build(string zipFilePath)
        {
            var errorLog = new StringWriter();
            var archivedFiles = new List<string>();
            try
            {
                using (var archive = ZipFile.Open(zipFilePath, ZipArchiveMode.Create))
                {
                    foreach (var folder in m_settings.RecursiveFolderDefinitions)
                        AddFolder(archive, folder.Key, "*", folder.Value, SearchOption.AllDirectories, archivedFiles, errorLog);
                    foreach (var folder in m_settings.SingleFolderDefinitions)
                        AddFolder(archive, folder.Key, "*", folder.Value, SearchOption.TopDirectoryOnly, archivedFiles, errorLog);
                    foreach (var mask in m_settings.FileMaskDefinitions)
                        AddFolder(archive, mask.Item1, mask.Item2, mask.Item3, SearchOption.TopDirectoryOnly, archivedFiles, errorLog);

                    foreach (var custom in m_settings.CustomFileDefinitions)
                    {
                        try
                        {
                            var entry = archive.CreateEntry(ZipName(m_settings.ZipBaseFolder, custom.Key));
                            using (var writer = new StreamWriter(entry.Open()))
                            {
                                custom.Value(writer, errorLog);
                            }
                        }
                        catch (Exception exception)
                        {
                            errorLog.WriteLine("Cannot write {0}: {1}", custom.Key, exception);
                        }
                    }

                    foreach (var callback in m_settings.AddFileCallbacks)
                    {
                        callback((name, content) =>
                        {
                            using (var stream = archive.CreateEntry(ZipName(m_settings.ZipBaseFolder, name)).Open())
                            {
                                stream.Write(content, 0, content.Length);
                            }
                        });
                    }

                    if (errorLog.GetStringBuilder().Length > 0 && !string.IsNullOrEmpty(m_settings.ErrorLogFileName))
                    {
                        using (var writer = new StreamWriter(archive.CreateEntry(ZipName(m_settings.ZipBaseFolder, m_settings.ErrorLogFileName)).Open()))
                        {
                            writer.Write(errorLog.ToString());
                        }
                    }
                }
            }
            catch (Exception)
            {
                return CreationResult.Failed;
            }

            if (errorLog.GetStringBuilder().Length > 0)
                return CreationResult.PartiallySucceeded;

            if (m_settings.DeleteFiles)
            {
                foreach (var file in archivedFiles.Where(f => !m_settings.DeleteFilesExclusions.Contains(Path.GetFileName(f), StringComparer.OrdinalIgnoreCase)))
                    File.Delete(file);
            }
            return CreationResult.Succeeded;
        }

        private void AddFolder(ZipArchive archive, string folder, string mask, string zipFolder, SearchOption searchOption, List<string> archivedFiles, TextWriter errorLog)
        {
            var sourceFolder = Path.Combine(m_settings.SourceFolder ?? string.Empty, folder ?? string.Empty);
            if (!Directory.Exists(sourceFolder))
                return;

            foreach (var file in Directory.GetFiles(sourceFolder, mask, searchOption))
            {
                if (m_settings.ExcludedFiles.Contains(Path.GetFileName(file), StringComparer.OrdinalIgnoreCase) || archivedFiles.Contains(file))
                    continue;
                try
                {
                    var relative = file.Substring(sourceFolder.Length).TrimStart(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
                    using (var source = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    using (var target = archive.CreateEntry(ZipName(m_settings.ZipBaseFolder, Path.Combine(zipFolder ?? string.Empty, relative))).Open())
                    {
                        source.CopyTo(target);
                    }
                    archivedFiles.Add(file);
                }
                catch (Exception exception)
                {
                    errorLog.WriteLine("Cannot add {0}: {1}", file, exception.Message);
                }
            }
        }

        private static string ZipName(string baseFolder, string name)
        {
            return Path.Combine(baseFolder ?? string.Empty, name).Replace('\\', '/');
        }
    }
}
