namespace Lantedor.QualaZo.Common.Enumerations
{
    /// <summary>
    /// Reason for failure of LPR Manager server while offloading.
    /// </summary>
    public enum OffloadFailureReason
    {
        /// <summary>
        /// None
        /// </summary>
        None,

        /// <summary>
        /// General error
        /// </summary>
        GeneralError,

        /// <summary>
        /// Connection error
        /// </summary>
        ConnectionError
    }
}
