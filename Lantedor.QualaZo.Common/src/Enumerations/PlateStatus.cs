namespace Lantedor.QualaZo.Common.Enumerations
{
    /// <summary>
    /// Describe the plate status prior to the enforcement
    /// </summary>
    public enum PlateStatus
    {
        /// <summary>
        /// Plate has been pounded
        /// </summary>
        Valid,
        /// <summary>
        /// Plate has been pounded too early
        /// </summary>
        NotActivated,
        /// <summary>
        /// Plate has been pounded too late
        /// </summary>
        Expired,
        /// <summary>
        /// Plate has not been pounded.
        /// </summary>
        NotChecked,
        /// <summary>
        /// The pay-by-plate lookup found the hit not valid.
        /// </summary>
        InfractionError,
        /// <summary>
        /// The pay-by-plate lookup could not be made or failed.
        /// </summary>
        InternalProviderError,
        /// <summary>
        /// No plate status was looked up.
        /// </summary>
        None,
    }
}
