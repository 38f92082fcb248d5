namespace Lantedor.QualaZo.Common.Facades
{
    /// <summary>
    /// Why an offload failed. None means the offload had no error.
    /// </summary>
    public enum PatrollerOffloadFailureReason
    {
        /// <summary>
        /// The offload has no error
        /// </summary>
        None = 0,

        /// <summary>
        /// The offload operation has failed. No mention of failure reasons.
        /// </summary>
        GeneralError = 1,

        /// <summary>
        /// The offload operation has failed due to a connection failed with the recipient.
        /// </summary>
        ConnectionError = 2
    }
}
