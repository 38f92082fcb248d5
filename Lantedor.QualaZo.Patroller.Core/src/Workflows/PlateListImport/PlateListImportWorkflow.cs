using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Media;
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Common.Services.Xml;
using Lantedor.QualaZo.Matching.IO;
using Lantedor.IO;

namespace Lantedor.QualaZo.Patroller.Core.Workflows.PlateListImport
{
    /// <summary>
    /// This class defines a PlateListImportWorkflow
    /// </summary>
    /// <exclude/>
    public class PlateListImportWorkflow
    {
        #region Static methods

        /// <summary>
        /// Builds the hash.
        /// </summary>
        /// <param name="sourceDataFilePath">The source data file path.</param>
        /// <returns>hash code.</returns>
        public static string BuildHash(string sourceDataFilePath)
        {
            // The hash depends only on the file's last write time, not its content, so rewriting
            // the file with the same timestamp keeps the same output name.
            var info = new FileInfo(sourceDataFilePath);
            string hash;

            using (SHA1Managed algorithm = new SHA1Managed())
            {
                // Ticks are formatted with the invariant culture so the same timestamp always
                // yields the same hash on any machine locale.
                byte[] checksum = algorithm.ComputeHash(Encoding.UTF8.GetBytes(info.LastWriteTimeUtc.Ticks.ToString(CultureInfo.InvariantCulture)));
                // SHA-1 gives 20 bytes, so the result is 40 uppercase hex characters with the
                // dashes removed.
                hash = BitConverter.ToString(checksum).Replace("-", string.Empty);
            }

            return hash;
        }

        /// <summary>
        /// The filename for output is based on a GUID computed from the input file name
        /// and on a hash of the input file's last write time. If the source data is updated,
        /// the hash changes, so a new output filename is used.
        /// </summary>
        /// <param name="sourceDataFilePath">The source data file path.</param>
        /// <param name="type">The list type.</param>
        /// <param name="isSchema">if set to <c>true</c> build destination file path for schema file; otherwise, data file path.</param>
        /// <returns>string</returns>
        public static string GetDestinationFilePath(string sourceDataFilePath, ListType type, bool isSchema)
        {
            // The GUID comes from the file name only, so the same list imported from another
            // folder maps to the same cache entry.
            Guid fileGuid = GetFileGuidFromPath(sourceDataFilePath);
            string backupFolder;

            // Any type other than Permit, including Hotlist, is cached in the hotlist folder.
            switch (type)
            {
                case ListType.Permit:
                    backupFolder = LocalFilePathBuilder.PermitFilesPath;
                    break;
                default:
                    backupFolder = LocalFilePathBuilder.HotlistFilesPath;
                    break;
            }

            string hash = BuildHash(sourceDataFilePath);
            string extension = isSchema ? "xml" : "txt";

            // Example shape: a 32-character GUID, an underscore, the 40-character hash, then
            // ".txt" for data or ".xml" for the schema.
            return Path.Combine(backupFolder, string.Format("{0}_{1}.{2}", fileGuid.ToString("N"), hash, extension));
        }

        #endregion

        #region Methods

        /// <summary>
        /// Initializes a new instance of the <see cref="PlateListImportWorkflow"/> class.
        /// </summary>
        /// <param name="fileImportPath">The file import path.</param>
        /// <param name="type">The list type.</param>
        /// <param name="color">Category color</param>
        /// <param name="priority">Category priority</param>
        /// <param name="templatePath">The template path.</param>
        public PlateListImportWorkflow(string fileImportPath, ListType type, string templatePath, Color color, int priority)
        {
            m_fileImportPath = fileImportPath;
            m_type = type;
            m_templatePath = templatePath;
            m_color = color;
            m_priority = priority;

            OutputFilePath = string.Empty;
        }

        /// <summary>
        /// Runs this instance.
        /// </summary>
        public void Run()
        {
            // Cleared first so that an early return leaves callers with an empty path, not the one
            // from a previous run.
            OutputFilePath = string.Empty;

            // The exclusive read lock stays held until the raw copy and settings file are written,
            // so the source cannot change between hashing and copying.
            using (var lockRead = new ExclusiveFileReadLock(m_fileImportPath))
            {
                if (!lockRead.Owned)
                {
                    // Other process is using the file
                    // Retry later to perform the hotlist automatic import
                    Logger.Matching.TraceEvent(TraceEventType.Information, 0, string.Format(@"Cannot get exclusive access to copy '{0}'. Delay importing it until other process releases it.", m_fileImportPath));

                    return;
                }

                // Template is not found, skip it
                if (!File.Exists(m_templatePath))
                {
                    Logger.Matching.TraceEvent(
                        TraceEventType.Warning,
                        0,
                        string.Format(@"Cannot reimport platelist '{0}'. Template '{1}' not found.", m_fileImportPath, m_templatePath));

                    return;
                }

                // Update output path.
                string outputRawFilePath = GetDestinationFilePath(m_fileImportPath, m_type, false);
                // Both paths share the same GUID and hash, so the pair is complete only when both
                // files exist.
                string outputXmlFilePath = GetDestinationFilePath(m_fileImportPath, m_type, true);

                // Update output path.
                OutputFilePath = outputRawFilePath;

                // Check if file was already the cached
                if (File.Exists(outputRawFilePath) && File.Exists(outputXmlFilePath))
                {
                    // No need to overwrite data set.
                    return;
                }

                // Create raw file
                Stream lockedFile = lockRead.LockedFileStream;
                // Rewinds the locked stream, whose position is not known here, so the copy starts
                // from the first byte.
                lockedFile.Seek(0, SeekOrigin.Begin);
                // File.Create truncates an existing file, so a longer leftover raw file keeps no
                // trailing bytes past the new data.
                using (Stream destinationFile = File.Create(outputRawFilePath))
                {
                    lockedFile.CopyTo(destinationFile);
                    destinationFile.Flush();
                }

                // Produce output
                // Create the settings file from the template file
                switch (m_type)
                {
                    case ListType.Hotlist:
                        {
                            // The template supplies the base settings and only the fields below
                            // are overridden per import.
                            var hotlist = Hotlist.Deserialize(File.ReadAllText(m_templatePath));
                            hotlist.Color = System.Drawing.Color.FromArgb(m_color.A, m_color.R, m_color.G, m_color.B);
                            hotlist.Name = Path.GetFileNameWithoutExtension(m_fileImportPath);
                            // A negative priority wraps to a large unsigned value through this
                            // cast.
                            hotlist.HitPriority = (uint)m_priority;
                            hotlist.EntityGuid = Guid.NewGuid();//Updating the GUID helps the option sync and it doesn't affect the rest of the system.
                            hotlist.SourcePath = m_fileImportPath;
                            hotlist.TemplatePath = m_templatePath;
                            // The settings file is written last and atomically, so the cache check
                            // above sees a complete pair only after a finished import.
                            FileManager.WriteAllTextAtomically(outputXmlFilePath, hotlist.Serialize(), ".new.tmp");
                            break;
                        }

                    case ListType.Permit:
                        {
                            string templateSchema = File.ReadAllText(m_templatePath);
                            var permit = PermitList.Deserialize(templateSchema);
                            permit.Color = System.Drawing.Color.FromArgb(m_color.A, m_color.R, m_color.G, m_color.B);
                            permit.Name = Path.GetFileNameWithoutExtension(m_fileImportPath);
                            permit.SourcePath = m_fileImportPath;
                            permit.TemplatePath = m_templatePath;
                            FileManager.WriteAllTextAtomically(outputXmlFilePath, permit.Serialize(), ".new.tmp");
                            break;
                        }

                    default:
                        // An unknown type still leaves the raw file copied but no settings file,
                        // so the next run retries.
                        MessageManager.This.PostError("ImportPlateList", "Unexpected list type encountered: " + m_type);
                        break;
                }
            }
        }

        private static Guid GetFileGuidFromPath(string filePath)
        {
            if (filePath == null)
                throw new ArgumentNullException("filePath");

            // Lower-casing makes the GUID insensitive to file-name case.
            string fileName = Path.GetFileName(filePath).ToLowerInvariant();

            using (MD5 md5 = MD5.Create())
            {
                // MD5 yields exactly 16 bytes, the size the Guid constructor requires.
                return new Guid(md5.ComputeHash(Encoding.UTF8.GetBytes(fileName)));
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets the input path.
        /// </summary>
        /// <value>The input path.</value>
        public string InputFilePath => m_fileImportPath;

        /// <summary>
        /// Gets the output path.
        /// </summary>
        /// <value>The output path.</value>
        public string OutputFilePath { get; private set; }

        #endregion

        #region Fields

        /// <summary>
        /// The source file import path
        /// </summary>
        readonly string m_fileImportPath;

        /// <summary>
        /// The priority.
        /// </summary>
        readonly int m_priority;

        /// <summary>
        /// The color
        /// </summary>
        readonly Color m_color;

        /// <summary>
        /// The source template path
        /// </summary>
        readonly string m_templatePath;

        /// <summary>
        /// The list type
        /// </summary>
        readonly ListType m_type;

        #endregion
    }
}
