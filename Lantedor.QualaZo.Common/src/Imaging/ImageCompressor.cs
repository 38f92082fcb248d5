using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Media.Imaging;

namespace Lantedor.QualaZo.Common.Imaging
{
    /// <summary>
    /// The ImageCompressor encapsulates compression / decompression functionality for arbitrary images in a variety of formats.
    /// </summary>
    [Serializable]
    public sealed class ImageCompressor
    {
        /// <summary>
        /// Used to construct an ImageCompressor object.
        /// </summary>
        public ImageCompressor()
        {
        }

        /// <summary>
        /// Compress an existing image based on a specific ImageFormat.
        /// </summary>
        /// <param name="pImage">The existing image.</param>
        /// <param name="pImageFormat">The image format.</param>
        /// <returns>The compressed image.</returns>
        public byte[] Compress(IImage pImage, ImageFormat pImageFormat)
        {
            if (pImage == null || pImage.Data == null || pImage.Width == 0 || pImage.Height == 0)
            {
                return null;
            }

            if (m_compressedData == null || m_compressedData.Length < pImage.Size)
            {
                m_compressedData = new byte[pImage.Size];
            }

            int compressedSize;
            byte[] compressedBytes;

            using (var memoryStream = new MemoryStream(m_compressedData.Length))
            {
                compressedSize = CompressImage(memoryStream, pImage, pImageFormat);
                m_compressedData = memoryStream.GetBuffer();
            }

            if (compressedSize == 0)
            {
                return null;
            }

            compressedBytes = new byte[compressedSize];
            Buffer.BlockCopy(m_compressedData, 0, compressedBytes, 0, compressedSize);

            return compressedBytes;
        }

        /// <summary>
        /// Save an existing image based on a file name and a specific ImageFormat.
        /// </summary>
        /// <param name="pImage">The existing image.</param>
        /// <param name="pFileName">The file name.</param>
        /// <param name="pImageFormat">The image format.</param>
        public void Save(IImage pImage, string pFileName, ImageFormat pImageFormat)
        {
            if (string.IsNullOrEmpty(pFileName) || pImage == null || pImage.Data == null)
            {
                return;
            }

            if (m_compressedData == null || m_compressedData.Length < pImage.Size)
            {
                m_compressedData = new byte[pImage.Size];
            }

            using (var stream = new FileStream(pFileName, FileMode.Create))
            {
                CompressImage(stream, pImage, pImageFormat);
            }

        }

        /// <summary>
        /// Uncompress a compressed arbitrary format image.
        /// </summary>
        /// <param name="pCompressedData">The compressed image data.</param>
        /// <param name="pImageFormat">Returns the image format from the uncompress.</param>
        /// <returns>The uncompressed image or null if the image is not supported.</returns>
        public IImage Uncompress(byte[] pCompressedData, out ImageFormat pImageFormat)
        {
            if (pCompressedData == null || pCompressedData.Length == 0)
            {
                pImageFormat = ImageFormat.Jpeg;
                return null;
            }

            using (var ms = new MemoryStream(pCompressedData))
            using (Bitmap temporarybitmap = new Bitmap(ms))
            {
                pImageFormat = temporarybitmap.RawFormat;

                bool isColor;

                switch (temporarybitmap.PixelFormat)
                {
                    case PixelFormat.Format24bppRgb:
                        isColor = true;
                        break;

                    case PixelFormat.Format8bppIndexed:
                        isColor = false;
                        break;

                    default:
                        return null;
                }

                var rect = new Rectangle(0, 0, temporarybitmap.Width, temporarybitmap.Height);
                BitmapData bitmapData = temporarybitmap.LockBits(rect, ImageLockMode.ReadWrite, temporarybitmap.PixelFormat);

                if (bitmapData == null)
                {
                    return null;
                }

                var uncompressedImage = new ImageContainer(bitmapData.Width, bitmapData.Height, bitmapData.Stride, isColor);

                if (uncompressedImage.Data == null)
                {
                    return null;
                }

                IntPtr imagePointer = bitmapData.Scan0;
                Marshal.Copy(imagePointer, uncompressedImage.Data, 0, uncompressedImage.Data.Length);

                temporarybitmap.UnlockBits(bitmapData);

                return uncompressedImage;
            }
        }

        /// <summary>
        /// Uncompress a JPEG file and convert it to IImage.
        /// </summary>
        /// <param name="fileName">The file name.</param>
        /// <returns>The uncomoressed JPEG image or null.</returns>
        public IImage UncompressJpeg(string fileName)
        {
            /* Uncompress the file */
            using (Stream rawFileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                var currentDecoder = new JpegBitmapDecoder(rawFileStream, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.Default);
                BitmapFrame bitmapFrame = currentDecoder.Frames[0];

                int stride = bitmapFrame.PixelWidth * (bitmapFrame.Format.BitsPerPixel / 8); //bytesPerPixel
                var frameContainer = new ImageContainer(bitmapFrame.PixelWidth, bitmapFrame.PixelHeight, stride, bitmapFrame.Format.BitsPerPixel > 8);

                bitmapFrame.CopyPixels(frameContainer.Data, frameContainer.Stride, 0);

                return frameContainer;
            }
        }

        #region Variables

        private byte[] m_compressedData = new byte[1000];

        /// <summary>Static variable used to thread for .NET compatibility and Jpeg.dll that only support one thread.</summary>
        private static readonly object JpegDllLock = new object();

        #endregion

        #region Static methods We only take in IImage or consume the stream

        /// <summary>
        /// Compress a padded image (a padded image is an image for which width are multiple of four).
        /// </summary>
        /// <param name="pStream">The stream where the compressed image will be written.</param>
        /// <param name="pImage">The existing uncompressed image.</param>
        /// <param name="pImageFormat">The compress format.</param>
        /// <returns>The number of byte written.</returns>
        private static unsafe int CompressPaddedImage(Stream pStream, IImage pImage, ImageFormat pImageFormat)
        {
            if (pStream == null || pImage == null || pImage.Data == null)
            {
                return 0;
            }

            if (pImage.Stride % 4 != 0)
            {
                return 0;
            }

            fixed (void* pImageData = pImage.Data)
            {
                using (var bitmap = new Bitmap(pImage.Width, pImage.Height, pImage.Stride,
                                               pImage.IsColour ? PixelFormat.Format24bppRgb : PixelFormat.Format8bppIndexed,
                                               (IntPtr) pImageData))
                {
                    if (!pImage.IsColour)
                    {
                        ColorPalette palette = bitmap.Palette;
                        for (var i = 0; i < palette.Entries.Length; i++)
                        {
                            palette.Entries[i] = Color.FromArgb(i, i, i);
                        }

                        bitmap.Palette = palette;
                    }

                    long positionStart = pStream.Position;
                    bitmap.Save(pStream, pImageFormat);

                    return (int) (pStream.Position - positionStart);
                }
            }
        }

        #endregion

        #region Methods using Variables

        /// <summary>Compress an uncompressed image.</summary>
        /// <param name="pStream">The stream where the compressed image will be written.</param>
        /// <param name="pImage">The existing uncompressed image.</param>
        /// <param name="pImageFormat">The compress format.</param>
        /// <returns>The number of bytes written.</returns>
        private int CompressImage(Stream pStream, IImage pImage, ImageFormat pImageFormat)
        {
            if (pImage == null || pImage.Data == null)
            {
                return 0;
            }

            // We want a padded image that has a width that is a multiple of 4.
            // GDI+ will not pad the image correctly if the width is not a multiple of four. Instead, it will make the stride multiple of four by appending
            // some extra bytes at the end of each line. The resulting image, appears as a diagonal skewed image. By giving a padded image, the line are
            // correctly aligned.
            IImage paddedImage = pImage;
            int originalStride = pImage.Stride;

            if (originalStride % 4 != 0)
            {
                int paddedStride = originalStride + (4 - originalStride % 4) % 4;
                paddedImage = new ImageContainer(pImage.Width, pImage.Height, paddedStride, pImage.IsColour);

                int inputIndex = 0;
                int outputIndex = 0;
                for (var i = 0; i < pImage.Height; i++)
                {
                    Buffer.BlockCopy(pImage.Data, inputIndex, paddedImage.Data, outputIndex, originalStride);
                    inputIndex += originalStride;
                    outputIndex += paddedStride;
                }
            }

            return CompressPaddedImage(pStream, paddedImage, pImageFormat);
        }

        #endregion

        #region Internal class

        private class ImageContainer : IImage
        {
            private readonly byte[] m_data;
            private readonly int m_height;
            private readonly bool m_isColor;
            private readonly int m_stride;
            private readonly int m_width;

            /// <summary>Initializes a new instance of the <see cref="ImageContainer"/> class.</summary>
            /// <param name="pWidth">The width.</param>
            /// <param name="pHeight">The height.</param>
            /// <param name="pStride">The stride.</param>
            /// <param name="pIsColor">Set to true if the image is a color image.</param>
            public ImageContainer(int pWidth, int pHeight, int pStride, bool pIsColor)
            {
                m_width = pWidth;
                m_height = pHeight;
                m_stride = System.Math.Abs(pStride);
                m_isColor = pIsColor;
                m_data = new byte[Size];
            }

            #region IImage Members

            public int BitPerPixel
            {
                get
                {
                    if (!IsColour)
                    {
                        return 8;
                    }

                    return 24;
                }
            }

            public byte[] Data
            {
                get { return m_data; }
            }


            public int Height
            {
                get { return m_height; }
            }

            public bool IsColour
            {
                get { return m_isColor; }
            }

            public int Size
            {
                get { return Stride * Height; }
            }

            public int Stride
            {
                get { return m_stride; }
            }

            public int Width
            {
                get { return m_width; }
            }

            #endregion
        }

        #endregion
    }
}
