namespace Lantedor.QualaZo.Common.Facades
{
    /// <summary>
    /// Event args for generating zip file.
    /// </summary>
    public class GenerateZipFileEventArgs : System.EventArgs
    {
        /// <summary>
        /// The result of the generation operation.
        /// </summary>
        public CreationResult Result;

        /// <summary>
        /// The file name of the generated file.
        /// </summary>
        public string FileName;

        /// <summary>
        /// Wheel image DB file path.
        /// </summary>
        public string WheelImagingDbPath;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="result">The result of the generation operation.</param>
        /// <param name="fileName">The file name of the generated file.</param>
        /// <param name="wheelImagingDbPath">Wheel image database file path.</param>
        public GenerateZipFileEventArgs(CreationResult result, string fileName, string wheelImagingDbPath)
        {
            // These are public fields, not properties, so handlers can change them after the event
            // is built.
            Result = result;
            FileName = fileName;
            WheelImagingDbPath = wheelImagingDbPath;
        }
    }
}
