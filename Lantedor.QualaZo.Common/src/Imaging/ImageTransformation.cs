using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Media.Imaging;
using Lantedor.QualaZo.Common.Diagnostics;

namespace Lantedor.QualaZo.Common.Imaging
{
    public static class ImageTransformation
    {
        public static Image ByteArrayToImage(this byte[] pByteArrayIn)
        {
            // The stream is not disposed, because GDI+ needs the source stream to stay open for
            // the life of an Image built from it.
            var ms = new MemoryStream(pByteArrayIn);
            Image returnImage;
            try
            {
                returnImage = System.Drawing.Image.FromStream(ms);
            }
            catch (Exception ex)
            {
                // Decoding failures are logged and reported as null, not thrown.
                MessageManager.This.PostWarning("Image generation", "Could not build an Image out of the byte array. Returning null", ex);
                return null;
            }

            return returnImage;
        }

        /// <summary>
        /// Converts the pImage input to a byte array
        /// </summary>
        /// <param name="bmp"></param>
        /// <returns></returns>
        public static byte[] ConvertBitmapImageToByteArray(System.Drawing.Bitmap bmp)
        {
            var ms = new System.IO.MemoryStream();
            // The input bitmap is disposed here, so the caller must not use it after this call.
            bmp.Save(ms, ImageFormat.Jpeg);
            // ToArray returns only the bytes written to the stream, which is the JPEG data.
            byte[] bmpBytes = ms.ToArray();
            bmp.Dispose();
            ms.Close();

            return bmpBytes;
        }

        /// <summary>
        /// Converts and transform the array of image into a BitmapImage.
        /// </summary>
        /// <param name="imageBytes">Array of image</param>
        /// <returns></returns>
        public static System.Windows.Media.Imaging.BitmapImage ConvertByteArrayToBitmapImage(byte[] imageBytes)
        {
            var stream = new System.IO.MemoryStream(imageBytes);

            var img = new System.Windows.Media.Imaging.BitmapImage();
            img.BeginInit();
            // Without a CacheOption of OnLoad the BitmapImage may read from the stream later, so
            // the stream is left open.
            img.StreamSource = stream;
            img.EndInit();

            return img;
        }

        /// <summary>
        /// Saves image as jpeg in memory and returns its bytes.
        /// </summary>
        /// <param name="image"></param>
        /// <returns></returns>
        public static byte[] ImageToByteArray(BitmapSource image)
        {
            if (image == null)
                return null;

            using (var stream = new MemoryStream())
            {
                var encoder = new JpegBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(image));
                encoder.Save(stream);
                // ToArray returns only the encoded bytes.
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Saves the specified image to a temporary file path.
        /// </summary>
        /// <param name="image"></param>
        /// <returns></returns>
        public static string SaveToFile(BitmapSource image)
        {
            return SaveToFile(image, Path.GetTempFileName());
        }

        /// <summary>
        /// Saves the specified image to a file path.
        /// </summary>
        /// <param name="image"></param>
        /// <param name="path"></param>
        /// <returns></returns>
        public static string SaveToFile(BitmapSource image, string path)
        {
            if (image == null)
                return null;

            var frame = BitmapFrame.Create(image);
            var encoder = new JpegBitmapEncoder();
            encoder.Frames.Add(frame);
            // Create truncates an existing file, so no bytes of an older, longer file remain.
            using (var fileStream = new FileStream(path, FileMode.Create))
                encoder.Save(fileStream);

            return path;
        }


        /// <summary>
        /// Transform the image into an array of byte.
        /// </summary>
        /// <param name="pImageIn">Image to transform</param>
        /// <returns>The byte array of the image</returns>
        public static byte[] ImageToByteArray(this Image pImageIn)
        {
            return pImageIn != null ? ImageToByteArray(pImageIn: pImageIn, pImageFormat: ImageFormat.Jpeg) : null;
        }

        /// <summary>
        /// Transform the image into an array of byte.
        /// </summary>
        /// <param name="pImageIn">Image to transform</param>
        /// <param name="pImageFormat">Format of the pImageIn for exemple jpg, png, bmp, etc.</param>
        /// <returns>The byte array of the image</returns>
        public static byte[] ImageToByteArray(Image pImageIn, ImageFormat pImageFormat)
        {
            if (pImageIn == null) return null;

            var ms = new MemoryStream();
            pImageIn.Save(ms, pImageFormat);
            return ms.ToArray();
        }

        public static byte[] ScaleByteArrayImageToWidthInInchesReturnByteArray(byte[] pImageByteArray, double pWidthInInches)
        {
            Image scaledImage;
            scaledImage = ByteArrayToImage(pImageByteArray);
            using (var sourceImage = scaledImage)
            {
                // The target width is inches times horizontal DPI, and the height keeps the aspect
                // ratio. For example 2 inches at 96 DPI on a 640x480 image gives 192 by 144. This
                // throws if the bytes cannot be decoded, because ByteArrayToImage then returns null.
                scaledImage = scaledImage.GetThumbnailImage((int)((((pWidthInInches) * scaledImage.HorizontalResolution))),
                                                              (int)((((((pWidthInInches) * scaledImage.HorizontalResolution)) / scaledImage.Width) * scaledImage.Height)), null, System.IntPtr.Zero);
            }
            using (scaledImage)
                return ImageToByteArray(scaledImage);
        }

        public static Image ScaleImageToWidthInInches(Image pImage, double pWidthInInches)
        {
            return pImage.GetThumbnailImage((int)((((pWidthInInches) * pImage.HorizontalResolution))),
                                                          (int)((((((pWidthInInches) * pImage.HorizontalResolution)) / pImage.Width) * pImage.Height)), null, System.IntPtr.Zero);
        }

        public static Image ConvertImageSourceToSystemDrawingImage(BitmapSource source)
        {
            if (source == null) return null;

            int width = source.PixelWidth;
            int height = source.PixelHeight;
            if (source.Format != System.Windows.Media.PixelFormats.Bgra32)
                source = new FormatConvertedBitmap(source, System.Windows.Media.PixelFormats.Bgra32, null, 0);
            // The stride is the row width in whole bytes per pixel, for example 24 bpp at 100
            // pixels wide gives 300.
            int stride = width * ((source.Format.BitsPerPixel + 7) / 8);
            // The pixels are read as 32-bit BGRA from the unmanaged buffer, and the returned Bitmap
            // is an independent copy, so the buffer is freed here.
            IntPtr intPtr = System.Runtime.InteropServices.Marshal.AllocHGlobal(height * stride);
            try
            {
                source.CopyPixels(new System.Windows.Int32Rect(0, 0, width, height), intPtr, height * stride, stride);
                using (var wrapped = new System.Drawing.Bitmap(width, height, stride, PixelFormat.Format32bppArgb, intPtr))
                    return new System.Drawing.Bitmap(wrapped);
            }
            finally
            {
                System.Runtime.InteropServices.Marshal.FreeHGlobal(intPtr);
            }
        }

        /// <summary>
        /// Draws the contents of an <see cref="BitmapSource"/> onto a new instance of a
        /// <see cref="System.Drawing.Bitmap"/> object.
        /// </summary>
        /// <param name="source">The <see cref="BitmapSource"/> object to copy.</param>
        /// <returns>A <see cref="Bitmap"/> object containing the same contents as the
        ///   <see cref="BitmapSource"/>, or <see langword="null"/> if <paramref name="source"/> is
        ///   <see langword="null"/>.
        /// </returns>
        public static Bitmap GetBitmap(this BitmapSource source)
        {
            if (source == null)
                return null;

            // Copying the pixels only lines up when the source is 32 bits per pixel premultiplied
            // BGRA, because the target uses that layout, so other formats are converted first.
            if (source.Format != System.Windows.Media.PixelFormats.Pbgra32)
                source = new FormatConvertedBitmap(source, System.Windows.Media.PixelFormats.Pbgra32, null, 0);
            var bmp = new Bitmap(source.PixelWidth, source.PixelHeight, PixelFormat.Format32bppPArgb);
            var data = bmp.LockBits(new Rectangle(System.Drawing.Point.Empty, bmp.Size),
                ImageLockMode.WriteOnly, PixelFormat.Format32bppPArgb);
            // Int32Rect.Empty copies the whole source.
            source.CopyPixels(System.Windows.Int32Rect.Empty, data.Scan0, data.Height*data.Stride, data.Stride);
            bmp.UnlockBits(data);
            return bmp;
        }
    }
}
