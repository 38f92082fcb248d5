namespace Lantedor.LicensePlateManagement.Common.Enumerations
{
    /// <summary>
    /// A list of possible items to watch on a plate reader.
    /// </summary>
    public enum PlateReaderWatchItems
    {
        /// <summary>
        /// The plate event itself. This contains the read vehicle data and any hit data if they exist
        /// </summary>
        PlateEvent = 0,

        /// <summary>
        /// A context image containing the plate context, and the read zone (if any) for the vehicle being monitored
        /// Note that this requires the <see cref="PlateEvent"/> to be watched as well.
        /// </summary>
        ContextImageWithPlateEvent = 1,

        /// <summary>
        /// A plate image containing the plate, and the read zone (if any) for the vehicle being monitored
        /// Note that this requires the <see cref="PlateEvent"/> to be watched as well.
        /// </summary>
        PlateImageWithPlateEvent = 2
    }
}
