/*
 * Migrates a fixed set of options XML files out of IsolatedStorage folders into a folder named by
 * ProductNameWithStreamingVersion. Execute first handles the machine-wide tree under common
 * application data, then the local application data of every account folder beside the current
 * profile. Each source collects matches for every listed file name, keeps only the newest copy per
 * name, and copies it without overwriting anything already at the destination. Failures are
 * written to Program.UpdateLogFile, which must be set before Execute runs, instead of being
 * thrown.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using System.IO;

namespace QualaZo.Settings.UpdateTool.Upgrades
{
    /// <summary>
    /// Copies options files into the GSC folder (new location in 5.2 and above)
    /// </summary>
    public sealed class OptionsFilesUpgradeTo52
    {
        #region Win32 interop

        /// <summary>
        /// Fills the supplied StringBuilder with the requested folder path; UpgradeLocalPersistence
        /// uses it to find the current profile folder.
        /// </summary>
        [DllImport("shfolder.dll", CharSet = CharSet.Auto)]
        private static extern int SHGetFolderPath(IntPtr hwndOwner, int nFolder, IntPtr hToken, int dwFlags, StringBuilder lpszPath);

        #endregion

        /// <summary>
        /// Folder name searched under both the common and the per-account local application data
        /// roots.
        /// </summary>
        private const string IsolatedStorage = "IsolatedStorage";
        /// <summary>
        /// Each entry is an exact file name used as a search pattern, so only these files are
        /// migrated.
        /// </summary>
        private readonly List<string> m_patrollerFilenames = new List<string>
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
        /// Gets a list of file names that should originated from Roaming or Local folder
        /// </summary>
        public IList<string> FilesSource
        {
            // Returns the backing list itself, so a caller that changes it changes which files
            // both upgrade steps look for.
            get { return m_patrollerFilenames; }
        }

        /// <summary>
        /// Gets the SC version info that is the destination of the options
        /// </summary>
        public static string ProductNameWithStreamingVersion
        {
            // Also used as the destination folder name under common application data and under
            // each account's local application data.
            get { return "Lantedor Security Center 5.2"; }
        }

        /// <summary>
        /// Execute the upgrade operation that migrates options files from machine/user create in 3.X to newer destinations
        /// </summary>
        public void Execute()
        {
            // Each step catches and logs its own exceptions, so a failure in the machine-wide step
            // does not stop the per-account step.
            UpgradeMachinePersistence();
            UpgradeLocalPersistence();
        }

        private void CopyFiles(IEnumerable<string> filePaths, string newPath)
        {
            // The destination folder is created even when there are no files to copy.
            if (!Directory.Exists(newPath))
            {
                Directory.CreateDirectory(newPath);
            }
            foreach (string filePath in filePaths)
            {
                try
                {
                    var fileName = Path.GetFileName(filePath);
                    if (!string.IsNullOrEmpty(fileName))
                    {
                        var newFilePath = Path.Combine(newPath, fileName);
                        // Existing destination files are kept, so running the upgrade again
                        // changes nothing; the 'Copied' line is logged in either case.
                        if (!File.Exists(newFilePath))
                        {
                            File.Copy(filePath, newFilePath, false);
                        }
                        Log($"Copied '{filePath}' to '{newFilePath}'");
                    }
                }
                catch (Exception ex)
                {
                    // A failure on one file is logged and the loop moves on to the next file.
                    Log($"Exception while copying {filePath}: {ex.Message}");
                }
            }
        }

        private IEnumerable<string> GetFiles(string path, string pattern)
        {
            // The search is recursive and the pattern is a bare file name, so it returns
            // same-named files in any subfolder; a missing path throws to the caller.
            return new List<string>(Directory.GetFiles(path, pattern, SearchOption.AllDirectories));
        }

        /// <summary>
        /// Keeps one path per file name, choosing the newest last write time. When two times are
        /// equal, the path seen later wins because of the &gt;= comparison.
        /// </summary>
        private IEnumerable<string> GetLatestConfigFiles(IEnumerable<string> files)
        {
            // Uses the default case-sensitive comparer, so names differing only in case are kept
            // as separate entries.
            Dictionary<string, FileItem> latestByName = new Dictionary<string, FileItem>();
            foreach (string path in files)
            {
                string name = Path.GetFileName(path);
                if (!string.IsNullOrEmpty(name))
                {
                    FileItem existingFile;
                    FileItem currentFile = new FileItem(path);
                    if (latestByName.TryGetValue(name, out existingFile))
                    {
                        // Example: a copy written at 10:00 followed by one written at 10:05 keeps
                        // the 10:05 path, and a later path with the same time also replaces the
                        // earlier one.
                        if (currentFile.Time >= existingFile.Time)
                        {
                            latestByName[name] = currentFile;
                        }
                    }
                    else
                    {
                        latestByName.Add(name, currentFile);
                    }
                }
            }
            // Output follows dictionary enumeration order and is not sorted by name or time.
            List<string> items = new List<string>(latestByName.Count);
            foreach (var kvp in latestByName)
            {
                items.Add(kvp.Value.FilePath);
            }
            return items;
        }

        private void Log(string text)
        {
            // ReSharper disable once PossibleNullReferenceException
            Program.UpdateLogFile.WriteLine(text, 0);
        }

        private void UpgradeLocalPersistence()
        {
            try {
                // For example C:\Users\a\AppData\Local for the current user.
                string appData = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData);

                // Capacity of 260 matches the Windows MAX_PATH limit for the returned path.
                StringBuilder sb = new StringBuilder(260);

                // Get the current user's profile folder
                SHGetFolderPath(IntPtr.Zero, 40, IntPtr.Zero, 0, sb);
                string profileFolder = sb.ToString();

                // for every account folder beside the current profile
                string profilesRoot = Path.GetDirectoryName(profileFolder);
                // profilesRoot is the parent of the profile, such as C:\Users, and is null when
                // the profile path is a root.
                if (profilesRoot != null)
                {
                    string[] accounts = Directory.GetDirectories(profilesRoot);
                    foreach (var accountFolder in accounts)
                    {
                        // Example: with local app data C:\Users\a\AppData\Local and profile
                        // C:\Users\a this yields AppData\Local, which is then re-rooted under each
                        // account, such as C:\Users\b\AppData\Local.
                        string rootFolder = appData.Replace(profileFolder + @"\", "");
                        string rootFolderLocalStorage = Path.Combine(accountFolder, rootFolder);
                        string isolatedStorageLocal = Path.Combine(rootFolderLocalStorage, IsolatedStorage);

                        var answer = new List<string>();
                        foreach (var filename in FilesSource)
                        {
                            // An account with no IsolatedStorage folder, or one that cannot be
                            // read, throws here and is skipped silently, leaving no files for that
                            // account.
                            try
                            {
                                var foundFiles = GetFiles(isolatedStorageLocal, filename);
                                if (foundFiles != null)
                                {
                                    answer.AddRange(foundFiles);
                                }
                            }
                            catch
                            {
                            }
                        }

                        // Errors for one account are logged with its folder and the loop continues
                        // with the next account.
                        try
                        {
                            IEnumerable<string> files = GetLatestConfigFiles(answer);
                            // CopyFiles creates this folder for each account folder that reaches
                            // it, even when none of its files were found.
                            var newPath = Path.Combine(rootFolderLocalStorage, ProductNameWithStreamingVersion);
                            CopyFiles(files, newPath);
                        }
                        catch (Exception ex)
                        {
                            Log($"Exception while upgrading options for {accountFolder}: {ex.Message}");
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // Catches failures outside the per-account handlers, such as listing the profiles
                // root.
                Log($"Exception in UpgradeLocalPersistence: {ex.Message}");
            }
        }

        private void UpgradeMachinePersistence()
        {
            try
            {
                List<string> allFiles = new List<string>();
                // For example C:\ProgramData\IsolatedStorage.
                string rootFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
                rootFolder = Path.Combine(rootFolder, IsolatedStorage);
                // Only subfolders are listed, not the root itself; a missing root throws, and the
                // whole machine-wide step is logged and skipped.
                string[] foundDirs = System.IO.Directory.GetDirectories(rootFolder, "*", System.IO.SearchOption.AllDirectories);
                foreach (string folder in foundDirs)
                {
                    foreach (var filename in FilesSource)
                    {
                        // Because each search is recursive, a file in a nested folder is found
                        // once for every folder above it; there is no per-folder catch, so one
                        // unreadable folder ends this step.
                        var foundFiles = GetFiles(folder, filename);
                        if (foundFiles != null)
                        {
                            allFiles.AddRange(foundFiles);
                        }
                    }
                }
                // Duplicates from the overlapping recursive searches collapse here into one path
                // per file name.
                IEnumerable<string> files = GetLatestConfigFiles(allFiles);
                var newPath = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData), ProductNameWithStreamingVersion);
                CopyFiles(files, newPath);
            }
            catch (Exception ex)
            {
                Log($"Exception in UpgradeMachinePersistence: {ex.Message}");
            }
        }

        /// <summary>
        /// File item class, helpful to keep meta data (last write time)
        /// </summary>
        private sealed class FileItem
        {
            /// <summary>
            /// Full source path, passed on to CopyFiles.
            /// </summary>
            public string FilePath { get; private set; }
            /// <summary>
            /// Last write time read once in the constructor and used by GetLatestConfigFiles.
            /// </summary>
            public DateTime Time { get; private set; }

            public FileItem(string filePath)
            {
                FilePath = filePath;
                // Uses last write time, not creation time, to decide which copy is newest.
                Time = File.GetLastWriteTime(filePath);
            }

            /// <summary>
            /// Shows the path when an item is printed or inspected.
            /// </summary>
            public override string ToString()
            {
                return FilePath;
            }
        }
    }
}
