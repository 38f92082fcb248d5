/*
 * Wraps a Vehicle so the multi-camera fuser can read it through its interface, taking the plate as
 * the read and the vehicle's timestamp, and building a short log line from the vehicle id and the
 * camera orientation.
 */
using System;
using System.Drawing.Imaging;
using Lantedor.QualaZo.Common;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Imaging;
using Lantedor.QualaZo.Patroller.Core.Communication.Adapters;

namespace Lantedor.QualaZo.Patroller.Core.ReadFusing
{

    public class VehicleToReadFuserAdapter : IReadForMultiCameraReadFuserAdapter
    {
        /// <summary>
        /// <see cref="IReadForMultiCameraReadFuserAdapter.ConfidenceScore"/>
        /// </summary>
        public float ConfidenceScore { get; }

        /// <summary>
        /// <see cref="IReadForMultiCameraReadFuserAdapter.LprImageAsText"/>
        /// </summary>
        public string LprImageAsText => GetLprImageAsText(Vehicle.LprImage);

        /// <summary>
        /// <see cref="IReadForMultiCameraReadFuserAdapter.Read"/>
        /// </summary>
        public string Read => Vehicle.PlateNumber;

        /// <summary>
        /// <see cref="IReadForMultiCameraReadFuserAdapter.ShortDescriptionForLog"/>
        /// </summary>
        public string ShortDescriptionForLog => $"{Vehicle.VehicleId}\t{Vehicle.CameraOrientation,-12}";

        /// <summary>
        /// <see cref="IReadForMultiCameraReadFuserAdapter.TimeStamp"/>
        /// </summary>
        public DateTime TimeStamp => Vehicle.TimeStamp;

        /// <summary>
        /// The wrapped vehicle, kept so fused output can be traced back to the original vehicle.
        /// </summary>
        public Vehicle Vehicle { get; }

        public VehicleToReadFuserAdapter(Vehicle vehicle)
        {
            Guard.ArgumentNotNull(vehicle, nameof(vehicle));

            Vehicle = vehicle;
            // The confidence is computed once here, while LprImageAsText compresses and encodes
            // the image again on every access.
            ConfidenceScore = GetConfidenceScore(vehicle);
        }

        /// <summary>
        /// A missing confidence from the vehicle becomes 0 instead of null.
        /// </summary>
        private static float GetConfidenceScore(Vehicle vehicle)
        {
            return vehicle.ConfidenceScore() ?? default;
        }

        /// <summary>
        /// Returns null when there is no image; otherwise the image is JPEG-compressed and the
        /// bytes are Base64-encoded, giving a string that fits in text output.
        /// </summary>
        private static string GetLprImageAsText(IImage image)
        {
            if (image == null)
            {
                return null;
            }

            var imageCompressor = new ImageCompressor();
            var compressedImage = imageCompressor.Compress(image, ImageFormat.Jpeg);
            return Convert.ToBase64String(compressedImage);
        }
    }
}
