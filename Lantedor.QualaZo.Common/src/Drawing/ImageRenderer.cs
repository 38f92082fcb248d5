using Lantedor.QualaZo.Common.Imaging;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Lantedor.QualaZo.Common.Drawing
{
    /// <summary>
    /// This class will render a image on a specific image control
    /// </summary>
    public class ImageRenderer : IDisposable
    {
        /// <summary>
        /// The coordinate conversion mapping between an image and a picture box.
        /// </summary>
        public struct ImageVsPictureBoxMapping
        {
            /// <summary>
            /// Scale factor from image pixels to picture box pixels; one value serves both axes
            /// because the image is drawn without distortion.
            /// </summary>
            public double ImageToPictureBoxRatio { get; set; }
            /// <summary>
            /// Top-left corner of the drawn image inside the picture box; nonzero on the axis where
            /// letterbox margins are left.
            /// </summary>
            public Point ImageOriginInPictureBox { get; set; }

            /// <summary>
            /// Image to picture box: scale, then offset. With ratio 0.5 and origin (0, 60), image
            /// point (100, 40) maps to (50, 80).
            /// </summary>
            public Lantedor.Geometry.Point2D ConvertImageToPictureBox(Lantedor.Geometry.Point2D imagePoint)
            {
                return new Lantedor.Geometry.Point2D(imagePoint.X * ImageToPictureBoxRatio + ImageOriginInPictureBox.X,
                                                    imagePoint.Y * ImageToPictureBoxRatio + ImageOriginInPictureBox.Y);
            }

            /// <summary>
            /// Rounds to the nearest pixel instead of truncating, so repeated round trips do not
            /// drift towards the origin.
            /// </summary>
            public Point ConvertImageToPictureBox(Point imagePoint)
            {
                var result = ConvertImageToPictureBox(new Lantedor.Geometry.Point2D(imagePoint.X, imagePoint.Y));
                return new Point((int)System.Math.Round(result.X), (int)System.Math.Round(result.Y));
            }

            /// <summary>
            /// Returns a new list in the same order as the input; an empty input gives an empty
            /// list.
            /// </summary>
            public System.Collections.Generic.List<Lantedor.Geometry.Point2D> ConvertImageToPictureBox(System.Collections.Generic.IEnumerable<Lantedor.Geometry.Point2D> imagePoints)
            {
                var resultPoints = new System.Collections.Generic.List<Lantedor.Geometry.Point2D>();
                foreach (var imagePoint in imagePoints)
                {
                    resultPoints.Add(ConvertImageToPictureBox(imagePoint));
                }
                return resultPoints;
            }

            /// <summary>
            /// Inverse of the image to picture box mapping. A zero ratio, as in a default mapping
            /// never set by a draw, gives infinite or NaN coordinates.
            /// </summary>
            public Lantedor.Geometry.Point2D ConvertPictureBoxToImage(Lantedor.Geometry.Point2D pictureBoxPoint)
            {
                return new Lantedor.Geometry.Point2D((pictureBoxPoint.X - ImageOriginInPictureBox.X) / ImageToPictureBoxRatio,
                                                    (pictureBoxPoint.Y - ImageOriginInPictureBox.Y) / ImageToPictureBoxRatio);
            }

            public Point ConvertPictureBoxToImage(Point pictureBoxPoint)
            {
                var result = ConvertPictureBoxToImage(new Lantedor.Geometry.Point2D(pictureBoxPoint.X, pictureBoxPoint.Y));
                return new Point((int)System.Math.Round(result.X), (int)System.Math.Round(result.Y));
            }      

            /// <summary>
            /// Compare the image origin and image to picture box ratio, but not the image itself!
            /// </summary>
            /// <param name="obj"></param>
            /// <returns></returns>
            // ReSharper disable once ParameterHidesMember
            public override bool Equals(object obj)
            {
                // Ratios are compared with exact double equality, so a mapping recomputed by the
                // same arithmetic compares equal.
                if (obj is ImageVsPictureBoxMapping)
                {
                    var mapping = (ImageVsPictureBoxMapping)obj;
                    return (mapping.ImageOriginInPictureBox == ImageOriginInPictureBox && 
                            mapping.ImageToPictureBoxRatio == ImageToPictureBoxRatio);
                }

                return false;
            }

            public override int GetHashCode()
            {
                // Combines the same two fields that Equals compares, so equal mappings hash alike.
                return ImageOriginInPictureBox.GetHashCode() ^ ImageToPictureBoxRatio.GetHashCode();
            }
        }

        #region Private Attributes

        #region DLLImport Variables

        /// <summary>
        /// Tells StretchDIBits the colour table holds 16-bit indices into the selected palette, not
        /// RGB values.
        /// </summary>
        private const int DibPalColors = 0x1;

        private const int HalfTone = 0x4;

        /// <summary>
        /// 256 entries, one for each value of an 8-bit grey pixel.
        /// </summary>
        private const int NumOfColors = 0x100;

        private const int SrcCopy = 13369376;
        // Based off of TernaryRasterOperations enumeration in the .NET Framework 

        #endregion DLLImport Variables

        private IntPtr m_bitmapInfoPtr;

        /// <summary>
        /// The size, stride and colour mode of the last header written, used to skip rebuilding it
        /// when the frame format is unchanged.
        /// </summary>
        private int m_imageHeight;

        private int m_imageStride;

        private int m_imageWidth;
        private bool m_isColour;

        /// <summary>
        /// Reused scratch buffer for frames whose rows must be padded; it only grows, so same-sized
        /// frames do not allocate each time.
        /// </summary>
        private byte[] m_paddedData;
        /// <summary>
        /// GDI palette handle created once in the constructor and deleted in Dispose.
        /// </summary>
        private IntPtr m_paletteHdc = IntPtr.Zero;

        #endregion Private Attributes

        #region DLLImport Methods

        [DllImport("Gdi32.dll", SetLastError = true)]
        private static extern int CreatePalette(IntPtr palettePtr);

        [DllImport("Gdi32.dll", SetLastError = true)]
        private static extern int DeleteObject(IntPtr hdc);

        /// <summary>
        /// Realizes the logical palette for a device.
        /// </summary>
        /// <returns>
        /// The return value is the number of entries in the logical palette mapped to the
        /// system palette. If an error occurs, the return value is GDI_ERROR.
        ///</returns>
        [DllImport("Gdi32.dll", SetLastError = true)]
        private static extern int RealizePalette(IntPtr hdc);

        /// <summary>
        /// Selects the logical palette for a device.
        /// </summary>
        /// <returns>
        /// The return value is the prior logical palette for the specified
        /// device context. If an error occurs, the return value is NULL.
        /// </returns>
        [DllImport("Gdi32.dll", SetLastError = true)]
        private static extern int SelectPalette(IntPtr hdc, IntPtr paletteHdc, bool forceBackground);

        /// <summary>
        /// Sets the bitmap stretching mode in the specified device context.
        /// </summary>
        /// <returns>
        /// If the function succeeds, the return value is the previous stretching mode. If
        /// an error occurs, the return value is zero.
        ///</returns>
        [DllImport("Gdi32.dll", SetLastError = true)]
        private static extern int SetStretchBltMode(IntPtr hdc, int iStretchMode);

        /// <summary>
        /// Copies and scales the pixel block into a destination rectangle of the device context.
        /// </summary>
        [DllImport("Gdi32.dll", SetLastError = true)]
        private static extern int StretchDIBits(IntPtr hdc, int XDest, int YDest, int nDestWidth, int nDestHeight,
                                    int XSrc, int YSrc, int nSrcWidth, int nSrcHeight,
                                    IntPtr lpBits,
                                    IntPtr lpBitsInfo,
                                    int iUsage, int dwRop);

        #endregion DLLImport Methods

        #region Constructors

        /// <summary>
        /// The header buffer is sized for the header plus a 256-entry colour table, which the index
        /// table written later fits inside.
        /// </summary>
        public ImageRenderer()
        {
            this.InitializePalette();
            this.m_bitmapInfoPtr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(BITMAPINFO)) + Marshal.SizeOf(typeof(RGBQUAD)) * NumOfColors);
        }

        /// <summary>
        /// Frees the native header memory and palette handle when Dispose was not called.
        /// </summary>
        ~ImageRenderer()
        {
            this.Dispose();
        }

        #endregion Constructors

        #region IDisposable Members

        /// <summary>
        /// Resets both handles to zero after freeing, so a second Dispose call does nothing.
        /// </summary>
        public void Dispose()
        {
            if (this.m_bitmapInfoPtr != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(this.m_bitmapInfoPtr);
            }

            this.m_bitmapInfoPtr = IntPtr.Zero;

            if (this.m_paletteHdc != IntPtr.Zero)
            {
                DeleteObject(this.m_paletteHdc);
            }

            this.m_paletteHdc = IntPtr.Zero;
            GC.SuppressFinalize(this);
        }

        #endregion IDisposable Members

        #region Public Methods

        /// <summary>
        /// A null image or a null pixel array clears the area to the given colour, so no stale
        /// frame stays on screen.
        /// </summary>
        public void Draw(Graphics pGraphics, Size pClientSize, Color pDefaultColor, IImage pImage, ref ImageVsPictureBoxMapping mapping)
        {
            if (pGraphics == null)
            {
                return;
            }

            if (pImage == null || pImage.Data == null)
            {
                pGraphics.Clear(pDefaultColor);
                return;
            }

            this.Draw(pGraphics, pClientSize, pImage.Width, pImage.Height, pImage.Stride, pImage.IsColour, pImage.Data, ref mapping);
        }

        /// <summary>
        /// This function will draw image to a specific picture box control
        /// </summary>
        /// <param name="pImage">IImage to draw</param>
        /// <param name="pPictureBox">PictureBox to draw image to</param>
        /// <param name="g">Graphic device, given by the caller so that the caller
        /// controls when it is released.</param>
        /// <param name="mapping">Image to picturebox mapping</param>
        public void Draw(IImage pImage, PictureBox pPictureBox, Graphics g, ref ImageVsPictureBoxMapping mapping)
        {
            if (g == null)
            {
                return;
            }

            this.Draw(g, pPictureBox.ClientSize, pPictureBox.BackColor, pImage, ref mapping);
        }

        /// <summary>
        /// Creates and releases its own Graphics for each call; the other overloads let the caller
        /// control that lifetime.
        /// </summary>
        public void Draw(PictureBox pPictureBox, IImage pImage, ref ImageVsPictureBoxMapping mapping)
        {
            if (pPictureBox == null)
            {
                return;
            }

            using (var g = pPictureBox.CreateGraphics())
            {
                this.Draw(g, pPictureBox.ClientSize, pPictureBox.BackColor, pImage, ref mapping);
            }
        }

        #endregion Public Methods

        #region Private Methods

        private void Draw(Graphics pGraphics, Size pClientSize, int pWidth, int pHeight, int pStride, bool pIsColour, byte[] pData, ref ImageVsPictureBoxMapping mapping)
        {
            if (pData == null)
            {
                return;
            }

            var alignedStride = pStride;
            var data = pData;

            // GDI requires every DIB row to start on a 4-byte boundary. Example: an 8-bit frame
            // 642 wide has stride 642, remainder 2, so the rows are padded to 644.
            var misalignment = pStride % 4;
            if (misalignment != 0)
            {
                alignedStride = pStride + (4 - misalignment) % 4;
                // The padded buffer holds height rows of the aligned stride; only the first
                // pStride bytes of each row are copied, and the padding bytes are not cleared.
                var dataSizeRequired = alignedStride * pHeight;

                if (m_paddedData == null || m_paddedData.Length < dataSizeRequired)
                {
                    m_paddedData = new byte[dataSizeRequired];
                }

                data = m_paddedData;

                var sourceOffset = 0;
                var destOffset = 0;
                for (int count = 0; count < pHeight; ++count)
                {
                    System.Buffer.BlockCopy(pData, sourceOffset, data, destOffset, pStride);

                    sourceOffset += pStride;
                    destOffset += alignedStride;
                }
            }

            // From here on the stride is always a multiple of 4.
            this.DrawPaddedImage(pGraphics, pClientSize, pWidth, pHeight, alignedStride, pIsColour, data, ref mapping);
        }

        /// <summary>
        /// This function will draw the image inside the graphics as big as possible without
        /// distorting it.
        /// </summary>
        /// <param name="pGraphics"></param>
        /// <param name="clientSize"></param>
        /// <param name="imageWidth"></param>
        /// <param name="imageHeight"></param>
        /// <param name="pStride"></param>
        /// <param name="pIsColour"></param>
        /// <param name="pData"></param>
        /// <param name="mapping"></param>
        private void DrawPaddedImage(Graphics pGraphics, Size clientSize, int imageWidth, int imageHeight,
            int pStride, bool pIsColour, byte[] pData, ref ImageVsPictureBoxMapping mapping)
        {
            if (pGraphics == null || pData == null)
            {
                return;
            }

            // The header must match this frame before StretchDIBits reads it.
            InitializeBitmapInfo(imageWidth, imageHeight, pStride, pIsColour);

            #region DLLImport

            // If either native allocation failed, nothing is drawn and the mapping is left
            // unchanged.
            if (this.m_bitmapInfoPtr == IntPtr.Zero || this.m_paletteHdc == IntPtr.Zero)
            {
                return;
            }

            // The HDC must be released with ReleaseHdc before the Graphics is used again; it is
            // released at the end of this method.
            var hdc = pGraphics.GetHdc();
            // The grey palette must be selected and realized before the blit, or the 8-bit index
            // table has no colours to refer to.
            SelectPalette(hdc, this.m_paletteHdc, false);
            RealizePalette(hdc);

            // Halftone gives smoother scaling than dropping pixels; the previous mode is saved so
            // it can be restored.
            int oldMode = SetStretchBltMode(hdc, HalfTone);

            // Pin pData
            var pinnedPointer = GCHandle.Alloc(pData, GCHandleType.Pinned);
            // The array is pinned so the garbage collector cannot move it while native code reads
            // the address.
            var pinnedDataAddress = pinnedPointer.AddrOfPinnedObject();

            double imageRatio = (double)imageWidth / imageHeight;
            var goodSize = clientSize;

            // Fit the width first; if the resulting height fits, there are bands above and below.
            // Example: in an 800x600 box a 640x240 image gives 800x300 with ratio 1.25 and origin
            // (0, 150).
            if ((int)(goodSize.Width / imageRatio) <= clientSize.Height)
            {
                goodSize.Height = (int)(goodSize.Width / imageRatio);

                mapping.ImageToPictureBoxRatio = (double)goodSize.Width / imageWidth;
            }
            else
            {
                // Otherwise fit the height and centre horizontally, leaving bands at the left and
                // right.
                goodSize.Width = (int)(goodSize.Height * imageRatio);

                mapping.ImageToPictureBoxRatio = (double)goodSize.Height / imageHeight;
            }

            // Integer division centres the image; an odd margin puts the extra pixel on the right
            // or bottom.
            var imageTopLeft = new Point((clientSize.Width - goodSize.Width) / 2, (clientSize.Height - goodSize.Height) / 2);

            mapping.ImageOriginInPictureBox = imageTopLeft;

            // Source rectangle is the whole image; destination is the letterboxed area.
            StretchDIBits(hdc, imageTopLeft.X, imageTopLeft.Y, goodSize.Width, goodSize.Height,
                         0, 0, imageWidth, imageHeight,
                          pinnedDataAddress,
                         m_bitmapInfoPtr,
                         DibPalColors,  // Based off of GetDIBits in the .NET Framework 
                         SrcCopy); // Based off of RasterOperations in the .NET Framework 

            pinnedPointer.Free();

            // Restore old Stretch Mode later or the drawing could get corrupted!
            SetStretchBltMode(hdc, oldMode);
            pGraphics.ReleaseHdc(hdc);

            #endregion DLLImport

        }

        /// <summary>
        /// Rebuilds the header only when width, height, stride or colour mode change, since frames
        /// are usually alike.
        /// </summary>
        private void InitializeBitmapInfo(int imageWidth, int imageHeight, int pStride, bool pIsColour)
        {
            if (m_bitmapInfoPtr == IntPtr.Zero)
            {
                return;
            }

            if (imageWidth == m_imageWidth && imageHeight == m_imageHeight && pStride == m_imageStride && pIsColour == m_isColour)
            {
                return;
            }

            m_imageWidth = imageWidth;
            m_imageHeight = imageHeight;
            m_imageStride = pStride;
            m_isColour = pIsColour;

            // A negative height marks a top-down DIB, so the first row in the buffer is drawn at
            // the top.
            var imageInfo = new BITMAPINFO
            {
                biSize = Marshal.SizeOf(typeof(BITMAPINFO)),
                biWidth = imageWidth,
                biHeight = -imageHeight,
                biPlanes = 1,
                biBitCount = (short)(m_isColour ? 24 : 8), /* Based off of ImageBitsPerPixel in the .NET Framework */
                biCompression = 0, // Based off of ImageCompression in the .NET Framework 
                biSizeImage = m_imageStride * imageHeight,
                biXPelsPerMeter = 0,
                biYPelsPerMeter = 0,
                biClrUsed = 0,
                biClrImportant = 0,
            };

            // Copy BitmapInfo to IntPtr.
            Marshal.StructureToPtr(imageInfo, this.m_bitmapInfoPtr, false);

            // Writes the index table 0 to 255 after the header, one 16-bit entry each, matching
            // the 16-bit spacing used by the palette-colour mode.
            for (int count = 0; count < NumOfColors; ++count)
            {
                var entryPtr = new IntPtr(this.m_bitmapInfoPtr.ToInt64() + Marshal.SizeOf(typeof(BITMAPINFO)) + count * Marshal.SizeOf(typeof(short)));
                Marshal.StructureToPtr(count, entryPtr, false);
            }
        }

        private void InitializePalette()
        {
            var palette = new PALETTE();
            // Logical palette version value expected by CreatePalette.
            palette.palVersion = 0x300;
            palette.palNumEntries = NumOfColors;
            // Identity grey ramp: entry n has red, green and blue all equal to n.
            var rgbquadt = new RGBQUAD[NumOfColors];
            for (int count = 0; count < NumOfColors; ++count)
            {
                rgbquadt[count].rgbRed = (byte)count;
                rgbquadt[count].rgbGreen = (byte)count;
                rgbquadt[count].rgbBlue = (byte)count;
                rgbquadt[count].rgbReserved = 0;
            }

            // Copy Palette to IntPtr
            IntPtr palettePtr = Marshal.AllocHGlobal(Marshal.SizeOf(palette) + Marshal.SizeOf(typeof(RGBQUAD)) * NumOfColors);
            Marshal.StructureToPtr(palette, palettePtr, false);


            for (int count = 0; count < NumOfColors; ++count)
            {
                var entryPtr = new IntPtr(palettePtr.ToInt64() + Marshal.SizeOf(palette) + count * Marshal.SizeOf(typeof(RGBQUAD)));
                Marshal.StructureToPtr(rgbquadt[count], entryPtr, false);
            }

            // CreatePalette copies the entries, so the temporary buffer can be freed straight
            // after the call.
            this.m_paletteHdc = new IntPtr(CreatePalette(palettePtr));
            Marshal.FreeHGlobal(palettePtr);
        }

        #region Structs

        private struct BITMAPINFO
        {
            public int biSize;
            public int biWidth;
            public int biHeight;
            public short biPlanes;
            public short biBitCount;
            public int biCompression;
            public int biSizeImage;
            public int biXPelsPerMeter;
            public int biYPelsPerMeter;
            public int biClrUsed;
            public int biClrImportant;
        }

        private struct PALETTE
        {
            public short palVersion;
            public short palNumEntries;
        }

        private struct RGBQUAD
        {
            public byte rgbBlue;
            public byte rgbGreen;
            public byte rgbRed;
            public byte rgbReserved;
        }

        #endregion Structs

        #endregion Private Methods
    }
}
