using System.Windows.Media;
using QualaZo.LPR.StringsComparator;

namespace MultiCameraReadFuserViewer
{
    public static class ViewUtilities
    {
        /// <summary>
        /// Green for a read equal to the correct read, yellow for a fuzzy match within the
        /// settings, red otherwise. No colour while there is no read, or the correct read is not
        /// a plate ("?" to do, "" no plate, "!" duplicate).
        /// </summary>
        public static Brush BackgroundBrush(string read, string correctRead, Settings settings)
        {
            if (string.IsNullOrEmpty(read) || string.IsNullOrEmpty(correctRead) || correctRead == "?" || correctRead == "!" || settings == null)
                return Brushes.Transparent;

            new StringsComparison(settings.OcrEquivalents).Compare(read, correctRead, out int differences, out int ocrDifferences);
            if (differences == 0 && ocrDifferences == 0)
                return Brushes.LightGreen;
            if (differences <= settings.NumberOfDifferences && ocrDifferences <= settings.NumberOfOcrEquivalents)
                return Brushes.Yellow;
            return Brushes.LightCoral;
        }
    }
}
