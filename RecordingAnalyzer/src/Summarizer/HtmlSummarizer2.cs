/*
 * Builds an HTML summary by merging the NVelocity template index.vm, loaded from resources
 * embedded in the RecordingAnalyzer assembly under RES_PREFIX. The context carries the test-case
 * list, user, timestamp, tool and gnuplot versions, and the summarizer itself, so the template can
 * call MergeTemplate, GetMapResFile2TestCase and IsImageFile. CreateSummary must run first,
 * because it creates the engine and context that MergeTemplate reuses.
 */
using Commons.Collections;
using NVelocity;
using NVelocity.App;
using NVelocity.Runtime;
using RecordingAnalyzer.Core;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Diagnostics;
using NVelocity.Context;
using System.Linq;
using NVelocity.Runtime.Resource.Loader;
using log4net;

namespace RecordingAnalyzer.Summarizer
{
    public class HtmlSummarizer2 : ISummarizer
    {
        private static readonly ILog LOGGER = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private const string PROP_KEY_TEST_ID = "test_case_id";

        private const string RES_PREFIX = "RecordingAnalyzer.Summarizer.Resources";
        private const string IMG_NAME_SEPARATOR = ".tsv-";

        /// <summary>
        /// Image file extentions recognized by this code.
        /// </summary>
        public static String[] RECOGNIZED_IMAGE_EXTENTIONS = { ".PNG" };
        /// <summary>
        /// Built on the first IsImageFile call from RECOGNIZED_IMAGE_EXTENTIONS. Later changes to
        /// that array are not seen.
        /// </summary>
        private static HashSet<string> _imageExts = null;

        private VelocityEngine _velocity;
        private VelocityContext _velocityContext;
        public string OutHtmlFile { get; set; } = "recording_analysis_summary.html";
        /// <summary>
        /// .NET custom DateTime format; zzz prints the local UTC offset, such as +02:00.
        /// </summary>
        public string TIMESTAMP_FORMAT { get; set; } = "yyyy-MM-dd HH:mm:ss zzz";

        public HtmlSummarizer2() { }

        public void CreateSummary(List<TestCaseEntry> lstTC, string outDir)
        {
            if (string.IsNullOrEmpty(outDir))
            {
                // "." makes every path below relative to the current directory.
                outDir = ".";
            }
            /// We need to override some properties to specify where template resources are located in assembly
            var p = new ExtendedProperties();
            // These settings make the engine read templates from embedded assembly resources, so
            // index.vm is looked up under RES_PREFIX instead of on disk.
            p.AddProperty("resource.loader", "assembly");
            p.AddProperty("assembly.resource.loader.class", "NVelocity.Runtime.Resource.Loader.AssemblyRelativeResourceLoader, NVelocity");
            p.AddProperty("assembly.resource.loader.assembly", "RecordingAnalyzer");
            p.AddProperty("assembly.resource.loader.prefix", RES_PREFIX);
            _velocity = new VelocityEngine();
            _velocity.Init(p);

            _velocityContext = new VelocityContext();
            _velocityContext.Put("summarizer", this);
            _velocityContext.Put("lstTC", lstTC);
            _velocityContext.Put("UserDomainName", Environment.UserDomainName);
            _velocityContext.Put("UserName", Environment.UserName);
            _velocityContext.Put("Timestamp", DateTime.Now.ToString(TIMESTAMP_FORMAT));
            _velocityContext.Put("ToolVersion", GetToolVersion());
            // Starts an external process and can block here for up to about 31 seconds.
            _velocityContext.Put("GnuPlotVersion", GetGnuPlotVersion());
            // Create merged file
            var template = _velocity.GetTemplate("index.vm");
            var outFile = Path.Combine(outDir, OutHtmlFile);
            LOGGER.Info("Writing summary to '" + outFile + "' ...");
            // Hack : files references in html file are relative to current directory
            // we need to change current directory temporarely
            string curDir = Directory.GetCurrentDirectory();
            // After this switch, the relative OutHtmlFile written below lands at outFile. Relative
            // names passed to MergeTemplate during the merge also land in outDir.
            Directory.SetCurrentDirectory(outDir);
            try
            {
                using (StreamWriter sw = new StreamWriter(OutHtmlFile))
                {
                    template.Merge(_velocityContext, sw);
                }
            }
            finally
            {
                // restore current directory
                Directory.SetCurrentDirectory(curDir);
            }
        }

        /// <summary>
        /// Reuses the engine and context from the last CreateSummary call; before any such call,
        /// _velocity is null. A relative outFileName resolves against the current directory, which
        /// is outDir while CreateSummary's merge runs.
        /// </summary>
        public void MergeTemplate(string templateName, string outFileName)
        {
            var template = _velocity.GetTemplate(templateName);
            using (StreamWriter sw = new StreamWriter(outFileName))
            {
                template.Merge(_velocityContext, sw);
            }
        }

        /// <summary>
        /// Return the list of result files sorted in alphabetical order, grouped with TCs.
        /// </summary>
        /// <param name="lstTC"></param>
        /// <returns></returns>
        public SortedDictionary<string, List<TestCaseEntry>> GetMapResFile2TestCase(List<TestCaseEntry> lstTC)
        {
            // Keys are result file names, and each lists the test cases that produced that name,
            // in lstTC order. For example, case A with [x.png] and case B with [x.png, y.kml] give
            // x.png → [A, B] and y.kml → [B].
            var mapResultFile2TestCase = new SortedDictionary<string, List<TestCaseEntry>>();
            foreach (TestCaseEntry tc in lstTC)
            {
                var resultFiles = tc.ResultFiles;
                foreach (var rf in resultFiles)
                {
                    // Update map resultFile to TCs
                    List<TestCaseEntry> lstTCResultFiles = null;
                    if (mapResultFile2TestCase.ContainsKey(rf))
                    {
                        lstTCResultFiles = mapResultFile2TestCase[rf];
                    }
                    else
                    {
                        lstTCResultFiles = new List<TestCaseEntry>();
                        mapResultFile2TestCase[rf] = lstTCResultFiles;
                    }
                    lstTCResultFiles.Add(tc);
                }
            }
            return mapResultFile2TestCase;
        }

        /// <summary>
        /// Check if file is a known image file.
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public static bool IsImageFile(string filename)
        {
            if (filename == null)
            {
                return false;
            }
            if (_imageExts == null)
            {
                // Read image extension list only once
                _imageExts = new HashSet<string>(RECOGNIZED_IMAGE_EXTENTIONS);
            }
            // Upper-casing makes the match case-insensitive. For example, map.png gives ".PNG" and
            // matches, a.png.bak gives ".BAK" and does not, and a name with no extension gives ""
            // and does not.
            string ext = Path.GetExtension(filename).ToUpper();
            return _imageExts.Contains(ext);
        }

        private string GetToolVersion()
        {
            Assembly assembly = Assembly.GetExecutingAssembly();
            AssemblyName name = assembly.GetName();
            FileVersionInfo info = FileVersionInfo.GetVersionInfo(assembly.Location);
            return name.Name + "/" + info.FileVersion;
        }

        /// <summary>
        /// Runs "gnuplot -V" through the shell and appends the first line of its standard output to
        /// "Gnuplot Version/". Only standard output is redirected, so if nothing is printed there
        /// the result is just the prefix.
        /// </summary>
        private string GetGnuPlotVersion()
        {
            string retVal = "Gnuplot Version/";
            Process p = new Process();
            // cmd is found on Windows only; elsewhere the same command line goes through sh.
            bool isWindows = Environment.OSVersion.Platform == PlatformID.Win32NT;
            p.StartInfo.FileName = isWindows ? "cmd" : "sh";
            p.StartInfo.Arguments = isWindows ? "/c gnuplot -V" : "-c \"gnuplot -V\"";
            p.StartInfo.RedirectStandardInput = false;
            p.StartInfo.RedirectStandardOutput = true;
            p.StartInfo.CreateNoWindow = false;
            p.StartInfo.UseShellExecute = false;
            p.Start();
            bool exited;
            // Wait for process exit with 30s timeout
            uint secondsLeft = 30;
            // secondsLeft is decremented after the test, so the body runs at most 31 times, with
            // one-second waits each.
            do
            {
                exited = p.WaitForExit(1000);
                if (exited)
                {
                    break;
                }
            }
            while (secondsLeft-- > 0);
            if (!exited)
            {
                LOGGER.Warn("GNUPLOT failed to exit");
                retVal += "unknown";
                try
                {
                    p.Kill();
                }
                catch (InvalidOperationException)
                {
                    // process has already exited
                }
            }
            else
            {
                retVal += p.StandardOutput.ReadLine();
            }
            p.Dispose();
            return retVal;
        }
    }
}
