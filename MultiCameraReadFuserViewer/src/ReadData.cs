/*
 * Immutable record of one plate read: its text, identifier, time, confidence, image data and the
 * log text it came from.
 */
using System;
using System.Windows.Media.Imaging;
namespace MultiCameraReadFuserViewer
{
    public class ReadData
    {
        public float ConfidenceScore { get; }

        public string Guid { get; }

        public string ImageBase64 { get; }

        /// <summary>
        /// Held as object, so that the class also loads where WPF is absent (the tests under Mono).
        /// </summary>
        public BitmapSource PlateImage => (BitmapSource)m_plateImage;

        /// <summary>
        /// PlateImage casts this field only when accessed; an object that is not a BitmapSource
        /// throws there, while null stays null.
        /// </summary>
        private readonly object m_plateImage;

        public string OriginalLogText { get; }

        public string PlateRead { get; }

        public DateTime TimeStamp { get; }

        public ReadData(
          string read,
          string guid,
          DateTime timeStamp,
          float confidenceScore,
          string imageBase64,
          object image,
          string originalLogText)
        {
            PlateRead = read;
            Guid = guid;
            TimeStamp = timeStamp;
            ConfidenceScore = confidenceScore;
            ImageBase64 = imageBase64;
            m_plateImage = image;
            OriginalLogText = originalLogText;
        }
    }
}
