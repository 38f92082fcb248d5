/*
 * Declares one call that builds a summary from the collected test case entries into an output
 * directory.
 */
using System.Collections.Generic;

namespace RecordingAnalyzer.Core
{
    /// <summary>
    /// Processor to create summary file of processing results
    /// </summary>
    public interface ISummarizer
    {
        void CreateSummary(List<TestCaseEntry> lstTC, string outDir);
    }
}
