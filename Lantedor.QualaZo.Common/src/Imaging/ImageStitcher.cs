/*
 * Combines up to four encoded camera frames into one 2x2 mosaic, splits a mosaic back into four
 * quarter frames, and checks whether a frame is black. Both public stitch methods end in
 * Stitch2x2, which decodes each image's Data with GDI+, draws it onto a canvas twice the largest
 * width and height, and re-encodes the canvas as JPEG through ConvertBitmapToRawImage.
 * StitchCameraImages adds conversions to and from RawImage around that call. UnStitchImages
 * reverses the layout by cropping quadrants and re-encoding each one through
 * ConvertBitmapToCameraImage. Rejected input and caught decoding errors are reported through the
 * injected message manager under one source name, and the method then returns null, a possibly
 * partial list or the flag computed so far.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Common.Entities;

namespace Lantedor.QualaZo.Common.Imaging
{
    /// <summary>
    /// Exposes methods to stitch images.
    /// </summary>
    public class ImageStitcher : IImageStitcher
    {
        #region Constants

        /// <summary>
        /// Source name passed with every warning and error this class posts, so its messages can be
        /// told apart from those of other components.
        /// </summary>
        private const string LogSourceName = @"ImageStitcher";

        #endregion

        #region class member variables

        /// <summary>
        /// Receives the warnings and errors that the methods below post instead of throwing, so
        /// callers learn of failures only from null or partial results plus these messages.
        /// </summary>
        private readonly IMessageManager m_messageManager;
        #endregion
        #region Constructors

        /// <summary>
        /// Creates an image stitcher.
        /// </summary>
        /// <param name="messagemanager">The Message Manager instance to use.</param>
        public ImageStitcher(IMessageManager messagemanager)
        {
            m_messageManager = messagemanager;
        }

        #endregion

        #region Public Functions

        /// <summary>
        /// Converts a stitched CameraImage to a RawImage.
        /// </summary>
        /// <param name="cameraImage">The Image to convert from.</param>
        /// <returns>A RawImage that represents the converted CameraImage.</returns>
        public RawImage ConvertCameraImageToRawImage(CameraImage cameraImage)
        {
            // The compressed bytes become the RawImage's Data, because Stitch2x2 later decodes
            // Data as an encoded image stream.
            Guard.ArgumentNotNull(cameraImage, nameof(cameraImage));
            // Only RGB24bpp maps to the RGB colour format; every other pixel format collapses to
            // Other.
            return new RawImage
            {
                TimeStamp = cameraImage.TimeStamp,
                Width = cameraImage.Width,
                Height = cameraImage.Height,
                IsCompressed = cameraImage.IsCompressed,
                Data = cameraImage.CompressedData,
                ColorFormat = cameraImage.ImagePixelFormat == ImagePixelFormatType.RGB24bpp ? RawImage.ColourFormat.RGB : RawImage.ColourFormat.Other,
                CompressedSize = cameraImage.Size
            };
        }

        /// <summary>
        /// Converts a stitched RawImage to a CameraImage.
        /// </summary>
        /// <param name="rawImage">The Image to convert from.</param>
        /// <returns>A CameraImage that represents the converted rawImage.</returns>
        public CameraImage ConvertRawImageToCameraImage(RawImage rawImage)
        {
            Guard.ArgumentNotNull(rawImage, nameof(rawImage));
            // Stitched output is always JPEG data produced by ConvertBitmapToRawImage, so the
            // pixel format and file format are fixed here rather than read from the raw image, and
            // the camera name is set to the fixed label Overview.
            return new CameraImage(rawImage.TimeStamp, string.Empty, @"Overview", ImagePixelFormatType.RGB24bpp,
                rawImage.Width, rawImage.Height, rawImage.Stride, rawImage.Data, ImageFileFormatType.Jpeg, true);
        }

        /// <summary>
        /// Stitches 2 images together to create one bigger image of 2x2.
        /// </summary>
        /// <param name="images">Array containing all the images to stitch together.</param>
        /// <returns></returns>
        public CameraImage StitchCameraImages(List<CameraImage> images)
        {
            Guard.ArgumentNotNull(images, nameof(images));

            // Null entries are dropped before stitching, so the remaining images move up in grid
            // order: for [a, null, c], a goes top-left and c goes top-right. StitchRawImages keeps
            // nulls in place and leaves their quadrant unpainted instead.
            var imagesToStitch = new List<RawImage>();
            foreach (var image in images)
            {
                if (image != null)
                {
                    imagesToStitch.Add(ConvertCameraImageToRawImage(image));
                }
            }

            // Stitch2x2 returns null for an empty list, more than four images, or all-null input,
            // and that null is passed straight back to the caller.
            var stitchedImage = Stitch2x2(imagesToStitch);
            return stitchedImage == null ? null : ConvertRawImageToCameraImage(stitchedImage);
        }

        /// <summary>
        /// Stitches 2 images together to create one bigger image of 2x2.
        /// </summary>
        /// <param name="images">Array containing all the images to stitch together.</param>
        /// <returns></returns>
        public RawImage StitchRawImages(List<RawImage> images)
        {
            // Unlike StitchCameraImages, the list is passed through unchanged, so each null entry
            // still occupies its grid position.
            Guard.ArgumentNotNull(images, nameof(images));
            return Stitch2x2(images);
        }

        /// <summary>
        /// Unstitches images.
        /// </summary>
        /// <param name="image">Image to unstitch in 4</param>
        /// <returns></returns>
        public List<CameraImage> UnStitchImages(CameraImage image)
        {
            var quarterImages = new List<CameraImage>();

            // Integer halving drops the last column or row of an odd-sized image; a 641x481 mosaic
            // gives four 320x240 quarters. The halves come from the stored Width and Height, not
            // from the decoded bitmap.
            var halfX = image.Width / 2;
            var halfY = image.Height / 2;

            Bitmap bmpTopLeft = null;
            Bitmap bmpTopRight = null;
            Bitmap bmpBottomLeft = null;
            Bitmap bmpBottomRight = null;
            try
            {
                // The compressed bytes are decoded here; any decode or crop failure skips to the
                // catch block, which logs it and returns whatever quarters had been added before
                // the failure.
                using (var ms = new MemoryStream(image.CompressedData))
                {
                    using (var bmp = new Bitmap(ms))
                    {

                        //  Top,Left
                        Rectangle boundsTopLeft = new Rectangle(0, 0, halfX, halfY);
                        // Cropping keeps the source pixel format, so each quarter is re-encoded
                        // from pixels identical to that region of the mosaic.
                        bmpTopLeft = bmp.Clone(boundsTopLeft, bmp.PixelFormat);

                        // Top Right
                        Rectangle boundsTopRight = new Rectangle(halfX, 0, halfX, halfY);
                        bmpTopRight = bmp.Clone(boundsTopRight, bmp.PixelFormat);

                        // Bottom Left
                        Rectangle boundsBottomLeft = new Rectangle(0, halfY, halfX, halfY);
                        bmpBottomLeft = bmp.Clone(boundsBottomLeft, bmp.PixelFormat);

                        // Bottom Right
                        Rectangle boundsBottomRight = new Rectangle(halfX, halfY, halfX, halfY);
                        bmpBottomRight = bmp.Clone(boundsBottomRight, bmp.PixelFormat);

                        // Quarters are added in the same order Stitch2x2 places them: top-left,
                        // top-right, bottom-left, bottom-right. Each keeps the mosaic's timestamp,
                        // source name and camera name.
                        quarterImages.Add(ConvertBitmapToCameraImage(bmpTopLeft, image.TimeStamp, image.SourceName, image.CameraName));
                        quarterImages.Add(ConvertBitmapToCameraImage(bmpTopRight, image.TimeStamp, image.SourceName, image.CameraName));
                        quarterImages.Add(ConvertBitmapToCameraImage(bmpBottomLeft, image.TimeStamp, image.SourceName, image.CameraName));
                        quarterImages.Add(ConvertBitmapToCameraImage(bmpBottomRight, image.TimeStamp, image.SourceName, image.CameraName));
                    }

                }
            }
            catch (Exception ex)
            {
                // The error is logged rather than rethrown, so a caller receives a list with fewer
                // than four items.
                m_messageManager.PostError(LogSourceName, "Could not unstich image: " + ex.Message + ".", ex);
            }
            finally
            {
                // The cropped bitmaps can be disposed here because ConvertBitmapToCameraImage has
                // already copied their JPEG bytes into the returned images.
                if (bmpTopLeft != null) bmpTopLeft.Dispose();
                if (bmpTopRight != null) bmpTopRight.Dispose();
                if (bmpBottomLeft != null) bmpBottomLeft.Dispose();
                if (bmpBottomRight != null) bmpBottomRight.Dispose();
            }

            return quarterImages;
        }

        /// <summary>
        /// Validates if the image is black.
        /// </summary>
        /// <param name="image">Image to validate.</param>
        /// <param name="useCompressedImage"></param>
        /// <returns>Returns false if the image is not black, true otherwise.</returns>
        public bool ValidateIsImageBlack(CameraImage image, bool useCompressedImage = false)
        {
            Guard.ArgumentNotNull(image, nameof(image));

            // Compressed data is used only when it is both requested and present; otherwise Data
            // is decoded, so Data must hold an encoded image that Bitmap can read.
            var imageData = useCompressedImage && image.CompressedData != null ? image.CompressedData : image.Data;
            bool foundNonBlackPixel = false;
            try
            {
                using (var ms = new MemoryStream(imageData))
                {
                    using (var bmp = new Bitmap(ms))
                    {
                        // Lock the bitmap's bits.
                        var rect = new Rectangle(0, 0, bmp.Width, bmp.Height);
                        // The pixels are locked read-only in the bitmap's own format, and the scan
                        // below reads them through raw byte offsets from Scan0.
                        var bmpData =
                            bmp.LockBits(rect, ImageLockMode.ReadOnly, bmp.PixelFormat);

                        // Get the address of the first line.
                        var ptr = bmpData.Scan0;

                        // UnlockBits sits in finally so the bitmap is released even when the
                        // parallel scan throws. That exception then reaches the outer catch.
                        try
                        {
                            // Each pixel is treated as three consecutive bytes.
                            int pixelSize = 3;
                            // The absolute stride is used so the per-row offset stays positive for
                            // bitmaps stored bottom-up.
                            var stride = (uint)System.Math.Abs(bmpData.Stride);

                            // Rows are scanned in parallel, and all rows write to the same flag.
                            Parallel.For(0, bmpData.Height, (i, state) =>
                            {
                                var ptrLine = bmpData.Scan0 + i * (int)stride;

                                // The bound stride - 2 keeps j + 2 inside the row, so the two
                                // comparisons below never read past the row's bytes.
                                for (int j = 0; j < stride - 2; j += pixelSize)
                                {
                                    // black, white or grey tolerance
                                    if (pixelSize == 3)
                                    {
                                        for (int l = 0; l < 2; l++)
                                        {
                                            // Neighbouring channel bytes that differ by more than
                                            // 5 mark a coloured pixel. For the pixel (10, 12, 14)
                                            // the differences are 2 and 2, so this test passes and
                                            // the zero check below decides.
                                            if (System.Math.Abs(Marshal.ReadByte(ptrLine, j + l) - Marshal.ReadByte(ptrLine, j + l + 1)) > 5)
                                            {
                                                foundNonBlackPixel = true;
                                            }
                                        }
                                    }
                                    // stop when colour or black
                                    if (foundNonBlackPixel || Marshal.ReadByte(ptrLine, j) != 0)
                                    {
                                        // Any non-zero first byte counts as non-black even when
                                        // the channels match, so the grey pixel (10, 12, 14) ends
                                        // the scan here, while (0, 0, 0) lets the loop continue.
                                        foundNonBlackPixel = true;
                                        // Break stops the scheduling of later rows, and the inner
                                        // break leaves the current row.
                                        state.Break();
                                        break;
                                    }
                                }
                            });
                        }
                        finally
                        {
                            bmp.UnlockBits(bmpData);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // After a failure, only a warning is posted and the flag keeps its current value;
                // if decoding failed before any pixel was read, the method reports the image as
                // black.
                m_messageManager.PostWarning(LogSourceName, "Unable to validate if image is black. Message: '" + ex.Message + "'.", ex);
            }
            // The result is inverted: true means no non-black pixel was found.
            return !foundNonBlackPixel;
        }

        #endregion

        #region Private Static Functions

        /// <summary>
        /// Converts a Bitmap object to a CameraImage object.
        /// </summary>
        /// <param name="bitmap"></param>
        /// <param name="dateTime"></param>
        /// <param name="sourceName"></param>
        /// <param name="cameraName"></param>
        /// <returns></returns>
        private static CameraImage ConvertBitmapToCameraImage(Bitmap bitmap, DateTime dateTime, string sourceName, string cameraName)
        {
            // A null bitmap yields null instead of an exception.
            if (bitmap == null)
            {
                return null;
            }
            CameraImage cameraImage = null;
            using (var ms = new MemoryStream())
            {
                // Re-encoding as JPEG produces the byte array stored as the camera image's data.
                // The stream length is passed as its size.
                bitmap.Save(ms, ImageFormat.Jpeg);
                var bytes = ms.ToArray();

                cameraImage = new CameraImage(dateTime, sourceName, cameraName, bytes, (int)ms.Length);
                cameraImage.Width = bitmap.Width;
                cameraImage.Height = bitmap.Height;
            }
            return cameraImage;
        }

        /// <summary>
        /// Converts a Bitmap object to a RawImage object.
        /// </summary>
        /// <param name="bitmap"></param>.
        /// <param name="dateTime"></param>
        /// <returns></returns>
        private static RawImage ConvertBitmapToRawImage(Bitmap bitmap, DateTime dateTime)
        {
            if (bitmap == null)
            {
                return null;
            }
            RawImage rawImage = null;
            using (var ms = new MemoryStream())
            {
                // The result is always JPEG, which is why the compressed flag passed to the
                // RawImage constructor is true.
                bitmap.Save(ms, ImageFormat.Jpeg);
                // We set the isCompressed flag to true because we only save this as a jpeg
                rawImage = new RawImage(ms.ToArray(), true);
                // Width and Height are taken from the bitmap because the RawImage constructor
                // receives only the bytes.
                rawImage.TimeStamp = dateTime;
                rawImage.Width = bitmap.Width;
                rawImage.Height = bitmap.Height;
            }
            return rawImage;
        }

        #endregion

        #region Private Member Functions

        /// <summary>
        /// Stitches at most 4 images into a 2x2 grid.
        /// </summary>
        /// <param name="images">The images to stitch together (in order left to right, top to bottom).</param>
        /// <returns>A RawImage that represents the resulting stitching image. Returns null on error.</returns>
        private RawImage Stitch2x2(List<RawImage> images)
        {
            // An empty list returns null with a warning instead of producing an empty canvas.
            if (images.Count <= 0)
            {
                m_messageManager.PostWarning(LogSourceName, "No images to stitch.");
                return null;
            }

            // A 2x2 grid has four cells, so any extra image is rejected rather than dropped.
            if (images.Count > 4)
            {
                m_messageManager.PostWarning(LogSourceName, "Can't stitch more than 4 images together.");
                return null;
            }

            // At least one non-null image is guaranteed past this point, which the nullable Max
            // calls below depend on.
            if (images.All(image => image == null))
            {
                m_messageManager.PostWarning(LogSourceName, "All images received by the ImageStitcher are null.");
                return null;
            }

            // Max over nullable values skips nulls, so the mosaic carries the newest timestamp
            // among the non-null images.
            var latestTimestamp = images.Max(c => c?.TimeStamp) ?? DateTime.MinValue;
            // Every cell uses the largest width, and a width of 0 is raised to 1. For 640x480 and
            // 320x240 inputs each cell is 640x480 and the canvas is 1280x960.
            var width = System.Math.Max(images.Max(c => c?.Width) ?? 1, 1);
            var height = System.Math.Max(images.Max(c => c?.Height) ?? 1, 1);

            // A size of 1 means no image reported a usable dimension. The warning lists each
            // image's data length, but stitching still continues.
            if (height == 1 || width == 1)
            {
                m_messageManager.PostWarning(LogSourceName,
                    "No images to stitch have a valid height and width. Images sizes: " +
                    string.Join(",", images.Select(x => x?.Data?.Length.ToString())));
            }

            var newWidth = width * 2;
            var newHeight = height * 2;

            // The canvas is created at twice the cell size, and cells not painted below keep the
            // new bitmap's initial pixels.
            using (var combinedBitmap = new Bitmap(newWidth, newHeight))
            {
                using (var graphic = Graphics.FromImage(combinedBitmap))
                {
                    for (int i = 0; i < images.Count; i++)
                    {
                        var image = images[i];
                        // The loop index, not a running count, chooses the cell, so a null entry
                        // leaves its quadrant empty and the later images stay in place.
                        if (image == null) continue;
                        // Each image's Data is decoded on its own, and its stream stays open while
                        // the bitmap is drawn, as GDI+ requires for stream-backed bitmaps.
                        using (var ms = new MemoryStream(image.Data))
                        using (var bmp = new Bitmap(ms))
                        {
                            // Cell origins are multiples of the largest width and height, so
                            // smaller images sit in the top-left corner of their cell. No index
                            // above 3 reaches this switch because of the count check.
                            switch (i)
                            {
                                case 0:
                                    graphic.DrawImage(bmp, 0, 0);
                                    break;
                                case 1:
                                    graphic.DrawImage(bmp, width, 0);
                                    break;
                                case 2:
                                    graphic.DrawImage(bmp, 0, height);
                                    break;
                                case 3:
                                    graphic.DrawImage(bmp, width, height);
                                    break;
                                //no default
                            }
                        }
                    }
                }
                // Encoding happens while the canvas is still alive, and the result takes the
                // newest timestamp computed earlier.
                return ConvertBitmapToRawImage(combinedBitmap, latestTimestamp);
            }
        }

        /// <summary>
        /// Stitch the fourth image into 1 image
        /// </summary>
        /// <param name="latest"></param>
        /// <param name="image1"></param>
        /// <param name="image2"></param>
        /// <param name="image3"></param>
        /// <param name="image4"></param>
        /// <returns></returns>
        private static RawImage StitchFourImages(DateTime latest, RawImage image1, RawImage image2, RawImage image3, RawImage image4)
        {
            // All four images are required non-null, and the cell size is their largest width and
            // height, the same layout Stitch2x2 uses.
            var width = System.Math.Max(System.Math.Max(image1.Width, image2.Width), System.Math.Max(image3.Width, image4.Width));

            var height = System.Math.Max(System.Math.Max(image1.Height, image2.Height), System.Math.Max(image3.Height, image4.Height));

            var newWidth = width * 2;
            var newHeight = height * 2;

            Bitmap bmp1 = null;
            Bitmap bmp2 = null;
            Bitmap bmp3 = null;
            Bitmap bmp4 = null;

            try
            {
                // The four streams stay open until the mosaic has been encoded, because each
                // decoded bitmap reads from its stream.
                using (var ms1 = new MemoryStream(image1.Data))
                using (var ms2 = new MemoryStream(image2.Data))
                using (var ms3 = new MemoryStream(image3.Data))
                using (var ms4 = new MemoryStream(image4.Data))
                {
                    bmp1 = new Bitmap(ms1);
                    bmp2 = new Bitmap(ms2);
                    bmp3 = new Bitmap(ms3);
                    bmp4 = new Bitmap(ms4);

                    using (var newImage = new Bitmap(newWidth, newHeight))
                    using (var grfx = Graphics.FromImage(newImage))
                    {
                        grfx.DrawImage(bmp1, 0, 0);
                        grfx.DrawImage(bmp2, width, 0);
                        grfx.DrawImage(bmp3, 0, height);
                        grfx.DrawImage(bmp4, width, height);

                        // The return runs inside both using scopes, so the canvas is encoded
                        // before it is disposed. The source bitmaps are released in the finally
                        // block.
                        return ConvertBitmapToRawImage(newImage, latest);
                    }
                }
            }
            finally
            {
                // The null-conditional calls dispose only the bitmaps that were created before any
                // decoding failure.
                bmp1?.Dispose();
                bmp2?.Dispose();
                bmp3?.Dispose();
                bmp4?.Dispose();
            }

        }

        /// <summary>
        /// Stitch the 3 images together
        /// </summary>
        /// <param name="latest"></param>
        /// <param name="image1"></param>
        /// <param name="image2"></param>
        /// <param name="image3"></param>
        /// <returns></returns>
        private static RawImage StitchThreeImages(DateTime latest, RawImage image1, RawImage image2, RawImage image3)
        {
            // The three images form one horizontal strip whose height is the tallest of the three.
            var height = System.Math.Max(System.Math.Max(image1.Height, image2.Height), image3.Height);

            // The canvas width is the sum of the stored widths, while the draw offsets use the
            // decoded widths. For widths 100, 200 and 150 the canvas is 450 wide and the offsets
            // are 0, 100 and 300.
            var width = image1.Width + image2.Width + image3.Width;

            var newHeight = height;

            Bitmap bmp1 = null;
            Bitmap bmp2 = null;
            Bitmap bmp3 = null;

            try
            {
                using (var ms1 = new MemoryStream(image1.Data))
                using (var ms2 = new MemoryStream(image2.Data))
                using (var ms3 = new MemoryStream(image3.Data))
                {
                    bmp1 = new Bitmap(ms1);
                    bmp2 = new Bitmap(ms2);
                    bmp3 = new Bitmap(ms3);

                    using (var newImage = new Bitmap(width, newHeight))
                    using (var grfx = Graphics.FromImage(newImage))
                    {
                        grfx.DrawImage(bmp1, 0, 0);
                        grfx.DrawImage(bmp2, bmp1.Width, 0);
                        grfx.DrawImage(bmp3, bmp1.Width + bmp2.Width, 0);

                        return ConvertBitmapToRawImage(newImage, latest);
                    }

                }
            }
            finally
            {
                bmp1?.Dispose();
                bmp2?.Dispose();
                bmp3?.Dispose();
            }
        }

        /// <summary>
        /// Stitch 2 different images together to create one horizontally
        /// </summary>
        /// <param name="latest"></param>
        /// <param name="image1"></param>
        /// <param name="image2"></param>
        /// <returns></returns>
        private static RawImage StitchTwoImages(DateTime latest, RawImage image1, RawImage image2)
        {
            // The two images sit side by side, with the width summed and the height taken as the
            // larger of the two.
            var width = image1.Width + image2.Width;

            var height = System.Math.Max(image1.Height, image2.Height);

            var newHeight = height;

            Bitmap bmp1 = null;
            Bitmap bmp2 = null;

            try
            {
                using (var ms1 = new MemoryStream(image1.Data))
                using (var ms2 = new MemoryStream(image2.Data))
                {
                    bmp1 = new Bitmap(ms1);
                    bmp2 = new Bitmap(ms2);

                    using (var newImage = new Bitmap(width, newHeight))
                    using (var grfx = Graphics.FromImage(newImage))
                    {
                        grfx.DrawImage(bmp1, 0, 0);
                        // The second image starts where the first decoded bitmap ends.
                        grfx.DrawImage(bmp2, bmp1.Width, 0);

                        return ConvertBitmapToRawImage(newImage, latest);
                    }
                }
            }
            finally
            {
                bmp1?.Dispose();
                bmp2?.Dispose();
            }
        }

        private System.Threading.Tasks.Task<bool> DoesRgbArrayContainColors(byte[] rgbValues)
        {
            // Twenty random byte positions are sampled in parallel, and any non-zero sample sets
            // this shared flag and stops further iterations.
            bool containsColors = false;
            // The RgbValues array contains alternating values of blue, green, and red (these are the different color of each pixel in the image).

            Parallel.For(0, 20, (i, state) =>
            {
                Random rand = new Random();
                byte randomIndex = (byte)rand.Next(0, rgbValues.Length); // This might pick 20 different times the same element in the array.

                // For Black and White images, Blue, Green, and Red are all equal so we could count them and see if they are equal for all 20 random selections.
                if (rgbValues[randomIndex] != 0)
                {
                    containsColors = true;
                    state.Break();
                }
            });
            // The work is synchronous; the flag is only wrapped in an already completed task.
            return Task.FromResult(containsColors);
        }

        #endregion
    }
}
