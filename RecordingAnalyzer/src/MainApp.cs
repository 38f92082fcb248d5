/*
 * Parses the command line into an output folder, a force flag and a set of test-case metadata
 * files keyed by test case ID, and expands index files and indices of index files into more
 * entries. Each metadata file then goes through every recording handler. If its output copy
 * already exists and -f is absent, its entry is instead rebuilt from the output folder. All
 * resulting entries go to every summarizer. Handler and summarizer lists are set on the object
 * before Run runs, and handlers are initialized once before the first test case.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Diagnostics;

using log4net;
using RecordingAnalyzer.Core;

namespace RecordingAnalyzer
{
    class MainApp
    {
        private static readonly ILog LOGGER = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public List<string> DefaultInputMetadataFiles { get; set; }
        /// <summary>
        /// Handlers run in list order for every analyzed test case and share one metadata object
        /// and one output-file list, so a later handler sees what earlier ones added.
        /// </summary>
        public List<IRecordingHandler> RecordingHandlers { get; set; } = new List<IRecordingHandler>();
        public List<ISummarizer> Summarizers { get; set; } = new List<ISummarizer>();

        /// <summary>
        /// These keys are put into every loaded metadata before the handlers run, so they end up in
        /// the saved copy and become CSV columns.
        /// </summary>
        private const string PROP_TEST_CASE_ID = "test_case_id";
        private const string PROP_INPUT_METADATA_FILE = "input_metadata_file";
        private const string PROP_INPUT_METADATA_PATH = "input_metadata_path";

        public MainApp()
        {
            LogAssemblyVersion();
        }

        /// <summary>
        /// Options taking a value consume the next argument, and any other argument is a metadata
        /// file path. Test cases are kept in a SortedList keyed by ID, so they are processed in ID
        /// order, not in argument or index order.
        /// </summary>
        public void Run(string[] args)
        {
            string outDir = null;
            List<string> inputIndexFiles = new List<string>();
            List<string> inputIndicesOfIndexFiles = new List<string>();
            SortedList<string, string> slTC = new SortedList<string, string>();
            bool forceAnalysis = false;
            for (int i = 0; i < args.Length; i++)
            {
                if ("-o".Equals(args[i]))
                {
                    // Advancing i here keeps the option's value from being read again as a
                    // metadata file path.
                    i = i + 1;
                    outDir = args[i];
                }
                else if ("-ii".Equals(args[i]))
                {
                    i = i + 1;
                    inputIndicesOfIndexFiles.Add(args[i]);
                }
                else if ("-i".Equals(args[i]))
                {
                    i = i + 1;
                    inputIndexFiles.Add(args[i]);
                }
                else if ("-f".Equals(args[i]))
                {
                    forceAnalysis = true;
                }
                else if ("-h".Equals(args[i]))
                {
                    PrintUsage();
                    // Exits at once, even if other options came first, so nothing is analyzed or
                    // summarized.
                    Environment.Exit(0);
                }
                else
                {
                    string metadataFile = args[i];
                    string testCaseId = ExtractTestCaseId(metadataFile);
                    // SortedList.Add throws on a repeated ID, so two command-line files with the
                    // same base name stop the run. The index loop below only warns and keeps the
                    // first.
                    slTC.Add(testCaseId, metadataFile);
                }
            }
            // Checked only after parsing, so -h still works without -o.
            if (outDir == null)
            {
                LOGGER.Error("Failed: output directory not specified");
                return;
            }
            // Index-of-index files are expanded first and appended to inputIndexFiles, so their
            // entries are read by the next loop together with the -i files. Nesting goes no deeper
            // than these two levels.
            if (inputIndicesOfIndexFiles.Count > 0)
            {
                foreach (string idxIdxFile in inputIndicesOfIndexFiles)
                {
                    LOGGER.Info("Add index files referenced in '" + idxIdxFile + "'");
                    List<string> lstIndexFiles = ReadIndexFile(idxIdxFile);
                    inputIndexFiles.AddRange(lstIndexFiles);
                }
            }
            if (inputIndexFiles.Count > 0)
            {
                foreach (string indexFile in inputIndexFiles)
                {
                    LOGGER.Info("Reading index file '" + indexFile + "'");
                    List<string> lstTCFiles = ReadIndexFile(indexFile);
                    foreach (string tcFile in lstTCFiles)
                    {
                        string testCaseId = ExtractTestCaseId(tcFile);
                        // Command-line files were added before any index entry, so they win over
                        // index entries with the same ID. Among index entries, the first one read
                        // wins.
                        if (!slTC.ContainsKey(testCaseId))
                        {
                            slTC.Add(testCaseId, tcFile);
                        }
                        else
                        {
                            LOGGER.Warn("Ignoring duplicate test case ID '" + testCaseId + "': " + tcFile);
                        }
                    }
                }
            }
            ProcessAll(outDir, slTC.Values, forceAnalysis);
        }

        /// <summary>
        /// Returns one path per non-blank line, trimmed. Relative paths are resolved against the
        /// index file's own directory, not the current directory. For example, index
        /// C:\data\list.txt with line "tc1\a.properties" gives C:\data\tc1\a.properties. Serves
        /// both -i and -ii files.
        /// </summary>
        private List<string> ReadIndexFile(string inputIndexFile)
        {
            List<string> lstTCFiles = new List<string>();
            FileInfo fiIdxFile = new FileInfo(inputIndexFile);
            string idxDir = fiIdxFile.DirectoryName;
            using (StreamReader reader = new StreamReader(inputIndexFile))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    if (!string.IsNullOrWhiteSpace(line))
                    {
                        // Handle absolute and relative paths
                        line = line.Trim();
                        if (Path.IsPathRooted(line))
                        {
                            lstTCFiles.Add(line);
                        }
                        else
                        {
                            lstTCFiles.Add(Path.Combine(idxDir, line));
                        }
                    }
                }
            }
            return lstTCFiles;
        }

        /// <summary>
        /// Summarizers run only after every test case is done, and they receive analyzed and
        /// skipped cases alike, in the order of inputMetadataFiles.
        /// </summary>
        private void ProcessAll(string outDir, IList<string> inputMetadataFiles, bool forceAnalysis)
        {
            LOGGER.Info("Using parameters:");
            LOGGER.Info(">> outDir=" + outDir);
            LOGGER.Info(">> inputMetadataFiles=" + string.Join(", ", inputMetadataFiles));
            List<TestCaseEntry> lstTC = new List<TestCaseEntry>();
            foreach (IRecordingHandler rh in RecordingHandlers)
            {
                rh.Initialize();
            }
            foreach (string inMetadataFile in inputMetadataFiles)
            {
                LOGGER.Info(">> " + inMetadataFile);
                TestCaseEntry tc = ProcessTestCase(inMetadataFile, outDir, forceAnalysis);
                lstTC.Add(tc);
            }

            foreach (ISummarizer s in Summarizers)
            {
                s.CreateSummary(lstTC, outDir);
            }
            LOGGER.Info("DONE!");
        }

        /// <summary>
        /// A case counts as finished when its output folder already holds a file with the input
        /// metadata file's name. AnalyzeTestCase writes that file only after all handlers have run.
        /// Example: D:\in\run42.properties with output folder out is checked at
        /// out\run42\run42.properties.
        /// </summary>
        private TestCaseEntry ProcessTestCase(string inMetadataFile, string outDir, bool forceAnalysis)
        {
            // Input metadata file info
            FileInfo fiInMetadataFile = new FileInfo(inMetadataFile);
            string inMetadataDir = fiInMetadataFile.DirectoryName;
            string inMetadataFilename = fiInMetadataFile.Name;
            // Compute output directory
            string dstDir = GetDstDirectory(inMetadataFilename, inMetadataDir, outDir);
            string outMetadataFile = Path.Combine(dstDir, inMetadataFilename);
            if (forceAnalysis || !File.Exists(outMetadataFile))
            {
                return AnalyzeTestCase(inMetadataFile, dstDir);
            }
            else
            {
                // Previously analyzed, output file already exists, just scan dir
                return ScanTestCase(dstDir, outMetadataFile);
            }
        }

        /// <summary>
        /// Handlers receive the input metadata directory, the enriched metadata, the output folder
        /// and a shared list for the names of files they produce.
        /// </summary>
        private TestCaseEntry AnalyzeTestCase(string inMetadataFile, string dstDir)
        {
            // Input metadata file info
            FileInfo fiInMetadataFile = new FileInfo(inMetadataFile);
            string inMetadataDir = fiInMetadataFile.DirectoryName;
            string inMetadataFilename = fiInMetadataFile.Name;
            LOGGER.Info("Output to " + dstDir);
            Properties metadata = new Properties();
            metadata.Load(inMetadataFile);
            metadata.PutProperty(PROP_TEST_CASE_ID, ExtractTestCaseId(inMetadataFile));
            metadata.PutProperty(PROP_INPUT_METADATA_FILE, inMetadataFilename);
            metadata.PutProperty(PROP_INPUT_METADATA_PATH, inMetadataFile);
            // A failure here is only logged, and the handlers still run.
            CreateDirectory(dstDir);
            List<string> lstOutputFiles = new List<string>();
            foreach (IRecordingHandler rh in RecordingHandlers)
            {
                rh.HandleRecording(inMetadataDir, metadata, dstDir, lstOutputFiles);
            }
            // Saved after the handlers, so properties they add are persisted. This file is also
            // what ProcessTestCase later checks to skip the case.
            metadata.Save(Path.Combine(dstDir, inMetadataFilename));
            return new TestCaseEntry(dstDir, metadata, lstOutputFiles);
        }

        /// <summary>
        /// Rebuilds an entry without running handlers. The metadata comes from the saved copy,
        /// including handler additions. The result files are whatever .kml and then .png files are
        /// in the folder, as bare names, so other file types a handler once listed are not
        /// included.
        /// </summary>
        private TestCaseEntry ScanTestCase(string dstDir, string outMetadataFile)
        {
            Properties metadata = new Properties();
            metadata.Load(outMetadataFile);
            List<string> lstOutputFiles = new List<string>();
            lstOutputFiles.AddRange(Directory.GetFiles(dstDir, "*.kml"));
            lstOutputFiles.AddRange(Directory.GetFiles(dstDir, "*.png"));
            // Remove directory path
            List<string> lstResultFiles = new List<string>();
            lstResultFiles.AddRange(lstOutputFiles.ConvertAll(m => new FileInfo(m).Name));
            return new TestCaseEntry(dstDir, metadata, lstResultFiles);
        }

        /// <summary>
        /// Drops everything from the last dot. For example, C:\x\run.v2.properties gives "run.v2",
        /// and a name without a dot is returned whole.
        /// </summary>
        private static string ExtractTestCaseId(string metadataFile)
        {
            string fullFilename = new FileInfo(metadataFile).Name;
            int extIdx = fullFilename.LastIndexOf('.');
            if (extIdx < 0)
            {
                return fullFilename;
            }
            return fullFilename.Substring(0, extIdx);
        }

        private static void CreateDirectory(string dir)
        {
            try
            {
                Directory.CreateDirectory(dir);
            }
            catch (Exception e)
            {
                LOGGER.Warn("Failed to create output directory " + dir, e);
            }
        }

        /// <summary>
        /// Folder name is the file name up to its last dot. A name with no dot, or whose only dot
        /// is first, gets "_out" appended instead. For example, run42.properties gives
        /// outDir\run42, and run42 gives outDir\run42_out. A null outDir falls back to the metadata
        /// file's own directory.
        /// </summary>
        private string GetDstDirectory(string metadataFilename, string metadataDir, string outDir)
        {
            if (outDir == null)
            {
                outDir = metadataDir;
            }
            // Strip extension
            int lastDotIdx = metadataFilename.LastIndexOf('.');
            string subOutDir;
            if (lastDotIdx > 0)
            {
                subOutDir = metadataFilename.Substring(0, lastDotIdx);
            }
            else
            {
                subOutDir = metadataFilename + "_out";
            }
            return Path.Combine(outDir, subOutDir);
        }

        /// <summary>
        /// Runs from the constructor, so the version is logged when the object is created, before
        /// any argument is parsed.
        /// </summary>
        private void LogAssemblyVersion()
        {
            // Get application version (this assembly)
            Assembly assembly = Assembly.GetExecutingAssembly();
            AssemblyName name = assembly.GetName();
            FileVersionInfo info = FileVersionInfo.GetVersionInfo(assembly.Location);
            LOGGER.Info(name.Name + ", FileVersionInfo=" + info.FileVersion);
        }

        private void PrintUsage()
        {
            Console.WriteLine("");
            Console.WriteLine("Syntax:");
            Console.WriteLine("RecordingAnalyzer -o <OUT_DIR> [-f] [-h] [-i <TC_INDEX>] [-ii <INDEX_OF_INDEX>] [<TEST_CASE> [...]]");
            Console.WriteLine("");
            Console.WriteLine("where:");
            Console.WriteLine("-h               Print this usage help");
            Console.WriteLine("-o               Generate analysis output to OUT_DIR (mandatory)");
            Console.WriteLine("-f               Force rerun of previously analyzed test cases");
            Console.WriteLine("-i               Get the list of input test cases referenced in the specified index file");
            Console.WriteLine("-ii              Get the list of input test cases from the index files referenced in the specified \"index of index\" file");
            Console.WriteLine("<OUT_DIR>        Absolute or relative path to the output directory");
            Console.WriteLine("<TEST_CASE>      A properties file containing the metadata describing a test case");
            Console.WriteLine("<TC_INDEX>       A text file where each line contains the absolute or relative path to a test case properties file");
            Console.WriteLine("<INDEX_OF_INDEX> A text file where each line contains the absolute or relative path to a test case index file");
        }

    }
}
