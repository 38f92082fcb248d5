/*
 * Holds the options for building a zip archive of diagnostic files: which folders to copy
 * recursively or at a single level, which file masks to match, which files to skip or keep when
 * deleting, extra files produced by callbacks, and where the archive and an error log go. The
 * constructor creates every collection empty. Apart from ExcludedFiles, each collection has a
 * private setter, so callers fill the existing collections rather than replace them. The class
 * only carries data, and whichever builder receives it does the reading.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Lantedor.QualaZo.Patroller.Core.Utilities
{
    /// <summary>
    /// Settings of the utility that archives multiple files into a .ZIP file.
    /// </summary>
    internal class ZipBuilderSettings
    {
        #region Properties
        /// <summary>
        /// Each entry is handed an adder delegate that takes a string and a byte array, so one
        /// callback can contribute any number of in-memory files, including none.
        /// </summary>
        public List<Action<Action<string, byte[]>>> AddFileCallbacks { get; private set; }

        /// <summary>
        /// A dictionary of file names and callbacks to use when a .zip is requested to include them
        /// </summary>
        public Dictionary<string, Action<StreamWriter, TextWriter>> CustomFileDefinitions { get; private set; }

        /// <summary>
        /// False by default, because the constructor leaves it unset.
        /// </summary>
        public bool DeleteFiles { get; set; }

        public List<string> DeleteFilesExclusions { get; private set; }

        /// <summary>
        /// If <see cref="ErrorLogFileName"/> is not an empty string and the builder has encountered an error, an error log is
        /// then dumped in the relative location.
        /// </summary>
        public string ErrorLogFileName { get; set; }

        /// <summary>
        /// The list of files (names) to be excluded.
        /// </summary>
        public List<string> ExcludedFiles { get; set; }

        /// <summary>
        /// A list that defines the archiving process of files.
        /// Order : Definition=[SearchPattern, RelativeLocation, Extension]
        /// </summary>
        public List<Tuple<string, string, string>> FileMaskDefinitions { get; private set; }

        /// <summary>
        /// A dictionary that defines the archiving process of recursive folders.
        /// </summary>
        public Dictionary<string, string> RecursiveFolderDefinitions { get; private set; }

        /// <summary>
        /// A dictionary that defines the archiving process of single level folders.
        /// </summary>
        public Dictionary<string, string> SingleFolderDefinitions { get; private set; }

        /// <summary>
        /// The source folder where the archive needs to be exported.
        /// </summary>
        public string SourceFolder { get; set; }

        /// <summary>
        /// The destination where the archive is to be create.
        /// </summary>
        public string ZipBaseFolder { get; set; }
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="ZipBuilderSettings"/> class.
        /// </summary>
        public ZipBuilderSettings()
        {
            AddFileCallbacks = new List<Action<Action<string, byte[]>>>();
            CustomFileDefinitions = new Dictionary<string, Action<StreamWriter, TextWriter>>();
            DeleteFilesExclusions = new List<string>();
            // Non-empty by default, so an error log is produced on failure unless a caller clears
            // this to an empty string.
            ErrorLogFileName = "Error.log";
            ExcludedFiles = new List<string>();
            FileMaskDefinitions = new List<Tuple<string, string, string>>();
            RecursiveFolderDefinitions = new Dictionary<string, string>();
            SingleFolderDefinitions = new Dictionary<string, string>();
            // Starts as an empty string rather than null. SourceFolder, which the constructor does
            // not touch, stays null until it is set.
            ZipBaseFolder = string.Empty;
        }
    }
}
