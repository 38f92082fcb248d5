using RecordingAnalyzer.Core;

namespace RecordingAnalyzer.NavDiag
{
    /// <summary>
    /// Response parser
    /// </summary>
    public interface IResponseParser
    {
        /// <summary>
        /// Get HTTP protocol
        /// </summary>
        /// <returns></returns>
        string GetProtocol();

        /// <summary>
        /// Get URI header
        /// </summary>
        /// <returns></returns>
        string GetURI();

        /// <summary>
        /// Parse HTTP response
        /// </summary>
        /// <param name="httpResponse"></param>
        /// <returns></returns>
        object ParseResponse(string httpResponse);

        /// <summary>
        /// Initialize
        /// </summary>
        void Initialize(Properties metadata);

        /// <summary>
        /// Close
        /// </summary>
        void Close();
    }
}
