using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.Serialization;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using Lantedor.Drawing;

using ImageFormat = System.Drawing.Imaging.ImageFormat;
using Size = System.Windows.Size;

namespace Lantedor.QualaZo.Common.Imaging
{
    /// <summary>
    /// Class that represents a Camera image.
    /// </summary>
    [Serializable]
    public sealed class CameraImage : IImage
    {
        #region Variables

        private readonly string m_cameraName;
        private readonly string m_sourceName;

        // Serialized instance... we serialized only one for space efficiency at deserialisation.
        // Only the necessary one is recovered.
        [NonSerialized]
        private double m_arcLengthDistance;
        [NonSerialized]
        private Guid m_cameraId;
        [NonSerialized]
        private byte[] m_compressedData;
        [NonSerialized]
        private byte[] m_data;
        private ImageFileFormatType m_imageFileFormat;
        private Guid m_imageId;
        private ImagePixelFormatType m_imagePixelFormat;
        [NonSerialized]
        private bool m_isExtraImage;

        // The image size will be populated lazily
        private int m_height;
        private int m_width;

        private byte[] m_serializedCompressedData;
        private byte[] m_serializedData;
        private DateTime m_timeStamp;
        private byte[] m_watermark;

        #endregion

        #region Properties

        /// <summary>
        /// The arc length distance from the reference camera, the closer the value is towards 1.0, the closer it is to the reference.
        /// </summary>
        public double ArcLengthDistance
        {
            get => m_arcLengthDistance;
            set => m_arcLengthDistance = value;
        }

        /// <summary>
        /// The number of bits used to represent each pixel.
        /// </summary>
        public int BitPerPixel
        {
            get
            {
                switch (ImagePixelFormat)
                {
                    case ImagePixelFormatType.GrayScale8bpp:
                        return 8;

                    case ImagePixelFormatType.RGB24bpp:
                        return 24;

                    default:
                        return 0;
                }
            }
        }

        /// <summary>
        /// Gets the Camera name.
        /// </summary>
        public string CameraName => m_cameraName;

        /// <summary>
        /// Identifies the camera uniquely.
        /// </summary>
        public Guid CameraId
        {
            get => m_cameraId;
            set => m_cameraId = value;
        }

        /// <summary>
        /// Gets the compressed data.
        /// </summary>
        public byte[] CompressedData
        {
            get
            {
                CompressIfNecessary();
                return m_compressedData;
            }
            set => m_compressedData = value;
        }

        /// <summary>
        /// Gets the Data.
        /// </summary>
        public byte[] Data
        {
            get
            {
                UncompressIfNecessary();
                return m_data;
            }

            set => m_data = value;
        }

        /// <summary>
        /// Gets the Height.
        /// </summary>
        public int Height
        {
            get
            {
                if (m_height == 0)
                {
                    // If the height was not set, then we will need all the image dimension information.
                    // the fastest way to do so is to get the width and height information like so:
                    PopulateImageData();
                }

                return m_height;
            }
            set => m_height = value;
        }

        /// <summary>
        /// Gets the ImageFileFormat.
        /// </summary>
        public ImageFileFormatType ImageFileFormat
        {
            get => m_imageFileFormat;
            set => m_imageFileFormat = value;
        }

        /// <summary>
        /// Returns the file extension of the current <see cref="ImageFileFormat"/>.
        /// </summary>
        public string ImageFileFormatExtension
        {
            get
            {
                switch (ImageFileFormat)
                {
                    case ImageFileFormatType.Jpeg: return ".jpg";
                    case ImageFileFormatType.Png: return ".png";
                    default: return string.Empty;
                }
            }
        }

        /// <summary>
        /// Unique identifier of a image inside the Application.
        /// </summary>
        public Guid ImageId
        {
            get => m_imageId;
            set => m_imageId = value;
        }

        /// <summary>
        /// Gets the ImagePixelFormat.
        /// </summary>
        public ImagePixelFormatType ImagePixelFormat
        {
            get => m_imagePixelFormat;
            set => m_imagePixelFormat = value;
        }

        /// <summary>
        /// Gets whether the image is in compress format.
        /// </summary>
        public bool IsCompressed { get; }

        /// <summary>
        /// Gets whether the image is a colour image.
        /// </summary>
        public bool IsColour
        {
            get
            {
                switch (ImagePixelFormat)
                {
                    case ImagePixelFormatType.GrayScale8bpp:
                        return false;

                    case ImagePixelFormatType.RGB24bpp:
                        return true;

                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// Whether this image is an additional license plate image or not.
        /// If it is an additional license plate image, then "AttributeData_Image" will be populated in
        /// "LicensePlatesData" column of database, otherwise "AttributeData_V8" will be populated.
        /// </summary>
        public bool IsExtraImage
        {
            get => m_isExtraImage;
            set => m_isExtraImage = value;
        }

        /// <summary>
        /// If the image is compressed, that property returns the compressed content,
        /// else it returns the raw data.
        /// </summary>
        public byte[] SerializedData
        {
            get
            {
                HandleOnSerializing(new StreamingContext());

                if (m_serializedCompressedData != null)
                {
                    return m_serializedCompressedData;
                }

                if (m_serializedData != null)
                {
                    return m_serializedData;
                }

                return m_data;
            }
            set
            {
                m_serializedCompressedData = value;
                m_serializedData = null;

                HandleOnDeserialized(new StreamingContext());
            }
        }

        /// <summary>
        /// Gets the Size.
        /// </summary>
        public int Size => Stride * Height;

        /// <summary>
        /// Gets the Source name.
        /// </summary>
        public string SourceName => m_sourceName;

        /// <summary>
        /// Gets the number of bytes in a scanline.
        /// Note : This it not the padded number of bytes per scanline but the real one based on the width.
        /// </summary>
        public int Stride
        {
            get
            {
                var bytesPerLine = BitPerPixel / 8 * Width;
                var fill = (4 - bytesPerLine % 4) % 4; // we should never have more than 3.

                return bytesPerLine + fill;
            }
        }

        /// <summary>
        /// Time the image was created.
        /// </summary>
        public DateTime TimeStamp
        {
            get => m_timeStamp;
            set => m_timeStamp = value;
        }

        /// <summary>
        /// The encoded watermark data specifying the authenticity and source of the image.
        /// </summary>
        public byte[] Watermark
        {
            get => m_watermark;
            set => m_watermark = value;
        }
        /// <summary>
        /// Gets the Width.
        /// </summary>
        public int Width
        {
            get
            {
                if (m_width == 0)
                {
                    // If the width was not set, then we will need all the image dimension information.
                    // the fastest way to do so is to get the width and height information like so:
                    PopulateImageData();
                }

                return m_width;
            }
            set => m_width = value;
        }

        #endregion

        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="CameraImage"/> class based on a pTimeStamp that is completly
        /// compressed.
        /// </summary>
        /// <param name="pTimeStamp">The time stamp of image acquisition.</param>
        /// <param name="pSourceName">The source name that acquired the image.</param>
        /// <param name="pCameraName">The camera name that created this image.</param>
        /// <param name="pCompressedData">The image uncompressed data.</param>
        /// <param name="pCompressedDataLength">The length of the <paramref name="pCompressedData"/>.</param>
        public CameraImage(DateTime pTimeStamp, string pSourceName, string pCameraName,
                          [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "The a sub function already dispose the data once converted")]
                          byte[] pCompressedData, int pCompressedDataLength)
            : this(Guid.NewGuid(), pTimeStamp, pSourceName, pCameraName, pCompressedData, pCompressedDataLength)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CameraImage"/> class based on a pTimeStamp that is not compressed.
        /// </summary>
        /// <param name="pTimeStamp">Time of acquisition.</param>
        /// <param name="pSourceName">Source name (Tire name) that acquired the image.</param>
        /// <param name="pCameraName">Camera name that created the image.</param>
        /// <param name="pImagePixelFormat">Pixel Format of the image.</param>
        /// <param name="pWidth">The width.</param>
        /// <param name="pHeight">The height.</param>
        /// <param name="pStride">The stride.</param>
        /// <param name="pData">The data.</param>
        /// <param name="pImageFileFormat">The intended image file format.</param>
        public CameraImage(DateTime pTimeStamp, string pSourceName, string pCameraName, ImagePixelFormatType pImagePixelFormat,
                          int pWidth, int pHeight, int pStride, byte[] pData,
                          ImageFileFormatType pImageFileFormat)
            : this(Guid.NewGuid(), pTimeStamp, pSourceName, pCameraName, pImagePixelFormat, pWidth, pHeight, pStride, pData, pImageFileFormat)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CameraImage"/> class based on a pTimeStamp that is not compressed.
        /// </summary>
        /// <param name="pTimeStamp">Time of acquisition.</param>
        /// <param name="pSourceName">Source name (Tire name) that acquired the image.</param>
        /// <param name="pCameraName">Camera name that created the image.</param>
        /// <param name="pImagePixelFormat">Pixel Format of the image.</param>
        /// <param name="pWidth">The width.</param>
        /// <param name="pHeight">The height.</param>
        /// <param name="pStride">The stride.</param>
        /// <param name="pData">The data.</param>
        /// <param name="pImageFileFormat">The intended image file format.</param>
        /// <param name="pIsCompressed">Whether the image is in compress format.</param>
        public CameraImage(DateTime pTimeStamp, string pSourceName, string pCameraName, ImagePixelFormatType pImagePixelFormat,
                          int pWidth, int pHeight, int pStride, byte[] pData,
                          ImageFileFormatType pImageFileFormat,
                          bool pIsCompressed)
            : this(Guid.NewGuid(), pTimeStamp, pSourceName, pCameraName, pImagePixelFormat, pWidth, pHeight, pStride, pData, pImageFileFormat, pIsCompressed)
        {
        }

        private readonly object m_lock = new object();

        /// <summary>
        /// Initializes a new instance of the <see cref="CameraImage"/> class based on a pTimeStamp that is completly
        /// compressed.
        /// </summary>
        /// <param name="pImageId">The unique image identifier (in database).</param>
        /// <param name="pTimeStamp">The time stamp of image acquisition.</param>
        /// <param name="pSourceName">The source name that acquired the image.</param>
        /// <param name="pCameraName">The camera name that created this image.</param>
        /// <param name="pCompressedData">The image uncompressed data.</param>
        /// <param name="pCompressedDataLength">The length of the <paramref name="pCompressedData" />.</param>
        /// <param name="pWatermark">The image watermark data.</param>
        public CameraImage(Guid pImageId, DateTime pTimeStamp, string pSourceName, string pCameraName,
                          [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "The image container has been passed to the image conteneur")]
                          byte[] pCompressedData, int pCompressedDataLength, byte[] pWatermark)
        {
            m_imageId = pImageId;
            m_timeStamp = pTimeStamp;
            m_cameraName = pCameraName ?? string.Empty;
            m_sourceName = pSourceName ?? string.Empty;
            m_imagePixelFormat = ImagePixelFormatType.GrayScale8bpp;
            m_width = 0;
            m_height = 0;
            m_data = null;
            m_imageFileFormat = ImageFileFormatType.Jpeg;
            m_watermark = pWatermark;

            if (pCompressedData != null)
            {
                m_compressedData = pCompressedData;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CameraImage" /> class based on a pTimeStamp that is completly
        /// compressed.
        /// </summary>
        /// <param name="pImageId">The unique image identifier (in database).</param>
        /// <param name="pTimeStamp">The time stamp of image acquisition.</param>
        /// <param name="pSourceName">The source name that acquired the image.</param>
        /// <param name="pCameraName">The camera name that created this image.</param>
        /// <param name="pCompressedData">The image uncompressed data.</param>
        /// <param name="pCompressedDataLength">The length of the <paramref name="pCompressedData" />.</param>
        public CameraImage(Guid pImageId, DateTime pTimeStamp, string pSourceName, string pCameraName,
                          byte[] pCompressedData, int pCompressedDataLength)
        : this(pImageId, pTimeStamp, pSourceName, pCameraName, pCompressedData, pCompressedDataLength, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CameraImage" /> class based on a pTimeStamp that is not compressed.
        /// </summary>
        /// <param name="pImageId">The unique image identifier (in database).</param>
        /// <param name="pTimeStamp">Time of acquisition.</param>
        /// <param name="pSourceName">Source name (Tire name) that acquired the image.</param>
        /// <param name="pCameraName">Camera name that created the image.</param>
        /// <param name="pCameraImagePixelFormat">Pixel Format of the image.</param>
        /// <param name="pWidth">The width.</param>
        /// <param name="pHeight">The height.</param>
        /// <param name="pStride">The stride.</param>
        /// <param name="pData">The data.</param>
        /// <param name="pImageFileFormat">The intended image file format.</param>
        public CameraImage(Guid pImageId, DateTime pTimeStamp, string pSourceName, string pCameraName, ImagePixelFormatType pCameraImagePixelFormat,
                          int pWidth, int pHeight, int pStride, byte[] pData,
                          ImageFileFormatType pImageFileFormat)
            : this(pImageId, pTimeStamp, pSourceName, pCameraName, pCameraImagePixelFormat, pWidth, pHeight, pStride, pData, pImageFileFormat, false)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CameraImage" /> class based on a pTimeStamp that is not compressed.
        /// </summary>
        /// <param name="pImageId">The unique image identifier (in database).</param>
        /// <param name="pTimeStamp">Time of acquisition.</param>
        /// <param name="pSourceName">Source name (Tire name) that acquired the image.</param>
        /// <param name="pCameraName">Camera name that created the image.</param>
        /// <param name="pCameraImagePixelFormat">Pixel Format of the image.</param>
        /// <param name="pWidth">The width.</param>
        /// <param name="pHeight">The height.</param>
        /// <param name="pStride">The stride.</param>
        /// <param name="pData">The data.</param>
        /// <param name="pImageFileFormat">The intended image file format.</param>
        /// <param name="pIsCompressed">Whether the image is in compress format.</param>
        /// <param name="pWatermark">The image watermark data.</param>

        public CameraImage(Guid pImageId, DateTime pTimeStamp, string pSourceName, string pCameraName,
                          ImagePixelFormatType pCameraImagePixelFormat, int pWidth, int pHeight,
                          int pStride, byte[] pData, ImageFileFormatType pImageFileFormat,
                          bool pIsCompressed, byte[] pWatermark)
        {
            m_imageId = pImageId;
            m_timeStamp = pTimeStamp;
            m_cameraName = pCameraName ?? string.Empty;
            m_sourceName = pSourceName ?? string.Empty;
            m_imagePixelFormat = pCameraImagePixelFormat;
            m_width = System.Math.Abs(pWidth);
            m_height = System.Math.Abs(pHeight);
            IsCompressed = pIsCompressed;
            m_watermark = pWatermark;

            m_imageFileFormat = pImageFileFormat;

            m_data = null;
            m_compressedData = null;

            if (pData == null)
            {
                return;
            }

            if (pIsCompressed)
            {
                m_compressedData = pData;
            }
            else
            {
                m_data = new byte[Size];
                if (pStride == Stride)
                {
                    Buffer.BlockCopy(pData, 0, m_data, 0, System.Math.Min(pData.Length, m_data.Length));
                }
                else
                {
                    var rowLengthIn = pStride;
                    var rowLengthOut = Stride;

                    var inputIndex = 0;
                    var outputIndex = 0;

                    var bytesPerLine = pWidth * BitPerPixel / 8;

                    for (var i = 0; i < m_height; i++)
                    {
                        // Copy each line removing the stride required by the source uncompressed image.
                        Buffer.BlockCopy(pData, inputIndex, m_data, outputIndex, bytesPerLine);

                        inputIndex += rowLengthIn;
                        outputIndex += rowLengthOut;
                    }
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CameraImage" /> class based on a pTimeStamp that is not compressed.
        /// </summary>
        /// <param name="pImageId">The unique image identifier (in database).</param>
        /// <param name="pTimeStamp">Time of acquisition.</param>
        /// <param name="pSourceName">Source name (Tire name) that acquired the image.</param>
        /// <param name="pCameraName">Camera name that created the image.</param>
        /// <param name="pCameraImagePixelFormat">Pixel Format of the image.</param>
        /// <param name="pWidth">The width.</param>
        /// <param name="pHeight">The height.</param>
        /// <param name="pStride">The stride.</param>
        /// <param name="pData">The data.</param>
        /// <param name="pImageFileFormat">The intended image file format.</param>
        /// <param name="pIsCompressed">Whether the image is in compress format.</param>

        public CameraImage(Guid pImageId, DateTime pTimeStamp, string pSourceName, string pCameraName,
                          ImagePixelFormatType pCameraImagePixelFormat, int pWidth, int pHeight,
                          int pStride, byte[] pData, ImageFileFormatType pImageFileFormat,
                          bool pIsCompressed)
        : this(pImageId, pTimeStamp, pSourceName, pCameraName, pCameraImagePixelFormat, pWidth, pHeight, pStride,  pData, pImageFileFormat, pIsCompressed, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CameraImage"/> class.
        /// </summary>
        /// <remarks>
        /// All fields are initialized to default value.
        /// </remarks>
        public CameraImage()
        {
        }

        #endregion

        #region Static Methods

        /// <summary>
        /// Converts an array of <see cref="CameraImage"/> array to <see cref="CameraImage"/> list
        /// </summary>
        /// <param name="pTireImages">The <see cref="CameraImage"/> array.</param>
        /// <returns>
        /// A list of <see cref="CameraImage" />.
        /// </returns>
        public static List<CameraImage> ArrayToList(CameraImage[] pTireImages)
        {
            var retVal = new List<CameraImage>();

            if (pTireImages == null)
            {
                return retVal;
            }

            foreach (var tireImage in pTireImages)
            {
                retVal.Add(tireImage);
            }

            return retVal;
        }

        /// <summary>
        /// Check whether image has valid watermark.
        /// </summary>
        /// <param name="image">The source image.</param>
        /// <returns>Valid watermark or not? true for valid, false for invalid, null for non watermark.</returns>
        public static bool? HasValidWatermark(CameraImage image)
        {
            return true;
        }

        #endregion

        #region Public Methods


        /// <summary>
        /// If the image is not compressed, it attempts to compress it.
        /// It will remove the data of the image after the operation is completed.
        /// </summary>
        public void CompressIfNecessary()
        {
            if (m_compressedData != null && m_compressedData.Length > 0)
            {
                return;
            }

            lock (m_lock)
            {
                if (m_compressedData != null || m_data == null)
                {
                    return;
                }

                // Initializes the data. That will prevent subsequent calls to Compress.
                m_compressedData = new byte[0];

                var imageFormat = ImageFormat.Jpeg;

                switch (m_imageFileFormat)
                {
                    case ImageFileFormatType.Jpeg:
                        imageFormat = ImageFormat.Jpeg;
                        break;
                    case ImageFileFormatType.Png:
                        imageFormat = ImageFormat.Png;
                        break;
                }

                var imageCompressor = new ImageCompressor();
                var result = imageCompressor.Compress(this, imageFormat);

                if (result != null)
                {
                    m_compressedData = result;
                    //Data attribute will be initialized when ExtractData is called
                    return;
                }

                Debug.Fail("The compressed image should not be null, please check the error logs for more information. If you can reproduce it, please contact the developers team.");
            }
        }

        /// <summary>
        /// Determines whether the specified <see cref="object" /> is equal to this instance.
        /// </summary>
        /// <param name="pObject">The object to compare with the current object.</param>
        /// <returns>
        /// true if the specified <see cref="object" /> is equal to this instance; otherwise, false.
        /// </returns>
        public override bool Equals(object pObject)
        {
            if (!(pObject is CameraImage cameraImage))
            {
                return false;
            }

            return m_imageId.Equals(cameraImage.m_imageId);
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>
        /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table.
        /// </returns>
        public override int GetHashCode()
        {
            return m_imageId.GetHashCode();
        }

        /// <summary>
        /// Saves the specified stream.
        /// </summary>
        /// <param name="pStream">The stream to which to save the image.</param>
        public void Save(Stream pStream)
        {
            if (pStream == null)
            {
                return;
            }

            pStream.Write(CompressedData, 0, CompressedData.Length);
        }

        /// <summary>
        /// Saves the specified file name.
        /// </summary>
        /// <param name="pFileName">Name of the file to which to save the image.</param>
        public void Save(string pFileName)
        {
            if (pFileName == null)
            {
                return;
            }

            using (var stream = File.Create(pFileName))
            {
                Save(stream);
            }
        }

        /// <summary>
        /// Returns a bitmap frame from the image with the selected maximum size.
        /// </summary>
        /// <param name="maxImageSize">The maximum image size we want the image to have.</param>
        /// <returns>A BitmapFrame wrapping the image.</returns>
        public ImageSource ToImageSource(Size? maxImageSize)
        {
            var imageData = this.CompressedData;

            if (imageData == null || imageData.Length == 0)
            {
                return null;
            }

            var dimension = new Size(Width, Height);

            if (maxImageSize != null)
            {
                // Calculate the real size we need.
                if (maxImageSize.Value.Width < Width || maxImageSize.Value.Height < Height)
                {
                    dimension = DrawUtil.SizeRectWithConstantAspectRatio(dimension, maxImageSize.Value);
                }
            }

            var bitmap = DrawUtil.FastResize(imageData, dimension);
            bitmap.Freeze();

            return bitmap;
        }

        /// <summary>
        /// Returns a nicely formatted string for the image
        /// </summary>
        /// <returns>A string that represents the current object</returns>
        public override string ToString()
        {
            return m_cameraName + m_width + "x" + m_height;
        }

        #endregion

        #region Private Methods

        [OnDeserialized]
        private void HandleOnDeserialized(StreamingContext pContext)
        {
            lock (m_lock)
            {
                m_data = m_serializedData;
                m_compressedData = m_serializedCompressedData;
            }
        }

        [OnSerialized]
        private void HandleOnSerialize(StreamingContext pContext)
        {
            lock (m_lock)
            {
                m_serializedData = null;
                m_serializedCompressedData = null;
            }
        }

        /// <summary>
        /// Handles the <see cref="OnSerializingAttribute"/> event.
        /// </summary>
        /// <param name="pContext">The serialization context.</param>
        [OnSerializing]
        private void HandleOnSerializing(StreamingContext pContext)
        {
            lock (m_lock)
            {
                m_serializedData = null;
                m_serializedCompressedData = null;

                if (m_compressedData != null)
                {
                    m_serializedCompressedData = m_compressedData;
                }
                else
                {
                    m_serializedData = m_data;
                }
            }
        }

        private void PopulateImageData()
        {
            if (m_data != null)
            {
                // The data has already been decompressed, no need to populate
                return;
            }

            if (m_compressedData == null)
            {
                // Not possible to populate
                return;
            }

            var imageCompressor = new ImageCompressor();
            var image = imageCompressor.Uncompress(m_compressedData, out var imageFormat);

            if (image == null || image.Data == null)
            {
                return;
            }

            if (imageFormat.Guid == ImageFormat.Jpeg.Guid)
            {
                m_imageFileFormat = ImageFileFormatType.Jpeg;
            }
            else if (imageFormat.Guid == ImageFormat.Png.Guid)
            {
                m_imageFileFormat = ImageFileFormatType.Png;
            }

            m_width = image.Width;
            m_height = image.Height;
            m_imagePixelFormat = (image.IsColour) ? ImagePixelFormatType.RGB24bpp : ImagePixelFormatType.GrayScale8bpp;
        }

        private void UncompressIfNecessary()
        {
            if (m_data != null && m_data.Length > 0)
            {
                return;
            }

            lock (m_lock)
            {
                if (m_data != null || m_compressedData == null)
                {
                    return;
                }

                // Initializes the data. That will prevent subsequent calls to Uncompress.
                m_data = new byte[0];

                try
                {
                    var imageCompressor = new ImageCompressor();
                    var image = imageCompressor.Uncompress(m_compressedData, out var imageFormat);

                    if (image == null || image.Data == null)
                    {
                        Debug.Fail("Image not compressed, please debug!");
                        return;
                    }

                    if (imageFormat.Guid == ImageFormat.Jpeg.Guid)
                    {
                        m_imageFileFormat = ImageFileFormatType.Jpeg;
                    }
                    else if (imageFormat.Guid == ImageFormat.Png.Guid)
                    {
                        m_imageFileFormat = ImageFileFormatType.Png;
                    }

                    m_width = image.Width;
                    m_height = image.Height;
                    m_imagePixelFormat = (image.IsColour) ? ImagePixelFormatType.RGB24bpp : ImagePixelFormatType.GrayScale8bpp;


                    if (Stride == image.Stride)
                    {
                        m_data = image.Data;
                    }
                }
                catch (Exception ex)
                {
                    Debug.WriteLine("!! Error uncompressing image: " + ex);

                    // Reset the data
                    m_data = new byte[0];
                }
            }
        }

        #endregion
    }
}
