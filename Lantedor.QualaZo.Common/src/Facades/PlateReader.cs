namespace Lantedor.QualaZo.Common.Facades
{
    using System.Collections.Generic;
    using System.Linq;
    using Lantedor.QualaZo.Common.Enumerations;

    /// <summary>
    /// Provides data about the QualaZo plate reader (Patroller).
    /// </summary>
    public class PlateReader
    {
        #region Public Properties

        /// <summary>
        /// Gets a list of the cameras attached to this plate reader.
        /// </summary>
        public List<Camera> Cameras { get; protected set; }

        /// <summary>
        /// Gets a value indicating if the plate reader is connected or not.
        /// </summary>
        public bool Connected { get; protected set; }

        /// <summary>
        /// Gets the list of cameras used to capture the context pictures (secondary pictures).
        /// </summary>
        public IEnumerable<Camera> ContextCameras
        {
            // Each access runs a fresh filter over Cameras. Changes to the list show up on the
            // next enumeration, and a null Cameras throws when the result is enumerated.
            get { return Cameras.Where(c => c.CameraType == PlateReaderCameraType.Context); }
        }

        /// <summary>
        /// Gets the list of cameras used to capture the lpr images (primary pictures).
        /// </summary>
        public IEnumerable<Camera> LprCameras
        {
            // Only cameras typed exactly Lpr are returned. A camera falls into at most one of the
            // three views, because each view tests a single CameraType.
            get { return Cameras.Where(c => c.CameraType == PlateReaderCameraType.Lpr); }
        }

        /// <summary>
        /// Gets a dictionary indexed with the scorebox text associated to the camera position.
        /// </summary>
        public Dictionary<string, CameraOrientationType> Positions { get; protected set; }

        /// <summary>
        /// Number of reads done.
        /// </summary>
        public int ReadCount { get; protected set; }

        /// <summary>
        /// Gets the list of cameras used to capture the overview images (secondary pictures).
        /// </summary>
        public IEnumerable<Camera> TireOrOverviewCameras
        {
            // Cameras whose type matches none of the three filters appear only in Cameras itself.
            get { return Cameras.Where(c => c.CameraType == PlateReaderCameraType.TireOrOverview); }
        }

        #endregion Public Properties
    }
}
