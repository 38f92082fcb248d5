// Stand-in for the maker's Lantedor.Drawing: image resizing keeping the aspect ratio, and colours
// written as ARGB hex text ("AARRGGBB") and read back.
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Lantedor.Drawing
{
    public static partial class DrawUtil
    {
        /// <summary>Largest size with the aspect ratio of size that fits inside maxSize.</summary>
        public static System.Windows.Size SizeRectWithConstantAspectRatio(System.Windows.Size size, System.Windows.Size maxSize)
        {
            if (size.Width <= 0 || size.Height <= 0)
                return size;
            var ratio = Math.Min(maxSize.Width / size.Width, maxSize.Height / size.Height);
            return new System.Windows.Size(Math.Max(1, Math.Round(size.Width * ratio)), Math.Max(1, Math.Round(size.Height * ratio)));
        }

        /// <summary>Decodes compressed image data straight at the given size.</summary>
        public static BitmapSource FastResize(byte[] imageData, System.Windows.Size size)
        {
            var image = new BitmapImage();
            image.BeginInit();
            image.CacheOption = BitmapCacheOption.OnLoad;
            image.StreamSource = new MemoryStream(imageData);
            image.DecodePixelWidth = (int)size.Width;
            image.DecodePixelHeight = (int)size.Height;
            image.EndInit();
            return image;
        }
    }

    public static partial class ColorExtensions
    {
        public static string ConvertARGBtoXString(this System.Drawing.Color color)
        {
            return color.ToArgb().ToString("X8", CultureInfo.InvariantCulture);
        }

        /// <summary>Reads "AARRGGBB" (optionally with '#' or "0x"); Color.Empty when it is not hex.</summary>
        public static System.Drawing.Color ConvertXStringToColor(this string text)
        {
            if (string.IsNullOrEmpty(text))
                return System.Drawing.Color.Empty;
            text = text.Trim().TrimStart('#');
            if (text.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
                text = text.Substring(2);
            int argb;
            return int.TryParse(text, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out argb)
                ? System.Drawing.Color.FromArgb(argb)
                : System.Drawing.Color.Empty;
        }
    }
}
