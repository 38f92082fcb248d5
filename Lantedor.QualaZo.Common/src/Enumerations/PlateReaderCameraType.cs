namespace Lantedor.QualaZo.Common.Enumerations
{
    /// <summary>
    /// Enumerates LPR / Context / File
    /// </summary>
    public enum PlateReaderCameraType
    {
        /// <summary>
        /// Infrared LPR Camera
        /// </summary>
        Lpr = 0,
        /// <summary>
        /// Context Camera
        /// </summary>
        Context = 1,
        /// <summary>
        /// Orientation Camera
        /// </summary>
        TireOrOverview = 2
    }
}
