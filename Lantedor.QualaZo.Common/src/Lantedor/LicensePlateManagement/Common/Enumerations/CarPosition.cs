namespace Lantedor.LicensePlateManagement.Common.Enumerations
{
    /// <summary>
    /// Car position definition.
    /// </summary>
    public enum CarPosition
    {
        /// <summary>
        /// Fastest algorithm, but less accurate. It works well for parking spot located on the side of the road.
        /// Edges of parking lots and intersection measurement are not take into account.
        /// </summary>
        Parallel,

        /// <summary>
        /// With this algorithm, the process takes 1.5 more time than the 'Parallel' algorithm, but it is more
        /// accurate with 45 degree parking spot.
        /// It takes into account edges of parking lot and intersection distance calculations.
        /// </summary>
        Angle45,
        /// <summary>
        /// Front position, the default of a long-term overtime zone.
        /// </summary>
        Front,
        Unknown
    }
}
