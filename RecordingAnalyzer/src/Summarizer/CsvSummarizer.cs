/*
 * Writes one CSV row per test case and one column per metadata key. The column order is the
 * predefined headers, followed by any other keys found in the metadata. A test case lacking a key
 * gets an empty field.
 */
using CsvHelper;
using RecordingAnalyzer.Core;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace RecordingAnalyzer.Summarizer
{
    /// <summary>
    /// Creates a CSV file with summary from test case metadata.
    /// </summary>
    class CsvSummarizer : ISummarizer
    {
        private static readonly log4net.ILog LOGGER = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Output summary CSV file name.
        /// </summary>
        public string OutCsvSummaryFile { get; set; } = "recording_analysis_summary.csv";

        public List<string> PredefinedHeaders { get; set; } = new List<string>();

        public void CreateSummary(List<TestCaseEntry> lstTC, string outDir)
        {
            if (LOGGER.IsDebugEnabled)
            {
                foreach (TestCaseEntry tc in lstTC)
                {
                    LOGGER.Debug(">> " + tc.Metadata);
                }
            }
            string outCsvSummaryFile;
            // The file name is joined with a backslash. An empty outDir leaves it relative to the
            // current directory.
            if (string.IsNullOrEmpty(outDir))
            {
                outCsvSummaryFile = OutCsvSummaryFile;
            }
            else
            {
                outCsvSummaryFile = outDir + "\\" + OutCsvSummaryFile;
            }
            LOGGER.Info("Writing summary to " + outCsvSummaryFile + " ...");
            using (StreamWriter sw = new StreamWriter(outCsvSummaryFile))
            {
                CsvWriter csvw = new CsvWriter(sw);
                // Generate CSV header
                List<string> lstHeaders = PredefinedHeaders;
                // lstHeaders is the same list object as PredefinedHeaders, so discovered keys are
                // appended to the property itself.
                if (lstHeaders.Count == 0)
                {
                    // No predefined headers - take from metadata
                    lstHeaders.AddRange(GetHeaders(lstTC));
                }
                else
                {
                    // We have predefined headers
                    // Complete missing headers, in the order of original file
                    var diff = GetHeaders(lstTC).Except(lstHeaders);
                    // diff appended to original list
                    lstHeaders.AddRange(diff);
                }
                foreach (string header in lstHeaders)
                {
                    csvw.WriteField(header);
                }
                csvw.NextRecord();

                // Generate CSV lines
                foreach (TestCaseEntry tc in lstTC)
                {
                    foreach (string header in lstHeaders)
                    {
                        // Keys missing from this test case give "", keeping every row aligned with
                        // the header row.
                        var val = tc.Metadata.GetProperty(header, "");
                        csvw.WriteField(val);
                    }
                    csvw.NextRecord();
                }
            }
        }

        /// <summary>
        /// Collects every metadata key across all test cases. A key present in several cases yields
        /// one column.
        /// </summary>
        internal static ICollection<string> GetHeaders(List<TestCaseEntry> lstTC)
        {
            HashSet<string> headers = new HashSet<string>();
            foreach (TestCaseEntry tc in lstTC)
            {
                foreach (var kvp in tc.Metadata)
                {
                    headers.Add(kvp.Key);
                }
            }
            return headers;
        }
    }
}
