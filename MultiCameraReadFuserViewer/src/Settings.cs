namespace MultiCameraReadFuserViewer
{
    /// <summary>
    /// Fuzzy-matching settings: a read matches the ground truth when it has at most
    /// NumberOfDifferences plain differences and NumberOfOcrEquivalents OCR-equivalent ones.
    /// </summary>
    public class Settings
    {
        /// <summary>
        /// Groups of characters that OCR confuses with one another, one group per string.
        /// </summary>
        public string[] OcrEquivalents { get; set; } = { "0ODQ", "1I", "2Z", "5S", "8B" };

        public int NumberOfDifferences { get; set; } = 1;

        public int NumberOfOcrEquivalents { get; set; } = 2;
    }
}
