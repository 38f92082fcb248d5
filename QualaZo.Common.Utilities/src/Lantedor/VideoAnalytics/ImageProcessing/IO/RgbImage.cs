/*
 * Stores a colour picture as three separate byte planes, one SimpleImage<byte> per channel, held
 * in R, G, B order in a fixed array. Every constructor builds all three planes from one shared
 * size or source, so the geometry properties read only the red plane. Pixels arrive through the
 * indexers, through UpdateImage, or through the ISimpleImage constructor, which unpacks
 * interleaved 24-bit BGR bytes into the planes. Colour can be read back per channel, as a Color,
 * or reduced to one grey plane by ToGrayScale.
 */
using QualaZo.Common.Utilities;
using System;
using System.Drawing;

namespace Lantedor.VideoAnalytics.ImageProcessing.IO
{
    [CLSCompliant(false)]
    public class RgbImage
    {
        /// <summary>
        /// Index 0 is red, 1 green and 2 blue, matching the numeric values of RgbColorChannel;
        /// every constructor assigns exactly three planes.
        /// </summary>
        private readonly SimpleImage<byte>[] m_colorChannels;
        public enum RgbColorChannel
        {
            R = 0,
            G = 1,
            B = 2
        }
        public int Width
        {
            // Width and Height come from the first plane alone, which relies on the three planes
            // sharing one size; UpdateSize and UpdateImage pass the same width and height to all
            // three.
            get { return m_colorChannels[0].NbX; }
        }

        public int Height
        {
            get { return m_colorChannels[0].NbY; }
        }

        public Size Size
        {
            get { return GetColorChannel(RgbColorChannel.R).Size; }
        }

        public Rectangle Rectangle
        {
            get { return new Rectangle(0, 0, Width, Height); }
        }

        public int FirstX
        {
            get { return GetColorChannel(RgbColorChannel.R).FirstX; }
        }

        public int FirstY
        {
            get { return GetColorChannel(RgbColorChannel.R).FirstY; }
        }

        public string Name { get; set; }

        public RgbImage()
        {
            m_colorChannels = new SimpleImage<byte>[3];
            m_colorChannels[0] = new SimpleImage<byte>();
            m_colorChannels[1] = new SimpleImage<byte>();
            m_colorChannels[2] = new SimpleImage<byte>();
        }

        public RgbImage(int width, int height)
        {
            m_colorChannels = new SimpleImage<byte>[3];
            m_colorChannels[0] = new SimpleImage<byte>(width, height);
            m_colorChannels[1] = new SimpleImage<byte>(width, height);
            m_colorChannels[2] = new SimpleImage<byte>(width, height);
        }

        public RgbImage(Size size)
        {
            m_colorChannels = new SimpleImage<byte>[3];
            m_colorChannels[0] = new SimpleImage<byte>(size);
            m_colorChannels[1] = new SimpleImage<byte>(size);
            m_colorChannels[2] = new SimpleImage<byte>(size);
        }

        /// <summary>
        /// The same grayscale source feeds all three planes, so every pixel starts with equal R, G
        /// and B values.
        /// </summary>
        public RgbImage(SimpleImage<byte> grayscaleImage)
        {
            m_colorChannels = new SimpleImage<byte>[3];
            m_colorChannels[0] = new SimpleImage<byte>(grayscaleImage);
            m_colorChannels[1] = new SimpleImage<byte>(grayscaleImage);
            m_colorChannels[2] = new SimpleImage<byte>(grayscaleImage);
        }

        public RgbImage(SimpleImage<byte> rChannel, SimpleImage<byte> gChannel, SimpleImage<byte> bChannel)
        {
            m_colorChannels = new[] { new SimpleImage<byte>(rChannel), new SimpleImage<byte>(gChannel), new SimpleImage<byte>(bChannel) };
        }

        public RgbImage(RgbImage parentImage)
        {
            m_colorChannels = new SimpleImage<byte>[3];
            m_colorChannels[0] = new SimpleImage<byte>(parentImage.GetColorChannel(RgbColorChannel.R));
            m_colorChannels[1] = new SimpleImage<byte>(parentImage.GetColorChannel(RgbColorChannel.G));
            m_colorChannels[2] = new SimpleImage<byte>(parentImage.GetColorChannel(RgbColorChannel.B));
        }

        /// <summary>
        /// Each plane is cut from the matching plane of parentImage using the same window, so all
        /// three cover identical coordinates.
        /// </summary>
        public RgbImage(RgbImage parentImage, int firstX, int firstY, int width, int height)
        {
            m_colorChannels = new SimpleImage<byte>[3];
            m_colorChannels[0] = new SimpleImage<byte>(parentImage.GetColorChannel(RgbColorChannel.R), firstX, firstY, width, height);
            m_colorChannels[1] = new SimpleImage<byte>(parentImage.GetColorChannel(RgbColorChannel.G), firstX, firstY, width, height);
            m_colorChannels[2] = new SimpleImage<byte>(parentImage.GetColorChannel(RgbColorChannel.B), firstX, firstY, width, height);
        }

        public RgbImage(RgbImage parentImage, Rectangle rectangle)
        {
            m_colorChannels = new SimpleImage<byte>[3];
            m_colorChannels[0] = new SimpleImage<byte>(parentImage.GetColorChannel(RgbColorChannel.R), rectangle);
            m_colorChannels[1] = new SimpleImage<byte>(parentImage.GetColorChannel(RgbColorChannel.G), rectangle);
            m_colorChannels[2] = new SimpleImage<byte>(parentImage.GetColorChannel(RgbColorChannel.B), rectangle);
        }

        public RgbImage(ISimpleImage sourceImage)
        {
            // Only 24-bit colour sources are accepted, because UnpackBgrData reads exactly three
            // bytes per pixel; anything else throws before any plane is allocated.
            if (!sourceImage.IsColour || sourceImage.BitPerPixel != 24)
                throw new ArgumentException("sourceImage is cannot be converted to an RgbImage.");

            int width = sourceImage.Width;
            int height = sourceImage.Height;

            m_colorChannels = new SimpleImage<byte>[3];
            m_colorChannels[0] = new SimpleImage<byte>(width, height);
            m_colorChannels[1] = new SimpleImage<byte>(width, height);
            m_colorChannels[2] = new SimpleImage<byte>(width, height);

            // The planes must exist at the source's size first, since UnpackBgrData takes its loop
            // bounds and row pitches from destinationImage, not from the source.
            UnpackBgrData(sourceImage.Data, sourceImage.Stride, this);
        }

        /// <summary>
        /// Walks the interleaved buffer row by row and scatters each pixel's three bytes into the
        /// red, green and blue planes. Source rows are dataStride bytes apart and plane rows Pitch
        /// elements apart, so any extra bytes at the end of a row on either side are stepped over.
        /// </summary>
        private static unsafe void UnpackBgrData(byte[] data, int dataStride, RgbImage destinationImage)
        {
            int height = destinationImage.Height;
            int width = destinationImage.Width;

            int rowStrideR = destinationImage.GetColorChannel(RgbColorChannel.R).Pitch;
            int rowStrideG = destinationImage.GetColorChannel(RgbColorChannel.G).Pitch;
            int rowStrideB = destinationImage.GetColorChannel(RgbColorChannel.B).Pitch;

            // The buffer must hold height full source rows: a 480-row image with a 1920-byte
            // stride needs at least 921600 bytes.
            if (data.Length < height * dataStride)
                throw new Exception("data is not long enough to contain pixels of such an image size.");

            fixed (byte* pBgrFrame = data, pR = destinationImage.GetColorChannel(RgbColorChannel.R).Data, pG = destinationImage.GetColorChannel(RgbColorChannel.G).Data, pB = destinationImage.GetColorChannel(RgbColorChannel.B).Data)
            {
                byte* pixelWise = pBgrFrame;
                byte* pcRPixelWise = pR;
                byte* pcGPixelWise = pG;
                byte* pcBPixelWise = pB;

                for (int r = 0; r < height; ++r)
                {
                    for (int c = 0; c < width; ++c)
                    {
                        // Bytes come blue first: for column c = 2, i = 6, so byte 6 goes to blue,
                        // byte 7 to green and byte 8 to red.
                        int i = c * 3;

                        pcRPixelWise[c] = pixelWise[i + 2];
                        pcGPixelWise[c] = pixelWise[i + 1];
                        pcBPixelWise[c] = pixelWise[i];
                    }
                    // Each pointer advances by its own row stride rather than by width, so the
                    // source and each plane can have different row lengths in memory.
                    pixelWise += dataStride;
                    pcRPixelWise += rowStrideR;
                    pcGPixelWise += rowStrideG;
                    pcBPixelWise += rowStrideB;
                }
            }
        }

        public bool IsSameSize(SimpleImageAbstract otherImage)
        {
            return otherImage.Size == Size;
        }

        public bool IsSameSize(RgbImage otherImage)
        {
            return otherImage.Size == Size;
        }

        /// <summary>
        /// A value outside R, G and B, such as (RgbColorChannel)5, falls to the default and returns
        /// the red plane instead of throwing.
        /// </summary>
        public SimpleImage<byte> GetColorChannel(RgbColorChannel channel)
        {
            switch (channel)
            {
                case RgbColorChannel.R:
                    return m_colorChannels[0];
                case RgbColorChannel.G:
                    return m_colorChannels[1];
                case RgbColorChannel.B:
                    return m_colorChannels[2];
                default:
                    return m_colorChannels[0];
            }
        }

        /// <summary>
        /// Separate if statements, rather than ||, make every plane resize even after an earlier
        /// one reports a change; the result is true when any plane changed.
        /// </summary>
        public bool UpdateSize(int width, int height)
        {
            bool isSizeChange = false;

            if (m_colorChannels[0].UpdateSize(width, height))
                isSizeChange = true;
            if (m_colorChannels[1].UpdateSize(width, height))
                isSizeChange = true;
            if (m_colorChannels[2].UpdateSize(width, height))
                isSizeChange = true;

            return isSizeChange;
        }

        /// <summary>
        /// Returning this lets the call be chained or used directly as an expression.
        /// </summary>
        public RgbImage UpdateImage(int width, int height, byte[] pixelsR, byte[] pixelsG, byte[] pixelsB)
        {
            GetColorChannel(RgbColorChannel.R).UpdateImage(width, height, pixelsR);
            GetColorChannel(RgbColorChannel.G).UpdateImage(width, height, pixelsG);
            GetColorChannel(RgbColorChannel.B).UpdateImage(width, height, pixelsB);
            return this;
        }

        public byte this[RgbColorChannel channel, int indexX, int indexY]
        {
            get { return GetColorChannel(channel)[indexX, indexY]; }
            set { GetColorChannel(channel)[indexX, indexY] = value; }
        }

        /// <summary>
        /// This indexer overload is 6x slower than using x,y access.
        /// </summary>
        public byte this[RgbColorChannel channel, Point position]
        {
            get { return this[channel, position.X, position.Y]; }
            set { this[channel, position.X, position.Y] = value; }
        }

        public SimpleImage<byte> ToGrayScale()
        {
            var simpleGrayImage = new SimpleImage<byte>(Width, Height);

            for (int indexY = 0; indexY < Height; indexY++)
            {
                for (int indexX = 0; indexX < Width; indexX++)
                {
                    // Each grey value is 0.30 R + 0.59 G + 0.11 B, truncated by the byte cast: for
                    // R = 200, G = 100, B = 50 the sum is about 124.5, stored as 124.
                    simpleGrayImage[indexX, indexY] = (byte)(
                          0.30 * GetColorChannel(RgbColorChannel.R)[indexX, indexY]
                        + 0.59 * GetColorChannel(RgbColorChannel.G)[indexX, indexY]
                        + 0.11 * GetColorChannel(RgbColorChannel.B)[indexX, indexY]);
                }
            }
            return simpleGrayImage;
        }

        /// <summary>
        /// This indexer overload is the slowest method to access to a pixel value.
        /// </summary>
        public Color this[int indexX, int indexY]
        {
            get
            {
                // Color.FromArgb with three arguments sets alpha to 255, so every colour read here
                // is fully opaque.
                return Color.FromArgb(GetColorChannel(RgbColorChannel.R)[indexX, indexY],
                                      GetColorChannel(RgbColorChannel.G)[indexX, indexY],
                                      GetColorChannel(RgbColorChannel.B)[indexX, indexY]);
            }
            set
            {
                // Only R, G and B are stored and the alpha of value is dropped, so writing a
                // translucent Color and reading it back yields an opaque one.
                GetColorChannel(RgbColorChannel.R)[indexX, indexY] = value.R;
                GetColorChannel(RgbColorChannel.G)[indexX, indexY] = value.G;
                GetColorChannel(RgbColorChannel.B)[indexX, indexY] = value.B;
            }
        }

        /// <summary>
        /// This indexer overload is 2.5x slower than using x,y access.
        /// </summary>
        public Color this[Point position]
        {
            get { return this[position.X, position.Y]; }
            set { this[position.X, position.Y] = value; }
        }

        public void CheckSizeConsistency()
        {
        }
    }
}
