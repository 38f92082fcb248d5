/*
 * Carries a camera image's metadata, but not its pixel data, in a form that both JSON and
 * data-contract serializers can handle. BuildFromCameraImage flattens the enums to ints and the
 * timestamp to UTC, and ToCameraImage reverses both. ToCameraImage passes null for one constructor
 * argument and sets no CompressedData, so callers such as TireImagesInfo attach the compressed
 * bytes afterwards, looked up by ImageId.
 */
using System;
using System.Runtime.Serialization;

using Lantedor.QualaZo.Common;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Imaging;

namespace Lantedor.QualaZo.DataSharing.Services.Contracts
{
    /// <summary>
    /// Camera image information DTO.
    /// </summary>
    [DataContract(Namespace = "QualaZo")]
    [Serializable]
    internal sealed class CameraImageInfo
    {
        #region Properties

        [DataMember(IsRequired = true)]
        public double ArcLengthDistance { get; set; }

        [DataMember(IsRequired = true)]
        public Guid CameraId { get; set; }

        [DataMember(IsRequired = true)]
        public string CameraName { get; set; }

        [DataMember(IsRequired = true)]
        public int Height { get; set; }

        [DataMember(IsRequired = true)]
        public int ImageFileFormat { get; set; }

        // Not required, we could have a non-watermark image or null.
        [DataMember(IsRequired = false)]
        public Guid ImageId { get; set; }

        [DataMember(IsRequired = true)]
        public int ImagePixelFormat { get; set; }

        [DataMember(IsRequired = true)]
        public bool IsExtraImage { get; set; }

        [DataMember(IsRequired = true)]
        public string SourceName { get; set; }

        [DataMember(IsRequired = true)]
        public int Stride { get; set; }

        [DataMember(IsRequired = true)]
        public DateTime TimestampUtc { get; set; }

        [DataMember(IsRequired = true)]
        public byte[] Watermark { get; set; }

        [DataMember(IsRequired = true)]
        public int Width { get; set; }

        #endregion

        #region Public methods

        /// <summary>
        /// Converts a CameraImage to this class.
        /// </summary>
        /// <param name="cameraImage">The camera image object.</param>
        public static CameraImageInfo BuildFromCameraImage(CameraImage cameraImage)
        {
            // A null image yields a zero-sized placeholder with empty identifiers, an empty
            // watermark, Indexed pixel format, Jpeg file format and DateTime.MinValue, so the DTO
            // is never null. Converting this placeholder back gives a CameraImage with those
            // values, not null.
            if (cameraImage == null)
            {
                return new CameraImageInfo
                {
                    ArcLengthDistance = 0,
                    ImagePixelFormat = (int)ImagePixelFormatType.Indexed,
                    CameraName = string.Empty,
                    CameraId = Guid.Empty,
                    Height = 0,
                    ImageFileFormat = (int)ImageFileFormatType.Jpeg,
                    ImageId = Guid.Empty,
                    IsExtraImage = false,
                    SourceName = string.Empty,
                    TimestampUtc = DateTime.MinValue,
                    Watermark = new byte[0],
                    Width = 0,
                    Stride = 0
                };
            }

            // ToUniversalTime leaves a Utc timestamp unchanged and treats a Local or Unspecified
            // one as local time. For example, 10:00 local at UTC-5 is stored as 15:00 UTC.
            return new CameraImageInfo
            {
                ArcLengthDistance = cameraImage.ArcLengthDistance,
                ImagePixelFormat = (int)cameraImage.ImagePixelFormat,
                CameraName = cameraImage.CameraName,
                CameraId = cameraImage.CameraId,
                Height = cameraImage.Height,
                ImageFileFormat = (int)cameraImage.ImageFileFormat,
                ImageId = cameraImage.ImageId,
                IsExtraImage = cameraImage.IsExtraImage,
                SourceName = cameraImage.SourceName,
                TimestampUtc = cameraImage.TimeStamp.ToUniversalTime(),
                Watermark = cameraImage.Watermark,
                Width = cameraImage.Width,
                Stride = cameraImage.Stride
            };
        }
        /// <summary>
        /// Converts this class to a CameraImage.
        /// </summary>
        /// <returns></returns>
        public CameraImage ToCameraImage()
        {
            // The stored UTC time goes back to local time before the CameraImage is built,
            // mirroring the UTC conversion on the way out.
            var timestampLocal = TimestampUtc.ToLocalSQLCompatible();

            // The int fields are cast straight back to the enums, so a number with no matching
            // member is kept as is rather than rejected.
            return new CameraImage(ImageId, timestampLocal, SourceName, CameraName, (ImagePixelFormatType)ImagePixelFormat, Width, Height, Stride, null, (ImageFileFormatType)ImageFileFormat)
            {
                ArcLengthDistance = ArcLengthDistance,
                IsExtraImage = IsExtraImage,
                Watermark = Watermark,
                CameraId = CameraId,
            };
        }

        #endregion
    }
}
