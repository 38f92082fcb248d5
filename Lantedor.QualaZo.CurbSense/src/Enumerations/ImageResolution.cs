namespace Lantedor.QualaZo.CurbSense.Enumerations
{
    /// <summary>
    /// The comments give sample sizes for each level; note that High and Medium share the 1920p
    /// example.
    /// </summary>
    public enum ImageResolution
    {
        /// <summary>
        /// Resolution used by all cameras to export images.
        /// Max dimension on any axis (either width or height) is 2560 pixels.
        /// </summary>
        Default,

        /// <summary>
        /// Resolution that has the shortest side be 480p 
        /// (480p 840 x 480, 1080p 1920 x 1080, 1920p 2560 x 1920).
        /// </summary>
        Low,

        /// <summary>
        /// Resolution that has the shortest side be 720p 
        /// (720p 1280 x 720, 1080p 1440 x 1080, 1920p 1920 x 1440).
        /// </summary>
        Medium,

        /// <summary>
        /// Resolution that has the shortest side be 1080p 
        /// (1080p 1920 x 1080, 1440p 2560 x 1440, 1920p 1920 x 1440).
        /// </summary>
        High,
    }
}
