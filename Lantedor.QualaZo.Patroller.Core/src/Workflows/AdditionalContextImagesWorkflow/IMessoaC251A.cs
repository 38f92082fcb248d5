using Lantedor.QualaZo.CurbSense.Enumerations;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace Lantedor.QualaZo.Patroller.Core.Workflows.AdditionalContextImagesWorkflow
{
    /// <summary>
    /// Interface for C2511A AuxCam.
    ///</summary>
    public interface IMessoaC251A
    {
        /// <summary>Gets or sets the credentials.</summary>
        NetworkCredential Credentials { get; set; }

        /// <summary>Gets or sets the height.</summary>
        int Height { get; set; }

        /// <summary>Gets or sets the ip address.</summary>
        IPAddress IpAddress { get; set; }

        /// <summary>Gets the uri.</summary>
        System.Uri Uri { get; }

        /// <summary>Gets or sets the width.</summary>
        int Width { get; set; }

        /// <summary>
        /// Converts input between 0 and 120 to JPEG, where between 0 and 40 is less than normal, 40 is normal, and between 40 to 120 is more than
        /// normal.
        /// </summary>
        /// <param name="imageQualityPercent">The image quality.</param>
        string ImageQualityConverter(uint imageQualityPercent);

        /// <summary>Converts the resolution.</summary>
        /// <param name="imageResolution">The image resolution.</param>
        /// <returns>The Width x Height resolution.</returns>
        string ResolutionConverter(ImageResolution imageResolution);

        /// <summary>Sets the camera settings.</summary>
        /// <param name="token">Cancellation token in case the parameter change failed.</param>
        /// <returns>True if no command failed.</returns>
        Task<bool> SetCameraSettings(CancellationToken token);

        /// <summary>
        /// Tries to configure OobState as compatible for this AuxCam fw version, even if OobState is product-specific.
        /// See COD-9590, COD-8507.
        /// </summary>
        /// <param name="token">Cancellation token in case the configuration fails.</param>
        /// <returns></returns>
        Task TryConfigureOobState(CancellationToken token);

        /// <summary>Updates the settings.</summary>
        /// <param name="newQuality">The new image quality percent (between 0 to 120). Higher quality means bigger image.</param>
        void UpdateImageQuality(uint newQuality);

        /// <summary>Updates the resolution.</summary>
        /// <param name="newResolution">The new resolution.</param>
        void UpdateResolution(ImageResolution newResolution);
    }
}
