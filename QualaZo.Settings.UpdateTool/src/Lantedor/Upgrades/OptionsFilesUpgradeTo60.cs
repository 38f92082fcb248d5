/*
 * Collects known options XML files from isolated storage folders and copies the newest copy of
 * each file name into a fixed options folder. It does this once machine-wide, under common
 * application data, and then once for each user profile, under that profile's local application
 * data. In each pass, candidate paths are gathered by file name and reduced to one path per name
 * by last write time. The result then goes to CopyFiles. Exceptions are caught and written to the
 * update log, so one bad folder or file does not stop the rest.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using QualaZo.Settings.UpdateTool;

namespace Lantedor.Upgrades
{
    public sealed class OptionsFilesUpgradeTo60
    {
        private const string IsolatedStorage = "IsolatedStorage";

        /// <summary>
        /// CSIDL value passed to SHGetFolderPath to ask for the current user's profile folder.
        /// </summary>
        private const int CSIDL_PROFILE = 40;

        [DllImport("shfolder.dll", EntryPoint = "SHGetFolderPath", CharSet = CharSet.Auto)]
        private static extern int SHGetFolderPath(IntPtr hwndOwner, int nFolder, IntPtr hToken, int dwFlags, StringBuilder lpszPath);

        public IList<string> FilesSource => m_patrollerFilenames;

        /// <summary>
        /// Relative path with a trailing separator, combined under a base folder to form each
        /// destination.
        /// </summary>
        public static string LantedorQualaZoPatrollerOptionsFolder => "Lantedor\\QualaZo Patroller\\";

        /// <summary>
        /// Copy offending files to the new folder.
        /// </summary>
        public void Execute()
        {
            // Each step catches and logs its own exceptions, so the per-user pass still runs if
            // the machine pass fails.
            UpgradeMachinePersistence();
            UpgradeLocalPersistence();
        }

        private void CopyFiles(IEnumerable<string> filePaths, string newPath)
        {
            // Make sure the destination folder exist
            if (!Directory.Exists(newPath))
            {
                // CreateDirectory also creates any missing parent folders.
                Directory.CreateDirectory(newPath);
            }

            // Copy files
            foreach (var filePath in filePaths)
            {
                // A failure on one file is logged and the loop moves on to the next file.
                try
                {
                    var fileName = Path.GetFileName(filePath);
                    if (!string.IsNullOrEmpty(fileName))
                    {
                        var destinationPath = Path.Combine(newPath, fileName);
                        // An existing destination is never overwritten, so a second run keeps
                        // earlier copies. The log line below is written even when no copy
                        // happened.
                        if (!File.Exists(destinationPath))
                        {
                            File.Copy(filePath, destinationPath);
                        }

                        Log(string.Format("Copied '{0}' to '{1}'", filePath, destinationPath));
                    }
                }
                catch (Exception ex)
                {
                    Log(string.Format("Exception while copying {0}: {1}", filePath, ex.Message));
                }
            }
        }

        /// <summary>
        /// The pattern here is always a literal file name, so this finds that name at any depth
        /// below path. It throws if path does not exist.
        /// </summary>
        private IEnumerable<string> GetFiles(string path, string pattern) =>
            new List<string>(Directory.GetFiles(path, pattern, SearchOption.AllDirectories));

        /// <summary>
        /// Keeps one path per file name, choosing the one with the latest write time. Because the
        /// test is &gt;=, ties go to the later path in the input. Example: copies of
        /// HitsOptions.xml written at 10:00 and 11:00 yield only the 11:00 path.
        /// </summary>
        private IEnumerable<string> GetLatestConfigFiles(IEnumerable<string> files)
        {
            var config = new Dictionary<string, FileItem>();

            foreach (var file in files)
            {
                var name = Path.GetFileName(file);
                if (!string.IsNullOrEmpty(name))
                {
                    var item = new FileItem(file);

                    if (config.TryGetValue(name, out var existing))
                    {
                        if (item.Time >= existing.Time)
                        {
                            config[name] = item;
                        }
                    }
                    else
                    {
                        config.Add(name, item);
                    }
                }
            }

            // The output follows dictionary enumeration order, not input order.
            var filePaths = new List<string>(config.Count);
            foreach (var item in config)
            {
                filePaths.Add(item.Value.FilePath);
            }

            return filePaths;
        }

        private void Log(string text) => Program.UpdateLogFile.WriteLine(text);

        private void UpgradeLocalPersistence()
        {
            try
            {
                // --local
                var local = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);

                // The buffer holds 260 characters. The call's return code is not checked, so a
                // failure leaves profilePath as whatever the buffer holds.
                var profileBuffer = new StringBuilder(260);
                SHGetFolderPath(IntPtr.Zero, CSIDL_PROFILE, IntPtr.Zero, 0, profileBuffer);
                var profilePath = profileBuffer.ToString();

                // The parent of the current profile, for example C:\Users for C:\Users\name. Each
                // subfolder of it is then treated as a profile folder.
                var profilesRoot = Path.GetDirectoryName(profilePath);
                if (profilesRoot == null)
                {
                    return;
                }

                var directories = Directory.GetDirectories(profilesRoot);
                foreach (var directory in directories)
                {
                    // "Local" is the only one we care about
                    var appLocal = local.Replace(profilePath + "\\", "");

                    // The local application data path with the current profile prefix removed,
                    // e.g. AppData\Local, is re-rooted under each profile folder.
                    var companyPath = Path.Combine(directory, appLocal);
                    var isolated = Path.Combine(companyPath, IsolatedStorage);

                    var files = new List<string>();
                    foreach (var filename in FilesSource)
                    {
                        // A profile without an isolated storage folder makes GetFiles throw; that
                        // name is silently skipped for that profile.
                        try
                        {
                            var patrollerFiles = GetFiles(isolated, filename);
                            if (patrollerFiles != null)
                            {
                                files.AddRange(patrollerFiles);
                            }
                        }
                        catch
                        {
                        }
                    }

                    try
                    {
                        var latest = GetLatestConfigFiles(files);
                        // The destination lies inside that same profile's local application data.
                        var lantedor = Path.Combine(companyPath, LantedorQualaZoPatrollerOptionsFolder);
                        CopyFiles(latest, lantedor);
                    }
                    catch (Exception e)
                    {
                        Log(string.Format("Exception while upgrading options for {0}: {1}", directory, e.Message));
                    }
                }
            }
            catch (Exception e)
            {
                Log(string.Format("Exception in UpgradeLocalPersistence: {0}", e.Message));
            }
        }

        private void UpgradeMachinePersistence()
        {
            try
            {
                var files = new List<string>();

                // --machine
                var machine = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                machine = Path.Combine(machine, IsolatedStorage);

                // Each subfolder at any depth is listed and then searched recursively again, so
                // one file can be collected several times. GetLatestConfigFiles reduces these to
                // one entry per name.
                var folders = Directory.GetDirectories(machine, "*", SearchOption.AllDirectories);
                foreach (var folder in folders)
                {
                    foreach (var filename in FilesSource)
                    {
                        var patrollerFiles = GetFiles(folder, filename);
                        if (patrollerFiles != null)
                        {
                            files.AddRange(patrollerFiles);
                        }
                    }
                }

                var latest = GetLatestConfigFiles(files);

                var commonAppDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                var lantedorFolderPath = Path.Combine(commonAppDataFolder, LantedorQualaZoPatrollerOptionsFolder);
                CopyFiles(latest, lantedorFolderPath);
            }
            catch (Exception e)
            {
                Log(string.Format("Exception in UpgradeMachinePersistence: {0}", e.Message));
            }
        }

        /// <summary>
        /// The file names searched for in both passes; also exposed through FilesSource.
        /// </summary>
        private readonly List<string> m_patrollerFilenames = new List<string>()
        {
            "AdvancedOptions.xml",
            "CamerasOptions.xml",
            "ContextOptions.xml",
            "HitsOptions.xml",
            "Patroller.CoreOptions.xml",
            "Patroller.WindowOptionsExtension.xml",
            "PatrollerGeneralOptions.xml",
            "PositioningOptions.xml",
            "SecurityCenterOptions.xml",
            "UserInterfaceOptions.xml"
        };

        /// <summary>
        /// Pairs a path with its last write time, read once at construction and used for the
        /// newest-copy comparison.
        /// </summary>
        private sealed class FileItem
        {
            public FileItem(string filePath)
            {
                FilePath = filePath;
                Time = File.GetLastWriteTime(filePath);
            }

            public string FilePath { get; private set; }
            public DateTime Time { get; private set; }

            public override string ToString() => FilePath;
        }
    }
}
