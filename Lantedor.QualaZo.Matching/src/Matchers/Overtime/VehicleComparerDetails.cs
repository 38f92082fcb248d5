namespace Lantedor.QualaZo.Matching.Matchers.Overtime
{
    /// <summary>
    /// Possible result when comparing vehicles with a vehicle comparer.
    /// </summary>
    public enum VehicleComparerDetails
    {
        /// <summary>
        /// The instances are the same.
        /// </summary>
        SameInstances,

        /// <summary>
        /// The plate numbers are different.
        /// </summary>
        DifferentPlateNumbers,

        /// <summary>
        /// The locations are different.
        /// </summary>
        DifferentLocations,

        /// <summary>
        /// The plate numbers are the same and the locations are the same.
        /// </summary>
        SamePlateNumbersAndLocations
    }
}
