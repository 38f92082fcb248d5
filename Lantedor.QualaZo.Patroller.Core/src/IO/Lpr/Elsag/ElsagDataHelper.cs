/*
 * Reads typed column values from a database reader by column name, returning a default instead of
 * failing when the value is a database null, and redraws an image at a requested pixel size.
 */
using System.Data.Common;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Lantedor.QualaZo.Patroller.Core.IO.Lpr.Elsag
{
    internal static class ElsagDataHelper
    {
        /// <summary>
        /// Looks the column up by name, so a name that no column in the result has makes GetOrdinal
        /// throw rather than return a default.
        /// </summary>
        public static System.DateTime GetDateTime(DbDataReader reader, string columnName)
        {
            var ordinal = reader.GetOrdinal(columnName);
            // A null column gives default(DateTime), the same as DateTime.MinValue, so callers
            // cannot tell a null apart from a stored minimum date.
            return reader.IsDBNull(ordinal) ? default(System.DateTime) : reader.GetDateTime(ordinal);
        }

        public static int GetInt32(DbDataReader reader, string columnName)
        {
            var ordinal = reader.GetOrdinal(columnName);
            // A null column gives 0, which cannot be told apart from a stored zero.
            return reader.IsDBNull(ordinal) ? 0 : reader.GetInt32(ordinal);
        }

        public static string GetString(DbDataReader reader, string columnName)
        {
            var ordinal = reader.GetOrdinal(columnName);
            // A null column gives an empty string, never null.
            return reader.IsDBNull(ordinal) ? string.Empty : reader.GetString(ordinal);
        }

        /// <summary>
        /// Each axis is scaled on its own, so the result takes the requested size and the source
        /// aspect ratio is not kept: 640x480 asked for 320x200 comes out 320x200.
        /// </summary>
        public static Image ResizeImage(Image imgToResize, Size size)
        {
            int sourceWidth = imgToResize.Width;
            int sourceHeight = imgToResize.Height;

            // Each factor is target over source, for example 320 / 640 = 0.5, which times 640
            // gives back 320.
            float nPercentW = ((float)size.Width / sourceWidth);
            float nPercentH = ((float)size.Height / sourceHeight);

            // Float rounding can leave the product just short of a whole number, for example a scale
            // of 1/3 times 3, so it is rounded to the nearest pixel rather than truncated.
            int destWidth = (int)System.Math.Round(sourceWidth * nPercentW);
            int destHeight = (int)System.Math.Round(sourceHeight * nPercentH);

            // The caller owns the returned bitmap and must dispose it; the source image is only
            // read.
            var resizedImage = new Bitmap(destWidth, destHeight);
            var graphics = Graphics.FromImage(resizedImage);
            graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;

            graphics.DrawImage(imgToResize, 0, 0, destWidth, destHeight);
            // The Graphics object is released once drawing is done; the bitmap it drew on stays
            // valid.
            graphics.Dispose();

            return resizedImage;
        }
    }
}
