// Stand-in for the maker's Lantedor.Drawing: colour helpers (a grey of the inverse brightness of a
// colour, for text drawn over it).
using System;
using System.Windows.Media;

namespace Lantedor.Drawing
{
    public static class MediaColorExtensions
    {
        /// <summary>
        /// An opaque grey whose brightness is the inverse of the colour's luminance.
        /// </summary>
        public static Color ToGrayscaleInverse(this Color color)
        {
            double luminance = 0.299 * color.R + 0.587 * color.G + 0.114 * color.B;
            byte level = (byte)(255 - Math.Round(luminance));
            return Color.FromArgb(255, level, level, level);
        }
    }
}
