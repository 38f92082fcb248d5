namespace Lantedor.QualaZo.Cloud.Infrastructure.Enumerations
{
    /// <summary>
    /// Identifiers for the cloud feature set.
    /// </summary>
    public enum CloudFeatures
    {
        /// <summary>
        /// Cloud plate vault.
        /// </summary>
        Cpv,

        /// <summary>
        /// Data sharing and data exchange.
        /// </summary>
        PatrollerDataSharing,
    }
}
