using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

using Lantedor.QualaZo.Common;
using Lantedor.QualaZo.Common.Imaging;
using Newtonsoft.Json;

namespace Lantedor.QualaZo.DataSharing.Services.Contracts
{
    /// <summary>
    /// Image info data class.
    /// </summary>
    [DataContract(Namespace = "QualaZo", Name = "TireImagesInfo")] // Patch to avoid crash in DAL : this class is used by the Datasharing Server Web Service
    [Serializable]
    internal sealed class TireImagesInfo
    {
        #region Properties

        /// <summary>
        /// Gets or sets the compressed binary data.
        /// The data is a dictionary where the key is the GUID of the cameraImage and the value is the byte[] containing image data.
        /// </summary>
        [DataMember(IsRequired = true)]
        public Dictionary<Guid, byte[]> Data { get; set; }

        /// <summary>
        /// Gets or sets a json serialized array whose each element is image metadata.
        /// </summary>
        [DataMember(IsRequired = true)]
        public string Metadata { get; set; }

        #endregion

        #region Public methods

        /// <summary>
        /// Converts a List of CameraImage to this multi image serializer class.
        /// </summary>
        /// <param name="tireImages">The images that should be serialized.</param>
        public static TireImagesInfo Build(List<CameraImage> tireImages)
        {
            // The list must be non-null and non-empty; an empty list throws rather than producing
            // empty metadata.
            Guard.ArgumentNotNull(tireImages, nameof(tireImages));

            if (tireImages.Count == 0)
            {
                throw new ArgumentException("The list does not have any tire images.");
            }

            // Metadata and image bytes are stored apart; ToCameraImages later joins them back by
            // ImageId.
            var serializedMetadata = JsonConvert.SerializeObject(tireImages.Select(CameraImageInfo.BuildFromCameraImage));

            return new TireImagesInfo
            {
                Metadata = serializedMetadata,
                Data = tireImages.ToDictionary(
                    tireImage => tireImage.ImageId,
                    tireImage =>
                    {
                        // Compresses each image in place before its bytes are taken.
                        tireImage.CompressIfNecessary();
                        return tireImage.CompressedData;
                    })
            };
        }

        /// <summary>
        /// Converts the TireImagesInfo instance to a List of CameraImage to this multi image serializer class
        /// </summary>
        public List<CameraImage> ToCameraImages()
        {
            if (string.IsNullOrEmpty(Metadata))
            {
                throw new InvalidOperationException("The Images metadata property is not specified.");
            }

            var imagesMetadata = JsonConvert.DeserializeObject<List<CameraImageInfo>>(Metadata);

            // A count mismatch is rejected before the lookup; with equal counts, an id missing
            // from Data still throws in the indexer.
            if (imagesMetadata.Count != Data.Count)
            {
                throw new InvalidOperationException("The metadata does not have the number of images has the list of images.");
            }

            var cameraImages = new List<CameraImage>();
            foreach (var imageMetadata in imagesMetadata)
            {
                var cameraImage = imageMetadata.ToCameraImage();
                // Bytes are matched to metadata by ImageId, not by position, so list order does
                // not have to match the dictionary.
                cameraImage.CompressedData = Data[cameraImage.ImageId];
                cameraImages.Add(cameraImage);
            }
            return cameraImages;
        }

        #endregion
    }
}
