using System;
using Lantedor.QualaZo.Common.Imaging;

namespace Lantedor.QualaZo.Common.Entities
{
    /// <summary>
    /// Image buffer as grabbed from a camera: size, pixel layout, the bytes (raw or compressed) and
    /// the time the image was taken.
    /// </summary>
    [Serializable]
    public class RawImage : IImage, IDisposable
    {
        /// <summary>
        /// Pixel layout of the buffer; the names match the plate-reader service's ColourFormatType.
        /// </summary>
        public enum ColourFormat
        {
            NONE = 0,
            RGB = 1,
            YUYV = 2,
            GreyScale = 3,
            Jpeg = 4,
            Other = 5,
        }

        public RawImage()
        {
            ExposureIndex = -1;
        }

        public RawImage(byte[] data, bool isCompressed)
            : this()
        {
            Data = data;
            IsCompressed = isCompressed;
            CompressedSize = isCompressed && data != null ? data.Length : 0;
        }

        public RawImage(int width, int height, ColourFormat colourFormat, byte[] data, ImageStamp imageStamp)
            : this()
        {
            Initialize(width, height, colourFormat, imageStamp);
            Data = data;
        }

        public int Width { get; set; }

        public int Height { get; set; }

        public ColourFormat ColorFormat { get; set; }

        public int BytesPerPixel
        {
            get
            {
                switch (ColorFormat)
                {
                    case ColourFormat.NONE:
                    case ColourFormat.GreyScale:
                        return 1;
                    case ColourFormat.RGB:
                    case ColourFormat.Jpeg:
                        return 3;
                    case ColourFormat.YUYV:
                        return 2;
                    default:
                        return 0;
                }
            }
        }

        public int BitPerPixel
        {
            get { return BytesPerPixel * 8; }
        }

        public int Stride
        {
            get { return BytesPerPixel * Width; }
        }

        /// <summary>Size in bytes of the uncompressed pixels.</summary>
        public int Size
        {
            get { return Stride * Height; }
        }

        public bool IsColour
        {
            get { return ColorFormat != ColourFormat.NONE && ColorFormat != ColourFormat.GreyScale; }
        }

        public byte[] Data { get; set; }

        public bool IsCompressed { get; set; }

        public int CompressedSize { get; set; }

        public int ExposureIndex { get; set; }

        public DateTime TimeStamp { get; set; }

        public int? IndexStamp { get; set; }

        public bool IndexStampReliable { get; set; }

        /// <summary>
        /// Releases the image buffer.
        /// </summary>
        public void Dispose()
        {
            Data = null;
            CompressedSize = 0;
        }

        /// <summary>
        /// Makes this image a copy of source, reusing the data buffer when it has the right size.
        /// </summary>
        public void Copy(RawImage source)
        {
            if (source == null)
            {
                return;
            }
            Width = source.Width;
            Height = source.Height;
            ColorFormat = source.ColorFormat;
            TimeStamp = source.TimeStamp;
            IndexStamp = source.IndexStamp;
            IndexStampReliable = source.IndexStampReliable;
            IsCompressed = source.IsCompressed;
            CompressedSize = source.CompressedSize;
            ExposureIndex = source.ExposureIndex;
            if (source.Data != null)
            {
                if (Data == null || Data.Length != source.Data.Length)
                {
                    Data = new byte[source.Data.Length];
                }
                Buffer.BlockCopy(source.Data, 0, Data, 0, source.Data.Length);
            }
            else
            {
                Data = null;
            }
        }

        /// <summary>
        /// Sets the size, layout and stamp, and grows the buffer when it is too small for the pixels.
        /// </summary>
        public void UpdateAndAllocateIfNecessary(int width, int height, ColourFormat colourFormat, ImageStamp imageStamp)
        {
            Initialize(width, height, colourFormat, imageStamp);
            if (Data == null || Data.Length < Size)
            {
                Data = new byte[Size];
            }
        }

        private void Initialize(int width, int height, ColourFormat colourFormat, ImageStamp imageStamp)
        {
            Width = System.Math.Max(0, width);
            Height = System.Math.Max(0, height);
            ColorFormat = colourFormat;
            TimeStamp = imageStamp.TimeStamp;
            IndexStamp = imageStamp.IndexStamp;
            IndexStampReliable = imageStamp.IndexStampReliable;
        }
    }
}
