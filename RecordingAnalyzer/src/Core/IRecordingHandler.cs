using System.Collections.Generic;

namespace RecordingAnalyzer.Core
{
    /// <summary>
    /// Handler to process a specific recording type
    /// </summary>
    public interface IRecordingHandler
    {
        /// <summary>
        /// Initialize before handling requests to process individual recordings (sessions)
        /// </summary>
        void Initialize();

        /// <summary>
        /// Handle a specific recording (session)
        /// </summary>
        /// <param name="srcDir">Source directory of the recording</param>
        /// <param name="metadata">Metadata for the recording</param>
        /// <param name="outDir">Output directory, to store outputs of the processing</param>
        /// <param name="resultFiles">Output files that contain processing results</param>
        void HandleRecording(string srcDir, Properties metadata, string outDir, List<string> resultFiles);
    }
}
