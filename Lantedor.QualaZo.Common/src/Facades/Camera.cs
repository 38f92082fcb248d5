using Lantedor.QualaZo.Common.Enumerations;

namespace Lantedor.QualaZo.Common.Facades
{
    /// <summary>
    /// Camera abstraction
    /// </summary>
    public class Camera
    {
        /// <summary>
        /// Gets the camera's type
        /// </summary>
        public PlateReaderCameraType CameraType { get; protected set; }

        /// <summary>
        /// Gets the camera's name
        /// </summary>
        public string Name { get; protected set; }
    }
}
