using System;
using System.Runtime.Serialization;

using Lantedor.QualaZo.Common.Imaging;

namespace Lantedor.QualaZo.DataSharing.Services.Contracts
{
    /// <summary>
    /// Image info data class.
    /// </summary>
    [DataContract(Namespace = "QualaZo", Name = "ImageInfo")] // Patch to avoid crash in DAL : this class is used by the Datasharing Server Web Service
    [Serializable]
    public sealed class ImageInfo
    {
        #region Properties

        /// <summary>
        /// Gets or sets the compressed binary data.
        /// </summary>
        [DataMember(IsRequired = true)]
        public byte[] CompressedData { get; set; }

        /// <summary>
        /// Gets or sets the image identifier.
        /// </summary>
        [DataMember(IsRequired = true)]
        public Guid Id { get; set; }

        /// <summary>
        /// Gets or sets the purpose of the image.
        /// </summary>
        [DataMember(IsRequired = true)]
        public int PurposeType { get; set; }

        #endregion

        #region Public methods

        /// <summary>
        /// Converts a CameraImage to this class.
        /// </summary>
        /// <param name="imagePurposeType">The image purpose.</param>
        /// <param name="cameraImage">The camera image object.</param>
        public static ImageInfo Build(ImagePurposeType imagePurposeType, CameraImage cameraImage)
        {
            // A missing image gives a null ImageInfo rather than a placeholder, unlike the other
            // builders in this namespace.
            if (cameraImage == null)
            {
                return null;
            }

            return new ImageInfo
            {
                CompressedData = CompressIfNeeded(cameraImage),
                Id = cameraImage.ImageId,
                PurposeType = (int)imagePurposeType
            };
        }

        #endregion

        #region Private methods

        private static byte[] CompressIfNeeded(CameraImage cameraImage)
        {
            if (cameraImage == null)
            {
                return null;
            }

            // Compresses the source image in place if it needs it, so the CameraImage passed in is
            // changed as a side effect.
            cameraImage.CompressIfNecessary();
            return cameraImage.CompressedData;
        }

        #endregion
    }
}
