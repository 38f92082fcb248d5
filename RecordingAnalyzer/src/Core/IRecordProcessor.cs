namespace RecordingAnalyzer.Core
{
    /// <summary>
    /// Process single recording
    /// </summary>
    public interface IRecordProcessor
    {
        /// <summary>
        /// Initialize before processing single recording
        /// </summary>
        /// <param name="metadata"></param>
        /// <param name="procCtxt"></param>
        void Initialize(Properties metadata, BaseProcessContext procCtxt);

        /// <summary>
        /// Process a recording
        /// </summary>
        void Process();

        /// <summary>
        /// Close the processing
        /// </summary>
        void Close();
    }
}
